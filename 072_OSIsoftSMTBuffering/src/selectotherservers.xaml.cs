using OSIsoft.I18N;
using OSIsoft.PI.Configuration;
using OSIsoft.SMT.Buffering.Properties;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// Interaction logic for SelectOtherServers.xaml
    /// </summary>
    internal partial class SelectOtherServers : UserControl
    {
        /// <summary>
        /// constructor
        /// </summary>
        public SelectOtherServers()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Hyperlink clicked to bring up Add Custom Data Server area
        /// </summary>
        /// <param name="sender">System "Navigate" object</param>
        /// <param name="e">Event argument</param>
        private void hyperlinkAddNewPIServer_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Shows the add-server fields. The Hide state at the end of a successful add collapses
            // them again.
            VisualStateManager.GoToState(this, NonLocalizable.Show, true);
        }

        /// <summary>
        /// Add Server button clicked
        /// </summary>
        /// <param name="sender">System "Click" object</param>
        /// <param name="e">Event argument</param>
        private void buttonAddServer_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is reset when the using block is left, including every early return
            // after an error message.
            using (new OverrideCursor(Cursors.Wait))
            {
                //confirm that the hostname is valid
                //just before adding to PiSDKRegDP confirm that the name is valid.
                string serverName = this.textBoxServerName.Text;
                // Uri.CheckHostName returns Unknown for empty text and for text that is neither a
                // DNS name nor an IP address. Such input is rejected before any table access.
                UriHostNameType type = Uri.CheckHostName(serverName);
                if (UriHostNameType.Unknown == type)
                {
                    MessageBox.Show(string.Format(OSIsoft.SMT.Buffering.Properties.Resources.Unable_to_add___0___to_the_known_servers_table___The_computer_name_is_invalid_, serverName), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Loopback names are refused here even though they are well-formed host names.
                if (Globals.IsAddressLoopback(this.textBoxServerName.Text))
                {
                    MessageBox.Show(Properties.Resources.PI_Buffer_Subsystem_does_not_support_buffering_to_the_loopback_address___Please_use_the_machine_name_or_IP_address_to_buffer_to_the_local_machine_, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                //confirm that this server name doesn't already exist
                IConnectionTable currentTable = null;//this must be set to null here because an exception may cause the assignment to not take place

                // If the connection table cannot be read, the error is swallowed and currentTable
                // stays null. All duplicate checks, including the DNS pass, are then skipped and
                // the add goes ahead.
                try
                {
                    currentTable = Globals.PISDKRegDP.GetConnectionTable();
                }
                catch (System.Exception)
                {
                    //do nothing
                }

                if (null != currentTable)
                {
                    foreach (ConnectionEntity entry in currentTable.Connections.Values)
                    {
                        if (entry.IsAlias)
                        {
                            //ignore eror aliases.  They can't be used and so we have to allow them to be re-created
                            if (null != entry.LoadError || !string.Equals(serverName, entry.Name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                continue;
                            }

                            MessageBox.Show(string.Format(Properties.Resources.Unable_to_create_new_entry_in_the_known_servers_table__There_is_an_existing_PI_Data_Archive_alias_with_the_same_name_), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        else
                        {
                            if (entry.Binding.IsCollective)
                            {
                                if (string.Equals(serverName, entry.Name, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    MessageBox.Show(string.Format(Properties.Resources.Unable_to_create_new_entry_in_the_known_servers_table__There_is_an_existing_PI_collective_with_the_same_name_), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);

                                    return;
                                }

                                // The service is looked up so that each member's host path can be
                                // compared, not only its configured name. A member key missing
                                // from service.Roles is checked by name only.
                                ServiceEntity service = Globals.PISDKRegDP.GetService(entry);

                                foreach (var member in entry.Binding.RoleSettings)
                                {
                                    if (string.Equals(serverName, member.Value.Name, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        MessageBox.Show(string.Format(Properties.Resources.Unable_to_create_new_entry_in_the_known_servers_table__A_member_of_the_PI_collective__0__has_the_same_name_, entry.Name), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);

                                        return;
                                    }
                                    // The name check above covers a member's display name. This
                                    // check catches a member whose host path equals the new name
                                    // under a different display name.
                                    if (service.Roles.ContainsKey(member.Key) && string.Equals(serverName, service.Roles[member.Key].Host.Path, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        MessageBox.Show(string.Format(Properties.Resources.Unable_to_create_new_entry_in_the_known_servers_table__The_PI_collective__0__has_a_member___1___which_has_the_same_path_, entry.Name, member.Value.Name), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                if (string.Equals(serverName, entry.Name, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    MessageBox.Show(string.Format(Properties.Resources.Unable_to_create_new_entry_in_the_known_servers_table___A_PI_Data_Archive_has_the_same_name_), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }

                                // A standalone archive can be named differently from its path, so
                                // both are compared. The new entry will use the typed name for
                                // both Name and ServerPath.
                                if (string.Equals(serverName, entry.ServerPath, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    MessageBox.Show(string.Format(Properties.Resources.Unable_to_create_new_entry_in_the_known_servers_table___PI_Data_Archive__0__has_the_same_path_, entry.Name), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                            }
                        }
                    }

                    //special testing for network aliases
                    IPHostEntry newEntry = null;
                    bool badEntry = false;
                    try
                    {
                        //lets try to look up.  This might fail.  If it does fail that means we don't have a duplicate path anyway
                        newEntry = Dns.GetHostEntry(this.textBoxServerName.Text);
                    }
                    catch (System.Exception)
                    {
                        //Mark the bad host entry but don't throw exception and crash here
                        badEntry = true;
                    }

                    if (!badEntry)
                    {
                        bool found = false;
                        string matchingName = null, collectiveName = null; ;
                        bool isCollective = false;
                        bool isStandalone = false;

                        //look through the service entry table to find the service with the same host entry
                        Parallel.ForEach(currentTable.Connections.Values, (kstEntry, loopState) =>
                        {
                            // Parallel.ForEach runs the body on pool threads, which do not inherit
                            // the UI culture. Each body sets it again so that any localized text
                            // produced inside matches the wizard's language.
                            LanguageRegistry.SetMyCurrentThreadUICulture(true);
                            if (!kstEntry.IsAlias)
                            {
                                if (kstEntry.Binding.IsCollective)
                                {
                                    // Members of a collective are compared one by one. A hit in
                                    // any member breaks both the inner and the outer loop.
                                    Parallel.ForEach(kstEntry.Binding.RoleSettings, (member, innerLoopState) =>
                                    {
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
                                    }
                                    );
                                }
                                else if (Globals.CompareToIPHostEntry(newEntry, kstEntry.Name))
                                {
                                    loopState.Break();
                                    found = true;
                                    matchingName = kstEntry.Name;
                                    isStandalone = true;
                                }
                            }
                        }
                        );

                        //if the service entry is found then error out
                        if (found)
                        {
                            if (isCollective)
                            {
                                //Message: "Unable to create a new entry in the known servers table.  The PI collective named '<same_entry_name>' has a member named '<collective_name>' which resolves to the same DNS entry."
                                if (!string.IsNullOrWhiteSpace(matchingName) && !string.IsNullOrWhiteSpace(collectiveName))
                                {
                                    MessageBox.Show(string.Format(Properties.Resources.Unable_to_create_a_new_entry_in_the_known_servers_table___The_PI_collective__1__has_a_member___0___which_resolves_to_the_same_DNS_entry_, matchingName, collectiveName), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                else
                                {
                                    MessageBox.Show(Properties.Resources.An_unknown_PI_collective_resolves_to_the_same_DNS_entry_, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                            else if (isStandalone)
                            {
                                if (!string.IsNullOrWhiteSpace(matchingName))
                                {
                                    //Message: "Unable to create a new entry in the known servers table.  The PI Data Archive '<same_entry_name>' resolves to the same DNS entry."
                                    MessageBox.Show(string.Format(Properties.Resources.Unable_to_create_a_new_entry_in_the_known_servers_table___The_PI_Data_Archive__0__resolves_to_the_same_DNS_entry_, matchingName), Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                else
                                {
                                    MessageBox.Show(Properties.Resources.An_unknown_PI_Data_Archive_resolves_to_the_same_DNS_entry_, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                            else
                            {
                                // Reached only if found was set without either flag. The shown
                                // loop always sets one of them, so this is a fallback message.
                                MessageBox.Show(Properties.Resources.An_unknown_server_resolves_to_the_same_DNS_entry_, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                            }

                            return;
                        }
                    }
                }

                ConnectionEntity entity = new ConnectionEntity();

                //for now just add it as an RPC entry.  When we call this in order to edit it
                //we will detect the type and change it if need be
                entity.Name = this.textBoxServerName.Text;
                entity.ServerPath = this.textBoxServerName.Text;

                int intPort;
                // A blank or non-numeric port falls back to 5450, the same value the port box
                // starts with and is reset to below. Out-of-range numbers such as 70000 still
                // parse and are passed on.
                entity.ServerPort = int.TryParse(this.textBoxServerPort.Text, out intPort) ? intPort : 5450;  //by default all PDAs uses port #< 5450

                //attempt to add and connect to it
                string errMessage;
                // On failure the message from AddAndConfirmConnection is shown and the form keeps
                // its input so the user can correct it.
                if (!Globals.AddAndConfirmConnection(entity, out errMessage))
                {
                    MessageBox.Show(errMessage, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);

                    return;
                }

                //since this is in the list already go get it to repopulate some values
                try 
                {
                    // After a successful add, the stored entry is read back so that fields filled
                    // in during the add are present. If the read fails, the error is logged and
                    // shown, and the locally built entity is used from then on.
                    entity = Globals.PISDKRegDP.GetConnection(entity.Name);
                }
                catch (Exception err)
                {
                    errMessage = string.Format(Properties.Resources.Error_retrieving_server_from_the_known_servers_table___0_____1_, entity.Name, err.Message);
                    Globals.WriteMessage(errMessage, 206, true);
                    MessageBox.Show(errMessage, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                
                //also lookup the alias if necessary
                if (null != entity)
                {
                    if (entity.IsAlias)
                    {
                        try
                        {
                            // An alias is replaced by the entry its ServerPath points to, so the
                            // list shows the real server. If this lookup throws, the alias entity
                            // itself is kept.
                            entity = Globals.PISDKRegDP.GetConnection(entity.ServerPath);
                        }
                        catch (Exception err)
                        {
                            errMessage = string.Format(Properties.Resources.Error_looking_up_server_based_on_the_alias_in_the_known_servers_table___0_____1_, entity.Name, err.Message);
                            Globals.WriteMessage(errMessage, 207, true);
                            MessageBox.Show(errMessage, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }

                //everything seems to be connected fine so lets clear out the control and bring us back
                this.textBoxServerName.Text = string.Empty;
                this.textBoxServerPort.Text = NonLocalizable._5450;

                // The new server goes into the selection list already selected, and the ACE list
                // gets a matching unselected entry. That is why AreAnyServersSelected can be set
                // to true without scanning the list.
                var newSelectPi = new SelectPIServer(entity){IsSelected = true};
                var newSelectAce = new SelectPIServer(entity){ IsSelected = false }; // To support ACE in the future, so far it only supports PI AF

                // The page assumes its DataContext is the BufferingWizard; any other context makes
                // this cast throw.
                var context = (BufferingWizard)this.DataContext;

                context.AllBufferingSettings.SelectPIServerList.Add(newSelectPi);
                context.AllBufferingSettings.SelectPIACEList.Add(newSelectAce); // To support ACE in the future, so far it only supports PI AF
                context.AllBufferingSettings.AreAnyServersSelected = true;

                //finally lets jump us back to the list
                VisualStateManager.GoToState(this, NonLocalizable.Hide, true);
            }
        }
    }
}
