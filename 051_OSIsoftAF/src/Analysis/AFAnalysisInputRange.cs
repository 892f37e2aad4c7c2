using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Describes how to find the extents of a set of data.
    /// </summary>
    public sealed class AFAnalysisInputRange
    {
        /// <summary>
        /// Marker meaning the trigger time, used for both ends of the trigger-only range.
        /// </summary>
        internal const string TriggerTime = "*";

        private static readonly AFInputRangeData TriggerRange =
            new AFInputRangeData(TriggerTime, TriggerTime);

        /// <summary>
        /// Shared instance; Create returns this same object for every request that reduces to the
        /// trigger time.
        /// </summary>
        internal static readonly AFAnalysisInputRange TriggerTimeOnly
            = new AFAnalysisInputRange(new AFInputRangeData[] { TriggerRange }, null);

        internal static readonly AFAnalysisInputRange Unspecified
            = new AFAnalysisInputRange();

        private readonly AFInputRangeData[] _ranges;
        private readonly AFInputCountData[] _counts;

        private AFAnalysisInputRange(IEnumerable<AFInputRangeData> ranges, IEnumerable<AFInputCountData> counts)
        {
            if (ranges != null && ranges.Any())
            {
                _ranges = ranges.ToArray();
            }

            if (counts != null && counts.Any())
            {
                _counts = counts.ToArray();
            }
        }

        private AFAnalysisInputRange()
        {
            // Leave nothing specified
        }

        /// <summary>
        /// Gets whether or not the range is specified entirely in terms of the trigger time.
        /// </summary>
        public bool IsTriggerTimeOnly
        {
            get
            {
                // If no counts are specified, and exactly one range of the trigger time to the trigger time
                // is specified, then we are calculated against the trigger time.
                if ((_counts?.Length ?? 0) == 0)
                {
                    // Only a single range is checked; two ranges, even if both are trigger ranges,
                    // do not count as trigger-only.
                    if (_ranges?.Length == 1)
                    {
                        return _ranges[0].IsTriggerTime;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the ranges to look through if ranges are specified.
        /// </summary>
        public IEnumerable<AFInputRangeData> Ranges
        {
            get { return _ranges ?? Enumerable.Empty<AFInputRangeData>(); }
        }

        /// <summary>
        /// Gets the counts to look through if counts are specified.
        /// </summary>
        public IEnumerable<AFInputCountData> Counts
        {
            get { return _counts ?? Enumerable.Empty<AFInputCountData>(); }
        }

        /// <summary>
        /// Normalizes ranges and counts: duplicates and no-op counts are dropped, and anything that
        /// reduces to the trigger time returns the shared TriggerTimeOnly.
        /// </summary>
        internal static AFAnalysisInputRange Create(AFInputRangeData[] ranges, AFInputCountData[] counts)
        {
            if ((ranges == null) || (ranges.Length == 0))
            {
                if ((counts == null) || (counts.Length == 0))
                {
                    return TriggerTimeOnly;
                }
            }

            AFAnalysisInputRange range = new AFAnalysisInputRange(GetRangesSet(ranges), GetCountsSet(counts));
            // Also covers counts that were all filtered out, such as zero counts at the trigger
            // time.
            if (range.IsTriggerTimeOnly || (!range.Ranges.Any()) && (!range.Counts.Any()))
            {
                return TriggerTimeOnly;
            }
            else
            {
                return range;
            }
        }

        internal static bool IsNullOrTrigger(string timeString)
        {
            return (string.IsNullOrEmpty(timeString) || TriggerTime.Equals(timeString));
        }

        private static bool AreTimeContextsEqual(string timeContext1, string timeContext2)
        {
            // Treat null contexts as equal to the specified trigger context
            if (IsNullOrTrigger(timeContext1) && IsNullOrTrigger(timeContext2))
            {
                return true;
            }
            return (timeContext1 ?? string.Empty).Equals(timeContext2 ?? string.Empty);
        }

        private static IEnumerable<AFInputRangeData> GetRangesSet(AFInputRangeData[] ranges)
        {
            if (ranges == null)
            {
                return Enumerable.Empty<AFInputRangeData>();
            }
            // A set drops duplicate ranges by the type's equality; the input order is not kept.
            var rangesSet = new HashSet<AFInputRangeData>();
            foreach (AFInputRangeData range in ranges)
            {
                rangesSet.Add(range);
            }
            return rangesSet;
        }

        private static IEnumerable<AFInputCountData> GetCountsSet(AFInputCountData[] counts)
        {
            if (counts == null)
            {
                return Enumerable.Empty<AFInputCountData>();
            }
            var countsSet = new HashSet<AFInputCountData>();
            foreach (AFInputCountData count in counts)
            {
                // Ignore empty counts
                if (count.Equals(default(AFInputCountData)))
                {
                    continue;
                }

                // Ignore useless trigger time counts
                if (count.IsRelativeToTriggerTime && count.CountBefore == 0 && count.CountAfter == 0)
                {
                    continue;
                }

                // Find any other counts with the same relative time context.
                // If none are found, just add this count.
                AFInputCountData conflictingCount = countsSet.FirstOrDefault(
                    (AFInputCountData c) => AreTimeContextsEqual(c.TimeContext, count.TimeContext));

                if (!conflictingCount.Equals(default(AFInputCountData)))
                {
                    // Use the highest counts that are requested
                    int before = System.Math.Max(conflictingCount.CountBefore, count.CountBefore);
                    int after = System.Math.Max(conflictingCount.CountAfter, count.CountAfter);

                    // Remove the conflict, and then add the highest counts
                    countsSet.Remove(conflictingCount);
                    // Keeps the newer entry's context text, so a null context can replace "*" or
                    // the reverse.
                    countsSet.Add(new AFInputCountData(before, after, count.TimeContext));
                }
                else
                {
                    countsSet.Add(count);
                }
            }
            return countsSet;
        }
    }
}
