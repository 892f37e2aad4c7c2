/*
 * Client proxy for the client-to-manager WCF contract. Each method wraps one contract call in a
 * lambda and hands it to the base class's ProxyCallWithRetry, adding no logic of its own, and
 * arguments pass through unchanged. Two styles appear. Some methods capture the result in a local
 * assigned inside the lambda. Others return the value the helper hands back.
 */
using OSIsoft.AF.Time;
using System;
using System.Collections.Generic;

namespace OSIsoft.AN.WCF
{
	internal class ANClientToManagerWCFClient : ANWCFClientBase<IANClientToManagerWCFContract>,
		IANClientToManagerWCFContract
	{
		public ANClientToManagerWCFClient(IANWCFClientConfigurator<IANClientToManagerWCFContract> wcfConfigurator) : base(wcfConfigurator)
		{
		}

		public ANServiceStatusDataContract GetServiceStatus()
		{
			// The local is captured by the closure so the reply can leave the delegate; it stays
			// null unless the lambda runs and assigns it.
			ANServiceStatusDataContract result = null;
			ProxyCallWithRetry(proxy => result = proxy.GetServiceStatus());
			return result;
		}

		public ANCalculationEngineStatisticsDataContract GetServiceStatistics()
		{
			ANCalculationEngineStatisticsDataContract result = null;
			ProxyCallWithRetry(proxy => result = proxy.GetServiceStatistics());
			return result;
		}

		public ANAnalysisStates FindAnalysesStatesByPage(string databaseName, int pageIndex, int pageSize, AnalysisStatusInService status, out int count)
		{
			ANAnalysisStates result = null;
			// An out parameter cannot be used inside a lambda, so the count goes through this
			// captured local and is copied to count only after the helper returns.
			int tempCount = 0;
			ProxyCallWithRetry(proxy => result = proxy.FindAnalysesStatesByPage(databaseName, pageIndex, pageSize, status, out tempCount));
			count = tempCount;
			return result;
		}

		public IList<KeyValuePair<AnalysisStatusInService, int>> GetAnalysesStatusCounts(string databaseName)
		{
			IList<KeyValuePair<AnalysisStatusInService, int>> result = null;
			ProxyCallWithRetry(proxy => result = proxy.GetAnalysesStatusCounts(databaseName));
			return result;
		}

		public ANGroupRunningAnalysesDataContract GetRunningAnalyses()
		{
			ANGroupRunningAnalysesDataContract result = null;
			ProxyCallWithRetry(proxy => result = proxy.GetRunningAnalyses());
			return result;
		}

		public ANAnalysisServiceLoadData GetServiceLoad()
		{
			ANAnalysisServiceLoadData result = null;
			ProxyCallWithRetry(proxy => result = proxy.GetServiceLoad());
			return result;
		}

		public ANValidatedRecalculationSetList GetAnalysesToBeRecalculated(ANRecalculationTriggerDataContract trigger)
		{
			ANValidatedRecalculationSetList result = null;
			ProxyCallWithRetry(proxy => result = proxy.GetAnalysesToBeRecalculated(trigger));
			return result;
		}

		public GetJobStatusResponse GetJobStatus(Guid id)
		{
			// Uses the helper's value-returning form, so no captured local is needed.
			return	ProxyCallWithRetry(
				proxy => proxy.GetJobStatus(id));
		}

		public GetJobStatusesResponse GetJobStatuses()
		{
			return ProxyCallWithRetry(
				proxy => proxy.GetJobStatuses());
		}

		public void CancelRecalculationRequests(ANRecalculationCancelRequestList recalculationCancelRequestList)
		{
			ProxyCallWithRetry(
				proxy =>
				{
					proxy.CancelRecalculationRequests(recalculationCancelRequestList);
				});
		}

		public CancelRecalculationResponse CancelRecalculationForAnalyses(IEnumerable<Guid> analyses)
		{
			return ProxyCallWithRetry(
				 proxy => proxy.CancelRecalculationForAnalyses(analyses));
		}

		public CancelRecalculationResponse CancelRecalculationForSearchCriteria(ANSearchCriteria recalculationCriteria)
		{
			return ProxyCallWithRetry(
				proxy => proxy.CancelRecalculationForSearchCriteria(recalculationCriteria));
		}

		public CancelRecalculationResponse CancelRecalculationForJob(Guid jobId)
		{
			return ProxyCallWithRetry(
				proxy => proxy.CancelRecalculationForJob(jobId));
		}

		public ANValidatedRecalculationSetList VerifyAnalysesForRecalculation(ANUnvalidatedRecalculationSet recalculationSet)
		{
			ANValidatedRecalculationSetList result = null;
			ProxyCallWithRetry(
				proxy => result = proxy.VerifyAnalysesForRecalculation(recalculationSet));
			return result;
		}

		public ANAnalysisStates GetStateForAnalyses(ANAnalysisStateRequestList stateRequestList)
		{
			ANAnalysisStates result = null;
			ProxyCallWithRetry(
				proxy => result = proxy.GetStateForAnalyses(stateRequestList));
			return result;
		}

		public void UpdateGlobalConfiguration()
		{
			// Sends no arguments and reads no reply; the manager is only told to act.
			ProxyCallWithRetry(proxy => proxy.UpdateGlobalConfiguration());
		}

		public ANPlugInReportsDataContract GetReportsForPlugins()
		{
			return ProxyCallWithRetry(
				proxy => proxy.GetReportsForPlugins());
		}

		public List<ANReportData> GetReportsForService()
		{
			return ProxyCallWithRetry(
				proxy => proxy.GetReportsForService());
		}

		/// <summary>
		/// needToSortByRank is forwarded to the service as the caller gives it.
		/// </summary>
		public QueueAnalysesForRecalculationResponse QueueAnalysesForRecalculation(ANValidatedRecalculationSetList recalculationSet, bool needToSortByRank = false)
		{
			return ProxyCallWithRetry(
				proxy => proxy.QueueAnalysesForRecalculation(recalculationSet, needToSortByRank));
		}

		public QueueAnalysesForRecalculationResponse QueueRecalculation(ANRecalculationCriteria recalculationCriteria)
		{
			return ProxyCallWithRetry(
				proxy => proxy.QueueRecalculation(recalculationCriteria));
		}

		public bool CheckRecalculationPermission()
		{
			return ProxyCallWithRetry(
				proxy => proxy.CheckRecalculationPermission());
		}

		public ANServiceConfigurationDataContract GetServiceConfiguration()
		{
			return ProxyCallWithRetry(
				proxy => proxy.GetServiceConfiguration());
		}

		public void UpdateServiceConfiguration(ANServiceConfigurationDataContract serviceConfiguration)
		{
			ProxyCallWithRetry(proxy => proxy.UpdateServiceConfiguration(serviceConfiguration));
		}

		/// <summary>
		/// The analysis ids, time range, mode and dependent flag are passed as given; this client
		/// checks none of them.
		/// </summary>
		public QueueAnalysesForRecalculationResponse QueueRecalculationForTimeRange(IEnumerable<Guid> analyses, AFTimeRange timeRange, ANRecalculationMode mode, bool recalculateDependent)
		{
			return ProxyCallWithRetry(
				 proxy => proxy.QueueRecalculationForTimeRange(analyses, timeRange, mode, recalculateDependent));
		}

		/// <summary>
		/// Returns the service's string reply for the given system name and endpoint; this client
		/// neither checks the Uri nor interprets the text.
		/// </summary>
		public string TestExternalSystemConnection(string system, Uri endpointUri)
		{
			return ProxyCallWithRetry(
				 proxy => proxy.TestExternalSystemConnection(system, endpointUri));
		}

		/// <summary>
		/// Query and fields are forwarded as raw strings; unlike the manager-to-processor form,
		/// this contract carries no requestingUser argument.
		/// </summary>
		public string GetAnalysesRuntimeInformation(string query, string fields)
		{
			return ProxyCallWithRetry(
				 proxy => proxy.GetAnalysesRuntimeInformation(query, fields));
		}

		public ICollection<string> GetFields()
		{
			ICollection<string> result = null;
			// Same captured-local pattern as above: the method returns null if the lambda never
			// assigns result.
			ProxyCallWithRetry(proxy => result = proxy.GetFields());
			return result;
		}
	}
}
