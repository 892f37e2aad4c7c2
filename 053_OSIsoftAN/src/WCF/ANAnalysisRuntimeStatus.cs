using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Holds a set of parameters which can be modified dynamically at runtime
    /// </summary>
    [DataContract]
    internal class ANAnalysisRuntimeStatus : IExtensibleDataObject, IEquatable<ANAnalysisRuntimeStatus>
    {
        /// <summary>
        /// Initialises a new instance of ANAnalysisRuntimeStatus for an analysis with defauly analysis status.
        /// Since the status of the analysis is not known to the creator of this type, it returns the default status.
        /// Default status is AnalysisStatus.None.
        /// </summary>
        /// <param name="analysisID">An analysis ID.</param>
        public ANAnalysisRuntimeStatus(Guid analysisID)
            : this(analysisID, null as string, null as string, AnalysisStatusInService.None)
        {
        }

        /// <summary>
        /// Initialises a new instance of ANAnalysisRuntimeStatus for an analysis with the given analysis status.
        /// </summary>
        /// <param name="analysisID">An analysis ID.</param>
        /// <param name="status">An analysis status.</param>
        public ANAnalysisRuntimeStatus(Guid analysisID, AnalysisStatusInService status)
            : this(analysisID, status, false)
        {
        }

        /// <summary>
        /// Initialises a new instance of ANAnalysisRuntimeStatus for an analysis with the given analysis status.
        /// </summary>
        /// <param name="analysisID">An analysis ID.</param>
        /// <param name="status">An analysis status.</param>
        /// <param name="isDeleted">True if the analysis associated with the status is deleted.</param>
        public ANAnalysisRuntimeStatus(Guid analysisID, AnalysisStatusInService status, bool isDeleted)
            : this(analysisID, null as string, null as string, status)
        {
            // The chained constructor sets IsDeleted to false, so this line must run after it for
            // the flag to survive.
            IsDeleted = isDeleted;
        }

        /// <summary>
        /// Initialises a new instance of ANAnalysisRuntimeStatus with given runtime status.
        /// </summary>
        /// <param name="analysisID">An analysis ID.</param>
        /// <param name="analysisName">An analysis name</param>
        /// <param name="db">The analysis database name</param>
        /// <param name="status">Analysis status.</param>
        public ANAnalysisRuntimeStatus(Guid analysisID, string analysisName, string db, AnalysisStatusInService status)
            : this(analysisID, analysisName, db, status, null as ANAnalysisError)
        {
        }

        /// <summary>
        /// Initialises a new instance of ANAnalysisRuntimeStatus with given runtime status.
        /// </summary>
        /// <param name="analysisID">An analysis ID.</param>
        /// <param name="status">Analysis status.</param>
        /// <param name="error">The error to be associated with the status.</param>
        public ANAnalysisRuntimeStatus(Guid analysisID, AnalysisStatusInService status, ANAnalysisError error)
            : this(analysisID, null as string, null as string, status, error)
        {
        }

        /// <summary>
        /// Initialises a new instance of ANAnalysisRuntimeStatus with given runtime status.
        /// </summary>
        /// <param name="analysisID">An analysis ID.</param>
        /// <param name="analysisName">An analysis name</param>
        /// <param name="db">The analysis database name</param>
        /// <param name="status">An analysis status.</param>
        /// <param name="error">The error to be associated with the status (can be null).</param>
        public ANAnalysisRuntimeStatus(Guid analysisID, string analysisName, string db, AnalysisStatusInService status, ANAnalysisError error)
        {
            // Name, database and error may all be null; the Equals method and ErrorCount allow for
            // that.
            ID = analysisID;
            AnalysisName = analysisName;
            Database = db;
            Status = status;
            ErrorState = error;
            IsDeleted = false;
        }

        /// <summary>
        /// Copies every member except Status, which is replaced. ExtensionData is carried over so
        /// members this version does not know still go back out on the wire.
        /// </summary>
        internal ANAnalysisRuntimeStatus(ANAnalysisRuntimeStatus runtimeStatus, AnalysisStatusInService status)
        {
            ID = runtimeStatus.ID;
            AnalysisName = runtimeStatus.AnalysisName;
            Database = runtimeStatus.Database;
            Status = status;
            ErrorState = runtimeStatus.ErrorState;
            IsDeleted = runtimeStatus.IsDeleted;
            ExtensionData = runtimeStatus.ExtensionData;
        }

        /// <summary>
        /// The ID has a private setter and is fixed after construction.
        /// </summary>
        [DataMember]
        public Guid ID { get; private set; }

        [DataMember]
        public AnalysisStatusInService Status { get; private set; }

        /// <summary>
        /// Null means no error. ErrorCount treats null as 0.
        /// </summary>
        [DataMember]
        public ANAnalysisError ErrorState { get; set; }

        [DataMember]
        public string AnalysisName { get; private set; }

        [DataMember]
        public string Database { get; set; }

        [DataMember]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// True if runtime state has error
        /// </summary>
        public bool IsError
        {
            // This is derived and not a DataMember, so it is never sent. The receiver works it out
            // again from ErrorState.
            get { return ErrorCount > 0; }
        }

        /// <summary>
        /// Count of current errors
        /// </summary>
        public int ErrorCount
        {
            // An ErrorState with an empty ErrorList also counts as 0, so IsError is false for it.
            get { return ErrorState == null ? 0 : ErrorState.ErrorList.Count; }
        }

        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ANAnalysisRuntimeStatus other)
        {
            // ErrorState is compared in both directions, so two null errors count as equal. A null
            // on just one side, or unequal errors, gives false. Strings are compared by value, and
            // two null names are equal.
            if (other == null || ID != other.ID || Status != other.Status ||
                AnalysisName != other.AnalysisName || Database != other.Database ||
                IsDeleted != other.IsDeleted || (ErrorState != null && !ErrorState.Equals(other.ErrorState) ||
                (other.ErrorState != null && !other.ErrorState.Equals(ErrorState))))
                return false;
            return true;
        }
    }
};
