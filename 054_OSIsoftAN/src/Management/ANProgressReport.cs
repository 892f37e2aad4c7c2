/*
 * Carries one progress update for an operation: progress, optional error, report type and, for
 * cancel reports, the job status behind it. Identity data (name, ID, submit time, requester) lives
 * in an ANProgressReportTemplate, so several reports can share one template. Properties are set in
 * the constructors except ReportType and CancellationStatus, which callers set through
 * initializers.
 */
using OSIsoft.AN.WCF;
using System;

namespace OSIsoft.AN.Management
{
    internal class ANProgressReport
    {
        /// <summary>
        /// Shared with any other report built from the same template, so a rename through
        /// OperationName shows up in all of them.
        /// </summary>
        private ANProgressReportTemplate _template;

        public bool AllowOperationNameUpdate { get; private set; }
        public double Progress { get; private set; }
        public string Error { get; private set; }
        public string OperationName {
            get
            {
                return this._template.OperationName;
            }
        }

        /// <summary>
        /// The localized completion text unless the operationCompletedText constructor supplies
        /// another.
        /// </summary>
        public string OperationCompletedText { get; } = LocalizedResources.P_OperationComplete;
        public Guid OperationID
        {
            get
            {
                return this._template.OperationID;
            }
        }
        public DateTime? OperationSubmitTime
        {
            get
            {
                return this._template.OperationSubmitTime;
            }
        }
        public string RequestedBy
        {
            get
            {
                return this._template.RequestedBy;
            }
        }

        /// <summary>
        /// Type here resolves to the nested enum, not System.Type.
        /// </summary>
        public Type ReportType { get; set; } = Management.ANProgressReport.Type.Unknown;
        public CancellationJobStatus CancellationStatus { get; set; } = null;
        /// <summary>
        /// True only for a cancel report whose job status has a queued job ID.
        /// </summary>
        public bool IsCancellationByJobId { get {
                return ReportType == Type.CancelRecalculationOrBackfilling &&  this.CancellationStatus?.QueuedJobId != null;
            } }

        internal enum Type { Unknown, QueueRecalculationOrBackfilling, CancelRecalculationOrBackfilling}

        public ANProgressReport(string operationName, Guid operationID, double progress, DateTime? operationSubmitTime, string requestedBy, bool allowNameUpdate = false)
        {
            _template = new ANProgressReportTemplate(operationName, operationID, operationSubmitTime, requestedBy);
            this.Progress = progress;
            this.AllowOperationNameUpdate = allowNameUpdate;
        }
        
        /// <summary>
        /// An error report without an ID gets a fresh Guid, so it never matches an existing
        /// operation.
        /// </summary>
        public ANProgressReport(string operationName, string error, DateTime? operationSubmitTime, string requestedBy, bool allowNameUpdate = false) : 
            this(operationName, error, operationSubmitTime, requestedBy, Guid.NewGuid(), allowNameUpdate) { }

        /// <summary>
        /// Error reports leave Progress at 0.
        /// </summary>
        public ANProgressReport(string operationName, string error, DateTime? operationSubmitTime, string requestedBy, Guid operationID, bool allowNameUpdate)
        {
            _template = new ANProgressReportTemplate(operationName, operationID, operationSubmitTime, requestedBy);
            this.Error = error;
            this.AllowOperationNameUpdate = allowNameUpdate;
        }

        public ANProgressReport(ANProgressReportTemplate template, double progress, bool allowNameUpdate = false) : this(template, progress, LocalizedResources.P_OperationComplete, allowNameUpdate) { }

        /// <summary>
        /// Creates a report with the specified progress.
        /// </summary>
        public ANProgressReport(ANProgressReportTemplate template, double progress, string operationCompletedText, bool allowNameUpdate = false)
        {
            _template = template;
            this.Progress = progress;
            this.OperationCompletedText = operationCompletedText;
            this.AllowOperationNameUpdate = allowNameUpdate;
        }
    }

    /// <summary>
    /// Identity part of a report; only OperationName can change after construction.
    /// </summary>
    internal class ANProgressReportTemplate
    {
        public ANProgressReportTemplate(string operationName, Guid operationID, DateTime? operationStartTime, string requestedBy)
        {
            this.OperationName = operationName;
            this.OperationID = operationID;
            // The start-time argument is stored as the submit time.
            this.OperationSubmitTime = operationStartTime;
            this.RequestedBy = requestedBy;
        }

        public string OperationName { get; set; }
        public Guid OperationID { get; private set; }
        public DateTime? OperationSubmitTime { get; private set; }
        public string RequestedBy { get; private set; }
    }
}
