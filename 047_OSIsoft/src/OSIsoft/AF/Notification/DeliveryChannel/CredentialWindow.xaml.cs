/*
 * WPF window that hands its view model, taken from DataContext, a close callback each time the
 * DataContext changes. The callback sets DialogResult to true only when the thread is in a modal
 * loop, as under ShowDialog, and then closes.
 */
using System.Windows;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Interaction logic for CredentialWindow.xaml
    /// </summary>
    public partial class CredentialWindow : Window
    {
        public CredentialWindow()
        {
            InitializeComponent();
        }

        public CredentialWindowViewModel ViewModel
        {
            get
            {
                return DataContext as CredentialWindowViewModel;
            }
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ViewModel.CloseAction = new System.Action(() =>
            {
                // DialogResult can only be set on a modally shown window; this check guards that.
                if (System.Windows.Interop.ComponentDispatcher.IsThreadModal)
                {
                    DialogResult = true;
                }
                Close();
            });
        }
    }
}
