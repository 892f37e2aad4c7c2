/*
 * Carries a set of analysis IDs, optionally tagged with a group ID, as a serializable request. The
 * IDs are copied into a new list, so later changes to the caller's sequence don't reach the
 * request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    [DataContract]
    internal class ANAnalysisStateRequest : IExtensibleDataObject
    {
        [DataMember]
        ReadOnlyCollection<Guid> _readOnlyAnalysisIDs;

        /// <summary>
        /// Request for analysis states by analysis IDs
        /// </summary>
        /// <param name="idList"></param>
        public ANAnalysisStateRequest(IEnumerable<Guid> idList)
        {
            // A null idList throws from the List constructor; GroupID stays 0 in this overload.
            _readOnlyAnalysisIDs = new ReadOnlyCollection<Guid>(new List<Guid>(idList));
        }

        public ANAnalysisStateRequest(short groupID, IEnumerable<Guid> idList)
        {
            GroupID = groupID;
            _readOnlyAnalysisIDs = new ReadOnlyCollection<Guid>(new List<Guid>(idList));
        }

        [DataMember]
        public short GroupID { get; private set; }
        public IList<Guid> AnalysisIDs { get { return _readOnlyAnalysisIDs; } }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
