using System;

namespace OSIsoft.AN.Analysis.Calculation
{
    ///<summary>
    /// Calculation Engine tracker for execution progress.
    ///</summary>
    internal interface IANExecutionProgressTracker<TProgress, TCompletion>
    {
        /// <summary>
        /// Checks if the execution has been canceled.
        /// </summary>
        bool IsCancelled { get; }

        /// <summary>
        /// Checks if the execution has been suspended.
        /// </summary>
        bool IsSuspended { get; }

        /// <summary>
        ///  Get the progress reporting wait time.
        /// </summary>
        TimeSpan ReportProgressWaitTime { get; }

        /// <summary>
        /// Report the execution progress at the wait interval for the tracker.
        /// </summary>
        /// <param name="state">Progress state to report.</param>
        void ReportProgress(TProgress state);

        /// <summary>
        /// Report the execution completion to the tracker.
        /// </summary>
        /// <param name="completionArgs">Completion state to report.</param>
        void ReportCompletion(TCompletion completionArgs);
    }

}
