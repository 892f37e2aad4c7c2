namespace OSIsoft.AN
{
    /// <summary>
    /// The results of the recalculation request
    /// </summary>
    internal enum ANRecalculationCompletionStatus
    {
        /// <summary>
        /// Recalculation request was not completed.
        /// </summary>
        None,

        /// <summary>
        /// Recalculation request was completed.
        /// </summary>
        Success,

        /// <summary>
        /// An error occurred while recalculation request was being handled.
        /// </summary>
        Error,

        /// <summary>
        /// Some/all results have warnings
        /// </summary>
        Warning,
    }
}
