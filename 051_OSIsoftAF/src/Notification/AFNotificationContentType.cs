using System;

namespace OSIsoft.AF.Notification
{
   /// <summary>
   /// Represents the content choice types for email and sms Delivery Channel configuration
   /// </summary>
   [Flags]
   public enum AFNotificationContentType
   {
      /// <summary>
      /// Selects the default behavior of Basic Value content.
      /// </summary>
      BasicValue = 0,
      /// <summary>
      /// Content behavior is to attach an uploaded sound file.
      /// </summary>
      SoundFile = 1,
      /// <summary>
      /// Content behavior is to attach an uploaded file of non-sound type.
      /// </summary>
      NonSoundFile = 1 << 1,
      /// <summary>
      /// Content behavior is to attach a URL hyperlink.
      /// </summary>
      StaticLink = 1 << 2,
      /// <summary>
      /// Content behavior is to attach a URL hyperlink with parameter substitution.
      /// </summary>
      DynamicLink = 1 << 3,
      /// <summary>
      /// Content behavior is to call a web service.
      /// </summary>
      WebService = 1 << 4,
      /// <summary>
      /// Content behavior is the AF attribute value.
      /// </summary>
      AFAttribute = 1 << 5,
      /// <summary>
      /// Content behavior is the trigger value.
      /// </summary>
      TriggerInput = 1 << 6,
      /// <summary>
      /// Content behavior is to attach a RtWebParts web part.
      /// </summary>
      RtWebPartsLink = 1 << 7,
      /// <summary>
      /// Content behavior is to attach a PI ProcessBook .PDI file.
      /// </summary>
      ProcessBookFile = 1 << 8,
      /// <summary>
      /// Content behavior is to attach a RtReports report.
      /// </summary>
      RtReports = 1 << 9,
      /// <summary>
      /// Other content behavior.
      /// </summary>
      Other = 1 << 10,
      /// <summary>
      /// Selects the default standard behavior.
      /// </summary>
      Standard = 1 << 11,

      /// <summary>Content defined by the user.</summary>
      User = 1 << 12,
} // enum
}
