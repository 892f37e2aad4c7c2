using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Link Content Types that would be fed into ANLinkInlineContent
    /// <seealso cref="ANLinkInlineContent"/>
    /// </summary>
    public static class  LinkContentType
    {
        /// <summary>
        /// Values are stored as strings; the URL constant is upper case, unlike its member name.
        /// </summary>
        public const string Hyperlink = "Hyperlink";
        public const string DisplayName = "DisplayName";
        public const string Url = "URL";
    }

    /// <summary>
    /// Link Content to hold link type and content
    /// </summary>
    public enum LinkContentValueType
    {
        /// <summary>
        /// Property is Content
        /// </summary>
        Content,
        /// <summary>
        /// Property is Value
        /// </summary>
        Value
    }

    /// <summary>
    /// Link Target  to open Coresight or Web Pages
    /// </summary>
    public enum LinkTarget
    {
        /// <summary>
        /// Unspecified target
        /// </summary>
        Unspecified,
        /// <summary>
        /// Coresight Visualization
        /// </summary>
        Visualization,
        /// <summary>
        /// Web Url
        /// </summary>
        Web,
        /// <summary>
        /// Notification event details page
        /// </summary>
        Notification
    }
}
