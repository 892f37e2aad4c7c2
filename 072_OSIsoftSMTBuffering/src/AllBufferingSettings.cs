using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Microsoft.Win32;
using OSIsoft.SMT.Buffering.Configuration;
using OSIsoft.SMT.Buffering.Properties;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// Everything the wizard configures: the global settings, the servers to buffer and their
    /// authentication, the services to restart. It applies the configuration: the client
    /// configuration (piclient.ini) and the buffer configuration file through the configuration
    /// library, the buffer subsystem service and the dependencies of the buffered services.
    /// </summary>
    public class AllBufferingSettings : INotifyPropertyChanged
    {
        private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services\";
        private static readonly TimeSpan ServiceTimeout = TimeSpan.FromMinutes(2);

        private bool _areAnyServersSelected;
        private bool _areAnyACEServersSelected;
        private string _interfaceAddress;
        private PIBufssServiceResponseStatus _waitForPIBufssServiceResponseStatus;

        public AllBufferingSettings()
        {
            Global = new BufferingSettingsGlobal();
            Servers = new ObservableCollection<BufferedServerSettings>();
            SelectPIServerList = new ObservableCollection<SelectPIServer>();
            SelectPIACEList = new ObservableCollection<SelectPIServer>();
            AllConfigurableMemberNodes = new ObservableCollection<MemberNode>();
            ServicesToRestart = new ObservableCollection<ServiceToRestart>();
            ConfigureServers = new ListCollectionView(Servers) { Filter = item => ((BufferedServerSettings)item).GetIsConfigureable() };
            VerificationServers = new ListCollectionView(Servers) { Filter = item => ((BufferedServerSettings)item).MemberNodes.Any(member => member.WriteConfig && member.IsBufferingEnabled) };
            Servers.CollectionChanged += (sender, e) =>
            {
                foreach (BufferedServerSettings server in e.NewItems ?? new BufferedServerSettings[0])
                {
                    server.PropertyChanged += (item, change) =>
                    {
                        if (change.PropertyName == "Status")
                            OnPropertyChanged("Status");
                    };
                }
                OnPropertyChanged("Status");
            };
        }

        public BufferingSettingsGlobal Global { get; private set; }

        public ObservableCollection<BufferedServerSettings> Servers { get; private set; }

        /// <summary>
        /// The servers whose security the wizard configures.
        /// </summary>
        public ICollectionView ConfigureServers { get; private set; }

        /// <summary>
        /// The servers written to the buffer configuration, whose buffering is verified.
        /// </summary>
        public ICollectionView VerificationServers { get; private set; }

        /// <summary>
        /// The members of all servers that can be configured (upgrade: the detected servers).
        /// </summary>
        public ObservableCollection<MemberNode> AllConfigurableMemberNodes { get; private set; }

        public ObservableCollection<SelectPIServer> SelectPIServerList { get; private set; }

        public ObservableCollection<SelectPIServer> SelectPIACEList { get; private set; }

        /// <summary>
        /// The services to restart once buffering is configured.
        /// </summary>
        public ObservableCollection<ServiceToRestart> ServicesToRestart { get; private set; }

        public PIConnectionTypes PIConnectionType { get; set; }

        public bool NewInstall { get; set; }

        /// <summary>
        /// Whether piclient.ini set post and send rates that the buffer configuration takes over.
        /// </summary>
        public bool IsMaxPostRateSpecified { get; set; }

        /// <summary>
        /// The service of the interface the user picked on the select page.
        /// </summary>
        public ServiceController AddInterfaceService { get; set; }

        public string InterfaceAddress
        {
            get { return _interfaceAddress; }
            set
            {
                _interfaceAddress = value;
                OnPropertyChanged("InterfaceAddress");
            }
        }

        public bool AreAnyServersSelected
        {
            get { return _areAnyServersSelected; }
            set
            {
                _areAnyServersSelected = value;
                OnPropertyChanged("AreAnyServersSelected");
            }
        }

        public bool AreAnyACEServersSelected
        {
            get { return _areAnyACEServersSelected; }
            set
            {
                _areAnyACEServersSelected = value;
                OnPropertyChanged("AreAnyACEServersSelected");
            }
        }

        public PIBufssServiceResponseStatus WaitForPIBufssServiceResponseStatus
        {
            get { return _waitForPIBufssServiceResponseStatus; }
            set
            {
                _waitForPIBufssServiceResponseStatus = value;
                OnPropertyChanged("WaitForPIBufssServiceResponseStatus");
            }
        }

        /// <summary>
        /// The state of the security checks of the configurable servers (Success when there is none).
        /// </summary>
        public MemberNode.ConnectionStatus Status
        {
            get { return MemberNode.Worst(Servers.Where(server => server.GetIsConfigureable()).Select(server => server.Status)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Collects the members of all configurable servers.
        /// </summary>
        public void UpdateAllConfigurableMemberNodes()
        {
            AllConfigurableMemberNodes.Clear();
            foreach (var member in Servers.SelectMany(server => server.MemberNodes))
            {
                AllConfigurableMemberNodes.Add(member);
            }
        }

        /// <summary>
        /// The services-restart page is shown only when services write to the buffered servers.
        /// </summary>
        public void CheckInterfaceRestartPanel()
        {
            bool anyServices = Servers.SelectMany(server => server.MemberNodes).Any(member => member.Services != null && member.Services.Count > 0);
            SetPage(PanelItem.Pages.ServicesRestart, anyServices, PanelItem.Pages.ConnectionVerification);
        }

        /// <summary>
        /// The security pages are shown only when a server needs an authentication entry.
        /// </summary>
        public void CheckPISecurityPanel()
        {
            SetPage(PanelItem.Pages.PISecurity, Servers.Any(server => server.GetIsConfigureable()), PanelItem.Pages.BufferingConfiguration);
        }

        private void SetPage(PanelItem.Pages page, bool shown, PanelItem.Pages before)
        {
            bool contained = Global.ContainsPage(page);
            if (shown && !contained)
            {
                int index = Global.PageIndexOf(before);
                Global.Panels.Insert(index < 0 ? Global.Panels.Count : index, new PanelItem(page, false));
            }
            else if (!shown && contained)
            {
                Global.Panels.RemoveAt(Global.PageIndexOf(page));
            }
        }

        /// <summary>
        /// Sets every server's connection type from the buffering service account: a mapping of
        /// the account needs its SID, else a trust.
        /// </summary>
        public void UpdatePIBufssSecurityConfiguration()
        {
            foreach (var server in Servers)
            {
                if (server.ConnectionType == MemberNode.ConnectionTypes.MEMBER_WITH_NO_AUTH)
                    continue;
                server.ConnectionType = string.IsNullOrEmpty(Global.AccountSid) ? MemberNode.ConnectionTypes.Trust : MemberNode.ConnectionTypes.Mapping;
            }
        }

        /// <summary>
        /// Lists the services to restart: those of the buffered servers' members and the one the
        /// user picked.
        /// </summary>
        public void UpdateAllServicesToRestart()
        {
            ServicesToRestart.Clear();
            foreach (var service in Servers.SelectMany(server => server.MemberNodes).Where(member => member.IsBufferingEnabled && member.Services != null).SelectMany(member => member.Services))
            {
                if (!ServicesToRestart.Any(item => string.Equals(item.Service.ServiceName, service.Service.ServiceName, StringComparison.OrdinalIgnoreCase)))
                    ServicesToRestart.Add(service);
            }
            if (AddInterfaceService != null && !ServicesToRestart.Any(item => string.Equals(item.Service.ServiceName, AddInterfaceService.ServiceName, StringComparison.OrdinalIgnoreCase)))
            {
                ServicesToRestart.Add(new ServiceToRestart(AddInterfaceService, true));
            }
        }

        /// <summary>
        /// Applies the configuration: client configuration, buffer configuration file, the
        /// buffer subsystem service and the services writing through it, then waits for the
        /// subsystem to answer.
        /// </summary>
        public Task UpgradeConfiguration()
        {
            return Task.Factory.StartNew(() =>
            {
                I18N.LanguageRegistry.SetMyCurrentThreadUICulture();
                UpdatePIClientINI();
                UpdateBufferingConfigurationXml();
                Globals.VerifyDirectoryExistsAndSetSecurity(Path.GetDirectoryName(BufferingConfiguration.GetFileName()));
                BufferingConfiguration.Write(Global.BufferingConfigurationXml);
                if (Global.WizardType == Globals.Wizards.UpgradeBufserv)
                {
                    CreateUpgradeFile();
                    CleanPISDKBufferingRegistry();
                    StopBufserv();
                }
                var restart = AddBufferingDependencies() ?? new List<ServiceToRestart>();
                restart.AddRange(UpdatePIBufssServiceConfiguration() ?? new List<ServiceToRestart>());
                StartPIBufss(restart);
                WaitForPIBufssToRespond(wait: true);
            });
        }

        /// <summary>
        /// Turns buffering through the buffer subsystem on in piclient.ini (and API buffering for
        /// interfaces), with the given queue directory for API buffering.
        /// </summary>
        public void UpdatePIClientINI(string queuePath = null)
        {
            int result = BufferingConfiguration.UpdatePIClientIniBufssToEnabled();
            if (result != 0)
                Globals.WriteMessage(string.Format(Resources.There_was_an_error_updating_the_PIClient_ini____0_, result), 160, true);
            if (PIConnectionType == PIConnectionTypes.Interface || PIConnectionType == PIConnectionTypes.PIACE)
            {
                result = BufferingConfiguration.UpdatePIClientIniApiBufferToEnabled();
                if (result != 0)
                    Globals.WriteMessage(string.Format(Resources.There_was_an_error_updating_the_PIClient_ini____0_, result), 161, true);
            }
            if (!string.IsNullOrEmpty(queuePath))
            {
                foreach (string pipc in PipcDirectories())
                {
                    BufferingConfiguration.WritePIClientIniSetting(pipc, Properties.NonLocalizable.APIBUFFER, Properties.NonLocalizable.FILEBUFPATH, queuePath);
                }
            }
        }

        /// <summary>
        /// Lists the servers in the buffered server list of a piclient.ini ([BUFFEREDSERVERLIST]
        /// BUFSERV1, BUFSERV2, ...), keeping those already listed.
        /// </summary>
        public void UpdateBufferedServerList(List<string> machinesToInclude, string piclientIni)
        {
            var servers = new List<string>();
            for (int i = 1; ; i++)
            {
                string value = ReadIni(piclientIni, Properties.NonLocalizable.BUFFEREDSERVERLIST, "BUFSERV" + i);
                if (string.IsNullOrWhiteSpace(value))
                    break;
                servers.Add(value.Trim());
            }
            foreach (string machine in machinesToInclude.Where(machine => !servers.Contains(machine, StringComparer.OrdinalIgnoreCase)))
            {
                servers.Add(machine);
            }
            string directory = Path.GetDirectoryName(Path.GetDirectoryName(piclientIni));
            for (int i = 0; i < servers.Count; i++)
            {
                BufferingConfiguration.WritePIClientIniSetting(directory, Properties.NonLocalizable.BUFFEREDSERVERLIST, "BUFSERV" + (i + 1), servers[i]);
            }
        }

        /// <summary>
        /// Puts the queue path and the global settings into the buffer configuration to write.
        /// </summary>
        public void UpdateBufferingConfigurationXml()
        {
            var configuration = Global.BufferingConfigurationXml ?? (Global.BufferingConfigurationXml = new BufferingConfiguration());
            if (configuration.globalConfig == null)
                configuration.globalConfig = new BufferingConfigurationGlobalConfig();
            if (configuration.globalConfig.defaultPhysicalSrvConfig == null)
                configuration.globalConfig.defaultPhysicalSrvConfig = new physicalSrvConfigType();
            if (!string.IsNullOrEmpty(Global.BufferQueuePath))
                configuration.globalConfig.defaultPhysicalSrvConfig.queuePath = Global.BufferQueuePath;
            else if (string.IsNullOrEmpty(configuration.globalConfig.defaultPhysicalSrvConfig.queuePath))
                configuration.globalConfig.defaultPhysicalSrvConfig.queuePath = QueuePath.DefaultQueuePath;
            configuration.serverConfig = Servers.Where(server => server.MemberNodes.Any(member => member.WriteConfig && member.IsBufferingEnabled))
                .Select(server => new logicalSrvType { name = server.DisplayName })
                .Where(server => !string.IsNullOrEmpty(server.name)).ToArray();
        }

        /// <summary>
        /// Marks the upgrade as done (the upgrade file beside the queue files).
        /// </summary>
        public void CreateUpgradeFile()
        {
            string file = Globals.GetUpgradeFileName();
            Globals.VerifyDirectoryExistsAndSetSecurity(Path.GetDirectoryName(file));
            File.WriteAllText(file, DateTime.Now.ToString("o", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Turns buffering of the SDK clients off in the client library's settings, as the buffer
        /// subsystem buffers them now.
        /// </summary>
        public void CleanPISDKBufferingRegistry()
        {
            try
            {
                BufferingConfiguration.UpdatePISdkBufferState(0);
            }
            catch (Exception ex)
            {
                Globals.WriteError(ex);
            }
        }

        /// <summary>
        /// Makes the services to restart depend on the buffer subsystem service, so they start
        /// after it; returns the services whose dependencies changed.
        /// </summary>
        public List<ServiceToRestart> AddBufferingDependencies()
        {
            var changed = new List<ServiceToRestart>();
            var names = ServicesToRestart.Where(service => service.AddDependency).Select(service => service.Service.ServiceName).ToList();
            if (Global.AdditionalServicesToMakeDependentOnBuffering != null)
                names.AddRange(Global.AdditionalServicesToMakeDependentOnBuffering);
            foreach (string name in names.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServicesKey + name, true))
                    {
                        if (key == null)
                            continue;
                        var dependencies = ((string[])key.GetValue("DependOnService") ?? new string[0]).ToList();
                        if (dependencies.Contains(Properties.NonLocalizable.PIBUFSS, StringComparer.OrdinalIgnoreCase))
                            continue;
                        dependencies.Add(Properties.NonLocalizable.PIBUFSS);
                        key.SetValue("DependOnService", dependencies.ToArray(), RegistryValueKind.MultiString);
                    }
                    changed.Add(ServicesToRestart.FirstOrDefault(service => string.Equals(service.Service.ServiceName, name, StringComparison.OrdinalIgnoreCase))
                        ?? new ServiceToRestart(new ServiceController(name), true));
                }
                catch (Exception ex)
                {
                    Globals.WriteError(ex);
                }
            }
            return changed;
        }

        /// <summary>
        /// Stops and disables the API buffering services (bufserv), which the buffer subsystem replaces.
        /// </summary>
        public void StopBufserv()
        {
            Globals.DisableBufserv();
        }

        /// <summary>
        /// Sets the buffer subsystem service's account and automatic start; returns it as a
        /// service to restart when it changed.
        /// </summary>
        public List<ServiceToRestart> UpdatePIBufssServiceConfiguration()
        {
            var restart = new List<ServiceToRestart>();
            var account = Global.BufferingAccountInformation;
            try
            {
                using (var service = new ManagementObject(string.Format("Win32_Service.Name='{0}'", Properties.NonLocalizable.PIBUFSS)))
                {
                    string startName = null;
                    string password = null;
                    switch (account.BufferingServiceAccountType)
                    {
                        case ServiceAccountInformation.AccountType.VirtualService:
                            startName = Properties.NonLocalizable.VirtualService;
                            break;
                        case ServiceAccountInformation.AccountType.WindowsUser:
                            startName = account.AccountName;
                            password = account.Password == null ? null : new System.Net.NetworkCredential(string.Empty, account.Password).Password;
                            break;
                    }
                    // Win32_Service.Change(DisplayName, PathName, ServiceType, ErrorControl, StartMode,
                    // DesktopInteract, StartName, StartPassword, LoadOrderGroup, ...): null keeps a value.
                    var result = service.InvokeMethod("Change", new object[] { null, null, null, null, "Automatic", null, startName, password, null, null, null });
                    if (Convert.ToInt32(result) != 0)
                    {
                        Globals.WriteMessage(string.Format(Resources.Error_code___0_, result), 162, true);
                    }
                    else if (Global.PIBufSSService != null)
                    {
                        restart.Add(Global.PIBufSSService);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.WriteError(ex);
            }
            return restart;
        }

        /// <summary>
        /// (Re)starts the buffer subsystem service, then restarts the given services.
        /// </summary>
        public void StartPIBufss(List<ServiceToRestart> servicesToRestart)
        {
            Global.ServiceRestartStatus = ServiceToRestart.RestartStatus.Restarting;
            if (Global.PIBufSSService == null)
            {
                Global.PIBufSSService = new ServiceToRestart(new ServiceController(Properties.NonLocalizable.PIBUFSS), false);
            }
            Global.PIBufSSService.Restart(ServiceTimeout);
            bool error = Global.PIBufSSService.Status == ServiceToRestart.RestartStatus.RESTART_ERROR;
            foreach (var service in (servicesToRestart ?? new List<ServiceToRestart>()).Concat(ServicesToRestart).Distinct()
                .Where(service => !ReferenceEquals(service, Global.PIBufSSService) && service.Status != ServiceToRestart.RestartStatus.Finished))
            {
                service.Restart(ServiceTimeout);
                error |= service.Status == ServiceToRestart.RestartStatus.RESTART_ERROR;
            }
            Global.ServiceRestartStatus = error ? ServiceToRestart.RestartStatus.RESTART_ERROR : ServiceToRestart.RestartStatus.Finished;
        }

        /// <summary>
        /// The services-restart page's work: makes the listed services depend on the buffer
        /// subsystem and restarts them.
        /// </summary>
        public void RestartServices()
        {
            Global.ServiceRestartStatus = ServiceToRestart.RestartStatus.Restarting;
            AddBufferingDependencies();
            bool error = false;
            foreach (var service in ServicesToRestart)
            {
                service.Restart(ServiceTimeout);
                error |= service.Status == ServiceToRestart.RestartStatus.RESTART_ERROR;
            }
            Global.ServiceRestartStatus = error ? ServiceToRestart.RestartStatus.RESTART_ERROR : ServiceToRestart.RestartStatus.Finished;
        }

        /// <summary>
        /// Whether the buffer subsystem answers (its version); with <paramref name="wait"/> it is
        /// asked again for up to five minutes.
        /// </summary>
        public bool WaitForPIBufssToRespond(bool wait)
        {
            WaitForPIBufssServiceResponseStatus = PIBufssServiceResponseStatus.Waiting;
            DateTime giveUp = DateTime.Now + TimeSpan.FromMinutes(5);
            do
            {
                try
                {
                    PI.Net.Buffer.GetVersion();
                    WaitForPIBufssServiceResponseStatus = PIBufssServiceResponseStatus.Success;
                    return true;
                }
                catch (Exception ex)
                {
                    if (!wait || DateTime.Now > giveUp)
                    {
                        Globals.WriteMessage(ex.Message, 163, true);
                        break;
                    }
                }
                Thread.Sleep(1000);
            }
            while (true);
            WaitForPIBufssServiceResponseStatus = PIBufssServiceResponseStatus.Fail;
            return false;
        }

        /// <summary>
        /// What the configuration left to the user: servers whose security or buffering failed,
        /// services that could not be restarted. In the interactive wizard they are also shown.
        /// </summary>
        public List<UpgradeOutput> GetWarnings(Window owner = null, bool silent = false)
        {
            var warnings = new List<UpgradeOutput>();
            foreach (var server in Servers)
            {
                foreach (var member in server.MemberNodes.Where(member => member.IsBufferingEnabled && !member.IsUnknownServices))
                {
                    if (member.Status == MemberNode.ConnectionStatus.Failure || member.PIBufssConnectionStatus == MemberNode.ConnectionStatus.Failure)
                    {
                        warnings.Add(new UpgradeOutput(UpgradeOutput.Statuses.Warning,
                            string.Format(Resources.Buffering_to___0___failed____1_, member.ServerName, member.StatusMessage)));
                    }
                }
            }
            foreach (var service in ServicesToRestart.Where(service => service.Status == ServiceToRestart.RestartStatus.RESTART_ERROR))
            {
                warnings.Add(new UpgradeOutput(UpgradeOutput.Statuses.Error, string.Format(Resources.Error_restarting_service___0_, service.Service.ServiceName)));
            }
            if (!silent && owner != null && warnings.Count > 0)
            {
                Globals.RunOnUIThread(() => MessageBox.Show(owner, string.Join(Environment.NewLine, warnings.Select(warning => warning.Message)),
                    Properties.NonLocalizable.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Warning));
            }
            return warnings;
        }

        private static IEnumerable<string> PipcDirectories()
        {
            yield return BufferingConfiguration.Get32BitPipcDirectory();
            if (Environment.Is64BitOperatingSystem)
                yield return BufferingConfiguration.Get64BitPipcDirectory();
        }

        private static string ReadIni(string file, string section, string key)
        {
            var text = new System.Text.StringBuilder(255);
            NativeMethods.GetPrivateProfileString(section, key, string.Empty, text, (uint)text.Capacity, file);
            return text.ToString();
        }

        protected void OnPropertyChanged(string name)
        {
            Globals.RunOnUIThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)));
        }
    }
}
