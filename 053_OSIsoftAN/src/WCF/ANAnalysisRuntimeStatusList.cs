using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Get an arbitrary list of ANAnalysisRuntimeStatus.
    /// Returned from the analysis manager in response to GetAnalysisRuntimeParameters
    /// </summary>
    [DataContract]
    internal class ANAnalysisRuntimeStatusList : IExtensibleDataObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="statuses"></param>
        public ANAnalysisRuntimeStatusList(IList<ANAnalysisRuntimeStatus> statuses)
        {
            // A null list is refused; an empty one is allowed.
            if (statuses == null)
                throw new ArgumentNullException("statuses");
            // The ReadOnlyCollection wraps the caller's list without copying it, so later changes
            // to that list show through Items.
            _readOnlyItems = new ReadOnlyCollection<ANAnalysisRuntimeStatus>(statuses);
        }

        // DataMember is required by DataContractSerializer for IList interface cause
        // INotifyCollectionChanged interface is detected and will get deserialized as a readonly list.
        [DataMember]
        private ReadOnlyCollection<ANAnalysisRuntimeStatus> _readOnlyItems;

        /// <summary>
        /// The runtime statuses of the analyses.
        /// </summary>
        public IList<ANAnalysisRuntimeStatus> Items { get { return _readOnlyItems; } }

        /// <summary>
        /// Holds members sent by a newer peer, so they are not lost when the object is sent on
        /// again.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
