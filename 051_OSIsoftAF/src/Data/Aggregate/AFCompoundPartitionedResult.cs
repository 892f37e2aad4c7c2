using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// Contains the results of an <see cref="AFCompoundPartitioningRequest{T1, T2}"/>.
    /// </summary>
    /// <typeparam name="T1">The type that is used to classify data in one field.</typeparam>
    /// <typeparam name="T2">The type that is used to classify data in another field.</typeparam>
    public sealed class AFCompoundPartitionedResult<T1, T2> : AFAggregateResult
    {
        /// <summary>
        /// Retrieves the number of samples which do not fit into any partition.
        /// </summary>
        public int OutOfRangeCount { get; }

        /// <summary>
        /// Retrieves the number of samples which could not be used to determine the partition they
        /// belong into.
        /// </summary>
        public int InvalidCount { get; }

        /// <summary>
        /// Retrieves the results of the request inside each partition.
        /// </summary>
        public System.Collections.Generic.IReadOnlyDictionary<AFCompoundPartition<T1, T2>,
                                             System.Collections.Generic.IReadOnlyDictionary<AFSummaryTypes, Asset.AFValue>>
            PartitionedResults { get; }

        /// <summary>
        /// The results dictionary is kept by reference and is not copied.
        /// </summary>
        internal AFCompoundPartitionedResult(AFCompoundPartitioningRequest<T1, T2> request,
            System.Collections.Generic.IReadOnlyDictionary<AFCompoundPartition<T1, T2>,
                System.Collections.Generic.IReadOnlyDictionary<AFSummaryTypes, Asset.AFValue>> results, int outOfRangeCount, int invalidCount)
            : base(request)
        {
            OutOfRangeCount = outOfRangeCount;
            InvalidCount = invalidCount;
            PartitionedResults = results;
        }

        /// <summary>
        /// On the error path PartitionedResults stays null, so ToLocalizedResults must not be
        /// enumerated for an error result.
        /// </summary>
        internal AFCompoundPartitionedResult(AFCompoundPartitioningRequest<T1, T2> request, Exception error)
            : base(request, error) { }

        /// <inheritdoc />
        protected override IEnumerable<KeyValuePair<object, object>> ToLocalizedResults()
        {
            // Each compound partition is keyed by its string form. The two counters are appended
            // after all partitions.
            foreach (KeyValuePair<AFCompoundPartition<T1, T2>, System.Collections.Generic.IReadOnlyDictionary<AFSummaryTypes, Asset.AFValue>> result in
                PartitionedResults)
            {
                yield return new KeyValuePair<object, object>(result.Key.ToString(), AFSummaryResult.ToLocalizedResults(result.Value));
            }

            yield return new KeyValuePair<object, object>(Properties.Resources.MSG_Aggregate_OutOfRange, OutOfRangeCount);
            yield return new KeyValuePair<object, object>(Properties.Resources.MSG_Aggregate_InvalidValue, InvalidCount);
        }
    }
}
