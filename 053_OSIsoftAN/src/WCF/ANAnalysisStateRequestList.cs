/*
 * Wraps a read-only list of state requests for serialization. It can be built empty, from an
 * existing request list, or from AF analyses, which Initialize groups into one request per
 * GroupID.
 */
using OSIsoft.AF.Analysis;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// ANAnalysisStateRequestList is the collection of ANAnalysisStateRequest.
    /// </summary>
    [DataContract]
    internal class ANAnalysisStateRequestList : IExtensibleDataObject
    {
        public ANAnalysisStateRequestList()
            : this(new List<ANAnalysisStateRequest>())
        {
        }

        public ANAnalysisStateRequestList(IList<ANAnalysisStateRequest> requests)
        {
            if (requests == null)
                throw new ArgumentNullException("requests");
            // ReadOnlyCollection wraps requests without copying, so later changes to the caller's
            // list show through Items.
            _readOnlyItems = new ReadOnlyCollection<ANAnalysisStateRequest>(requests);
        }

        public ANAnalysisStateRequestList(IEnumerable<AFAnalysis> analysisList)
        {
            if (analysisList == null)
                throw new ArgumentNullException("analysisList");
            Initialize(analysisList);
        }

        // DataMember is required by DataContractSerializer for IList interface cause
        // INotifyCollectionChanged interface is detected and will get deserialized as a readonly list.
        [DataMember]
        private ReadOnlyCollection<ANAnalysisStateRequest> _readOnlyItems;

        public IList<ANAnalysisStateRequest> Items { get { return _readOnlyItems; } }

        public ExtensionDataObject ExtensionData { get; set; }

        private void Initialize(IEnumerable<AFAnalysis> analysisList)
        {
            List<ANAnalysisStateRequest> list = new List<ANAnalysisStateRequest>();

            // Created on the first analysis only; an empty sequence leaves it null and produces an
            // empty Items.
            Dictionary<short, List<Guid>> map = null;

            foreach (AFAnalysis analysis in analysisList)
            {
                if (map == null)
                {
                    map = new Dictionary<short, List<Guid>>();
                }

                List<Guid> ids = null;
                // Example: analyses with GroupIDs 3, 5, 3 give {3: [a, c], 5: [b]} and so two
                // requests; IDs keep input order within a group and duplicates are kept.
                if (!map.TryGetValue(analysis.GroupID, out ids))
                {
                    ids = new List<Guid>();
                    map.Add(analysis.GroupID, ids);
                }

                ids.Add(analysis.ID);
            }

            if (map != null)
            {
                // Request order follows the dictionary's enumeration, which is not sorted by
                // group.
                foreach (KeyValuePair<short, List<Guid>> pair in map)
                {
                    list.Add(new ANAnalysisStateRequest(pair.Key, pair.Value));
                }
            }

            _readOnlyItems = new ReadOnlyCollection<ANAnalysisStateRequest>(list);
        }
    }
}
