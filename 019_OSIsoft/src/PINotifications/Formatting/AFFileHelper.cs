using System;
using System.IO;
using OSIsoft.AF.Asset;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Lazy access to the bytes of an attribute's file, so a message reads the file only where it
    /// inserts the content.
    /// </summary>
    internal static class AFFileHelper
    {
        public static Lazy<byte[]> Empty { get; } = new Lazy<byte[]>(() => new byte[0]);

        public static Lazy<byte[]> DownloadFileLazy(AFFile file)
        {
            return new Lazy<byte[]>(() =>
            {
                using (var stream = file.Download())
                using (var buffer = new MemoryStream())
                {
                    stream.CopyTo(buffer);
                    return buffer.ToArray();
                }
            });
        }
    }
}
