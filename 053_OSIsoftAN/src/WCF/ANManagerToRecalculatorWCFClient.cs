namespace OSIsoft.AN.WCF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using OSIsoft.AF.Time;
    using OSIsoft.AN.Service;

    /// <summary>
    /// The interface used by internal clients to send WCF calls to the calculation recalculator
    /// </summary>
    internal class ANManagerToRecalculatorWCFClient : ANWCFClientBase<IANManagerToRecalculatorWCFContract>, IANManagerToRecalculatorWCFContract
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="wcfConfigurator">The configuration of the WCF channel.</param>
        public ANManagerToRecalculatorWCFClient(IANWCFClientConfigurator<IANManagerToRecalculatorWCFContract> wcfConfigurator)
            : base(wcfConfigurator)
        {
        }

        #region from IANManagerToRecalculatorWCFContract

        /// <summary>
        /// Shuts down the calculation service
        /// </summary>
        public void Shutdown()
        {
            // Every member hands its call to ProxyCallWithRetry from the base class as a lambda,
            // so the proxy call may run inside that helper rather than directly here.
            ProxyCallWithRetry(proxy => proxy.Shutdown());
        }

        /// <summary>
        /// Gets the status of the calculation service
        /// </summary>
        /// <return>Status of the calculation service</return>
        public ANCalculationServiceStatus GetStatus()
        {
            // Starts as Unknown so that value is returned if the lambda never assigns a result.
            var result = ANCalculationServiceStatus.Unknown;
            ProxyCallWithRetry(proxy => result = proxy.GetStatus());
            return result;
        }

        /// <summary>
        /// Initialize with the configuration
        /// </summary>
        /// <param name="configuration">The configuration</param>
        public void Initialize(ANCalculationEngineConfigurationBase configuration)
        {
            // The configuration is captured by the lambda and sent as it is, without being copied
            // or checked here.
            ProxyCallWithRetry(proxy => proxy.Initialize(configuration));
        }

        /// <summary>
        /// Gets the configuration for recalculation engine
        /// </summary>
        /// <returns>The configuration for recalculation engine</returns>
        public ANCalculationEngineConfigurationBase GetConfiguration()
        {
            // Stays null if the proxy call never assigns it, so callers must handle a null
            // configuration.
            ANCalculationEngineConfigurationBase configuration = null;
            ProxyCallWithRetry(proxy => configuration = proxy.GetConfiguration());
            return configuration;
        }

        /// <summary>
        /// Starts calculation
        /// </summary>
        public void StartCalculating()
        {
            ProxyCallWithRetry(proxy => proxy.StartCalculating());
        }

        /// <summary>
        /// Stops calculation
        /// </summary>
        /// <param name="allowEventsBeforeTimeStamp">Time stamp before which events will be allowed</param>
        public void StopCalculating(DateTime allowEventsBeforeTimeStamp)
        {
            ProxyCallWithRetry(proxy => proxy.StopCalculating(allowEventsBeforeTimeStamp));
        }

        /// <summary>
        /// Queues the recalculation items to be processed
        /// </summary>
        /// <param name="request">The request to recalculate</param>
        /// <param name="data">Active analyses data to be processed with the request</param>
        /// <param name="requestingUser">The requesting user</param>
        public void QueueRecalculationItems(QueueAnalysesForRecalculationRequest request, ANActiveAnalysesDataContract data, ANSecurityIdentity requestingUser)
        {
            // The request, data and user are passed through unchanged; any validation happens in
            // the receiving process.
            ProxyCallWithRetry(proxy => proxy.QueueRecalculationItems(request, data, requestingUser));
        }

        /// <summary>
        /// Queue recalculation
        /// </summary>
        /// <param name="recalculationCriteria">Analyses to be recalculate</param>
        /// <param name="jobId">ID of job (could be null)</param>
        /// <param name="requestingUser">User requesting a recalculation. This will be used to re-impersonate when running the recalc job</param>
        public void QueueRecalculation(ANRecalculationCriteria recalculationCriteria, Guid? jobId, ANSecurityIdentity requestingUser)
        {
            // jobId may be null, as the parameter description says; it is forwarded as null.
            ProxyCallWithRetry(proxy => proxy.QueueRecalculation(recalculationCriteria, jobId, requestingUser));
        }

        /// <summary>
        /// Cancels the request
        /// </summary>
        /// <param name="cancellationRequests">list of cancel requests</param>
        /// <param name="requestingUser">The actor requesting cancel</param>
        public void CancelRecalculation(IList<ANRecalculationCancelRequest> cancellationRequests, ANSecurityIdentity requestingUser)
        {
            // The list is forwarded as given; an empty list still makes the call.
            ProxyCallWithRetry(proxy => proxy.CancelRecalculation(cancellationRequests, requestingUser));
        }

        /// <summary>
        /// Cancel the queued and pending job for given analyses
        /// </summary>
        /// <param name="analyses">analyses</param>
        /// <param name="cancelJobId">job Id for judt cancel </param>
        /// <param name="requestingUser">The actor requesting cancel</param>
        public void CancelRecalculationForAnalyses(IEnumerable<Guid> analyses, Guid cancelJobId, ANSecurityIdentity requestingUser)
        {
            // The analyses sequence is enumerated when the message is serialized, not at this
            // line.
            ProxyCallWithRetry(proxy => proxy.CancelRecalculationForAnalyses(analyses, cancelJobId, requestingUser));
        }

        /// <summary>
        /// Cancel the queued and pending job for given search criteria
        /// </summary>
        /// <param name="recalculationCriteria">Criteria</param>
        /// <param name="cancelJobId">job Id for cancellation</param>
        /// <param name="requestingUser">The actor requesting cancel</param>
        public void CancelRecalculationForSearchCriteria(ANSearchCriteria recalculationCriteria, Guid cancelJobId, ANSecurityIdentity requestingUser)
        {
            ProxyCallWithRetry(proxy => proxy.CancelRecalculationForSearchCriteria(recalculationCriteria, cancelJobId, requestingUser));
        }

        /// <summary>
        /// Cancel the queued and pending job for given jobId
        /// </summary>
        /// <param name="queueJobId">job id of queue job</param>
        /// <param name="cancelJobId">job id for judt cancel</param>
        /// <param name="requestingUser">The actor requesting cancel</param>
        public void CancelRecalculationForJob(Guid queueJobId, Guid cancelJobId, ANSecurityIdentity requestingUser)
        {
            ProxyCallWithRetry(proxy => proxy.CancelRecalculationForJob(queueJobId, cancelJobId, requestingUser));
        }

        /// <inheritdoc />
        public ANValidatedRecalculationSet VerifyAnalysesForRecalculation(ANUnvalidatedRecalculationSet recalculationSet, ANSecurityIdentity requestingUser)
        {
            ANValidatedRecalculationSet result = null;
            // result stays null if the call never assigns it.
            ProxyCallWithRetry(proxy => result = proxy.VerifyAnalysesForRecalculation(recalculationSet, requestingUser));
            return result;
        }

        /// <inheritdoc />
        public ANRecalculationStateForAnalysisList GetRecalculationStateForAnalyses(ANAnalysisStateRequest stateRequest)
        {
            ANRecalculationStateForAnalysisList result = null;
            // result stays null if the call never assigns it.
            ProxyCallWithRetry(proxy => result = proxy.GetRecalculationStateForAnalyses(stateRequest));
            return result;
        }

        /// <summary>
        /// Recalculation Statistics
        /// </summary>
        /// <returns>ANRecalculationEngineStatisticsDataContract</returns>
        public ANRecalculationEngineStatisticsDataContract GetStatistics()
        {
            ANRecalculationEngineStatisticsDataContract result = null;
            // Returns null, not NoData, when the call never assigns a result.
            ProxyCallWithRetry(proxy => result = proxy.GetStatistics());
            return result;
        }

        /// <summary>
        /// Recalculate the analyses with the given time range
        /// </summary>
        /// <param name="analyses">Analyses to be recalculate</param>
        /// <param name="timeRange">Time range to be backfilled/recalculated</param>
        /// <param name="mode">Indicate the mode of recalculation</param>
        /// <param name="jobId">ID of the job</param>
        /// <param name="requestingUser">Analysis owner</param>
        /// <param name="recalculateDependent">Indicates whether to recalculate dependent analysis</param>
        public void QueueRecalculationForTimeRange(IEnumerable<Guid> analyses, AFTimeRange timeRange, ANRecalculationMode mode, System.Guid jobId, ANSecurityIdentity requestingUser, bool recalculateDependent)
        {
            // timeRange and recalculateDependent are forwarded untouched; the receiving engine
            // decides how to use them.
            ProxyCallWithRetry(proxy => proxy.QueueRecalculationForTimeRange(analyses, timeRange, mode, jobId, requestingUser, recalculateDependent));
        }

        /// <inheritdoc />
        public void UpdateParameters(ANRecalculationEngineParameters parameters)
        {
            // The parameters are sent to the engine as given.
            ProxyCallWithRetry(proxy => proxy.UpdateParameters(parameters));
        }
        #endregion from IANManagerToRecalculatorWCFContract
    }
}
