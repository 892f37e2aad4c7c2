/*
 * Gathers what the buffering subsystem reports about its servers from one native table. A single
 * call returns handles to five things: the buffered-server list, the servers that failed to
 * initialize, the default logical and physical parameters, and the logical servers. Each handle is
 * wrapped, converted inside the using block and disposed when the block ends.
 */
namespace OSIsoft.PI.Net.BufferConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BufferHealth;

    public class BufferedServerInformation
    {
        private readonly Dictionary<string, PIStatus> _bufferedServerList;
        private readonly Dictionary<string, FailedServerStatusCollection> _failedToInitializeBufferServers;
        private readonly Dictionary<string, LogicalServerInformation> _logicalServers;

        public LogicalServerConfigurationParameterCollection DefaultLogicalServerConfiguration { get; }

        public PhysicalServerConfigurationParameterCollection DefaultPhysicalServerConfiguration { get; }

        internal BufferedServerInformation(VariantTable variantTable)
        {
            var bufferedServerInfoHandle = variantTable.Pointer;
            IntPtr bufferedServerList;
            IntPtr failedToInitBufferServerList;
            IntPtr defaultLogicalServerConfig;
            IntPtr defaultPhysicalServerConfig;
            IntPtr logicalServers;
            UnsafeNativeMethods.BufferedServerInfo.Get(bufferedServerInfoHandle, out bufferedServerList, out failedToInitBufferServerList, out defaultLogicalServerConfig, out defaultPhysicalServerConfig, out logicalServers);
            using (var serverList = new VariantTable(bufferedServerList))
            using (var failedServers = new VariantTable(failedToInitBufferServerList))
            using (var defaultLogical = new VariantTable(defaultLogicalServerConfig))
            using (var defaultPhysical = new VariantTable(defaultPhysicalServerConfig))
            using (var logical = new VariantTable(logicalServers))
            {
                // An empty table here leaves the field null rather than an empty dictionary, so
                // BufferedServerList then returns null.
                _bufferedServerList = serverList.Count == 0 ? null : serverList.ToDictionary(val => (PIStatus)val);
                // The same rule applies here: when no servers failed,
                // FailedToInitializeBufferServers is null, not empty.
                _failedToInitializeBufferServers = failedServers.Count == 0 ? null : failedServers.ToDictionary(val => new FailedServerStatusCollection((VariantTable)val));
                // Both default collections are always built, even from an empty table.
                DefaultLogicalServerConfiguration = new LogicalServerConfigurationParameterCollection(defaultLogical);
                DefaultPhysicalServerConfiguration = new PhysicalServerConfigurationParameterCollection(defaultPhysical);
                // Unlike the two lists above, there is no empty check here.
                _logicalServers = logical.ToDictionary(val => new LogicalServerInformation((VariantTable)val));
            }
        }

        /// <summary>
        /// This is null when the native list was empty.
        /// </summary>
        public IReadOnlyDictionary<string, PIStatus> BufferedServerList => _bufferedServerList;

        public IReadOnlyDictionary<string, LogicalServerInformation> LogicalServers => _logicalServers;

        public IReadOnlyDictionary<string, FailedServerStatusCollection> FailedToInitializeBufferServers => _failedToInitializeBufferServers;
    }
}
