using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Base type for Summaries queries.  Provides some common implementation and configuration for
    /// bulkable queries.
    /// </summary>
    internal abstract class BulkableSummariesQuery : SummariesQueryBase, IAFBulkDataCallToPI<IDictionary<AFSummaryTypes, AFValues>>, IAFDataCallToPI<IDictionary<AFSummaryTypes, AFValues>>, IErrorPackager<IDictionary<AFSummaryTypes, AFValues>>, IErrorValuePackager<IDictionary<AFSummaryTypes, AFValues>>
    {
        #region Public Methods

        /// <summary>
        /// Executes the summaries query for one attribute.
        /// </summary>
        public abstract IDictionary<AFSummaryTypes, AFValues> MakeSingleCall(AFAttribute attribute);

        /// <summary>
        /// Executes a bulk call against Attribute.DataReference for the given attributes.
        /// </summary>
        /// <remarks>
        /// This method will ignore potentially unsupported attributes in the attributes list and
        /// successfully query the rest.  Nulls and unsupported attributes will return null in the enumeration.  Since
        /// null cannot be returned from a yield return the result is always an IEnumerator and we have
        /// to avoid using the paired call style of GetEnumerator since MoveNext would return false when it encountered
        /// a null attribute.  This method therefore guarantees that the result of this query is an enumerable that
        /// returns one result for each attribute requested and that that there are no missing elements to return.
        /// </remarks>
        public abstract IEnumerable<IDictionary<AFSummaryTypes, AFValues>> MakeBulkCall(IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig);

        /// <inheritdoc />
        public abstract AFTimeRange TimeRangeToPartition { get; }

        /// <summary>
        /// Data method a data reference must support to run this query.
        /// </summary>
        public abstract AFDataMethods QueryDataMethod { get; }

        #endregion
    }
}
