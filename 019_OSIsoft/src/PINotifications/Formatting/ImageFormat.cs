/*
 * Lists the two image encodings: Png is 0 and Jpeg is 1.
 */
namespace OSIsoft.PINotifications.Formatting
{
    public enum ImageFormat
    {
        Png, Jpeg
    }

}
