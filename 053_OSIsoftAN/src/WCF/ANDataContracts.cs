namespace OSIsoft.AN.WCF
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.Serialization;

    using OSIsoft.AF;
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Time;

    /// <summary>
    /// An up-to-date list of active analyses.
    /// </summary>
    [DataContract]
    internal class ANActiveAnalysesDataContract : IExtensibleDataObject
    {
        /// <summary>
        /// One shared empty list for the parameterless constructor. Sharing it is harmless because
        /// it is read-only.
        /// </summary>
        private static readonly ReadOnlyCollection<ANActiveAnalysisData> EmptyCollection = new ReadOnlyCollection<ANActiveAnalysisData>(new List<ANActiveAnalysisData>());

        internal ANActiveAnalysesDataContract(List<ANActiveAnalysisData> data)
        {
            // Wraps the caller's list without copying, so later changes to that list show through
            // Items. A null list makes the wrapper constructor throw.
            Items = new ReadOnlyCollection<ANActiveAnalysisData>(data);
        }

        internal ANActiveAnalysesDataContract()
        {
            Items = EmptyCollection;
        }

        [DataMember]
        public ReadOnlyCollection<ANActiveAnalysisData> Items { get; private set; }

        /// <summary>
        /// Builds a new dictionary on every access. It throws if two items share an AnalysisId.
        /// </summary>
        public IReadOnlyDictionary<Guid, ANActiveAnalysisData> ItemsAsDictionary => Items.ToDictionary(data => data.AnalysisId);

        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// A data structure containing all statistics data for the analysis service, including the calculation engine statistics, the plug-in report data and a summary.
    /// </summary>
    [DataContract]
    internal class AnalysisServiceStatistics
    {
        [DataMember]
        public ANCalculationEngineStatisticsDataContract ServiceStatistics { get; set; }

        [DataMember]
        public ANPlugInReportsDataContract PlugInStatistics { get; set; }

        [DataMember]
        public List<ANReportData> ServiceSummary { get; set; }
    }

    [DataContract]
    internal class ANAnalysesConfigurationStatistics : IExtensibleDataObject
    {
        /// <summary>
        /// Enum member names double as dictionary keys and are compared with plug-in names, so
        /// renaming a member changes which plug-ins are matched and what keys go over the wire.
        /// </summary>
        public enum AnalysisRuleName
        {
            Other,
            PerformanceEquation,
            EventFrame,
            Rollup,
            AnalysisSQC,
        }

        public enum TimeRuleName
        {
            Other,
            Periodic,
            Natural
        }

        public enum StatusName
        {
            Other,
            Running,
            Error,
            Suspended
        }

        private static readonly string[] AnalysisRuleNames = Enum.GetNames(typeof(AnalysisRuleName));

        private static readonly string[] TimeRuleNames = Enum.GetNames(typeof(TimeRuleName));

        private static readonly string[] StatusNames = Enum.GetNames(typeof(StatusName));

        /// <summary>
        /// Every enum name is pre-seeded with 0, so the ++ calls in AddAnalysisConfiguration never
        /// hit a missing key.
        /// </summary>
        public ANAnalysesConfigurationStatistics()
        {
            AnalysisRuleToAnalysesCount = new Dictionary<string, int>();
            foreach (var name in ANAnalysesConfigurationStatistics.AnalysisRuleNames)
            {
                AnalysisRuleToAnalysesCount.Add(name, 0);
            }

            TimeRuleToAnalysesCount = new Dictionary<string, int>();
            foreach (var name in ANAnalysesConfigurationStatistics.TimeRuleNames)
            {
                TimeRuleToAnalysesCount.Add(name, 0);
            }

            StatusToAnalysesCount = new Dictionary<string, int>();
            foreach (var name in ANAnalysesConfigurationStatistics.StatusNames)
            {
                StatusToAnalysesCount.Add(name, 0);
            }

            RankToCalculationCount = new Dictionary<int, int>();
        }

        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Dictionary<string, int> TimeRuleToAnalysesCount { get; private set; }

        [DataMember]
        public Dictionary<string, int> AnalysisRuleToAnalysesCount { get; private set; }

        [DataMember]
        public Dictionary<string, int> StatusToAnalysesCount { get; private set; }

        /// <summary>
        /// A dictionary of dependency ranks (id for cohorts) and number of analyses in each.
        /// </summary>
        [DataMember]
        public Dictionary<int, int> RankToCalculationCount { get; private set; }

        /// <summary>
        /// Number of analyses configured that have references to analysis templates (through the concept of analysis rule or time rule).
        /// <seealso cref="AFAnalysisRule.SupportsTemplates"/>
        /// <seealso cref="AFAnalysisRule.Template"/>
        /// </summary>
        [DataMember]
        public int NumAnalysesFromTemplate { get; set; }

        /// <summary>
        /// Number of analyses where the analysis rule does not reference an analysis template.
        /// <seealso cref="AFAnalysisRule.SupportsTemplates"/>
        /// <seealso cref="AFAnalysisRule.Template"/>
        /// </summary>
        [DataMember]
        public int NumAnalysesWithNoTemplate { get; set; }

        /// <summary>
        /// Number of analyses with OverrideTimeRule=true. This stresses that these analyses may
        /// carry a different time rule than what is set in their analysis templates.
        /// <seealso cref="AFAnalysisRule.Template"/>
        /// <seealso cref="AFAnalysisRuleSubscriber.OverrideTimeRule"/>
        /// <seealso cref="AFAnalysisRuleSubscriber.IsTimeRuleDefinedByTemplate"/>
        /// </summary>
        [DataMember]
        public int NumAnalysesWithOverriddenTimeRule { get; set; }

        /// <summary>
        /// Number of analyses that have their outputs time context set to triggeringTimeContext.
        /// <see cref="ANTimeContext.TriggerTime"/>
        /// </summary>
        [DataMember]
        public int NumAnalysesWithTriggerTimeOutput { get; set; }

        /// <summary>
        /// Number of analyses that have their outputs time context set to ExecutionTime.
        /// <see cref="ANTimeContext.ExecutionTime"/>
        /// </summary>
        [DataMember]
        public int NumAnalysesWithExecutionTimeOutput { get; set; }

        /// <summary>
        /// Number of analyses that have their outputs time context set to FixedPositiveOffset.
        /// <see cref="ANTimeContext.FixedPositiveOffset"/>
        /// </summary>
        [DataMember]
        public int NumAnalysesWithFixedPositiveOffsetOutput { get; set; }

        /// <summary>
        /// Number of analyses that have their outputs time context set to FixedNegativeOffset.
        /// <see cref="ANTimeContext.FixedNegativeOffset"/>
        /// </summary>
        [DataMember]
        public int NumAnalysesWithFixedNegativeOffsetOutput { get; set; }

        /// <summary>
        /// Number of analyses that have their outputs time context set to VariablePastOffset.
        /// <see cref="ANTimeContext.VariableNegativeOffset"/>
        /// </summary>
        [DataMember]
        public int NumAnalysesWithVariablePastOffsetOutput { get; set; }

        /// <summary>
        /// Number of analyses that have their outputs time context set to ValidOtherTime.
        /// <see cref="ANTimeContext.ValidOtherTime"/>
        /// </summary>
        [DataMember]
        public int NumAnalysesWithValidOtherTimeOutput { get; set; }

        /// <summary>
        /// Number of analyses that have only outputs not saving history.
        /// </summary>
        [DataMember]
        public int NumOfAnalysesWithOnlyOutputsNotSavingHistory { get; set; }

        /// <summary>
        /// Number of analyses that have outputs saving history.
        /// </summary>
        [DataMember]
        public int NumOfAnalysesWithOutputsSavingHistory { get; set; }

        /// <summary>
        /// Number of all outputs not saving history that are used as inputs by analyses.
        /// </summary>
        [DataMember]
        public int TotalNumOfOutputsNotSavingHistoryUsedAsInputs { get; set; }

        /// <summary>
        /// Number of analyses that all their input outputs are not saving history.
        /// </summary>
        [DataMember]
        public int NumOfAnalysesWithOnlyOutputsNotSavingHistoryUsedAsInputs { get; set; }

        /// <summary>
        /// Number of analyses that at least one input is saving history.
        /// </summary>
        [DataMember]
        public int NumOfAnalysesWithOutputsSavingHistoryUsedAsInputs { get; set; }

        /// <summary>
        /// Total number of outputs not saving history.
        /// </summary>
        [DataMember]
        public int TotalNumOfOutputsNotSavingHistory { get; set; }

        /// <summary>
        /// Total number of outputs saving history.
        /// </summary>
        [DataMember]
        public int TotalNumOfOutputsSavingHistory { get; set; }

        /// <summary>
        /// Adds one analysis to every tally. Null or deleted analyses are skipped entirely. Rank
        /// and status are counted only for Running, Error and Suspended, so Other stays 0 here.
        /// </summary>
        public void AddAnalysisConfiguration(ANCalculationConfigurationStatistics calcConfig, ANAnalysesConfigurationStatistics.StatusName status)
        {
            var analysis = calcConfig.AnalysisInstance;
            if (analysis == null || analysis.IsDeleted)
            {
                return;
            }

            AnalysisRuleToAnalysesCount[GetAnalysisRuleKey(analysis)]++;
            TimeRuleToAnalysesCount[GetTimeRuleKey(analysis)]++;

            if (analysis.Template != null)
            {
                NumAnalysesFromTemplate++;

                if (!analysis.IsTimeRuleDefinedByTemplate)
                {
                    NumAnalysesWithOverriddenTimeRule++;
                }
            }
            else
            {
                NumAnalysesWithNoTemplate++;
            }

            // Time contexts without a case below are not counted in any output-time bucket.
            ANTimeContext timeContextType = ANTimeContextParser.GetTimeContext(analysis.OutputTime);
            switch (timeContextType)
            {
                case ANTimeContext.TriggerTime:
                    NumAnalysesWithTriggerTimeOutput++;
                    break;
                case ANTimeContext.ExecutionTime:
                    NumAnalysesWithExecutionTimeOutput++;
                    break;
                case ANTimeContext.FixedPositiveOffset:
                    NumAnalysesWithFixedPositiveOffsetOutput++;
                    break;
                case ANTimeContext.FixedNegativeOffset:
                    NumAnalysesWithFixedNegativeOffsetOutput++;
                    break;
                case ANTimeContext.VariableNegativeOffset:
                    NumAnalysesWithVariablePastOffsetOutput++;
                    break;
                case ANTimeContext.ValidOtherTime:
                    NumAnalysesWithValidOtherTimeOutput++;
                    break;
            }

            // "WithAnalysisDR" counts feed the not-saving-history totals, and "WithoutAnalysisDR"
            // counts feed the saving ones.
            TotalNumOfOutputsNotSavingHistory += calcConfig.NumberOfOutputsWithAnalysisDR;
            TotalNumOfOutputsSavingHistory += calcConfig.NumberOfOutputsWithoutAnalysisDR;
            TotalNumOfOutputsNotSavingHistoryUsedAsInputs += calcConfig.NumberOfInputsWithAnalysisDR;

            if (calcConfig.AreAllOutputsNotSavingHistory)
            {
                NumOfAnalysesWithOnlyOutputsNotSavingHistory++;
            }
            else
            {
                NumOfAnalysesWithOutputsSavingHistory++;
            }

            if (calcConfig.AreAllInputsFromOutputsNotSavingHistory)
            {
                NumOfAnalysesWithOnlyOutputsNotSavingHistoryUsedAsInputs++;
            }
            else
            {
                NumOfAnalysesWithOutputsSavingHistoryUsedAsInputs++;
            }

            // add analysis to overall statistics
            if (status == StatusName.Running)
            {
                // Ranks are not pre-seeded, so a missing rank starts at 0 through TryGetValue.
                int existingCount = 0;
                RankToCalculationCount.TryGetValue(calcConfig.DependencyRank, out existingCount);
                RankToCalculationCount[calcConfig.DependencyRank] = existingCount + 1;
                StatusToAnalysesCount[StatusName.Running.ToString()]++;
            }
            else if (status == StatusName.Error)
            {
                StatusToAnalysesCount[StatusName.Error.ToString()]++;
            }
            else if (status == StatusName.Suspended)
            {
                StatusToAnalysesCount[StatusName.Suspended.ToString()]++;
            }
        }

        /// <summary>
        /// A plug-in name that matches no enum member, or a missing plug-in, maps to "Other". The
        /// match is case-sensitive.
        /// </summary>
        private static string GetAnalysisRuleKey(AFAnalysis analysis)
        {
            if (analysis.AnalysisRulePlugIn != null)
            {
                var ruleName = analysis.AnalysisRulePlugIn.Name;
                if (AnalysisRuleNames.Contains(ruleName))
                {
                    return ruleName;
                }
            }

            return AnalysisRuleName.Other.ToString();
        }

        private static string GetTimeRuleKey(AFAnalysis analysis)
        {
            if (analysis.TimeRulePlugIn != null)
            {
                var ruleName = analysis.TimeRulePlugIn.Name;
                if (TimeRuleNames.Contains(ruleName))
                {
                    return ruleName;
                }
            }

            return TimeRuleName.Other.ToString();
        }
    }

    /// <summary>
    /// A result of a recalculation query.
    /// </summary>
    [DataContract]
    internal class ANRecalculationCompletionResult: IExtensibleDataObject, IEquatable<ANRecalculationCompletionResult>
    {
        /// <summary>
        /// LastUpdatedTime is taken at construction, so two results built from identical arguments
        /// at different moments are not equal.
        /// </summary>
        public ANRecalculationCompletionResult(Guid id, Guid requestId, ANRecalculationCompletionStatus status, string error = null)
        {
            ID = id;
            RequestID = requestId;
            Status = status;
            Error = error;
            LastUpdatedTime = DateTime.UtcNow;
        }

        [DataMember]
        public Guid ID { get; private set; }

        [DataMember]
        public Guid RequestID { get; private set; }

        [DataMember]
        public ANRecalculationCompletionStatus Status { get; private set; }

        [DataMember]
        public string Error { get; private set; }

        [DataMember]
        public DateTime LastUpdatedTime { get; private set; }

        #region Interface implementation

        public ExtensionDataObject ExtensionData { get; set; }

        public bool Equals(ANRecalculationCompletionResult other)
        {
            if (other == null || ID != other.ID ||
                Status != other.Status ||
                LastUpdatedTime != other.LastUpdatedTime ||
                Error != other.Error ||
                RequestID != other.RequestID)
            {
                return false;
            }

            return true;
        }

        #endregion Interface implementation
    }

    /// <summary>
    /// A list of Analysis Recalculation Completion results.
    /// </summary>
    [DataContract]
    internal class ANAnalysisRecalculationCompletionResultList : IExtensibleDataObject
    {
        /// <summary>
        /// Null is rejected here. The list is wrapped without copying.
        /// </summary>
        public ANAnalysisRecalculationCompletionResultList(IList<ANRecalculationCompletionResult> results)
        {
            if (results == null)
            {
                throw new ArgumentNullException(nameof(results));
            }

            _readOnlyItems = new ReadOnlyCollection<ANRecalculationCompletionResult>(results);
        }

        [DataMember]
        private ReadOnlyCollection<ANRecalculationCompletionResult> _readOnlyItems;

        public IList<ANRecalculationCompletionResult> Items => _readOnlyItems;

        #region Interface implementation

        public ExtensionDataObject ExtensionData { get; set; }

        #endregion Interface implementation
    }

    /// <summary>
    /// Data structure contains all information for an analysis recalculation request.
    /// </summary>
    [DataContract]
    internal class ANRecalculationCompletionArgs : IExtensibleDataObject
    {
        /// <summary>
        /// True only when at least one output attribute ID is present. Null counts the same as
        /// empty.
        /// </summary>
        public bool RequiresCacheTrim => OutputAttributeIDs != null && OutputAttributeIDs.Any();

        #region Interface implementation

        [DataMember]
        public Guid AnalysisId { get; set; }

        [DataMember]
        public Guid RequestId { get; set; }

        [DataMember]
        public IEnumerable<Guid> OutputAttributeIDs { get; set; }

        [DataMember]
        public DateTime EvaluationFromTime { get; set; }

        [DataMember]
        public DateTime CompletionTime { get; set; }

        [DataMember]
        public Guid EventFrameToContinueID { get; set; }

        [DataMember]
        public bool IsEventFrameToContinueRecovered { get; set; }

        [DataMember]
        public bool RecalculateDependentAnalyses { get; set; }

        [DataMember]
        public HashSet<Guid> RecalculationContext { get; set; }

        [DataMember]
        public AFTimeRange RecalculatedTimeRange { get; set; }

        [DataMember]
        public ANRecalculationType RecalculationType { get; set; }

        [DataMember]
        public double ElapsedTimeInMilliSeconds { get; set; }

        [DataMember]
        public ANRecalculationStatus Status { get; set; }

        [DataMember]
        public ANSecurityIdentity RequestingUser { get; set; }

        [DataMember]
        public string Message { get; set; }

        public ExtensionDataObject ExtensionData { get; set; }

        #endregion Interface implementation

        /// <summary>
        /// EventFrameToContinueID is always reset to empty here. Message takes only the first
        /// error's message, or null when there are none.
        /// </summary>
        public static ANRecalculationCompletionArgs GetCompletionArgsFromState(ANRecalculationState state, ANRecalculationType type)
        {
            return new ANRecalculationCompletionArgs
            {
                AnalysisId = state.ID,
                RequestId = state.RequestId,
                EvaluationFromTime = state.EndTime, //Use recalc completion time as EvaluationFromTime of next incremental recalc
                CompletionTime = state.CompletionTime,
                EventFrameToContinueID = Guid.Empty,
                RecalculationType = type,
                Status = state.Status,
                Message = state.ErrorList?.FirstOrDefault()?.Message
            };
        }

        public override string ToString()
        {
            // Empty or null ID collections print as an empty string instead of failing in
            // string.Join.
            return $"AnalysisId:{AnalysisId} " + $"EvaluationFromTime:{EvaluationFromTime} " + $"EventFrameToContinueID:{EventFrameToContinueID} " +
                   $"IsEventFrameToContinueRecovered:{IsEventFrameToContinueRecovered} " + $"CompletionTime:{CompletionTime} " +
                   $"AttributeIDList:{(RequiresCacheTrim ? string.Join(",", OutputAttributeIDs) : string.Empty)} " + $"ElapsedTimeInMilliSeconds:{ElapsedTimeInMilliSeconds} " +
                   $"RecalculationType:{RecalculationType} " + $"RecalculatedTimeRange:{RecalculatedTimeRange.ToString()} " +
                   $"RecalculationContext:" +
                   $"{(RecalculationContext != null && RecalculationContext.Any() ? string.Join(",", RecalculationContext) : string.Empty)} " + $"RecalculationStatus:{Status}";
        }
    }
}
