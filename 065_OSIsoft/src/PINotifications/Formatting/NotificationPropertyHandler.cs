/*
 * Answers property requests about the notification rule and its current run. Rule details come
 * from Provider on each call. EscalationLevel and EvaluationTime come from RuntimeInfo, the
 * NotificationRuntimeInfo that ContentResolver assigns to every handler it creates. contentName is
 * not used.
 */
using System;
using OSIsoft.AN;
using OSIsoft.AN.Notification.Content;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Retrieves values for notification rule content.
    /// </summary>
    [ContentPropertyHandler("{418DF2DB-58ED-4c27-97DE-0A909BD8B2FE}")]
    public class NotificationPropertyHandler : ContentHandler<NotificationProperties>
    {
        /// <inheritdoc />
        public override object GetResult(NotificationProperties property, string contentName)
        {
            switch (property)
            {
                case NotificationProperties.Name:
                    return Provider.GetNotificationRule().Name;

                case NotificationProperties.ID:
                    return Provider.GetNotificationRule().Id;

                // Description and Path pass the property's name to GetNotificationRule, while the
                // other rule cases pass nothing.
                case NotificationProperties.Description:
                    return Provider.GetNotificationRule("Description").Description;

                case NotificationProperties.Path:
                    return Provider.GetNotificationRule("Path").Path;

                // No provider call is made here. The level is the int held in this notification's
                // runtime info.
                case NotificationProperties.EscalationLevel:
                    return RuntimeInfo.EscalationLevel;

                case NotificationProperties.IsFromTemplate:
                    return Provider.GetNotificationRule().IsFromTemplate;

                case NotificationProperties.EvaluationTime:
                    return RuntimeInfo.EvaluationTime;

                default:
                    throw new ArgumentException($"Invalid property value: {property}", nameof(property));
            }
        }
    }
}
