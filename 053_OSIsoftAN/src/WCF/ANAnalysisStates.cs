using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// ANAnalysisStates is collection of analysis states.
    /// </summary>
    [DataContract]
    internal class ANAnalysisStates : IExtensibleDataObject
    {
        [DataMember]
        ReadOnlyCollection<ANAnalysisState> _readonlyItems;
        /// <summary>
        /// Constructor
        /// </summary>
        public ANAnalysisStates()
        {
            // Starts with an empty list, so Items and Count are never null after construction.
            _readonlyItems = new ReadOnlyCollection<ANAnalysisState>(new List<ANAnalysisState>());
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="states"></param>
        public ANAnalysisStates(IEnumerable<ANAnalysisState> states)
        {
            if (states == null)
                throw new ArgumentNullException("states");
            // The states are copied into a new list, so the caller's later changes do not show
            // through.
            _readonlyItems = new ReadOnlyCollection<ANAnalysisState>(new List<ANAnalysisState>(states));
        }

        /// <summary>
        /// The error sent by server.
        /// If failed true, error could be "Not_Connect_To_Backend", "Internal_Server_Error", "Not_Connect_To_Backend" etc.
        /// </summary>
        [DataMember]
        public Tuple<bool, string> ErrorWithReason { get; set; }
        /// <summary>
        /// State
        /// </summary>
        public IEnumerable<ANAnalysisState> Items { get { return _readonlyItems; } }
        /// <summary>
        /// Count reads the stored list directly, so callers need not enumerate Items to get it.
        /// </summary>
        public int Count { get { return _readonlyItems.Count; } }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
