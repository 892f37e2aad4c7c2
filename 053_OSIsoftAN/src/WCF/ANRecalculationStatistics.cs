/*
 * Data-contract types that carry recalculation statistics over WCF: an overall summary with its
 * average duration and total count, plus per-category entries that can nest further child entries.
 * Both types implement IExtensibleDataObject, so members unknown to this contract that arrive
 * during deserialization are kept in ExtensionData. Children are attached without mutating
 * anything: WithChildrenSummary copies the current values into a new object along with the
 * supplied children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;

namespace OSIsoft.AN.WCF
{
    [DataContract]
    internal class ANRecalculationStatistics : IExtensibleDataObject
    {
        public ANRecalculationStatistics() { }

        /// <summary>
        /// Copies only AverageTimeSpan and TotalCount from summary. It builds a new list from
        /// children, so later changes to the passed sequence do not reach this object, and a null
        /// children argument yields an empty list rather than null.
        /// </summary>
        public ANRecalculationStatistics(ANRecalculationStatistics summary, IEnumerable<ANRecalculationSummaryStatistics> children  )
        {
            AverageTimeSpan = summary.AverageTimeSpan;
            TotalCount = summary.TotalCount;
            RecalculationStatisticsPerCategory = new List<ANRecalculationSummaryStatistics>(children ?? Enumerable.Empty<ANRecalculationSummaryStatistics>());
        }
        
        public ExtensionDataObject ExtensionData { get; set; }
       
        [DataMember]
        public TimeSpan AverageTimeSpan { get; set; }

        [DataMember]
        public int TotalCount { get; set; }

        [DataMember]
        public IList<ANRecalculationSummaryStatistics> RecalculationStatisticsPerCategory { get; set; }

        public ANRecalculationStatistics WithChildrenSummary(IEnumerable<ANRecalculationSummaryStatistics> childrenSummary)
        {
            return new ANRecalculationStatistics(this, childrenSummary);
        }
    }

    /// <summary>
    /// One statistics entry holding a count, completion times and elapsed-time figures, both as
    /// TimeSpan and as milliseconds, plus an optional list of nested child entries.
    /// </summary>
    [DataContract]
    internal class ANRecalculationSummaryStatistics : IExtensibleDataObject
    {
        /// <summary>
        /// Create a statistics object for an event.
        /// </summary>
        /// <param name="name">The name of the event.</param>
        public ANRecalculationSummaryStatistics(string name)
        {
            DisplayName = name;
        }

        /// <summary>
        /// Copies every statistic from summary, including DisplayName, whose setter is private. The
        /// children become a new list, which is empty when children is null.
        /// </summary>
        public ANRecalculationSummaryStatistics(ANRecalculationSummaryStatistics summary, IEnumerable<ANRecalculationSummaryStatistics> children)
        {
            Id = summary.Id;
            DisplayName = summary.DisplayName;
            Count = summary.Count;
            FirstCompletionTime = summary.FirstCompletionTime;
            LastCompletionTime = summary.LastCompletionTime;
            AverageElapsedTimeInMilliSeconds = summary.AverageElapsedTimeInMilliSeconds;
            LastTimeSpan = summary.LastTimeSpan;
            AverageTimeSpan = summary.AverageTimeSpan;
            MaxElapsedTimeInMilliSeconds = summary.MaxElapsedTimeInMilliSeconds;
            MaxTimeSpan = summary.MaxTimeSpan;
            ChildrenSummary = new List<ANRecalculationSummaryStatistics>(children ?? Enumerable.Empty<ANRecalculationSummaryStatistics>());
        }

        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string DisplayName { get; private set; }

        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public TimeSpan LastTimeSpan { get; set; }

        [DataMember]
        public TimeSpan AverageTimeSpan { get; set; }

        [DataMember]
        public TimeSpan MaxTimeSpan { get; set; }

        [DataMember]
        public DateTime FirstCompletionTime { get; set; }

        [DataMember]
        public DateTime LastCompletionTime { get; set; }

        [DataMember]
        public double AverageElapsedTimeInMilliSeconds { get; set; }

        [DataMember]
        public double MaxElapsedTimeInMilliSeconds { get; set; }

        /// <summary>
        /// Stays null unless a list is assigned, which is why readers go through ChildrenSummary.
        /// </summary>
        [DataMember]
        private IList<ANRecalculationSummaryStatistics> _childrenSummary;

        [DataMember]
        public IList<ANRecalculationSummaryStatistics> ChildrenSummary
        {
            // When no list has been assigned, the getter substitutes
            // Array<ANRecalculationSummaryStatistics>.Empty for the null field.
            get { return _childrenSummary ?? Array<ANRecalculationSummaryStatistics>.Empty; }
            set { _childrenSummary = value; }
        }

        /// <summary>
        /// Returns a copy carrying the given children; this instance keeps its own list.
        /// </summary>
        public ANRecalculationSummaryStatistics WithChildrenSummary(IEnumerable<ANRecalculationSummaryStatistics> childrenSummary)
        {
            return new ANRecalculationSummaryStatistics(this, childrenSummary);
        }
    }
}
