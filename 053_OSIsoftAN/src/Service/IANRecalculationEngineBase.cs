namespace OSIsoft.AN.Service
{
    using OSIsoft.AF.Time;
    using OSIsoft.AN.WCF;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// Service interface of a recalculation engine.
    /// </summary>
    [ServiceContract]
    internal interface IANRecalculationEngineBase
    {
        /// <summary>
        /// Queues the recalculation items.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="data">The active analyses data.</param>
        /// <param name="requestingUser">The requesting user.</param>
        [OperationContract(IsOneWay = true)]
        void QueueRecalculationItems(
            QueueAnalysesForRecalculationRequest request,
            ANActiveAnalysesDataContract data,
            ANSecurityIdentity requestingUser);

        /// <summary>
        /// Queues the recalculation.
        /// </summary>
        /// <param name="recalculationCriteria">The recalculation criteria.</param>
        /// <param name="jobId">The job id.</param>
        /// <param name="requestingUser">The requesting user.</param>
        [OperationContract(IsOneWay = true)]
        void QueueRecalculation(
            ANRecalculationCriteria recalculationCriteria,
            Guid? jobId,
            ANSecurityIdentity requestingUser);

        /// <summary>
        /// Queues the recalculation for time range.
        /// </summary>
        /// <param name="analyses">The analyses.</param>
        /// <param name="timeRange">The time range.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="jobId">The job id.</param>
        /// <param name="requestingUser">The requesting user.</param>
        /// <param name="recalculateDependent">flag for recalculate dependent</param>
        [OperationContract(IsOneWay = true)]
        void QueueRecalculationForTimeRange(
            IEnumerable<Guid> analyses,
            AFTimeRange timeRange,
            ANRecalculationMode mode,
            Guid jobId,
            ANSecurityIdentity requestingUser,
            bool recalculateDependent);

        /// <summary>
        /// Cancels the recalculation.
        /// </summary>
        /// <param name="cancellationRequests">The cancellation requests.</param>
        /// <param name="requestingUser">The requesting user.</param>
        [OperationContract(IsOneWay = true)]
        void CancelRecalculation(
            IList<ANRecalculationCancelRequest> cancellationRequests,
            ANSecurityIdentity requestingUser);

        /// <summary>
        /// Cancels the recalculation for analyses.
        /// </summary>
        /// <param name="analyses">The analyses.</param>
        /// <param name="cancelJobId">The cancel job id.</param>
        /// <param name="requestingUser">The requesting user.</param>
        [OperationContract(IsOneWay = true)]
        void CancelRecalculationForAnalyses(
            IEnumerable<Guid> analyses,
            Guid cancelJobId,
            ANSecurityIdentity requestingUser);

        /// <summary>
        /// Cancels the recalculation for search criteria.
        /// </summary>
        /// <param name="searchCriteria">The search criteria.</param>
        /// <param name="cancelJobId">The cancel job id.</param>
        /// <param name="requestingUser">The requesting user.</param>
        [OperationContract(IsOneWay = true)]
        void CancelRecalculationForSearchCriteria(
            ANSearchCriteria searchCriteria,
            Guid cancelJobId,
            ANSecurityIdentity requestingUser);

        /// <summary>
        /// Cancels the recalculation for job.
        /// </summary>
        /// <param name="queueJobId">The id of the queued job.</param>
        /// <param name="cancelJobId">The cancel job id.</param>
        /// <param name="requestingUser">The requesting user.</param>
        [OperationContract(IsOneWay = true)]
        void CancelRecalculationForJob(
            Guid queueJobId,
            Guid cancelJobId,
            ANSecurityIdentity requestingUser);

        /// <summary>
        /// Verifies the analyses for recalculation.
        /// </summary>
        /// <param name="unvalidatedRecalculationSet">The unvalidated recalculation set.</param>
        /// <param name="requestingUser">The requesting user.</param>
        [OperationContract]
        ANValidatedRecalculationSet VerifyAnalysesForRecalculation(
            ANUnvalidatedRecalculationSet unvalidatedRecalculationSet,
            ANSecurityIdentity requestingUser);

        /// <summary>
        /// Gets the recalculation state for analyses.
        /// </summary>
        /// <param name="stateRequest">The state request.</param>
        [OperationContract]
        ANRecalculationStateForAnalysisList GetRecalculationStateForAnalyses(ANAnalysisStateRequest stateRequest);

        /// <summary>
        /// Gets the statistics.
        /// </summary>
        [OperationContract]
        ANRecalculationEngineStatisticsDataContract GetStatistics();

        /// <summary>
        /// Updates the parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        [OperationContract]
        void UpdateParameters(ANRecalculationEngineParameters parameters);
    }
}
