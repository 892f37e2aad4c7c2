namespace OSIsoft.AN.Constant
{
    /// <summary>
    /// Settings configured by the Notification Explorer user that apply only to the current user
    /// </summary>
    internal static class UserSettingsStorage
    {
        /// <summary>
        /// Names of the per-user registry key and the values under it. Changing these strings makes
        /// earlier stored settings go unread.
        /// </summary>
        internal const string RegistryKeyName = "NotificationExplorer";

        internal const string GroupNotificationsRegistryValueName = "GroupNotifications";

        internal const string DisplayNameNotificationsRegistryValueName = "DisplayNameNotifications";

        internal const string ShowUniqueIDRegistryValueName = "ShowUniqueID";
    }
}
