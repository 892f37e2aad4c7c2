namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// A view model describing a single attribute.
    /// </summary>
    public class AttributeViewModel
    {
        /// <summary>
        /// Gets or sets the name of the attribute.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the display name of the attribute.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the attribute refers to a file.
        /// </summary>
        public bool IsFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the attribute refers to an image file.
        /// </summary>
        public bool IsImageFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the attribute refers to a URI.
        /// </summary>
        public bool IsUri { get; set; }
    }
}
