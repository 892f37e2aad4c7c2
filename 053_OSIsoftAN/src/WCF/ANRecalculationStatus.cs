namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// The different status values for a recalculation request
    /// </summary>
    internal enum ANRecalculationStatus
    {
        /// <summary>
        /// Indicates that the recalculation request has an unknown status since the requested recalc job did not exist
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Indicates that the recalculation request has been queued
        /// </summary>
        Queued,

        /// <summary>
        /// Indicates that the recalculation request has been dequeued for execution
        /// </summary>
        InProgress,

        /// <summary>
        /// Indicates that you can query the error message, if any, produced during the recalculation
        /// </summary>
        Error,

        /// <summary>
        /// Indicates that the recalculation request has been completed successfully
        /// </summary>
        Completed,

        /// <summary>
        /// Indicates that the recalculation for the queue id has been cancelled
        /// </summary>
        Cancelled,

        /// <summary>
        /// Indicates that the request is in a suspended state
        /// </summary>
        Suspended,

        /// <summary>
        /// Indicates that the recalculation request is in a pending state for running additional serial jobs
        /// </summary>
        PendingCompletion,

        /// <summary>
        /// Indicates that there were error(s) encountered when saving output
        /// </summary>
        Warning,

        /// <summary>
        /// A cancellation was asked for and the recalculation is stopping.
        /// </summary>
        Cancelling,
    }
}
