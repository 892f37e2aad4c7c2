using System;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AN.Constant;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// Provides Methods that FOrm and test Acknowledgement Page URLs 
    /// </summary>
    public static class ANAcknowledgementWebPage
    {
        /// <summary>
        /// Gets the web page used to acknowledge or comment on a notification.
        /// </summary>
        /// <param name="notificationRule">The notification that was triggered.</param>
        /// <param name="notificationContactID">The recipient contact id of the notification</param>
        /// <param name="instanceID">The instance id of the notification</param>
        /// <returns>The full URL of the acknowledgement web page for the given notification parameters.</returns>
        public static string GetAcknowlegementPage(AFNotificationRule notificationRule, Guid notificationContactID, int instanceID)
        {
            // The rule, its PISystem and its Database are dereferenced without checks. A null
            // rule, or a rule with no database, throws before any URL is built.
            return GetURL(notificationRule.PISystem, notificationRule.UniqueID, instanceID.ToString(), notificationRule.Database.UniqueID, notificationContactID.ToString(), false);
        }

        /// <summary>
        /// Gets the web page used to acknowledge or comment on a notification.
        /// </summary>
        /// <param name="pisystem">The PISystem being queried.</param>
        /// <param name="results">The resulting notification content.</param>
        /// <returns>The full URL of the acknowledgement web page for the given notification parameters.</returns>
        public static string GetAcknowlegementPage(PISystem pisystem, AFNotificationContentResults results)
        {
            // This overload builds the same URL from stored content results. Each id is converted
            // to a string with ToString.
            return GetURL(pisystem, results.NotificationUniqueID.ToString(), results.NotificationInstanceID.ToString(), results.DatabaseID.ToString(), results.ContactID.ToString(), false);
        }

        /// <summary>
        /// Gets the web page used to acknowledge or comment on a notification.
        /// </summary>
        /// <param name="notificationRule">The notification that was triggered.</param>
        /// <param name="notificationContactID">The recipient contact id of the notification</param>
        /// <param name="instanceID">The instance id of the notification</param>
        /// <returns>The full URL of the acknowledgement web page for the given notification parameters.</returns>
        public static string GetCommentPage(AFNotificationRule notificationRule, Guid notificationContactID, int instanceID)
        {
            return GetURL(notificationRule.PISystem, notificationRule.UniqueID, instanceID.ToString(), notificationRule.Database.UniqueID, notificationContactID.ToString(), true);
        }

        /// <summary>
        /// Gets the web page used to acknowledge or comment on a notification.
        /// </summary>
        /// <param name="pisystem">The PISystem being queried.</param>
        /// <param name="results">The resulting notification content.</param>
        /// <returns>The full URL of the acknowledgement web page for the given notification parameters.</returns>
        public static string GetCommentPage(PISystem pisystem, AFNotificationContentResults results)
        {
            return GetURL(pisystem, results.NotificationUniqueID.ToString(), results.NotificationInstanceID.ToString(), results.DatabaseID.ToString(), results.ContactID.ToString(), true);
        }

        /// <summary>
        /// Test if the acknowlegement page exists in the configuration
        /// </summary>
        /// <param name="pisystem">The PISystem being queried.</param>
        /// <returns>True if the acknowlegement URL configuration setting exists</returns>
        public static bool AcknowledgmentPageExists(PISystem pisystem)
        {
            // Reporting is turned off here, so a failed lookup only counts as "no page". An empty
            // setting counts as missing too.
            if (String.IsNullOrEmpty(GetBaseWebPage(pisystem, false)))
                return false;
            return true;
        }

        internal static string GetURL(PISystem pisystem, String notificationID, String instanceID, String databaseID, String contactID, Boolean canBeCommented)
        {
            // Unlike the existence check, URL building traces a failed lookup before it returns
            // null.
            String baseURL = GetBaseWebPage(pisystem, true);
            if (!String.IsNullOrEmpty(baseURL))
            {
                ANConfigStringParser parser = new ANConfigStringParser();
                // Parameters are joined with '&' so the text after '?' reads as a URL query
                // string.
                parser.OuterSeparator = '&';
                parser.AddNameValue(OSIsoft.AN.Constant.URLParameters.NotificationId, notificationID);
                parser.AddNameValue(OSIsoft.AN.Constant.URLParameters.InstanceID, instanceID);
                // The system id comes from the PISystem argument, not from the results, so it must
                // be the same system the notification belongs to.
                parser.AddNameValue(OSIsoft.AN.Constant.URLParameters.SystemId, pisystem.UniqueID);
                parser.AddNameValue(OSIsoft.AN.Constant.URLParameters.DatabaseId, databaseID);
                parser.AddNameValue(OSIsoft.AN.Constant.URLParameters.ContactID, contactID);
                if (canBeCommented)
                {
                    // Only comment links carry this parameter. Acknowledgment links leave it out
                    // instead of sending "false".
                    parser.AddNameValue(OSIsoft.AN.Constant.URLParameters.Comment, "true");
                }
                return baseURL + "?" + parser.Configuration;
            }

            // Callers receive null, not an exception, when no acknowledgment page is configured or
            // the lookup fails.
            return null;
        }

        private static string GetBaseWebPage(PISystem pisystem, Boolean reportError)
        {
            String result = null;
            try
            {
                // Any exception from the configuration lookup is caught, so this method never
                // throws and returns null on failure.
                result = ANConfigurationManager.GetString(pisystem, NotificationHistory.AcknowledgmentWebPage);
            }
            catch (Exception ex)
            {
                if (reportError)
                {
                    OSIsoft.AF.Diagnostics.AFTrace.TraceEvent(ex);
                }
            }

            return result;
        }
    }
}
