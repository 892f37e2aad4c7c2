using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// Interaction logic for PanelDetectedPIInterfaces.xaml
    /// </summary>
    public partial class PanelDetectedPIServers : UserControl
    {
        public PanelDetectedPIServers()
        {
            InitializeComponent();
        }

        #region [UI Event Handlers]
        /// <summary>
        /// Enable user to select a service
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hyperlinkManually_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // open the dialog
            SelectServices selectServices = new SelectServices();
            selectServices.Owner = Globals.GetParentWindow(this);

            // databind the dialog to the available services
            BufferingWizard bufferingWizard = (BufferingWizard)DataContext;
            selectServices.DataContext = bufferingWizard.Interfaces.OptionallyBufferedServices;

            // if the user hit OK, add all wcf services to the buffering settings
            if (selectServices.ShowDialog() == true)
            {
                // make a list of SelectService objects
                List<ServiceToRestart> servicesToRestart = new List<ServiceToRestart>();
                // Selection state lives on the shared OptionallyBufferedServices items, so the
                // dialog's choices are read back from that collection, not from the dialog itself.
                foreach (SelectService selectService in bufferingWizard.Interfaces.OptionallyBufferedServices)
                {
                    if (selectService.IsSelected)
                    {
                        // Since the user had to select this service, assume it 
                        // should always restart when buffering changes.
                        servicesToRestart.Add(new ServiceToRestart(selectService.Service, true));
                    }
                }

                // put the SelectServices into the preexisting MemberNode 
                MemberNode unknownServices = null;
                // Only a server whose sole member node is the unknown-services node is reused, so
                // repeated manual picks land in one place instead of adding a new server each
                // time.
                foreach (BufferedServerSettings bss in bufferingWizard.AllBufferingSettings.Servers)
                {
                    if (bss.MemberNodes != null 
                        && bss.MemberNodes.Count == 1 
                        && bss.MemberNodes[0].IsUnknownServices)
                    {
                        unknownServices = bss.MemberNodes[0];
                        break;
                    }
                }

                // else create one and assume it will always be added
                if (unknownServices == null)
                {
                    // The new server takes the global settings and is added to Servers only after
                    // its member node exists, so the list never holds a server with no members.
                    BufferedServerSettings bss = new BufferedServerSettings(bufferingWizard.AllBufferingSettings.Global);
                    unknownServices = new MemberNode(bss);
                    unknownServices.IsBufferingEnabled = true;
                    bss.MemberNodes.Add(unknownServices);
                    bufferingWizard.AllBufferingSettings.Servers.Add(bss);
                }

                // This replaces the earlier manual selection rather than merging with it; choosing
                // nothing leaves an empty list on the node.
                unknownServices.Services = servicesToRestart;
                bufferingWizard.AllBufferingSettings.UpdateAllConfigurableMemberNodes();

                // BufferedServerSettings don't currently implement INotifyPropertyChanged, 
                // so to get this to refresh just freshen the data context.
                DataContext = null;     // get this to refresh.
                // Clearing and resetting the data context forces the ItemsControl bound to
                // AllBufferingSettings.Servers to rebind and show the changed server.
                DataContext = bufferingWizard;
            }
        }
        #endregion
    }
}
