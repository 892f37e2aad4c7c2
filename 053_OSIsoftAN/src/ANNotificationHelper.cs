/*
 * Reports whether a PISystem supports notification rules or legacy notifications, and whether an
 * AF server version meets the notification minimum; a null argument or any exception from Supports
 * gives false.
 */
using System;
using OSIsoft.AF;

namespace OSIsoft.AN
{
    internal static class ANNotificationHelper
    {
        private static readonly Version MinServerVersionForNotification = new Version(2, 8, 5);

        public static bool SupportsNotificationRules(PISystem piSystem)
        {
            if (piSystem == null)
            {
                return false;
            }

            try
            {
                if (piSystem.Supports(PISystemFeatures.AFNotificationRules))
                {
                    return true;
                }
            }
            catch { }

            return false;
        }

        public static bool SupportsLegacyNotifications(PISystem piSystem)
        {
            if (piSystem == null)
            {
                return false;
            }

            try
            {
                if (piSystem.Supports(PISystemFeatures.Notifications))
                {
                    return true;
                }
            }
            catch { }

            return false;
        }

        public static bool IsMinimumAFServerForNotification(Version version)
        {
            if (version == null)
            {
                return false;
            }

            // Version comparison goes component by component: 2.8.5 and 2.9 pass, while 2.8.4 and
            // 2.8 fail, since an unset build number is lower than 5.
            return version >= MinServerVersionForNotification;
        }
    }
}
