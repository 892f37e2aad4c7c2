/*
 * Keeps running counts of how the performance equation rules in use are built, in an int array
 * indexed by the numeric values of PEStatisticsAggregate. Each observed configuration adds 1 to
 * its slots, and its removal subtracts 1 from the same slots, so the totals stay right only if a
 * removal reports the same statistics its addition did. GetReportData copies the counts into a
 * PEStatisticsReport under the same lock the updates take, so a report never sees half of an
 * update.
 */
using System;
using System.Linq;
using OSIsoft.AF.Analysis.AnalysisRule;
using OSIsoft.AF.Time;
using OSIsoft.AN.Telemetry;
using OSIsoft.AN.WCF;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Counts, over the performance equation rules the analysis service runs, how they are built:
    /// tokens, comments, expressions, inputs, outputs, tree sizes and expression lengths
    /// (PEStatisticsAggregate).
    /// </summary>
    internal class PEStatisticsObserver : IANPlugInStatisticsObserver
    {
        /// <summary>
        /// Sized by the largest member value, so every member, including each group's Max bucket,
        /// indexes the array directly; this assumes no member is negative.
        /// </summary>
        private static readonly int NumSlots = Enum.GetValues(typeof(PEStatisticsAggregate)).Cast<int>().Max() + 1;
        private readonly int[] _counts = new int[NumSlots];
        private readonly object _lock = new object();

        internal class PEStatisticsReport : ANTelemetryReport<PEStatisticsAggregate>
        {
            public PEStatisticsReport()
            {
            }

            public PEStatisticsReport(int[] counts)
            {
                foreach (PEStatisticsAggregate aggregate in Enum.GetValues(typeof(PEStatisticsAggregate)))
                {
                    // Reads one slot per enum member; an array slot that no member names is never
                    // reported.
                    this[aggregate] = counts[(int)aggregate];
                }
            }
        }

        public void ObserveConfiguration(AFAnalysisRuleConfiguration analysisRuleConfiguration, bool isRemoval, string path = null)
        {
            var rule = analysisRuleConfiguration?.AnalysisRule as PerformanceEquation;
            var statistics = rule?.Statistics;
            if (statistics == null)
            {
                return;
            }

            int addend = isRemoval ? -1 : 1;
            lock (_lock)
            {
                _counts[(int)PEStatisticsAggregate.Number] += addend;
                if (statistics.HasComment)
                {
                    _counts[(int)PEStatisticsAggregate.NumWithComments] += addend;
                }
                foreach (var token in statistics.TokensWithCount)
                {
                    // Token keys share numbering with the token slots, so each key serves as the
                    // index itself, and keys outside the Symbol to EndMarker range are dropped; a
                    // rule with 3 symbols adds 3 to the symbol slot.
                    if (token.Key >= (int)PEStatisticsAggregate.NumToken_Symbol && token.Key <= (int)PEStatisticsAggregate.NumToken_EndMarker)
                    {
                        _counts[token.Key] += addend * token.Value;
                    }
                }

                var inputs = analysisRuleConfiguration.ResolvedInputs;
                // Each metric fills one bucket of its group; the group is named by its first slot,
                // and the bounds given set the bucket edges.
                Count(PEStatisticsAggregate.NumExpressions_1, statistics.NumExpressions, addend, 1, 2, 4, 8, 16);
                Count(PEStatisticsAggregate.NumSingleValueInputs_1, inputs.Count(i => i.InputType == AFAnalysisInputType.SingleValue), addend, 1, 2, 4, 8, 16);
                Count(PEStatisticsAggregate.NumAttributeInputs_1, inputs.Count(i => i.InputType == AFAnalysisInputType.Attribute), addend, 1, 2, 4);
                Count(PEStatisticsAggregate.NumDataInputs_1, inputs.Count(i => i.InputType == AFAnalysisInputType.Data), addend, 1, 2, 4, 8, 16);
                Count(PEStatisticsAggregate.NumMappedOutputs_1, analysisRuleConfiguration.ResolvedOutputs.Count(o => o.Attribute != null), addend, 1, 2, 4, 8);
                Count(PEStatisticsAggregate.NodeDepth_1, statistics.MaxNodeDepth, addend, 1, 2, 4, 8, 16, 32, 64);
                Count(PEStatisticsAggregate.NodeCount_1, statistics.NodeCount, addend, 1, 4, 8, 16, 32, 64, 128);
                // A missing expression counts as length 0, which Count leaves out of every bucket.
                Count(PEStatisticsAggregate.ExpressionLength_1, rule.Expression?.Length ?? 0, addend, 1, 8, 16, 32, 64, 128, 256, 512, 1024, 2048);
            }
        }

        public void ObserveConfiguration(AFTimeRule timeRule, bool isRemoval)
        {
            // this plug-in observes analysis rules only
        }

        public ANReportData GetReportData()
        {
            lock (_lock)
            {
                return new PEStatisticsReport(_counts).GetData();
            }
        }

        /// <summary>
        /// Adds to the bucket of a group: the buckets follow the first one in the order of the
        /// bounds; a value at or above the last bound counts in the group's Max bucket (the one
        /// after the last bound's), and 0 counts nowhere.
        /// </summary>
        private void Count(PEStatisticsAggregate first, int value, int addend, params int[] bounds)
        {
            // Values below the first bound, such as 0 or a negative value, are counted in no
            // bucket.
            if (value < bounds[0])
            {
                return;
            }
            int bucket = bounds.Length;
            // Finds the first bound above the value: with bounds 1, 2, 4, 8, 16, a value of 5
            // stops at i = 2 (since 5 < 8) and lands in first + 2, while 20 passes every bound and
            // lands in first + 5.
            for (int i = 0; i < bounds.Length - 1; i++)
            {
                if (value < bounds[i + 1])
                {
                    bucket = i;
                    break;
                }
            }
            _counts[(int)first + bucket] += addend;
        }
    }
}
