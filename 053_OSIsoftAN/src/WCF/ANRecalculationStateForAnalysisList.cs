/*
 * Carries a read-only list of per-analysis recalculation state holders to clients through the
 * service; the parameterless constructor yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Internal class to provide information about the recalculation state to the client via the service
    /// </summary>
    [DataContract]
    internal class ANRecalculationStateForAnalysisList : IExtensibleDataObject
    {
        [DataMember]
        private ReadOnlyCollection<ANRecalculationStateForAnalysis> _readOnlyItems;

        public ANRecalculationStateForAnalysisList()
            : this(new List<ANRecalculationStateForAnalysis>())
        {
        }

        public ANRecalculationStateForAnalysisList(IEnumerable<ANRecalculationStateForAnalysis> recalculationStates)
        {
            if (recalculationStates == null)
            {
                throw new ArgumentNullException("recalculationStates");
            }

            // The input is copied into a new List first, so later changes to the caller's sequence
            // do not reach Items, and a lazy sequence is enumerated exactly once here.
            _readOnlyItems = new ReadOnlyCollection<ANRecalculationStateForAnalysis>(new List<ANRecalculationStateForAnalysis>(recalculationStates));
        }

        public IList<ANRecalculationStateForAnalysis> Items
        {
            get
            {
                return this._readOnlyItems;
            }
        }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
