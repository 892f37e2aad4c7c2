using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Contains the information needed by the XANET to AN recalculation host that will be used 
    /// to build the full recalculation set
    /// </summary>
    [DataContract]
    internal class ANUnvalidatedRecalculationSet : IExtensibleDataObject
    {
        /// <summary>
        /// List of Analysis Ids that created the recalculation trigger
        /// </summary>
        [DataMember]
        ReadOnlyCollection<Guid> _analysisIDs;

        /// <summary>
        /// Copy constructor. It wraps the source's read-only list, keeping the same analysis order.
        /// SearchCriteria is not copied.
        /// </summary>
        public ANUnvalidatedRecalculationSet(ANUnvalidatedRecalculationSet set)
        {
            if (set == null)
            {
                throw new System.ArgumentNullException("set");
            }
            _analysisIDs = new ReadOnlyCollection<Guid>(set.OrderedAnalyses);
        }
        /// <summary>
        /// A null list throws. The order of the given IDs is kept and exposed as OrderedAnalyses.
        /// </summary>
        public ANUnvalidatedRecalculationSet(IList<Guid> analysisIDs)
        {
            if(analysisIDs == null)
            {
                throw new ArgumentNullException("analysisIDs");
            }
            _analysisIDs = new ReadOnlyCollection<Guid>(analysisIDs);
        }

        /// <summary>
        /// What specific analyses are being searched for
        /// </summary>
        [DataMember]
        public ANRecalculationSearchCriteria SearchCriteria { get; set; }

        public IList<Guid> OrderedAnalyses
        {
            get
            {
                return _analysisIDs;
            }
        }

        /// <summary>
        /// Compatibility with interface
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
