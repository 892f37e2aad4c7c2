/*
 * Client proxy for the manager-to-processor WCF contract; the same methods also serve the other
 * engine interfaces listed on the class. Each method forwards one call through the base class's
 * ProxyCallWithRetry and returns what the lambda captured, so the starting value comes back when
 * nothing is assigned.
 */
using System;
using System.Collections.Generic;

using OSIsoft.AN.Service;

namespace OSIsoft.AN.WCF
{
	internal class ANManagerToProcessorWCFClient: ANWCFClientBase<IANManagerToProcessorWCFContract>,
		IANManagerToProcessorWCFContract, IANManagerToProcessWCFContract, IANCalculationEngineCommon, IANCalculationEngineBase
	{
		public ANManagerToProcessorWCFClient(IANWCFClientConfigurator<IANManagerToProcessorWCFContract> wcfConfigurator) : base(wcfConfigurator)
		{
		}

		public ANCalculationServiceStatus GetStatus()
		{
			// Starts as Unknown, which is returned if the lambda never assigns a status.
			var status = ANCalculationServiceStatus.Unknown;
			ProxyCallWithRetry(proxy => status = proxy.GetStatus());
			return status;
		}

		public void Initialize(ANCalculationEngineConfigurationBase processorConfiguration)
		{
			// Passes the configuration object as given; nothing here enforces that Initialize
			// comes before StartCalculating.
			ProxyCallWithRetry(proxy => proxy.Initialize(processorConfiguration));
		}

		public void StartCalculating()
		{
			ProxyCallWithRetry(proxy => proxy.StartCalculating());
		}

		public ANCalculationEngineStatisticsDataContract GetStatistics()
		{
			ANCalculationEngineStatisticsDataContract stats = null;
			ProxyCallWithRetry(proxy => stats = proxy.GetStatistics());
			return stats;
		}

		public void UpdateParameters(ANCalculationEngineParameters parameters)
		{
			ProxyCallWithRetry(proxy => proxy.UpdateParameters(parameters));
		}

		public ANGroupRunningAnalysesDataContract GetRunningAnalyses()
		{
			ANGroupRunningAnalysesDataContract result = null;
			ProxyCallWithRetry(proxy => result = proxy.GetRunningAnalyses());
			return result;
		}

		public void StopCalculating()
		{
			// The parameterless form passes DateTime.MinValue, the earliest possible time stamp,
			// as allowEventsBeforeTimeStamp.
			StopCalculating(DateTime.MinValue);
		}

		public void StopCalculating(DateTime allowEventsBeforeTimeStamp)
		{
			ProxyCallWithRetry(proxy => proxy.StopCalculating(allowEventsBeforeTimeStamp));
		}

		public void Shutdown()
		{
			ProxyCallWithRetry(proxy => proxy.Shutdown());
		}

		public ANCalculationEngineConfigurationBase GetConfiguration()
		{
			ANCalculationEngineConfigurationBase configuration = null;
			ProxyCallWithRetry(proxy => configuration = proxy.GetConfiguration());
			return configuration;
		}

		public ANPlugInReportsDataContract GetReportsForPlugins()
		{
			// Returns the helper's result directly instead of a captured local.
			return ProxyCallWithRetry(
				proxy => proxy.GetReportsForPlugins());
		}

		public ANActiveAnalysesDataContract GetRuntimeInformationForActiveAnalyses(IEnumerable<Guid> ids)
		{
			ANActiveAnalysesDataContract data = null;
			ProxyCallWithRetry(proxy => data = proxy.GetRuntimeInformationForActiveAnalyses(ids));
			return data;
		}

		public void OnRecalculationCompleted(ANRecalculationCompletionArgs args)
		{
			ProxyCallWithRetry(proxy => proxy.OnRecalculationCompleted(args));
		}

		public string GetAnalysesRuntimeInformation(string query, string fields, ANSecurityIdentity requestingUser)
		{
			string result = null;
			// requestingUser travels with the query so the processor receives the caller's
			// identity; this client does not check it.
			ProxyCallWithRetry(proxy => result = proxy.GetAnalysesRuntimeInformation(query, fields, requestingUser));
			return result;
		}

		public ICollection<string> GetFields()
		{
			ICollection<string> result = null;
			ProxyCallWithRetry(proxy => result = proxy.GetFields());
			return result;
		}
	}
}
