using System.Windows.Controls;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Interaction logic for waitspinner.xaml
    /// </summary>
    public partial class WaitSpinner : UserControl
    {
        /// <summary>
        /// The 16×16 arc turns once per second, forever, from the moment it is loaded.
        /// </summary>
        public WaitSpinner()
        {
            InitializeComponent();
        }
    }
}
