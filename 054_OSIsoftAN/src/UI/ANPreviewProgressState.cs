using OSIsoft.AF.Time;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Represents the progress state during preview evaluation.
    /// </summary>
    internal class ANPreviewProgressState
    {
        /// <summary>
        /// Gets or sets the time range.
        /// </summary>
        public AFTimeRange TimeRange { get; set; }
        /// <summary>
        /// Gets or sets the last evaluation completed.
        /// </summary>
        public AFTime LastEvaluationCompleted { get; set; }
        /// <summary>
        /// Gets or sets the completed percentage.
        /// </summary>
        public double CompletedPercentage { get; set; }
        /// <summary>
        /// Gets or sets the current status.
        /// </summary>
        public ANPreviewProgressStatus Status { get; set; }
        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        public string Error { get; set; }
        /// <summary>
        /// Gets or sets the results.
        /// </summary>
        public ANPreviewResults Results { get; set; }
        /// <summary>
        /// Gets or sets the analysis evaluation summary, which includes evaluation time and execution duration for each potential Evaluation Point and each analysis.
        /// </summary>
        public ANEvaluationSummary EvaluationSummary { get; set; }
    }
}
