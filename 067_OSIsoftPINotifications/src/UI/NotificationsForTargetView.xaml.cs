using System.Windows.Controls;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for NotificationsForTargetView.xaml: the notification rules of the page's target.
    /// </summary>
    public partial class NotificationsForTargetView : UserControl
    {
        public NotificationsForTargetView()
        {
            InitializeComponent();
        }

        /// <summary>The view model shown (the page sets it for each target).</summary>
        public NotificationsForTargetViewModel ViewModel
        {
            get { return DataContext as NotificationsForTargetViewModel; }
            set { DataContext = value; }
        }
    }
}
