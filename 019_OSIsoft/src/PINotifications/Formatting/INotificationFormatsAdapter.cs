using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Adapting PI's NotificationFormats class to the interface we expect
    /// </summary>
    internal interface INotificationFormatsAdapter
    {
        /// <summary>
        /// From <see cref="AFDatabase"/>
        /// </summary>
        AFDeliveryFormats DeliveryFormats
        {
            get;
        }

        /// <summary>
        /// Defaults for the current scope; GetAllDefaultDeliveryFormats returns the wider set.
        /// </summary>
        AFDefaultDeliveryFormats DefaultDeliveryFormats
        {
            get;
        }

        AFDefaultDeliveryFormats GetAllDefaultDeliveryFormats();

        /// <summary>
        /// A null plug-in means formats for all delivery channels.
        /// </summary>
        IList<AFDeliveryFormat> GetAllDeliveryFormats(AFPlugIn deliveryChannelPlugin = null);
    }
}
