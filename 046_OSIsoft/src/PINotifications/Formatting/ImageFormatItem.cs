/*
 * View model for one entry in an image format list. It holds an ImageFormat and a flag marking the
 * default entry, raises change notifications through SetAndRaise when either is set, and builds
 * the text shown for the entry. CreateDefault and SetDefault both give the PNG default entry.
 */
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.Formatting
{
    public class ImageFormatItem : ViewModelBase
    {
        private ImageFormat _imageFormat;

        private bool _isDefault;

        public ImageFormatItem(ImageFormat imageFormat) : this(imageFormat, false)
        {
        }

        public ImageFormatItem(ImageFormat imageFormat, bool isDefault)
        {
            _imageFormat = imageFormat;
            _isDefault = isDefault;
        }

        /// <summary>
        /// The parameterless constructor is private, so callers get a default entry through
        /// CreateDefault.
        /// </summary>
        private ImageFormatItem()
        {
            SetDefault();
        }

        public ImageFormat Value
        {
            get => _imageFormat;
            set => SetAndRaise(ref _imageFormat, value);
        }

        public bool IsDefaultItem
        {
            get => _isDefault;
            set => SetAndRaise(ref _isDefault, value);
        }

        public string DisplayText
        {
            get
            {
                // The format name is upper-cased, so Png shows as "PNG", and a default entry shows
                // the localized N_Default text followed by " (PNG)".
                string formattedResult = _imageFormat.ToString().ToUpper();
                if (IsDefaultItem)
                    return string.Format("{0} ({1})", FormattingResources.N_Default, formattedResult);

                return formattedResult;
            }
        }

        public static ImageFormatItem CreateDefault()
        {
            var instance = new ImageFormatItem();
            instance.SetDefault();

            return instance;
        }

        public override string ToString()
        {
            return DisplayText;
        }

        /// <summary>
        /// Each setter raises its own change notification, so bound views see both the flag and the
        /// value change.
        /// </summary>
        public void SetDefault()
        {
            IsDefaultItem = true;
            Value = ImageFormat.Png;
        }
    }
}
