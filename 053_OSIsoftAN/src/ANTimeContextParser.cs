using OSIsoft.AF.Time;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace OSIsoft.AN
{
    /// <summary>
    /// Sorts an output-time string into an ANTimeContext so callers can tell whether results land
    /// at, before or after the trigger time.
    /// </summary>
    internal static class ANTimeContextParser
    {
        public static readonly string ExecutionTime = "ExecutionTime";
        public static readonly string VariableTimeStr = "Variable:";

        /// <summary>
        /// Regex wait time before timeout
        /// </summary>
        private static readonly TimeSpan RegexTimeout = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// The order of checks matters: "*", ExecutionTime and "Variable:" prefixes are caught
        /// before AFTime parsing, and the regex checks run only on strings AFTime accepts.
        /// </summary>
        public static ANTimeContext GetTimeContext(string timeString)
        {
            if (timeString == null)
            {
                // empty string is interpreted by AFTime as trigger time, so we do the same
                return ANTimeContext.TriggerTime;
            }

            var outputTime = timeString.Trim();
            if (string.IsNullOrEmpty(outputTime))
            {
                return ANTimeContext.TriggerTime;
            }

            if ("*".Equals(outputTime))
            {
                return ANTimeContext.TriggerTime;
            }

            if (ExecutionTime.Equals(outputTime, StringComparison.OrdinalIgnoreCase))
            {
                return ANTimeContext.ExecutionTime;
            }

            // Any "Variable:" prefix with a non-empty remainder counts as Dynamic, whether or not
            // the remainder parses as a time.
            if (TryGetOutputTimeFromVariableOverride(outputTime, out string dynamicVariableName))
            {
                return ANTimeContext.Dynamic;
            }

            if (!AFTime.TryParse(outputTime, out AFTime afTime))
            {
                return ANTimeContext.Invalid; 
            }

            // On a regex timeout the string is treated as ValidOtherTime, the same as an unmatched
            // absolute time, so callers still treat it as ambiguous.
            try
            {
                // *- / -
                if (Regex.IsMatch(outputTime, @"^(\*?\s*\-)", RegexOptions.IgnoreCase, RegexTimeout))
                {
                    // Both "*-1h" and "-1h" land here, since the leading star is optional.
                    return ANTimeContext.FixedNegativeOffset;
                }

                // *+ / + / *  
                if (Regex.IsMatch(outputTime, @"^(\*?\s*\+)|^(\*\s*\d)", RegexOptions.IgnoreCase, RegexTimeout))
                {
                    // "*2h" with a digit directly after the star also counts as a positive offset,
                    // the same as "*+2h".
                    return ANTimeContext.FixedPositiveOffset;
                }

                // t-/y-
                if (Regex.IsMatch(outputTime, @"^(t\s*(\-.*)?)$|^(y\s*(\-.*)?)$", RegexOptions.IgnoreCase, RegexTimeout))
                {
                    // Only "t" or "y", alone or followed by a minus offset, match; "t+1h" falls
                    // through to ValidOtherTime.
                    return ANTimeContext.VariableNegativeOffset;
                }
            }
            catch (RegexMatchTimeoutException)
            {
                return ANTimeContext.ValidOtherTime;
            }

            // everything else is normal absolute time like Nov 9 08:50:18 2009
            return ANTimeContext.ValidOtherTime;
        }

        public static bool IsValid(this ANTimeContext timeContext)
        {
            return (timeContext != ANTimeContext.Invalid);
        }

        public static bool IsTriggerTime(this ANTimeContext timeContext)
        {
            return (timeContext == ANTimeContext.TriggerTime);
        }

        public static bool IsDynamicTime(this ANTimeContext timeContext)
        {
            return (timeContext == ANTimeContext.Dynamic);
        }

        public static bool IsExecutionTime(this ANTimeContext timeContext)
        {
            return (timeContext == ANTimeContext.ExecutionTime);
        }

        /// <summary>
        /// Trigger and execution times count as present; negative offsets count as past.
        /// </summary>
        public static bool IsPastOrPresent(this ANTimeContext timeContext)
        {
            return (timeContext == ANTimeContext.TriggerTime ||
                    timeContext == ANTimeContext.ExecutionTime ||
                    timeContext == ANTimeContext.FixedNegativeOffset ||
                    timeContext == ANTimeContext.VariableNegativeOffset);
        }

        public static bool IsFuture(this ANTimeContext timeContext)
        {
            return (timeContext == ANTimeContext.FixedPositiveOffset);
        }

        public static bool IsFutureAmbiguous(this ANTimeContext timeContext)
        {
            return (timeContext == ANTimeContext.ValidOtherTime);
        }

        /// <summary>
        /// ValidOtherTime and VariableNegativeOffset are the contexts whose result time depends on
        /// where parsing is anchored.
        /// </summary>
        public static bool IsFutureAmbiguousOrVariablePastOffset(this ANTimeContext timeContext)
        {
            return (timeContext == ANTimeContext.ValidOtherTime ||
                    timeContext == ANTimeContext.VariableNegativeOffset);
        }

        /// <summary>
        /// Checks if an outputTime value would be monotonically increasing when overriden by a dynamic variable. 
        /// The outputTime is shifted by increments of a day up to one year forwards. If the outputTime is not increasing under
        /// any of the tested time shifts, then outputTime is considered non-monotonically increasing
        /// </summary>
        /// <param name="timeString"></param>
        /// <returns></returns>
        public static bool IsMonotonicallyIncreasing(string timeString)
        {
            // Only ValidOtherTime strings are tested; every other context, including Invalid,
            // returns true here.
            if (GetTimeContext(timeString) != ANTimeContext.ValidOtherTime)
            {
                // Time offsets being relative to value times are definetly increasing (e.g. "t-24h").
                return true;
            }
                       
            // the previous valuetime is start of current day.
            var start = new AFTime("t");

            // initial conditions - resolve time is invalid then not increasing
            if (!AFTime.TryParse(timeString, start, out AFTime outputTime))
            {
                // A string that fails to resolve against today's start is reported as not
                // increasing.
                return false;
            }

            // ensure time is increasing over extended shifts of time of more than a day in case it is e.g. *-N*2s where it has a longer cycle than a day
            return Enumerable.Range(1, 366).Select(i => start + TimeSpan.FromDays(i)).All(startn =>
            {
                // Each day's result is compared with the previous day's, not with the first; for
                // example, 366 shifts from "t" cover a whole year, so an offset with a cycle
                // longer than a day is still caught. A parse failure on any day makes the whole
                // check false.
                var increasing = AFTime.TryParse(timeString, startn, out AFTime newTime) && (newTime >= outputTime);
                outputTime = newTime;
                return increasing;
            });
        }

        public static bool TryGetOutputTimeFromVariableOverride(string timeString, out string outputTime)
        {
            outputTime = String.Empty;
            // The length check uses the trimmed string, but the prefix comparison below runs on
            // the untrimmed one, so leading spaces stop a match.
            if (timeString == null || timeString.Trim().Length < VariableTimeStr.Length)
            {
                return false;
            }

            if (timeString.Substring(0, VariableTimeStr.Length).Equals(VariableTimeStr, StringComparison.InvariantCultureIgnoreCase))
            {
                // The remainder is returned as is, untrimmed; "Variable:" alone yields false.
                outputTime = timeString.Substring(VariableTimeStr.Length);
                if (string.IsNullOrEmpty(outputTime))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Utility method to create the string required for using variables for dynamic output time
        /// </summary>
        /// <param name="outputTime"></param>
        /// <returns></returns>
        public static string FormVariableOutputTimeOverride(string outputTime)
        {
            return $"{VariableTimeStr}{outputTime}";
        }
    }
}
