/*
 * Judges files by the extension in their name, taken as the text after the last dot. A name with
 * no dot, or one ending in a dot, has no extension and yields false. For example, "chart.PNG"
 * gives index 6 and "PNG", which is lower-cased to "png" and returns true; "report." gives index
 * 7, equal to the length, and returns false.
 */
using System;

namespace OSIsoft.PINotifications.Formatting
{
    public static class FileHelper
    {
        public static bool IsImageFileExtension(string fileName)
        {
            var extensionIndex = fileName.LastIndexOf('.') + 1;
            if (extensionIndex > 0 && extensionIndex < fileName.Length)
            {
                switch (fileName.Substring(extensionIndex).ToLowerInvariant())
                {
                    case "png":
                    case "jpg":
                    case "jpeg":
                    case "gif":
                    case "tif":
                    case "tiff":
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The MIME type comes from MimeHelper, so this succeeds only for extensions it maps. The
        /// returned extension keeps its original case, and both out values are null when there is
        /// no extension.
        /// </summary>
        public static bool TryGetImageDataByExtension(string fileName, out string fileExtension, out string mimeType)
        {
            var extensionIndex = fileName.LastIndexOf('.') + 1;
            if (extensionIndex > 0 && extensionIndex < fileName.Length)
            {
                fileExtension = fileName.Substring(extensionIndex);

                mimeType = MimeHelper.GetMimeTypeFromExtension(fileExtension);

                return !string.IsNullOrEmpty(mimeType);
            }
            fileExtension = null;
            mimeType = null;
            return false;
        }
    }
}
