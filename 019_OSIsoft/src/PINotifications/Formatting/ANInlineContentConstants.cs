namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Constants for used with Notification Content Inline
    /// </summary>
    internal static class ANInlineContentConstants
    {
        /// <summary>
        /// Content ID
        /// </summary>
        public const string ContentID = "ContentID";
        /// <summary>
        /// Content Property
        /// </summary>
        public const string ContentProperty = "ContentProperty";
        /// <summary>
        /// Name of the content persisted to the notification content
        /// </summary>
        public const string PersistedContentName = "PersistedContentName";

        /// <summary>
        /// Additional data that helps to resolve the content
        /// </summary>
        public const string AdditionalData = "AdditionalData";
    }
}
