namespace OSIsoft.AN.WCF
{
    using OSIsoft.AN.Library;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    ///   A count of data items (i.e. events) and published results (i.e. values and event frames)
    /// </summary>
    /// <remarks>
    ///   The names for the items on a loaded adapter is poor. We can't change the name of the interfaces and method
    ///   that must use this names, so we have added aliases TotalEvaluationCount, EvaluationSuccessCount,
    ///   ValuePublicationCount, and EventFramePublicationCount.
    /// </remarks>
    [DataContract]
    internal class ANEvaluationStatistics : IExtensibleDataObject
    {
        /// <summary>
        /// Starts with no groups, empty cache and pool statistics and a zero duration, so every
        /// rate reads zero.
        /// </summary>
        public ANEvaluationStatistics()
            : this(Enumerable.Empty<ANEvaluationStatisticsForGroup>(),
                   new ANDataCacheStatistics(),
                   new ANEvaluationPoolStatistics(),
                   TimeSpan.Zero)
        {
        }

        public ANEvaluationStatistics(
            IEnumerable<ANEvaluationStatisticsForGroup> statsCollection,
            ANDataCacheStatistics cacheData,
            ANEvaluationPoolStatistics evaluationPoolData,
            TimeSpan duration)
        {
            // All three arguments are required; a null argument fails here instead of later in the
            // rate and count properties.
            Validate.NotNull(statsCollection, nameof(statsCollection));
            Validate.NotNull(cacheData, nameof(cacheData));
            Validate.NotNull(evaluationPoolData, nameof(evaluationPoolData));

            // The groups are copied into a new list, so the caller's collection can change without
            // affecting these statistics.
            this.EvaluationStatisticsForCalculationGroups = new List<ANEvaluationStatisticsForGroup>(statsCollection);
            this.DataCacheStatistics = cacheData;
            this.EvaluationPoolStatistics = evaluationPoolData;
            this.Duration = duration;
        }

        /// <summary>
        ///   Supports <see cref="IExtensibleDataObject"/> functionality so that we can roundtrip unknown
        ///   serialized data.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        ///   The collection of calculation groups
        /// </summary>
        [DataMember]
        public IList<ANEvaluationStatisticsForGroup> EvaluationStatisticsForCalculationGroups { get; private set; }

        /// <summary>
        ///   The evaluation pool statistics that transition with this object's lifespan
        /// </summary>
        [DataMember]
        public ANEvaluationPoolStatistics EvaluationPoolStatistics { get; private set; }

        /// <summary>
        ///   The data cache statistics that transition with this object's lifespan
        /// </summary>
        [DataMember]
        public ANDataCacheStatistics DataCacheStatistics { get; private set; }

        /// <summary>
        ///   The duration of this set of statistics indicator
        /// </summary>
        [DataMember]
        public TimeSpan Duration { get; private set; }

        /// <summary>
        ///   The number of analysis evaluations per second
        /// </summary>
        public int TotalEvaluationsPerSecond => this.Duration > TimeSpan.Zero ? (int)(this.TotalEvaluationCount / this.Duration.TotalSeconds) : 0;

        /// <summary>
        ///   The number of events retrieved by analyses per second
        /// </summary>
        public int EventsRetrievedPerSecond => this.Duration > TimeSpan.Zero ? (int)(this.DataCacheStatistics.EventsProcessedCount / this.Duration.TotalSeconds) : 0;

        /// <summary>
        ///   The number of values published per second
        /// </summary>
        public int ValuesPublishedPerSecond => this.Duration > TimeSpan.Zero ? (int)(this.EvaluationStatisticsForCalculationGroups.SumOrDefault(item => item.DataWriterCounts.ValuePublicationCount) / this.Duration.TotalSeconds) : 0;

        /// <summary>
        ///   The number of event frames published per second
        /// </summary>
        public int EventFramesPublishedPerSecond => this.Duration > TimeSpan.Zero ? (int)(this.EvaluationStatisticsForCalculationGroups.SumOrDefault(item => item.DataWriterCounts.EventFramePublicationCount) / this.Duration.TotalSeconds) : 0;

        /// <summary>
        ///   The current worst lag across all analyses.
        /// </summary>
        public TimeSpan CurrentLag => this.EvaluationStatisticsForCalculationGroups.MaxOrDefault(item => item.LastCompletedRequestStatistics.Lag);

        /// <summary>
        /// These sums use SumOrDefault over the groups, so with no groups each total is the default
        /// value.
        /// </summary>
        public long TotalEvaluationCount => this.EvaluationStatisticsForCalculationGroups.SumOrDefault(item => item.EvaluationCounts.TotalEvaluationCount);
        public long EvaluationSuccessCount => this.EvaluationStatisticsForCalculationGroups.SumOrDefault(item => item.EvaluationCounts.EvaluationCount);
        public long EvaluationErrorCount => this.EvaluationStatisticsForCalculationGroups.SumOrDefault(item => item.EvaluationCounts.ErrorCount);
        public long EvaluationSkippedCount => this.EvaluationStatisticsForCalculationGroups.SumOrDefault(item => item.EvaluationCounts.SkippedCount);
        public long OutOfOrderIgnoredCount => this.EvaluationStatisticsForCalculationGroups.SumOrDefault(item => item.EvaluationCounts.OutOfOrderIgnoredCount);
        /// <summary>
        /// The rate properties divide these totals by Duration in seconds and truncate to int; for
        /// example 1,500 values over 60 seconds gives 25 per second, and a zero or negative
        /// duration gives zero.
        /// </summary>
        public long ValuePublicationCount => this.EvaluationStatisticsForCalculationGroups.SumOrDefault(item => item.DataWriterCounts.ValuePublicationCount);
        public long EventFramePublicationCount => this.EvaluationStatisticsForCalculationGroups.SumOrDefault(item => item.DataWriterCounts.EventFramePublicationCount);
        internal long DuplicateIgnoredCount => this.EvaluationStatisticsForCalculationGroups.SumOrDefault(item => item.EvaluationCounts.DuplicateIgnoredCount);
    }
}
