using System;

namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Legacy content - Moved to PINotifications.Formatting.Content.Metadata.Constants
    /// </summary>
    /// <remarks>
    /// Do not change these values, as they control behavior and Persisted Contents
    /// </remarks>
    public enum NotificationProperties : int
    {
        Name = 0,
        ID = 1,
        Description = 2,
        Path = ((int)ANNotificationContentGroup.Standard + 0),
        /// <summary>
        /// Reuses Trigger offsets: EvaluationTime 2003 and EscalationLevel 2006. IsFromTemplate is
        /// 4000, in the Attribute group.
        /// </summary>
        EvaluationTime = ((int)ANNotificationContentGroup.Trigger + 3),
        EscalationLevel = ((int)ANNotificationContentGroup.Trigger + 6),
        IsFromTemplate = ((int)ANNotificationContentGroup.Attribute + 0),
    }
}
