namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Legacy content - Moved to PINotifications.Formatting.Content.Metadata.Constants
    /// </summary>
    /// <remarks>
    /// Do not change these values, as they control behavior in different areas of the software
    /// </remarks>
    public enum TriggerConditionProperties : int
    {
        /// <summary>
        /// Starts at 1, not 0; these values match the ids registered for TriggeringCondition.
        /// </summary>
        IsNotificationClosed = 1,
        NotificationClosedMessage = 2,        
    }
}
