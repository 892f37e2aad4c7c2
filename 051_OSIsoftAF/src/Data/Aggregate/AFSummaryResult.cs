/*
 * Holds the values computed for one summary request, keyed by summary type, or an error in their
 * place, and turns them into display pairs for the base result.
 */
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// Contains the results of a <see cref="AFSummaryRequest"/>.
    /// </summary>
    public sealed class AFSummaryResult : AFAggregateResult
    {
        /// <summary>
        /// Retrieves the summarized data as a dictionary keyed by the summary function.
        /// </summary>
        public IReadOnlyDictionary<AFSummaryTypes, AFValue> SummaryResults { get; }

        internal AFSummaryResult(AFSummaryRequest request, System.Collections.Generic.IReadOnlyDictionary<AFSummaryTypes, AFValue> summaryResults)
            : base(request)
        {
            SummaryResults = summaryResults;
        }

        /// <summary>
        /// Leaves SummaryResults null and hands the error to the base constructor.
        /// </summary>
        internal AFSummaryResult(AFSummaryRequest request, System.Exception error)
            : base(request, error) { }

        /// <inheritdoc />
        protected override IEnumerable<KeyValuePair<object, object>> ToLocalizedResults()
        {
            return ToLocalizedResults(SummaryResults);
        }

        /// <summary>
        /// Also used by the compound partitioned result once per partition. Each summary type key
        /// is formatted to text through "{0}" and its value is passed on unchanged; the Select is
        /// lazy, so pairs are built only when enumerated.
        /// </summary>
        internal static IEnumerable<KeyValuePair<object, object>>
            ToLocalizedResults(IReadOnlyDictionary<AFSummaryTypes, AFValue> summaries)
        {
            return
                summaries.Select(
                    kv => new KeyValuePair<object, object>(AFSupport.FormatString("{0}", kv.Key), kv.Value));
        }
    }
}
