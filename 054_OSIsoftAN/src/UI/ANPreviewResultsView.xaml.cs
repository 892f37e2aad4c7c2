using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Container for the preview results.
    /// </summary>
    internal partial class ANPreviewResultsView : UserControl
    {
        /// <summary>
        /// Instantiates ANPreviewResultsView
        /// </summary>
        public ANPreviewResultsView()
        {
            // Loads the date pickers, generate and export buttons and status text declared in
            // XAML.
            InitializeComponent();
        }
    }
}
