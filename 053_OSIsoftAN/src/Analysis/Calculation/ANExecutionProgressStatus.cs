namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Recalculation Status - For use within recalculation mechnism
    /// </summary>
    internal enum ANExecutionProgressStatus
    {
        /// <summary>
        /// Status of the recalculation execution is unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// Recalculation execution in progress
        /// </summary>
        InProgress,

        /// <summary>
        /// Recalculation execution cancelled
        /// </summary>
        Cancelled,

        /// <summary>
        /// Recalculation execution suspended
        /// </summary>
        Suspended,

        /// <summary>
        /// Recalculation execution completed
        /// </summary>
        Completed,

        /// <summary>
        /// Recalculation execution error
        /// </summary>
        Error
    }
}
