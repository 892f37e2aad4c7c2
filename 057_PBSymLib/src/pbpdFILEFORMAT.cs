using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies the type of exported file capture format
    /// </summary>
    [Guid("9EC0B901-0DD2-11D3-9F2A-0008C7BC74A0")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbpdFILEFORMAT
    {
        /// <summary>
        /// 24-bit RGB
        /// </summary>
        pbpdFormatDisplay = 0,
        /// <summary>
        /// JPEG
        /// </summary>
        pbpdFormatJPEG = 1,
        /// <summary>
        /// Bitmap
        /// </summary>
        pbpdFormatBitmap = 2,
        /// <summary>
        /// Metafile
        /// </summary>
        pbpdFormatMetafile = 3,
        /// <summary>
        /// Png
        /// </summary>
        pbpdFormatPNG = 4,
        /// <summary>
        /// Scalable Vector Graphics
        /// </summary>
        pbpdFormatSVG = 5,
    }
}
