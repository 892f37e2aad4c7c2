using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies type of file attached to a Tool Bitmap Symbol
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbTBFileType
    {
        /// <summary>
        /// Windows Metafile
        /// </summary>
        pbTBFileTypeWMF = 1,
        /// <summary>
        /// Scalable Vector Graphic
        /// </summary>
        pbTBFileTypeSVG = 2,
        /// <summary>
        /// Bitmap
        /// </summary>
        pbTBFileTypeBitmap = 3,
        /// <summary>
        /// Jpeg
        /// </summary>
        pbTBFileTypeJPEG = 4,
    }
}
