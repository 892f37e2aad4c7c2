using OSIsoft.AF.Time;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Contains the runtime info regarding a current notification.
    /// </summary>
    public class NotificationRuntimeInfo
    {
        /// <summary>
        /// Gets or sets the escalation level of the notification.
        /// </summary>
        public int EscalationLevel { get; set; }

        /// <summary>
        /// Gets or sets the triggering time of the notification.
        /// </summary>
        public AFTime TriggerTime { get; set; }

        /// <summary>
        /// Gets or sets the evaluation time of the notification.
        /// </summary>
        public AFTime EvaluationTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is a close message.
        /// </summary>
        public bool IsCloseMessage { get; set; }
    }
}
