/*
 * Enumerates trigger-condition content properties. Both members are numbered explicitly starting
 * at 1, so the default value 0 matches no member.
 */
namespace OSIsoft.AN.Notification.Content
{
    public enum TriggerConditionProperties
    {
        
        [ContentEditorProperty(Name = "$(Content IsNotificationClosed)", Description = "IsNotificationClosed, whether the event frame was closed at the time back-end service evaluated it.")]
        IsNotificationClosed = 1,
        [ContentEditorProperty(Name = "$(Content NotificationClosedMessage)", Description = "Notification closed at time of evaluation message")]
        NotificationClosedMessage = 2,
    }

}
