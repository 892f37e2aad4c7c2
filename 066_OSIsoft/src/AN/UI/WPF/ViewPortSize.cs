using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// A view port choice for generated link images. The default item stands for the configured
    /// default size; a link that keeps it stores no size.
    /// </summary>
    public class ViewPortSize : ViewModelBase
    {
        private int _width;
        private int _height;
        private bool _isDefault;

        public ViewPortSize(int width, int height)
        {
            _width = width;
            _height = height;
        }

        private ViewPortSize()
        {
        }

        public int Width
        {
            get => _width;
            set { if (SetAndRaise(ref _width, value)) OnPropertyChanged(nameof(DisplayText)); }
        }

        public int Height
        {
            get => _height;
            set { if (SetAndRaise(ref _height, value)) OnPropertyChanged(nameof(DisplayText)); }
        }

        public bool IsDefaultItem
        {
            get => _isDefault;
            set { if (SetAndRaise(ref _isDefault, value)) OnPropertyChanged(nameof(DisplayText)); }
        }

        public string DisplayText
        {
            get
            {
                string size = _width > 0 && _height > 0 ? $"{_width} x {_height}" : null;
                if (!IsDefaultItem)
                    return size;
                return size == null ? FormattingResources.N_Default : string.Format("{0} ({1})", FormattingResources.N_Default, size);
            }
        }

        public static ViewPortSize CreateDefault()
        {
            var instance = new ViewPortSize();
            instance.SetDefault();
            return instance;
        }

        /// <summary>
        /// Marks the item as the default and forgets a configured size.
        /// </summary>
        public void SetDefault()
        {
            IsDefaultItem = true;
            Width = 0;
            Height = 0;
        }

        public override string ToString()
        {
            return DisplayText;
        }
    }
}
