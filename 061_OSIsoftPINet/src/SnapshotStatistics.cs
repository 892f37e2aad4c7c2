using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Contains a collection of performance counters returned from a snapshot stream.
    /// </summary>
    /// <remarks>
    /// Some counters may not exist depending on the server configuration. Please refer to
    /// the PI Server documentation for details.
    /// </remarks>
    public class SnapshotStatistics : IEnumerable<PIStatistic<SnapshotStatistic>>, IPIStatisticCollection<SnapshotStatistic>
    {
        /// <summary>
        /// Maps server counter titles to known counters, matched without regard to case; a
        /// duplicate title here would throw during type initialization.
        /// </summary>
        static SnapshotStatistics()
        {
            StringToCounter = new Dictionary<string, SnapshotStatistic>(StringComparer.InvariantCultureIgnoreCase);
            
            StringToCounter.Add("Point Count", SnapshotStatistic.PointCount);
            StringToCounter.Add("Snapshot Events", SnapshotStatistic.Events);
            StringToCounter.Add("Out of Order Snapshot Events", SnapshotStatistic.OutOfOrderEvents);
            StringToCounter.Add("Snapshot Event Reads", SnapshotStatistic.EventReads);
            StringToCounter.Add("Events Sent to Queue", SnapshotStatistic.EventsSentToQueue);
            StringToCounter.Add("Events in Queue", SnapshotStatistic.EventsInQueue);
            StringToCounter.Add("Number of Overflow Queues", SnapshotStatistic.OverFlowQueues);
            StringToCounter.Add("Number of Queue Files", SnapshotStatistic.Queues);
            StringToCounter.Add("Total Overflow Events", SnapshotStatistic.TotalOverFlowEvents);
            StringToCounter.Add("Estimated Remaining Capacity", SnapshotStatistic.EstimatedRemainingCapacity);
            StringToCounter.Add("Events in Primary Queue", SnapshotStatistic.EventsInPrimaryQueue);
        }

        /// <summary>
        /// Shared by all instances and only written in the static constructor.
        /// </summary>
        private static Dictionary<string, SnapshotStatistic> StringToCounter;

        ClientChannel _channel;
        DateTime _timeOfCallUTC;
        Dictionary<SnapshotStatistic, PIStatistic<SnapshotStatistic>> _stats;
        bool _hasUnknownEntries;
        List<PIStatistic<SnapshotStatistic>> _unknownEntries;

        private SnapshotStatistics()
        {
            _stats = new Dictionary<SnapshotStatistic, PIStatistic<SnapshotStatistic>>();
        }

        /// <summary>
        /// Creates a new SnapshotStatistics object using the context of the given channel
        /// </summary>
        /// <param name="channel">The channel used for the context</param>
        public SnapshotStatistics(ClientChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException(Nonlocalizable.Channel);
            _channel = channel;
            _stats = new Dictionary<SnapshotStatistic, PIStatistic<SnapshotStatistic>>();
        }

        #region IPIStatisticCollection<SnapshotStatistic> Members

        private static unsafe void ParseArrays(SnapshotStatistics snapshotStatistics, PItimestamp* timestamp, PIValuesStringArray* titles, PIIntUInt32Array* counters)
        {
            // Titles and counters are paired by position, so differing lengths would misattribute
            // values.
            if (titles->amount != counters->amount)
                throw new PIException("Returned title count does not match counter count.");

            // The server timestamp, not the local clock, becomes TimeOfCallUTC.
            var timeOfCall = timestamp->toDateTime();
            snapshotStatistics._timeOfCallUTC = timeOfCall;

                            uint index;

                            uint count;

                            count = titles->amount;

                            // A title repeated in one batch throws from Dictionary.Add for a known
                            // counter, but is just appended again for an unknown one.
                            for (index = 0; index < count; index++)
                            {
                                string kName = titles->arr[index]->toString();
                                SnapshotStatistic kType;

                                if (StringToCounter.TryGetValue(kName, out kType))
                                {
                                    uint* data = &counters->arr[index];
                                    // Reads the raw 32-bit word as signed and casts back to
                                    // unsigned, leaving the bit pattern unchanged; for example
                                    // 0xFFFFFFFF stays 4294967295.
                                    snapshotStatistics._stats.Add(kType, new PIStatistic<SnapshotStatistic>(kName, (uint)(*((int*)data)), kType));
                                }
                                else
                                {
                                    // Unrecognised titles are kept aside as Unknown entries rather
                                    // than dropped; the list is created only on the first such
                                    // title.
                                    snapshotStatistics._hasUnknownEntries = true;
                                    if (snapshotStatistics._unknownEntries == null)
                                    {
                                        snapshotStatistics._unknownEntries = new List<PIStatistic<SnapshotStatistic>>();
                                    }
                                    kType = SnapshotStatistic.Unknown;
                                    uint* data = &counters->arr[index];
                                    snapshotStatistics._unknownEntries.Add(new PIStatistic<SnapshotStatistic>(kName, (uint)(*((int*)data)), kType));
                                }
                            }
        }

        /// <summary>
        /// Returns a statistic with the given key.
        /// </summary>
        /// <param name="item">Key of statistic.</param>
        /// <returns>PIPerformanceCounter object.</returns>
        public virtual PIStatistic<SnapshotStatistic> Get(SnapshotStatistic item)
        {
            // Throws KeyNotFoundException for a counter the server did not report; check Contains
            // first.
            return _stats[item];
        }

        /// <summary>
        /// Returns the time this data was returned from the server.
        /// </summary>
        public DateTime TimeOfCallUTC
        {
            get
            {
                return _timeOfCallUTC;
            }
        }

        /// <summary>
        /// Returns true if the collection contains the counter.
        /// </summary>
        /// <param name="item">Counter to check.</param>
        /// <returns>Returns True if the counter is found</returns>
        public virtual bool Contains(SnapshotStatistic item)
        {
            return _stats.ContainsKey(item);
        }

        #endregion

        #region IEnumerable<PIStatistic<SnapshotStatistic>> Members

        /// <summary>Returns an enumerator that iterates through the collection.</summary>
        ///	<returns>An enumerator that can be used to iterate through the collection.</returns>
        public virtual System.Collections.Generic.IEnumerator<PIStatistic<SnapshotStatistic>> GetEnumerator()
        {
            // Enumerates known counters only; unknown entries are exposed separately.
            return (IEnumerator<PIStatistic<SnapshotStatistic>>)_stats.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>Returns an enumerator that can be used to iterate the collection.</summary>
        /// <remarks>Returns an enumerator that can be used to iterate the collection.</remarks>
        ///	<returns>An enumerator that can be used to iterate the collection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumeratorBase();
        }

        #endregion

        #region IEnumerable<PIStatistic<SnapshotStatistic>> Members

        public virtual System.Collections.IEnumerator GetEnumeratorBase()
        {
            return (System.Collections.IEnumerator)_stats.Values.GetEnumerator();
        }

        #endregion

        #region IPIStatisticCollection<SnapshotStatistic> Members

        /// <summary>
        /// Returns a statistic with the given key.
        /// </summary>
        /// <param name="index">Key of statistic.</param>
        /// <returns>PIPerformanceCounter object.</returns>
        public virtual PIStatistic<SnapshotStatistic> this[SnapshotStatistic index]
        {
            get
            {
                return _stats[index];
            }
        }

        /// <summary>
        /// Returns the number of counters in the collection.
        /// </summary>
        /// <returns>Number of counters.</returns>
        public virtual int Count
        {
            get
            {
                // Counts known counters only, excluding unknown entries.
                return _stats.Count;
            }
        }


        /// <summary>
        /// True if the collection contains a bad or unknown entry.
        /// </summary>
        public virtual bool HasUnknownEntries
        {
            get
            {
                return _hasUnknownEntries;
            }
        }

        /// <summary>
        /// Contains a list of bad entries in the collection but is only
        /// populated when HasUnknownEntries is true.
        /// </summary>
        public virtual IEnumerable<PIStatistic<SnapshotStatistic>> UnknownEntries
        {
            get
            {
                // Null, not empty, when no unknown entry was seen.
                return _unknownEntries;
            }
        }

        #endregion
    }

}
