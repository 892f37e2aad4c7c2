/*
 * Code-behind for a user control that loads its markup and opens a server-message window whenever
 * the view-messages hyperlink requests navigation.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.SMT.Buffering
{
    public partial class PanelConnectionVerification : UserControl
    {
        public PanelConnectionVerification()
        {
            InitializeComponent();
        }

        private void hyperlinkViewMessages_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Each click creates a new non-modal window and ignores the hyperlink's target URI.
            PIServerMessageWindow window = new PIServerMessageWindow();
            window.Show();
        }
    }
}
