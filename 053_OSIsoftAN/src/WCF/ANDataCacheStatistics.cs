namespace OSIsoft.AN.WCF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Structure for storing the current statistics from AFDataCache.
    /// </summary>
    [DataContract]
    internal class ANDataCacheStatistics : IExtensibleDataObject, IEquatable<ANDataCacheStatistics>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ANDataCacheStatistics"/> class.
        /// </summary>
        public ANDataCacheStatistics() : this(Guid.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANDataCacheStatistics"/> class.
        /// </summary>
        public ANDataCacheStatistics(Guid dataCacheID) : this(dataCacheID, 0, 0, 0, 0, 0, 0, TimeSpan.Zero, TimeSpan.Zero, new List<ANDataPipeStatistics>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANDataCacheStatistics"/> class.
        /// </summary>
        /// <param name="dataCacheID">Data cache ID</param>
        /// <param name="inputs">Number of input attributes</param>
        /// <param name="outputs">Number of output attributes</param>
        /// <param name="eventsCached">Number of events cached</param>
        /// <param name="eventsProcessed">Number of events processed</param>
        /// <param name="hitCount">Cache hit count</param>
        /// <param name="missCount">Cache miss count</param>
        /// <param name="maxUpdateDuration">Max update duration</param>
        /// <param name="latestUpdateDuration">Latest update duration</param>
        /// <param name="pipeStatistics">Pipe statistics</param>
        public ANDataCacheStatistics(
            Guid dataCacheID,
            int inputs,
            int outputs,
            long eventsCached,
            long eventsProcessed,
            long hitCount,
            long missCount,
            TimeSpan maxUpdateDuration,
            TimeSpan latestUpdateDuration,
            IEnumerable<ANDataPipeStatistics> pipeStatistics)
        {
            // Deserialization does not run these constructors, so a received instance keeps the
            // pipe order and values exactly as they were serialized.
            DataCacheID = dataCacheID;
            InputAttributesCount = inputs;
            OutputAttributesCount = outputs;
            EventsCachedCount = eventsCached;
            EventsProcessedCount = eventsProcessed;
            CacheHitCount = hitCount;
            CacheMissedCount = missCount;
            MaxUpdateDuration = maxUpdateDuration;
            LatestUpdateDuration = latestUpdateDuration;
            // Copies into a new list sorted longest Duration first. The sort is stable, so pipes
            // with equal durations keep their input order. A null pipeStatistics throws
            // ArgumentNullException from OrderByDescending. This order matters because Equals
            // compares pipes by index.
            PipeStatistics = new List<ANDataPipeStatistics>(pipeStatistics.OrderByDescending(stats => stats.Duration));
        }

        /// <summary>
        /// Gets or sets extra data externally added to the class.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Gets the data cache ID
        /// </summary>
        [DataMember]
        public Guid DataCacheID { get; private set; }

        /// <summary>
        /// Gets the number of input attributes.
        /// </summary>
        [DataMember]
        public int InputAttributesCount { get; private set; }

        /// <summary>
        /// Gets the number of output attributes.
        /// </summary>
        [DataMember]
        public int OutputAttributesCount { get; private set; }

        /// <summary>
        /// Gets the number of events cached.
        /// </summary>
        [DataMember]
        public long EventsCachedCount { get; private set; }

        /// <summary>
        /// Gets the number of events processed by the analytic.
        /// </summary>
        [DataMember]
        public long EventsProcessedCount { get; private set; }

        /// <summary>
        /// Gets the number of data access calls which resulted in a cache hit.
        /// </summary>
        [DataMember]
        public long CacheHitCount { get; private set; }

        /// <summary>
        /// Gets the number of data access calls which resulted in a cache miss.
        /// </summary>
        [DataMember]
        public long CacheMissedCount { get; private set; }

        /// <summary>
        /// Gets the maximum update duration since the last AFDataCache.Update call.
        /// </summary>
        [DataMember]
        public TimeSpan MaxUpdateDuration { get; private set; }

        /// <summary>
        /// Gets the duration of the latest AFDataCache.Update.
        /// </summary>
        [DataMember]
        public TimeSpan LatestUpdateDuration { get; private set; }

        /// <summary>
        /// Gets a list of accumulated pipe statistics, e.g. AssetModel, Enumeration, DataAccess, etc
        /// </summary>
        [DataMember]
        public IList<ANDataPipeStatistics> PipeStatistics { get; private set; }

        /// <summary>
        /// Aggregates the provided ANDataCacheStatistics into one
        /// </summary>
        /// <param name="items">Items to aggregate</param>
        /// <returns>Aggregated statistics</returns>
        public static ANDataCacheStatistics Aggregate(IEnumerable<ANDataCacheStatistics> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // inputs and outputs are summed as int and the counters as long. In an unchecked
            // context a total past its type's maximum wraps to a negative value.
            int inputs = 0;
            int outputs = 0;
            long eventsCached = 0;
            long eventsProcessed = 0;
            long hits = 0;
            long miss = 0;
            TimeSpan maxDuration = TimeSpan.Zero;
            TimeSpan latestDuration = TimeSpan.Zero;
            // An empty sequence gives all-zero counts, zero durations and an empty pipe list.
            List<ANDataPipeStatistics> combined = new List<ANDataPipeStatistics>();

            // Every element must be non-null, because each one is dereferenced without a check.
            foreach (ANDataCacheStatistics stats in items)
            {
                inputs += stats.InputAttributesCount;
                outputs += stats.OutputAttributesCount;
                eventsCached += stats.EventsCachedCount;
                eventsProcessed += stats.EventsProcessedCount;
                hits += stats.CacheHitCount;
                miss += stats.CacheMissedCount;
                // Pipes from all items are concatenated and then re-sorted by the constructor. For
                // example, [3s, 1s] and [2s] become [3s, 2s, 1s].
                combined.AddRange(stats.PipeStatistics);
                if (maxDuration < stats.MaxUpdateDuration)
                {
                    maxDuration = stats.MaxUpdateDuration;
                }

                // This takes the largest of the latest durations, not the value from the last
                // item. For example, latest 4s then 2s gives 4s.
                if (latestDuration < stats.LatestUpdateDuration)
                {
                    latestDuration = stats.LatestUpdateDuration;
                }
            }

            // The result always has DataCacheID Guid.Empty. It therefore equals only records that
            // also carry an empty ID.
            return new ANDataCacheStatistics(Guid.Empty, inputs, outputs, eventsCached, eventsProcessed, hits, miss, maxDuration, latestDuration, combined);
        }

        /// <summary>
        /// Equality operator
        /// </summary>
        /// <param name="other">Another ANDataCacheStatistics for equality comparison</param>
        /// <returns>defines equality</returns>
        public bool Equals(ANDataCacheStatistics other)
        {
            bool isEqual = true;
            if (other == null)
            {
                return false;
            }

            if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            // The count check comes before the index loop below, so other.PipeStatistics[i] is
            // never out of range.
            if (this.PipeStatistics.Count != other.PipeStatistics.Count)
            {
                return false;
            }

            bool isPrimaryDataEqual = this.DataCacheID == other.DataCacheID && this.InputAttributesCount == other.InputAttributesCount && this.OutputAttributesCount == other.OutputAttributesCount && this.EventsCachedCount == other.EventsCachedCount
                  && this.EventsProcessedCount == other.EventsProcessedCount && this.CacheHitCount == other.CacheHitCount && this.CacheMissedCount == other.CacheMissedCount &&
                  this.MaxUpdateDuration == other.MaxUpdateDuration && this.LatestUpdateDuration == other.LatestUpdateDuration;

            if (!isPrimaryDataEqual)
            {
                return false;
            }

            // Pipes are compared pairwise in list order. The same pipes in a different order make
            // the records unequal.
            for (int i = 0; i < this.PipeStatistics.Count; i++)
            {
                if (!this.PipeStatistics[i].Equals(other.PipeStatistics[i]))
                {
                    isEqual = false;
                    break;
                }
            }

            return isEqual;
        }

        /// <summary>
        /// Equality operator for base class
        /// </summary>
        /// <param name="obj">Another ANDataCacheStatistics for equality comparison</param>
        /// <returns>defines equality</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ANDataCacheStatistics);
        }

        /// <summary>
        /// Returns the hash code for this object
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash uses only DataCacheID. Equal records always share an ID, so this agrees
            // with Equals, and all aggregates hash alike under Guid.Empty.
            return this.DataCacheID.GetHashCode();
        }

        /// <summary>
        /// Returns a string summary of this object
        /// </summary>
        /// <returns>String object</returns>
        public override string ToString()
        {
            // DataCacheID and pipe statistics are left out. Hits are shown as calls served from
            // cache and misses as calls served from source.
            return string.Format(
                @"Inputs:{0} Outputs:{1} EventsCached:{2} EventsProcessed:{3} DataAccessCallsFromCache:{4} DataAccessCallsFromSource:{5} MaxUpdateDuration:{6} LatestUpdateDuration:{7}", this.InputAttributesCount, this.OutputAttributesCount, this.EventsCachedCount, this.EventsProcessedCount, this.CacheHitCount, this.CacheMissedCount, this.MaxUpdateDuration, this.LatestUpdateDuration);
        }
    }
}
