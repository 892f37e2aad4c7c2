/*
 * Defines the in-process statistics for one analysis and the serializable error records reported
 * for analyses. ANCalculationConfigurationStatistics is a plain holder that
 * ANAnalysesConfigurationStatistics.AddAnalysisConfiguration reads to tally counts by rule, status
 * and dependency rank. ANAnalysisError groups a list of ANAnalysisErrorInfo entries under an
 * analysis ID and a tick timestamp, with every constructor chaining to the one that checks and
 * wraps the list. ANAnalysisErrorInfo captures code, severity, source and parameters from an
 * ANExceptionWrapper, keeps the raw message only for console-app errors, and looks up an en-US
 * message text only for errors raised by the analysis service.
 */
namespace OSIsoft.AN.WCF
{
    using System;
    using System.Runtime.Serialization;

    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Data;

    using SDK = OSIsoft.AF;
    /// <summary>
    /// Analysis run time configuration output data structure including current config and status info
    /// </summary>
    internal class ANCalculationConfigurationStatistics
    {
        /// <summary>
        /// AddAnalysisConfiguration skips the whole entry when this is null or the analysis is
        /// deleted.
        /// </summary>
        public SDK.Analysis.AFAnalysis AnalysisInstance { get; set; }

        public bool AreAllOutputsNotSavingHistory { get; set; }
        public bool AreAllInputsFromOutputsNotSavingHistory { get; set; }
        /// <summary>
        /// Used as the key of RankToCalculationCount, and only for analyses counted as running.
        /// </summary>
        public int DependencyRank { get; set; }

        /// <summary>
        /// Number of outputs of the analyses that are not saving history (e.g DR).
        /// </summary>
        public int NumberOfOutputsWithAnalysisDR { get; set; }

        /// <summary>
        /// Number of outputs of the analyses that are saving history.
        /// </summary>
        public int NumberOfOutputsWithoutAnalysisDR { get; set; }

        /// <summary>
        /// Number of inputs of the analyses that are coming from the outputs of other analyses that are not saving history.
        /// </summary>
        public int NumberOfInputsWithAnalysisDR { get; set; }

        /// <summary>
        /// Number of inputs of the analyses that are not coming from the outputs of other analyses not saving history.
        /// </summary>
        public int NumberOfInputsWithoutAnalysisDR { get; set; }

        public ANCalculationConfigurationStatistics()
        {
        }
    }

    /// <summary>
    /// A data structure for analysis error.
    /// </summary>
    [DataContract]
    internal class ANAnalysisError : IExtensibleDataObject, IEquatable<ANAnalysisError>
    {
        [DataMember]
        private System.Collections.ObjectModel.ReadOnlyCollection<ANAnalysisErrorInfo> _readOnlyErrors;

        public ANAnalysisError(Guid analysisID)
            : this(analysisID, new System.Collections.Generic.List<ANAnalysisErrorInfo>())
        {
        }

        public ANAnalysisError(Guid analysisID, ANExceptionWrapper exceptionWrapper)
            : this(analysisID, new System.Collections.Generic.List<ANAnalysisErrorInfo>()
                        {
                                new ANAnalysisErrorInfo(exceptionWrapper)
                        })
        {
        }

        /// <summary>
        /// Materializes the projection with ToList so the wrapped collection holds fixed
        /// ANAnalysisErrorInfo objects rather than a query that reruns on each read.
        /// </summary>
        public ANAnalysisError(Guid analysisID, System.Collections.Generic.IEnumerable<ANExceptionWrapper> exceptionWrappers)
            : this(analysisID, System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(exceptionWrappers, wrapper => new ANAnalysisErrorInfo(wrapper))))
        {
        }

        public ANAnalysisError(Guid analysisID, System.Collections.Generic.IList<ANAnalysisErrorInfo> errors)
            : this(analysisID, errors, System.DateTime.UtcNow.Ticks)
        {
        }

        /// <summary>
        /// Throws ArgumentNullException for a null list; an empty list is accepted and gives an
        /// error with no entries, as the single-argument constructor does.
        /// </summary>
        public ANAnalysisError(Guid analysisID, System.Collections.Generic.IList<ANAnalysisErrorInfo> errors, long timeStamp)
        {
            if (errors == null)
            {
                throw new ArgumentNullException(nameof(errors));
            }

            this.ID = analysisID;

            // ReadOnlyCollection wraps the caller's list without copying it, so later changes to
            // that list still show through ErrorList.
            this._readOnlyErrors = new System.Collections.ObjectModel.ReadOnlyCollection<ANAnalysisErrorInfo>(errors);

            this.TimeStamp = timeStamp;
        }

        public System.Collections.Generic.IList<ANAnalysisErrorInfo> ErrorList => this._readOnlyErrors;

        [DataMember]
        public Guid ID { get; private set; }

        [DataMember]
        public long TimeStamp { get; private set; }

        #region Interface implementation

        public ExtensionDataObject ExtensionData { get; set; }

        public bool Equals(ANAnalysisError other)
        {
            // Cheap field checks run first; the timestamp is part of equality, so the same errors
            // recorded at different ticks are not equal.
            if (other == null ||
                this.ID != other.ID ||
                this.ErrorList.Count != other.ErrorList.Count ||
                this.TimeStamp != other.TimeStamp)
            {
                return false;
            }

            for (int i = 0; i < this.ErrorList.Count; i++)
            {
                // An entry that is null in this list is skipped, so it matches whatever the other
                // list holds at that position.
                if (this.ErrorList[i] != null &&
                    !this.ErrorList[i].Equals(other.ErrorList[i]))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Interface implementation
    }

    /// <summary>
    /// A data structure for analysis error info.
    /// </summary>
    [DataContract]
    internal class ANAnalysisErrorInfo : IExtensibleDataObject, IEquatable<ANAnalysisErrorInfo>
    {
        /// <summary>
        /// Copies ErrorStringArg into a new array so Parameters no longer depends on the wrapper's
        /// sequence afterwards.
        /// </summary>
        public ANAnalysisErrorInfo(ANExceptionWrapper wrapper)
            : this(wrapper.ExceptionObject.Message,
                    wrapper.ExceptionObject.ErrorCode,
                    wrapper.Source,
                    (int)wrapper.ExceptionObject.Severity,
                    wrapper.ExceptionObject.IsSdkError,
                    System.Linq.Enumerable.ToArray(wrapper.ExceptionObject.ErrorStringArg))
        {
        }

        internal ANAnalysisErrorInfo(string msg, int code, ANErrorSource source, int severity, bool afsdkError, string[] parameters)
        {
            this.Source = source;

            this.Code = code;

            this.Parameters = parameters;

            this.Severity = severity;

            this.IsAFSDKError = afsdkError;

            // For any other source Message stays null, and Equals compares it as such.
            if (source == ANErrorSource.ConsoleApp)
            {
                this.Message = msg;
            }

            // Error message can be retrieved during the WCF call to record failed status.
            try
            {
                if (source == ANErrorSource.AnalysisService)
                {
                    // The code is turned into a CalculationError member name and used as the
                    // resource key; the fixed en-US culture gives the same text whatever the
                    // service's current culture. If the code names no member, the key is missing
                    // or the lookup throws, ErrorMessage stays null.
                    this.ErrorMessage =
                        LocalizedResources.ResourceManager.GetString(Enum.GetName(typeof(CalculationError), code), System.Globalization.CultureInfo.GetCultureInfo("en-US"));
                }
            }
            catch
            {
                // Do nothing if failure to retrieve the error message
            }
        }

        /// <summary>
        /// Same field rules as the other constructor, except the message text is taken as given
        /// rather than looked up, so it is set for every source.
        /// </summary>
        internal ANAnalysisErrorInfo(string msg, int code, ANErrorSource source, int severity, bool afsdkError, string[] parameters, string errorMsg)
        {
            this.Source = source;

            this.Code = code;

            this.Parameters = parameters;

            this.Severity = severity;

            this.IsAFSDKError = afsdkError;

            if (source == ANErrorSource.ConsoleApp)
            {
                this.Message = msg;
            }

            this.ErrorMessage = errorMsg;
        }

        #region Interface implementation

        [DataMember]
        public string Message { get; private set; }

        [DataMember]
        public ANErrorSource Source { get; private set; }

        [DataMember]
        public int Code { get; private set; }

        [DataMember]
        public int Severity { get; private set; }

        [DataMember]
        public bool IsAFSDKError { get; private set; }

        [DataMember]
        public string[] Parameters { get; private set; }

        [DataMember]
        public string ErrorMessage { get; private set; }

        public ExtensionDataObject ExtensionData { get; set; }

        public bool Equals(ANAnalysisErrorInfo other)
        {
            // Message is compared case-sensitively, while ErrorMessage is not compared at all.
            if (other == null ||
                string.Compare(this.Message, other.Message) != 0 ||
                this.Code != other.Code ||
                this.Severity != other.Severity ||
                this.Source != other.Source ||
                this.IsAFSDKError != other.IsAFSDKError)
            {
                return false;
            }

            if (this.Parameters.Length != other.Parameters.Length)
            {
                return false;
            }

            for (int i = 0; i < this.Parameters.Length; i++)
            {
                // Parameters, unlike Message, are compared ignoring case, so VALUE and value
                // match.
                if (string.Compare(this.Parameters[i], other.Parameters[i], true) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Interface implementation
    }
}
