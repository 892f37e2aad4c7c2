/*
 * Holds the string keys that name each setting of a link content when it is built inline: link
 * content type, link type, text, address, display text, file path and parameter list.
 */
namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Inline constants used for building link contents
    /// </summary>
    public static class ANLinkInlineContentConstants
    {
        public const string LinkContentType = "LinkContentType";

        public const string LinkType = "LinkType";

        public const string LinkText = "LinkText";

        public const string LinkAddress = "LinkAddress";

        public const string CoresightDisplayText = "CoresightDisplayText";

        public const string FilePath = "FilePath";

        public const string ParametersList = "ParametersList";
    }
}
