/*
 * Fetches backup history from a server over a ClientChannel and turns the returned VariantTable
 * into typed objects. Get and GetLast each send a history-mode backup command and hand the reply
 * to the private constructor, which routes each known top-level section to Summary, File,
 * PISubsystem, NonVssStatistic, VssExternalComponent or VssStatistic. GetSummary reads only the
 * "Backup History" section into a list of Summary objects. Each of the three fetch methods checks
 * the channel and the server version first, and disposes the reply table once parsing ends or
 * fails.
 */
namespace OSIsoft.PI.Net.BackupReport {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceOperations;

    public class Report : IEquatable<Report> {
        /// <summary>
        /// A section whose key is not matched leaves its property null rather than empty, so
        /// callers and Equals must allow for a missing Summary or list. Each matched section's
        /// value must be a VariantTable. Each list is sized from the section's Count and keeps the
        /// order in which the table enumerates its entries.
        /// </summary>
        private Report(int? index, IVariantTable report) {
            foreach (KeyValuePair<string, object> kvPair in report) {
                switch (kvPair.Key) {
                    case "Backup Summary":
                        Summary = new Summary(index, (VariantTable)kvPair.Value); break;
                    case "Verbose File Backup Report":
                        var files = (VariantTable)kvPair.Value;
                        Files = new List< File>(files.Count);
                        foreach (KeyValuePair<string, object> file in files)
                            Files.Add(new File(file));
                        break;
                    case "Subsystems Registered for Backup":
                        var subsystems = (VariantTable)kvPair.Value;
                        SubsystemsRegistered = new List<PISubsystem>(subsystems.Count);
                        foreach (KeyValuePair<string, object> subsystem in subsystems)
                            SubsystemsRegistered.Add(new PISubsystem(subsystem));
                        break;
                    case "Non-VSS Backup Statistics":
                        var non_vssStats = (VariantTable)kvPair.Value;
                        NonVssStatistics = new List<NonVssStatistic>(non_vssStats.Count);
                        foreach (KeyValuePair<string, object> non_vssStatistic in non_vssStats)
                            NonVssStatistics.Add(new NonVssStatistic(non_vssStatistic));
                        break;
                    case "VSS External Component Statistics":
                        var vssComponents = (VariantTable)kvPair.Value;
                        VssExternalComponents = new List<VssExternalComponent>(vssComponents.Count);
                        foreach (KeyValuePair<string, object> vssComponent in vssComponents)
                            VssExternalComponents.Add(new VssExternalComponent(vssComponent));
                        break;
                    case "VSS Backup Statistics":
                        var vssStats = (VariantTable)kvPair.Value;
                        VssStatistics = new List<VssStatistic>(vssStats.Count);
                        foreach (KeyValuePair<string, object> vssStatistic in vssStats)
                            VssStatistics.Add(new VssStatistic(vssStatistic));
                        break;
                }
            }
        }

        public Summary Summary { get; }
        public IList< File> Files { get; }
        public IList<VssStatistic> VssStatistics { get; }
        public IList<VssExternalComponent> VssExternalComponents { get; }
        public IList<NonVssStatistic> NonVssStatistics { get; }
        public IList<PISubsystem> SubsystemsRegistered { get; }

        /// <summary>
        /// Two null lists count as equal, and a null and a non-null list do not. Non-null lists
        /// must hold equal elements in the same order, so the same entries in another order make
        /// two reports unequal.
        /// </summary>
        public bool Equals(Report other) {
            return other == null ? false :
                ReferenceEquals(this, other) ? true :
                (this.Summary == null ? other.Summary == null : this.Summary.Equals(other.Summary)) &&
                (Files == null ? other.Files == null : other.Files != null && Files.SequenceEqual(other.Files)) &&
                (NonVssStatistics == null ? other.NonVssStatistics == null : other.NonVssStatistics != null && NonVssStatistics.SequenceEqual(other.NonVssStatistics)) &&
                (SubsystemsRegistered == null ? other.SubsystemsRegistered == null : other.SubsystemsRegistered != null && SubsystemsRegistered.SequenceEqual(other.SubsystemsRegistered)) &&
                (VssExternalComponents == null ? other.VssExternalComponents == null : other.VssExternalComponents != null && VssExternalComponents.SequenceEqual(other.VssExternalComponents)) &&
                (VssStatistics == null ? other.VssStatistics == null : other.VssStatistics != null && VssStatistics.SequenceEqual(other.VssStatistics));
        }

        /// <summary>
        /// The index picks one report from the backup history. It is sent as the HISTORYREPORT
        /// value and is also passed on as the Summary's Index.
        /// </summary>
        public static Report Get(ClientChannel channel, int index) {
            if (channel == null) throw new ArgumentNullException("channel");
            Backup.MinimumServerVersionCheck(channel);
            IVariantTable pvt;
            using (var varTable = new VariantTable()) {
                using (var handle = new OperationHandle(channel, PIObjectType.User, true)) {
                    varTable.Add("mode", "history");
                    varTable.Add("HISTORYREPORT", index);
                    ServiceOperationFactory.Operations.BackupCommand(handle, varTable, out pvt);
                    // Failure is reported through handle.Error rather than by the call itself, and
                    // pvt is disposed before the error is thrown so the reply is released on this
                    // path too.
                    if (handle.Error != null) {
                        pvt.Dispose();
                        throw handle.Error;
                    }
                    // The finally block releases the reply even if parsing throws, for example
                    // when a section value is not a VariantTable.
                    try {
                        return new Report(index, pvt);
                    } finally {
                        pvt.Dispose();
                    }
                }
            }
        }

        // Specifies the most recent backup report
        public static Report GetLast(ClientChannel channel) {
            if (channel == null) throw new ArgumentNullException("channel");
            Backup.MinimumServerVersionCheck(channel);
            IVariantTable pvt;
            using (var varTable = new VariantTable()) {
                using (var handle = new OperationHandle(channel, PIObjectType.User, true)) {
                    varTable.Add("mode", "history");
                    // Instead of an index, the "-lastreport" key is sent with OPTIONALPARAMISNULL
                    // as its value. The resulting Summary gets a null Index because no index was
                    // supplied.
                    varTable.Add("-lastreport", "OPTIONALPARAMISNULL");
                    ServiceOperationFactory.Operations.BackupCommand(handle, varTable, out pvt);
                    if (handle.Error != null) {
                        pvt.Dispose();
                        throw handle.Error;
                    }
                    try {
                        return new Report(null, pvt);
                    } finally {
                        pvt.Dispose();
                    }
                }
            }
        }

        // Gets a list of all backup summaries in backup history
        public static IList<Summary> GetSummary(ClientChannel channel) {
            if (channel == null) throw new ArgumentNullException("channel");
            Backup.MinimumServerVersionCheck(channel);
            IVariantTable pvt;
            using (var varTable = new VariantTable()) {
                using (var handle = new OperationHandle(channel, PIObjectType.User, true)) {
                    varTable.Add("mode", "history");
                    // Here the HISTORYREPORT key carries OPTIONALPARAMISNULL instead of a number.
                    // The reply is read for its "Backup History" section rather than passed to the
                    // Report constructor.
                    varTable.Add("HISTORYREPORT", "OPTIONALPARAMISNULL");
                    ServiceOperationFactory.Operations.BackupCommand(handle, varTable, out pvt);
                    if (handle.Error != null) {
                        pvt.Dispose();
                        throw handle.Error;
                    }
                }
            }
            // Unlike in Get and GetLast, the handle and the request table are already disposed
            // here, and only pvt stays open until the finally block. If the reply has no "Backup
            // History" section, the returned list is empty.
            var summaries = new List<Summary>();
            try {
            foreach (KeyValuePair<string, object> kvPair in pvt) {
                switch (kvPair.Key) {
                    case "Backup History":
                        foreach (KeyValuePair<string, object> summaryInfo in (VariantTable)kvPair.Value) {
                            int index;
                            // Each history entry is keyed by its index as text. A key such as "3"
                            // yields Summary.Index 3, while a key that does not parse as an int
                            // yields a null Index instead of failing.
                            summaries.Add(int.TryParse(summaryInfo.Key, out index) ?
                                new Summary(index, (VariantTable)summaryInfo.Value) :
                                new Summary(null, (VariantTable)summaryInfo.Value));
                        }
                        break;
                    default: break;
                }
            }
            } finally {
                pvt.Dispose();
            }
            return summaries;
        }

        public override bool Equals(object obj) => Equals(obj as Report);
        
        /// <summary>
        /// Lists are hashed in order by ListHash, so the hash agrees with the order-sensitive
        /// SequenceEqual in Equals.
        /// </summary>
        public override int GetHashCode() =>
            (Summary == null ? 0 : Summary.GetHashCode()) ^
            ListHash(Files) ^
            ListHash(NonVssStatistics) ^
            ListHash(SubsystemsRegistered) ^
            ListHash(VssExternalComponents) ^
            ListHash(VssStatistics);

        /// <summary>
        /// The hash starts at 17 and, for each element, multiplies by 31 and adds that element's
        /// hash, counting a null element as 0. Overflow wraps because the loop runs unchecked. For
        /// element hashes 1 and 2 the result is (17*31+1)*31+2 = 16370. A null list hashes to 0 and
        /// an empty list to 17.
        /// </summary>
        private static int ListHash<T>(IList<T> list) {
            if (list == null) return 0;
            unchecked {
                int hash = 17;
                foreach (T item in list)
                    hash = hash * 31 + (item == null ? 0 : item.GetHashCode());
                return hash;
            }
        }
    }
}
