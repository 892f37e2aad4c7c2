using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// A specialization of a combobox that allows us to work around some of the limitations in WPF's combobox,
    /// for example the fact that there is no built in mechanism to get the combobox to resize itself to the 
    /// correct size. 
    /// </summary>
    internal partial class ANComboBox : ComboBox
    {
        #region private

        private int _selected;
        private bool _isFirstLoad = true;

        #endregion


        public ANComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On first template application the selection is cleared, so the popup's natural width is
        /// not limited by the selected item; it is restored after Loaded.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_isFirstLoad)
            {
                _selected = this.SelectedIndex;
                this.SelectedIndex = -1;
                this.Loaded += ANComboBox_Loaded;
            }
        }

        void ANComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isFirstLoad)
            {
                // Measuring with infinite space gives the width of the widest item. The 19 extra
                // pixels are added to that width before it is used as MinWidth.
                FrameworkElement element = (GetTemplateChild("PART_Popup") as Popup).Child as FrameworkElement;
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                this.MinWidth = element.DesiredSize.Width + 19;
                // Sizing runs only once; later loads keep the first MinWidth.
                _isFirstLoad = false;
                this.SelectedIndex = _selected;
            }
        }

    }
}
