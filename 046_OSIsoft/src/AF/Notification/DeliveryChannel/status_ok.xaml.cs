using System.Windows.Controls;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Interaction logic for status_ok.xaml
    /// </summary>
    public partial class Status_OK : UserControl
    {
        /// <summary>
        /// A fixed 16×16 success icon drawn in XAML. The constructor only loads it.
        /// </summary>
        public Status_OK()
        {
            InitializeComponent();
        }
    }
}
