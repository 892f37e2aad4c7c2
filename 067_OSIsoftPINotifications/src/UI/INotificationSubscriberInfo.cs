/*
 * Read-only subscriber summary: an optional delivery channel plug-in id, the channel name, the
 * address, and flags for web-service and attribute-based email subscribers.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.UI
{
    public interface INotificationSubscriberInfo
    {
        Guid? DeliveryChannelPluginId { get; }
        string DeliveryChannelName { get; }
        string Address { get; }
        bool IsWebService { get; }
        bool IsAttributeBasedEmail { get; }
    }
}
