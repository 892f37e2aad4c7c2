namespace OSIsoft.AN.WCF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    ///   Maps a calculation group name to a list of running analyses.
    /// </summary>
    [DataContract]
    internal class ANGroupRunningAnalysesDataContract : IExtensibleDataObject
    {
        /// <summary>
        ///   Initializes an instance with the specified collection name and no running analyses.
        /// </summary>
        /// <param name="groupName">
        ///   The collection name.
        /// </param>
        public ANGroupRunningAnalysesDataContract(string groupName)
          : this(groupName, Enumerable.Empty<Guid>())
        {
        }

        /// <summary>
        ///   Initializes an instance with the specified collection name and running analyses.
        /// </summary>
        /// <param name="groupName">
        ///   The collection name.
        /// </param>
        /// <param name="runningAnalyses">
        ///   The analyses IDs that are actively executing in this group.
        /// </param>
        public ANGroupRunningAnalysesDataContract(string groupName, IEnumerable<Guid> runningAnalyses)
        {
            this.GroupName = groupName;
            // A null sequence of running analyses is not accepted here; the single-argument
            // constructor supplies an empty one.
            this.RunningAnalyses = new List<Guid>(runningAnalyses);
        }

        [DataMember]
        public string GroupName { get; private set; }

        [DataMember]
        public List<Guid> RunningAnalyses { get; private set; }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
