/*
 * Declares the abstract contract for summary queries that return one AFValue per summary type,
 * covering both single-attribute and bulk calls, and leaves the call logic, the time range to
 * partition and the required data method to derived classes.
 */
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Base type for Summary queries.  Provides some common implementation and configuration for
    /// bulkable queries.
    /// </summary>
    internal abstract class BulkableSummaryQuery : SummaryQueryBase, IAFBulkDataCallToPI<IDictionary<AFSummaryTypes, AFValue>>, IAFDataCallToPI<IDictionary<AFSummaryTypes, AFValue>>, IErrorPackager<IDictionary<AFSummaryTypes, AFValue>>, IErrorValuePackager<IDictionary<AFSummaryTypes, AFValue>>
    {
        #region Public Query Methods

        public abstract IDictionary<AFSummaryTypes, AFValue> MakeSingleCall(AFAttribute attribute);

        /// <summary>
        /// This is the bulk counterpart of MakeSingleCall, and derived classes receive the whole
        /// attribute list and the paging settings together.
        /// </summary>
        public abstract IEnumerable<IDictionary<AFSummaryTypes, AFValue>> MakeBulkCall(IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig);

        public abstract AFTimeRange TimeRangeToPartition { get; }
        
        public abstract AFDataMethods QueryDataMethod { get; }

        #endregion
    }
}
