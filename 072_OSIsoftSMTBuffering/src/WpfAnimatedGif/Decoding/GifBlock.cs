using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace OSIsoft.SMT.Buffering.WpfAnimatedGif.Decoding
{
    /// <summary>
    /// What a block of a GIF file (89a) is for: controlling the next image, drawing (an image or
    /// text), or other purposes (comments, application data).
    /// </summary>
    internal enum GifBlockKind
    {
        Control,
        GraphicRendering,
        SpecialPurpose,
        Other
    }

    /// <summary>
    /// A block of a GIF file.
    /// </summary>
    internal abstract class GifBlock
    {
        internal abstract GifBlockKind Kind { get; }
    }

    internal class GifDecoderException : Exception
    {
        internal GifDecoderException(string message)
            : base(message)
        {
        }
    }

    internal static class GifHelpers
    {
        /// <summary>
        /// Reads a sequence of data sub-blocks (each a length byte and that many bytes) up to the
        /// empty block that ends it; with <paramref name="discard"/> the data is skipped and null
        /// returned.
        /// </summary>
        internal static byte[] ReadDataBlocks(Stream stream, bool discard)
        {
            var data = discard ? null : new MemoryStream();
            int length;
            while ((length = stream.ReadByte()) > 0)
            {
                var block = new byte[length];
                ReadAll(stream, block);
                if (data != null)
                    data.Write(block, 0, length);
            }
            if (length < 0)
                throw UnexpectedEndOfStreamException();
            return data == null ? null : data.ToArray();
        }

        internal static void ReadAll(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int count = stream.Read(buffer, read, buffer.Length - read);
                if (count <= 0)
                    throw UnexpectedEndOfStreamException();
                read += count;
            }
        }

        internal static ushort ToUInt16(byte[] bytes, int offset)
        {
            return (ushort)(bytes[offset] | bytes[offset + 1] << 8);
        }

        internal static Exception UnexpectedEndOfStreamException()
        {
            return new GifDecoderException("Unexpected end of stream before trailer was encountered");
        }

        internal static Exception UnknownExtensionTypeException(int extensionLabel)
        {
            return new GifDecoderException("Unknown extension type: 0x" + extensionLabel.ToString("x2"));
        }

        internal static Exception InvalidBlockSizeException(string blockName, int expectedBlockSize, int actualBlockSize)
        {
            return new GifDecoderException(string.Format("Invalid block size for {0}. Expected {1}, but was {2}", blockName, expectedBlockSize, actualBlockSize));
        }
    }

    /// <summary>
    /// How the next image is shown: disposal, delay (hundredths of a second), transparency.
    /// </summary>
    internal class GifGraphicControlExtension : GifExtension
    {
        internal const int ExtensionLabel = 0xF9;

        private GifGraphicControlExtension()
        {
        }

        public int DisposalMethod { get; private set; }

        public bool UserInput { get; private set; }

        public bool HasTransparency { get; private set; }

        public int Delay { get; private set; }

        public int TransparencyIndex { get; private set; }

        internal override GifBlockKind Kind
        {
            get { return GifBlockKind.Control; }
        }

        internal static GifGraphicControlExtension ReadGraphicsControl(Stream stream)
        {
            int blockSize = stream.ReadByte();
            if (blockSize != 4)
                throw GifHelpers.InvalidBlockSizeException("Graphic Control Extension", 4, blockSize);
            var bytes = new byte[5];
            GifHelpers.ReadAll(stream, bytes);
            var extension = new GifGraphicControlExtension
            {
                DisposalMethod = (bytes[0] & 0x1C) >> 2,
                UserInput = (bytes[0] & 0x02) != 0,
                HasTransparency = (bytes[0] & 0x01) != 0,
                Delay = GifHelpers.ToUInt16(bytes, 1) * 10,
                TransparencyIndex = bytes[3]
            };
            if (bytes[4] != 0)
                throw GifHelpers.InvalidBlockSizeException("Graphic Control Extension terminator", 0, bytes[4]);
            return extension;
        }
    }

    /// <summary>
    /// Text drawn over the image: its grid, cell size and colors, and the text.
    /// </summary>
    internal class GifPlainTextExtension : GifExtension
    {
        internal const int ExtensionLabel = 0x01;

        private GifPlainTextExtension()
        {
        }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int CellWidth { get; private set; }

        public int CellHeight { get; private set; }

        public int ForegroundColorIndex { get; private set; }

        public int BackgroundColorIndex { get; private set; }

        /// <summary>
        /// The text, unless only the metadata was read.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// The control extensions that apply to the text.
        /// </summary>
        public IList<GifExtension> Extensions { get; private set; }

        internal override GifBlockKind Kind
        {
            get { return GifBlockKind.GraphicRendering; }
        }

        internal static GifPlainTextExtension ReadPlainText(Stream stream, IEnumerable<GifExtension> controlExtensions, bool metadataOnly)
        {
            int blockSize = stream.ReadByte();
            if (blockSize != 12)
                throw GifHelpers.InvalidBlockSizeException("Plain Text Extension", 12, blockSize);
            var bytes = new byte[12];
            GifHelpers.ReadAll(stream, bytes);
            var extension = new GifPlainTextExtension
            {
                Left = GifHelpers.ToUInt16(bytes, 0),
                Top = GifHelpers.ToUInt16(bytes, 2),
                Width = GifHelpers.ToUInt16(bytes, 4),
                Height = GifHelpers.ToUInt16(bytes, 6),
                CellWidth = bytes[8],
                CellHeight = bytes[9],
                ForegroundColorIndex = bytes[10],
                BackgroundColorIndex = bytes[11],
                Extensions = (controlExtensions ?? Enumerable.Empty<GifExtension>()).ToList()
            };
            byte[] text = GifHelpers.ReadDataBlocks(stream, metadataOnly);
            if (text != null)
                extension.Text = Encoding.ASCII.GetString(text);
            return extension;
        }
    }

    /// <summary>
    /// Data of an application (identifier, authentication code, data), such as the loop count.
    /// </summary>
    internal class GifApplicationExtension : GifExtension
    {
        internal const int ExtensionLabel = 0xFF;

        private GifApplicationExtension()
        {
        }

        public string ApplicationIdentifier { get; private set; }

        public byte[] AuthenticationCode { get; private set; }

        public byte[] Data { get; private set; }

        internal override GifBlockKind Kind
        {
            get { return GifBlockKind.SpecialPurpose; }
        }

        internal static GifApplicationExtension ReadApplication(Stream stream)
        {
            int blockSize = stream.ReadByte();
            if (blockSize != 11)
                throw GifHelpers.InvalidBlockSizeException("Application Extension", 11, blockSize);
            var bytes = new byte[11];
            GifHelpers.ReadAll(stream, bytes);
            return new GifApplicationExtension
            {
                ApplicationIdentifier = Encoding.ASCII.GetString(bytes, 0, 8),
                AuthenticationCode = bytes.Skip(8).ToArray(),
                Data = GifHelpers.ReadDataBlocks(stream, false)
            };
        }
    }
}
