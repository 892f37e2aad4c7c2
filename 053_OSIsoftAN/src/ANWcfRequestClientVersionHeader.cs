using OSIsoft.AN.Library;

using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;

namespace OSIsoft.AN
{
    /// <summary>
    /// Represents the client version header
    /// </summary>
    public class ANWcfRequestClientVersionHeader : MessageHeader
    {

        private int _clientVersion;

        /// <summary>
        /// Constructs a new ANWcfRequestClientVersionHeader
        /// </summary>
        /// <param name="clientVersion">the version</param>
        public ANWcfRequestClientVersionHeader(int clientVersion)
        {
            _clientVersion = clientVersion;
        }

        /// <summary>
        /// The client version
        /// </summary>
        public int ClientVersion => _clientVersion;

        /// <summary>
        /// The header name
        /// </summary>
        public override string Name => "ClientVersionHeader";

        /// <summary>
        /// The header namespace
        /// </summary>
        public override string Namespace => "ClientVersionHeaderNamespace";

        /// <summary>
        /// Reads a <see cref="ANWcfRequestClientVersionHeader"/> from a reader
        /// </summary>
        /// <param name="reader">the reader</param>
        /// <returns><see cref="ANWcfRequestClientVersionHeader"/> or null if failed to read</returns>
        public static ANWcfRequestClientVersionHeader ReadHeader(XmlReader reader)
        {
            // The element name must match what OnWriteHeaderContents writes. A null reader or a
            // missing element returns null, and the server then treats the client as version 0.
            if ( reader != null && reader.ReadToDescendant("ClientVersion", "ClientVersionHeaderNamespace") )
            {
                int version;
                if ( !int.TryParse(reader.ReadElementString(), out version) )
                {
                    // A header that is present but not numeric gives -1. This keeps it apart from
                    // a missing header, which returns null.
                    version = -1;
                }
                return new ANWcfRequestClientVersionHeader(version);
            }
            return null;
        }

        /// <summary>
        /// Override base method to write content of client version
        /// </summary>
        /// <param name="writer">the writer</param>
        /// <param name="messageVersion">the version</param>
        protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
        {
            if ( writer != null )
            {
                // Invariant culture keeps the number free of culture-specific formatting, so the
                // reading side can parse it on any machine.
                writer.WriteElementString("ClientVersion", ClientVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
