using System.IO;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// This class implements some common file system operations, simplifying the work needed
    /// in the format process function.
    /// </summary>
    public class FileSystem : IFileSystem
    {
        /// <summary>
        /// Gets the size in bytes of the specified file, that must exist locally in the IFormatProcess host computer.
        /// </summary>
        /// <param name="file">The name of the file.</param>
        /// <returns>The size in bytes of the file.</returns>
        public long GetFileSize(string file)
        {
            // FileInfo.Length throws FileNotFoundException if the file is missing and also when
            // the path names a directory.
            var fileInfo = new FileInfo(file);
            return fileInfo.Length;
        }
    }
}
