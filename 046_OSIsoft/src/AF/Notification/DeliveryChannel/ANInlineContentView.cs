using System;
using System.Windows.Controls;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Holds the display options of one inline content element of an e-mail format (whether to
    /// render it as an image, in which format and view port) and reports each change.
    /// </summary>
    internal class ANInlineContentView : Control
    {
        private InlineContentOptions _options = new InlineContentOptions();

        public event EventHandler OptionsChanged;

        public InlineContentOptions GetOptions()
        {
            return new InlineContentOptions
            {
                GenerateImage = _options.GenerateImage,
                ImageFormat = _options.ImageFormat,
                ViewPortWidth = _options.ViewPortWidth,
                ViewPortHeight = _options.ViewPortHeight
            };
        }

        public void SetOptions(InlineContentOptions options)
        {
            _options = options ?? new InlineContentOptions();
            OptionsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
