using System.Linq;
namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// A URL Linking from PI System resources to the CoreSight HTML5 client.
    /// </summary>
    public class ContentLink
    {
        /// <summary>
        /// Gets or sets the full URL Displayed when attempting to link a resource.
        /// </summary>
        public string Link { get; set; }

        /// <summary>
        /// Gets or sets the display name of a URL linking pattern substituted by the Notification Framework
        /// </summary>
        public string DisplayName { get; set; }
    }
}
