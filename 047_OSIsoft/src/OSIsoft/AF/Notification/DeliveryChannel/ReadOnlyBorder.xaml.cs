using System.Windows;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Interaction logic for ReadOnlyBorder.xaml
    /// </summary>
    public partial class ReadOnlyBorder
    {
        /// <summary>
        /// Layout comes entirely from ReadOnlyBorder.xaml. There is no code behaviour.
        /// </summary>
        public ReadOnlyBorder()
        {
            InitializeComponent();
        }
    }
}
