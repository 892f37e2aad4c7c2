namespace OSIsoft.SMT.Buffering
{
    using Microsoft.Win32;
    using OSIsoft.SMT.Buffering.Properties;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.ServiceProcess;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SelectInterfaceServer.xaml.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is how WPF applications are written.")]
    internal partial class SelectInterfaceServer : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectInterfaceServer"/> class.
        /// </summary>
        public SelectInterfaceServer()
        {
            this.InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// Handles the Click event of the HyperlinkBrowse control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void hyperlinkBrowse_OnClick(object sender, RoutedEventArgs e)
        {
            // Browse to find the new interface bat file
            OpenFileDialog fileDialog = new OpenFileDialog
            {
                Filter = Globals.GetFilter(Properties.Resources.Interface_bat_files___0__, NonLocalizable.__bat)
            };

            // Display OpenFileDialog by calling ShowDialog method
            bool? result = fileDialog.ShowDialog();

            // If the open file dialog returned null, we canceled the dialog
            if (result == true && fileDialog.FileName != null)
            {
                // Tuple order here is Item1 server name, Item3 service id (-1 when none) and Item4
                // executable name relative to the batch file's folder; Item2 is not used on this
                // page.
                Tuple<string, int, int, string> interfaceBatFileInformation = BufferedServices.GetServerFromInterfaceBatFile(fileDialog.FileName, null);

                // Make sure it succeeded
                if (interfaceBatFileInformation == null)
                {
                    MessageBox.Show(Globals.GetParentWindow(this), string.Format(CultureInfo.CurrentCulture, Properties.Resources.Unable_to_find_a_PI_Data_Archive_name_in_the_interface_batch_file__0__, fileDialog.FileName), Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                this.textBoxAddress.Text = interfaceBatFileInformation.Item1;
                BufferingWizard model = (BufferingWizard)this.DataContext;
                // The id is passed as text so it compares directly with the id parsed from a
                // service's image path; -1 becomes an empty string, meaning the interface has no
                // id.
                model.AllBufferingSettings.AddInterfaceService = this.FindInterfaceService(Path.Combine(Path.GetDirectoryName(fileDialog.FileName), interfaceBatFileInformation.Item4), interfaceBatFileInformation.Item3 == -1 ? string.Empty : interfaceBatFileInformation.Item3.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Returns the first service whose image path, without extension, equals the given path
        /// and whose id matches; null when no such service exists.
        /// </summary>
        private ServiceController FindInterfaceService(string path, string serviceID)
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController service in services)
            {
                // The buffering and network manager services are skipped, so they are never
                // treated as interface services.
                if (!(string.Equals(service.ServiceName, NonLocalizable.BUFSERV, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(service.ServiceName, NonLocalizable.PIBUFSS, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(service.ServiceName, NonLocalizable.pinetmgr, StringComparison.OrdinalIgnoreCase)))
                {
                    Tuple<string, string> executingInformation = BufferedServices.GetImagePathWithoutExtension(service.ServiceName);
                    // Matching is case-insensitive because Windows file paths are compared without
                    // regard to case.
                    if (executingInformation != null && string.Equals(executingInformation.Item1, path, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // An empty expected id matches only a service that also has no id, so an
                        // interface started without an id never picks up an instance that has one.
                        if (string.IsNullOrEmpty(serviceID) && string.IsNullOrEmpty(executingInformation.Item2))
                        {
                            return service;
                        }
                        else if (string.Equals(executingInformation.Item2, serviceID, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return service;
                        }
                        // A path match with a different id is skipped, so later services sharing
                        // the same executable are still examined.
                    }
                }
            }

            return null;
        }
    }
}
