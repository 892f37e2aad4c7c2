namespace OSIsoft.AN.Service
{
    using OSIsoft.AN.WCF;
    using System.Collections.Generic;

    /// <summary>
    /// Queries the state of several analysis state listeners at once.
    /// </summary>
    internal interface IANBulkStatusQuery
    {
        /// <summary>
        /// Gets the status for the specified listeners.
        /// </summary>
        /// <param name="statusListeners">The status listeners.</param>
        IList<bool> GetStatus(IList<IANAnalysisStateChangeListener> statusListeners);

        /// <summary>
        /// Gets the state request list for the specified listeners.
        /// </summary>
        /// <param name="statusListeners">The status listeners.</param>
        ANAnalysisStateRequestList GetStateRequestList(IEnumerable<IANAnalysisStateChangeListener> statusListeners);
    }
}
