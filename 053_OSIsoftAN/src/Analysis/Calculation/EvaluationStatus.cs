namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Evaluation status code
    /// </summary>
    internal enum EvaluationStatus
    {
        /// <summary>
        /// Success
        /// </summary>
        Success,

        /// <summary>
        /// Error
        /// </summary>
        Error,

        /// <summary>
        /// Skipped
        /// </summary>
        Skipped,
    }
}
