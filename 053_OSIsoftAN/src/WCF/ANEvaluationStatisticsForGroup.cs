using OSIsoft.AN.Library;
using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// A container class for summarizing the statistics associated with an analytic group.
    /// </summary>
    [DataContract]
    internal class ANEvaluationStatisticsForGroup : IExtensibleDataObject, IEquatable<ANEvaluationStatisticsForGroup>
    {
        /// <summary>
        /// Creates a new ANEvaluationStatisticsForGroup based on the provided values
        /// </summary>
        public ANEvaluationStatisticsForGroup(Guid groupID, ANExecutionInfo executionInfo, ANEvaluationCounts evaluationCounts, ANDataWriterStatistics dataWriterCounts, ANCompletedEvaluationRequestStatistics completedRequestStats, ANEvaluationSummary summary = null)
        {
            // Only summary may be omitted. The rate properties and Equals dereference these
            // members without null checks.
            Validate.NotNull(executionInfo, nameof(executionInfo));
            Validate.NotNull(evaluationCounts, nameof(evaluationCounts));
            Validate.NotNull(dataWriterCounts, nameof(dataWriterCounts));
            Validate.NotNull(completedRequestStats, nameof(completedRequestStats));

            GroupID = groupID;
            ExecutionInfo = executionInfo;
            EvaluationCounts = evaluationCounts;
            DataWriterCounts = dataWriterCounts;
            LastCompletedRequestStatistics = completedRequestStats;
            // The default summary is named from the template path, giving a name such as
            // "EvaluationSummary[Template=X]" for a template path of X.
            EvaluationSummary = summary ?? new ANEvaluationSummary(groupID, string.Format(EvaluationSummaryName, executionInfo.TemplatePath));
        }

        /// <summary>
        /// Creates a new ANEvaluationStatisticsForGroup based on the provided values
        /// </summary>
        public ANEvaluationStatisticsForGroup(Guid groupID, ANExecutionInfo executionInfo) : this(groupID, executionInfo, new ANEvaluationCounts(), new ANDataWriterStatistics(), new ANCompletedEvaluationRequestStatistics())
        {

        }

        /// <summary>
        /// Creates a new Group Statistics instance for the provided id
        /// </summary>
        internal ANEvaluationStatisticsForGroup(Guid id) : this(id, new ANExecutionInfo(), new ANEvaluationCounts(), new ANDataWriterStatistics(), new ANCompletedEvaluationRequestStatistics())
        {

        }

        /// <summary>
        /// Represents information to assist with the serialization/deserialization of instances of this type
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        #region utility properties
        public string DisplayName
        {
            get
            {
                // DataContractSerializer does not run constructors, so a deserialized instance can
                // lack ExecutionInfo.
                if (ExecutionInfo == null)
                    return $"GroupID = {GroupID}";
                return ExecutionInfo.ToString();
            }
        }
        #endregion

        #region data members
        /// <summary>
        /// The Id used to uniquely identify a group
        /// </summary>
        [DataMember]
        public Guid GroupID { get; set; }
        
        /// <summary>
        /// A rate is 0 when there is no summary or its Duration is not positive, which avoids
        /// dividing by zero. Results are truncated, so 250 evaluations over 60 s give 4.
        /// </summary>
        public int TotalEvaluationsPerSecond
            => EvaluationSummary?.Duration > TimeSpan.Zero ? (int)(EvaluationCounts.TotalEvaluationCount/EvaluationSummary.Duration.TotalSeconds) : 0;
        public int ValuesPublishedPerSecond
            => EvaluationSummary?.Duration > TimeSpan.Zero ? (int)(DataWriterCounts.ValuePublicationCount / EvaluationSummary.Duration.TotalSeconds) : 0;
        public int EventFramesPublishedPerSecond
            => EvaluationSummary?.Duration > TimeSpan.Zero ? (int)(DataWriterCounts.EventFramePublicationCount / EvaluationSummary.Duration.TotalSeconds) : 0;
        public TimeSpan CurrentLag => LastCompletedRequestStatistics.Lag;
        
        /// <summary>
        /// This is 0 when nothing was evaluated. For example, 5 skipped out of 200 gives 2.5.
        /// </summary>
        public double SkippedEvaluationPercentage
            => EvaluationCounts.TotalEvaluationCount > 0 ? ((double)EvaluationCounts.SkippedCount / EvaluationCounts.TotalEvaluationCount) * 100 : 0;

        /// <summary>
        /// Represents the Execution Info for the analytic group
        /// </summary>
        [DataMember]
        public ANExecutionInfo ExecutionInfo { get; private set; }

        /// <summary>
        /// A collection of counts associated with the evaluation history of the group
        /// </summary>
        [DataMember]
        public ANEvaluationCounts EvaluationCounts { get; private set; }

        /// <summary>
        /// A collection of counts associated with the data writer operations of the group
        /// </summary>
        [DataMember]
        public ANDataWriterStatistics DataWriterCounts { get; private set; }

        /// <summary>
        /// The most recently completed request statistics
        /// </summary>
        [DataMember]
        public ANCompletedEvaluationRequestStatistics LastCompletedRequestStatistics { get; private set; }

        /// <summary>
        /// A summary of evaluation statistics for the group
        /// </summary>
        [DataMember]
        public ANEvaluationSummary EvaluationSummary { get; private set; }

        #endregion
        /// <summary>
        /// Aggregates two evaluation stats instances together and returns the aggregated result as a new 
        /// ANEvaluationStatisticsForGroup instance
        /// </summary>
        public static ANEvaluationStatisticsForGroup AggregateOrUpdate(ANEvaluationStatisticsForGroup existingItem, ANEvaluationStatisticsForGroup newItem)
        {
            // Merging happens only when both items exist and share a GroupID. Otherwise
            // existingItem is returned unchanged, so a newItem for a different group, or any
            // newItem when existingItem is null, is dropped.
            if (existingItem != null && newItem != null && existingItem.GroupID == newItem.GroupID)
            {
                var counts = ANEvaluationCounts.Aggregate(new[] { existingItem.EvaluationCounts, newItem.EvaluationCounts });
                var dataWriterCounts = ANDataWriterStatistics.AggregateOrUpdate(new[] { existingItem.DataWriterCounts, newItem.DataWriterCounts });
                // Counts are summed, while ExecutionInfo and the last completed request come from
                // newItem. No summary is passed, so a default summary is built from newItem's
                // template path.
                return new ANEvaluationStatisticsForGroup(existingItem.GroupID, newItem.ExecutionInfo, counts, dataWriterCounts, newItem.LastCompletedRequestStatistics);
            }
            return existingItem;
        }

        /// <summary>
        /// This returns a new instance that shares every member except the summary.
        /// </summary>
        public ANEvaluationStatisticsForGroup WithSummary(ANEvaluationSummary summary) => new ANEvaluationStatisticsForGroup(GroupID, ExecutionInfo, EvaluationCounts, DataWriterCounts, LastCompletedRequestStatistics, summary);
        #region comparisons & constants
        public bool Equals(ANEvaluationStatisticsForGroup other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(other, this))
                return true;

            // ExecutionInfo and ExtensionData are not compared.
            return GroupID == other.GroupID
                && EvaluationCounts.Equals(other.EvaluationCounts)
                && DataWriterCounts.Equals(other.DataWriterCounts)
                && LastCompletedRequestStatistics.Equals((object)other.LastCompletedRequestStatistics)
                && EvaluationSummary.Equals(other.EvaluationSummary);
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as ANEvaluationStatisticsForGroup);
        }

        public override int GetHashCode()
        {
            // Only GroupID is hashed, which is consistent with Equals because equal instances
            // always share it.
            return GroupID.GetHashCode();
        }

        internal static readonly string EvaluationSummaryName = "EvaluationSummary[Template={0}]";
        #endregion
    }
}
