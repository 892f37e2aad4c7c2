/*
 * Turns archive subsystem statistics, which native code supplies as a timestamp plus a title array
 * and a counter array indexed in parallel, into a read-only collection keyed by ArchiveStatistic.
 * A static table maps known titles to enum values, ignoring case. ParseArrays walks both arrays by
 * the same index. It stores recognized counters in a dictionary and sets unrecognized ones aside
 * as Unknown entries. Get, the indexer, Contains, Count and the enumerators read only that
 * dictionary, so unrecognized titles are reachable only through UnknownEntries. Until ParseArrays
 * fills an instance, it is empty and TimeOfCallUTC holds default(DateTime).
 */
namespace OSIsoft.PI.Net
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using OSIsoft.PI.Resources;

    /// <summary>
    /// Holds PI Archive Subsystem statistic.
    /// </summary>
    public class PIStatistic<TEnum> where TEnum : System.IConvertible, System.IComparable, System.IFormattable
    {
        internal String _name;
        /// <summary>
        /// When built by ParseArrays this holds a boxed uint, so callers must unbox it as uint, not
        /// int or long.
        /// </summary>
        internal Object _value;
        internal TEnum _statisticType;

        /// <summary>
        /// Statistic title.
        /// </summary>
        public String Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Value
        /// </summary>
        public Object Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Statistic type.
        /// </summary>
        public TEnum StatisticType
        {
            get { return _statisticType; }
        }

        /// <summary>
        /// Leaves name, value and statistic type at their defaults (null, null, default TEnum)
        /// unless the internal fields are assigned afterwards.
        /// </summary>
        internal PIStatistic()
        {
        }

        internal PIStatistic(String name, Object value, TEnum statisticType)
        {
            _name = name;
            _value = value;
            _statisticType = statisticType;
        }
    }

    /// <summary>
    /// Holds PI Archive Subsystem statistics.
    /// </summary>
    public class ArchiveStatistics : IEnumerable<PIStatistic<ArchiveStatistic>>, IPIStatisticCollection<ArchiveStatistic>
    {
        private ClientChannel _channel;
        private DateTime _timeOfCallUTC;
        /// <summary>
        /// Keyed by enum, so each known statistic can be held only once; a second title mapping to
        /// the same value makes Add in ParseArrays throw ArgumentException.
        /// </summary>
        private Dictionary<ArchiveStatistic, PIStatistic<ArchiveStatistic>> _stats;
        private Boolean _hasUnknownEntries = false;
        /// <summary>
        /// Stays null until the first unrecognized title is seen, so UnknownEntries returns null
        /// rather than an empty sequence when HasUnknownEntries is false.
        /// </summary>
        private List<PIStatistic<ArchiveStatistic>> _unknownEntries = null;

        /// <summary>
        /// The comparer ignores case under the invariant culture, so a returned title "read
        /// operations" still maps to Reads.
        /// </summary>
        private static readonly Dictionary<string, ArchiveStatistic> StringToCounter =
            new Dictionary<string, ArchiveStatistic>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Runs once before first use of the type; every key must be distinct, because
        /// Dictionary.Add throws on a duplicate and a throwing static constructor leaves the type
        /// unusable.
        /// </summary>
        static ArchiveStatistics()
        {
            StringToCounter.Add("Archived Events", Net.ArchiveStatistic.Events);
            StringToCounter.Add("Out of Order Events", Net.ArchiveStatistic.OutOfOrderEvents);
            StringToCounter.Add("Events Cascade Count", Net.ArchiveStatistic.EventCascades);
            StringToCounter.Add("Events Read", Net.ArchiveStatistic.EventsRead);
            StringToCounter.Add("Read Operations", Net.ArchiveStatistic.Reads);
            StringToCounter.Add("Cache Record Count", Net.ArchiveStatistic.CacheRecords);
            StringToCounter.Add("Cache Records Created", Net.ArchiveStatistic.CacheRecordsCreated);
            StringToCounter.Add("Cache Record Memory Reads", Net.ArchiveStatistic.CacheRecordMemoryReads);
            StringToCounter.Add("Cache Clean Count", Net.ArchiveStatistic.CacheCleans);
            StringToCounter.Add("Archive Record Disk Reads", Net.ArchiveStatistic.ArchiveRecordDiskReads);
            StringToCounter.Add("Archive Record Disk Writes", Net.ArchiveStatistic.ArchiveRecordDiskWrites);
            StringToCounter.Add("Unflushed Events", Net.ArchiveStatistic.UnflushedEvents);
            StringToCounter.Add("Unflushed Points", Net.ArchiveStatistic.UnflushedPoints);
            StringToCounter.Add("Point Flush Count", Net.ArchiveStatistic.PointFlushes);
            StringToCounter.Add("Primary Archive Number", Net.ArchiveStatistic.PrimaryArchive);
            StringToCounter.Add("Archive Shift Prediction (hr)", Net.ArchiveStatistic.ArchiveShiftPrediction);
            StringToCounter.Add("Archiving Flag", Net.ArchiveStatistic.Archiving);
            StringToCounter.Add("Archive Backup Flag", Net.ArchiveStatistic.ArchiveBackup);
            StringToCounter.Add("Flushed Events", Net.ArchiveStatistic.FlushedEvents);
            StringToCounter.Add("Shift or System Backup Flag", Net.ArchiveStatistic.ShiftOrSystemBackup);
            StringToCounter.Add("Failed Archive Shift Flag", Net.ArchiveStatistic.FailedArchiveShift);
            StringToCounter.Add("Overflow Index Record Count", Net.ArchiveStatistic.OverflowIndexRecords);
            StringToCounter.Add("Overflow Data Record Count", Net.ArchiveStatistic.OverflowDataRecords);
            StringToCounter.Add("Archive Loaded Flag", Net.ArchiveStatistic.ArchiveLoaded);
        }

        /// <summary>
        /// Instantiate a ArchiveStatistics instance
        /// </summary>
        /// <param name="channel">Open client channel with primary identity.</param>
        public ArchiveStatistics(ClientChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            _channel = channel;
            _stats = new Dictionary<ArchiveStatistic, PIStatistic<ArchiveStatistic>>();
        }

        /// <summary>
        /// Ctor that doesn't take a channel, so pitools will get marked warning
        /// </summary>
        private ArchiveStatistics()
        {
            _stats = new Dictionary<ArchiveStatistic, PIStatistic<ArchiveStatistic>>();
        }

        /// <summary>
        /// Fills the given instance from native arrays: it reads the call timestamp, then for each
        /// index converts the title to a string, looks it up, and reads the counter at that same
        /// index. For example, titles "Archived Events" and "Foo" with counters 1200 and 7 give
        /// Events with Value 1200 in the dictionary, and an Unknown entry named "Foo" with Value 7.
        /// </summary>
        private unsafe static void ParseArrays(ArchiveStatistics archiveStatistics, PItimestamp* timestamp, PIstatTitle* titles, PIstat* counters)
        {
            uint titleCount = NativeMethods._pitool_PIstatstitlecount(titles);
            uint counterCount = NativeMethods._pitool_PIstatscount(counters);
            // Counters are fetched by the title index, so unequal counts would pair titles with
            // the wrong counters or read past the shorter array; this check stops that before
            // anything is stored.
            if (titleCount != counterCount)
            {
                throw new PIException("Returned title count does not match counter count.");
            }

            // Stored before the loop, so the timestamp is already set even if a later Add throws
            // partway through.
            DateTime timeOfCall = NativeMethods._pitool_PItimestamp2DateTime(timestamp);
            archiveStatistics._timeOfCallUTC = timeOfCall;

            ArchiveStatistic counterEnum;

            for (ulong titleIndex = 0; titleIndex < titleCount; titleIndex++)
            {
                string name = NativeMethods._pitool_PIstattitle2String(NativeMethods._pitool_PIstatstitle(titles, titleIndex));
                if (StringToCounter.TryGetValue(name, out counterEnum))
                {
                    uint* counter = NativeMethods._pitool_PIstats(counters, titleIndex);
                    // The counter is dereferenced and boxed as uint at this point, so Value keeps
                    // its value independently of the native counter memory read here.
                    archiveStatistics._stats.Add(counterEnum, new PIStatistic<ArchiveStatistic>(name, (uint)*counter, counterEnum));
                }
                else
                {
                    // Unrecognized titles are still kept, with their counter, but all of them
                    // share ArchiveStatistic.Unknown, so they go into a list rather than the
                    // enum-keyed dictionary where they would collide.
                    archiveStatistics._hasUnknownEntries = true;

                    if (archiveStatistics._unknownEntries == null)
                    {
                        archiveStatistics._unknownEntries = new List<PIStatistic<ArchiveStatistic>>();
                    }

                    counterEnum = ArchiveStatistic.Unknown;
                    
                    uint* counter = NativeMethods._pitool_PIstats(counters, titleIndex);
                    
                    archiveStatistics._unknownEntries.Add(new PIStatistic<ArchiveStatistic>(name, (uint)*counter, ArchiveStatistic.Unknown));
                }
            }
        }

        /// <summary>
        /// Get that PIStatistic corresponding to ArchiveStatistic enum
        /// </summary>
        /// <param name="item">Statistic to return.</param>
        public virtual PIStatistic<ArchiveStatistic> Get(ArchiveStatistic item)
        {
            // The dictionary indexer throws KeyNotFoundException when the statistic was not
            // reported or arrived under an unrecognized title; check Contains first when that is
            // possible.
            return _stats[item];
        }

        /// <summary>
        /// Time of call without timezone, assumed UTC.
        /// </summary>
        public DateTime TimeOfCallUTC
        {
            get
            {
                return this._timeOfCallUTC;
            }
        }

        /// <summary>
        /// Returns true if this collection contains the specified statistic.
        /// </summary>
        /// <param name="item">statistic to locate in the collection.</param>
        /// <returns>True if item is found in the collection; otherwise, false.</returns>
        public virtual bool Contains(ArchiveStatistic item)
        {
            return _stats.ContainsKey(item);
        }

        /// <summary>
        /// Gets an enumerator that iterates through this collection from beginning to end.
        /// </summary>
        /// <returns>Enumerator that iterates through this collection from beginning to end.</returns>
        public virtual IEnumerator<PIStatistic<ArchiveStatistic>> GetEnumerator()
        {
            // Yields only recognized statistics, in dictionary order, which is not guaranteed to
            // match the order the server returned them.
            return _stats.Values.GetEnumerator();
        }

        /// <summary>
        /// Returns the enumerator.
        /// </summary>
        /// <returns>Enum.</returns>
        public virtual IEnumerator GetEnumeratorBase()
        {
            return _stats.Values.GetEnumerator();
        }

        /// <summary>
        /// Non-generic enumeration goes through the virtual GetEnumeratorBase, so a subclass
        /// overriding that method changes what non-generic callers see.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumeratorBase();
        }

        /// <summary>
        /// Return the contained statistics by statistic identifier.
        /// </summary>
        /// <param name="index">Statistic identifier.</param>
        public virtual PIStatistic<ArchiveStatistic> this[ArchiveStatistic index]
        {
            get
            {
                // Same lookup as Get, and it throws KeyNotFoundException the same way for an
                // absent statistic.
                return _stats[index];
            }
        }

        /// <summary>
        /// Count of specified statistics.
        /// </summary>
        public virtual int Count
        {
            // Counts recognized statistics only; 24 returned titles with 2 unrecognized give 22.
            get { return _stats.Count; }
        }

        /// <summary>
        /// True if pidiag found unexpected archive statistic.
        /// </summary>
        public virtual bool HasUnknownEntries
        {
            get { return _hasUnknownEntries; }
        }

        /// <summary>
        /// List of unexpected pidiag archive statistics.
        /// </summary>
        public virtual IEnumerable<PIStatistic<ArchiveStatistic>> UnknownEntries
        {
            // Returns the list built during parsing, or null when no unrecognized title was seen.
            get { return _unknownEntries; }
        }
    }
}
