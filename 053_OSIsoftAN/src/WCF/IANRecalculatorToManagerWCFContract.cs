namespace OSIsoft.AN.WCF
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// Service interface for a recalculator to communicate with the Analysis Engine Manager
    /// </summary>
    [ServiceContract(ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign)]
    internal interface IANRecalculatorToManagerWCFContract
    {
        // Enqueue work

        /// <summary>
        /// Updates the recalculation state for analyses.
        /// </summary>
        /// <param name="recalculationStateList">The recalculation state list.</param>
        /// <param name="cancelledStates">The cancelled states.</param>
        [OperationContract]
        void UpdateRecalculationStateForAnalyses(
            ANRecalculationStateForAnalysisList recalculationStateList,
            IList<ANRecalculationState> cancelledStates);

        /// <summary>
        /// Finds the analyses states by page.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="status">The status.</param>
        /// <param name="count">Count of the total results</param>
        [OperationContract]
        ANAnalysisStates FindAnalysesStatesByPage(
            string databaseName,
            int pageIndex,
            int pageSize,
            AnalysisStatusInService status,
            out int count);

        /// <summary>
        /// Gets the analyses runtime information
        /// </summary>
        /// <param name="analysisIdList">List of analysis id to get.</param>
        [OperationContract]
        ANActiveAnalysesDataContract GetAnalysesRuntimeInformation(IEnumerable<Guid> analysisIdList);

        /// <summary>
        /// Called when a recalculation completes.
        /// </summary>
        /// <param name="args">The args.</param>
        [OperationContract]
        void OnRecalculationCompleted(ANRecalculationCompletionArgs args);

        /// <summary>
        /// Called when a recalculation is cancelled.
        /// </summary>
        /// <param name="status">The status.</param>
        [OperationContract]
        void OnRecalculationCancelled(CancellationJobStatus status);

        /// <summary>
        /// Gets the status of this service
        /// </summary>
        [OperationContract]
        ANServiceStatusDataContract GetServiceStatus();
    }
}
