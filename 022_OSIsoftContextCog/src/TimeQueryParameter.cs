using OSIsoft.AF.Time;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// Wrapper object uses to pass AFTimeRange data
    /// </summary>
    public class TimeQueryParameter
    {
        public TimeQueryParameter() { }

        TimeQueryType type = TimeQueryType.None;
        /// <summary>
        /// Type of range of the query
        /// </summary>
        public TimeQueryType QueryType
        {
            get { return type; }
            set { type = value; }
        }

        Exception exception = null;
        /// <summary>
        /// Exception thrown during AFTimeRange conversion and asset initialization
        /// </summary>
        public Exception Exception
        {
            get { return exception; }
            set { exception = value; }
        }

        Range range = null;
        /// <summary>
        /// The pre-computed time range (if any)
        /// </summary>
        public Range UnresolvedRange
        {
            get
            {
                return range;
            }
            set
            {
                range = value;
            }
        }

        Range newRange = null;
        /// <summary>
        /// The computed time range (if resolved)
        /// </summary>
        public Range ResolvedRange
        {
            get
            {
                return newRange;
            }
            set
            {
                newRange = value;
            }
        }

        int index = -1;
        /// <summary>
        /// Get/Set Index to keep track if the executing object/operation
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        /// <summary>
        /// Create a new instance from a time range
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static TimeQueryParameter CreateInstance(Range range)
        {
            TimeQueryParameter instance = new TimeQueryParameter();
            instance.range = range;
            if (range != null)
            {
                // Only ranges with both ends non-absolute get StartAndEnd. One absolute end and
                // one relative end gives EndTime or StartTime. Both absolute leaves None. A null
                // range leaves the type at None.
                if (range.IsStartAbsolute() == false && range.IsEndAbsolute() == false)
                {
                    instance.type = TimeQueryType.StartAndEnd;
                }
                else if (range.IsEndRelative())
                {
                    instance.type = TimeQueryType.EndTime;
                }
                else if (range.IsStartRelative())
                {
                    instance.type = TimeQueryType.StartTime;
                }
                else
                {
                    instance.type = TimeQueryType.None;
                }
            }
            return instance;
        }

        /// <summary>
        /// Convenience mthod that resolves a list of TimeQueryParameter objects
        /// </summary>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        [CLSCompliant(false)]
        public static bool Resolve(IList<TimeQueryParameter> requests, AFTimeZoneFormatProvider formatProvider, double currentTimeOverrideUtc)
        {
            bool returnValue = true;

            // A null or empty list counts as success. A non-empty list succeeds only if every
            // request resolves. Every request is still attempted after one fails, so each one gets
            // its own Exception or ResolvedRange.
            if (object.ReferenceEquals(requests, null) == false && requests.Count > 0)
            {
                returnValue = false;
                foreach (TimeQueryParameter request in requests)
                {
                    // returnValue holds the inverted sense here: true marks a failure. The final
                    // negation turns it back into "all succeeded".
                    if (request.Resolve(formatProvider, currentTimeOverrideUtc) == false)
                        returnValue = true;
                }
            }
            return (returnValue == false);
        }

        /// <summary>
        /// Resolve range
        /// </summary>
        [CLSCompliant(false)]
        public bool Resolve(AFTimeZoneFormatProvider formatProvider)
        {
            return Resolve(formatProvider, 0);
        }

        /// <summary>
        /// Resolve range
        /// </summary>
        [CLSCompliant(false)]
        public bool Resolve(AFTimeZoneFormatProvider formatProvider, double currentTimeOverrideUtc)
        {
            // returnValue is inverted (true means failure) until the final negation. This matches
            // the list overload.
            bool returnValue = false;

            if (QueryType != TimeQueryType.None)
            {
                try
                {
                    DateTime startTime;
                    DateTime endTime;
                    // If the range already yields two concrete times, it is used as is and no AF
                    // parsing happens.
                    if (UnresolvedRange.GetTimeRange(out startTime, out endTime) == true)
                    {
                        ResolvedRange = UnresolvedRange;
                        return true;
                    }

                    AFTimeRange range = BuildTimeRange(UnresolvedRange, formatProvider, currentTimeOverrideUtc);
                    // A fresh Range receives only the ends this query type resolves. The other end
                    // is copied verbatim as the unresolved string.
                    ResolvedRange = new Range();
                    if (QueryType == TimeQueryType.StartTime || QueryType == TimeQueryType.StartAndEnd)
                    {

                        ResolvedRange.SetStartTime(range.StartTime.UtcTime);
                    }
                    else
                    {
                        ResolvedRange.StartTime = UnresolvedRange.StartTime;
                    }

                    if (QueryType == TimeQueryType.EndTime || QueryType == TimeQueryType.StartAndEnd)
                    {
                        ResolvedRange.SetEndTime(range.EndTime.UtcTime);
                    }
                    else
                    {
                        ResolvedRange.EndTime = UnresolvedRange.EndTime;
                    }
                }
                catch (Exception e)
                {
                    Exception = e;
                    returnValue = true;
                }
            }
            else
            {
                // With type None the range resolves only when both ends are absolute. Otherwise it
                // fails and ResolvedRange is left untouched.
                returnValue = (object.ReferenceEquals(UnresolvedRange, null) || UnresolvedRange.IsStartAbsolute() == false || UnresolvedRange.IsEndAbsolute() == false);
                if (returnValue == false)
                {
                    ResolvedRange = UnresolvedRange;
                }
            }
            return (returnValue == false);
        }

        static AFTimeRange BuildTimeRange(Range range, AFTimeZoneFormatProvider formatProvider, double currentTimeOverrideUtc)
        {
            #region Local Declarations
            string startString = range.StartTime;
            string endString = range.EndTime;

            double datevalStart = 0;
            double datevalEnd = 0;
            bool startTimeNumeric = false;
            bool endTimeNumeric = false;

            bool hasStarPrefix = false;
            bool hasStarSuffix = false;

            bool hasPlusPrefixStart = false;

            bool hasPlusPrefixEnd = false;

            // AFTime is a value type, so ReferenceEquals against none boxes both operands and is
            // never true. Each remaining ReferenceEquals test below therefore always takes the same branch.
            AFTime none = AFTime.MinValue;
            AFTime startAfTime;
            AFTime endAfTime;
            startAfTime = endAfTime = none;
            AFTime now;
            #endregion

            // A positive override replaces the wall clock as the reference for relative times.
            // Zero or a negative value means AFTime.Now.
            if (currentTimeOverrideUtc > 0)
            {
                now = new AFTime(currentTimeOverrideUtc);
            }
            else
            {
                now = AFTime.Now;
            }


            if (range.IsStartAbsolute() == true)
            {
                DateTime start;
                DateTime end;
                range.GetTimeRange(out start, out end);

                startAfTime = start;
            }
            else
            {
                #region Validate Strings
                //
                // Clean-up the time values
                //
                CleanTimeString(ref startString, ref datevalStart, ref startTimeNumeric);
                if (startTimeNumeric == false)
                {
                    // Any '*' anywhere in the string counts, not only a leading one.
                    hasStarPrefix = (startString.IndexOf('*') >= 0);
                    if (hasStarPrefix == false)
                    {
                        // A leading sign marks an offset to be taken from the other end of the
                        // range, e.g. "-1h" against the end time.
                        hasPlusPrefixStart = (startString[0] == '-' || startString[0] == '+');
                    }
                }
                else
                {
                    startAfTime = new AFTime(datevalStart);
                }
                #endregion
            }

            if (range.IsEndAbsolute() == true)
            {
                DateTime start;
                DateTime end;
                range.GetTimeRange(out start, out end);

                endAfTime = end;
            }
            else
            {
                #region Validate Strings
                //
                // Clean-up the time values
                //
                CleanTimeString(ref endString, ref datevalEnd, ref endTimeNumeric);
                if (endTimeNumeric == false)
                {
                    // The names suggest prefix and suffix, but both flags mean "contains '*'" for
                    // their respective end.
                    hasStarSuffix = (endString.IndexOf('*') >= 0);

                    if (hasStarSuffix == false)
                    {
                        hasPlusPrefixEnd = (endString[0] == '-' || endString[0] == '+');
                    }
                }
                else
                {
                    endAfTime = new AFTime(datevalEnd);
                }
                #endregion
            }

            //
            // Create an AF Time Range
            //
            if (Object.ReferenceEquals(none, startAfTime) && Object.ReferenceEquals(none, endAfTime))
            {
                //
                // Compute relative to UTC 0
                //
                startAfTime = new AFTime(datevalStart, formatProvider);
                endAfTime = new AFTime(datevalEnd, formatProvider);
                return new AFTimeRange(startAfTime, endAfTime);
            }
            else
            {
                /*
                 There are 6 different forms of data request a user can make, and for each there is a computation strategy
                  a) x, y                 Do not resolve the times; use the DateTimeUtc set in ctor
                  b) *-1h, *              Set the start time, leave the end time unchanged
                  c) x, *-1h              Use the current system time when referencing RELATIVE y times
                  d) *-1h, x              Compute y relative to the computed values of (start time)
                  e) *-1h, +1h            Compute y relative to the computed values of (start time)
                  f) *, *+1h              Use the current system time when referencing RELATIVE y times
                 */

                //
                // Check for * prefix and suffix
                //
                if (hasPlusPrefixStart == true)
                {
                    if (hasStarSuffix == true)
                    {
                        //
                        // x, y +1h
                        //
                        hasStarPrefix = true;
                    }
                }

                if (hasPlusPrefixEnd == true)
                {
                    if (hasStarPrefix == true)
                    {
                        //
                        // x - 1h, y
                        //
                        hasStarSuffix = true;
                    }
                }

                // The end is parsed first against now, and then the start is parsed relative to
                // that end. Swapping the order would anchor the start to the wrong time.
                if (hasPlusPrefixStart == true)
                {
                    //
                    // d) *-1h, x
                    // e) *-1h, +1h
                    //
                    if (endAfTime == none)
                    {
                        endAfTime = AFTime.Parse(endString, now, formatProvider);
                    }
                    startAfTime = AFTime.Parse(startString, endAfTime, formatProvider);
                    return (new AFTimeRange(startAfTime, endAfTime));
                }

                // The mirror case: the start is parsed against now, and then the end is parsed
                // relative to that start.
                if (hasPlusPrefixEnd == true)
                {
                    //
                    // c) x - 1h, *
                    //
                    if (startAfTime == none)
                    {
                        startAfTime = AFTime.Parse(startString, now, formatProvider);
                    }
                    endAfTime = AFTime.Parse(endString, startAfTime, formatProvider);
                    return (new AFTimeRange(startAfTime, endAfTime));
                }

                //
                // a) x, y
                // b) *-1h, *
                // e) *, * +1h
                //                
                if (startAfTime == none)
                {
                    // With no signed offset, both ends are parsed independently against now.
                    startAfTime = AFTime.Parse(startString, now, formatProvider);
                }
                if (endAfTime == none)
                {
                    endAfTime = AFTime.Parse(endString, now, formatProvider);
                }

                return (new AFTimeRange(startAfTime, endAfTime));
            }
        }



        /// <summary>
        /// An empty or null string becomes "*", meaning now. A numeric string is taken as seconds
        /// since 1970 and sets timeNumeric.
        /// </summary>
        private static void CleanTimeString(ref string time, ref double utcTime, ref bool timeNumeric)
        {
            if (time != null)
            {
                time = time.Trim();
                if (time.Length > 0)
                {
                    timeNumeric = double.TryParse(time, out utcTime);

                    //
                    // Take care about "0,1,2". If a user wants to set the start time to 
                    // be "0" (UTC start time), then they should use "01-Jan-1970"
                    // 
                    if (timeNumeric == true)
                    {
                        // Values in (0, 32) are treated as text, not seconds, so inputs like "1"
                        // or "31" are not taken as 1970 timestamps. Zero itself stays numeric.
                        if (utcTime > 0 && utcTime < 32)
                        {
                            timeNumeric = false;
                        }
                    }
                }
                else
                {
                    time = "*";
                }
            }
            else
            {
                time = "*";
            }
        }
    }

}
