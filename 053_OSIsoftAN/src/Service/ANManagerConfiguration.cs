/*
 * Opens the executable's configuration file and derives the manager's settings from it: the PI
 * System to run against, the trace level, and WCF service hosts for client, processor and
 * recalculator connections. Construction opens the file, then resolves a global configuration
 * store or takes one passed in, then publishes that store to ANConfigurationFileToAFConnector.
 * Change notifications from the store are forwarded to this object's own ConfigurationChanged
 * subscribers. The store subscription exists only while at least one subscriber is attached.
 */
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AN.WCF;
using NLog;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Application Analytics Manager configuration
    /// </summary>
    internal class ANManagerConfiguration: IANManagerConfiguration
    {
        private Configuration _configuration;
        private IANGlobalConfigurationStore _globalConfiguration;
        private EventHandler _configurationChanged;

        public ANManagerConfiguration()
        {
            _configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Needs _configuration from the line above, because the PISystem app setting is read
            // from it. Throws ConfigurationErrorsException when neither a named nor a default PI
            // System is found.
            _globalConfiguration = GetGlobalConfigurationStore();
            Initialize();
        }

        internal ANManagerConfiguration(IANGlobalConfigurationStore globalConfigurationStore)
        {
            _configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Takes the store from the caller, so no PI System lookup happens. The file is still
            // opened for trace and WCF settings.
            _globalConfiguration = globalConfigurationStore;
            Initialize();
        }

        public event EventHandler ConfigurationChanged
        {
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods.")]
            add
            {
                // Subscribes to the store only for the first handler, so the store holds a single
                // reference to this object however many handlers are added.
                if (_configurationChanged == null)
                {
                    _globalConfiguration.ConfigurationChanged += GlobalConfiguration_ConfigurationChanged;
                }
                _configurationChanged += value;
            }
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
            remove
            {
                _configurationChanged -= value;
                // Once the last handler is gone, detaches from the store so the store's delegate
                // no longer reaches this object.
                if (_configurationChanged == null)
                {
                    _globalConfiguration.ConfigurationChanged -= GlobalConfiguration_ConfigurationChanged;
                }
            }
        }

        public PISystem PISystem
        {
            get { return _globalConfiguration.PISystem; }
        }

        public ServiceHost GetClientToManagerServiceHost(IANClientToManagerWCFContract instanceToHost)
        {
            // Only the client endpoint takes settings from this file's system.serviceModel
            // section; the processor and recalculator hosts are built without it.
            return ANClientToManagerWCFConfigurator.GetServiceHost(instanceToHost,
                ServiceModelSectionGroup.GetSectionGroup(_configuration));
        }

        public ServiceHost GetProcessorToManagerServiceHost(IANProcessorToManagerWCFContract instanceToHost)
        {
            return ANProcessToManagerWCFConfigurator<IANProcessorToManagerWCFContract>.GetServiceHost(instanceToHost);
        }

        public ServiceHost GetRecalculatorToManagerServiceHost(IANRecalculatorToManagerWCFContract instanceToHost)
        {
            return ANProcessToManagerWCFConfigurator<IANRecalculatorToManagerWCFContract>.GetServiceHost(instanceToHost);
        }

        public ANServiceConfigurationManager GetServiceConfigurationManager()
        {
            return new ANServiceConfigurationManager(_globalConfiguration);
        }

        public AFTraceSwitchLevel GetTraceLevel()
        {
            AFTraceSwitchLevel traceLevel = AFTraceSwitchLevel.Off;
            var appSettings = _configuration.AppSettings;

            if (appSettings != null)
            {
                var traceSwitchSetting = appSettings.Settings["TraceSwitch"];
                if (traceSwitchSetting != null && !string.IsNullOrEmpty(traceSwitchSetting.Value))
                {
                    if (Enum.TryParse(traceSwitchSetting.Value, true, out traceLevel))
                    {
                        return traceLevel;
                    }
                }
            }

            // Reached when the setting is missing, empty or unparseable. Unlike
            // ANConfigurationFileSettings.TraceLevel, which yields null in that case, this falls
            // back to Information, Warning and Error combined as flags.
            AFTrace.TraceError("Unable to parse TraceSwitch from PIAnalysisManager.exe.config file.  Returning default value: 'Information, Warning, Error'");
            return AFTraceSwitchLevel.Information | AFTraceSwitchLevel.Warning | AFTraceSwitchLevel.Error;
        }

        private void Initialize()
        {
            // This is shared static state, so when several instances exist, the last one
            // constructed decides which store the connector uses.
            ANConfigurationFileToAFConnector.ConfigurationStore = _globalConfiguration;
        }

        private void OnConfigurationChanged()
        {
            // Broadcast configuration change event
            ANEventHelper.Raise(_configurationChanged, this);
        }

        // Pass the configuration changed event through the ANManagerConfiguration. Allows
        // for firing of the event if the configuration store is a file.
        private void GlobalConfiguration_ConfigurationChanged(object sender, EventArgs e)
        {
            OnConfigurationChanged();
        }

        private IANGlobalConfigurationStore GetGlobalConfigurationStore()
        {
            var piSystems = new PISystems();

            // Get the PISystem specified in the config file
            PISystem piSystem = null;

            var appSettings = _configuration.AppSettings;
            if (appSettings != null)
            {
                var piSystemSetting = appSettings.Settings["PISystem"];
                if (piSystemSetting != null)
                {
                    string serverName = piSystemSetting.Value;
                    if (!string.IsNullOrEmpty(serverName))
                    {
                        // A value of "." (ignoring surrounding spaces) is mapped to the local PI
                        // System's host by GetAFServerName; any other name is used as given.
                        piSystem = piSystems[ANServiceHelper.GetAFServerName(serverName)];
                    }
                }
            }

            // Reached both when no name is configured and when the lookup by name yields nothing.
            if (piSystem == null)
            {
                _Logger.Warn(@"No PISystem defined, setting PISystem to default PI System.");

                piSystem = piSystems.DefaultPISystem;
            }
            if (piSystem == null)
            {
                throw new ConfigurationErrorsException(@"No PISystem defined in configuration file and no default PISystem set");
            }

            _Logger.Info("Running against AF Server {0}", piSystem.ToString());
            return new ANGlobalConfigurationStore(piSystem);
        }

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
    }
}
