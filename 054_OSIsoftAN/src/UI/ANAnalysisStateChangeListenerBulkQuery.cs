namespace OSIsoft.AN.UI
{
    using System.Collections.Generic;
    using System.Linq;
    using OSIsoft.AF.Analysis;
    using OSIsoft.AN.Service;
    using OSIsoft.AN.WCF;

    /// <summary> 
    /// Provides static bulk operations for ANAnalysisStateChangeListener.
    /// </summary>
    internal class ANAnalysisStateChangeListenerBulkQuery : IANBulkStatusQuery
    {
        /// <summary>
        /// The singleton instance of ANAnalysisStateChangeListenerBulkQuery.
        /// </summary>
        public static readonly ANAnalysisStateChangeListenerBulkQuery Instance = new ANAnalysisStateChangeListenerBulkQuery();
     
        /// <summary>
        /// Constructor.
        /// </summary>
        private ANAnalysisStateChangeListenerBulkQuery()
        { 
        }

        /// <summary>
        /// Gets a list of values indicating if the analyses are enabled.
        /// </summary>
        /// <param name="statusListeners">The analyses to get the enable status for.</param>
        /// <returns>A collection of whether or not each analysis is enabled, in the order of the input.  Use CurrentStatus to determine if it is AppliedStatus or EffectiveStatus.</returns>   
        /// <exception cref="OSIsoft.AN.WCF.ANInternalErrorException" />     
        /// <exception cref="System.ServiceModel.CommunicationException" />   
        /// <exception cref="System.TimeoutException">The operation timed out.</exception>    
        public IList<bool> GetStatus(IList<IANAnalysisStateChangeListener> statusListeners)
        {
            // Every listener must be an ANAnalysisStateChangeListener, or the cast throws when the
            // array is built; the array keeps the input order, which the returned flags follow.
            var analyses = statusListeners.Cast<ANAnalysisStateChangeListener>().Select(s => s.AFAnalysis).ToArray();
            return ANAnalysisStatusHelper.GetStatus(analyses);
        }

        /// <summary>
        /// Gets an WCF object representing the analyses for StateChangedListener.
        /// </summary>
        /// <param name="statusListeners">The analyses to get the state object for.</param>
        /// <returns>An ANAnalysisStateRequestList WCF object representing the ANAnalysisStateChangeListener.</returns>
        /// <remarks>This is used for the SubscribeAnalysisStatusChanged bulk operation.</remarks>   
        public ANAnalysisStateRequestList GetStateRequestList(IEnumerable<IANAnalysisStateChangeListener> statusListeners)
        {
            // The cast runs lazily, so a listener of another type surfaces as an exception only
            // when the request list enumerates the sequence.
            return new ANAnalysisStateRequestList(statusListeners.Cast<ANAnalysisStateChangeListener>().Select(s => s.AFAnalysis));
        }
    }
}
