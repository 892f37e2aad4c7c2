using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Internal class for fields that will pass to clients.(datacontract implementation)
    /// </summary>
    [DataContract]
    internal class ANRecalculationState : IExtensibleDataObject, IEquatable<ANRecalculationState>
    {
        /// <summary>
        /// The backing DateTime fields are the serialized members. The public time properties
        /// convert them to local time when read and store assigned values as given.
        /// </summary>
        [DataMember]
        private DateTime _startTime;
        [DataMember]
        private DateTime _endTime;
        [DataMember]
        private DateTime _completionTime;
        [DataMember]
        private DateTime _lastTimeStampWritten;
        [DataMember]
        private ReadOnlyCollection<ANAnalysisErrorInfo> _readOnlyErrors;

        public ANRecalculationState()
        {
            // Starts with an empty, non-null error list, so ErrorList and Equals never see null on
            // a freshly built state.
            this._readOnlyErrors = new ReadOnlyCollection<ANAnalysisErrorInfo>(Array.Empty<ANAnalysisErrorInfo>());
        }

        /// <summary>
        /// Copy constructor. A null source gives a default state with an empty error list.
        /// </summary>
        public ANRecalculationState(ANRecalculationState other)
        {
            if (other != null)
            {
                this.ID = other.ID;
                this.JobId = other.JobId;
                this.RequestId = other.RequestId;
                this.Status = other.Status;
                this.StatusOrder = other.StatusOrder;
                this.CompletedEventCount = other.CompletedEventCount;
                this.LastTimeStampWritten = other.LastTimeStampWritten;
                this.StartTime = other.StartTime;
                this.EndTime = other.EndTime;
                this.CompletionTime = other.CompletionTime;
                this.EstimatedTimeRemainingInSeconds = other.EstimatedTimeRemainingInSeconds;
                // The setter wraps the source's error list rather than cloning its entries, so
                // both states share the same ANAnalysisErrorInfo objects.
                this.ErrorList = other.ErrorList;
            }
            else
            {
                this._readOnlyErrors = new ReadOnlyCollection<ANAnalysisErrorInfo>(Array.Empty<ANAnalysisErrorInfo>());
            }
        }

        /// <summary>
        /// Analysis ID of the job
        /// </summary>
        [DataMember]
        public Guid ID { get; set; }

        /// <summary>
        /// The job id for the recalculation.
        /// </summary>
        [DataMember]
        public Guid RequestId { get; set; }

        /// <summary>
        /// Status of the recalculation job
        /// </summary>
        [DataMember]
        public ANRecalculationStatus Status { get; set; }

        /// <summary>
        /// Whether it was manual request or automatic one(Bulkload)
        /// </summary>
        [DataMember]
        public ANRecalculationType Type { get; set; }

        /// <summary>
        /// User that is requesting the recalculation
        /// </summary>
        [DataMember]
        public string RequestedBy { get; set; }

        /// <summary>
        /// Detail about the requested recalculation - eg time range
        /// </summary>
        [DataMember]
        public string AuditDetail { get; set; }


        /// <summary>
        /// Order of submission of recalculations for the job
        /// </summary>
        [DataMember]
        public long StatusOrder { get; set; }

        /// <summary>
        /// Job id if the status is running or completed
        /// </summary>
        [DataMember]
        public Nullable<Guid> JobId { get; set; }

        /// <summary>
        /// Number of completed analysis events
        /// </summary>
        [DataMember]
        public int CompletedEventCount { get; set; }



        /// <summary>
        /// Start Time of the recalculation
        /// </summary>
        public DateTime StartTime
        {
            // The getter returns local time, so a stored UTC value reads back shifted. Equals and
            // ProgressValue both compare these converted values.
            get { return _startTime.ToLocalTime(); }
            set { _startTime = value; }
        }

        public IList<ANAnalysisErrorInfo> ErrorList
        {
            get {
                // Guards against a null field after deserialization, because DataContract
                // serialization does not run the constructor.
                return this._readOnlyErrors ?? new ReadOnlyCollection<ANAnalysisErrorInfo>(Array.Empty<ANAnalysisErrorInfo>());
            }
            set {
                // Assigning null stores an empty list instead, so the getter never hands out null.
                this._readOnlyErrors = new ReadOnlyCollection<ANAnalysisErrorInfo>(value ?? Array.Empty<ANAnalysisErrorInfo>());
            }
        }

        /// <summary>
        /// End Time of the recalculation
        /// </summary>
        public DateTime EndTime
        {
            get { return _endTime.ToLocalTime(); }
            set { _endTime = value; }
        }

        /// <summary>
        /// Completion Time of the recalculation
        /// </summary>
        public DateTime CompletionTime
        {
            get { return _completionTime.ToLocalTime(); }
            set { _completionTime = value; }
        }

        /// <summary>
        /// Last Time stamp written in recalculation 
        /// </summary>
        public DateTime LastTimeStampWritten
        {
            get { return _lastTimeStampWritten.ToLocalTime(); }
            set { _lastTimeStampWritten = value; }
        }

        /// <summary>
        /// Estimate of the time remaining to complete recalculation
        /// </summary>
        [DataMember]
        public int EstimatedTimeRemainingInSeconds { get; set; }


        /// <summary>
        /// Progress of the Recalculation in percent: (LastTimeStampWritten - StartTime)/(EndTime - StartTime) * 100
        /// </summary>
        public double ProgressValue { get { return GetProgressValue(new AFTimeRange(StartTime, EndTime), LastTimeStampWritten); } }


        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Percent of the time range already written, limited to 0 to 100. For example, with a 10
        /// hour range and the last evaluation 2.5 hours after the start, the result is 25.
        /// </summary>
        public static double GetProgressValue(AFTimeRange timeRange, AFTime lastEvaluation)
        {
            var totalTimeInSeconds = timeRange.Span.TotalSeconds;
            if (lastEvaluation <= timeRange.StartTime)
            {
                // Any evaluation at or before the start counts as no progress, even when the range
                // is empty.
                return 0;
            }
            else if (totalTimeInSeconds == 0 || lastEvaluation >= timeRange.EndTime)
            {
                // An empty range would otherwise divide by zero, so any evaluation after its start
                // counts as complete.
                return 100;
            }
            else
            {
                var processedTimeInSeconds = lastEvaluation.UtcSeconds - timeRange.StartTime.UtcSeconds;
                return (processedTimeInSeconds / totalTimeInSeconds) * 100;
            }
        }

        /// <summary>
        /// Compares fields one by one, and compares error lists by position, so the same errors in
        /// a different order are not equal. Type, RequestedBy and AuditDetail are not compared.
        /// </summary>
        public bool Equals(ANRecalculationState other)
        {
            bool sameState = other != null && ID == other.ID && JobId == other.JobId && RequestId == other.RequestId
                && Status == other.Status && StatusOrder == other.StatusOrder && CompletedEventCount == other.CompletedEventCount
                && LastTimeStampWritten == other.LastTimeStampWritten && StartTime == other.StartTime && EndTime == other.EndTime
                && CompletionTime == other.CompletionTime && EstimatedTimeRemainingInSeconds == other.EstimatedTimeRemainingInSeconds 
                && ErrorList.Count == other.ErrorList.Count; //check list too
            if (!sameState)
            {
                return false;
            }

            // Matching counts were checked above, so indexing other.ErrorList here stays within
            // bounds.
            for (int i = 0; i < ErrorList.Count; i++)
            {
                if (!ErrorList[i].Equals(other.ErrorList[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override string ToString()
        {
            return string.Format("AnalysisId:{0} JobId:{1} RequestId:{2} Status:{3}",
                this.ID, this.JobId, this.RequestId, this.Status);
        }
    }
}
