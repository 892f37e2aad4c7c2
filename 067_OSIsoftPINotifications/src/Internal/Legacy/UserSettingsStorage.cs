/*
 * Names one registry key and three value names beneath it, shared as constants so code reading and
 * writing these user settings uses the same names.
 */
using Microsoft.Win32;

namespace OSIsoft.PINotifications.Internal.Legacy
{
    static class UserSettingsStorage
    {
        internal const string RegistryKeyName = "NotificationExplorer";

        internal const string GroupNotificationsRegistryValueName = "GroupNotifications";
        internal const string DisplayNameNotificationsRegistryValueName = "DisplayNameNotifications";
        internal const string ShowUniqueIDRegistryValueName = "ShowUniqueID";
    }
}
