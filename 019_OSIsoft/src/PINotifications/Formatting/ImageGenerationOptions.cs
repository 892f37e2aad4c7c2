namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Image output options; null values mean not specified.
    /// </summary>
    public class ImageGenerationOptions
    {
        public LinkTarget Target { get; set; }

        public ImageFormat? ImageFormat {get;set;}

        public int? ViewPortWidth { get; set; }

        public int? ViewPortHeight { get; set; }
    }
}
