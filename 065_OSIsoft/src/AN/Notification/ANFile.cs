using System;
using System.Linq;
using System.IO;
namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// Can be used to get file contents and details for Results configured as XAML tables.
    /// </summary>
    public sealed class ANFile
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">GUID of file</param>
        /// <param name="fileName">File name</param>
        /// <param name="rawFile">Raw file bytes</param>
        internal ANFile(Guid id, string fileName, byte[] rawFile)
        {
            // The byte array is kept as given and not copied, so changes the caller makes to it
            // show through GetFileStream.
            _id = id;
            _fileName = fileName;
            _rawFile = rawFile;
        }

        private Guid _id;
        private string _fileName;
        private byte[] _rawFile;

        /// <summary>
        /// This is not the content ID of the Event Frame or AF Value that the attachment
        /// came from. It is an ID used to reference the actual file content.
        /// </summary>
        public Guid ContentID { get { return _id; } }
        /// <summary>
        /// Name of file, if supported by the PlugIn.
        /// <para>
        /// If the PlugIn does not provide a file name, this may be an empty string or
        /// an automatically generated name.
        /// </para>
        /// </summary>
        public string Name { get { return _fileName; } }
        /// <summary>
        /// Gets a readonly stream object for the file contents.
        /// </summary>
        /// <returns></returns>
        public Stream GetFileStream()
        {
            if (_rawFile != null)
            {
                // writable is false, so consumers cannot change the shared bytes through the
                // stream; each call returns a new stream positioned at 0.
                return new MemoryStream(_rawFile, false);
            }
            else
            {
                // Null when no stored content was found for this ID, so callers must check before
                // reading.
                return null;
            }
        }
    }
}
