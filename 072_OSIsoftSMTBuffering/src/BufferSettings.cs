/*
 * Loads the buffering configuration into a settings tree for the settings window and writes edited
 * values back. Load reads the configuration file, or the legacy settings when there is no file. It
 * creates any missing configuration sections, then builds one global node holding numeric settings
 * plus one member node per logical server. Save copies each edited value into the same
 * configuration object, writes it, and asks the buffer subsystem to reload. When the default queue
 * path differs afterwards, Save moves queue files. Save depends on Load having run, since it edits
 * the object graph that Load created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using OSIsoft.PI.Net.BufferConfiguration;
using OSIsoft.SMT.Buffering.BufferingManagerSettings;
using OSIsoft.SMT.Buffering.Configuration;
using OSIsoft.SMT.Buffering.Properties;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// The model of the buffering settings window: the global node with the buffer subsystem's
    /// settings and the default server settings, and one node per buffered server. The settings
    /// are read from and written to the buffer configuration file (pibufcfg.xml) through the
    /// configuration library; the buffer subsystem then reloads it.
    /// </summary>
    public class BufferSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// A setting that is on, off, or left to the default.
        /// </summary>
        public enum OnOff
        {
            Default,
            On,
            Off
        }

        /// <summary>
        /// How the buffer subsystem authenticates to a server.
        /// </summary>
        public enum AuthenticationOptions
        {
            Default,
            WindowsAuthentication,
            PITrust,
            Any
        }

        /// <summary>
        /// A buffered server whose queue directory changes, and the queue files to move.
        /// </summary>
        public class BufferServerQueuePathInfo
        {
            public string LogicalServerName { get; set; }

            public string PhysicalServerName { get; set; }

            public string QueueGUID { get; set; }

            public string ExistingQueuePath { get; set; }

            public string NewQueuePath { get; set; }

            public List<string> Files { get; set; }
        }

        /// <summary>
        /// Raises SelectedItem change notifications; Load sets it to the global node or to a
        /// matching server.
        /// </summary>
        private IBufferSettingsBasic _selectedItem;
        /// <summary>
        /// Buffering starts enabled until something sets it off.
        /// </summary>
        private bool _isBufferingEnabled = true;
        /// <summary>
        /// Null until Load runs; Save returns early while it is null, so saving before loading
        /// writes nothing.
        /// </summary>
        private BufferingConfiguration _configuration;
        /// <summary>
        /// The root node whose two setting lists Save reads back, so it must come from the same
        /// Load as _configuration.
        /// </summary>
        private GlobalSettingsView _global;

        public BufferSettings()
        {
            // Number reads this flag when each setting is created, so it must be set before Load
            // to make the settings read-only.
            CanWriteXML = true;
            Nodes = new List<IBufferSettingsBasic>();
        }

        /// <summary>
        /// The settings window; dialogs of the settings open over it.
        /// </summary>
        public Window Owner { get; set; }

        /// <summary>
        /// The node to select when the window opens (a server's or collective's name).
        /// </summary>
        public string DefaultSelectedItem { get; set; }

        public bool IsDefaultSelectedItemCollective { get; set; }

        /// <summary>
        /// False when the configuration file cannot be written; the settings are then read-only.
        /// </summary>
        public bool CanWriteXML { get; set; }

        public bool IsBufferingEnabled
        {
            get { return _isBufferingEnabled; }
            set
            {
                // Notifies only on an actual change, so setting the current value again raises
                // nothing.
                if (_isBufferingEnabled != value)
                {
                    _isBufferingEnabled = value;
                    OnPropertyChanged("IsBufferingEnabled");
                }
            }
        }

        public IBufferSettingsBasic SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Unlike IsBufferingEnabled, this notifies even when the same node is assigned
                // again.
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// The tree of the window: the global node, whose members are the servers.
        /// </summary>
        public List<IBufferSettingsBasic> Nodes { get; private set; }

        public ICommand SaveCommand
        {
            // Each read builds a new command, and its second delegate reports CanWriteXML at the
            // moment it is asked, so saving is offered only while the file is writable.
            get { return new DelegateCommand(x => Save(), y => CanWriteXML); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads the configuration and builds the tree.
        /// </summary>
        public void Load()
        {
            // If either read returns null, the check below falls back to an empty configuration.
            _configuration = BufferingConfiguration.IfConfigurationFileExists() ? BufferingConfiguration.Read() : BufferingConfiguration.ReadLegacySettings();
            if (_configuration == null)
                _configuration = new BufferingConfiguration();
            // Missing sections are created and attached to the configuration, so Save can later
            // dereference globalConfig, pibufssConfig and defaultPhysicalSrvConfig without null
            // checks.
            if (_configuration.globalConfig == null)
                _configuration.globalConfig = new BufferingConfigurationGlobalConfig();
            var pibufss = _configuration.globalConfig.pibufssConfig ?? (_configuration.globalConfig.pibufssConfig = new pibufssConfigType());
            var physical = _configuration.globalConfig.defaultPhysicalSrvConfig ?? (_configuration.globalConfig.defaultPhysicalSrvConfig = new physicalSrvConfigType());

            // Members starts empty and is filled by the server loop below.
            _global = new GlobalSettingsView(this) { Members = new List<IBufferSettingsBasic>() };
            // Save matches these entries by their ServerSettingType, so a setting added here needs
            // a matching case in Save's switch, or its edits are dropped.
            _global.DisplaySettings.Add(Number(ServerSettingType.GlobalPauseRate, Resources.Pause_rate, pibufss.pauseRateMS, Resources.Milliseconds));
            _global.DisplaySettings.Add(Number(ServerSettingType.GlobalFlushCycle, Resources.Flush_cycle, pibufss.flushCycle, Resources.Milliseconds));
            _global.DisplaySettings.Add(Number(ServerSettingType.GlobalRegCheckInterval, Resources.Registration_check_interval, pibufss.bufRegCheckInterval, Resources.Seconds));
            _global.DefaultServerDisplaySettings.Add(Number(ServerSettingType.ServerRetryRate, Resources.Retry_rate, physical.retryRate, Resources.Seconds));
            _global.DefaultServerDisplaySettings.Add(Number(ServerSettingType.ServerSendRate, Resources.Send_rate, physical.sendRate, Resources.Milliseconds));
            _global.DefaultServerDisplaySettings.Add(Number(ServerSettingType.ServerPostTimeout, Resources.Post_timeout, physical.postTimeout, Resources.Milliseconds));
            _global.DefaultServerDisplaySettings.Add(Number(ServerSettingType.ServerRegistrationTimeout, Resources.Registration_timeout, physical.regTimeout, Resources.Seconds));
            _global.DefaultServerDisplaySettings.Add(Number(ServerSettingType.ServerConnectionTimeout, Resources.Connection_timeout, physical.conTimeout, Resources.Seconds));
            _global.DefaultServerDisplaySettings.Add(Number(ServerSettingType.ServerQueueSize, Resources.Queue_size, physical.queueSize, Resources.MB));
            // Clearing first keeps a repeated Load from adding a second global node.
            Nodes.Clear();
            Nodes.Add(_global);
            // The global node is the fallback selection; a server whose name matches
            // DefaultSelectedItem replaces it below.
            SelectedItem = _global;

            // A configuration with no serverConfig array yields no member nodes.
            foreach (var logical in _configuration.serverConfig ?? new logicalSrvType[0])
            {
                // The logical server name serves as both display name and ID; the server's own
                // settings are not loaded into this node.
                var server = new ServerSettingsView(this)
                {
                    Name = logical.name,
                    ID = logical.name,
                    NodeType = SettingsNodeType.Member,
                    Members = new List<IBufferSettingsBasic>()
                };
                _global.Members.Add(server);
                // The match ignores case, so "srv1" selects "SRV1"; if several names match, the
                // last one stays selected.
                if (string.Equals(server.Name, DefaultSelectedItem, StringComparison.OrdinalIgnoreCase))
                    SelectedItem = server;
            }
        }

        /// <summary>
        /// Writes the changed settings to the configuration file, has the buffer subsystem reload
        /// it and, when the queue directory changed, moves the servers' queue files.
        /// </summary>
        public void Save()
        {
            if (_configuration == null || !CanWriteXML)
                return;
            // These sections exist because Load created any that were missing.
            var pibufss = _configuration.globalConfig.pibufssConfig;
            var physical = _configuration.globalConfig.defaultPhysicalSrvConfig;
            string oldQueuePath = physical.queuePath;
            // Global settings are visited first, then the default server settings; a type without
            // a case in the switch is skipped.
            foreach (ServerSetting setting in _global.DisplaySettings.Concat(_global.DefaultServerDisplaySettings))
            {
                // An empty or whitespace-only entry is stored as null rather than blank text; for
                // example, "  " becomes null and "500" stays "500".
                string value = setting.Value == null || string.IsNullOrWhiteSpace(setting.Value.ToString()) ? null : setting.Value.ToString();
                switch (setting.Type)
                {
                    case ServerSettingType.GlobalPauseRate: pibufss.pauseRateMS = value; break;
                    case ServerSettingType.GlobalFlushCycle: pibufss.flushCycle = value; break;
                    case ServerSettingType.GlobalRegCheckInterval: pibufss.bufRegCheckInterval = value; break;
                    case ServerSettingType.ServerRetryRate: physical.retryRate = value; break;
                    case ServerSettingType.ServerSendRate: physical.sendRate = value; break;
                    case ServerSettingType.ServerPostTimeout: physical.postTimeout = value; break;
                    case ServerSettingType.ServerRegistrationTimeout: physical.regTimeout = value; break;
                    case ServerSettingType.ServerConnectionTimeout: physical.conTimeout = value; break;
                    case ServerSettingType.ServerQueueSize: physical.queueSize = value; break;
                }
            }
            // The load time is read before Write, so it refers to the configuration the subsystem
            // had before this save; if the read fails it stays null and is passed on as null.
            DateTime? loadTime = null;
            try
            {
                loadTime = PI.Net.Buffer.GetLastConfigurationLoadTime();
            }
            catch (Exception ex)
            {
                Globals.WriteError(ex);
            }
            // Write sits outside the try blocks, so a failure here leaves Save and skips both the
            // reload and any file move.
            BufferingConfiguration.Write(_configuration);
            try
            {
                // A failed reload is only logged; the file has already been written.
                PI.Net.Buffer.ReloadConfiguration();
            }
            catch (Exception ex)
            {
                Globals.WriteError(ex);
            }
            if (!string.Equals(oldQueuePath, physical.queuePath, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(physical.queuePath))
            {
                // FromCurrentSynchronizationContext throws when the calling thread has no
                // synchronization context, so a save that moves files must run on the window's
                // thread.
                var moves = QueueFilesToMove(physical.queuePath);
                if (moves.Count > 0)
                    new MoveQueueFilesModelView(Owner, TaskScheduler.FromCurrentSynchronizationContext(), moves, loadTime).MoveQueueFiles();
            }
        }

        /// <summary>
        /// The buffered servers whose queue files lie elsewhere than the new queue directory.
        /// </summary>
        private static List<BufferServerQueuePathInfo> QueueFilesToMove(string newQueuePath)
        {
            // Stays empty when the server list cannot be read, so Save then moves nothing.
            var moves = new List<BufferServerQueuePathInfo>();
            BufferedServerInformation servers;
            try
            {
                servers = PI.Net.Buffer.GetBufferedServers(true);
            }
            catch (Exception ex)
            {
                Globals.WriteError(ex);
                return moves;
            }
            foreach (var logical in servers.LogicalServers)
            {
                // A logical server without physical server information contributes nothing.
                foreach (var physical in logical.Value.PhysicalServersBufferConfiguration ?? new Dictionary<string, PhysicalServerInformation>())
                {
                    // Servers without a queue GUID are skipped, as are those already at the new
                    // path; the comparison ignores case, so "C:\Queue" and "c:\queue" count as the
                    // same path.
                    if (physical.Value.Guid == null || string.Equals(physical.Value.QueuePath, newQueuePath, StringComparison.OrdinalIgnoreCase))
                        continue;
                    moves.Add(new BufferServerQueuePathInfo
                    {
                        LogicalServerName = logical.Key,
                        PhysicalServerName = physical.Key,
                        QueueGUID = physical.Value.Guid.Value.ToString(),
                        ExistingQueuePath = physical.Value.QueuePath,
                        NewQueuePath = newQueuePath
                    });
                }
            }
            return moves;
        }

        /// <summary>
        /// Builds an editable number setting limited to 0 through uint.MaxValue; a null
        /// configuration value is shown as an empty field, and its editability is fixed by
        /// CanWriteXML at creation.
        /// </summary>
        private ServerSetting Number(ServerSettingType type, string name, string value, string units)
        {
            return new ServerSetting(Owner, this, null, CanWriteXML, type, ServerSettingUnitType.None, name, value ?? string.Empty, null, 0u, uint.MaxValue,
                name, units, ServerSettingDisplayTemplate.Number, true, true, false);
        }

        protected void OnPropertyChanged(string name)
        {
            // The null-conditional call does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
