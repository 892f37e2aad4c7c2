/*
 * Supplies the localized texts and the icon that the notification rules view shows for its
 * configuration checks, its empty state and its count line. NotificationUIResources serves rules
 * on elements. NotificationTemplateUIResources derives from it and overrides only the texts that
 * name templates, so both share the server-version, service and unsupported-rule messages and the
 * icon. Every member is virtual, so a view can take either class through INotificationUIResources.
 */
using System.Globalization;
using System.Windows.Media;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// The texts of the notification rules view (element targets) for the configuration checks and the count line.
    /// </summary>
    internal class NotificationUIResources : INotificationUIResources
    {
        public virtual string InvalidAFServerVersion
        {
            get { return LocalizedResources.N_AFServerDoesNotSupportNotifications; }
        }

        public virtual string NotificationServiceIsNotInstalled
        {
            get { return LocalizedResources.N_NotificationServiceIsNotInstalled; }
        }

        public virtual string CreateNewNotificationOrTemplate
        {
            get { return LocalizedResources.N_CreateANewNotificationRule; }
        }

        public virtual string NoNotificationsOrTemplatesConfigured
        {
            get { return LocalizedResources.N_NoNotificationRulesConfigured; }
        }

        public virtual string ConfigurationDatabaseIsUsedText
        {
            get { return LocalizedResources.P_ConfigurationDatabaseIsUsed_NotificationRule; }
        }

        public virtual string AFServerNotSupportNotificationRule
        {
            get { return LocalizedResources.N_AFServerNotSupportNotificationRule; }
        }

        public virtual ImageSource NewIconSource
        {
            get { return ImageHelper.NewIcon; }
        }

        /// <summary>
        /// Only a count of exactly one takes the singular text. Every other count, including zero
        /// and negatives, is formatted with the current culture into the plural string, so 0 and 5
        /// both use the "N notifications" form.
        /// </summary>
        public virtual string GetCountText(int count)
        {
            return count == 1
                ? LocalizedResources.ThereIsOneNotificationOnTheElement
                : string.Format(CultureInfo.CurrentCulture, LocalizedResources.ThereAreNNotificationsOnTheElement, count);
        }
    }

    /// <summary>
    /// The same texts for notification rule templates (element template targets).
    /// </summary>
    internal class NotificationTemplateUIResources : NotificationUIResources
    {
        public override string CreateNewNotificationOrTemplate
        {
            get { return LocalizedResources.N_CreateANewNotificationRuleTemplate; }
        }

        public override string NoNotificationsOrTemplatesConfigured
        {
            get { return LocalizedResources.N_NoNotificationRuleTemplatesConfigured; }
        }

        public override string ConfigurationDatabaseIsUsedText
        {
            get { return LocalizedResources.P_ConfigurationDatabaseIsUsed_NotificationRuleTemplate; }
        }

        /// <summary>
        /// Makes the same choice as the base method: 1 gives the singular template text, and any
        /// other count is formatted into the plural one.
        /// </summary>
        public override string GetCountText(int count)
        {
            return count == 1
                ? LocalizedResources.ThereIsOneNotificationTemplateOnTheElementTemplate
                : string.Format(CultureInfo.CurrentCulture, LocalizedResources.ThereAreNNotificationTemplateOnTheElementTemplate, count);
        }
    }
}
