using System.Collections;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Sorts analyses by recalculation status; both arguments must be IANAnalysisViewable or the
    /// casts throw.
    /// </summary>
    internal class RecalculationStatusComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            var analysisX = (IANAnalysisViewable)x;
            var analysisY = (IANAnalysisViewable)y;

            double xValue = ConvertStatusToDouble(analysisX.RuntimeInformation.RecalculationStatusCollection.CurrentStatus);
            double yValue = ConvertStatusToDouble(analysisY.RuntimeInformation.RecalculationStatusCollection.CurrentStatus);
            // Ascending order gives in progress, then error, completed, idle, and pending
            // completion last.
            return xValue.CompareTo(yValue);
        }

        /// <summary>
        /// to Compare 2 status, they will be converted into double, and  double compared. 
        /// PendingCompletion @ 4
        /// Completed @ 2
        /// Error @ 1
        /// Not Set (=0) @ 3
        /// In Progress @ 0-1 depends on percentComplete
        /// </summary>
        private static double ConvertStatusToDouble(ANRecalculationStatusViewModel status)
        {
            // Order of checks matters: the first matching flag decides the rank if several are
            // set.
            if (status.IsPendingCompletion)
                return 4;
            else if (status.IsCompleted)
                return 2;
            else if (status.IsInError)
                return 1;
            else if (status.IsQueuedOrInProgress)
                return 0d + (status.ProgressValue / 100d);
            else // Not currently doing anything, either before processing or not yet
                return 3;
        }
    }
}
