/*
 * Reads the health of one logical server from a native table. One call yields four things: the
 * collective name, the logical server's counters table, a table of physical servers and an
 * optional issues table. The logical counters and each physical server are parsed while their
 * wrappers are alive; the issues table is wrapped separately, and only when present.
 */
namespace OSIsoft.PI.Net.BufferHealth
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ServerHealth
    {
        private readonly List<BufferHealthIssue> _issues;
        private readonly Dictionary<string, PhysicalServerHealthCollection> _physicalServersHealth;

        internal unsafe ServerHealth(VariantTable variantTable)
        {
            sbyte* collectiveName;
            IntPtr logicalServerPtr;
            IntPtr serversPtr;
            IntPtr issuesPtr;
            var logicalServersPtr = variantTable.Pointer;
            UnsafeNativeMethods.BufferHealth.GetLogicalServer(logicalServersPtr, out collectiveName, out logicalServerPtr, out serversPtr, out issuesPtr);
            CollectiveID = PIString.FromSBytePointer(collectiveName);
            using (var logical = new VariantTable(logicalServerPtr))
            using (var servers = new VariantTable(serversPtr))
            {
                LogicalServerHealth = new LogicalServerHealthCollection(logical);
                // Each physical server entry becomes a PhysicalServerHealthCollection, which makes
                // its own native calls for the ID, issues and counters.
                _physicalServersHealth = servers.ToDictionary(value => new PhysicalServerHealthCollection((VariantTable)value));
            }

            // A zero issues pointer leaves _issues null, so Issues returns null, not an empty
            // list.
            if (issuesPtr != IntPtr.Zero)
            {
                using (var variant = new VariantTable(issuesPtr))
                {
                    _issues = variant.Select(item => new BufferHealthIssue((VariantTable)item.Value)).ToList();
                }
            }
        }

        public string CollectiveID { get; }

        public LogicalServerHealthCollection LogicalServerHealth { get; }

        public IReadOnlyDictionary<string, PhysicalServerHealthCollection> PhysicalServersHealth => _physicalServersHealth;

        public IReadOnlyCollection<BufferHealthIssue> Issues => _issues;
    }
}
