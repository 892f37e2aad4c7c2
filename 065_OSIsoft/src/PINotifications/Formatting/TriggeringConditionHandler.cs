/*
 * Tells a message whether it is being sent for a notification that has closed, based on
 * RuntimeInfo.IsCloseMessage; contentName is not used.
 */
using System;
using OSIsoft.AN;
using OSIsoft.AN.Notification.Content;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Retrieves values related to target condition.
    /// </summary>
    [ContentPropertyHandler("{15628018-3792-4aad-b13f-ad324c406a84}")]
    public class TriggeringConditionHandler : ContentHandler<TriggerConditionProperties>
    {
        /// <inheritdoc />
        public override object GetResult(TriggerConditionProperties property, string contentName)
        {
            // Read once before the switch, so every case, including an unsupported one, reads
            // RuntimeInfo first.
            bool isCloseMessage = RuntimeInfo.IsCloseMessage;

            switch (property)
            {
                case TriggerConditionProperties.IsNotificationClosed:
                    return isCloseMessage;

                // Example: when IsCloseMessage is true, the configured ClosedMessage is returned.
                // When it is false, an empty string is returned rather than error text, so the
                // inserted content is blank.
                case TriggerConditionProperties.NotificationClosedMessage:
                    if (isCloseMessage)
                    {
                        return ConfigStore.GetContentConfiguration().ClosedMessage;
                    }

                    return string.Empty;

                default:
                    throw new ArgumentException($"Invalid property value: {property}", nameof(property));
            }
        }
    }
}
