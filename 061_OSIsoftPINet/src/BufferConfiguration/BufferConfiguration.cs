using System;
using System.Collections.Generic;
using System.Collections;

namespace OSIsoft.PI.Net.BufferConfiguration
{
    /// <summary>
    /// Represents the buffer configuration for the PI servers listed in the PINETB.INI buffer servers entry.
    /// </summary>
    public class BufferConfiguration
    {
        /// <summary>
        /// Both this list and the logical-server map are keyed by server name. The fields are
        /// internal and are filled in by code elsewhere in the assembly.
        /// </summary>
        internal IDictionary<string, PIStatus> _bufferedServerList;
        internal GlobalConfiguration _globalConfiguration;
        internal IDictionary<string, LogicalServerConfiguration> _logicalServers;
        internal PIStatus _serverConfigurationStatus;
        /// <summary>
        /// Errors collected while reading are kept here. The overall status is stored separately in
        /// the configuration-status field.
        /// </summary>
        internal IList<BufferConfigurationError> _configurationErrors;

        internal BufferConfiguration()
        {
        }

        public IDictionary<string, PIStatus> BufferedServerList { get { return _bufferedServerList; } }

        /// <summary>
        /// Contains the global parameters used in PI API Buffering and the default parameters used for Logical and Physical
        /// Servers.
        /// </summary>
        public GlobalConfiguration GlobalConfiguration { get { return _globalConfiguration; } }

        /// <summary>
        /// Returns a dictionary of discrete logical servers present in the PINETB.INI file indexed by the server name/alias.
        /// The LogicalServerConfiguration object can thereafter be queried for all the buffer parameters in PINETB.INI that were manually 
        /// set for the respective PI Server.
        /// </summary>
        public IDictionary<string, LogicalServerConfiguration> LogicalServers { get { return _logicalServers; } }

        /// <summary>
        /// Returns the overall status of buffer configuration. If the PINETB.INI is invalid then errors
        /// will be contained in ConfigurationErrors and ServerConfigurationStatus will provide the highest level
        /// of error severity for the configuration
        /// </summary>
        public PIStatus ServerConfigurationStatus { get { return _serverConfigurationStatus; } }

        /// <summary>
        /// Containes the collection of errors encountered.
        /// </summary>
        public IList<BufferConfigurationError> ConfigurationErrors { get { return _configurationErrors; } }
    }

    /// <summary>
    /// Contains the global parameters used in PI API Buffering and the default parameters used for Logical and Physical Servers.
    /// </summary>
    public class GlobalConfiguration
    {
        internal bool _isApiBufferingEnabled;
        internal bool _isRpcBufferingEnabled;
        internal LogicalServerConfigurationParameterCollection _defaultLogicalServerConfiguration;
        internal PhysicalServerConfigurationParameterCollection _defaultPhysicalServerConfiguration;
        internal GlobalConfigurationParameterCollection _parameters;

        internal GlobalConfiguration()
        {
        }

        /// <summary>
        /// Returns whether the PI API Buffering subsystem is installed on the local machine.
        /// </summary>
        public bool IsApiBufferingEnabled { get { return _isApiBufferingEnabled; } }

        /// <summary>
        /// Whether or not PINETB.INI/PINetDataBufferEnableEventLog = 1, indicating all RPC data
        /// is to be routed through the API Buffering subsystem where present.
        /// </summary>
        public bool IsRpcBufferingEnabled { get { return _isRpcBufferingEnabled; } }

        /// <summary>
        /// Contains all default logical server parameters overriden in the PINETB.INI/DefaultLogicalServer
        /// section. See Logical Server Configuration Parameters for details.
        /// </summary>
        public LogicalServerConfigurationParameterCollection DefaultLogicalServerConfiguration { get { return _defaultLogicalServerConfiguration; } }

        /// <summary>
        /// Contains all default physical server parameters overriden in the PINETB.INI/DefaultPhysicalServer
        /// section. See Physical Server Configuration Parameters for details.
        /// </summary>
        public PhysicalServerConfigurationParameterCollection DefaultPhysicalServerConfiguration { get { return _defaultPhysicalServerConfiguration; } }

        /// <summary>
        /// Contains parameters specified in the PINETB.INI/PIDataBuffer section.
        /// </summary>
        public GlobalConfigurationParameterCollection Parameters { get { return _parameters; } }
    }

    /// <summary>
    /// Contains the buffer configuration of a single logical server and its physical servers.
    /// </summary>
    public class LogicalServerConfiguration
    {
        private string _collectiveID;
        private IDictionary<string, PhysicalServerConfiguration> _physicalServersBufferConfiguration;
        private LogicalServerConfigurationParameterCollection _parameters;
        private PhysicalServerConfigurationParameterCollection _defaultPhysicalServerConfiguration;

        internal LogicalServerConfiguration()
        {
        }

        public string CollectiveID { get { return _collectiveID; } }

        public IDictionary<string, PhysicalServerConfiguration> PhysicalServersBufferConfiguration { get { return _physicalServersBufferConfiguration; } }

        public LogicalServerConfigurationParameterCollection Parameters { get { return _parameters; } }

        public PhysicalServerConfigurationParameterCollection DefaultPhysicalServerConfiguration { get { return _defaultPhysicalServerConfiguration; } }
    }

    /// <summary>
    /// Represents an error found while reading the buffer configuration.
    /// </summary>
    public class BufferConfigurationError : IPIBufferError
    {
        private PIStatus _status;
        private string _message;

        /// <summary>
        /// This is the public way to build an error, so that callers can create their own. The
        /// private constructor exists only for code that needs a parameterless form.
        /// </summary>
        public BufferConfigurationError(PIStatus status, string message)
        {
            _status = status;
            _message = message;
        }

        private BufferConfigurationError()
        {
        }

        public virtual PIStatus Status { get { return _status; } }

        public virtual string Message { get { return _message; } }
    }

    /// <summary>
    /// Describes a buffer configuration parameter, its limits, default value and where it is stored.
    /// </summary>
    public class BufferConfigurationDetail
    {
        internal string _description;
        internal string _unit;
        internal object _minimum;
        internal object _maximum;
        internal object _defaultValue;
        internal BufferConfigurationLocation _location;
        internal BufferConfigurationTarget _target;
        internal string _iniSection;

        internal BufferConfigurationDetail()
        {
        }

        public string Description { get { return _description; } }

        public string Unit { get { return _unit; } }

        public object Minimum { get { return _minimum; } }

        public object Maximum { get { return _maximum; } }

        public object DefaultValue { get { return _defaultValue; } }

        public BufferConfigurationLocation Location { get { return _location; } }

        public BufferConfigurationTarget Target { get { return _target; } }

        public string IniSection { get { return _iniSection; } }
    }

    /// <summary>
    /// Contains the logical server parameters read from the buffer configuration.
    /// </summary>
    public class LogicalServerConfigurationParameterCollection : IEnumerable<PIConfiguration<LogicalServerBufferConfiguration>>, IPIConfigurationCollection<LogicalServerBufferConfiguration>
    {
        /// <summary>
        /// This maps the setting names found in the file to their enum values. The lookup ignores
        /// case and uses the invariant culture, so "buffered" and "BUFFERED" both find IsBuffered.
        /// </summary>
        private static Dictionary<string, LogicalServerBufferConfiguration> StringToCounter;
        private Dictionary<LogicalServerBufferConfiguration, PIConfiguration<LogicalServerBufferConfiguration>> _stats;
        private bool _hasUnknownEntries;
        private List<PIConfiguration<LogicalServerBufferConfiguration>> _unknownEntries;

        static LogicalServerConfigurationParameterCollection()
        {
            // Only one name is known for logical servers. Any other name has to go to the unknown
            // entries.
            StringToCounter = new Dictionary<string, LogicalServerBufferConfiguration>(StringComparer.InvariantCultureIgnoreCase);
            StringToCounter.Add("Buffered", LogicalServerBufferConfiguration.IsBuffered);
        }

        internal LogicalServerConfigurationParameterCollection()
        {
            // The dictionary of known settings starts empty. The unknown-entry list is not created
            // here, so UnknownEntries returns null until something assigns it.
            _stats = new Dictionary<LogicalServerBufferConfiguration, PIConfiguration<LogicalServerBufferConfiguration>>();
        }

        public virtual bool Contains(LogicalServerBufferConfiguration item)
        {
            return _stats.ContainsKey(item);
        }

        public virtual IEnumerator<PIConfiguration<LogicalServerBufferConfiguration>> GetEnumerator()
        {
            // Only known settings are enumerated. Unknown entries are reachable only through
            // UnknownEntries.
            return _stats.Values.GetEnumerator();
        }

        public virtual IEnumerator GetEnumeratorBase()
        {
            return _stats.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumeratorBase();
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a setting that is not present, so Contains
        /// should be checked first.
        /// </summary>
        public virtual PIConfiguration<LogicalServerBufferConfiguration> this[LogicalServerBufferConfiguration index]
        {
            get { return _stats[index]; }
        }

        public virtual int Count { get { return _stats.Count; } }

        public virtual bool HasUnknownEntries { get { return _hasUnknownEntries; } }

        public virtual IEnumerable<PIConfiguration<LogicalServerBufferConfiguration>> UnknownEntries { get { return _unknownEntries; } }

        /// <summary>
        /// Get does the same lookup as the indexer and throws in the same way for a missing
        /// setting.
        /// </summary>
        public virtual PIConfiguration<LogicalServerBufferConfiguration> Get(LogicalServerBufferConfiguration item)
        {
            return _stats[item];
        }
    }

    /// <summary>
    /// Contains the physical server parameters read from the buffer configuration.
    /// </summary>
    public class PhysicalServerConfigurationParameterCollection : IEnumerable<PIConfiguration<PhysicalServerBufferConfiguration>>, IPIConfigurationCollection<PhysicalServerBufferConfiguration>
    {
        private static Dictionary<string, PhysicalServerBufferConfiguration> StringToCounter;
        private Dictionary<PhysicalServerBufferConfiguration, PIConfiguration<PhysicalServerBufferConfiguration>> _stats;
        private bool _hasUnknownEntries;
        private List<PIConfiguration<PhysicalServerBufferConfiguration>> _unknownEntries;

        static PhysicalServerConfigurationParameterCollection()
        {
            // These names must match the entry text in the file. Matching ignores case, so the
            // lower-case "port" also matches "Port".
            StringToCounter = new Dictionary<string, PhysicalServerBufferConfiguration>(StringComparer.InvariantCultureIgnoreCase);
            StringToCounter.Add("Buffered", PhysicalServerBufferConfiguration.IsBuffered);
            StringToCounter.Add("Path", PhysicalServerBufferConfiguration.Path);
            StringToCounter.Add("port", PhysicalServerBufferConfiguration.Port);
            StringToCounter.Add("Authentication options", PhysicalServerBufferConfiguration.AuthenticationOptions);
            StringToCounter.Add("Configured queue path", PhysicalServerBufferConfiguration.ConfiguredQueuePath);
            StringToCounter.Add("Queue size", PhysicalServerBufferConfiguration.QueueSize);
            StringToCounter.Add("Connection timeout", PhysicalServerBufferConfiguration.ConnectionTimeout);
            StringToCounter.Add("Reg timeout", PhysicalServerBufferConfiguration.RegistrationTimeout);
            StringToCounter.Add("Post timeout", PhysicalServerBufferConfiguration.PostTimeout);
            StringToCounter.Add("Send rate", PhysicalServerBufferConfiguration.SendRate);
            StringToCounter.Add("Retry rate", PhysicalServerBufferConfiguration.RetryRate);
            StringToCounter.Add("Auto tune", PhysicalServerBufferConfiguration.AutoTune);
            // The comma is part of the entry name, so the whole phrase is a single key.
            StringToCounter.Add("Optimization trigger, events pending", PhysicalServerBufferConfiguration.OptimizationTriggerEventsPending);
            StringToCounter.Add("Optimization trigger, queue not empty time", PhysicalServerBufferConfiguration.OptimizationTriggerQueueNotEmptyTime);
            StringToCounter.Add("Transfer object tolerance", PhysicalServerBufferConfiguration.TransferObjectTolerance);
            StringToCounter.Add("Post rate smooth time", PhysicalServerBufferConfiguration.PostRateSmoothTime);
            StringToCounter.Add("Max post rate", PhysicalServerBufferConfiguration.MaxPostRate);
        }

        internal PhysicalServerConfigurationParameterCollection()
        {
            // As with the logical-server collection, only the dictionary of known settings is
            // created here, and the unknown-entry list stays null until it is assigned.
            _stats = new Dictionary<PhysicalServerBufferConfiguration, PIConfiguration<PhysicalServerBufferConfiguration>>();
        }

        public virtual bool Contains(PhysicalServerBufferConfiguration item)
        {
            return _stats.ContainsKey(item);
        }

        public virtual IEnumerator<PIConfiguration<PhysicalServerBufferConfiguration>> GetEnumerator()
        {
            return _stats.Values.GetEnumerator();
        }

        public virtual IEnumerator GetEnumeratorBase()
        {
            return _stats.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumeratorBase();
        }

        /// <summary>
        /// This throws KeyNotFoundException when the setting was not present in the configuration.
        /// </summary>
        public virtual PIConfiguration<PhysicalServerBufferConfiguration> this[PhysicalServerBufferConfiguration index]
        {
            get { return _stats[index]; }
        }

        public virtual int Count { get { return _stats.Count; } }

        public virtual bool HasUnknownEntries { get { return _hasUnknownEntries; } }

        public virtual IEnumerable<PIConfiguration<PhysicalServerBufferConfiguration>> UnknownEntries { get { return _unknownEntries; } }

        public virtual PIConfiguration<PhysicalServerBufferConfiguration> Get(PhysicalServerBufferConfiguration item)
        {
            return _stats[item];
        }
    }
}
