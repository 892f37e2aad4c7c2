using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AN.WCF;
using NLog;
using OSIsoft.AF;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Configuration data model
    /// </summary>
    public sealed class ANServiceConfigurationManager
    {
        public ANServiceConfigurationManager(PISystem piSystem)
            : this(new ANGlobalConfigurationStore(piSystem))
        {
        }

        /// <summary>
        /// Defaults are set before loading. If the store has no entry or its content fails to
        /// deserialize, the object keeps these defaults and an empty host list.
        /// </summary>
        internal ANServiceConfigurationManager(IANGlobalConfigurationStore configurationStore)
        {
            if (configurationStore == null)
            {
                throw new ArgumentNullException("configurationStore");
            }

            _configurationStore = configurationStore;
            // The collection is given this manager so hosts it creates refer back to the same
            // configuration.
            _registeredHosts = new ANRegisteredHostCollection(this, new List<ANRegisteredHostConfiguration>());
            
            _calculationEngineParameters = ANCalculationEngineParameters.Default;
            _recalculationEngineParameters = ANRecalculationEngineParameters.Default;
            _commonParameters = ANConfigurationCommonParameters.Default;

            LoadConfigurationFromStore();
        }

        /// <summary>
        /// ID of the PI System this configuration is associated with
        /// </summary>
        public Guid PISystemID 
        {
            get 
            {
                return _configurationStore.PISystemID;
            } 
        }

        /// <summary>
        /// Collection of registered hosts. Order of the registered hosts has significance here as 
        /// calculation/recalculation processors will poll the registered hosts in the order given.
        /// </summary>
        public ANRegisteredHostCollection RegisteredHosts
        {
            get { return _registeredHosts; }
        }

        /// <summary>
        /// Current version of the service configuration data contract
        /// </summary>
        public int Version
        {
            get 
            { 
                return _version; 
            }
        }

        /// <summary>
        /// Flag indicating whether telemetry is allowed
        /// </summary>
        public bool IsTelemetryAllowed
        {
            // Null, meaning never set or absent from stored data, reads as false. Because GetData
            // uses this getter, Save always writes an explicit value.
            get { return _isTelemetryAllowed.HasValue && _isTelemetryAllowed.Value; }
            set { _isTelemetryAllowed = value; }
        }

        /// <summary>
        /// Calculation engine parameters
        /// </summary>
        internal ANCalculationEngineParameters CalculationEngineParameters
        {
            get { return _calculationEngineParameters; }
            set { _calculationEngineParameters = value;  }
        }

        /// <summary>
        /// Recalculation engine parameters
        /// </summary>
        internal ANRecalculationEngineParameters RecalculationEngineParameters
        {
            get { return _recalculationEngineParameters; }
            set { _recalculationEngineParameters = value; }
        }

        /// <summary>
        /// Common configuration parameters
        /// </summary>
        internal ANConfigurationCommonParameters CommonParameters
        {
            get { return _commonParameters; }
            set { _commonParameters = value; }
        }

        // This parameter is different from the others, in that it is a reference instead of a deep
        // copy of the configuration data. This allows other parts of the code (specifically the
        // ANManagerConfiguration be able to access the configuration store when
        // the configuration is modified with the setter properties above.
        internal IANGlobalConfigurationStore GlobalConfigurationStore 
        { 
            get { return _configurationStore; }  
        }

        /// <summary>
        /// Commit changes to database
        /// </summary>
        public void Save()
        {
            // This shouldn't happen ever, but as a protection...
            if (Version > ANServiceConfigurationDataContract.ConfigurationDataContractVersion)
            {
                throw new InvalidOperationException(@"The configuration cannot be overwritten with an older data contract version");
            }
            
            // This shouldn't happen ever, but as a protection...
            if (Version < ANServiceConfigurationDataContract.ConfigurationDataContractVersion)
            {
                throw new InvalidOperationException(@"The configuration cannot be overwritten with a new data contract version");
            }
            
            var data = GetData();
            string configString;
            // On a serialization failure the store is left untouched and the error is only logged;
            // callers get no exception.
            var res = ANDataIO.GetSerializer<ANServiceConfigurationDataContract>(ANDataIO.SerializerTypes.DataContract).SerializeToString(data, out configString);
            if (res.IsGood)
            {
                _configurationStore.SetValue(Name, configString);
            }
            else
            {
                _Logger.Error(@"Failed to save service configuration: {0}", res.ErrorMessage);
            }
        }

        /// <summary>
        /// Load configuration from store, will overwrite any changes made to configuration since
        /// the last save operation was performed
        /// </summary>
        public void ReloadFromConfigurationStore()
        {
            LoadConfigurationFromStore();
        }

        /// <summary>
        /// Get configuration from Configuration Store and initialize this object
        /// </summary>
        /// <remarks>
        /// Private items that can be configured from the config UI are not checked
        /// for changes and are stored in memory; therefore the only healty operation is
        /// Load on this class and Save once construction is complete. Also keep in mind that
        /// some configuration values are dependent on each other, such as the value of upper/lower
        /// limits is only valid under specific shift queue types.
        /// </remarks>
        private void LoadConfigurationFromStore()
        {
            ANServiceConfigurationDataContract data = null;

            string serializedString;
            // A missing key and unreadable content both end in LoadConfiguration(null).
            if (_configurationStore.TryGetValue(Name, out serializedString))
            {
                ANDataIO.Result<ANServiceConfigurationDataContract> res
                    = ANDataIO.GetSerializer<ANServiceConfigurationDataContract>(ANDataIO.SerializerTypes.DataContract).
                                DeserializeFromString(serializedString);
                if (res.IsGood)
                {
                    data = res.Deserialized;
                }
                else
                {
                    _Logger.Error("Unable to deserialize configuration ({0})", res.ErrorMessage);
                }
            }

            LoadConfiguration(data);
        }

        /// <summary>
        /// Load configuration from a data contracts; this should be the only place that configuration state
        /// gets loaded from so that it's easy to keep track of what is expected to be configurable.
        /// </summary>
        /// <remarks>
        /// Configuration values that are modified by the config UI do not get checked for modification
        /// and are stored in memory in this class (e.g. _registeredHosts)
        /// </remarks>
        /// <param name="data">Data contract object</param>
        private void LoadConfiguration(ANServiceConfigurationDataContract data)
        {
            // Hosts are cleared even when data is null. A failed reload therefore leaves no hosts,
            // while version and parameters keep their previous values.
            _registeredHosts.Clear();

            if (data != null)
            {
                _version = data.Version;
                _calculationEngineParameters = data.CalculationEngineParameters;
                _recalculationEngineParameters = data.RecalculationEngineParameters;
                _isTelemetryAllowed = data.IsTelemetryAllowed;
                _commonParameters = data.CommonParameters;
                
                // Stored order is preserved, and that order is the order processors poll the
                // hosts.
                foreach (var registeredHost in data.RegisteredHosts)
                {
                    var host = new ANRegisteredHostConfiguration(this, registeredHost);
                    _registeredHosts.Add(host);
                }

            }

        }

        /// <summary>
        /// Create a ANServiceConfigurationDataContract that is filled with the current
        /// configuration values
        /// </summary>
        /// <returns>ANServiceConfigurationDataContract</returns>
        private ANServiceConfigurationDataContract GetData()
        {
            var data = new ANServiceConfigurationDataContract();
            data.Version = Version;
            data.CalculationEngineParameters = _calculationEngineParameters;
            data.RecalculationEngineParameters = _recalculationEngineParameters;
            data.IsTelemetryAllowed = IsTelemetryAllowed;
            data.CommonParameters = _commonParameters;
            
            foreach (var registeredHost in RegisteredHosts)
            {
                var hostDataContract = registeredHost.Serialize();
                data.RegisteredHosts.Add(hostDataContract);
            }
            return data;
        }

        /// <summary>
        /// Version of the configuration data contract
        /// </summary>
        private int _version = ANServiceConfigurationDataContract.ConfigurationDataContractVersion;

        /// <summary>
        /// Service Configuration name
        /// </summary>
        private const string Name = @"ServiceConfiguration";

        private readonly IANGlobalConfigurationStore _configurationStore;
       
        private readonly ANRegisteredHostCollection _registeredHosts;

        private ANCalculationEngineParameters _calculationEngineParameters;

        private ANRecalculationEngineParameters _recalculationEngineParameters;

        private bool? _isTelemetryAllowed;

        private ANConfigurationCommonParameters _commonParameters;

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
    }
}
