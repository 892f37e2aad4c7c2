/*
 * Builds a snapshot of buffer health from four native variant tables: global counters, per-server
 * health, issues, and servers whose buffers failed to initialize. The constructor converts each
 * table once into managed objects, and the public properties expose those objects read-only.
 */
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PI.Net.BufferHealth
{
    public class BufferHealth
    {
        private readonly Dictionary<string, FailedServerStatusCollection> _failedToInitializeBufferServers;
        private readonly List<BufferHealthIssue> _issues;

        private readonly Dictionary<string, ServerHealth> _serverHealthCollection;

        internal BufferHealth(VariantTable globalCounters, VariantTable bufferedServers, VariantTable issues,
            VariantTable failedToInitializeBufferServers)
        {
            // All four inputs follow the same rule: an empty table yields null rather than an
            // empty collection, so callers must null-check every property.
            GlobalHealth = globalCounters.Count == 0 ? null : new LogicalServerHealthCollection(globalCounters);

            _serverHealthCollection = bufferedServers.Count == 0
                ? null
                : bufferedServers.ToDictionary(value => new ServerHealth((VariantTable) value));

            // Only each entry's Value is used, so the issue keys are dropped, and the list keeps
            // the order in which the issues were enumerated.
            _issues = issues.Count == 0
                ? null
                : new List<BufferHealthIssue>(issues.Select(x => new BufferHealthIssue((VariantTable) x.Value)));

            _failedToInitializeBufferServers = failedToInitializeBufferServers.Count == 0
                ? null
                : failedToInitializeBufferServers.ToDictionary(
                    value => new FailedServerStatusCollection((VariantTable) value));
        }

        public LogicalServerHealthCollection GlobalHealth { get; }

        public IReadOnlyDictionary<string, ServerHealth> ServerHealthCollection => _serverHealthCollection;

        public IReadOnlyDictionary<string, FailedServerStatusCollection> FailedToInitializeBufferServers =>
            _failedToInitializeBufferServers;

        public IReadOnlyCollection<BufferHealthIssue> Issues => _issues;
    }
}
