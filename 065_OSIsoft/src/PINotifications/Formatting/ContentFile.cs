using OSIsoft.AF.Asset;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// A static file resource.
    /// </summary>
    public class ContentFile
    {
        /// <summary>
        /// Gets or sets the static file.
        /// </summary>
        public AFFile File { get; set; }

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the file author.
        /// </summary>
        public string FileAuthor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the File is an image.
        /// </summary>
        public bool IsImageType { get; set; }
    }
}
