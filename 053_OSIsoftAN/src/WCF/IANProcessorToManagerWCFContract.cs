namespace OSIsoft.AN.WCF
{
    using System.ServiceModel;

    /// <summary>
    /// Service interface for a processor to communicate with the Analysis Engine Manager
    /// </summary>
    [ServiceContract(ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign)]
    internal interface IANProcessorToManagerWCFContract
    {
        // Status
        /// <summary>
        /// Updates the runtime status for analyses.
        /// </summary>
        /// <param name="analysesStatusList">The analyses status list.</param>
        [OperationContract(IsOneWay = true)]
        void UpdateRuntimeStatusForAnalyses(ANAnalysisRuntimeStatusList analysesStatusList);

        /// <summary>
        /// Updates the recalculation completion status for analyses.
        /// </summary>
        /// <param name="analysesRecalculationCompletionStatusList">The analyses recalculation completion status list.</param>
        [OperationContract(IsOneWay = true)]
        void UpdateRecalculationCompletionStatusForAnalyses(
            ANAnalysisRecalculationCompletionResultList analysesRecalculationCompletionStatusList);

        // Enqueue work
        /// <summary>
        /// Queues the analyses identified in the recalculation set for backfilling.
        /// </summary>
        /// <param name="recalculationSet">The recalculation set.</param>
        [OperationContract(IsOneWay = true)]
        void QueueAnalysesForBackfilling(ANValidatedRecalculationSet recalculationSet);
    }
}
