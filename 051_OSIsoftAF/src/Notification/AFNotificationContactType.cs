using System.ComponentModel;

namespace OSIsoft.AF.Notification
{
   /// <summary>
   /// Contact recipient types.
   /// </summary>
   [TypeConverter( typeof( AFEnumConverter ) )]
   public enum AFNotificationContactType : byte
   {
      /// <summary>
      /// A single individual.
      /// </summary>
      Individual = 0x0,
      /// <summary>
      /// A group of individuals.
      /// </summary>
      Group = 0x1,
      /// <summary>
      /// A notification escalation.
      /// </summary>
      Escalation = 0x2,
      /// <summary>
      /// A contact that answers yes or no, with no delivery options.
      /// </summary>
      YesNo = 0x3,
      Handler = 0x4,

      /// <summary>The same value as <see cref="Individual"/>.</summary>
      IndividualContact = Individual,
    }
}