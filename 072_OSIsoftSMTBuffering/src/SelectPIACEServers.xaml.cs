namespace OSIsoft.SMT.Buffering
{
    using OSIsoft.I18N;
    using OSIsoft.PI.Configuration;
    using OSIsoft.PI.Net;
    using OSIsoft.SMT.Buffering.Properties;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Navigation;

    /// <summary>
    /// Interaction logic for SelectPIACEServers.xaml.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is how WPF applications are written.")]
    internal partial class SelectPIACEServers : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectPIACEServers"/> class.
        /// </summary>
        public SelectPIACEServers()
        {
            this.InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// Handles the RequestNavigate event of the HyperlinkAddNewPIServer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Navigation.RequestNavigateEventArgs"/> instance containing the event data.</param>
        private void hyperlinkAddNewPIServer_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            VisualStateManager.GoToState(this, NonLocalizable.Show, true);
        }

        /// <summary>
        /// Handles the Click event of the ButtonAddServer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void buttonAddServer_Click(object sender, RoutedEventArgs e)
        {
            using (new OverrideCursor(Cursors.Wait))
            {
                // Validate the user input
                string serverName = this.textBoxServerName.Text;
                // Rejects only names that are not a DNS name, IPv4 address or IPv6 address; the
                // host is not resolved here.
                UriHostNameType result = Uri.CheckHostName(serverName);
                if (result == UriHostNameType.Unknown)
                {
                    MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.Unable_to_add___0___to_the_known_servers_table___The_computer_name_is_invalid_, serverName), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Loopback is rejected because the buffer subsystem cannot buffer to it, so the
                // local machine must be entered by name or address.
                if (Globals.IsAddressLoopback(this.textBoxServerName.Text))
                {
                    MessageBox.Show(Properties.Resources.PI_Buffer_Subsystem_does_not_support_buffering_to_the_loopback_address___Please_use_the_machine_name_or_IP_address_to_buffer_to_the_local_machine_, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // See if the server does not already exist in the known servers table
                IConnectionTable kst = null;
                // A missing known servers table is not an error; the duplicate checks are then
                // skipped and the table is created when changes are saved.
                try
                {
                    kst = Globals.PISDKRegDP.GetConnectionTable();
                }
                catch (Exception)
                {
                    // Ignore the no known servers table found exception, we will add it when the we save the changes
                }

                if (kst != null)
                {
                    foreach (ConnectionEntity entry in kst.Connections.Values)
                    {
                        // Aliases count as duplicates only when they loaded without error and
                        // their name matches; their paths are never compared.
                        if (entry.IsAlias)
                        {
                            // Ignore the entry if it is an alias with a load error
                            if (entry.LoadError == null && string.Equals(serverName, entry.Name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.Unable_to_create_new_entry_in_the_known_servers_table__There_is_an_existing_PI_Data_Archive_alias_with_the_same_name_), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                        }
                        else
                        {
                            if (entry.Binding.IsCollective)
                            {
                                if (string.Equals(serverName, entry.Name, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.Unable_to_create_new_entry_in_the_known_servers_table__There_is_an_existing_PI_collective_with_the_same_name_), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }

                                // Check all the roles to see if they have the same name as the server name being added
                                ServiceEntity se = Globals.PISDKRegDP.GetService(entry);
                                foreach (var member in entry.Binding.RoleSettings)
                                {
                                    if (string.Equals(serverName, member.Value.Name, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.Unable_to_create_new_entry_in_the_known_servers_table__A_member_of_the_PI_collective__0__has_the_same_name_, entry.Name), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                        return;
                                    }

                                    // See if the role has the same path as the server name being added
                                    if (se.Roles.ContainsKey(member.Key))
                                    {
                                        if (string.Equals(serverName, se.Roles[member.Key].Host.Path, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.Unable_to_create_new_entry_in_the_known_servers_table__The_PI_collective__0__has_a_member___1___which_has_the_same_path_, entry.Name, member.Value.Name), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                            return;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (string.Equals(serverName, entry.Name, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.Unable_to_create_new_entry_in_the_known_servers_table___A_PI_Data_Archive_has_the_same_name_), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }

                                if (string.Equals(serverName, entry.ServerPath, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.Unable_to_create_new_entry_in_the_known_servers_table___PI_Data_Archive__0__has_the_same_path_, entry.Name), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                            }
                        }
                    }

                    // Check to see if any of the existing known servers have the same IP address
                    IPHostEntry newEntry = null;
                    // A name that does not resolve in DNS skips the address comparison but is
                    // still added and then tested by the connection check.
                    bool serverDoesNotExist = false;
                    try
                    {
                        newEntry = Dns.GetHostEntry(this.textBoxServerName.Text);
                    }
                    catch (Exception)
                    {
                        serverDoesNotExist = true;
                    }

                    if (!serverDoesNotExist)
                    {
                        bool found = false;
                        string matchingName = null;
                        string collectiveName = null;
                        bool isCollective = false;
                        bool isStandalone = false;
                        // Entries are compared in parallel because each comparison may need a DNS
                        // lookup. Break stops new iterations only, so several threads can match
                        // and the reported names may come from different entries.
                        Parallel.ForEach(kst.Connections.Values, (kstEntry, loopState) =>
                        {
                            // It really doesn't matter what CurrentUICulture is set for this thread.  That culture is only used
                            // for UI.  The CompareToIPHostEntry method and any methods called by it strictly deal with non UI
                            // loctionalized values, which are matching OSIsoft.SMT.Buffering.Properties.NonLocalizable resources.
                            // WARNING: Since Resources (i.e. Localizable) and NonLocalizable resources have the same name (ResourceID),
                            // a developer could fail to check if an formatting string should be Resources or NonLocalizable.  Resources
                            // could be accidentally used since if it is a ResourceID there is no obvious compile time error, the
                            // compiler would simply use the Resource string for the incorrect NonLocalizable string.
                            LanguageRegistry.SetMyCurrentThreadUICulture(true);

                            if (kstEntry.IsAlias)
                            {
                                return;
                            }

                            if (kstEntry.Binding.IsCollective)
                            {
                                // Both the inner and outer loops are broken so that a collective
                                // member match stops the scan of the other collectives.
                                Parallel.ForEach(kstEntry.Binding.RoleSettings, (member, innerLoopState) =>
                                {
                                    // It really doesn't matter what CurrentUICulture is set for this thread.  See above for details.
                                    LanguageRegistry.SetMyCurrentThreadUICulture(true);

                                    if (Globals.CompareToIPHostEntry(newEntry, member.Value.Name))
                                    {
                                        innerLoopState.Break();
                                        loopState.Break();
                                        found = true;
                                        isCollective = true;
                                        collectiveName = kstEntry.Name;
                                        matchingName = member.Value.Name;
                                    }
                                });
                            }
                            else
                            {
                                if (Globals.CompareToIPHostEntry(newEntry, kstEntry.Name))
                                {
                                    loopState.Break();
                                    found = true;
                                    matchingName = kstEntry.Name;
                                    isStandalone = true;
                                }
                            }
                        });

                        // The unknown-name messages appear only when a match was recorded but its
                        // names are blank.
                        if (found)
                        {
                            if (isCollective)
                            {
                                if (!string.IsNullOrWhiteSpace(matchingName) && !string.IsNullOrWhiteSpace(collectiveName))
                                {
                                    MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.Unable_to_create_a_new_entry_in_the_known_servers_table___The_PI_collective__1__has_a_member___0___which_resolves_to_the_same_DNS_entry_, matchingName, collectiveName), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                                else
                                {
                                    MessageBox.Show(Properties.Resources.An_unknown_PI_collective_resolves_to_the_same_DNS_entry_, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                            }
                            else if (isStandalone)
                            {
                                if (!string.IsNullOrWhiteSpace(matchingName))
                                {
                                    MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.Unable_to_create_a_new_entry_in_the_known_servers_table___The_PI_Data_Archive__0__resolves_to_the_same_DNS_entry_, matchingName), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                                else
                                {
                                    MessageBox.Show(Properties.Resources.An_unknown_PI_Data_Archive_resolves_to_the_same_DNS_entry_, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show(Properties.Resources.An_unknown_server_resolves_to_the_same_DNS_entry_, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                        }
                    }
                }

                // Add the new connection to the known servers table and test it
                ConnectionEntity newServer = new ConnectionEntity();
                newServer.Name = this.textBoxServerName.Text;
                newServer.ServerPath = this.textBoxServerName.Text; // User entered, so we don't know if this is an FQDN or not
                int port;
                // A blank or non-numeric port falls back to 5450, which is also the text box
                // default.
                newServer.ServerPort = int.TryParse(this.textBoxServerPort.Text, out port) ? port : 5450;

                string message;
                // The entry is written to the table and a connection is tried; on failure the
                // message already explains why, so the page stays open for edits.
                if (!Globals.AddAndConfirmConnection(newServer, out message))
                {
                    MessageBox.Show(message, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Query KST for the updated entry in case SDK call modifies it, i.e. change ServerPath name from netbios to hostname.
                try
                {
                    // The entry is read back because the connection call may rewrite it, for
                    // example a NetBIOS path replaced by a host name. On failure the locally built
                    // entry is kept and the add still goes ahead.
                    newServer = Globals.PISDKRegDP.GetConnection(newServer.Name);
                }
                catch (Exception ex)
                {
                    message = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Error_retrieving_server_from_the_known_servers_table___0_____1_, newServer.Name, ex.Message);
                    Globals.WriteMessage(message, 208, true);
                    MessageBox.Show(message, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                }

                // An alias is resolved to the entry its path points to, so the lists hold the real
                // server rather than the alias.
                if (newServer != null && newServer.IsAlias)
                {
                    try
                    {
                        newServer = Globals.PISDKRegDP.GetConnection(newServer.ServerPath);
                    }
                    catch (Exception ex)
                    {
                        message = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Error_looking_up_server_based_on_the_alias_in_the_known_servers_table___0_____1_, newServer.Name, ex.Message);
                        Globals.WriteMessage(message, 209, true);
                        MessageBox.Show(message, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                // Clear the Name and Port string to user data (default when the add server wizard was started)
                this.textBoxServerName.Text = string.Empty;
                // The port box goes back to its default text so the next add starts as it did when
                // the wizard opened.
                this.textBoxServerPort.Text = NonLocalizable._5450;

                // Add the new server to the list
                SelectPIServer newSelectedServer = new SelectPIServer(newServer) { IsSelected = true };
                SelectPIServer newUnselectedServer = new SelectPIServer(newServer) { IsSelected = false };

                BufferingWizard model = (BufferingWizard)this.DataContext;
                model.AllBufferingSettings.SelectPIACEList.Add(newSelectedServer);
                model.AllBufferingSettings.SelectPIServerList.Add(newUnselectedServer);
                // The flag is set directly because the new entry is added already selected, so at
                // least one ACE server is now chosen.
                model.AllBufferingSettings.AreAnyACEServersSelected = true;

                // Restore the original page contents
                VisualStateManager.GoToState(this, NonLocalizable.Hide, true);
            }
        }
        #endregion
    }
}
