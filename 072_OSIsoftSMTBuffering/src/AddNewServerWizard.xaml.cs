/*
 * Code-behind for a WPF wizard control that configures buffering for PI data servers, stepping
 * through a list of pages that is kept in the shared settings object. The constructor creates one
 * instance of each page panel, and the host fills in write-only properties that forward into
 * BufferingWizard and its AllBufferingSettings. UserControl_Loaded then picks the first page from
 * WizardType. DisplayNextPage and DisplayPreviousPage run checks for the page being left, move
 * Global's current page with SetNextPage or SetPreviousPage, and let DisplayPageCurrent place the
 * matching panel into gridPanel. Connection checks, creation of mappings and trusts, waits for
 * collective sync, and the final verification run on background tasks. That work reaches the UI
 * through Dispatcher.Invoke, Globals.RunOnUIThread or the captured _contextUI scheduler.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Navigation;
using System.Windows.Documents;
using OSIsoft.I18N;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;
using OSIsoft.SMT.Buffering.Configuration;
using OSIsoft.SMT.Buffering.Properties;

namespace OSIsoft.SMT.Buffering
{
    public partial class AddNewServerWizard
    {
        /// <summary>
        /// Bubbling routed event named from a resource string. buttonExit_Click raises it when the
        /// user leaves from the connection verification page, so it marks a finished run.
        /// </summary>
        public static readonly RoutedEvent ExitEvent = EventManager.RegisterRoutedEvent(Properties.Resources.Exit, RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(AddNewServerWizard));

        /// <summary>
        /// Raised by buttonExit_Click after the user confirms leaving any page other than
        /// verification, and by the welcome panel's Exit handler, so it marks an abandoned run.
        /// </summary>
        public static readonly RoutedEvent CancelEvent = EventManager.RegisterRoutedEvent(Properties.Resources.Cancel, RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(AddNewServerWizard));

        /// <summary>
        /// Each page panel is created once and kept for the life of the wizard. SetDisplayPanel
        /// only swaps which instance sits in gridPanel, so a panel keeps its own control state
        /// across Back and Next, while its DataContext is set again each time it is shown.
        /// </summary>
        private readonly PanelBufferingConfiguration _panelBufferingConfiguration = new PanelBufferingConfiguration();
        private readonly PanelConnectionVerification _panelConnectionVerification = new PanelConnectionVerification();
        private readonly PanelDetectedPIServers _panelDetectedPIServers = new PanelDetectedPIServers();
        private readonly PanelPISecurity _panelPISecuritySettings = new PanelPISecurity();
        private readonly PanelSelectPIServers _panelSelectPIServers = new PanelSelectPIServers();
        private readonly PanelServicesRestart _panelServicesRestart = new PanelServicesRestart();
        private readonly PanelWelcome _panelWelcome = new PanelWelcome();
        private readonly PanelWindowsSecurity _panelWindowsSecuritySettings = new PanelWindowsSecurity();
        /// <summary>
        /// The same object as _bufferingWizard.AllBufferingSettings, cached in the constructor; the
        /// code uses both paths for the same state.
        /// </summary>
        private readonly AllBufferingSettings _allBufferingSettings;
        private readonly BufferingWizard _bufferingWizard;
        /// <summary>
        /// Captured in the constructor from the UI thread's synchronization context, so
        /// continuations in UserControl_Loaded that are scheduled on it can touch panels and
        /// gridPanel directly.
        /// </summary>
        private readonly TaskScheduler _contextUI;
        /// <summary>
        /// Replaced each time the PI security page is shown. Its token is checked by the background
        /// loop that waits for the server scan, and is also passed to StartNew.
        /// </summary>
        private CancellationTokenSource _checkConnectionsCT;
        /// <summary>
        /// Set to true the first time the detected-servers page is either skipped or shown. The
        /// automatic skip of an empty page therefore happens at most once, and later visits, such
        /// as stepping back, show the page even when it lists nothing.
        /// </summary>
        private bool _skippedPageDetectedPIServers;

        public AddNewServerWizard()
        {
            // TaskScheduler.FromCurrentSynchronizationContext below throws when the current thread
            // has no synchronization context, so this constructor has to run on the UI thread.
            InitializeComponent();
            Globals.Initialize();
            // The settings object is taken from the wizard right after creation, so every later
            // use of _allBufferingSettings refers to the instance the wizard owns.
            _bufferingWizard = new BufferingWizard();
            _allBufferingSettings = _bufferingWizard.AllBufferingSettings;
            _contextUI = TaskScheduler.FromCurrentSynchronizationContext();
            
            // In WPF a Height or Width of NaN means Auto, so each panel sizes itself to the grid
            // cell instead of a fixed design size.
            _panelWelcome.Visibility = Visibility.Visible;
            _panelWelcome.Height = double.NaN;
            _panelWelcome.Width = double.NaN;
            
            _panelSelectPIServers.Visibility = Visibility.Visible;
            _panelSelectPIServers.Height = double.NaN;
            _panelSelectPIServers.Width = double.NaN;
            
            _panelPISecuritySettings.Visibility = Visibility.Visible;
            _panelPISecuritySettings.Height = double.NaN;
            _panelPISecuritySettings.Width = double.NaN;
            
            _panelDetectedPIServers.Visibility = Visibility.Visible;
            _panelDetectedPIServers.Height = double.NaN;
            _panelDetectedPIServers.Width = double.NaN;
            
            _panelConnectionVerification.Visibility = Visibility.Visible;
            _panelConnectionVerification.Height = double.NaN;
            _panelConnectionVerification.Width = double.NaN;
            
            _panelWindowsSecuritySettings.Visibility = Visibility.Visible;
            _panelWindowsSecuritySettings.Height = double.NaN;
            _panelWindowsSecuritySettings.Width = double.NaN;
            
            _panelServicesRestart.Visibility = Visibility.Visible;
            _panelServicesRestart.Height = double.NaN;
            _panelServicesRestart.Width = double.NaN;
            
            _panelBufferingConfiguration.Visibility = Visibility.Visible;
            _panelBufferingConfiguration.Height = double.NaN;
            _panelBufferingConfiguration.Width = double.NaN;
            
            // Continue on the welcome panel advances normally; Exit on it cancels at once without
            // the confirmation shown by buttonExit_Click.
            _panelWelcome.Continue += _welcome_Continue;
            _panelWelcome.Exit += _welcome_Exit;

            // Changing the Windows account from the PI security page sends the user back to the
            // Windows security page, inserting that page into the list first if needed.
            _panelPISecuritySettings.ChangeWindowsAccount += _piSecuritySettings_ChangeWindowsAccount;
            // The PI security panel raises these routed events with the server's settings
            // attached. One starts creation of a mapping or trust, and the other re-runs the
            // connection checks for that server.
            _panelPISecuritySettings.AddHandler(PISecurity.CreateAuthenticationMethodEvent, new PISecurity.ServerSettingsRoutedEventHandler(piSecurity_CreateAuthenticationMethod));
            _panelPISecuritySettings.AddHandler(PISecurity.RetryConnectionCheckMethodEvent, new PISecurity.ServerSettingsRoutedEventHandler(piSecurity_RetryConnectionCheckMethod));
        }

        /// <summary>
        /// Write-only property the host sets before the control loads; the value is handed to
        /// BufferingWizard unchanged.
        /// </summary>
        public ConcurrentBag<Tuple<string, string, ConnectionEntity, IPHostEntry>> KstInfo
        {
            set { _bufferingWizard.KstInfo = value; }
        }

        public ConcurrentBag<Tuple<string, IPHostEntry>> AddServerInfo
        {
            set { _bufferingWizard.AddServerInfo = value; }
        }

        /// <summary>
        /// UserControl_Loaded branches on this value, so it must be set before the control is
        /// loaded.
        /// </summary>
        public Globals.Wizards WizardType
        {
            set { _allBufferingSettings.Global.WizardType = value; }
        }

        public PIConnectionTypes PIConnectionType
        {
            set { _allBufferingSettings.PIConnectionType = value; }
        }

        /// <summary>
        /// A null array is ignored and the previous list is kept. Otherwise the names are copied
        /// into a new ConcurrentBag, which keeps no order.
        /// </summary>
        public string[] AddServers
        {
            set
            {
                if (value != null)
                {
                    _allBufferingSettings.Global.AddServers = new ConcurrentBag<string>(value);
                }
            }
        }

        public bool NewInstall
        {
            set
            {
                _allBufferingSettings.NewInstall = value;
            }
        }

        /// <summary>
        /// Same null rule as AddServers: null leaves the existing bag as it is.
        /// </summary>
        public string[] PIClientINIServers
        {
            set
            {
                if (value != null)
                {
                    _allBufferingSettings.Global.PIClientINIServers = new ConcurrentBag<string>(value);
                }
            }
        }

        /// <summary>
        /// Unlike the other array setters, this one stores the array directly, null included.
        /// </summary>
        public string[] MakeServiceDependentOnBuffering
        {
            set
            {
                _allBufferingSettings.Global.AdditionalServicesToMakeDependentOnBuffering = value;
            }
        }

        /// <summary>
        ///     The <see cref="ExitEvent" /> is raised when the wizard finishes.
        /// </summary>
        public event RoutedEventHandler Exit
        {
            add => AddHandler(ExitEvent, value);
            remove => RemoveHandler(ExitEvent, value);
        }

        /// <summary>
        ///     The <see cref="CancelEvent" /> is raised when the wizard is cancelled.
        /// </summary>
        public event RoutedEventHandler Cancel
        {
            add => AddHandler(CancelEvent, value);
            remove => RemoveHandler(CancelEvent, value);
        }

        /// <summary>
        /// Restores each member's status by index, undoing the Testing status set in
        /// CreateAuthenticationMethod. existingStatuses must have been built from the same
        /// MemberNodes list in the same order, and must be at least as long, or the index lookup
        /// throws.
        /// </summary>
        private void ResetStatus(List<MemberNode.ConnectionStatus> existingStatuses, BufferedServerSettings server)
        {
            for (int i = 0; i < server.MemberNodes.Count; i++)
            {
                server.MemberNodes[i].Status = existingStatuses[i];
            }
        }

        /// <summary>
        /// Re-runs the connection checks for one server, synchronously, inside the event handler.
        /// </summary>
        private void piSecurity_RetryConnectionCheckMethod(object sender, PISecurity.ServerSettingsRoutedEventArgs e)
        {
            var server = e.ServerSettings;
            var dt = Globals.PISDKRegDP.GetDomainTable();
            // Outside the upgrade wizard the server connection must be reset first, and a failed
            // reset ends the retry with no checks. The upgrade wizard skips the reset and checks
            // the current connections.
            if (server.GlobalSettings.WizardType != Globals.Wizards.UpgradeBufserv &&
                !server.ResetConnection())
            {
                return;
            }
            var owner = Globals.GetParentWindow(this);
            // A collective with more than one member checks all members at once on pool threads.
            // Each worker sets its UI culture first, because pool threads do not take it from the
            // calling thread.
            if (server.IsCollective && server.MemberNodes.Count > 1)
            {
                Parallel.ForEach(server.MemberNodes, member =>
                {
                    LanguageRegistry.SetMyCurrentThreadUICulture();
                    member.CheckConnection(owner, dt);
                });
            }
            else
            {
                // A single server, or a collective with one member, checks only the first member;
                // the list must not be empty.
                server.MemberNodes[0].CheckConnection(owner, dt);
            }
            _allBufferingSettings.VerificationServers.Refresh();
        }

        /// <summary>
        /// The domain table and owner window are fetched on the calling thread, then the
        /// long-running creation is moved to a pool task so the panel stays responsive while
        /// dialogs and network calls run.
        /// </summary>
        private void piSecurity_CreateAuthenticationMethod(object sender, PISecurity.ServerSettingsRoutedEventArgs e)
        {
            var dt = Globals.PISDKRegDP.GetDomainTable();
            var owner = Globals.GetParentWindow(this);

            Task.Factory.StartNew(() =>
            {
                LanguageRegistry.SetMyCurrentThreadUICulture();
                CreateAuthenticationMethod(owner, e.ServerSettings, dt);
            });
        }

        /// <summary>
        /// Creates the buffering authentication entry on the server's primary node. It confirms the
        /// choice if the identity is an admin name, marks all members Testing, checks the primary
        /// connection and resolves the account. It then creates a mapping or trust, retrying with a
        /// numbered suffix on a name clash. For a multi-member collective it waits for the change
        /// to replicate before rechecking every member. Each early return restores the saved member
        /// statuses.
        /// </summary>
        private void CreateAuthenticationMethod(Window owner, BufferedServerSettings server, DomainTable dt)
        {
            var piadminName = server.GetPIAdminName(owner);
            var piadminsName = server.GetPIAdminsName(owner);
            // The identity is compared case-insensitively with the admin user name and, below,
            // with the admin group name. Because this runs on a pool task, the Yes/No question is
            // shown through Dispatcher.Invoke on the UI thread. Answering No returns before any
            // member status has changed. The admin user gets an error icon and the group gets an
            // exclamation icon.
            if (string.Equals(server.Identity, piadminName, StringComparison.InvariantCultureIgnoreCase))
            {
                var result = Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The wording depends on the connection type. Unknown and any unlisted
                        // value share the general connection wording through the stacked default
                        // label.
                        switch (server.ConnectionType)
                        {
                            case MemberNode.ConnectionTypes.Mapping:
                                return MessageBox.Show(string.Format(Properties.Resources.You_have_selected___0___as_the_identity_for_a_mapping___OSIsoft_does_not_recommend_this_configuration___Are_you_sure_you_want_to_continue_, piadminName), NonLocalizable.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Error);
                            case MemberNode.ConnectionTypes.Trust:
                                return MessageBox.Show(string.Format(Properties.Resources.You_have_selected___0___as_the_identity_for_a_trust___OSIsoft_does_not_recommend_this_configuration___Are_you_sure_you_want_to_continue_, piadminName), NonLocalizable.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Error);
                            default:
                            case MemberNode.ConnectionTypes.Unknown:
                                return MessageBox.Show(string.Format(Properties.Resources.You_have_selected___0___as_the_identity_for_a_connection___OSIsoft_does_not_recommend_this_configuration___Are_you_sure_you_want_to_continue_, piadminName), NonLocalizable.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Error);
                        }
                    }
                );
                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }
            else if (string.Equals(server.Identity, piadminsName, StringComparison.InvariantCultureIgnoreCase))
            {
                var result = Application.Current.Dispatcher.Invoke(() =>
                    {
                        switch (server.ConnectionType)
                        {
                            case MemberNode.ConnectionTypes.Mapping:
                                return MessageBox.Show(string.Format(Properties.Resources.You_have_selected___0___as_the_identity_for_a_mapping___OSIsoft_does_not_recommend_this_configuration___Are_you_sure_you_want_to_continue_, piadminsName), NonLocalizable.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                            case MemberNode.ConnectionTypes.Trust:
                                return MessageBox.Show(string.Format(Properties.Resources.You_have_selected___0___as_the_identity_for_a_trust___OSIsoft_does_not_recommend_this_configuration___Are_you_sure_you_want_to_continue_, piadminsName), NonLocalizable.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                            default:
                            case MemberNode.ConnectionTypes.Unknown:
                                return MessageBox.Show(string.Format(Properties.Resources.You_have_selected___0___as_the_identity_for_a_connection___OSIsoft_does_not_recommend_this_configuration___Are_you_sure_you_want_to_continue_, piadminsName), NonLocalizable.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                        }
                    }
                );
                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }
           
            // Each member's current status is saved in list order for ResetStatus, then set to
            // Testing so the panel shows that work is running.
            var existingStatuses = new List<MemberNode.ConnectionStatus>();
            MemberNode primaryNode = null;

            foreach (MemberNode member in server.MemberNodes)
            {
                existingStatuses.Add(member.Status);
                member.Status = MemberNode.ConnectionStatus.Testing;
                // The primary is the first member whose IsPrimary is true or null, so a node with
                // an unknown role is also accepted. For example, members flagged false, null, true
                // pick the second one. If every member is flagged false, primaryNode stays null.
                if (primaryNode == null && (member.IsPrimary == true || member.IsPrimary == null))
                {
                    primaryNode = member;
                }
            }
            var suffix = "";
            var suffixCount = 0;
            var success = false;
            string message;

            // Nothing is created unless the primary node accepts a PI connection. On failure the
            // statuses go back to their saved values.
            if (!primaryNode.CheckPIConnection(owner, out message, true))
            {
                ResetStatus(existingStatuses, server);
                return;
            }

            var bufferingComment = string.Empty;
            var isLocal = false;
            var buffssSid = string.Empty;
            var account = string.Empty;
            // Only members on the local machine are visited here. For a mapping the first such
            // member sets the account to the virtual service name, resolves its SID through
            // NTAccount.Translate, and ends the loop. For a trust the loop only records that a
            // local member exists.
            foreach (var member in server.MemberNodes.Where(item => item.IsLocalMachine))
            {
                isLocal = true;
                if (server.ConnectionType == MemberNode.ConnectionTypes.Mapping)
                {
                    account = NonLocalizable.VirtualService;
                    bufferingComment = string.Format(Properties.Resources.Buffering_mapping_for_local_pibufss_service);
                    try
                    {
                        var ntAccount = new NTAccount(account);
                        buffssSid = ntAccount.Translate(typeof(SecurityIdentifier)).Value;
                    }
                    catch (Exception ex)
                    {
                        // A failed SID lookup is logged and shown, the statuses are restored, and
                        // nothing is created.
                        var message1 = string.Format(Properties.Resources.Error_looking_up_account_sid_for___0______1_, account, ex.Message);
                        Globals.WriteMessage(message1, 1, true);
                        MessageBox.Show(message1, NonLocalizable.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                        ResetStatus(existingStatuses, server);
                        return;
                    }
                    break;
                }
            }
            // With no local member, the account comes from the configured service account type:
            // for a virtual service it is taken from translating the well-known ServiceSid,
            // otherwise from the configured AccountName.
            if (!isLocal)
            {
                if (server.GlobalSettings.BufferingAccountInformation.BufferingServiceAccountType == ServiceAccountInformation.AccountType.VirtualService)
                {
                    var sid = new SecurityIdentifier(WellKnownSidType.ServiceSid, null);
                    try
                    {
                        account = sid.Translate(typeof(SecurityIdentifier)).Value;
                    }
                    catch (Exception ex)
                    {
                        var message1 = string.Format(Properties.Resources.Error_looking_up_account_name_for_well_known_service_sid___0______1_, buffssSid, ex.Message);
                        Globals.WriteMessage(message1, 3, true);
                        MessageBox.Show(message1, NonLocalizable.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                        ResetStatus(existingStatuses, server);
                        return;
                    }
                }
                else
                {
                    account = server.GlobalSettings.BufferingAccountInformation.AccountName;
                }
            }

            // originalSyncRecordId is the primary's last sync record id read before the change,
            // used as a baseline. If it cannot be read, getLastSyncId becomes true, and the code
            // later waits a fixed sync period instead of polling for the id to rise.
            var getLastSyncId = false;
            ulong originalSyncRecordId = 0;
            if (server.IsCollective && server.MemberNodes.Count > 1)
            {
                try
                {
                    originalSyncRecordId = GetLastSyncRecordID(primaryNode.ServerChannel, primaryNode.ServerName);
                }
                catch (Exception ex)
                {
                    getLastSyncId = true;
                    Globals.WriteMessage(string.Format(Properties.Resources.Unable_to_get_last_sync_record_id_before_authentication_method_creation_from_primary_node_on_collective___0_____1_, server.CollectiveName, ex.Message), 4, false);
                }
            }

            // Each pass tries to create the entry once. Status code -12003 makes the code retry
            // under a new name: suffix goes from empty to "_1", then "_2", and so on. For example,
            // a first failure with -12003 leads to a second attempt whose name ends in "_1". Any
            // other failure returns, so the loop ends on success or exit.
            do
            {
                switch (server.ConnectionType)
                {
                    case MemberNode.ConnectionTypes.Mapping:
                        {
                            try
                            {
                                // A local mapping uses the SID resolved above, both in the name
                                // and as the mapped account. A remote mapping uses
                                // Global.AccountSid as the account, and buffssSid stays empty in
                                // the formatted name.
                                if (isLocal)
                                {
                                    Mapping.Create(primaryNode.ServerChannel,
                                        string.Format(NonLocalizable.BufferingMapping__0___1__2_, server.GlobalSettings.DefaultTrustInformation.Machine, buffssSid, suffix),
                                        server.Identity,
                                        bufferingComment, MappingType.Windows, buffssSid, true);
                                }
                                else
                                {
                                    Mapping.Create(primaryNode.ServerChannel,
                                        string.Format(NonLocalizable.BufferingMapping__0___1__2_, server.GlobalSettings.DefaultTrustInformation.Machine, buffssSid, suffix),
                                        server.Identity,
                                        string.Format(Properties.Resources.Buffering_mapping_for_node__0_, server.GlobalSettings.DefaultTrustInformation.Machine),
                                        MappingType.Windows, server.GlobalSettings.AccountSid, true);
                                }
                                // After any successful creation the trust flags are set and
                                // Identity is cleared, the same for mapping and trust.
                                server.TrustInformation.UseIPAddress = true;
                                server.TrustInformation.UseMachine = true;
                                server.Identity = string.Empty;
                                success = true;
                            }
                            catch (PIException ex)
                            {
                                // -12003 is the only code that loops back; the name changes but
                                // every other argument stays the same.
                                if (ex.StatusCode == -12003)
                                {
                                    suffixCount++;
                                    suffix = "_" + suffixCount;
                                }
                                else if (ex.StatusCode == -10355)
                                {
                                    // Both branches build the same message with the account and
                                    // primary server name; it is shown on the UI thread before the
                                    // statuses are restored.
                                    Action accountWarning = null;
                                    if (isLocal)
                                    {
                                        accountWarning = () => MessageBox.Show(owner, string.Format(Properties.Resources.A_mapping_for_the_windows_account___0___on_server___1___already_exists___To_modify_or_remove_that_mapping__please_use_PI_System_Management_Tools_and_retry_, account, primaryNode.ServerName),
                                            Properties.Resources.Error_Creating_Mapping, MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                    else
                                    {
                                        accountWarning = () => MessageBox.Show(owner, string.Format(Properties.Resources.A_mapping_for_the_windows_account___0___on_server___1___already_exists___To_modify_or_remove_that_mapping__please_use_PI_System_Management_Tools_and_retry_, account, primaryNode.ServerName),
                                            Properties.Resources.Error_Creating_Mapping, MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                    Globals.RunOnUIThread(accountWarning);
                                    ResetStatus(existingStatuses, server);
                                    return;
                                }
                                else
                                {
                                    // Any other PIException is shown with its message and ends the
                                    // attempt. Exceptions that are not PIException are not caught
                                    // here and leave the method.
                                    Action accountWarning =
                                        () => MessageBox.Show(owner, string.Format(Properties.Resources.Error_creating_mapping____0_, ex.Message),
                                            Properties.Resources.Error_Creating_Mapping, MessageBoxButton.OK, MessageBoxImage.Error);
                                    Globals.RunOnUIThread(accountWarning);
                                    ResetStatus(existingStatuses, server);
                                    return;
                                }
                            }
                        }
                        break;
                    case MemberNode.ConnectionTypes.Trust:
                        {
                            try {
                                // For a Windows user the configured name is split at the backslash
                                // into domain and account. A domain of "." is cleared, and the
                                // account is also cleared unless a member is local. Examples:
                                // "CORP\svc" gives domain "CORP" and account "svc". ".\svc" gives
                                // an empty domain, with account "svc" only when local. "svc" gives
                                // an empty domain and account "svc".
                                if (server.GlobalSettings.BufferingAccountInformation.BufferingServiceAccountType ==
                                    ServiceAccountInformation.AccountType.WindowsUser) {
                                    string domain;
                                    if (server.GlobalSettings.BufferingAccountInformation.AccountName.Contains('\\')) {
                                        var splitString =
                                            server.GlobalSettings.BufferingAccountInformation.AccountName.Split('\\');
                                        domain = splitString[0];
                                        account = splitString[1];

                                        if (domain == ".") {
                                            domain = string.Empty;
                                            if (!isLocal) {
                                                account = string.Empty;
                                            }
                                        }
                                    }
                                    else {
                                        domain = string.Empty;
                                        account = server.GlobalSettings.BufferingAccountInformation.AccountName;
                                    }

                                    // The trust name is built from the machine name and the
                                    // current suffix. The machine and IP conditions are included
                                    // only when UseMachine or UseIPAddress is set, with a fixed
                                    // all-ones mask next to the IP. IPAddress.Parse throws
                                    // FormatException on malformed text, and that is not caught by
                                    // the PIException handler.
                                    Trust.Create(primaryNode.ServerChannel,
                                        string.Format(NonLocalizable.BufferingTrust__0__1_,
                                            server.GlobalSettings.DefaultTrustInformation.Machine,
                                            suffix),
                                        string.Format(Properties.Resources.Buffering_trust_for_node__0__,
                                            server.GlobalSettings.DefaultTrustInformation.Machine),
                                        server.Identity,
                                        domain,
                                        account,
                                        NonLocalizable.pibufss_exe,
                                        server.TrustInformation.UseMachine
                                            ? server.TrustInformation.Machine
                                            : string.Empty,
                                        server.TrustInformation.UseIPAddress
                                            ? IPAddress.Parse(server.TrustInformation.IPAddress)
                                            : null,
                                        server.TrustInformation.UseIPAddress
                                            ? IPAddress.Parse("255.255.255.255")
                                            : null);
                                }
                                else {
                                    // Any other account type creates the trust with an empty
                                    // domain and an empty account.
                                    Trust.Create(primaryNode.ServerChannel,
                                        string.Format(NonLocalizable.BufferingTrust__0__1_,
                                            server.GlobalSettings.DefaultTrustInformation.Machine, suffix),
                                        string.Format(Properties.Resources.Buffering_trust_for_node__0__,
                                            server.GlobalSettings.DefaultTrustInformation.Machine),
                                        server.Identity,
                                        string.Empty, string.Empty,
                                        NonLocalizable.pibufss_exe,
                                        server.TrustInformation.UseMachine
                                            ? server.TrustInformation.Machine
                                            : string.Empty,
                                        server.TrustInformation.UseIPAddress
                                            ? IPAddress.Parse(server.TrustInformation.IPAddress)
                                            : null,
                                        server.TrustInformation.UseIPAddress
                                            ? IPAddress.Parse("255.255.255.255")
                                            : null);
                                }
                                server.TrustInformation.UseIPAddress = true;
                                server.TrustInformation.UseMachine = true;
                                server.Identity = string.Empty;
                                success = true;
                            }
                            catch (PIException ex) {
                                // Same name-clash retry as for mappings: bump the counter and loop
                                // with the new suffix.
                                if (ex.StatusCode == -12003) {
                                    suffixCount++;
                                    suffix = "_" + suffixCount;
                                }
                                else
                                {
                                    Action accountWarning = () => MessageBox.Show(owner, string.Format(Properties.Resources.Error_creating_trust____0_, ex.Message), Properties.Resources.Error_Creating_Trust, MessageBoxButton.OK, MessageBoxImage.Error);
                                    Globals.RunOnUIThread(accountWarning);
                                    ResetStatus(existingStatuses, server);
                                    return;
                                }
                            }
                        }
                        break;
                    // Any type other than Mapping or Trust, Unknown included, cannot be created;
                    // the user is told and the statuses are restored.
                    default:
                        {
                            Action accountWarning = () => MessageBox.Show(owner, Properties.Resources.Unknown_connection_type_specified___Cannot_continue_, Properties.Resources.Error_Creating_Authentication_Method, MessageBoxButton.OK, MessageBoxImage.Error);
                            Globals.RunOnUIThread(accountWarning);
                            ResetStatus(existingStatuses, server);
                            return;
                        }
                }
            } while (success == false);

            // For a collective with more than one member, the new entry must reach the secondaries
            // before they are checked again. The primary's sync record id is polled every 500 ms
            // until it passes the baseline, with a limit of one minute, or until a read fails.
            if (server.IsCollective && server.MemberNodes.Count > 1)
            {
                ulong primarySyncRecordID = 0;
                var ts = new TimeSpan(0, 1, 0);
                var start = DateTime.Now;
                // The loop is skipped when the baseline could not be read. Because
                // primarySyncRecordID starts at 0, a baseline of 0 still runs at least once. For
                // example, with a baseline of 120 it keeps polling until the primary reports 121
                // or more.
                while (getLastSyncId == false && originalSyncRecordId >= primarySyncRecordID)
                {
                    Thread.Sleep(500); // Wait until the primary node sync record id has been updated so that subsequent nodes will notice the change.
                    try
                    {
                        primarySyncRecordID = GetLastSyncRecordID(primaryNode.ServerChannel, primaryNode.ServerName);
                    }
                    catch (Exception ex)
                    {
                        Globals.WriteMessage(string.Format(Properties.Resources.Unable_to_get_last_sync_record_id_after_authentication_method_creation_from_primary_node_on_collective___0_____1_, server.CollectiveName, ex.Message), 5, false);
                        getLastSyncId = true;
                        break;
                    }
                    // It's possible that the record id hasn't updated as expected. Time out after 1 minute.
                    if (DateTime.Now - start > ts)
                    {
                        Globals.WriteMessage(string.Format(Properties.Resources.Timeout_getting_last_sync_record_id_after_authentication_method_creation_from_primary_node_on_collective___0___, server.CollectiveName), 6, false);
                        getLastSyncId = true;
                        break;
                    }
                }

                // Fallback when the record id cannot be followed. Each secondary (IsPrimary
                // exactly false) reconnects and then sleeps for its synchronization period, 10
                // seconds if none is found. Members flagged true or null are skipped.
                if (getLastSyncId == true)
                {
                    Globals.WriteMessage(string.Format(Properties.Resources.Timeout_waiting_for_last_sync_record_id_to_update_on_primary_node_on_collective___0___, server.CollectiveName), 7, false);
                    Parallel.ForEach(server.MemberNodes, member =>
                    {
                        LanguageRegistry.SetMyCurrentThreadUICulture();
                        if (member.IsPrimary != false)
                        {
                            return;
                        }
                        member.CheckPIConnection(owner, out message, true);
                        GetSyncPeriodAndSleep(member.ServerChannel, member.ServerName);
                    });
                }
                else
                {
                    // Make sure all nodes get synced so the check below times out accordingly if a primary node failure occurred.
                    var ts2 = new TimeSpan(0, 1, 0);
                    // Each secondary reconnects and polls its own record id every 500 ms until it
                    // reaches the primary's new id. A one-minute limit or a read error sets force,
                    // which adds a sleep of one sync period for that member.
                    Parallel.ForEach(server.MemberNodes, member =>
                    {
                        LanguageRegistry.SetMyCurrentThreadUICulture();
                        if (member.IsPrimary != false)
                        {
                            return;
                        }
                        member.CheckPIConnection(owner, out message, true);
                        start = DateTime.Now;
                        var force = false;
                        ulong memberSyncRecordID;
                        try
                        {
                            do
                            {
                                Thread.Sleep(500);
                                memberSyncRecordID = GetLastSyncRecordID(member.ServerChannel, member.ServerName);
                                if (DateTime.Now - start > ts2)
                                {
                                    Globals.WriteMessage(string.Format(Properties.Resources.Timeout_getting_last_sync_record_id_from_secondary_node___0___on_collective___1___, member.ServerName, server.CollectiveName), 8, false);
                                    force = true;
                                    break;
                                }
                            } while (memberSyncRecordID < primarySyncRecordID);
                        }
                        catch (Exception ex)
                        {
                            Globals.WriteMessage(string.Format(Properties.Resources.Error_retrieving_last_sync_record_id_from_secondary_node___0___on_collective___1_____2_, member.ServerName, server.CollectiveName, ex.Message), 9, false);
                            force = true;
                        }

                        if (force)
                        {
                            GetSyncPeriodAndSleep(member.ServerChannel, member.ServerName);
                        }
                    }
                    );
                }
                // After the wait, the connection is reset outside the upgrade wizard, as in the
                // retry handler, and every member is checked again at the same time.
                if (server.GlobalSettings.WizardType != Globals.Wizards.UpgradeBufserv)
                {
                    server.ResetConnection();
                }
                Parallel.ForEach(server.MemberNodes, member =>
                {
                    LanguageRegistry.SetMyCurrentThreadUICulture();
                    member.CheckConnection(owner, dt);
                });

                // A blocking Invoke of an empty delegate at Background priority returns only after
                // the dispatcher has handled its higher-priority work, so the updated statuses are
                // rendered before the method returns.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                    new Action(delegate {}));
                return;
            }
            // Single-server path: no sync wait, only the reset rule and a check of the first
            // member.
            if (server.GlobalSettings.WizardType != Globals.Wizards.UpgradeBufserv)
            {
                server.ResetConnection();
            }
            server.MemberNodes[0].CheckConnection(owner, dt);
        }

        /// <summary>
        /// Refreshes the collective over the given channel and returns the LastSyncRecordID
        /// statistic of the first member whose name matches case-insensitively and that has that
        /// statistic. With no such member it throws KeyNotFoundException; callers treat any
        /// exception as a sign that sync cannot be followed.
        /// </summary>
        private UInt64 GetLastSyncRecordID(ClientChannel channel, string memberName)
        {
            var collective = new Collective(channel);
            collective.Refresh();
            foreach (var member in collective.Members.Where(member => string.Equals(member.Name, memberName, StringComparison.CurrentCultureIgnoreCase))
                .Where(member => member.Statistics != null).Where(member => member.Statistics.Contains(CollectiveMemberStatistic.LastSyncRecordID)))
            {
                return (UInt64)member.Statistics[CollectiveMemberStatistic.LastSyncRecordID].Value;
            }
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Blocks the calling thread for the member's synchronization period. It defaults to 10
        /// seconds when the channel is null or no matching member with both the sync statistic and
        /// a period is found.
        /// </summary>
        private void GetSyncPeriodAndSleep(ClientChannel channel, string memberName)
        {
            var syncTimeout = new TimeSpan(0, 0, 10);
            if (channel != null)
            {
                var collective = new Collective(channel);
                collective.Refresh();
                foreach (var member in collective.Members.Where(
                    member => string.Equals(member.Name, memberName, StringComparison.CurrentCultureIgnoreCase))
                    .Where(member => member.Statistics != null)
                    .Where(member => member.Statistics.Contains(CollectiveMemberStatistic.LastSyncRecordID))
                    .Where(member => member.SynchronizationPeriod != null))
                {
                    syncTimeout = member.SynchronizationPeriod.Value;
                    break;
                }
            }
            Thread.Sleep(syncTimeout);
        }

        /// <summary>
        /// Runs on the background task started by DisplayPagePISecurity. Every configurable server
        /// is marked Testing first so all rows show pending at once. The servers are then checked
        /// one after another, and the verification list is refreshed on the UI thread at the end.
        /// </summary>
        private void CheckAllConnections(Window owner)
        {
            foreach (
                var server in
                    _allBufferingSettings.Servers.Where(item => item.GetIsConfigureable()))
            {
                server.Status = MemberNode.ConnectionStatus.Testing;
            }
            foreach (BufferedServerSettings server in _allBufferingSettings.Servers)
            {
                if (server.GetIsConfigureable())
                {
                    var securityServers = server;
                    // The bound collection view is refreshed on the UI thread. A separate copy of
                    // the loop variable is captured for the queued lambda.
                    Globals.RunOnUIThread(() => securityServers.CheckPISecurityServers.Refresh());
                    //added to ensure updated Checking... status is displayed
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                        new Action(delegate {}));
                    // The domain table is read again for each server.
                    var dt = Globals.PISDKRegDP.GetDomainTable();

                    try
                    {
                        // An exception from one node skips the rest of that server's nodes and is
                        // logged, but the outer loop goes on to the next server.
                        foreach(MemberNode node in server.CheckPISecurityServers)
                            node.CheckConnection(owner, dt);
                    }
                    catch (Exception ex)
                    {
                        Globals.WriteMessage(string.Format(
                            Properties.Resources.Error_checking_PI_security___0_, ex.Message), 10, true);
                    }
                    //added again to ensure updated Checking... status is displayed
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                        new Action(delegate {}));
                }
            }
            Globals.RunOnUIThread(() => _allBufferingSettings.VerificationServers.Refresh());
        }

        /// <summary>
        /// Finds whether a Windows security page is in the page list and where the last PI security
        /// entry is, defaulting to index 2 if there is none. A missing Windows security entry is
        /// inserted at that index, which puts it directly before the PI security entry, and the
        /// wizard then steps back one page.
        /// </summary>
        private void _piSecuritySettings_ChangeWindowsAccount(object sender, RoutedEventArgs e)
        {
            var found = false;
            var index = 2;
            for (var i = 0; i < _allBufferingSettings.Global.Panels.Count; i++)
            {
                switch (_allBufferingSettings.Global.Panels[i].Page)
                {
                    case PanelItem.Pages.WindowsSecurity:
                        found = true;
                        break;
                    case PanelItem.Pages.PISecurity:
                        index = i;
                        break;
                }
            }

            if (!found)
            {
                _allBufferingSettings.Global.Panels.Insert(index, new PanelItem(PanelItem.Pages.WindowsSecurity, false));
            }

            DisplayPreviousPage();
        }

        /// <summary>
        /// Cancels from the welcome page without asking for confirmation.
        /// </summary>
        private void _welcome_Exit(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(CancelEvent));
        }

        private void _welcome_Continue(object sender, RoutedEventArgs e)
        {
            DisplayNextPage();
        }

        /// <summary>
        ///     Displays the next page.
        /// </summary>
        private void DisplayNextPage()
        {
            // Each case does the work needed when leaving the current page. A case that returns
            // early leaves the user on the same page, because a check failed or the user declined.
            var oldPage = _allBufferingSettings.Global.CurrentPage;
            switch (oldPage)
            {
                // Leaving the detected-servers page resolves the account SID (the result is not
                // checked), updates the interfaces' buffered servers, and lets the settings decide
                // whether the interface restart and PI security pages are included.
                case PanelItem.Pages.DetectedPIServers:
                    UpdateAccountSid();
                    _bufferingWizard.Interfaces.UpdateBufferedPIServers();
                    _bufferingWizard.AllBufferingSettings.CheckInterfaceRestartPanel();
                    _bufferingWizard.AllBufferingSettings.CheckPISecurityPanel();
                    break;
                // Leaving server selection rebuilds the Servers list from scratch. For interfaces,
                // the known-servers table is scanned for the interface address on port 5450; a
                // failed table read leaves kst null, and it is passed on as null. For PI ACE and
                // all other types, each list entry is applied through UpdateServersList. Marking
                // the scan Finished afterwards releases the wait loop in DisplayPagePISecurity.
                case PanelItem.Pages.SelectPIServers:
                    _bufferingWizard.AllBufferingSettings.Servers.Clear();
                    switch (_bufferingWizard.AllBufferingSettings.PIConnectionType)
                    {
                        case PIConnectionTypes.Interface:
                            IConnectionTable kst = null;
                            try
                            {
                                kst = Globals.PISDKRegDP.GetConnectionTable();
                            }
                            catch (Exception)
                            {
                                // Ignore
                            }
                            var interfaceInfo = _bufferingWizard.ScanKSTFor(kst, _allBufferingSettings.InterfaceAddress, 5450, true);
                            _bufferingWizard.InitialBufferSettingsLoadForAddServerWizard(interfaceInfo.Item1);
                            break;
                        case PIConnectionTypes.PIACE:
                            foreach (var server in _bufferingWizard.AllBufferingSettings.SelectPIACEList)
                            {
                                UpdateServersList(server);
                            }
                            break;
                        case PIConnectionTypes.Other:
                        case PIConnectionTypes.None:
                        default:
                            foreach (var server in _bufferingWizard.AllBufferingSettings.SelectPIServerList)
                            {
                                UpdateServersList(server);
                            }
                            break;
                    }

                    _bufferingWizard.AllBufferingSettings.ConfigureServers.Refresh();
                    _bufferingWizard.AllBufferingSettings.Global.UpgradeScanStatus = BufferingSettingsGlobal.UpgradeScanState.Finished;
                    break;
                // Windows security must validate before advancing, which also resolves the account
                // SID.
                case PanelItem.Pages.WindowsSecurity:
                    if (ValidatePageWindowsSecurity() == false)
                    {
                        return;
                    }
                    break;
                // If any configurable server has a status other than Success or Unsupported, the
                // user is asked once whether to go on. No stays on the page; Yes breaks out so the
                // question is not repeated for each server.
                case PanelItem.Pages.PISecurity:
                    foreach (var tmp in _bufferingWizard.AllBufferingSettings.Servers)
                    {
                        if (tmp.GetIsConfigureable() &&
                            tmp.Status != MemberNode.ConnectionStatus.Success &&
                            tmp.Status != MemberNode.ConnectionStatus.Unsupported)
                        {
                            if (MessageBoxResult.No == MessageBox.Show(Properties.Resources.The_PI_Buffer_Subsystem_has_not_passed_all_security_tests___Would_you_like_to_continue_anyway_, NonLocalizable.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Question))
                            {
                                return;
                            }

                            break;
                        }
                    }
                    break;
            }

            // Settings are stored while CurrentPage still names the page being left, before
            // SetNextPage moves it.
            StoreCurrentPageSettings();
            _allBufferingSettings.Global.SetNextPage();
            if (!DisplayPageCurrent())
            {
                DisplayPreviousPage();
            }
        }

        /// <summary>
        /// A selected entry loads buffer settings for its connection. An unselected one removes at
        /// most one matching server, scanning from the end. A collective matches on CollectiveName
        /// and a single server on its first member's ServerName, case-insensitively; members with
        /// IsUnknownServices are never matched. The backward scan keeps indexes valid when RemoveAt
        /// is used.
        /// </summary>
        private void UpdateServersList(SelectPIServer item)
        {
            if (item.IsSelected)
            {
                _bufferingWizard.InitialBufferSettingsLoadForAddServerWizard(item.Connection);
            }
            else
            {
                var count = _bufferingWizard.AllBufferingSettings.Servers.Count;
                for (var i = count - 1; i >= 0; i--)
                {
                    var server = _bufferingWizard.AllBufferingSettings.Servers[i];
                    if (server.IsCollective)
                    {
                        if (string.Equals(item.Connection.Name, server.CollectiveName,
                            StringComparison.CurrentCultureIgnoreCase))
                        {
                            _bufferingWizard.AllBufferingSettings.Servers.RemoveAt(i);
                            break;
                        }
                    }
                    else if (server.MemberNodes != null && server.MemberNodes.Count > 0 && !server.MemberNodes[0].IsUnknownServices &&
                        string.Equals(item.Connection.Name, server.MemberNodes[0].ServerName,
                            StringComparison.CurrentCultureIgnoreCase))
                    {
                        _bufferingWizard.AllBufferingSettings.Servers.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Called on both Next and Back. Only the buffering configuration page writes anything: its
        /// queue path is copied into the XML configuration, with QueuePath.DefaultQueuePath used
        /// when the path is null or empty.
        /// </summary>
        private void StoreCurrentPageSettings()
        {
            switch (_allBufferingSettings.Global.CurrentPage)
            {
                case PanelItem.Pages.Welcome:
                    break;
                case PanelItem.Pages.DetectedPIServers:
                    break;
                case PanelItem.Pages.SelectPIServers:
                    break;
                case PanelItem.Pages.WindowsSecurity:
                    break;
                case PanelItem.Pages.PISecurity:
                    break;
                case PanelItem.Pages.BufferingConfiguration:
                    _bufferingWizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath =
                        string.IsNullOrEmpty(_bufferingWizard.AllBufferingSettings.Global.BufferQueuePath) ? QueuePath.DefaultQueuePath : _bufferingWizard.AllBufferingSettings.Global.BufferQueuePath;
                    break;
                case PanelItem.Pages.ServicesRestart:
                    break;
                case PanelItem.Pages.ConnectionVerification:
                    break;
            }
        }

        /// <summary>
        /// The wizard object becomes the control's DataContext before any page is shown.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = _bufferingWizard;
            
            // Determine which screen to load
            switch (_bufferingWizard.AllBufferingSettings.Global.WizardType)
            {
                // Upgrade starts on the welcome page while the existing configuration is scanned
                // in the background. The continuation runs on the UI scheduler. A faulted scan is
                // reported but does not stop the code below. If the user is still on the welcome
                // page nothing more happens. Otherwise the detected-servers page is skipped once
                // when there are no configurable nodes, or shown again with the new results.
                case Globals.Wizards.UpgradeBufserv:
                    _panelWelcome.DataContext = _allBufferingSettings;
                    gridPanel.Children.Add(_panelWelcome);
                    _bufferingWizard.ScanConfigurationForUpgrade().ContinueWith(
                        (t) =>
                        {
                            if (t.IsFaulted)
                            {
                                Globals.WriteError(t.Exception);
                                MessageBox.Show(Properties.Resources.There_was_an_error_scanning_existing_buffering_and_interface_configuration___Please_check_the_Windows_application_event_log_for_details_, Properties.Resources.Buffering_Manager___Upgrade_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            _bufferingWizard.AllBufferingSettings.UpdateAllConfigurableMemberNodes();
                            if (_bufferingWizard.AllBufferingSettings.Global.CurrentPage == PanelItem.Pages.Welcome)
                            {
                                //Do nothing
                            }
                            else if (_skippedPageDetectedPIServers == false && _bufferingWizard.AllBufferingSettings.AllConfigurableMemberNodes.Count == 0)
                            {
                                //SkippedPageDetectedPIServers
                                _skippedPageDetectedPIServers = true;
                                DisplayNextPage();
                            }
                            else
                            {
                                _skippedPageDetectedPIServers = true;
                                // The DataContext is set to null and then back to the same object,
                                // because assigning an identical value raises no change and the
                                // bindings would not pick up the new scan results.
                                _panelDetectedPIServers.DataContext = null;
                                _panelDetectedPIServers.DataContext = _bufferingWizard;
                                SetDisplayPanel(_panelDetectedPIServers);
                            }
                        }, _contextUI);
                    break;
                // Add-server shows the selection page at once, then awaits startup, whose result
                // is a tuple. Item2 true means a load error: Item4 is logged if present, Item3 is
                // shown if present, and the application shuts down. Item1 true means servers were
                // preselected, so the wizard advances. Otherwise it advances only when the current
                // connection type already has a selection.
                case Globals.Wizards.AddServer:
                    DisplayPageSelectPIServer();
                    _bufferingWizard.AddServerStartup().ContinueWith(
                        (t) =>
                        {
                            if (t.IsFaulted)
                            {
                                Globals.WriteError(t.Exception);
                                MessageBox.Show(Properties.Resources.There_was_an_error_scanning_buffering_configuration___Please_check_the_Windows_application_event_log_for_details_, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            if (t.Result.Item2) // Error during load of collective information for one of the AddServers
                            {
                                if (t.Result.Item4 != null)
                                {
                                    Globals.WriteError(t.Result.Item4);
                                }
                                
                                if (t.Result.Item3 != null)
                                {
                                    MessageBox.Show(t.Result.Item3, Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard, MessageBoxButton.OK, MessageBoxImage.Error);
                                }

                                if (Application.Current != null)
                                {
                                    Application.Current.Shutdown();
                                }
                            }
                            else if (t.Result.Item1)
                            {
                                _allBufferingSettings.AreAnyServersSelected = true;
                                DisplayNextPage();
                            }
                            else
                            {
                                // The interface type needs an interface address, while PI ACE and
                                // Other need at least one selected list entry. For None the user
                                // stays on the selection page.
                                switch (_bufferingWizard.AllBufferingSettings.PIConnectionType)
                                {
                                    case PIConnectionTypes.Interface:
                                        if (!string.IsNullOrEmpty(_bufferingWizard.AllBufferingSettings.InterfaceAddress))
                                        {
                                            DisplayNextPage();
                                        }
                                        break;
                                    case PIConnectionTypes.PIACE:
                                        if (_bufferingWizard.AllBufferingSettings.SelectPIACEList.Any(item => item.IsSelected))
                                        {
                                            _allBufferingSettings.AreAnyACEServersSelected = true;
                                            DisplayNextPage();
                                        }
                                        break;
                                    case PIConnectionTypes.Other:
                                        if (_bufferingWizard.AllBufferingSettings.SelectPIServerList.Any(item => item.IsSelected))
                                        {
                                            _allBufferingSettings.AreAnyServersSelected = true;
                                            DisplayNextPage();
                                        }
                                        break;
                                }
                            }
                        }, _contextUI);

                    break;
                // The check-server wizard builds the list from the servers currently buffered and
                // marks the scan Finished so the PI security page's wait loop ends at once, then
                // opens that page directly.
                case Globals.Wizards.CheckServer:
                    _bufferingWizard.GetBufferingService();
                    _allBufferingSettings.Global.TempDirectory = Globals.CreateTempDirectoryIfNotExists();
                    UpdateServersListWithAllConnectedServers();
                    _allBufferingSettings.Global.UpgradeScanStatus = BufferingSettingsGlobal.UpgradeScanState.Finished;
                    DisplayPagePISecurity();
                    break;
            }
        }

        private void buttonNext_Click(object sender, RoutedEventArgs e)
        {
            DisplayNextPage();
        }

        /// <summary>
        /// Once the scan has finished, an empty list of configurable nodes skips the page the first
        /// time by advancing again, which runs the detected-servers leave logic because CurrentPage
        /// already names this page. Before the scan has finished, the page is shown anyway and the
        /// Loaded continuation updates it later.
        /// </summary>
        private void DisplayPageDetectedPIServers()
        {
            if (_bufferingWizard.AllBufferingSettings.Global.UpgradeScanStatus == BufferingSettingsGlobal.UpgradeScanState.Finished)
            {
                _bufferingWizard.AllBufferingSettings.UpdateAllConfigurableMemberNodes();
                if (_skippedPageDetectedPIServers == false && _bufferingWizard.AllBufferingSettings.AllConfigurableMemberNodes.Count == 0)
                {//SkippedPageDetectedPIServers
                    _skippedPageDetectedPIServers = true;
                    DisplayNextPage();
                }
                else
                {
                    _skippedPageDetectedPIServers = true;
                    _panelDetectedPIServers.DataContext = null;
                    _panelDetectedPIServers.DataContext = _bufferingWizard;
                    SetDisplayPanel(_panelDetectedPIServers);
                }
            }
            else
            {
                _panelDetectedPIServers.DataContext = null;
                _panelDetectedPIServers.DataContext = _bufferingWizard;
                SetDisplayPanel(_panelDetectedPIServers);
            }
        }

        private void DisplayPageSelectPIServer()
        {

            _panelSelectPIServers.DataContext = _bufferingWizard;
            SetDisplayPanel(_panelSelectPIServers);
        }

        private void DisplayPageWindowsSecurity()
        {
            _panelWindowsSecuritySettings.DataContext = _allBufferingSettings.Global;
            SetDisplayPanel(_panelWindowsSecuritySettings);
        }

        /// <summary>
        /// Determines the resulting account sid from the page account type and account information.
        /// </summary>
        private bool UpdateAccountSid()
        {
            var accountType = _allBufferingSettings.Global.BufferingAccountInformation.BufferingServiceAccountType;
            // A virtual service on a domain uses the SID of the machine account, the machine name
            // plus "$" (for example NODE1 becomes NODE1$). If there is no domain, or the lookup
            // fails, AccountSid is cleared and every server is switched to trust, because a
            // mapping needs that SID.
            if (accountType == ServiceAccountInformation.AccountType.VirtualService)
            {
                // Must be on a domain for virtual service to be allowed
                var domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                if (!string.IsNullOrEmpty(domainName))
                {
                    try
                    {
                        _allBufferingSettings.Global.AccountSid =
                            Globals.GetAccountSid(
                                _allBufferingSettings.Global.DefaultTrustInformation.Machine + "$");
                    }
                    catch (Exception)
                    {
                        Globals.WriteMessage(Properties.Resources.Unable_to_get_machine_SID__assuming_machine_is_not_on_a_domain_, 11);
                        _allBufferingSettings.Global.AccountSid = null;
                        foreach (
                            var server in
                                _allBufferingSettings.Servers)
                        {
                            server.ConnectionType = MemberNode.ConnectionTypes.Trust;
                        }
                    }
                }
                else
                {
                    Globals.WriteMessage(Properties.Resources.Machine_is_not_on_a_domain_, 12);
                    _allBufferingSettings.Global.AccountSid = null;
                    foreach (
                        var server in
                            _allBufferingSettings.Servers)
                    {
                        server.ConnectionType = MemberNode.ConnectionTypes.Trust;
                    }
                }
                return true;
            }
            else if (accountType == ServiceAccountInformation.AccountType.WindowsUser)
            {
                // Gives the Windows security panel a DataContext before its validation is called,
                // since this can run before the page has ever been shown.
                if (_panelWindowsSecuritySettings.DataContext == null)
                {
                    _panelWindowsSecuritySettings.DataContext = _allBufferingSettings.Global;
                }

                // In the upgrade wizard, account names ending in "$" skip the panel's validation;
                // all other names, and a null name, must pass it.
                if (_allBufferingSettings.Global.WizardType == Globals.Wizards.UpgradeBufserv)
                {
                    if (
                        _allBufferingSettings.Global.BufferingAccountInformation.AccountName == null ||
                        !_allBufferingSettings.Global.BufferingAccountInformation.AccountName.EndsWith("$"))
                    {
                        if (!_panelWindowsSecuritySettings.IsWindowsAccountValid())
                        {
                            return false;
                        }
                    }
                }

                // A failed SID lookup is shown to the user and logged, and false keeps the wizard
                // on the current page.
                try
                {
                    _allBufferingSettings.Global.AccountSid =
                        Globals.GetAccountSid(
                            _allBufferingSettings.Global.BufferingAccountInformation.AccountName);
                    return true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format(Properties.Resources.Unable_to_resolve_SID_for_windows_account__0_____1_,
                            _allBufferingSettings.Global.BufferingAccountInformation.AccountName, ex.Message),
                        Properties.Resources.Error_Resolving_Account, MessageBoxButton.OK, MessageBoxImage.Error);
                    Globals.WriteError(ex);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        ///     Returns true if the Windows security page settings are valid, and false otherwise.
        /// </summary>
        private bool ValidatePageWindowsSecurity()
        {
            // The wait cursor stays until the using block ends. In the upgrade wizard the SID is
            // resolved again, and member statuses reset, only when no SID is stored or the account
            // details differ from the original ones. Other wizards always resolve again. Resetting
            // members to Unchecked makes the PI security page test them again under the new
            // account.
            using (new OverrideCursor(Cursors.Wait))
            {
                if (_allBufferingSettings.Global.WizardType == Globals.Wizards.UpgradeBufserv)
                {
                    // Do not allow connections to be re-established
                    if
                    (
                        _allBufferingSettings.Global.AccountSid == null ||
                        !_allBufferingSettings.Global.BufferingAccountInformation.Equals(_allBufferingSettings.Global.OriginalBufferingAccountInformation)
                    )
                    {
                        if (!UpdateAccountSid())
                        {
                            return false;
                        }
                        foreach (var member in _allBufferingSettings.Servers.SelectMany(server => server.MemberNodes))
                        {
                            member.Status = MemberNode.ConnectionStatus.Unchecked;
                        }
                    }
                    _allBufferingSettings.UpdatePIBufssSecurityConfiguration();
                }
                else
                {
                    if (!UpdateAccountSid())
                    {
                        return false;
                    }
                    foreach (var member in _allBufferingSettings.Servers.SelectMany(server => server.MemberNodes))
                    {
                        member.Status = MemberNode.ConnectionStatus.Unchecked;
                    }
                    _allBufferingSettings.UpdatePIBufssSecurityConfiguration();
                }
            }
            return true;
        }

        /// <summary>
        /// Shows the PI security panel at once and checks connections on a pool task. The task
        /// first waits, polling every 250 ms, for the server scan to finish. Each minute it asks
        /// whether to keep waiting. Answering No moves back one page on the UI thread, and a
        /// cancelled token ends the wait quietly.
        /// </summary>
        private void DisplayPagePISecurity()
        {
            _checkConnectionsCT = new CancellationTokenSource();
            CancellationToken ct = _checkConnectionsCT.Token;
            Window owner = Globals.GetParentWindow(this);
            Action checkConnection = () =>
            {
                var ts = new TimeSpan(0, 1, 0);
                DateTime start = DateTime.Now;
                var returnToPage = true;
                while (_allBufferingSettings.Global.UpgradeScanStatus != BufferingSettingsGlobal.UpgradeScanState.Finished)
                {
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }
                    if (DateTime.Now - start > ts)
                    {
                        var result = Application.Current.Dispatcher.Invoke(() => MessageBox.Show(Properties.Resources.Timeout_waiting_for_loading_of_server_information_from_the_Known_Servers_Table__would_you_like_to_continue_waiting_, NonLocalizable.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Question));
                        if (result == MessageBoxResult.No)
                        {
                            returnToPage = false;
                            break;
                        }
                        // Answering Yes restarts the one-minute window instead of asking again on
                        // every poll.
                        start = DateTime.Now;
                    }
                    Thread.Sleep(250);
                }
                if (!returnToPage)
                {
                    Globals.RunOnUIThread(DisplayPreviousPage);
                    return;
                }

                CheckAllConnections(owner);
            };
            // The account SID is resolved on the UI thread before the checks start; its result is
            // not used, but a failure for a Windows user still shows a message.
            UpdateAccountSid();
            Task.Factory.StartNew(() =>
            {
                LanguageRegistry.SetMyCurrentThreadUICulture();
                // The token is also given to StartNew, so a source cancelled before the task
                // starts stops it from running at all.
                checkConnection();
            }, ct, TaskCreationOptions.None, TaskScheduler.Default);
            // Cleared and reassigned so the bindings read the settings again, then the first
            // server row is selected for the details view.
            _panelPISecuritySettings.DataContext = null;
            _panelPISecuritySettings.DataContext = _allBufferingSettings;
            _panelPISecuritySettings.SelectFirstEntry();
            SetDisplayPanel(_panelPISecuritySettings);
        }

        private void DispalyPageBufferingConfiguration()
        {
            _panelBufferingConfiguration.DataContext = _bufferingWizard.AllBufferingSettings.Global;
            SetDisplayPanel(_panelBufferingConfiguration);
        }

        /// <summary>
        /// The list of services to restart is recomputed each time the page is shown, so changes
        /// made on earlier pages are included.
        /// </summary>
        private void DisplayPageServicesRestart()
        {
            _allBufferingSettings.UpdateAllServicesToRestart();
            _panelServicesRestart.DataContext = _allBufferingSettings;
            SetDisplayPanel(_panelServicesRestart);
        }

        /// <summary>
        /// Sets verification to Running, shows the panel, and upgrades the configuration in the
        /// background. The continuation runs off the UI thread, so dialogs go through
        /// RunOnUIThread. When it finishes, ConnectionVerificationStatus becomes Error or Finished.
        /// </summary>
        private void DisplayPageVerification()
        {
            _panelConnectionVerification.DataContext = _allBufferingSettings;
            _allBufferingSettings.Global.ConnectionVerificationStatus =
                BufferingSettingsGlobal.ConnectionVerificationState.Running;
            var owner = Globals.GetParentWindow(this);

            _allBufferingSettings.UpgradeConfiguration().ContinueWith(
                (t) =>
                {
                    LanguageRegistry.SetMyCurrentThreadUICulture();
                    bool error = false;
                    // On a faulted upgrade the restart status becomes Error unless it already
                    // Finished, the buffering service wait becomes Fail unless it already reached
                    // Success or Abort, and every server is marked Failure.
                    if (t.IsFaulted)
                    {
                        Globals.WriteError(t.Exception);
                        Globals.RunOnUIThread(() => MessageBox.Show(
                            Properties.Resources.There_was_an_error_upgrading_buffering_configuration___Please_check_the_Windows_application_event_log_for_details_,
                            NonLocalizable.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error));
                        error = true;

                        if (_allBufferingSettings.Global.ServiceRestartStatus != ServiceToRestart.RestartStatus.Finished)
                        {
                            _allBufferingSettings.Global.ServiceRestartStatus = ServiceToRestart.RestartStatus.Error;
                        }
                        if (_allBufferingSettings.WaitForPIBufssServiceResponseStatus !=
                            PIBufssServiceResponseStatus.Success
                            && _allBufferingSettings.WaitForPIBufssServiceResponseStatus != PIBufssServiceResponseStatus.Abort)
                        {
                            _allBufferingSettings.WaitForPIBufssServiceResponseStatus = PIBufssServiceResponseStatus.Fail;
                        }
                        foreach (var tmp in _allBufferingSettings.Servers)
                        {
                            tmp.PIBufssConnectionStatus = MemberNode.ConnectionStatus.Failure;
                        }
                    }
                    else
                    {
                        // Otherwise every node of every verification server is verified at the
                        // same time, with one shared wait of at most five minutes. WaitAll returns
                        // false on timeout and leaves unfinished nodes with whatever status they
                        // have.
                        Task.WaitAll((_allBufferingSettings.VerificationServers).Cast<object>().
                            SelectMany<object, MemberNode, Task>(
                            (object server) => (from MemberNode node in ((BufferedServerSettings)server).CheckPISecurityServers select node),
                            (object server, MemberNode node) => node.VerifyPIBufssConnection(owner)).ToArray(), new TimeSpan(0, 5, 0));
                    }

                    // Sets each server's result from its nodes. A Failure node gives Warning only
                    // if it came from the BSL or writes an enabled buffering configuration; other
                    // Failure nodes are ignored. Any status other than Success or Failure gives
                    // Warning. For example, Success plus a Failure from a node that is not from
                    // the BSL and not writing config gives Success, while Success plus Unchecked
                    // gives Warning.
                    foreach (BufferedServerSettings server in _allBufferingSettings.VerificationServers)
                    {
                        var flag = false;
                        foreach (var node in server.MemberNodes)
                        {
                            if (node.PIBufssConnectionStatus == MemberNode.ConnectionStatus.Failure)
                            {
                                if (node.FromBSL || (node.WriteConfig && node.IsBufferingEnabled))
                                {
                                    flag = true;
                                    break;
                                }
                                continue;
                            }
                            if (node.PIBufssConnectionStatus != MemberNode.ConnectionStatus.Success)
                            {
                                flag = true;
                                break;
                            }
                        }
                        server.PIBufssConnectionStatus = flag ? MemberNode.ConnectionStatus.Warning : MemberNode.ConnectionStatus.Success;
                    }

                    // Asks buffering to reload its configuration. A failure is only logged and
                    // does not count as an error.
                    Globals.WriteMessage(Properties.Resources.Reloading_PI_buffering_configuration_, 13);
                    try
                    {
                        OSIsoft.PI.Net.Buffer.ReloadConfiguration();
                    }
                    catch (Exception ex)
                    {
                        Globals.WriteError(ex);
                    }

                    if (_bufferingWizard.AllBufferingSettings.VerificationServers.Cast<object>()
                        .Any(server => ((BufferedServerSettings)server).PIBufssConnectionStatus ==
                            MemberNode.ConnectionStatus.Failure))
                    {
                        error = true;
                    }
                    // The upgrade wizard also writes the collected warnings to the upgrade output
                    // file, after making sure its directory exists with security set. A failed
                    // write is logged only.
                    if (_bufferingWizard.AllBufferingSettings.Global.WizardType == Globals.Wizards.UpgradeBufserv)
                    {
                        var outputFiles = _bufferingWizard.AllBufferingSettings.GetWarnings(Globals.GetParentWindow(this), true);
                        Globals.VerifyDirectoryExistsAndSetSecurity(
                            Path.GetDirectoryName(UpgradeOutput.GetFileName()));
                        try
                        {
                            UpgradeOutput.WriteXML(outputFiles);
                        }
                        catch (Exception ex)
                        {
                            Globals.WriteError(ex);
                        }
                    }

                    _allBufferingSettings.Global.ConnectionVerificationStatus = error
                        ? BufferingSettingsGlobal.ConnectionVerificationState.Error
                        : BufferingSettingsGlobal.ConnectionVerificationState.Finished;
                    if (_bufferingWizard.AllBufferingSettings.Global.WizardType == Globals.Wizards.UpgradeBufserv)
                    {
                        Globals.WriteMessage(Properties.Resources.Upgrade_complete_, 14);
                    }
                }
                );

            SetDisplayPanel(_panelConnectionVerification);
        }

        /// <summary>
        /// Displays the current Page.
        /// </summary>
        private bool DisplayPageCurrent()
        {
            switch (_bufferingWizard.AllBufferingSettings.Global.CurrentPage)
            {
                case PanelItem.Pages.DetectedPIServers:
                    DisplayPageDetectedPIServers();
                    break;
                case PanelItem.Pages.SelectPIServers:
                    DisplayPageSelectPIServer();
                    break;
                case PanelItem.Pages.WindowsSecurity:
                    DisplayPageWindowsSecurity();
                    break;
                case PanelItem.Pages.PISecurity:
                    DisplayPagePISecurity();
                    break;
                case PanelItem.Pages.BufferingConfiguration:
                    DispalyPageBufferingConfiguration();
                    break;
                case PanelItem.Pages.ServicesRestart:
                    DisplayPageServicesRestart();
                    break;
                case PanelItem.Pages.ConnectionVerification:
                    DisplayPageVerification();
                    break;
            }
            return true;
        }

        /// <summary>
        /// Builds the Servers list from the servers that buffering currently knows about, queried
        /// with the current culture's LCID. A logical server with no collective id becomes a
        /// single-server connection, from the physical entry stored under its own name. One with a
        /// collective id becomes a collective connection with one role entry, at priority 1, for
        /// each physical server. Each connection uses port 5450 and is loaded like an added server.
        /// </summary>
        private void UpdateServersListWithAllConnectedServers()
        {
            var bufferedServerInfo = OSIsoft.PI.Net.Buffer.GetBufferedServers(System.Globalization.CultureInfo.CurrentCulture.LCID);
            _allBufferingSettings.Servers.Clear();
            foreach (var server in bufferedServerInfo.LogicalServers)
            {
                ConnectionEntity con = null;
                if (server.Value.CollectiveID == null)
                {
                    var node = server.Key;
                    var nodeInfo = server.Value.PhysicalServersBufferConfiguration[node];
                    con = new ConnectionEntity()
                    {
                        ServiceUid = nodeInfo.ServerID,
                        ServerPath = nodeInfo.ServerName,
                        ServerPort = 5450,
                        Name = nodeInfo.ServerName,
                        Binding = new ConnectionBinding
                        {
                            BindingBehaviorType = BindingBehaviorType.SingleServer,
                            Uid = nodeInfo.ServerID
                        }
                    };
                }
                else
                {
                    con = new ConnectionEntity()
                    {
                        ServiceUid = server.Value.CollectiveID,
                        ServerPath = server.Key,
                        ServerPort = 5450,
                        Name = server.Key,
                        Binding = new ConnectionBinding
                        {
                            BindingBehaviorType = BindingBehaviorType.Collective,
                            Uid = server.Value.CollectiveID,
                            RoleSettings = new RoleSettingsList()
                        }
                    };
                    foreach (var node in server.Value.PhysicalServersBufferConfiguration)
                    {
                        con.Binding.RoleSettings.Add(new RoleSettings()
                        {
                            Name = node.Value.ServerName,
                            Uid = node.Value.ServerID,
                            Priority = 1
                        });
                    }
                }

                if (con != null)
                {
                    _bufferingWizard.InitialBufferSettingsLoadForAddServerWizard(con);
                }
            }
        }

        /// <summary>
        ///     Displays the previous page.
        /// </summary>
        private void buttonPrevious_Click(object sender, RoutedEventArgs e)
        {
            DisplayPreviousPage();
        }

        /// <summary>
        /// Shared by the Back button, the Windows account change, and the cancelled wait on the PI
        /// security page: store the page being left, step back, and show the new page.
        /// </summary>
        private void DisplayPreviousPage()
        {
            StoreCurrentPageSettings();
            _allBufferingSettings.Global.SetPreviousPage();
            DisplayPageCurrent();
        }

        /// <summary>
        /// Sets the current display panel.
        /// </summary>
        /// <param name="control">The new panel to display.</param>
        private void SetDisplayPanel(UserControl control)
        {
            // Every child is removed before the new panel is added, so gridPanel always holds
            // exactly one page.
            gridPanel.Children.RemoveRange(0, gridPanel.Children.Count);
            gridPanel.Children.Add(control);
        }

        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            // Leaving before the verification page asks for confirmation and, on Yes, raises
            // Cancel. The question names the upgrade wizard or the new installation, depending on
            // NewInstall, and uses a general text for the other wizards. On the verification page
            // Exit is raised with no question.
            if (_bufferingWizard.AllBufferingSettings.Global.CurrentPage != PanelItem.Pages.ConnectionVerification)
            {
                string cancelMessage;
                if (_bufferingWizard.AllBufferingSettings.Global.WizardType == Globals.Wizards.UpgradeBufserv)
                {
                    cancelMessage = _bufferingWizard.AllBufferingSettings.NewInstall == false
                        ? Properties.Resources.Are_you_sure_you_want_to_exit_and_cancel_the_upgrade_wizard_
                        : Properties.Resources.Are_you_sure_you_want_to_exit_and_cancel_the_new_installation_wizard_;
                }
                else
                {
                    cancelMessage = Properties.Resources.Are_you_sure_you_want_to_exit_;
                }

                if (MessageBox.Show(Globals.GetParentWindow(this), cancelMessage,
                    NonLocalizable.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    RaiseEvent(new RoutedEventArgs(CancelEvent));
                }
            }
            else
            {
                RaiseEvent(new RoutedEventArgs(ExitEvent));
            }
        }

        private void hyperlinkViewPIMessageLog_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Each click opens a new non-modal message log window.
            var piMessage = new PIServerMessageWindow();
            piMessage.Show();
        }

        private void hyperlinkViewHelp_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Help is chosen by the current page together with the wizard type.
            Globals.ShowHelp(_bufferingWizard.AllBufferingSettings.Global.CurrentPage, _bufferingWizard.AllBufferingSettings.Global.WizardType);

        }
    }
}
