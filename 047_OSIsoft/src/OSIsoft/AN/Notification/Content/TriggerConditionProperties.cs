/*
 * Numbers trigger condition properties starting at 1, so no member has the value 0.
 */
namespace OSIsoft.AN.Notification.Content
{
    internal enum TriggerConditionProperties
    {
        IsNotificationClosed = 1,
        NotificationClosedMessage = 2
    }
}
