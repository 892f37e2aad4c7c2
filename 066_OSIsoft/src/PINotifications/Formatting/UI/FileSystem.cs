/*
 * Reports a file's length in bytes through FileInfo, behind the IFileSystem abstraction.
 */
using System.IO;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public class FileSystem : IFileSystem
    {
        public long GetFileSize(string file)
        {
            var fileInfo = new FileInfo(file);
            return fileInfo.Length;
        }
    }
}
