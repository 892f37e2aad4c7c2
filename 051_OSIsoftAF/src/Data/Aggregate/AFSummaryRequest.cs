using System;
using System.Collections.Generic;

using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// Represents an <see cref="AFAggregateRequest">request</see> which performs one or more summaries
    /// upon the data.
    /// </summary>
    public sealed class AFSummaryRequest : AFAggregateRequest, IAFRequest<AFSummaryResult>
    {
        /// <summary>
        /// Retrieves the summary types which this request will compute.
        /// </summary>
        public AFSummaryTypes SummaryTypes { get; }

        /// <summary>
        /// Retrieves name of the field with the value weighting used by the
        /// <see cref="AFSummaryTypes.WtAvg">time weighted average</see> summary.
        /// </summary>
        public string WeightField { get; }

        /// <summary>
        /// A null field throws here, after the base constructor has already run.
        /// </summary>
        public AFSummaryRequest(string field, AFSummaryTypes summaryTypes)
            : base(field)
        {
            if (field == null)
                throw new ArgumentNullException(nameof(field));

            SummaryTypes = summaryTypes;
        }

        /// <summary>
        /// A null weight field throws. Pass a name only when a weighted summary is wanted.
        /// </summary>
        public AFSummaryRequest(string field, AFSummaryTypes summaryTypes, string weightField)
            : this(field, summaryTypes)
        {
            if (weightField == null)
                throw new ArgumentNullException(nameof(weightField));

            WeightField = weightField;
        }

        /// <summary>
        /// Retrieves a localized, human-readable description of the request.
        /// </summary>
        public override string Description
        {
            get
            {
                // An empty WeightField is treated the same as an unweighted request.
                if (String.IsNullOrEmpty(WeightField))
                    return AFSupport.FormatString(Properties.Resources.FMT_Aggregate_SummaryOnField, SummaryTypes, Field);

                return AFSupport.FormatString(Properties.Resources.FMT_Aggregate_SummaryOnFieldWeighted, SummaryTypes, Field, WeightField);
            }
        }

        /// <summary>
        /// Creates a new <see cref="AFGroupingRequest{TGroup}"/> which will be this request run over
        /// each group.
        /// </summary>
        /// <param name="field">The name of the field to check for grouping changes.</param>
        /// <returns>A grouping request with a <see cref="AFGroupingRequest{TGroup}.SubAggregate"/> of this
        /// request.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="field"/> is <c>null</c>.</exception>
        /// <seealso cref="AFGroupingRequest{TPartition}"/>
        /// <seealso cref="AFCompoundPartitioningRequest{T1, T2}"/>
        /// <seealso cref="AFBinningRequest{TPartition}"/>
        public AFGroupingRequest<object> GroupBy(string field)
        {
            return new AFGroupingRequest<object>(field, this);
        }

        /// <summary>
        /// Creates a new <see cref="AFGroupingRequest{TGroup}"/> which will be this request run over
        /// each group.
        /// </summary>
        /// <typeparam name="TGroup">The type of data in <paramref name="field"/> that is used to check
        /// for grouping changes.</typeparam>
        /// <param name="field">The name of the field to check for grouping changes.</param>
        /// <returns>A grouping request with a <see cref="AFGroupingRequest{TGroup}.SubAggregate"/> of this
        /// request.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="field"/> is <c>null</c>.</exception>
        /// <seealso cref="AFGroupingRequest{TPartition}"/>
        /// <seealso cref="AFCompoundPartitioningRequest{T1, T2}"/>
        /// <seealso cref="AFBinningRequest{TPartition}"/>
        public AFGroupingRequest<TGroup> GroupBy<TGroup>(string field)
        {
            return new AFGroupingRequest<TGroup>(field, this);
        }

        /// <summary>
        /// Creates a new <see cref="AFGroupingRequest{TGroup}"/> which will be this request run over
        /// each group.
        /// </summary>
        /// <typeparam name="TGroup">The type of data in <paramref name="field"/> that is used to check
        /// for grouping changes.</typeparam>
        /// <param name="field">The name of the field to check for grouping changes.</param>
        /// <param name="maximumGroups">The maximum number of groups allowed by the request.</param>
        /// <returns>A grouping request with a <see cref="AFGroupingRequest{TGroup}.SubAggregate"/> of this
        /// request.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="field"/> is <c>null</c>.</exception>
        /// <seealso cref="AFGroupingRequest{TPartition}"/>
        /// <seealso cref="AFCompoundPartitioningRequest{T1, T2}"/>
        /// <seealso cref="AFBinningRequest{TPartition}"/>
        public AFGroupingRequest<TGroup> GroupBy<TGroup>(string field, int maximumGroups)
        {
            return new AFGroupingRequest<TGroup>(field, maximumGroups, this);
        }

        /// <summary>
        /// Creates a new <see cref="AFBinningRequest{TBin}"/> which will be this request run over
        /// each group.
        /// </summary>
        /// <typeparam name="TBin">The type of bins that are used to separate the data.</typeparam>
        /// <param name="field">The name of the field to check for bin changes.</param>
        /// <param name="bins">Enumeration of the bin labels and their upper boundaries.  The enumeration must
        /// be in ascending order and of type <typeparamref name="TBin"/>.</param>
        /// <returns>A bin request with a <see cref="AFBinningRequest{TPartition}.SubAggregate"/> of this
        /// request.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="field"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="bins"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="bins"/> is empty.</exception>
        /// <seealso cref="AFBinningRequest{TBin}"/>
        /// <seealso cref="AFCompoundPartitioningRequest{T1, T2}"/>
        /// <seealso cref="AFGroupingRequest{TGroup}"/>
        public AFBinningRequest<TBin> BinBy<TBin>(string field, IEnumerable<TBin> bins)
            where TBin : IComparable<TBin>
        {
            return new AFBinningRequest<TBin>(field, bins, null, this);
        }

        /// <summary>
        /// Creates a new <see cref="AFBinningRequest{TBin}"/> which will be this request run over
        /// each group.
        /// </summary>
        /// <typeparam name="TBin">The type of bins that are used to separate the data.</typeparam>
        /// <param name="field">The name of the field to check for bin changes.</param>
        /// <param name="bins">Enumeration of the bin labels and their upper boundaries.  The enumeration must
        /// be in ascending order and of type <typeparamref name="TBin"/>.</param>
        /// <param name="binUOM">The unit of measure for the bins.</param>
        /// <returns>A bin request with a <see cref="AFBinningRequest{TPartition}.SubAggregate"/> of this
        /// request.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="field"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="bins"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="bins"/> is empty.</exception>
        /// <seealso cref="AFBinningRequest{TBin}"/>
        /// <seealso cref="AFCompoundPartitioningRequest{T1, T2}"/>
        /// <seealso cref="AFGroupingRequest{TGroup}"/>
        public AFBinningRequest<TBin> BinBy<TBin>(string field, IEnumerable<TBin> bins, UOM binUOM)
            where TBin : IComparable<TBin>
        {
            return new AFBinningRequest<TBin>(field, bins, binUOM, this);
        }

        internal override void AddToBuilder(IAggregateBuilder aggregateBuilder)
        {
            // WeightField may be null. The observer then uses the unweighted event summarizer, and
            // any other name selects the matching weighted summarizer.
            aggregateBuilder.GetField(Field).RegisterSummary(SummaryTypes, WeightField);
        }

        internal override AFAggregateResult ExtractResult(IAggregateResult aggregateResult)
        {
            return new AFSummaryResult(this, ExtractSummary(aggregateResult));
        }

        /// <summary>
        /// Shared with AFCompoundPartitioningRequest, which calls this on each partition's result.
        /// </summary>
        internal System.Collections.Generic.IReadOnlyDictionary<AFSummaryTypes, Asset.AFValue>
            ExtractSummary(IAggregateResult aggregateResult)
        {
            return aggregateResult.GetField(Field).ExtractSummary(SummaryTypes, WeightField);
        }

        internal override AFAggregateResult CreateErrorResult(Exception error)
        {
            return new AFSummaryResult(this, error);
        }
    }
}
