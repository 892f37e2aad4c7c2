using OSIsoft.AF.Time;

namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Internal class for storing AN analysis evaluation data
    /// </summary>
    class ANAnalysisEvaluationData : ANEvaluationData
    {
        /// <summary>
        /// Status information
        /// </summary>
        public EvaluationStatus Status
        {
            // Defaults to the enum's zero value until set.
            get;
            set;
        }

        /// <summary>
        /// Error information
        /// </summary>
        public string Detail
        {
            // Starts empty rather than null, so readers can use it without a null check.
            get;
            set;
        } = string.Empty;
    }
}
