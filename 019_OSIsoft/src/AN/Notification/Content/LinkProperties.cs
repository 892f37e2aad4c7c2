/*
 * Enumerates the link content properties, numbered implicitly 0–2. URL and Hyperlink sit in the
 * opposite order from AttributeProperties, where Hyperlink is 3014 and URL 3015.
 */
namespace OSIsoft.AN.Notification.Content
{
    public enum LinkProperties
    {
        [ContentEditorProperty(Name = "$(Content DisplayName)", Description = "Template for Coresight link display name to open any target element's subelement")]
        DisplayName,
        [ContentEditorProperty(Name = "$(Content URL)", Description = "Template for Coresight URL that opens any target element's subelement")]
        URL,
        [ContentEditorProperty(Name = "$(Content Hyperlink)", Description = "Template for Coresight link that opens any target element's subelement")]
        Hyperlink,
    }

}
