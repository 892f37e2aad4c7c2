using System.Windows.Controls;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Interaction logic for status_error.xaml
    /// </summary>
    public partial class Status_Error : UserControl
    {
        /// <summary>
        /// A fixed 16×16 error icon drawn in XAML. The constructor only loads it.
        /// </summary>
        public Status_Error()
        {
            InitializeComponent();
        }
    }
}
