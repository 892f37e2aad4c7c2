/*
 * Builds a managed view of the buffering configuration from one native table. A single native call
 * returns an overall status and handles to five things: the buffered-server list, the logical
 * servers, the global parameters, and two parallel arrays of error statuses and messages. Each
 * handle is wrapped and converted into a dictionary, a list or a GlobalConfiguration, and every
 * wrapper is disposed before the constructor returns.
 */
namespace OSIsoft.PI.Net.BufferConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BufferHealth;

    public class BufferConfiguration
    {
        private readonly Dictionary<string, PIStatus> _bufferedServerList;
        private readonly Dictionary<string, LogicalServerConfiguration> _logicalServers;
        private readonly List<BufferConfigurationError> _configurationErrors;

        internal BufferConfiguration(IVariantTable variantTable)
        {
            var bufferTableHandle = variantTable.Pointer;
            int status;
            IntPtr serverList;
            IntPtr logicalServers;
            IntPtr parameters;
            IntPtr cfgError;
            IntPtr cfgErrorMsg;

            // All six outputs come from this one call, and everything below only reads from them.
            UnsafeNativeMethods.BufferConfiguration.Get(bufferTableHandle, out status, out serverList, out parameters, out logicalServers, out cfgError, out cfgErrorMsg);
            ServerConfigurationStatus = new PIStatus(status, PIObjectType.Unknown);
            // The conversions sit inside the using block because all five wrappers are disposed as
            // the block ends.
            using (var serverListTable = new VariantTable(serverList))
            using (var logicalServersTable = new VariantTable(logicalServers))
            using (var paramsTable = new VariantTable(parameters))
            using (var configurationErrors = new VariantArray(cfgError))
            using (var configuratoinErrorMessages = new VariantArray(cfgErrorMsg))
            {
                _bufferedServerList = serverListTable.ToDictionary<PIStatus>(value => (PIStatus)value);
                _logicalServers = logicalServersTable.ToDictionary(data => new LogicalServerConfiguration((VariantTable)data));
                // An empty parameter table gives a null GlobalConfiguration, so callers must check
                // for null before using it.
                GlobalConfiguration = paramsTable.Count > 0 ? new GlobalConfiguration(paramsTable) : null;
                // Statuses and messages are paired by position. Zip stops at the shorter sequence,
                // so 3 statuses with 2 messages give 2 errors.
                _configurationErrors = configurationErrors.AsStatuses().Zip(configuratoinErrorMessages.AsStrings(), (error, message) => new BufferConfigurationError(error, message)).ToList();
            }
        }

        public IReadOnlyDictionary<string, PIStatus> BufferedServerList => _bufferedServerList;

        public GlobalConfiguration GlobalConfiguration { get; }

        public IReadOnlyDictionary<string, LogicalServerConfiguration> LogicalServers => _logicalServers;

        public PIStatus ServerConfigurationStatus { get; }

        public IReadOnlyCollection<BufferConfigurationError> ConfigurationErrors => _configurationErrors;
    }
}
