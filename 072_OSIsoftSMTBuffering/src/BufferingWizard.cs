using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceProcess;
using System.Threading.Tasks;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;
using OSIsoft.PI.Net.BufferConfiguration;
using OSIsoft.SMT.Buffering.Configuration;
using OSIsoft.SMT.Buffering.Properties;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// The model behind the add-server, check-server and upgrade wizards: it finds the servers to
    /// buffer (the known servers table, the buffer subsystem's configuration, piclient.ini and the
    /// local interfaces) and fills <see cref="AllBufferingSettings"/> with them.
    /// </summary>
    public class BufferingWizard
    {
        public BufferingWizard()
        {
            AllBufferingSettings = new AllBufferingSettings();
            Interfaces = new BufferedServices(AllBufferingSettings.Global);
        }

        public AllBufferingSettings AllBufferingSettings { get; private set; }

        /// <summary>
        /// The interfaces and other services on this machine that write to the servers.
        /// </summary>
        public BufferedServices Interfaces { get; private set; }

        /// <summary>
        /// The known servers table: name, path, entry and DNS entry of each server (from the program).
        /// </summary>
        public ConcurrentBag<Tuple<string, string, ConnectionEntity, IPHostEntry>> KstInfo { get; set; }

        /// <summary>
        /// The servers to add, with their DNS entries (from the program's -AddServer switch).
        /// </summary>
        public ConcurrentBag<Tuple<string, IPHostEntry>> AddServerInfo { get; set; }

        /// <summary>
        /// The buffered server list of piclient.ini.
        /// </summary>
        public PIClientINIServers PIClientINIServers { get; set; }

        /// <summary>
        /// Finds the buffer subsystem service and the account it runs as.
        /// </summary>
        public void GetBufferingService()
        {
            var global = AllBufferingSettings.Global;
            var service = ServiceController.GetServices().FirstOrDefault(item => string.Equals(item.ServiceName, NonLocalizable.PIBUFSS, StringComparison.OrdinalIgnoreCase));
            if (service == null)
            {
                Globals.WriteMessage(string.Format(Resources.Unable_to_find_service___0_, NonLocalizable.PIBUFSS), 170, true);
                return;
            }
            global.PIBufSSService = new ServiceToRestart(service, false);
            string account = GetServiceAccount(service.ServiceName);
            if (account != null)
            {
                ServiceAccountInformation.AccountType type;
                if (account.StartsWith(@"NT SERVICE\", StringComparison.OrdinalIgnoreCase))
                    type = ServiceAccountInformation.AccountType.VirtualService;
                else if (string.Equals(account, NonLocalizable.LocalSystem, StringComparison.OrdinalIgnoreCase) || account.EndsWith(@"\LocalSystem", StringComparison.OrdinalIgnoreCase))
                    type = ServiceAccountInformation.AccountType.LocalMachine;
                else
                    type = ServiceAccountInformation.AccountType.WindowsUser;
                global.BufferingAccountInformation.BufferingServiceAccountType = type;
                global.BufferingAccountInformation.AccountName = account;
                global.OriginalBufferingAccountInformation.BufferingServiceAccountType = type;
                global.OriginalBufferingAccountInformation.AccountName = account;
            }
        }

        private static string GetServiceAccount(string serviceName)
        {
            try
            {
                using (var service = new System.Management.ManagementObject(string.Format("Win32_Service.Name='{0}'", serviceName)))
                {
                    return service[NonLocalizable.startname] as string;
                }
            }
            catch (Exception ex)
            {
                Globals.WriteError(ex);
                return null;
            }
        }

        /// <summary>
        /// The upgrade wizard's scan: the buffer service, the interfaces, piclient.ini's buffered
        /// servers and its legacy settings, the drives, then the servers to configure.
        /// </summary>
        public Task ScanConfigurationForUpgrade()
        {
            var global = AllBufferingSettings.Global;
            global.UpgradeScanStatus = BufferingSettingsGlobal.UpgradeScanState.Processing;
            return Task.Factory.StartNew(() =>
            {
                I18N.LanguageRegistry.SetMyCurrentThreadUICulture();
                try
                {
                    global.TempDirectory = Globals.CreateTempDirectoryIfNotExists();
                    GetBufferingService();
                    Interfaces.FullInterfaceScan();
                    PIClientINIServers = BufferingConfiguration.GetPIClientIniServerInformation();
                    global.BufferingConfigurationXml = BufferingConfiguration.ReadLegacySettings();
                    global.UpdateDriveInfo();
                    if (string.IsNullOrEmpty(global.BufferQueuePath))
                        global.BufferQueuePath = global.GetBestBufferLocation();
                    OnUIThread(LoadServers);
                }
                finally
                {
                    global.UpgradeScanStatus = BufferingSettingsGlobal.UpgradeScanState.Finished;
                }
            });
        }

        /// <summary>
        /// The servers to configure: those of piclient.ini's buffered server list and those the
        /// interfaces write to, each with the services that write to it.
        /// </summary>
        public void LoadServers()
        {
            var names = new List<string>();
            if (PIClientINIServers != null && PIClientINIServers.Servers != null)
                names.AddRange(PIClientINIServers.Servers);
            if (AllBufferingSettings.Global.PIClientINIServers != null)
                names.AddRange(AllBufferingSettings.Global.PIClientINIServers);
            names.AddRange(Interfaces.ServiceListToServer.Keys.Where(name => !string.Equals(name, Resources.Unknown, StringComparison.Ordinal)));
            foreach (string name in names.Where(name => !string.IsNullOrWhiteSpace(name)).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                ConnectionEntity connection = null;
                try
                {
                    connection = Globals.PISDKRegDP.GetConnection(name);
                }
                catch (Exception ex)
                {
                    Globals.WriteMessage(string.Format(Resources.Error_retrieving_server_from_the_KST___0_____1_, name, ex.Message), 171, true);
                }
                var server = LoadServer(connection ?? new ConnectionEntity { Name = name, ServerPath = name, ServerPort = Const.RPC_PORT });
                foreach (var member in server.MemberNodes)
                {
                    member.FromBSL = PIClientINIServers != null && PIClientINIServers.Servers != null && PIClientINIServers.Servers.Contains(name, StringComparer.OrdinalIgnoreCase);
                    if (Interfaces.ServiceListToServer.TryGetValue(name, out List<ServiceToRestart> services))
                        member.Services = services;
                }
            }
            if (Interfaces.ServiceListToServer.TryGetValue(Resources.Unknown, out List<ServiceToRestart> unknown) && unknown.Count > 0)
            {
                var bss = new BufferedServerSettings(AllBufferingSettings.Global);
                bss.MemberNodes.Add(new MemberNode(bss) { IsUnknownServices = true, Services = unknown });
                AllBufferingSettings.Servers.Add(bss);
            }
            AllBufferingSettings.UpdateAllConfigurableMemberNodes();
        }

        /// <summary>
        /// The add-server wizard's start: the buffer service and temporary directory, the known
        /// servers for the select page, and the servers the program was asked to add. Item1: all
        /// of those were loaded; Item2: loading one failed, with Item3 the message and Item4 the
        /// error.
        /// </summary>
        public Task<Tuple<bool, bool, string, Exception>> AddServerStartup()
        {
            var global = AllBufferingSettings.Global;
            return Task.Factory.StartNew(() =>
            {
                I18N.LanguageRegistry.SetMyCurrentThreadUICulture();
                global.AddServerStartupStatus = BufferingSettingsGlobal.AddServerStartupState.GetPIBufssService;
                GetBufferingService();
                global.AddServerStartupStatus = BufferingSettingsGlobal.AddServerStartupState.CreateTempDirectory;
                global.TempDirectory = Globals.CreateTempDirectoryIfNotExists();
                global.AddServerStartupStatus = BufferingSettingsGlobal.AddServerStartupState.LoadKnownServersTable;
                IConnectionTable kst = Globals.PISDKRegDP.GetConnectionTable();
                OnUIThread(() =>
                {
                    foreach (var connection in kst.Connections.Values.Where(item => !item.IsAlias && item.LoadError == null))
                    {
                        AllBufferingSettings.SelectPIServerList.Add(new SelectPIServer(connection));
                        AllBufferingSettings.SelectPIACEList.Add(new SelectPIServer(connection));
                    }
                });
                global.AddServerStartupStatus = BufferingSettingsGlobal.AddServerStartupState.CheckExistingConfiguration;
                bool anyAdded = false;
                if (global.AddServers != null)
                {
                    foreach (string name in global.AddServers)
                    {
                        try
                        {
                            var found = ScanKSTFor(kst, name, Const.RPC_PORT, true);
                            OnUIThread(() => InitialBufferSettingsLoadForAddServerWizard(found.Item1));
                            anyAdded = true;
                        }
                        catch (Exception ex)
                        {
                            global.AddServerStartupStatus = BufferingSettingsGlobal.AddServerStartupState.Failed;
                            return Tuple.Create(false, true, string.Format(Resources.Error_retrieving_server_from_the_KST___0_____1_, name, ex.Message), ex);
                        }
                    }
                }
                global.AddServerStartupStatus = BufferingSettingsGlobal.AddServerStartupState.End;
                return Tuple.Create(anyAdded, false, (string)null, (Exception)null);
            });
        }

        /// <summary>
        /// The known servers table's entry for a server name or address, matched by name, path or
        /// address; with <paramref name="addIfMissing"/> a missing server is added to the table.
        /// Item2 tells whether it was added.
        /// </summary>
        public Tuple<ConnectionEntity, bool> ScanKSTFor(IConnectionTable kst, string address, int port, bool addIfMissing)
        {
            if (kst != null)
            {
                foreach (var connection in kst.Connections.Values)
                {
                    if (string.Equals(connection.Name, address, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(connection.ServerPath, address, StringComparison.OrdinalIgnoreCase))
                    {
                        return Tuple.Create(connection.IsAlias ? Globals.PISDKRegDP.GetConnection(connection.ServerPath) : connection, false);
                    }
                }
                if (KstInfo != null)
                {
                    var match = KstInfo.FirstOrDefault(entry => Globals.AnyNameMatch(entry, Tuple.Create(address, (IPHostEntry)null)));
                    if (match != null && match.Item3 != null)
                        return Tuple.Create(match.Item3, false);
                }
            }
            if (!addIfMissing)
                return Tuple.Create((ConnectionEntity)null, false);
            var added = new ConnectionEntity { Name = address, ServerPath = address, ServerPort = port };
            if (!Globals.AddAndConfirmConnection(added, out string message))
                throw new InvalidOperationException(message);
            return Tuple.Create(Globals.PISDKRegDP.GetConnection(address), true);
        }

        /// <summary>
        /// Adds a server (or collective, with its members) to the servers the wizard configures.
        /// </summary>
        public void InitialBufferSettingsLoadForAddServerWizard(ConnectionEntity connection)
        {
            if (connection == null)
                return;
            if (AllBufferingSettings.Servers.Any(server => string.Equals(server.DisplayName, connection.Name, StringComparison.OrdinalIgnoreCase)))
                return;
            LoadServer(connection);
            AllBufferingSettings.UpdateAllConfigurableMemberNodes();
        }

        /// <summary>
        /// The server lists are bound to the wizard's pages, so they change on the window's thread
        /// (or at once when there is no window).
        /// </summary>
        private static void OnUIThread(Action action)
        {
            if (System.Windows.Application.Current == null)
                action();
            else
                Globals.RunOnUIThread(action);
        }

        private BufferedServerSettings LoadServer(ConnectionEntity connection)
        {
            var server = new BufferedServerSettings(AllBufferingSettings.Global)
            {
                ServerName = connection.ServerPath ?? connection.Name,
                Port = connection.ServerPort == 0 ? Const.RPC_PORT : connection.ServerPort,
                ServerID = connection.ServiceUid
            };
            ServiceEntity service = null;
            try
            {
                service = Globals.PISDKRegDP.GetService(connection);
            }
            catch (Exception ex)
            {
                Globals.WriteError(ex);
            }
            if (service != null && service.Type == ServiceEntityType.Collective && service.Roles != null && service.Roles.Count > 0)
            {
                server.IsCollective = true;
                server.CollectiveName = connection.Name;
                foreach (RoleEntity role in service.Roles.Values)
                {
                    server.MemberNodes.Add(new MemberNode(server)
                    {
                        ServerName = role.GetPath(),
                        Port = role.Host == null || role.Host.Port == 0 ? Const.RPC_PORT : role.Host.Port,
                        ServerID = role.Uid,
                        IsPrimary = role.Type == RoleEntityType.Primary
                    });
                }
            }
            else
            {
                server.ServerName = connection.Name;
                server.IsPrimary = true;
                server.MemberNodes.Add(server);
            }
            AllBufferingSettings.Servers.Add(server);
            return server;
        }
    }
}
