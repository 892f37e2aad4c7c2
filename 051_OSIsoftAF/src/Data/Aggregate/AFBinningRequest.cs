using System;
using System.Collections.Generic;

using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// Represents an <see cref="AFAggregateRequest">aggregate</see> which partitions the items into
    /// bins by the value of a field (a histogram) and, optionally, summarizes each bin.
    /// </summary>
    /// <typeparam name="TBin">The type of the bin boundaries.</typeparam>
    public sealed class AFBinningRequest<TBin> : AFAggregateRequest, IAFRequest<AFBinnedResult<TBin>>, IAggregatePartitioningRequest<AFRange<TBin>>
        where TBin : IComparable<TBin>
    {
        private readonly BinPartitioning<TBin> _partitioning;

        /// <summary>
        /// Creates a binning request.
        /// </summary>
        /// <param name="field">The name of the field whose values are binned.</param>
        /// <param name="bins">The bin boundaries, at least two, in ascending order; DateTime boundaries must be UTC.</param>
        /// <param name="binUOM">The unit of measure of the boundaries, or null.</param>
        /// <param name="summaryRequest">The summary computed in each bin, or null to count the items only.</param>
        /// <exception cref="ArgumentNullException"><paramref name="field"/> or <paramref name="bins"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">The bins are fewer than two or not ascending.</exception>
        public AFBinningRequest(string field, IEnumerable<TBin> bins, UOM binUOM, AFSummaryRequest summaryRequest)
            : base(field ?? throw new ArgumentNullException(nameof(field)))
        {
            _partitioning = new BinPartitioning<TBin>(bins, binUOM);
            SummaryRequest = summaryRequest;
        }

        /// <summary>Retrieves the bin boundaries.</summary>
        public IReadOnlyList<TBin> Bins => _partitioning.Bins;

        /// <summary>Retrieves the unit of measure of the bin boundaries, or null.</summary>
        public UOM BinUOM => _partitioning.BinUOM;

        /// <summary>Retrieves the summary computed in each bin, or null.</summary>
        public AFSummaryRequest SummaryRequest { get; }

        /// <inheritdoc/>
        public override AFAggregateRequest SubAggregate => SummaryRequest;

        IAggregatePartitioning<AFRange<TBin>> IAggregatePartitioningRequest<AFRange<TBin>>.Partitioning => _partitioning;

        /// <summary>Retrieves a localized, human-readable description of the request.</summary>
        public override string Description
        {
            get
            {
                if (SummaryRequest == null)
                    return AFSupport.FormatString(Properties.Resources.FMT_Aggregate_HistogramOnField, Field, BinUOM?.Abbreviation ?? string.Empty);
                return AFSupport.FormatString(Properties.Resources.FMT_Aggregate_BinByDescription, Field, SummaryRequest.Description);
            }
        }

        /// <summary>
        /// Creates a request that groups by the values of another field first and then bins by
        /// this request's field.
        /// </summary>
        /// <typeparam name="T">The type of the values of <paramref name="field"/>.</typeparam>
        /// <param name="field">The primary field.</param>
        public AFCompoundPartitioningRequest<T, AFRange<TBin>> GroupBy<T>(string field)
        {
            if (field == null)
                throw new ArgumentNullException(nameof(field));
            return new AFCompoundPartitioningRequest<T, AFRange<TBin>>(field, new GroupPartitioning<T>(), this);
        }

        /// <summary>
        /// Creates a request that bins by the values of another field first and then by this
        /// request's field.
        /// </summary>
        /// <typeparam name="T">The type of the primary bins.</typeparam>
        /// <param name="field">The primary field.</param>
        /// <param name="bins">The primary bin boundaries, in ascending order.</param>
        /// <param name="binUOM">The unit of measure of the primary bins, or null.</param>
        public AFCompoundPartitioningRequest<AFRange<T>, AFRange<TBin>> BinBy<T>(string field, IEnumerable<T> bins, UOM binUOM = null)
            where T : IComparable<T>
        {
            if (field == null)
                throw new ArgumentNullException(nameof(field));
            return new AFCompoundPartitioningRequest<AFRange<T>, AFRange<TBin>>(field, new BinPartitioning<T>(bins, binUOM), this);
        }

        internal override void AddToBuilder(IAggregateBuilder aggregateBuilder)
        {
            IAggregateBuilder binBuilder = aggregateBuilder.GetField(Field).RegisterPartitioning(_partitioning);
            SummaryRequest?.AddToBuilder(binBuilder);
        }

        internal override AFAggregateResult ExtractResult(IAggregateResult aggregateResult)
        {
            PartitionedResult<AFRange<TBin>> partitioned = aggregateResult.GetField(Field).ExtractPartitioning(_partitioning);
            return new AFBinnedResult<TBin>(this,
                AFPartitionedResults.ToResults(partitioned, SummaryRequest),
                partitioned.OutOfRangeCount,
                partitioned.InvalidCount);
        }

        internal override AFAggregateResult CreateErrorResult(Exception error)
        {
            return new AFBinnedResult<TBin>(this, error);
        }
    }

    /// <summary>
    /// Contains the results of an <see cref="AFBinningRequest{TBin}"/>.
    /// </summary>
    /// <typeparam name="TBin">The type of the bin boundaries.</typeparam>
    public sealed class AFBinnedResult<TBin> : AFAggregateResult
        where TBin : IComparable<TBin>
    {
        internal AFBinnedResult(AFBinningRequest<TBin> request,
            IReadOnlyDictionary<AFRange<TBin>, IReadOnlyDictionary<AFSummaryTypes, AFValue>> results, int outOfRangeCount, int invalidCount)
            : base(request)
        {
            BinnedResults = results;
            OutOfRangeCount = outOfRangeCount;
            InvalidCount = invalidCount;
        }

        internal AFBinnedResult(AFBinningRequest<TBin> request, Exception error)
            : base(request, error)
        {
        }

        /// <summary>
        /// Retrieves the results of each bin that holds items, in ascending order: the summary of
        /// its items, or their count when the request has no summary.
        /// </summary>
        public IReadOnlyDictionary<AFRange<TBin>, IReadOnlyDictionary<AFSummaryTypes, AFValue>> BinnedResults { get; }

        /// <summary>Retrieves the number of items whose value is in no bin.</summary>
        public int OutOfRangeCount { get; }

        /// <summary>Retrieves the number of items whose value could not be read.</summary>
        public int InvalidCount { get; }

        /// <inheritdoc/>
        protected override IEnumerable<KeyValuePair<object, object>> ToLocalizedResults()
        {
            return AFPartitionedResults.ToLocalizedResults(BinnedResults, OutOfRangeCount, InvalidCount);
        }
    }

    /// <summary>
    /// What the partitioning requests share: turning partitions into result dictionaries.
    /// </summary>
    internal static class AFPartitionedResults
    {
        /// <summary>
        /// The summary of each partition, or a one-entry dictionary with its item count when
        /// there is no summary request; partitions keep their order.
        /// </summary>
        internal static IReadOnlyDictionary<TPartition, IReadOnlyDictionary<AFSummaryTypes, AFValue>> ToResults<TPartition>(
            PartitionedResult<TPartition> partitioned, AFSummaryRequest summaryRequest)
        {
            var results = new Dictionary<TPartition, IReadOnlyDictionary<AFSummaryTypes, AFValue>>();
            foreach (KeyValuePair<TPartition, IAggregateResult> partition in partitioned.Partitions)
            {
                IReadOnlyDictionary<AFSummaryTypes, AFValue> inner = summaryRequest != null
                    ? summaryRequest.ExtractSummary(partition.Value)
                    : new Dictionary<AFSummaryTypes, AFValue>(1) { { AFSummaryTypes.Count, new AFValue(partition.Value.Count) } };
                results.Add(partition.Key, inner);
            }
            return results;
        }

        internal static IEnumerable<KeyValuePair<object, object>> ToLocalizedResults<TPartition>(
            IReadOnlyDictionary<TPartition, IReadOnlyDictionary<AFSummaryTypes, AFValue>> results, int outOfRangeCount, int invalidCount)
        {
            if (results != null)
            {
                foreach (KeyValuePair<TPartition, IReadOnlyDictionary<AFSummaryTypes, AFValue>> result in results)
                    yield return new KeyValuePair<object, object>(AFSupport.FormatString("{0}", result.Key), AFSummaryResult.ToLocalizedResults(result.Value));
            }

            yield return new KeyValuePair<object, object>(Properties.Resources.MSG_Aggregate_OutOfRange, outOfRangeCount);
            yield return new KeyValuePair<object, object>(Properties.Resources.MSG_Aggregate_InvalidValue, invalidCount);
        }
    }
}
