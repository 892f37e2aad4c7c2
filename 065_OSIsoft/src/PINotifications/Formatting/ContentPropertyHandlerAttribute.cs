using System;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Marks a content handler with the content identifier it handles.
    /// </summary>
    public class ContentPropertyHandlerAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentPropertyHandlerAttribute"/> class.
        /// </summary>
        /// <param name="contentId">String form of the content identifier.</param>
        public ContentPropertyHandlerAttribute(string contentId)
        {
            // Guid.Parse throws FormatException on a malformed string, so a bad identifier fails
            // when the attribute is read by reflection, not at compile time; braces and either
            // letter case are accepted.
            ContentId = Guid.Parse(contentId);
        }

        /// <summary>
        /// Gets the content identifier handled by the marked type.
        /// </summary>
        public Guid ContentId { get; private set; }
    }
}
