/*
 * Fetches archive counters from the server over a ClientChannel and exposes them as a read-only
 * collection keyed by ArchiveStatistic. Refresh runs the service operation and pairs each returned
 * title label with the counter at the same position. It uses the static label table to pick each
 * enum key, and labels missing from that table go to a separate unknown list. Get(channel) builds
 * an instance and refreshes it at once, while the constructor alone leaves the collection empty
 * until Refresh is called. Enumeration, Count, Contains and lookups see only recognised labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    public class ArchiveStatistics : IReadOnlyCollection<PIStatistic<ArchiveStatistic>>, IPIStatisticCollection<ArchiveStatistic>
    {
        /// <summary>
        /// Label matching ignores case under the invariant culture, so "archived events" also maps
        /// to Events. A label absent from this table is not an error, because Refresh files it as
        /// Unknown.
        /// </summary>
        private static readonly Dictionary<string, ArchiveStatistic> StringToCounter = new Dictionary<string, ArchiveStatistic>(StringComparer.InvariantCultureIgnoreCase)
        {
            { "Archived Events", ArchiveStatistic.Events },
            { "Out of Order Events", ArchiveStatistic.OutOfOrderEvents },
            { "Events Cascade Count", ArchiveStatistic.EventCascades },
            { "Events Read", ArchiveStatistic.EventsRead },
            { "Read Operations", ArchiveStatistic.Reads },
            { "Cache Record Count", ArchiveStatistic.CacheRecords },
            { "Cache Records Created", ArchiveStatistic.CacheRecordsCreated },
            { "Cache Record Memory Reads", ArchiveStatistic.CacheRecordMemoryReads },
            { "Cache Clean Count", ArchiveStatistic.CacheCleans },
            { "Archive Record Disk Reads", ArchiveStatistic.ArchiveRecordDiskReads },
            { "Archive Record Disk Writes", ArchiveStatistic.ArchiveRecordDiskWrites },
            { "Unflushed Events", ArchiveStatistic.UnflushedEvents },
            { "Unflushed Points", ArchiveStatistic.UnflushedPoints },
            { "Point Flush Count", ArchiveStatistic.PointFlushes },
            { "Primary Archive Number", ArchiveStatistic.PrimaryArchive },
            { "Archive Shift Prediction (hr)", ArchiveStatistic.ArchiveShiftPrediction },
            { "Archiving Flag", ArchiveStatistic.Archiving },
            { "Archive Backup Flag", ArchiveStatistic.ArchiveBackup },
            { "Flushed Events", ArchiveStatistic.FlushedEvents },
            { "Shift or System Backup Flag", ArchiveStatistic.ShiftOrSystemBackup },
            { "Failed Archive Shift Flag", ArchiveStatistic.FailedArchiveShift },
            { "Overflow Index Record Count", ArchiveStatistic.OverflowIndexRecords },
            { "Overflow Data Record Count", ArchiveStatistic.OverflowDataRecords },
            { "Archive Loaded Flag", ArchiveStatistic.ArchiveLoaded }
        };

        private readonly ClientChannel _channel;
        private readonly Dictionary<ArchiveStatistic, PIStatistic<ArchiveStatistic>> _stats;
        
        /// <summary>
        /// Created only when the first unrecognised label arrives, so UnknownEntries returns null
        /// until then, and HasUnknownEntries allows for that.
        /// </summary>
        private List<PIStatistic<ArchiveStatistic>> _unknownEntries;

        public ArchiveStatistics(ClientChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            _channel = channel;
            _stats = new Dictionary<ArchiveStatistic, PIStatistic<ArchiveStatistic>>();
        }
        
        public static ArchiveStatistics Get(ClientChannel channel)
        {
            ArchiveStatistics rslt = new ArchiveStatistics(channel);
            rslt.Refresh();
            return rslt;
        }
        
        public DateTime TimeOfCallUTC { get; private set; }

        public bool HasUnknownEntries
        {
            get { return _unknownEntries != null && _unknownEntries.Count > 0; }
        }

        public IReadOnlyCollection<PIStatistic<ArchiveStatistic>> UnknownEntries
        {
            get { return _unknownEntries; }
        }

        public void Refresh()
        {
            DateTime time;
            IReadOnlyList<string> titleLabels;
            IReadOnlyList<uint> counters;

            using (OperationHandle handle = new OperationHandle(_channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.GetArchiveStatistics(handle, true, out time, out titleLabels, out counters);
                // The error is read after the call and rethrown inside the using block, so the
                // handle is disposed either way and earlier results are still in place when the
                // server call fails.
                if (handle.Error != null)
                    throw handle.Error;
            }

            // Old results are dropped before the length check, so a mismatch leaves the collection
            // empty while TimeOfCallUTC keeps the previous call's time.
            _stats.Clear();
            _unknownEntries?.Clear();

            int entryCount = titleLabels.Count;
            if (entryCount != counters.Count)
                throw new PIException("Returned title count does not match counter count.");

            TimeOfCallUTC = time;

            // Labels and counters are paired by index: label 0 goes with counter 0, label 1 with
            // counter 1, and so on.
            for (int i = 0; i < entryCount; i++)
            {
                string name = titleLabels[i];
                uint value = counters[i];

                if (StringToCounter.TryGetValue(name, out ArchiveStatistic statName))
                    _stats.Add(statName, new PIStatistic<ArchiveStatistic>(name, value, statName));
                else
                {
                    if (_unknownEntries == null)
                        _unknownEntries = new List<PIStatistic<ArchiveStatistic>>();

                    _unknownEntries.Add(new PIStatistic<ArchiveStatistic>(name, value, ArchiveStatistic.Unknown));
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<PIStatistic<ArchiveStatistic>> GetEnumerator()
        {
            // Yields only recognised statistics; unknown entries are reached through
            // UnknownEntries.
            return _stats.Values.GetEnumerator();
        }

        public bool Contains(ArchiveStatistic item)
        {
            return _stats.ContainsKey(item);
        }

        public int Count
        {
            get { return _stats.Count; }
        }

        public PIStatistic<ArchiveStatistic> this[ArchiveStatistic index]
        {
            // Throws KeyNotFoundException when the last refresh did not report that statistic, so
            // callers should check with Contains if it may be absent.
            get { return _stats[index]; }
        }

        public PIStatistic<ArchiveStatistic> Get(ArchiveStatistic item)
        {
            return _stats[item];
        }
    }
}
