using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using OSIsoft.PI.Diagnostics;

// ReSharper disable once CheckNamespace
namespace OSIsoft.PI.Net
{
    internal static class TimeZoneInfoExtensions
    {
        #region GetTransitionTimes

        private static IEnumerable<DaylightSavingTimeTransition> GetTransitionTimes(this ITimeZoneInfo tzinfo)
        {
            var count = tzinfo.RuleCount;
            for (ushort i = 0; i < count; i++)
            {
                var rule = tzinfo.GetRuleAt(i);
                for (var year = rule.StartYear; year <= rule.EndYear; year++)
                {
                    var time = new DateTime(1, 1, 1,
                        rule.TimeOfChange.Hours, rule.TimeOfChange.Minutes, rule.TimeOfChange.Seconds);
                    var offset = rule.DifferenceFromStandardTime;
                    if (rule.Week < 1)
                    {
                        // Mimic the server's sign convention
                        // Note - while this specifies TransitionTime as fixed-date, it is not causing the 
                        // DaylightDelta to always be in effect at a fixed-date.
                        yield return new DaylightSavingTimeTransition(year, -offset,
                            TimeZoneInfo.TransitionTime.CreateFixedDateRule(time, rule.Month, rule.Day));
                    }
                    else
                    {
                        // Mimic the server's sign convention
                        yield return new DaylightSavingTimeTransition(year, -offset,
                            TimeZoneInfo.TransitionTime.CreateFloatingDateRule(time, rule.Month, rule.Week,
                                (DayOfWeek) (rule.Day - 1)));
                    }
                }
            }
        }
        #endregion

        [NotNull]
        private static IEnumerable<TimeZoneInfo.AdjustmentRule> ToAdjustmentRules([NotNull]this IEnumerable<DaylightSavingTimeTransition> transitionTimes)
        {
            var sorted =
                from transition in transitionTimes
                orderby transition.Time
                select transition;
            var cleaned = new List<DaylightSavingTimeTransition>();
            foreach (var item in sorted)
            {
                if (cleaned.Count <= 0 || cleaned.Last().DaylightOffset != item.DaylightOffset)
                {
                    cleaned.Add(item);
                }
            }

            var firstNonZero = cleaned.FindIndex(transition => transition.DaylightOffset != TimeSpan.Zero);
            if (firstNonZero < 0)
            {
                firstNonZero = cleaned.Count;
            }
            if (firstNonZero != 0)
            {
                ExecutionTrace.TraceWarning(nameof(TimeZoneInfoExtensions) + "." + nameof(ToAdjustmentRules),
                    $"The first {firstNonZero} TransitionTime has zero DaylightOffset. They are ignored");
            }
            for (var i = firstNonZero; i < cleaned.Count; i += 2)
            {
                if (i + 1 == cleaned.Count)
                {
                    ExecutionTrace.TraceWarning(nameof(TimeZoneInfoExtensions) + "." + nameof(ToAdjustmentRules),
                        "The last AdjustmentRule does not have DaylightTransitionEnd. Ignore the rule");
                    break;
                }
                var start = cleaned[i];
                var end = cleaned[i + 1];

                DateTime fromDate, toDate;
                if (start.Transition.Month > 6)
                {
                    // Daylight saving time in Southern Hemisphere
                    fromDate = new DateTime(start.Time.Year, 7, 1);
                    var year = end.Time.Year == start.Time.Year ? start.Time.Year + 1 : end.Time.Year;
                    toDate = new DateTime(year, 6, 30);
                }
                else
                {
                    fromDate = new DateTime(start.Time.Year, 1, 1);
                    toDate = new DateTime(end.Time.Year, 12, 31);
                }
                yield return TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(fromDate, toDate,
                    cleaned[i].DaylightOffset, start.Transition, end.Transition);
            }
        }

        [NotNull]
        public static string DumpToString(this TimeZoneInfo.AdjustmentRule adjustment)
        {
            // Note: For unknown reason the look, feel and smell of DaylightTransitionStart or DaylightTransitionEnd are differnt.
            // For instance, DaylightTransitionStart.TimeOfDay returns 0001-01-01T00:00:00, while DaylightTransitionEnd.TimeOfDay
            // returns DateTimeKind.Unknown. Furthermore, Time property of a transition transforms it to actual UTC.

            #region Print transition data

            var sbStart = new StringBuilder();
            if (adjustment.DaylightTransitionStart.IsFixedDateRule)
            {
                sbStart.AppendFormat("{0:MM/dd hh:mm:ss}",
                    new DateTime(1,
                        adjustment.DaylightTransitionStart.Month,
                        adjustment.DaylightTransitionStart.Day,
                        adjustment.DaylightTransitionStart.TimeOfDay.Hour,
                        adjustment.DaylightTransitionStart.TimeOfDay.Minute,
                        adjustment.DaylightTransitionStart.TimeOfDay.Second));
            }
            else
            {
                sbStart.AppendFormat("Month: {0}, Week: {1}, {2} {3: hh:mm:ss}",
                    adjustment.DaylightTransitionStart.Month,
                    adjustment.DaylightTransitionStart.Week,
                    adjustment.DaylightTransitionStart.DayOfWeek,
                    adjustment.DaylightTransitionStart.TimeOfDay);
            }
            var sbEnd = new StringBuilder();
            if (adjustment.DaylightTransitionEnd.IsFixedDateRule)
            {
                sbEnd.AppendFormat("{0:MM/dd hh:mm:ss}",
                    new DateTime(1,
                        adjustment.DaylightTransitionEnd.Month,
                        adjustment.DaylightTransitionEnd.Day,
                        adjustment.DaylightTransitionEnd.TimeOfDay.Hour,
                        adjustment.DaylightTransitionEnd.TimeOfDay.Minute,
                        adjustment.DaylightTransitionEnd.TimeOfDay.Second));
            }
            else
            {
                sbEnd.AppendFormat("Month: {0}, Week: {1}, {2} {3: hh:mm:ss}",
                    adjustment.DaylightTransitionEnd.Month,
                    adjustment.DaylightTransitionEnd.Week,
                    adjustment.DaylightTransitionEnd.DayOfWeek,
                    adjustment.DaylightTransitionEnd.TimeOfDay);
            }
            #endregion

            return
                $"Adjustment rule ({adjustment.DateStart}-{adjustment.DateEnd}): start: {sbStart}, end: {sbEnd}, offset: {adjustment.DaylightDelta}";
        }

        [Conditional("DEBUG")]
        private static void Debug(this TimeZoneInfo.AdjustmentRule adjustment)
        {
#if DEBUG
            ExecutionTrace.TraceVerbose(
                () => $"{nameof(TimeZoneInfoExtensions)}.{nameof(ToAdjustmentRules)}", $"AdjustmentRule {adjustment.DumpToString()}");
#endif
        }

        [Conditional("DEBUG")]
        private static void Debug(this IEnumerable<TimeZoneInfo.AdjustmentRule> adjustments)
        {
            foreach (var item in adjustments)
            {
                item.Debug();
            }
        }

        private static bool HasSameTransitionRule([NotNull]TimeZoneInfo.AdjustmentRule rule1, [NotNull]TimeZoneInfo.AdjustmentRule rule2)
        {
            return rule1.DaylightTransitionStart == rule2.DaylightTransitionStart
                   && rule1.DaylightTransitionEnd == rule2.DaylightTransitionEnd
                   && rule1.DaylightDelta == rule2.DaylightDelta;
        }

        [NotNull]
        public static TimeZoneInfo ToTimeZoneInfo([NotNull]this ITimeZoneInfo tzinfo)
        {
            var timeZones = tzinfo.GetTransitionTimes().ToAdjustmentRules().ToList();
            var adjustmentRules = new List<TimeZoneInfo.AdjustmentRule>();
            TimeZoneInfo.AdjustmentRule previousRule = null;

            for (var i = 0; i < timeZones.Count; i++)
            {
                var currentRule = timeZones[i];
                if (adjustmentRules.Count == 0)
                {
                    adjustmentRules.Add(currentRule);
                }
                else
                {
                    var prevRule = adjustmentRules.Last();

                    // Create a discontinuity when the gap between the addition of this rule and the previous
                    // exceeds one day.
                    var gapIsTooBig = (currentRule.DateStart - previousRule.DateEnd).TotalDays > 1.0;
                    // Kind of surprised that the .NET framework does not use value semantics in the TransitionTime.
                    var sameTransition = HasSameTransitionRule(prevRule, currentRule);
                    // Merge this rule with the previous if they share same transition rule but not the last rule in 
                    // the collection
                    if (!gapIsTooBig && sameTransition && i != timeZones.Count - 1)
                    {
                        previousRule = currentRule;
                        continue;
                    }

                    // Otherwise create one rule from two, OR, add to the list
                    adjustmentRules[adjustmentRules.Count - 1] =
                        TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(
                            prevRule.DateStart,
                            previousRule.DateEnd,
                            prevRule.DaylightDelta,
                            prevRule.DaylightTransitionStart,
                            prevRule.DaylightTransitionEnd);
                    adjustmentRules.Add(currentRule);
                }
                previousRule = currentRule;
            }

            // In OSIsoft tz file it is common to use same rule to start and end of last year on file.
            // In CLR this is not permitted and will throw an exception.
            if (adjustmentRules.Count >= 2 && HasSameTransitionRule(
                    adjustmentRules[adjustmentRules.Count - 2],
                    adjustmentRules[adjustmentRules.Count - 1]))
            {
                var fromRule = adjustmentRules[adjustmentRules.Count - 2];
                var toRule = adjustmentRules[adjustmentRules.Count - 1];
                adjustmentRules.RemoveAt(adjustmentRules.Count - 1);
                adjustmentRules[adjustmentRules.Count -1] =
                    TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(fromRule.DateStart,
                        toRule.DateEnd,
                        fromRule.DaylightDelta,
                        fromRule.DaylightTransitionStart,
                        fromRule.DaylightTransitionEnd);
            }

            for (var i = 0; i < adjustmentRules.Count - 1; i++)
            {
                var current = adjustmentRules[i];
                var next = adjustmentRules[i + 1];
                if (current.DateEnd >= next.DateStart)
                {
                    var transition = new DaylightSavingTimeTransition(
                        next.DateStart.Year,
                        next.DaylightDelta,
                        next.DaylightTransitionStart);
                    adjustmentRules[i] =
                        TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(
                            current.DateStart,
                            transition.Time.AddDays(-1),
                            current.DaylightDelta,
                            current.DaylightTransitionStart,
                            current.DaylightTransitionEnd);
                    adjustmentRules[i + 1] =
                        TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(
                            transition.Time,
                            next.DateEnd,
                            next.DaylightDelta,
                            next.DaylightTransitionStart,
                            next.DaylightTransitionEnd);
                }
            }
            var zoneName = tzinfo.ZoneName;
            if (string.IsNullOrEmpty(zoneName))
            {
                zoneName = tzinfo.StandardTimeName; // As last resort
            }
            return TimeZoneInfo.CreateCustomTimeZone(
                zoneName,
                -tzinfo.DifferenceFromUtc, // Mimic the server's sign convention
                zoneName,
                tzinfo.StandardTimeName,
                tzinfo.DaylightSavingTimeName,
                adjustmentRules.ToArray(),
                false);
        }
    }
}
