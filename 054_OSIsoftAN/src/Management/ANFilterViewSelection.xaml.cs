using System.Windows.Controls;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// Interaction logic for ANFilterViewSelection.xaml
    /// </summary>
    partial class ANFilterViewSelection : UserControl
    {
        /// <summary>
        /// filterTypeSelector has no content in XAML, and its field is internal.
        /// </summary>
        public ANFilterViewSelection()
        {
            InitializeComponent();
        }
    }
}
