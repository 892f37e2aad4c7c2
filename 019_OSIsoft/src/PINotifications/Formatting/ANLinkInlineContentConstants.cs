namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Constants for used with Notification Link Content Inline
    /// </summary>
    public static class ANLinkInlineContentConstants
    {
        /// <summary>
        ///  Type of the link content (URL/DisplayName/Hyperlink)
        /// </summary>
        public const string LinkContentType = "LinkContentType";

        /// <summary>
        /// Type of the sub-element (File/Web/PI Coresight)
        /// </summary>
        public const string LinkType = "LinkType";

        /// <summary>
        ///  Text that should be displayed for hyperlink
        /// </summary>
        public const string LinkText = "LinkText";
        /// <summary>
        /// Address of the link
        /// </summary>
        public const string LinkAddress = "LinkAddress";

        /// <summary>
        /// PI Coresight Link Additional Data
        /// </summary>
        public const string CoresightDisplayText = "CoresightDisplayText";
        /// <summary>
        /// File Path
        /// </summary>
        public const string FilePath = "FilePath";
        /// <summary>
        /// Parameters List
        /// </summary>
        public const string ParametersList = "ParametersList";
    }
}
