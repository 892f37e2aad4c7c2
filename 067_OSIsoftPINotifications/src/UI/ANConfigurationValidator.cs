/*
 * Decides whether notification rules can be created in a given AF database by running three checks
 * in a fixed order and returning the first failure as an ANValidationResult. SupportsNotifications
 * first tests the server version against a minimum. It then tests the server's event-frame
 * notification support, and finally whether the database is the configuration database. Each
 * failure is logged and carries localized text from the supplied resources plus a fixed English
 * message. Only when all three checks pass is the shared HasPermissionResult returned.
 */
using System;

namespace OSIsoft.PINotifications.UI
{
    class ANConfigurationValidator : IANConfigurationValidator
    {
        #region Private Fields

        private static readonly NLog.Logger TraceLogger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// This is the lowest accepted server version. System.Version compares component by
        /// component, so 2.8.4 fails while 2.8.5 and 2.9.0 pass.
        /// </summary>
        private static readonly Version MinimumServerVersion = new Version(2, 8, 5);

        #endregion

        #region IANConfigurationValidator Interface

        public ANValidationResult SupportsNotifications(IANDatabaseInfo database, INotificationUIResources resources)
        {
            if (!IsValidAFServerVersion(database.PISystem))
            {
                return new ANValidationResult(false, resources.InvalidAFServerVersion, "The AF Server version is invalid.");
            }

            if (!SupportsNotificationWithEventFrames(database.PISystem))
            {
                return new ANValidationResult(false, resources.AFServerNotSupportNotificationRule, "The AF Server version does not support notifications rule.");
            }

            // This check runs last, so a server that is too old reports its version problem even
            // when the database is also the configuration database.
            if (database.IsConfigDatabase)
            {
                TraceLogger.Info("Notifications not supported: the current database is the configuration database.");
                return new ANValidationResult(false, resources.ConfigurationDatabaseIsUsedText, "Cannot create notifications in the configuration database.");
            }

            return ANValidationResult.HasPermissionResult;
        }

        #endregion

        #region Validation Helpers

        private static bool IsValidAFServerVersion(IANPISystem piSystem)
        {
            bool hasValidAFServerVersion = piSystem.ServerVersion.Version >= MinimumServerVersion;

            if (!hasValidAFServerVersion)
            {
                TraceLogger.Info("Notifications not supported: Expected minimum AF Server version: {0}, Actual: {1}", MinimumServerVersion, piSystem.ServerVersion);
            }

            return hasValidAFServerVersion;
        }

        private static bool SupportsNotificationWithEventFrames(IANPISystem piSystem)
        {
            bool supportsNotificationWithEventFrames = piSystem.SupportsNotificationWithEventFrames;

            if (!supportsNotificationWithEventFrames)
            {
                TraceLogger.Info("Notification Rule feature is not supported on this AF Server: {0}", piSystem.Name);
            }

            return supportsNotificationWithEventFrames;
        }

        #endregion
    }
}
