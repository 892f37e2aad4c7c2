using System;
using System.Collections.Generic;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Implements the WCF client that allows calls to be made to an AN Calculation Manager
    /// </summary>
    internal class ANRecalculatorToManagerWCFClient : ANWCFClientBase<IANRecalculatorToManagerWCFContract>, IANRecalculatorToManagerWCFContract
    {
        /// <summary>
        /// Create a WCF client for calling methods on an AN Calculation Manager
        /// </summary>
        /// <param name="clientConfigurator">Configures the proxy channel used by the client</param>
        public ANRecalculatorToManagerWCFClient(IANWCFClientConfigurator<IANRecalculatorToManagerWCFContract> clientConfigurator) 
            : base(clientConfigurator)
        {
        }

        /// <summary>
        /// Update AN Calculation Master semaphore service with recalculation jobs
        /// </summary>
        /// <param name="recalculationStateList">Recalculation states of the analyses</param>
        /// <param name="cancelledStates">Analyses that have been cancelled in all states</param>
        public void UpdateRecalculationStateForAnalyses(ANRecalculationStateForAnalysisList recalculationStateList, IList<ANRecalculationState> cancelledStates)
        {
            // Each contract call goes through ProxyCallWithRetry, so a failed attempt can be sent
            // again. Completion, cancellation and state updates may reach the manager more than
            // once.
            ProxyCallWithRetry(proxy => proxy.UpdateRecalculationStateForAnalyses(recalculationStateList, cancelledStates));
        }

        /// <summary>
        /// Finds the analyses states for a specific analyses status
        /// </summary>
        /// <param name="databaseName">The name of the database to search</param>
        /// <param name="pageIndex">Index of the page to search</param>
        /// <param name="pageSize">The number of items for each search</param>
        /// <param name="status">The In Service status to search for (Running, Queued..)</param>
        /// <param name="count">The total count of items of the status regardless of paging</param>
        /// <returns>A subset of Analysis States</returns>
        public ANAnalysisStates FindAnalysesStatesByPage(string databaseName, int pageIndex, int pageSize, AnalysisStatusInService status, out int count)
        {
            ANAnalysisStates result = null;
            int tempCount = 0;
            // An out parameter cannot be captured inside a lambda, so the count goes through a
            // local and is copied out after the call. If every retry fails, result stays null and
            // count stays 0, unless ProxyCallWithRetry throws.
            ProxyCallWithRetry(proxy => result = proxy.FindAnalysesStatesByPage(databaseName, pageIndex, pageSize, status, out tempCount));
            count = tempCount;
            return result;
        }

        /// <summary>
        /// Finds the analysis runtime information for a set of analyses
        /// </summary>
        public ANActiveAnalysesDataContract GetAnalysesRuntimeInformation(IEnumerable<Guid> analysisIdList)
        {
            ANActiveAnalysesDataContract result = null;
            // The result is assigned inside the lambda, so only the value from the last successful
            // attempt is returned.
            ProxyCallWithRetry(proxy => result = proxy.GetAnalysesRuntimeInformation(analysisIdList));
            return result;
        }

        /// <summary>
        /// Sends notification that recalculation is completed
        /// </summary>
        /// <param name="args">Details of the completed recalculation</param>
        public void OnRecalculationCompleted(ANRecalculationCompletionArgs args)
        {
            ProxyCallWithRetry(proxy => proxy.OnRecalculationCompleted(args));
        }

        /// <summary>
        /// Gets the service status from the AN calculation server.
        /// </summary>
        /// <returns>The status of the service.</returns>
        public ANServiceStatusDataContract GetServiceStatus()
        {
            ANServiceStatusDataContract result = null;
            this.ProxyCallWithRetry(proxy => result = proxy.GetServiceStatus());
            return result;
        }

        /// <summary>
        /// Sets job tracker to acknowledge cancel request
        /// </summary>
        /// <param name="status">The cancelled job status</param>
        public void OnRecalculationCancelled(CancellationJobStatus status)
        {
            ProxyCallWithRetry(proxy => proxy.OnRecalculationCancelled(status));
        }
    }
}
