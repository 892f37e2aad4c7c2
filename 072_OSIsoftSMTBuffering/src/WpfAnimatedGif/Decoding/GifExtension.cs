/*
 * Reads one GIF extension from a stream already positioned past the introducer byte. It reads the
 * label byte and passes the rest of the stream to the graphic control, comment, plain text or
 * application reader. Only the plain text reader receives the control extensions and the
 * metadata-only flag.
 */
using System.Collections.Generic;
using System.IO;

namespace OSIsoft.SMT.Buffering.WpfAnimatedGif.Decoding
{
    internal abstract class GifExtension : GifBlock
    {
        internal const int ExtensionIntroducer = 0x21;

        internal static GifExtension ReadExtension(Stream stream, IEnumerable<GifExtension> controlExtensions, bool metadataOnly)
        {
            int extensionLabel = stream.ReadByte();
            // ReadByte returns -1 at the end of the stream, so a missing label is reported as an
            // unexpected end rather than as an unknown type.
            if (extensionLabel < 0)
                throw GifHelpers.UnexpectedEndOfStreamException();

            switch (extensionLabel)
            {
                case GifGraphicControlExtension.ExtensionLabel:
                    return GifGraphicControlExtension.ReadGraphicsControl(stream);

                case GifCommentExtension.ExtensionLabel:
                    return GifCommentExtension.ReadComment(stream);

                case GifPlainTextExtension.ExtensionLabel:
                    return GifPlainTextExtension.ReadPlainText(stream, controlExtensions, metadataOnly);

                case GifApplicationExtension.ExtensionLabel:
                    return GifApplicationExtension.ReadApplication(stream);

                default:
                    // Any other label throws, so reading stops instead of skipping an extension
                    // the reader cannot parse.
                    throw GifHelpers.UnknownExtensionTypeException(extensionLabel);
            }
        }
    }
}
