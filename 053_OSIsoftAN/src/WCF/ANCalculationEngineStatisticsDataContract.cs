/*
 * Carries one calculation group's statistics across WCF: startup, analysis configuration,
 * evaluation and recalculation figures, plus a host name. The constructor rejects null parts. The
 * count properties read the status-to-count map by enum name. UpdateConfigurationStatistics
 * rewrites that map in place for clients older than V4_0, which changes what ErrorCalculationCount
 * reports afterwards.
 */
using OSIsoft.AN.Library;
using OSIsoft.AN.Service;
using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
	[DataContract]
	internal class ANCalculationEngineStatisticsDataContract: IExtensibleDataObject
	{
		/// <summary>
		/// Shared placeholder with an empty group name and freshly built statistics objects; its
		/// host name is still read from the local machine when the type is initialized.
		/// </summary>
		public static readonly ANCalculationEngineStatisticsDataContract NoData = new ANCalculationEngineStatisticsDataContract(
			String.Empty, new ANServiceStartupStatistics(), new ANAnalysesConfigurationStatistics(), new ANEvaluationStatistics(), new ANRecalculationStatistics());

		public ANCalculationEngineStatisticsDataContract(string groupName, ANServiceStartupStatistics startupStatistics, ANAnalysesConfigurationStatistics configurationData, ANEvaluationStatistics evaluationData, ANRecalculationStatistics recalculationData)
		{
			Validate.NotNull(groupName, nameof(groupName));
			Validate.NotNull(startupStatistics, nameof(startupStatistics));
			Validate.NotNull(configurationData, nameof(configurationData));
			Validate.NotNull(evaluationData, nameof(evaluationData));
			Validate.NotNull(recalculationData, nameof(recalculationData));
			ServiceStartupStatistics = startupStatistics;
			CalculationGroupName = groupName;
			// The host name is not a parameter: it comes from the machine running this
			// constructor, never from the caller.
			ServiceHostName = ANServiceHelper.GetFullMachineNameOfAbacusService();
			AnalysesConfigurationStatistics = configurationData;
			EvaluationStatistics = evaluationData;
			RecalculationStatistics = recalculationData;
		}

		[DataMember]
		public string ServiceHostName { get; private set; }

		[DataMember]
		public string CalculationGroupName { get; private set; }

		[DataMember]
		public ANServiceStartupStatistics ServiceStartupStatistics { get; private set; }

		[DataMember]
		public ANAnalysesConfigurationStatistics AnalysesConfigurationStatistics { get; private set; }

		[DataMember]
		public ANEvaluationStatistics EvaluationStatistics { get; private set; }

		[DataMember]
		public ANRecalculationStatistics RecalculationStatistics { get; private set; }

		public int RunningCalculationCount
		{
			get
			{
				int count = 0;
				// TryGetValue leaves count at 0 when the key is absent, so a status with no entry
				// reads as zero; keys are enum member names as strings.
				AnalysesConfigurationStatistics.StatusToAnalysesCount.TryGetValue(ANAnalysesConfigurationStatistics.StatusName.Running.ToString(), out count);
				return count;
			}
		}

		public int ErrorCalculationCount
		{
			get
			{
				int count = 0;
				AnalysesConfigurationStatistics.StatusToAnalysesCount.TryGetValue(ANAnalysesConfigurationStatistics.StatusName.Error.ToString(), out count);
				return count;
			}
		}

		public int SuspendedCalculationCount
		{
			get
			{
				int count = 0;
				AnalysesConfigurationStatistics.StatusToAnalysesCount.TryGetValue(ANAnalysesConfigurationStatistics.StatusName.Suspended.ToString(), out count);
				return count;
			}
		}

		/// <summary>
		/// Holds members this contract does not know, so they survive a round trip through a newer
		/// contract version.
		/// </summary>
		public ExtensionDataObject ExtensionData { get; set; }

		internal void UpdateConfigurationStatistics(ANClientVersion version)
		{
			// different versions of clients handles suspended analyses case differently
			if (version < ANClientVersion.V4_0)
			{
				int suspendedCount = 0;
				// Example: Suspended 3 and Error 2 become Error 5. Suspended keeps its 3, and a
				// missing Error key counts as 0. Nothing changes when Suspended is absent or zero.
				if (AnalysesConfigurationStatistics.StatusToAnalysesCount.TryGetValue(ANAnalysesConfigurationStatistics.StatusName.Suspended.ToString(), out suspendedCount) && suspendedCount > 0)
				{
					int errorCount = 0;
					AnalysesConfigurationStatistics.StatusToAnalysesCount.TryGetValue(ANAnalysesConfigurationStatistics.StatusName.Error.ToString(), out errorCount);
					AnalysesConfigurationStatistics.StatusToAnalysesCount[ANAnalysesConfigurationStatistics.StatusName.Error.ToString()] = errorCount + suspendedCount;
				}
			}
		}
	}
}
