using System;
using System.Collections.Generic;

using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// Represents an <see cref="AFAggregateRequest">aggregate</see> which partitions the items by the
    /// distinct values of a field and, optionally, summarizes each group.
    /// </summary>
    /// <typeparam name="TGroup">The type of the values of <see cref="AFAggregateRequest.Field"/> the
    /// items are grouped by.</typeparam>
    public sealed class AFGroupingRequest<TGroup> : AFAggregateRequest, IAFRequest<AFGroupedResult<TGroup>>, IAggregatePartitioningRequest<TGroup>
    {
        private readonly GroupPartitioning<TGroup> _partitioning;

        /// <summary>
        /// Creates a grouping request with the default maximum number of groups (1024).
        /// </summary>
        /// <param name="field">The name of the field whose values define the groups.</param>
        /// <param name="summaryRequest">The summary computed in each group, or null to count the items only.</param>
        /// <exception cref="ArgumentNullException"><paramref name="field"/> is <c>null</c>.</exception>
        public AFGroupingRequest(string field, AFSummaryRequest summaryRequest)
            : this(field, new GroupPartitioning<TGroup>(), summaryRequest)
        {
        }

        /// <summary>
        /// Creates a grouping request.
        /// </summary>
        /// <param name="field">The name of the field whose values define the groups.</param>
        /// <param name="maximumGroups">The largest number of groups; items of further values are counted as out of range.</param>
        /// <param name="summaryRequest">The summary computed in each group, or null to count the items only.</param>
        /// <exception cref="ArgumentNullException"><paramref name="field"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="maximumGroups"/> is not positive.</exception>
        public AFGroupingRequest(string field, int maximumGroups, AFSummaryRequest summaryRequest)
            : this(field, new GroupPartitioning<TGroup>(CheckMaximum(maximumGroups)), summaryRequest)
        {
        }

        private AFGroupingRequest(string field, GroupPartitioning<TGroup> partitioning, AFSummaryRequest summaryRequest)
            : base(field ?? throw new ArgumentNullException(nameof(field)))
        {
            _partitioning = partitioning;
            SummaryRequest = summaryRequest;
        }

        private static int CheckMaximum(int maximumGroups)
        {
            if (maximumGroups <= 0)
                throw new ArgumentOutOfRangeException(nameof(maximumGroups));
            return maximumGroups;
        }

        /// <summary>Retrieves the largest number of groups.</summary>
        public int MaximumGroups => _partitioning.MaximumCount;

        /// <summary>Retrieves the summary computed in each group, or null.</summary>
        public AFSummaryRequest SummaryRequest { get; }

        /// <inheritdoc/>
        public override AFAggregateRequest SubAggregate => SummaryRequest;

        IAggregatePartitioning<TGroup> IAggregatePartitioningRequest<TGroup>.Partitioning => _partitioning;

        /// <summary>Retrieves a localized, human-readable description of the request.</summary>
        public override string Description
        {
            get
            {
                return AFSupport.FormatString(Properties.Resources.FMT_Aggregate_GroupByDescription, Field, SummaryRequest?.Description ?? string.Empty);
            }
        }

        /// <summary>
        /// Creates a request that groups by the values of another field first and then by this
        /// request's field.
        /// </summary>
        /// <typeparam name="T">The type of the values of <paramref name="field"/>.</typeparam>
        /// <param name="field">The primary field.</param>
        public AFCompoundPartitioningRequest<T, TGroup> GroupBy<T>(string field)
        {
            if (field == null)
                throw new ArgumentNullException(nameof(field));
            return new AFCompoundPartitioningRequest<T, TGroup>(field, new GroupPartitioning<T>(), this);
        }

        /// <summary>
        /// Creates a request that bins by the values of another field first and then groups by
        /// this request's field.
        /// </summary>
        /// <typeparam name="TBin">The type of the bins.</typeparam>
        /// <param name="field">The primary field.</param>
        /// <param name="bins">The bin boundaries, in ascending order.</param>
        /// <param name="binUOM">The unit of measure of the bins, or null.</param>
        public AFCompoundPartitioningRequest<AFRange<TBin>, TGroup> BinBy<TBin>(string field, IEnumerable<TBin> bins, UOM binUOM = null)
            where TBin : IComparable<TBin>
        {
            if (field == null)
                throw new ArgumentNullException(nameof(field));
            return new AFCompoundPartitioningRequest<AFRange<TBin>, TGroup>(field, new BinPartitioning<TBin>(bins, binUOM), this);
        }

        internal override void AddToBuilder(IAggregateBuilder aggregateBuilder)
        {
            IAggregateBuilder groupBuilder = aggregateBuilder.GetField(Field).RegisterPartitioning(_partitioning);
            SummaryRequest?.AddToBuilder(groupBuilder);
        }

        internal override AFAggregateResult ExtractResult(IAggregateResult aggregateResult)
        {
            PartitionedResult<TGroup> partitioned = aggregateResult.GetField(Field).ExtractPartitioning(_partitioning);
            return new AFGroupedResult<TGroup>(this,
                AFPartitionedResults.ToResults(partitioned, SummaryRequest),
                partitioned.OutOfRangeCount,
                partitioned.InvalidCount);
        }

        internal override AFAggregateResult CreateErrorResult(Exception error)
        {
            return new AFGroupedResult<TGroup>(this, error);
        }
    }

    /// <summary>
    /// Contains the results of an <see cref="AFGroupingRequest{TGroup}"/>.
    /// </summary>
    /// <typeparam name="TGroup">The type of the group values.</typeparam>
    public sealed class AFGroupedResult<TGroup> : AFAggregateResult
    {
        internal AFGroupedResult(AFGroupingRequest<TGroup> request,
            IReadOnlyDictionary<TGroup, IReadOnlyDictionary<AFSummaryTypes, AFValue>> results, int outOfRangeCount, int invalidCount)
            : base(request)
        {
            GroupedResults = results;
            OutOfRangeCount = outOfRangeCount;
            InvalidCount = invalidCount;
        }

        internal AFGroupedResult(AFGroupingRequest<TGroup> request, Exception error)
            : base(request, error)
        {
        }

        /// <summary>
        /// Retrieves the results of each group: the summary of its items, or their count when the
        /// request has no summary.
        /// </summary>
        public IReadOnlyDictionary<TGroup, IReadOnlyDictionary<AFSummaryTypes, AFValue>> GroupedResults { get; }

        /// <summary>Retrieves the number of items of values beyond the maximum number of groups.</summary>
        public int OutOfRangeCount { get; }

        /// <summary>Retrieves the number of items whose value could not be read.</summary>
        public int InvalidCount { get; }

        /// <inheritdoc/>
        protected override IEnumerable<KeyValuePair<object, object>> ToLocalizedResults()
        {
            return AFPartitionedResults.ToLocalizedResults(GroupedResults, OutOfRangeCount, InvalidCount);
        }
    }
}
