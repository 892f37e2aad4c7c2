using System;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// Represents an <see cref="AFAggregateRequest">aggregate</see> which will partition data
    /// by two different criteria.
    /// </summary>
    /// <typeparam name="T1">The type that is used to classify data in <see cref="Field"/> into different
    /// partitions.</typeparam>
    /// <typeparam name="T2">The type that is used to classify data in <see cref="SecondaryField"/> into
    /// different partitions.</typeparam>
    public sealed class AFCompoundPartitioningRequest<T1, T2> : AFAggregateRequest, IAFRequest<AFCompoundPartitionedResult<T1, T2>>
    {
        /// <summary>
        /// Retrieves the <see cref="IAggregatePartitioning{T}"/> class for data in the
        /// <see cref="Field"/>.  This object defines the partitioning mode.
        /// </summary>
        private readonly IAggregatePartitioning<T1> _partitioning1;

        /// <summary>
        /// Retrieves the <see cref="IAggregatePartitioning{T}"/> class for data in the
        /// <see cref="SecondaryField"/>.  This object defines the partitioning mode.
        /// </summary>
        private readonly IAggregatePartitioning<T2> _partitioning2;

        /// <summary>
        /// Retrieves the asset class attribute or analysis template attribute whose value will be used
        /// to partition over the sample range defined by the <see cref="AFAggregateRequest.Field"/>.
        /// </summary>
        public string SecondaryField { get; }

        /// <summary>
        /// Retrieves an optional request which will be performed on the values in each partition.
        /// </summary>
        public AFSummaryRequest SummaryRequest { get; }

        /// <summary>
        /// Retrieves an optional secondary request which will be performed on the values in each partition.
        /// </summary>
        private readonly AFAggregateRequest _subAggregate;

        /// <summary>
        /// Retrieves an optional secondary request which will be performed on the values in each partition.
        /// </summary>
        public override AFAggregateRequest SubAggregate => _subAggregate;

        /// <summary>
        /// Both fields are partitioned in one request: the first by partitioning1, the second by
        /// whatever the secondary request carries. A null for either argument throws before any
        /// state is set.
        /// </summary>
        internal AFCompoundPartitioningRequest(string field1, IAggregatePartitioning<T1> partitioning1,
            IAggregatePartitioningRequest<T2> secondaryPartitioning)
            : base(field1)
        {
            if (partitioning1 == null)
                throw new ArgumentNullException(nameof(partitioning1));
            if (secondaryPartitioning == null)
                throw new ArgumentNullException(nameof(secondaryPartitioning));

            // This is null when the secondary partitioning is not also an AFAggregateRequest, and
            // SubAggregate then returns null.
            _subAggregate = secondaryPartitioning as AFAggregateRequest;
            _partitioning1 = partitioning1;
            SecondaryField = secondaryPartitioning.Field;
            _partitioning2 = secondaryPartitioning.Partitioning;
            SummaryRequest = secondaryPartitioning.SummaryRequest;
        }

        /// <summary>
        /// Retrieves a localized, human-readable description of the request.
        /// </summary>
        /// <value>
        /// A string containing the name of the aggregate function and the partitioning mode.
        /// </value>
        public override string Description
        {
            get
            {
                // A single bin-by-group format serves both mixed cases, so the argument order is
                // swapped here to keep the grouped field in the same slot as in the branch below.
                if (_partitioning1 is GroupPartitioning<T1>)
                {
                    if (_partitioning2 is GroupPartitioning<T2>)
                        return AFSupport.FormatString(Properties.Resources.FMT_Aggregate_CompoundGroupByGroupByDescription, Field, SecondaryField);

                    return AFSupport.FormatString(Properties.Resources.FMT_Aggregate_CompoundBinByGroupByDescription, SecondaryField, Field);
                }

                if (_partitioning2 is GroupPartitioning<T2>)
                    return AFSupport.FormatString(Properties.Resources.FMT_Aggregate_CompoundBinByGroupByDescription, Field, SecondaryField);

                return AFSupport.FormatString(Properties.Resources.FMT_Aggregate_CompoundBinByBinByDescription, Field, SecondaryField);
            }
        }

        internal override void AddToBuilder(IAggregateBuilder aggregateBuilder)
        {
            // The second field is registered under the builder returned for the first field, so
            // the secondary partitioning runs inside each primary partition. UnwrapResults reads
            // them back in the same nesting.
            IAggregateBuilder fieldBuilder = aggregateBuilder
                .GetField(Field)
                .RegisterPartitioning(_partitioning1)
                .GetField(SecondaryField)
                .RegisterPartitioning(_partitioning2);

            // With no summary, each cell still has an item count to report, as UnwrapResults
            // shows.
            if (SummaryRequest != null)
                SummaryRequest.AddToBuilder(fieldBuilder);
        }

        internal override AFAggregateResult ExtractResult(IAggregateResult aggregateObserver)
        {
            int outOfRange, invalid;
            var results = UnwrapResults(aggregateObserver, out outOfRange, out invalid);
            return new AFCompoundPartitionedResult<T1, T2>(this, results, outOfRange, invalid);
        }

        private System.Collections.Generic.IReadOnlyDictionary<AFCompoundPartition<T1, T2>,
                                             System.Collections.Generic.IReadOnlyDictionary<AFSummaryTypes, Asset.AFValue>>
            UnwrapResults(IAggregateResult aggregateObserver, out int outOfRangeCount, out int invalidCount)
        {
            var results = new System.Collections.Generic.Dictionary<AFCompoundPartition<T1, T2>,
                                       System.Collections.Generic.IReadOnlyDictionary<AFSummaryTypes, Asset.AFValue>>();

            // Counts of out-of-range and invalid items start from the primary field. The secondary
            // counts from every primary partition are then added in, so the totals cover both
            // levels.
            PartitionedResult<T1> masterPartitioning = aggregateObserver.GetField(Field).ExtractPartitioning(_partitioning1);

            outOfRangeCount = masterPartitioning.OutOfRangeCount;
            invalidCount = masterPartitioning.InvalidCount;
            foreach (var firstPartitioning in masterPartitioning.Partitions)
            {
                PartitionedResult<T2> slavePartioning =
                    firstPartitioning.Value.GetField(SecondaryField).ExtractPartitioning(_partitioning2);
                outOfRangeCount += slavePartioning.OutOfRangeCount;
                invalidCount += slavePartioning.InvalidCount;
                foreach (var secondaryPartition in slavePartioning.Partitions)
                {
                    System.Collections.Generic.IReadOnlyDictionary<AFSummaryTypes, Asset.AFValue> innerResult;
                    if (SummaryRequest != null)
                        innerResult = SummaryRequest.ExtractSummary(secondaryPartition.Value);
                    else
                    {
                        // With no summary request, each cell reports only its Count, held in a
                        // one-entry dictionary.
                        innerResult = new System.Collections.Generic.Dictionary<AFSummaryTypes, Asset.AFValue>(1)
                                          {{AFSummaryTypes.Count, new Asset.AFValue(secondaryPartition.Value.Count)}};
                    }

                    // Each (primary key, secondary key) pair appears only once, because primary
                    // keys are distinct and secondary keys are distinct within each primary
                    // partition. Add would throw on a duplicate.
                    results.Add(new AFCompoundPartition<T1, T2>(firstPartitioning.Key, secondaryPartition.Key), innerResult);
                }
            }
            
            return results;
        }

        internal override AFAggregateResult CreateErrorResult(Exception error)
        {
            return new AFCompoundPartitionedResult<T1, T2>(this, error);
        }
    }
}
