namespace OSIsoft.AN.WCF
{
    using System.ServiceModel;
    using OSIsoft.AN;

    /// <summary>
    /// The interface used by internal clients to send WCF calls to the analysis manager
    /// </summary>
    /// <remarks>Consumers SHOULD assume that the method calls are thread-safe when using an instance of ANProcessorToManagerWCFClient, because different threads would use different transport channels off the same proxy.</remarks>
    internal class ANProcessorToManagerWCFClient : ANWCFClientBase<IANProcessorToManagerWCFContract>, IANProcessorToManagerWCFContract
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="clientConfigurator">The configuration of the WCF channel.</param>
        public ANProcessorToManagerWCFClient(IANWCFClientConfigurator<IANProcessorToManagerWCFContract> clientConfigurator)
            : base(clientConfigurator)
        {
        }

        #region from IANProcessWCFContract

        /// <summary>
        /// Updates the runtime status of the analyses
        /// </summary>
        /// <param name="analysesStatusList">The list of analyses status used to update the analyses status.</param>
        public void UpdateRuntimeStatusForAnalyses(ANAnalysisRuntimeStatusList analysesStatusList)
        {
            // Each call is forwarded through ProxyCallWithRetry in the base class. The argument
            // list is sent as given.
            ProxyCallWithRetry(proxy => proxy.UpdateRuntimeStatusForAnalyses(analysesStatusList));
        }

        /// <inheritdoc/>
        public void UpdateRecalculationCompletionStatusForAnalyses(ANAnalysisRecalculationCompletionResultList analysesRecalculationCompletionStatusList)
        {
            // Completion results are forwarded unchanged to the manager.
            ProxyCallWithRetry(proxy => proxy.UpdateRecalculationCompletionStatusForAnalyses(analysesRecalculationCompletionStatusList));
        }

        /// <inheritdoc/>
        public void QueueAnalysesForBackfilling(ANValidatedRecalculationSet recalculationSet)
        {
            // The set is expected to be already validated; it is passed on without further checks
            // here.
            ProxyCallWithRetry(proxy => proxy.QueueAnalysesForBackfilling(recalculationSet));
        }

        #endregion from IANProcessWCFContract
    }
}
