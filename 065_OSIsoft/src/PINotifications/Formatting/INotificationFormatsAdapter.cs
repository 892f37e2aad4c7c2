/*
 * Exposes delivery formats and default delivery formats. GetAllDeliveryFormats can be called
 * without a plug-in, since the parameter defaults to null.
 */
using OSIsoft.AF.Notification;
using System.Collections.Generic;


namespace OSIsoft.PINotifications.Formatting
{
    internal interface INotificationFormatsAdapter
    {
        AFDeliveryFormats DeliveryFormats { get; }

        AFDefaultDeliveryFormats DefaultDeliveryFormats { get; }

        AFDefaultDeliveryFormats GetAllDefaultDeliveryFormats();

        IList<AFDeliveryFormat> GetAllDeliveryFormats(OSIsoft.AF.AFPlugIn deliveryChannelPlugin = null);
    }
}
