/*
 * Declares the read-only view a configurable delivery channel offers of its rule, subscriber, rule
 * template and contact template, plus its string and char separators.
 */
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    internal interface IConfigurableDeliveryChannel
    {
        AFNotificationRule NotificationRule { get; }
        AFNotificationRuleSubscriber NotificationRuleSubscriber { get; }
        AFNotificationRuleTemplate NotificationRuleTemplate { get; }

        AFNotificationContactTemplate Template { get; }

        string InnerSeparator { get; }
        char OuterSeparator { get; }
    }
}
