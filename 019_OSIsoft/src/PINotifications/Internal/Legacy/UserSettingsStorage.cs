using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Internal.Legacy
{
    /// <summary>
    /// Names of the registry key and values that hold notification explorer user settings; renaming
    /// any of them loses settings saved under the old name.
    /// </summary>
    internal static class UserSettingsStorage
    {
        /// <summary>
        /// The name of the registry key used to store notification explorer settings
        /// </summary>
        internal const string RegistryKeyName = "NotificationExplorer";

        /// <summary>
        /// The name of the setting used to store the grouping setting for the notifications
        /// </summary>
        internal const string GroupNotificationsRegistryValueName = "GroupNotifications";

        /// <summary>
        /// The name of the setting used to store the grouping setting for the notification rules
        /// </summary>
        internal const string DisplayNameNotificationsRegistryValueName = "DisplayNameNotifications";

        /// <summary>
        /// The name of the setting used to store the 'to show or not to show the ShowUniqueID column'
        /// </summary>
        internal const string ShowUniqueIDRegistryValueName = "ShowUniqueID";
    }
}
