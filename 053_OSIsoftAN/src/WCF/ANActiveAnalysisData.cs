namespace OSIsoft.AN.WCF
{
    using OSIsoft.AF.Time;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    ///   A <see cref="DataContractAttribute"/> wrapper for a analysis ID and
    ///   whether it is currently running in an analysis server (processor).
    ///   These objects are passed to <see cref="ANGroupRunningAnalysesDataContract"/>
    ///   which in turn are passed to <see cref="ANGroupDataContract"/>,
    ///   ultimately to fulfill a <see cref="ILoadBalancingService.GetGroupsAsync(ANAnalysisDataContract)"/>
    ///   call. The <see cref="IEqualityComparer{T}"/> implementation defined
    ///   here allows these objects to be compared by only the analysis ID. This
    ///   is need in order to find if an analysis on a specified server is currently
    ///   actively executing. Customized comparers defined in <see cref="ANGenericComparer{T}"/>
    ///   are not usable here as the default WCF serialize considers this type between
    ///   client and server.
    /// </summary>
    [DataContract]
    internal class ANActiveAnalysisData : IExtensibleDataObject, IEqualityComparer<ANActiveAnalysisData>
    {
        #region Constructors

        /// <summary>
        ///   Constructor for an analysis without input or output event frames.
        /// </summary>
        /// <param name="analysisID">
        ///   The ID of the analysis
        /// </param>
        /// <param name="active">
        ///   Whether the analysis is currently active
        /// </param>
        public ANActiveAnalysisData(Guid analysisID, bool active)
          : this(analysisID, null, null, null, active)
        {
        }

        /// <summary>
        ///   General constructor for the base case where the analysis ID is unique
        ///   between analyses. This is used by the <see cref="ILoadBalancingService"/>
        ///   to return from a call to <see cref="ILoadBalancingService.GetGroupsAsync(ANAnalysisDataContract[])"/>.
        ///   in order to associate the analysis ID, input and output event frames,
        ///   as well as current limit to its active or inactive state on the server
        ///   which is currently executing it.
        /// </summary>
        /// <param name="analysisID">
        ///   The ID of the analysis
        /// </param>
        /// <param name="inputs">
        ///   The IDs of the input event frames
        /// </param>
        /// <param name="outputs">
        ///   The IDs of the output event frames
        /// </param>
        /// <param name="openEventFrameStartTime">
        ///   The time used to limit load balancing queries to effectively protecting the open, unclosed event frames
        /// </param>
        /// <param name="active">
        ///   Whether the analysis is currently active. Default, true
        /// </param>
        public ANActiveAnalysisData(
            Guid analysisID,
            IEnumerable<Guid> inputs,
            IEnumerable<Guid> outputs,
            DateTime? openEventFrameStartTime,
            bool active = true)
        {
            // The ID is the only value used for equality and hashing by this type's comparer.
            this.AnalysisId = analysisID;
            this.OpenEventFrameStartTime = openEventFrameStartTime;
            this.ActiveInProcessor = active;

            // Inputs and outputs are copied into a new list, so later changes to the caller's
            // sequence are not seen here; a null sequence becomes the shared empty collection
            // instead of a null field.
            this._inputs = inputs != null ? new ReadOnlyCollection<Guid>(inputs.ToList()) : EmptyCollection;
            this._outputs = outputs != null ? new ReadOnlyCollection<Guid>(outputs.ToList()) : EmptyCollection;
        }

        #endregion

        #region Public Members

        /// <summary>
        ///   Returns the list of event frames used as input to this analysis object
        /// </summary>
        public IReadOnlyCollection<Guid> Inputs => this._inputs;

        /// <summary>
        ///   Returns the list of event frame IDs used as output to this analysis object
        /// </summary>
        public IReadOnlyCollection<Guid> Outputs => this._outputs;

        /// <summary>
        ///   The unique ID of the analysis object
        /// </summary>
        [DataMember]
        public Guid AnalysisId { get; private set; }

        /// <summary>
        ///   The latest open end time that should be queried for event in the <see cref="ILoadBalancingService.GetGroupsAsync"/>
        /// </summary>
        [DataMember]
        public DateTime? OpenEventFrameStartTime { get; private set; }

        /// <summary>
        ///   Whether or not the analysis is currently executing on the server
        /// </summary>
        [DataMember]
        public bool ActiveInProcessor { get; private set; }

        /// <summary>
        ///   Supports <see cref="IExtensibleDataObject"/> functionality so that we can roundtrip unknown serialized data.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        ///   Whether the object has an open event frame start time that will be used to limit load balancing queries
        /// </summary>
        public bool HasOpenEventFrameStartTime => this.OpenEventFrameStartTime.HasValue;

        /// <summary>
        /// Built from OpenEventFrameStartTime and null whenever that time is absent, so callers
        /// must check for no value before using it.
        /// </summary>
        public AFTime? LastAnalysisWriteTime => HasOpenEventFrameStartTime ? new AFTime(this.OpenEventFrameStartTime) : default(AFTime?);

        #endregion

        /// <summary>
        ///   Comparer interface, two objects are effectively the same if they have
        ///   the same analysis ID.
        /// </summary>
        /// <param name="x">LHS analysis object </param>
        /// <param name="y">RHS analysis object</param>
        /// <returns>True if the IDs are the same, false if not</returns>
        public bool Equals(ANActiveAnalysisData x, ANActiveAnalysisData y)
        {
            // Two nulls compare equal and a null never equals a non-null item, so the comparer can
            // be used on lists that may hold null entries.
            if (x == null || y == null)
            {
                return ReferenceEquals(x, y);
            }

            // Only the analysis ID is compared; inputs, outputs, open start time and active state
            // are ignored, so two records for the same analysis with different states count as
            // duplicates.
            return x.AnalysisId.Equals(y.AnalysisId);
        }

        /// <summary>
        ///   The hash code is simply the hash code of the analysis ID. Works
        ///   conjunction with <see cref="ANActiveAnalysisData.Equals(ANActiveAnalysisData,ANActiveAnalysisData)"/>.
        /// </summary>
        /// <param name="obj">The object we are taking the hash code of</param>
        /// <returns>
        ///   If non-null, the hash code of the analysis ID, else zero
        /// </returns>
        public int GetHashCode(ANActiveAnalysisData obj)
        {
            // Must hash only the analysis ID to stay consistent with Equals; a null item hashes to
            // zero.
            return obj?.AnalysisId.GetHashCode() ?? default(int);
        }

        #region Private Members

        // An empty list that is shared by objects without inputs or outputs - not to be modified

        private static readonly ReadOnlyCollection<Guid> EmptyCollection = new ReadOnlyCollection<Guid>(new List<Guid>());

        /// <summary>
        /// The backing fields, not the Inputs and Outputs properties, are the serialized members;
        /// WCF sets them directly and bypasses the constructor, so the null to empty conversion is
        /// not applied to received data.
        /// </summary>
        [DataMember]
        private readonly ReadOnlyCollection<Guid> _inputs;
        [DataMember]
        private readonly ReadOnlyCollection<Guid> _outputs;
        #endregion
    }
}
