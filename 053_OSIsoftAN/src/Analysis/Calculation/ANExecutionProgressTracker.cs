/*
 * Implements the progress-tracker interface through settable delegates. Each query or report calls
 * its delegate if one is set. An unset cancel or suspend function reads as false, and an unset
 * report action does nothing, so an executor using this tracker with no delegates runs to the end
 * unchallenged.
 */
using System;

namespace OSIsoft.AN.Analysis.Calculation
{
    internal class ANExecutionProgressTracker<TProgress, TCompletion> : IANExecutionProgressTracker<TProgress, TCompletion>
    {
        public Func<bool> IsCancelledFunction { get; set; }

        public Func<bool> IsSuspendedFunction { get; set; }

        public Action<TProgress> ReportProgressAction { get; set; }

        public Action<TCompletion> ReportCompletionAction { get; set; }

        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public TimeSpan ReportProgressWaitTime { get; set; }

        public bool IsCancelled
        {
            get
            {
                if (this.IsCancelledFunction == null)
                {
                    return false;
                }

                // Evaluated on every read, so the executor polls the current answer before each
                // event.
                return this.IsCancelledFunction();
            }
        }

        public bool IsSuspended
        {
            get
            {
                if (this.IsSuspendedFunction == null)
                {
                    return false;
                }

                return this.IsSuspendedFunction();
            }
        }

        public void ReportProgress(TProgress state)
        {
            if (this.ReportProgressAction != null)
            {
                this.ReportProgressAction(state);
            }
        }

        public void ReportCompletion(TCompletion completionArgs)
        {
            if (this.ReportCompletionAction != null)
            {
                this.ReportCompletionAction(completionArgs);
            }
        }
    }
}
