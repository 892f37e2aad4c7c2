namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Inline constants used for building <see cref="MessageContent"/>
    /// </summary>
    internal static class ANInlineContentConstants
    {

        /// <summary>
        /// Content GUID string. Used for inline content: [#NC#]
        /// </summary>
        public const string ContentID = "ContentID";

        /// <summary>
        /// Integer for the <see cref="IContentHandler"/> property to reference in order to resolve the inline content.   
        /// </summary>
        public const string ContentProperty = "ContentProperty";

        /// <summary>
        /// Name of the content that will be linked.
        /// </summary>
        public const string PersistedContentName = "PersistedContentName";
    }
}
