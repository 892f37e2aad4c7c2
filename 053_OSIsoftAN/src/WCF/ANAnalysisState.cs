/*
 * Pairs an analysis ID with its recalculation state and runtime status as one serializable
 * contract. Constructors that omit either part fill it with a new default built from the same ID.
 * Every public constructor ends up rejecting null parts, but the properties can still be set to
 * null later, and IsEmpty and Equals both allow for that. The internal copy constructor swaps in a
 * new runtime status and keeps the other members.
 */
using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Represents the state of an analysis
    /// </summary>
    [DataContract]
    internal class ANAnalysisState : IExtensibleDataObject, IEquatable<ANAnalysisState>
    {
        public ANAnalysisState(Guid id)
            : this(id,
                   new ANRecalculationStateForAnalysis(id),
                   new ANAnalysisRuntimeStatus(id))
        {
        }

        public ANAnalysisState(Guid id, ANAnalysisRuntimeStatus runtimeStatus)
            : this(id,
                   new ANRecalculationStateForAnalysis(id),
                   runtimeStatus)
        {
        }

        public ANAnalysisState(Guid id, ANRecalculationStateForAnalysis state)
            : this(id,
                   state,
                   new ANAnalysisRuntimeStatus(id))
        {
        }

        /// <summary>
        /// The id is stored as given and is not compared with the IDs held inside the two parts.
        /// </summary>
        public ANAnalysisState(Guid id, ANRecalculationStateForAnalysis recalculationStateForAnalysis, ANAnalysisRuntimeStatus runtimeStatus)
        {
            if (recalculationStateForAnalysis == null)
                throw new ArgumentNullException("recalculationStateForAnalysis");
            if (runtimeStatus == null)
                throw new ArgumentNullException("runtimeStatus");

            //the state has id
            ID = id;
            RecalculationStateForAnalysis = recalculationStateForAnalysis;
            AnalysisRuntimeStatus = runtimeStatus;
        }

        /// <summary>
        /// Has the same null checks as the constructor above, and also keeps the extension data, so
        /// members unknown to this contract version survive when the state is rebuilt.
        /// </summary>
        public ANAnalysisState(Guid id, ANRecalculationStateForAnalysis recalculationStateForAnalysis,
                               ANAnalysisRuntimeStatus runtimeStatus, ExtensionDataObject extensionData)
        {
            if (recalculationStateForAnalysis == null)
                throw new ArgumentNullException("recalculationStateForAnalysis");
            if (runtimeStatus == null)
                throw new ArgumentNullException("runtimeStatus");

            //the state has id
            ID = id;
            RecalculationStateForAnalysis = recalculationStateForAnalysis;
            AnalysisRuntimeStatus = runtimeStatus;
            ExtensionData = extensionData;
        }

        /// <summary>
        /// Unlike the public constructors, this one does not reject a null runtimeStatus; a null
        /// state throws on member access.
        /// </summary>
        internal ANAnalysisState(ANAnalysisState state, ANAnalysisRuntimeStatus runtimeStatus)
        {
            ID = state.ID;
            RecalculationStateForAnalysis = state.RecalculationStateForAnalysis;
            ExtensionData = state.ExtensionData;
            AnalysisRuntimeStatus = runtimeStatus;
        }

        [DataMember]
        public Guid ID { get; private set; }

        [DataMember]
        public ANRecalculationStateForAnalysis RecalculationStateForAnalysis { get; set; }

        [DataMember]
        public ANAnalysisRuntimeStatus AnalysisRuntimeStatus { get; set; }

        /// <summary>
        /// True is the state is empty, which means it has default values and is empty status.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Empty means the status is missing or None and the recalculation state is missing
                // or reports IsEmpty; any other status makes the state non-empty.
                return (AnalysisRuntimeStatus == null || AnalysisRuntimeStatus.Status == AnalysisStatusInService.None) &&
                       (RecalculationStateForAnalysis == null || RecalculationStateForAnalysis.IsEmpty);
            }
        }

        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ANAnalysisState other)
        {
            // Compares ID and both parts, treating two null parts as equal; ExtensionData is not
            // compared, and Equals(object) and GetHashCode are not overridden here.
            if (other == null || ID != other.ID ||
                !(RecalculationStateForAnalysis == null ? other.RecalculationStateForAnalysis == null : RecalculationStateForAnalysis.Equals(other.RecalculationStateForAnalysis)) ||
                !(AnalysisRuntimeStatus == null ? other.AnalysisRuntimeStatus == null : AnalysisRuntimeStatus.Equals(other.AnalysisRuntimeStatus)))
            {
                return false;
            }
            return true;
        }
    }
}
