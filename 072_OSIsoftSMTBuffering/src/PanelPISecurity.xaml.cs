/*
 * Code-behind for a panel listing PI servers that forwards its Change link as a bubbling
 * ChangeWindowsAccount event and can preselect the first listed server.
 */
using System.Windows;
using System.Windows.Navigation;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    ///     Interaction logic for PanelPISecurity.xaml
    /// </summary>
    internal partial class PanelPISecurity
    {
        #region   Custom Event Routing
        public static readonly RoutedEvent ChangeWindowsAccountEvent = EventManager.RegisterRoutedEvent(
            "ChangeWindowsAccount", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PanelPISecurity));

        public event RoutedEventHandler ChangeWindowsAccount
        {
            add { AddHandler(ChangeWindowsAccountEvent, value); }
            remove { RemoveHandler(ChangeWindowsAccountEvent, value); }
        }
        #endregion

        public PanelPISecurity()
        {
            InitializeComponent();
        }

        private void hyperlinkChange_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The event carries no data; the ancestor handling it decides how the account is
            // changed.
            RaiseEvent(new RoutedEventArgs(ChangeWindowsAccountEvent));
        }

        public void SelectFirstEntry()
        {
            // Keeps any existing selection and does nothing on an empty list; otherwise it selects
            // index 0.
            if (listBoxPIServers.SelectedIndex == -1 && listBoxPIServers.Items.Count > 0)
            {
                listBoxPIServers.SelectedIndex = 0;
            }
        }
    }
}
