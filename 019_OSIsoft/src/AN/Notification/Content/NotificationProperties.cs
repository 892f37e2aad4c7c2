/*
 * Enumerates the content properties available for a notification rule. It has the shared 0–2 and
 * Path 1000 members, plus evaluation time, escalation level and whether the rule is abstract.
 */
using System.IO;

namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Content Property for Notification
    /// </summary>
    public enum NotificationProperties
    {
        [ContentEditorProperty(Name = "$(Content Name)", Description = "Name of the Notification rule")]
        Name,
        [ContentEditorProperty(Name = "$(Content ID)", Description = "Unique GUID of the Notification rule")]
        ID,
        [ContentEditorProperty(Name = "$(Content Description)", Description = "Description of the Notification rule")]
        Description,
        [ContentEditorProperty(Name = "$(Content Path)", Description = "Notification rule path", LocalizeName = false,StringDisplayFormat ="%{0}%")]
        Path = 1000,
        /// <summary>
        /// EvaluationTime uses 2003 and EscalationLevel uses 2006, the same numbers as TriggerTime
        /// and TriggerExpression in EventFrameProperties.
        /// </summary>
        [ContentEditorProperty(Name = "$(Content EvaluationTime)", Description = "Timestamp at which the notification was evaluated for vlaues")]
        EvaluationTime = 2003,
        [ContentEditorProperty(Name = "$(Content EscalationLevel)", Description = "Escalation level at which the notification rule was raised")]
        EscalationLevel = 2006,
        /// <summary>
        /// IsFromTemplate alone sits at 4000 and uses the StringDisplayFormat "%s%".
        /// </summary>
        [ContentEditorProperty(Name = "$(Content IsAbstractNotificationRule)", Description = "Is the notification rule an abstract rule?",StringDisplayFormat ="%s%")]
        IsFromTemplate = 4000
    }

}
