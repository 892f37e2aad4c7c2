/*
 * Backs a WPF view for choosing how a buffered server authenticates to a PI data archive: through
 * a PI mapping or a PI trust. Most handlers read the view's DataContext as BufferedServerSettings.
 * Revert and Change edit its status and trust fields directly, while Create and Retry hand the
 * settings to an ancestor by raising bubbling routed events. Browse finds a primary member, checks
 * its connection and opens an identity picker whose choice is written to the member's parent
 * Identity. A separate helper sets whether Create is enabled from the connection type and the
 * entered values.
 */
using System;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;
using OSIsoft.SMT.Buffering.Properties;

namespace OSIsoft.SMT.Buffering
{
    public partial class PISecurity
    {
        #region Custom Event Routing

        /// <summary>
        /// Handler signature for both routed events below, so listeners receive the server settings
        /// being edited along with the sender.
        /// </summary>
        internal delegate void ServerSettingsRoutedEventHandler(object sender, ServerSettingsRoutedEventArgs e);

        /// <summary>
        /// Routed event data carrying the BufferedServerSettings that was the DataContext when the
        /// event was raised.
        /// </summary>
        internal class ServerSettingsRoutedEventArgs : RoutedEventArgs
        {
            internal ServerSettingsRoutedEventArgs(BufferedServerSettings serverSettings)
            {
                ServerSettings = serverSettings;
            }

            public BufferedServerSettings ServerSettings { get; set; }
        }

        /// <summary>
        /// Bubble routing lets any ancestor register for this event and carry out the creation,
        /// since this view only raises it.
        /// </summary>
        internal static readonly RoutedEvent CreateAuthenticationMethodEvent = EventManager.RegisterRoutedEvent(
            "CreateAuthenticationMethod", RoutingStrategy.Bubble, typeof (ServerSettingsRoutedEventHandler),
            typeof (PISecurity));

        internal static readonly RoutedEvent RetryConnectionCheckMethodEvent = EventManager.RegisterRoutedEvent(
            "RetryConnectionCheckMethod", RoutingStrategy.Bubble, typeof (ServerSettingsRoutedEventHandler),
            typeof (PISecurity));

        /// <summary>
        /// The wrapper stores handlers in the element's routed event table instead of a delegate
        /// field, so XAML subscriptions and AddHandler calls share one list.
        /// </summary>
        internal event ServerSettingsRoutedEventHandler CreateAuthenticationMethod
        {
            add { AddHandler(CreateAuthenticationMethodEvent, value); }
            remove { RemoveHandler(CreateAuthenticationMethodEvent, value); }
        }

        internal event ServerSettingsRoutedEventHandler RetryConnectionCheckMethod
        {
            add { AddHandler(RetryConnectionCheckMethodEvent, value); }
            remove { RemoveHandler(RetryConnectionCheckMethodEvent, value); }
        }

        #endregion

        public PISecurity()
        {
            InitializeComponent();
        }

        private void buttonRevert_Click(object sender, RoutedEventArgs e)
        {
            var serverSettings = (BufferedServerSettings) DataContext;
            // Puts back the status held in PreRevertStatus; the Change link below is what moves
            // the status to Edit.
            serverSettings.Status = serverSettings.PreRevertStatus;

            // Reset TrustInformation edits back to the default values.
            serverSettings.TrustInformation.IPAddress = serverSettings.GlobalSettings.DefaultTrustInformation.IPAddress;
            serverSettings.TrustInformation.Machine = serverSettings.GlobalSettings.DefaultTrustInformation.Machine;
            serverSettings.TrustInformation.UseIPAddress =
                serverSettings.GlobalSettings.DefaultTrustInformation.UseIPAddress;
            serverSettings.TrustInformation.UseMachine =
                serverSettings.GlobalSettings.DefaultTrustInformation.UseMachine;
        }

        private void buttonCreate_Click(object sender, RoutedEventArgs e)
        {
            // The event carries the current DataContext, and the handler further up the tree does
            // the actual creation.
            var newEvent = new ServerSettingsRoutedEventArgs((BufferedServerSettings) DataContext);
            newEvent.RoutedEvent = CreateAuthenticationMethodEvent;
            RaiseEvent(newEvent);
        }

        /// <summary>
        /// Reads DataContext as a MemberNode and sets Create from its parent's connection type.
        /// Mapping needs a non-empty Identity. Trust is blocked only when a chosen option lacks its
        /// value: UseIPAddress true with an empty IPAddress disables it, while both flags false
        /// leave it enabled. Any other type disables it.
        /// </summary>
        private void SetCreateEnabledState()
        {
            var memberNode = (MemberNode) DataContext;

            switch (memberNode.Parent.ConnectionType)
            {
                case MemberNode.ConnectionTypes.Mapping:
                    buttonCreate.IsEnabled = (!string.IsNullOrEmpty(memberNode.Identity));
                    break;
                case MemberNode.ConnectionTypes.Trust:
                    if ((memberNode.TrustInformation.UseIPAddress &&
                         string.IsNullOrEmpty(memberNode.TrustInformation.IPAddress)) ||
                        (memberNode.TrustInformation.UseMachine &&
                         string.IsNullOrEmpty(memberNode.TrustInformation.Machine)))
                    {
                        // If user has selected to use an IP address or Machine trust but there's no value entered then disable create.
                        buttonCreate.IsEnabled = false;
                    }
                    else
                    {
                        buttonCreate.IsEnabled = true;
                    }
                    break;
                default:
                    buttonCreate.IsEnabled = false;
                    break;
            }
        }

        private void hyperlinkChange_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            var serverSettings = (BufferedServerSettings) DataContext;
            // Only the status changes here, and the bound view reacts to it; Revert restores the
            // earlier status.
            serverSettings.Status = MemberNode.ConnectionStatus.Edit;
        }

        private void hyperlinkBrowse_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Instantiate picker class
                var piPicker = new IdentityPicker();
                piPicker.Owner = Globals.GetParentWindow(this);

                var serverSettings = (BufferedServerSettings) DataContext;
                MemberNode memberForSelector = null;

                // In case we're loading data from a different server.
                using (new OverrideCursor(Cursors.Wait))
                {
                    // IsChecked is a nullable bool, so an unchecked or indeterminate mapping
                    // button falls to the trust branch.
                    if ((radioButtonPIMapping.IsChecked == true))
                    {
                        // For PIMappings.
                        piPicker.SelectIdentityFor = IdentityPicker.SelectFor.PIMapping;
                    }
                    else
                    {
                        // For PITrusts
                        piPicker.SelectIdentityFor = IdentityPicker.SelectFor.PITrust;
                    }

                    // Find a primary data archive that we can connect to in order to enumerate identities.
                    foreach (var memberNode in serverSettings.MemberNodes)
                    {
                        // Only the first primary member is tried: a failed check ends the browse
                        // instead of moving on to another primary.
                        if (memberNode.IsPrimary == false)
                        {
                            continue;
                        }

                        // Check that the data archive can be found and connected to.
                        string info;
                        if (!memberNode.CheckPIConnection(Globals.GetParentWindow(this), out info, true))
                        {
                            // No connection established, user has either cancelled or failed to connect.
                            return;
                        }


                        // A collective is shown to the picker under its collective name, but the
                        // channel still comes from the primary member.
                        if (serverSettings.IsCollective)
                        {
                            piPicker.ServerConnection = new Tuple<string, ClientChannel>(serverSettings.CollectiveName,
                                memberNode.ServerChannel);
                        }
                        else
                        {
                            piPicker.ServerConnection = new Tuple<string, ClientChannel>(memberNode.ServerName,
                                memberNode.ServerChannel);
                        }

                        memberForSelector = memberNode;
                        break;
                    }
                }


                // Stays null when there is no primary member, and then no picker is shown.
                if (memberForSelector != null)
                {
                    if (piPicker.ShowDialog() == true)
                    {
                        memberForSelector.Parent.Identity = piPicker.SelectedIdentity.Name;
                    }
                }
            }
            catch (PIVersionNotSupportedException)
            {
                // Archives that cannot list identities raise this exception, which is caught ahead
                // of the general handler so the user gets a warning instead of an error.
                MessageBox.Show(Properties.Resources.Browsing_for_a_PI_identity_is_not_supported_on_PI_data_archive_version_3_4_375_or_earlier_,
                    Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            catch (Exception message)
            {
                // Any other failure, including one from the connection check or the picker, is
                // reported with its message instead of escaping the click handler.
                MessageBox.Show(string.Format(Properties.Resources.Generic_error_while_browsing_for_PI_identities____0_,  message.Message), Properties.Resources.Buffering_Manager,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void hyperlinkRetry_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Same pattern as Create: the ancestor listening for RetryConnectionCheckMethod reruns
            // the check with these settings.
            var newEvent = new ServerSettingsRoutedEventArgs((BufferedServerSettings) DataContext);
            newEvent.RoutedEvent = RetryConnectionCheckMethodEvent;
            RaiseEvent(newEvent);
        }
    }
}
