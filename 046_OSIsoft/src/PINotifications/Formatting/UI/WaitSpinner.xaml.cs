using System.Windows.Controls;

namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// Interaction logic for WaitSpinner.xaml
    /// </summary>
    public partial class WaitSpinner : UserControl
    {
        /// <summary>
        /// Spinner graphic inside a Viewbox, so it scales to fit its slot.
        /// </summary>
        public WaitSpinner()
        {
            InitializeComponent();
        }
    }
}
