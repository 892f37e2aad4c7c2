namespace OSIsoft.AN.WCF
{
    using OSIsoft.AF.Time;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;


    /// <summary>
    /// Service interface for clients (web, plug-in, etc.) to communicate with the Analysis Engine Manager
    /// </summary>
    [ServiceContract(ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign)]
    internal interface IANClientToManagerWCFContract
    {
        // Status Methods
        /// <summary>
        /// Gets a service statistics.
        /// </summary>
        [OperationContract]
        ANCalculationEngineStatisticsDataContract GetServiceStatistics();

        /// <summary>
        /// Gets the service status.
        /// </summary>
        [OperationContract]
        ANServiceStatusDataContract GetServiceStatus();

        /// <summary>
        /// Gets the running analyses
        /// </summary>
        [OperationContract]
        ANGroupRunningAnalysesDataContract GetRunningAnalyses();

        /// <summary>
        /// Gets the analyses counts grouped by status.
        /// </summary>
        /// <param name="databaseName">The name of database.</param>
        [OperationContract]
        IList<KeyValuePair<AnalysisStatusInService, Int32>> GetAnalysesStatusCounts(string databaseName);

        /// <summary>
        /// Finds the analyses states by page.
        /// </summary>
        /// <param name="databaseName">The name of database.</param>
        /// <param name="pageIndex">The start index of the paged result.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="status">The desired analysis status.</param>
        /// <param name="count">Count of the total results</param>
        [OperationContract]
        ANAnalysisStates FindAnalysesStatesByPage(
            string databaseName,
            int pageIndex,
            int pageSize,
            AnalysisStatusInService status,
            out int count);

        /// <summary>
        /// Gets the service load.
        /// </summary>
        [OperationContract]
        ANAnalysisServiceLoadData GetServiceLoad();

        /// <summary>
        /// Gets the state for analyses.
        /// </summary>
        /// <param name="stateRequestList">The state request list.</param>
        [OperationContract]
        ANAnalysisStates GetStateForAnalyses(ANAnalysisStateRequestList stateRequestList);

        /// <summary>
        /// Gets the analyses to be recalculated based on a specific trigger.
        /// </summary>
        /// <param name="trigger">The recalculation trigger.</param>
        [OperationContract]
        ANValidatedRecalculationSetList GetAnalysesToBeRecalculated(ANRecalculationTriggerDataContract trigger);

        // Control methods

        /// <summary>
        /// Queues the analyses for recalculation.
        /// </summary>
        /// <param name="recalculationSet">The recalculation set.</param>
        /// <param name="needToSortByRank">If the value is true, it will sort the analysis by rank</param>
        [OperationContract]
        QueueAnalysesForRecalculationResponse QueueAnalysesForRecalculation(
            ANValidatedRecalculationSetList recalculationSet,
            bool needToSortByRank = false);

        /// <summary>
        /// Queues the recalculation.
        /// </summary>
        /// <param name="recalculationCriteria">The criteria for an operation to be recalculated</param>
        [OperationContract]
        QueueAnalysesForRecalculationResponse QueueRecalculation(ANRecalculationCriteria recalculationCriteria);

        /// <summary>
        /// Queues the recalculation for time range.
        /// </summary>
        /// <param name="analyses">The analyses.</param>
        /// <param name="timeRange">The time range.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="recalculateDependent">flag for recalculate dependent</param>
        [OperationContract]
        QueueAnalysesForRecalculationResponse QueueRecalculationForTimeRange(
            IEnumerable<Guid> analyses,
            AFTimeRange timeRange,
            ANRecalculationMode mode,
            bool recalculateDependent);

        /// <summary>
        /// Checks the recalculation permission.
        /// </summary>
        [OperationContract]
        bool CheckRecalculationPermission();

        /// <summary>
        /// Gets the status of a single job
        /// </summary>
        /// <param name="id">The id of the job</param>
        [OperationContract]
        GetJobStatusResponse GetJobStatus(Guid id);

        /// <summary>
        /// Gets the status of all jobs.
        /// </summary>
        [OperationContract]
        GetJobStatusesResponse GetJobStatuses();

        /// <summary>
        /// Cancels the recalculation for the specified queue IDs.
        /// </summary>
        /// <param name="recalculationCancelRequestList">The recalculation cancel request list.</param>
        [OperationContract]
        void CancelRecalculationRequests(ANRecalculationCancelRequestList recalculationCancelRequestList);

        /// <summary>
        /// Cancels the recalculation for analyses.
        /// </summary>
        /// <param name="analyses">The analyses.</param>
        [OperationContract]
        // **NOTE**: parameter name may not change in distributed environment because query parameters would be mis-mapped in WebHttpBinding
        CancelRecalculationResponse CancelRecalculationForAnalyses(IEnumerable<Guid> analyses);

        /// <summary>
        /// Cancels the recalculation for search criteria.
        /// </summary>
        /// <param name="searchCriteria">The search criteria.</param>
        [OperationContract]
        CancelRecalculationResponse CancelRecalculationForSearchCriteria(ANSearchCriteria searchCriteria);

        /// <summary>
        /// Cancels the recalculation for job.
        /// </summary>
        /// <param name="jobId">The id of the job.</param>
        [OperationContract]
        CancelRecalculationResponse CancelRecalculationForJob(Guid jobId);

        /// <summary>
        /// Updates the global configuration.
        /// </summary>
        [OperationContract]
        void UpdateGlobalConfiguration();

        /// <summary>
        /// Verifies the analyses for recalculation.
        /// </summary>
        /// <param name="recalculationSets">The recalculation sets.</param>
        [OperationContract]
        ANValidatedRecalculationSetList VerifyAnalysesForRecalculation(ANUnvalidatedRecalculationSet recalculationSets);

        /// <summary>
        /// Gets the reports for plug-ins (other than the analysis editing tool).
        /// </summary>
        [OperationContract]
        ANPlugInReportsDataContract GetReportsForPlugins();

        /// <summary>
        /// Gets the reports for service which containts the raw report data.
        /// </summary>
        [OperationContract]
        List<ANReportData> GetReportsForService();

        /// <summary>
        /// Gets the service configuration.
        /// </summary>
        [OperationContract]
        ANServiceConfigurationDataContract GetServiceConfiguration();

        /// <summary>
        /// Updates the service configuration.
        /// </summary>
        /// <param name="serviceConfiguration">The service configuration.</param>
        [OperationContract]
        void UpdateServiceConfiguration(ANServiceConfigurationDataContract serviceConfiguration);

        /// <summary>
        /// Tests the connection to an external system
        /// </summary>
        /// <param name="system">the system</param>
        /// <param name="endpointUri">the endpoint uri</param>
        [OperationContract]
        string TestExternalSystemConnection(string system, Uri endpointUri);

        /// <summary>
        /// Gets the analyses runtime information
        /// </summary>
        /// <param name="query">query to filter analyses</param>
        /// <param name="fields">fields to be returned</param>
        [OperationContract]
        string GetAnalysesRuntimeInformation(string query, string fields);

        /// <summary>
        /// Gets the fields.
        /// </summary>
        [OperationContract]
        ICollection<string> GetFields();
    }
}
