using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Interaction logic for EventFrameOutputPreview.xaml
    /// </summary>
    internal partial class EventFrameOutputPreview : UserControl
    {
        /// <summary>
        /// Builds the error text box declared in the markup.
        /// </summary>
        public EventFrameOutputPreview()
        {
            InitializeComponent();
        }
    }
}
