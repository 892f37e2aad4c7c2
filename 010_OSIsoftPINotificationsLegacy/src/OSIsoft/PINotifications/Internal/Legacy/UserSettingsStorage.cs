/*
 * Holds internal string constants: one registry key name and three value names, for grouping
 * notifications, showing display names and showing unique IDs.
 */
using System.Windows.Forms;

namespace OSIsoft.PINotifications.Internal.Legacy
{
    internal static class UserSettingsStorage
    {
        internal const string RegistryKeyName = "NotificationExplorer";
        internal const string GroupNotificationsRegistryValueName = "GroupNotifications";
        internal const string DisplayNameNotificationsRegistryValueName = "DisplayNameNotifications";
        internal const string ShowUniqueIDRegistryValueName = "ShowUniqueID";
    }
}
