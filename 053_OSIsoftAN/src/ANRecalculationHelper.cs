/*
 * Classifies analyses by whether they effectively produce events or event frames, and provides
 * AFTimeRange helpers for recalculation. Grouping shares one rule cache and one reflected property
 * across all classifier calls in an enumeration, so repeated template rules are inspected once.
 * The time-range helpers treat both bounds as inclusive and handle reversed ranges. Requested
 * recalculation ranges are clipped to a calculation's last execution time and then filtered by a
 * maximum span.
 */
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using OSIsoft.AN.Analysis.Calculation;
using OSIsoft.AN.Constants;
using OSIsoft.AN.WCF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using System.Text;


namespace OSIsoft.AN
{
    internal static class ANRecalculationHelper
    {
        /// <summary>
        /// Groups come out ordered by the enum value of AFAnalysisOutputType. The GroupBy lambda
        /// captures the cache dictionary and the reflected property, so both persist across every
        /// analysis in an enumeration of the result, and across re-enumerations.
        /// </summary>
        public static IEnumerable<IGrouping<AFAnalysisOutputType, AFAnalysis>> GroupAndOrderByEffectiveOutput(this IEnumerable<AFAnalysis> analyses)
        {
            var analysisRuleToOutputType = new Dictionary<AFAnalysisRule, AFAnalysisOutputType>();
            PropertyInfo outputFunction = null;
            return analyses.GroupBy(analysis => GetEffectiveAnalysisOutput(analysis, analysisRuleToOutputType, ref outputFunction)).OrderBy(k => k.Key);
        }
        public static AFAnalysisOutputType GetEffectiveAnalysisOutput(AFAnalysis analysis)
        {
            PropertyInfo outputFunction = null;
            return GetEffectiveAnalysisOutput(analysis, null, ref outputFunction);
        }

        /// <summary>
        /// The checks run in this order: a missing analysis or plug-in, a performance equation or a
        /// rollup gives Events; an event-frame rule gives EventFrames; an SQC rule uses its
        /// HasEventFrameOutput flag; anything else is decided by its output variable definitions. A
        /// null dictionary disables caching.
        /// </summary>
        private static AFAnalysisOutputType GetEffectiveAnalysisOutput(AFAnalysis analysis, Dictionary<AFAnalysisRule, AFAnalysisOutputType> analysisRuleToOutputType, ref PropertyInfo outputFunction)
        {
            if (analysis == null || analysis.AnalysisRulePlugIn == null || analysis.AnalysisRulePlugIn.ID == AnalysisRuleIDs.PerformanceEquation || analysis.AnalysisRulePlugIn.ID == AnalysisRuleIDs.Rollup)
            {
                return AFAnalysisOutputType.Events;
            }
            if (analysis.AnalysisRulePlugIn.ID == AnalysisRuleIDs.EventFrame)
            {
                return AFAnalysisOutputType.EventFrames;
            }
            if (analysis.AnalysisRulePlugIn.ID == AnalysisRuleIDs.AnalysisSQC)
            {
                // The property is found once by reflection on the rule's runtime type. It is then
                // reused through the ref parameter for later SQC analyses classified in the same
                // grouping.
                if (outputFunction == null)
                {
                    var analysisRuleType = analysis.GetAnalysisRuleFromTemplateOrInstance()?.GetType();
                    outputFunction = analysisRuleType?.GetProperty("HasEventFrameOutput", typeof(bool));
                }
                // If the rule type has no bool HasEventFrameOutput property, control falls through
                // to the generic output inspection below. A null or false value maps to Events.
                if (outputFunction != null)
                {
                    return (outputFunction.GetValue(analysis.GetAnalysisRuleFromTemplateOrInstance()) as bool?) == true ? AFAnalysisOutputType.EventFrames : AFAnalysisOutputType.Events;
                }
            }
            var analysisRule = analysis.GetAnalysisRuleFromTemplateOrInstance();

            if (analysisRule == null)
            {
                return AFAnalysisOutputType.Events;
            }

            AFAnalysisOutputType analysisOutputType;
            if (analysisRuleToOutputType != null)
            {
                if (analysisRuleToOutputType.TryGetValue(analysisRule, out analysisOutputType))
                {
                    return analysisOutputType;
                }
            }

            // A single EventFrames output is enough: a rule with one Events output and one
            // EventFrames output is classed as EventFrames.
            analysisOutputType = analysisRule.GetVariableDefinitions().Outputs.Any(output => output.OutputType == AFAnalysisOutputType.EventFrames) ? AFAnalysisOutputType.EventFrames : AFAnalysisOutputType.Events;
            // Only analyses with a template add to the cache. Results for other rules are
            // recomputed on each call.
            if (analysisRuleToOutputType != null && analysis.HasTemplate)
            {
                analysisRuleToOutputType[analysisRule] = analysisOutputType;
            }
            return analysisOutputType;
        }

        /// <summary>
        /// After the swap, left starts first. Touching counts as overlap: [1,3] and [3,5] overlap
        /// because 3 &gt;= 3, while [1,2] and [3,5] do not.
        /// </summary>
        public static bool IsOverlappingWith(this AFTimeRange left, AFTimeRange right)
        {
            if (left.StartTime > right.StartTime)
            {
                var temp = right;
                right = left;
                left = temp;
            }

            return left.EndTime >= right.StartTime;
        }

        /// <summary>
        /// A negative span marks a reversed range, so the bounds are swapped for the test. For a
        /// range from 10 to 5, time 7 is contained and both endpoints count.
        /// </summary>
        public static bool Contains(this AFTimeRange range, AFTime time)
        {
            if (range.Span >= TimeSpan.Zero)
            {
                return time >= range.StartTime && time <= range.EndTime;
            }
            return time >= range.EndTime && time <= range.StartTime;
        }

        public static IEnumerable<AFTimeRange> Merge(params AFTimeRange[] ranges)
        {
            // The cast binds the call to the IEnumerable overload. Passing the array directly
            // would select this params overload again and recurse.
            return Merge((IEnumerable<AFTimeRange>)ranges);
        }

        public static IEnumerable<AFTimeRange> Merge(this IEnumerable<AFTimeRange> ranges)
        {
            if (ranges == null || !ranges.Any())
            {
                return Enumerable.Empty<AFTimeRange>();
            }

            // A single range is returned as given, even if it is reversed.
            if (ranges.Count() == 1)
            {
                return ranges;
            }

            // Reversed ranges are flipped to run forward and then sorted by start, so that one
            // pass can merge them.
            var sortedRanges = ranges.Select(range => range.StartTime > range.EndTime ? new AFTimeRange(range.EndTime, range.StartTime) : range).OrderBy(r => r.StartTime).ToArray();
            var merged = new List<AFTimeRange>(sortedRanges.Length);

            merged.Add(sortedRanges[0]);
            for (int i = 1; i < sortedRanges.Length; i++)
            {
                var prevRange = merged.Last();
                var currenRange = sortedRanges[i];

                // Touching or overlapping ranges are joined and keep the larger end:
                // [1,3],[2,5],[5,6],[8,9] merge to [1,6],[8,9].
                if (prevRange.EndTime < currenRange.StartTime)
                {
                    merged.Add(currenRange);
                }
                else
                {
                    var endTime = currenRange.EndTime > prevRange.EndTime ? currenRange.EndTime : prevRange.EndTime;
                    merged[merged.Count - 1] = new AFTimeRange(prevRange.StartTime, endTime);
                }
            }

            return merged;
        }

        /// <summary>
        /// Skips empty ranges and ranges that start after LastExecutionTime, and clips the rest to
        /// end there. A clipped range is kept if it fits within maxRecalcSpan or the request is
        /// manual. For example, with LastExecutionTime 10:00 and a 1-day limit, 08:00–12:00 becomes
        /// 08:00–10:00 and is kept.
        /// </summary>
        public static IList<AFTimeRange> ValidateTimeRanges(IANStateCalculation calc, IEnumerable<AFTimeRange> timeranges, AFTimeSpan maxRecalcSpan, bool manualRecalculation = false, Logger logger = null)
        {
            var validTimeRanges = new List<AFTimeRange>();
            var ignoredMaxTimeSpanTimeRanges = new StringBuilder();

            foreach (var timerange in timeranges)
            {
                if (timerange == AFTimeRange.Empty)
                {
                    continue;
                }
                if (timerange.StartTime > calc.LastExecutionTime)
                {
                    if (logger?.IsTraceEnabled == true)
                    {
                        logger.Trace(string.Format("Ignoring Time range: [{0}] for calculation '{1}' since it was beyond the calculation's last execution time: {2}", timerange.ToPIFormatString(), calc, calc.LastExecutionTime.ToPIFormatString()));
                    }
                    continue;
                }

                var newTimeRange = timerange;
                if (timerange.EndTime > calc.LastExecutionTime)
                {
                    newTimeRange = new AFTimeRange(timerange.StartTime, calc.LastExecutionTime);
                }

                // The limit is checked against the clipped span, so a range that is too long
                // overall can pass once trimmed.
                var timespan = new AFTimeSpan(newTimeRange.Span);

                if ((timespan <= maxRecalcSpan) || manualRecalculation)
                {
                    validTimeRanges.Add(newTimeRange);
                }
                else
                {
                    // Rejected ranges are gathered into one trace message after the loop. Nothing
                    // is logged without a logger or with tracing off.
                    ignoredMaxTimeSpanTimeRanges.Append(string.Format("[{0}]", newTimeRange.ToPIFormatString()));
                }
            }
            if (logger?.IsTraceEnabled == true && ignoredMaxTimeSpanTimeRanges.Length > 0)
            {
                // Days is the whole-day part of the limit, so a 36-hour limit is reported as 1
                // day.
                logger.Trace(string.Format("Time range(s) {0} were ignored for calculation '{1}' since they were more than the maximum recalculation timespan: {2} days", ignoredMaxTimeSpanTimeRanges.ToString(), calc.ToString(), maxRecalcSpan.ToTimeSpan().Days));
            }
            return validTimeRanges;
        }

        public static string ToTraceString(this ANRecalculationType type)
        {
            switch (type)
            {
                case ANRecalculationType.AutoBackfill:
                    return LocalizedResources.AutomaticBackfilling;
                case ANRecalculationType.Manual:
                    return LocalizedResources.ManualBackfillOrRecalculation;
                case ANRecalculationType.AutoRecalculation:
                    return LocalizedResources.AutomaticRecalculation;
                default:
                    return type.ToString();
            }
        }
    }
}
