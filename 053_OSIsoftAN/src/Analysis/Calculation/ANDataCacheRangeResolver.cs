/*
 * Works out how far back a value cache for one attribute must reach, from the time ranges and
 * value counts that analyses request for that input. Requests are merged into two lists with
 * AddCacheInputRange and taken out again with RemoveCacheInputRange. ResolveCounts then gives the
 * largest number of earlier values wanted, and ResolveTimeRanges gives the earliest time needed.
 * To do so it first takes the earliest time from the count requests, then lowers it with each time
 * range, parsing relative times against relativeToMinTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.Analysis.Calculation
{
    internal class ANDataCacheRangeResolver
    {
        /// <summary>
        /// inputRanges must not be null, since it is walked directly; each entry is merged exactly
        /// as a later AddCacheInputRange call would merge it.
        /// </summary>
        public ANDataCacheRangeResolver(AFAttribute attribute, IList<AFAnalysisInputRange> inputRanges)
        {
            Attribute = attribute;

            foreach (AFAnalysisInputRange inputRange in inputRanges)
            {
                AddCacheInputRange(inputRange);
            }
        }
		/// <summary>
		/// Attribute whose cached values these requests describe.
		/// </summary>
		public AFAttribute Attribute { get; set; }
        /// <summary>
        /// Null until a range is added and set back to null once all are removed; readers test for
        /// null or an empty list before use.
        /// </summary>
        public IList<AFInputRangeData> InputRanges { get; set; }
        /// <summary>
        /// Same null-when-empty rule as InputRanges, holding the requests for a number of values
        /// before a time.
        /// </summary>
        public IList<AFInputCountData> CountData { get; set; }

        /// <summary>
        /// A null request adds nothing. Each list is created only when the request brings entries
        /// for it, and duplicates are kept as separate entries.
        /// </summary>
        public void AddCacheInputRange(AFAnalysisInputRange inputRange)
        {
            if (inputRange != null)
            {
                if (inputRange.Ranges.Count() > 0)
                {
                    if (InputRanges == null) InputRanges = new List<AFInputRangeData>();
                    foreach (var inputRangeData in inputRange.Ranges)
                    {
                        InputRanges.Add(inputRangeData);
                    }
                }
                if (inputRange.Counts.Count() > 0)
                {
                    if (CountData == null) CountData = new List<AFInputCountData>();
                    foreach (var inputCountData in inputRange.Counts)
                    {
                        CountData.Add(inputCountData);
                    }
                }
            }

        }

        /// <summary>
        /// Each entry in the request takes one matching entry out of the held list, so an entry
        /// that was added twice needs two removals.
        /// </summary>
        public void RemoveCacheInputRange(AFAnalysisInputRange inputRange)
        {
            if (inputRange != null)
            {
                if (inputRange.Ranges.Count() > 0)
                {
                    if (InputRanges == null)
                    {
                        return;
                    }
                    foreach (var inputRangeData in inputRange.Ranges)
                    {
                        InputRanges.Remove(inputRangeData);
                    }

                    if (InputRanges.Count <= 0)
                    {
                        // if empty, set back to null so does not imply any time range is requested
                        InputRanges = null;
                    }
                }
                if (inputRange.Counts.Count() > 0)
                {
                    if (CountData == null)
                    {
                        return;
                    }

                    foreach (var inputCountData in inputRange.Counts)
                    {
                        CountData.Remove(inputCountData);
                    }

                    if (CountData.Count <= 0)
                    {
                        // if empty, set back to null so does not imply any time range is requested
                        CountData = null;
                    }
                }
            }

        }

        /// <summary>
        /// Returns the largest CountBefore among the count requests, for example 3 when requests
        /// ask for 1 and 3 earlier values, and 0 when there are none.
        /// </summary>
        public int ResolveCounts()
        {
            if (this.CountData?.Count >0 == true)
            {
                return this.CountData.Max(c => c.CountBefore);
            }
            return 0;
        }

        /// <summary>
        /// Returns the earlier of two times.
        /// </summary>
        private static readonly Func<AFTime, AFTime, AFTime> Min = (t1, t2) => t1 < t2 ? t1 : t2;
        /// <summary>
        /// The result is never later than what ResolveTimeFromCounts returns, which is itself never
        /// later than relativeToMinTime.
        /// </summary>
        public AFTime ResolveTimeRanges(
            AFTime relativeToMinTime,
            AFTime userConfiguredMinCacheTime,
            AFTime? maxCacheTimeSpan)
        {
            AFTime start = ResolveTimeFromCounts(relativeToMinTime, userConfiguredMinCacheTime, maxCacheTimeSpan);

            if (InputRanges?.Count>0 == true)
            {
                foreach (AFInputRangeData inputRangeData in InputRanges)
                {
                    AFTime rangePre;
                    // A range tied to the trigger time needs data back to relativeToMinTime only.
                    if (inputRangeData.IsTriggerTime)
                    {
                        rangePre = relativeToMinTime;
                    }
                    else
                    {
                        // A start or end that is undetermined or fails to parse falls back to
                        // userConfiguredMinCacheTime, so the cache reaches back to the configured
                        // minimum.
                        AFTime rangeStart = userConfiguredMinCacheTime;
                        AFTime rangeEnd = userConfiguredMinCacheTime;
                        AFTime parsedTime;
                        if (!inputRangeData.IsStartTimeUndetermined && AFTime.TryParse(inputRangeData.StartTime, relativeToMinTime, out parsedTime))
                        {
                            rangeStart = parsedTime;
                        }
                        // For a single-time range the end equals the start, so the end text is not
                        // read.
                        if (inputRangeData.IsSingleTime)
                        {
                            rangeEnd = rangeStart;
                        }
                        else if (!inputRangeData.IsEndTimeUndetermined && AFTime.TryParse(inputRangeData.EndTime, relativeToMinTime, out parsedTime))
                        {
                            rangeEnd = parsedTime;
                        }

                        // Example: with relativeToMinTime 10:00, a start that parses to 09:00 and
                        // an end that parses to 10:00 give 09:00.
                        rangePre = Min(rangeStart, rangeEnd);

                        // When a limit is given, a range starting before it is replaced by
                        // relativeToMinTime rather than being allowed to reach past the limit.
                        if (maxCacheTimeSpan.HasValue)
                        {
                            // relativeToMinTime also represents the limit to "look back". As we have walked the dependency tree, this would display how far back data can be required
                            if (rangePre < maxCacheTimeSpan)
                            {
                                rangePre = relativeToMinTime;
                            }
                        }
                    }

                    // Keeps the earliest time across all ranges and counts.
                    start = Min(start, rangePre);
                }
            }

            return start;
        }

        /// <summary>
        /// Starts from relativeToMinTime and lowers it for each count request that reaches earlier;
        /// with no count requests it returns relativeToMinTime unchanged.
        /// </summary>
        private AFTime ResolveTimeFromCounts(AFTime relativeToMinTime,
            AFTime userConfiguredMinCacheTime,
            AFTime? maxCacheTimeSpan)
        {
            AFTime rangePre = relativeToMinTime;
            if (this.CountData?.Count > 0 == true)
            {
                foreach (AFInputCountData countData in CountData)
                {
                    AFTime rangeStart = userConfiguredMinCacheTime;
                    AFTime parsedTime;

                    // An undetermined or unparsable time context leaves rangeStart at
                    // userConfiguredMinCacheTime, and the limit check below does not apply to that
                    // fallback.
                    if (!countData.IsTimeContextUndetermined && AFTime.TryParse(countData.TimeContext, relativeToMinTime, out parsedTime))
                    {
                        rangeStart = parsedTime;

                        if (maxCacheTimeSpan.HasValue)
                        {
                            // relativeToMinTime also represents the limit to "look back". As we have walked the dependency tree, this would display how far back data can be required
                            if (rangeStart < maxCacheTimeSpan)
                            {
                                rangeStart = relativeToMinTime;
                            }
                        }
                    }


                    // Example: count contexts parsing to 08:30 and 09:15, with relativeToMinTime
                    // 10:00 and no limit, give 08:30.
                    rangePre = Min(rangePre, rangeStart);
                }
            }

            return rangePre;
        }
    }

}
