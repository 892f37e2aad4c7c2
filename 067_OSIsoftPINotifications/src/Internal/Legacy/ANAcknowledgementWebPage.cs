using System;
using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Notification;
using OSIsoft.AN;
using OSIsoft.AN.Constant;

namespace OSIsoft.PINotifications.Internal.Legacy
{
    /// <summary>
    /// Helper class to format the acknowledgement web page URL
    /// </summary>
    static internal class ANAcknowledgementWebPage
    {
        /// <summary>
        /// Builds an URL from information in the PISystem and the AFNotificationContentResults
        /// </summary>
        /// <param name="pisystem">The PISystem object</param>
        /// <param name="results">The AFNotificationContentResults object</param>
        /// <returns>The generated URL if the acknowledment web page path is configured, otherwise null</returns>
        public static string GetAcknowlegementPage(PISystem pisystem, AFNotificationContentResults results)
        {
            return GetURL(pisystem,
                results.NotificationUniqueID.ToString(),
                results.NotificationInstanceID.ToString(),
                results.DatabaseID.ToString(),
                results.ContactID.ToString(),
                false);
        }

        /// <summary>
        /// Builds the same link as GetAcknowlegementPage but adds the comment flag, so the page
        /// accepts a comment; returns null when no page is configured.
        /// </summary>
        public static string GetCommentPage(PISystem pisystem, AFNotificationContentResults results)
        {
            return GetURL(pisystem,
                results.NotificationUniqueID.ToString(),
                results.NotificationInstanceID.ToString(),
                results.DatabaseID.ToString(),
                results.ContactID.ToString(),
                true);
        }

        /// <summary>
        /// Returns whether the acknowledgement page is configured
        /// </summary>
        /// <param name="pisystem">The PISystem object</param>
        /// <returns>True if the acknowledgement page is configured otherwise false</returns>
        public static bool AcknowledgmentPageExists(PISystem pisystem)
        {
            // Called with reportError false, so checking whether a page exists never writes a
            // trace entry; only building a URL logs a read failure.
            return string.IsNullOrEmpty(GetBaseWebPage(pisystem, false)) ? false : true;
        }

        /// <summary>
        /// Creates an URL for various attributes of the acknowledgement
        /// The AFNotificationContentResults structure is not required here; it is caller's responsibility ensure correct context-sensitive input format
        /// </summary>
        /// <param name="pisystem">The PISystem object</param>
        /// <param name="notificationID">The notification ID in string format</param>
        /// <param name="instanceID">The instance ID in string format</param>
        /// <param name="databaseID">The database ID in string format</param>
        /// <param name="contactID">The contact ID in string format</param>
        /// <param name="canBeCommented">Whether the page allows a comment to be entered</param>
        /// <returns>A string that uses the data to format the URL and configured page corresponding to ack'ing a notification, or null if no page is configured</returns>
        internal static string GetURL(PISystem pisystem, string notificationID, string instanceID, string databaseID, string contactID, bool canBeCommented)
        {
            // Get the acknowledgment page configuration, complete with placeholders
            string ackPage = GetBaseWebPage(pisystem, true);

            // A missing page and a failed configuration read both come back as null or empty, and
            // both give a null URL so callers can leave the link out.
            if (!string.IsNullOrEmpty(ackPage))
            {
                // Now get the notification and instance information
                ANConfigStringParser ackArgs = new ANConfigStringParser();
                // Pairs must be joined with '&' to form a URL query string; the parser's own
                // separator would not.
                ackArgs.OuterSeparator = '&';

                ackArgs.AddNameValue(URLParameters.NotificationId, notificationID);
                ackArgs.AddNameValue(URLParameters.InstanceID, instanceID);
                // The system ID comes from the PISystem itself rather than the caller, so every
                // link points back to the system the configuration was read from.
                ackArgs.AddNameValue(URLParameters.SystemId, pisystem.UniqueID);
                ackArgs.AddNameValue(URLParameters.DatabaseId, databaseID);
                ackArgs.AddNameValue(URLParameters.ContactID, contactID);

                // The comment flag is added only for comment links, and an acknowledgement link
                // leaves it out entirely rather than sending "false".
                if (canBeCommented)
                {
                    ackArgs.AddNameValue(URLParameters.Comment, "true");
                }

                // The configured page is taken as a bare base URL, so parameters are appended
                // after a single "?" joined by '&'; a base that already has a query string would
                // get a second "?".
                return ackPage + "?" + ackArgs.Configuration;


            }

            return null;
        }

        /// <summary>
        /// Get the acknowledgment page base URL without any populated parameters
        /// </summary>
        /// <param name="pisystem">The PISystem object</param>
        /// <param name="reportError">Whether to Trace log an exception encountered while trying to fetch the base URL</param>
        /// <returns>The configured base URL, or null if it could not be read</returns>
        private static string GetBaseWebPage(PISystem pisystem, bool reportError)
        {
            string ackPage = null;
            try
            {
                // Get the acknowledgment page configuration, complete with placeholders
                ackPage = ANConfigurationManager.GetString(pisystem, NotificationHistory.AcknowledgmentWebPage);
            }
            catch (Exception eek)
            {
                // Exceptions are always swallowed and the method returns null; the flag controls
                // only whether the failure is traced.
                if (reportError)
                    AFTrace.TraceEvent(eek);
            }
            return ackPage;
        }
    }
}
