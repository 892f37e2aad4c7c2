using System;
using System.ComponentModel;

using OSIsoft.AF.PI;

namespace OSIsoft.AF.Notification
{
   /// <summary>
   /// Represents an AFNotificationContact, which describes a the recipients of a notification.
   /// </summary>
   public interface IAFNotificationContact : IAFNamedObject
   {
      // Identity

      /// <summary>
      /// Readonly property that returns the unique identifier for the AFNotificationContact object.
      /// </summary>
      Guid ID { get; }

      /// <summary>
      /// Gets the globally unique identifier for the AFNotificationContact.
      /// </summary>
      String UniqueID { get; }
      // Description

      /// <summary>
      /// Gets the PISystem to which the AFNotificationContact object belongs.
      /// </summary>
      PISystem PISystem { get; }

      /// <summary>
      /// Returns True if the object has been deleted from the database.
      /// </summary>
      Boolean IsDeleted { get; }

      /// <summary>
      /// Readonly property that returns the identity of the AFNotificationContact.
      /// </summary>
      AFIdentity Identity { get; }

      /// <summary>
      /// Gets or sets the description of the AFNotificationContact.
      /// </summary>
      String Description { get; set; }

      /// <summary>
      /// Readonly property that returns the AFDatabase that contains the AFNotificationContact.
      /// </summary>
      AFDatabase Database { get; }
      // Contact Type

      /// <summary>
      /// Gets or sets the recipient type.
      /// </summary>
      AFNotificationContactType ContactType { get; set; }

      /// <summary>
      /// Gets the AFContact.
      /// </summary>
      AFContact Contact { get; }
      // Retry

      /// <summary>
      /// Gets or sets whether the recipient is available.
      /// </summary>
      Boolean Available { get; set; }

      /// <summary>
      /// Property to indicate how long to wait after a failed notification delivery before retrying the delivery.
      /// </summary>
      TimeSpan RetryInterval { get; set; }

      /// <summary>
      /// Property to set how many times to retry notification delivery after a failure.
      /// </summary>
      int MaximumRetries { get; set; }

      /// <summary>
      /// Property to indicate whether to notify recipients when the instance has ended.
      /// </summary>
      Boolean NotifyWhenInstanceEnded { get; set; }

      /// <summary>
      /// Gets or sets the minimum number of acknowledgements.
      /// </summary>
      int MinimumAcknowledgements { get; set; }

      /// <summary>
      /// Property to indicate the amount of time an unacknowledged event is waiting to escalate to the next recipient in the list.
      /// </summary>
      TimeSpan EscalationTimeout { get; set; }

      // Child Objects
      /// <summary>
      /// Gets the NotificationContact's NotificationContact children
      /// collection.
      /// </summary>
      IAFNamedCollection<IAFNotificationContact> NotificationContacts { get; }
      // Delivery Channel

      /// <summary>
      /// Returns the DeliveryChannel.
      /// </summary>
      AFDeliveryChannel DeliveryChannel { get; }
      // Associated PlugIn

      /// <summary>
      /// Gets or sets the delivery channel plug-in.
      /// </summary>
      AFPlugIn DeliveryChannelPlugIn { get; set; }

      /// <summary>
      /// Config String used for the delivery channel
      /// </summary>
      string ConfigString { get; set; }

      /// <summary>
      /// Gets or sets a string of comma separated categories that this NotificationContact belongs to.
      /// </summary>
      [Browsable( false )]
      [Obsolete( "This property has never been used and is always ignored." )]
      string CategoryString { get; set; }

      /// <summary>
      /// Gets or sets the amount of time that a notification remains pending before it is treated as expired.
      /// </summary>
      [Browsable( false )]
      [Obsolete( "This property has never been used and is always ignored." )]
      TimeSpan ExpirationPeriod
      {
         // The property is obsolete and its value is ignored. Because the attribute is not marked
         // as an error, callers still compile and only get a warning.
         get;
         set;
      }
   }
}
