/*
 * Image formats: Invalid is -1, then JPEG is 0 through TIFF at 6, in order.
 */
namespace PBSymLib {
    public enum pbImageFormat
    {
        pbImageFormatInvalid = -1,
        pbImageFormatJPEG,
        pbImageFormatBMP,
        pbImageFormatICO,
        pbImageFormatCUR,
        pbImageFormatWMF,
        pbImageFormatPNG,
        pbImageFormatTIFF
    }
}
