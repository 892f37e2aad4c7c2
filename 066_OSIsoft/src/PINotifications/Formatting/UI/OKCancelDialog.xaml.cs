/*
 * Code-behind for an OK/Cancel window. Each button sets DialogResult and closes the window, so
 * ShowDialog returns true for OK and false for Cancel.
 */
using System.Windows;
using System.Windows.Controls;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// Interaction logic for OKCancelDialog.xaml
    /// </summary>
    partial class OKCancelDialog : Window
    {
        public OKCancelDialog()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }
    }
}
