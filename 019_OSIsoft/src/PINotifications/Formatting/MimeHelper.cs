using System;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Maps image extensions, with or without a leading dot and in any case, to a MIME type.
    /// </summary>
    public static class MimeHelper
    {
        private static readonly char[] ExtensionChar = new char[] {'.'};

        public static string GetMimeTypeFromExtension(string extension)
        {
            var mimeType = string.Empty;
            var extNoDot = extension.TrimStart(ExtensionChar).ToLowerInvariant();

            if (extNoDot == "png")
            {
                mimeType = "image/png";
            }
            else if (extNoDot == "jpg" || extNoDot =="jpeg")
            {
                mimeType = "image/jpeg";
            }
            else if (extNoDot == "gif")
            {
                mimeType = "image/gif";
            }
            else if (extNoDot == "tif" || extNoDot == "tiff")
            {
                mimeType = "image/tiff";
            }
            // Returns an empty string for an unknown extension, never null.
            return mimeType;
        }
    }
}
