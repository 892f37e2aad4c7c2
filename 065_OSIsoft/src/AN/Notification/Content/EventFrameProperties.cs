using OSIsoft.AF.Notification;

namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Legacy content - Moved to PINotifications.Formatting.Content.Metadata.Constants
    /// </summary>
    /// <remarks>
    /// Do not change these values, as they control behavior and Persisted Contents
    /// </remarks>
    public enum EventFrameProperties : int
    {
        Name = 0,
        ID = 1,
        Description = 2,
        Path = ((int)ANNotificationContentGroup.Standard + 0),
        /// <summary>
        /// Ids are 2001 to 2006. TriggerTime (2003) has the same value as
        /// NotificationProperties.EvaluationTime.
        /// </summary>
        StartTime = ((int)ANNotificationContentGroup.Trigger + 1),
        EndTime = ((int)ANNotificationContentGroup.Trigger + 2),
        TriggerTime = ((int)ANNotificationContentGroup.Trigger + 3),
        Severity = ((int)ANNotificationContentGroup.Trigger + 4),
        TriggerName = ((int)ANNotificationContentGroup.Trigger + 5),
        TriggerExpression = ((int)ANNotificationContentGroup.Trigger + 6)
    }
}
