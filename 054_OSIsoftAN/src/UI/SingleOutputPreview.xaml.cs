using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Interaction logic for SingleOutputPreview.xaml
    /// </summary>
    internal partial class SingleOutputPreview : UserControl
    {
        /// <summary>
        /// Builds the error, duplicate and invalid message areas and the trend chart placeholder.
        /// </summary>
        public SingleOutputPreview()
        {
            InitializeComponent();
        }
    }
}
