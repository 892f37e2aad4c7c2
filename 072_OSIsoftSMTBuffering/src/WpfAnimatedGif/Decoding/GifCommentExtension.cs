/*
 * Reads a GIF comment extension once its label has been consumed. The data sub-blocks that follow
 * are read and decoded as ASCII into Text.
 */
using System.IO;
using System.Text;

namespace OSIsoft.SMT.Buffering.WpfAnimatedGif.Decoding
{
    internal class GifCommentExtension : GifExtension
    {
        internal const int ExtensionLabel = 0xFE;

        private GifCommentExtension()
        {
        }

        public string Text { get; private set; }

        internal override GifBlockKind Kind
        {
            get { return GifBlockKind.SpecialPurpose; }
        }

        internal static GifCommentExtension ReadComment(Stream stream)
        {
            GifCommentExtension comment = new GifCommentExtension();
            comment.Read(stream);
            return comment;
        }

        private void Read(Stream stream)
        {
            byte[] dataBlocks = GifHelpers.ReadDataBlocks(stream, false);
            // When the helper returns no data, Text stays null.
            if (dataBlocks != null)
                Text = Encoding.ASCII.GetString(dataBlocks);
        }
    }
}
