/*
 * Formatting context built from either a notification rule or a rule template. It captures that
 * object's PI System, database and a read-only flag. It also builds a DeliveryFormats collection
 * bound to the same object, with the same read-only flag. The context never reports itself as
 * global.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Formatting
{
    class NotificationRuleFormatContext : IMessageFormatContext
    {
        public NotificationRuleFormatContext(AFNotificationRule notificationRule, bool readOnly = false)
        {
            // A null rule is rejected before any of its properties are read.
            if (notificationRule == null)
                throw new ArgumentNullException("notificationRule");

            NotificationRuleOrTemplate = notificationRule;
            PISystem = notificationRule.PISystem;
            Database = notificationRule.Database;

            IsReadOnly = readOnly;

            // The readOnly flag is passed on, so the delivery formats follow the context's
            // read-only state.
            DeliveryFormats = new DeliveryFormats(notificationRule, readOnly);
        }

        public NotificationRuleFormatContext(AFNotificationRuleTemplate notificationRuleTemplate, bool readOnly = false)
        {
            // A null template is rejected before any of its properties are read.
            if (notificationRuleTemplate == null)
                throw new ArgumentNullException("notificationRuleTemplate");

            NotificationRuleOrTemplate = notificationRuleTemplate;
            PISystem = notificationRuleTemplate.PISystem;
            Database = notificationRuleTemplate.Database;

            IsReadOnly = readOnly;

            DeliveryFormats = new DeliveryFormats(notificationRuleTemplate, readOnly);
        }

        public AFObject NotificationRuleOrTemplate { get; private set; }

        public IDeliveryFormats DeliveryFormats { get; private set; }

        public PISystem PISystem { get; private set; }

        public AFDatabase Database { get; private set; }

        /// <summary>
        /// Always false for both rule and template contexts.
        /// </summary>
        public bool IsGlobalContext { get { return false; } }

        public bool IsReadOnly { get; }
    }
}
