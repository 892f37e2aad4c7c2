namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Options for inline content; image fields matter when GenerateImage is set.
    /// </summary>
    public class InlineContentOptions
    {
        public bool GenerateImage { get; set; }

        public ImageFormat? ImageFormat { get; set; }

        public int? ViewPortWidth { get; set; }

        public int? ViewPortHeight { get; set; }
    }
}
