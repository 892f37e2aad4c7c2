using OSIsoft.AF;
using OSIsoft.AF.Time;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace OSIsoft.AN
{
    /// <summary>
    /// Classifies output-time strings into time contexts so callers can tell past, future, dynamic
    /// and invalid output times apart.
    /// </summary>
    internal static class ANTimeContextParser
    {
        /// <summary>
        /// Optimized method for computing the time context for time strings.
        /// Let AF do the parsing first to verify the validity of the time string.
        /// </summary>
        public static ANTimeContext GetTimeContext(string timeString)
        {
            // Null, blank and "*" all mean the trigger time.
            if (timeString == null)
                return ANTimeContext.TriggerTime;

            // trim string
            var timeStringTrimed = timeString.Trim();

            // validate null/zero length
            if (string.IsNullOrEmpty(timeStringTrimed))
            {
                // Note, AF explorer UI will block empty outputs, but SDK/PI automation can be configured without outputs
                return ANTimeContext.TriggerTime;
            }

            // Trigger time
            if ("*".Equals(timeStringTrimed))
            {
                return ANTimeContext.TriggerTime;
            }

            // Execution time
            if (string.Equals(timeStringTrimed, ExecutionTime, StringComparison.OrdinalIgnoreCase))
            {
                return ANTimeContext.ExecutionTime;
            }

            // Check if the output is a dynamic output
            if (TryGetOutputTimeFromVariableOverride(timeStringTrimed, out var _))
            {
                return ANTimeContext.Dynamic;
            }

            // AF parsing runs before the regex checks so that every offset category below is known
            // to be a valid time string.
            if (!AFTime.TryParse(timeStringTrimed, out var time))
            {
                return ANTimeContext.Invalid;
            }

            try
            {
                // Matches a leading minus, optionally after "*", such as "-1h" or "* - 5m".
                if (Regex.IsMatch(timeStringTrimed, @"^(\*?\s*\-)", RegexOptions.IgnoreCase, RegexTimeout))
                {
                    return ANTimeContext.FixedNegativeOffset;
                }

                // Matches a leading plus, optionally after "*", or "*" followed directly by a
                // digit.
                if (Regex.IsMatch(timeStringTrimed, @"^(\*?\s*\+)|^\*\s*\d", RegexOptions.IgnoreCase, RegexTimeout))
                {
                    return ANTimeContext.FixedPositiveOffset;
                }

                // Matches a bare "t" or "y", optionally followed by a minus offset, such as
                // "t-1d"; these move with the current day.
                if (Regex.IsMatch(timeStringTrimed, @"^(t\s*(\-.*)?)$|^(y\s*(\-.*)?)$", RegexOptions.IgnoreCase, RegexTimeout))
                {
                    return ANTimeContext.VariableNegativeOffset;
                }
            }
            catch (RegexMatchTimeoutException)
            {
                // Regex timed out - treat as any other valid time
                return ANTimeContext.ValidOtherTime;
            }

            // Absolute or other valid time
            return ANTimeContext.ValidOtherTime;
        }

        public static readonly string ExecutionTime = "ExecutionTime";
        public static readonly string VariableTimeStr = "Variable:";
        /// <summary>
        /// Bounds each regex match so an unusual string cannot stall classification.
        /// </summary>
        private static readonly TimeSpan RegexTimeout = TimeSpan.FromMilliseconds(500.0);

        public static bool IsValid(this ANTimeContext timeContext)
        {
            return timeContext != ANTimeContext.Invalid;
        }

        public static bool IsTriggerTime(this ANTimeContext timeContext)
        {
            return timeContext == ANTimeContext.TriggerTime;
        }

        public static bool IsDynamicTime(this ANTimeContext timeContext)
        {
            return timeContext == ANTimeContext.Dynamic;
        }

        public static bool IsExecutionTime(this ANTimeContext timeContext)
        {
            return timeContext == ANTimeContext.ExecutionTime;
        }

        /// <summary>
        /// Returns true if the time context is in the past or is the present time.
        /// </summary>
        public static bool IsPastOrPresent(this ANTimeContext timeContext)
        {
            return timeContext == ANTimeContext.TriggerTime ||
                   timeContext == ANTimeContext.ExecutionTime ||
                   timeContext == ANTimeContext.FixedNegativeOffset ||
                   timeContext == ANTimeContext.VariableNegativeOffset;
        }

        /// <summary>
        /// Returns true if the time context is certain to be in the future.
        /// </summary>
        public static bool IsFuture(this ANTimeContext timeContext)
        {
            return timeContext == ANTimeContext.FixedPositiveOffset;
        }

        /// <summary>
        /// Note: IsValid not implicit
        /// </summary>
        public static bool IsFutureAmbiguous(this ANTimeContext timeContext)
        {
            return timeContext == ANTimeContext.ValidOtherTime;
        }

        /// <summary>
        /// Note: IsValid not implicit
        /// </summary>
        public static bool IsFutureAmbiguousOrVariablePastOffset(this ANTimeContext timeContext)
        {
            return timeContext == ANTimeContext.ValidOtherTime ||
                   timeContext == ANTimeContext.VariableNegativeOffset;
        }

        /// <summary>
        /// Whether the given time string will ever advance.
        /// </summary>
        public static bool IsMonotonicallyIncreasing(string timeString)
        {
            // Only ValidOtherTime is sampled; Invalid also lands here and then fails the parse
            // below.
            if (ANTimeContext.ValidOtherTime != GetTimeContext(timeString))
            {
                // Trigger, fixed, execution, dynamic and variable time contexts are inherently increasing
                return true;
            }

            // Relative time strings are resolved against today and then against each of the next
            // 366 days.
            var start = new AFTime("t");
            if (!AFTime.TryParse(timeString, start, out var previous))
            {
                return false;
            }

            // 366 days covers a full leap year so yearly-anchored strings are exercised.
            int[] daysInTheNextYear = Enumerable.Range(1, 366).ToArray();
            foreach (var daysLater in daysInTheNextYear.Select(i => start + TimeSpan.FromDays(i)))
            {
                AFTime next;
                // Equal consecutive results are allowed; only a time that moves backwards, or a
                // parse failure, returns false.
                if (!AFTime.TryParse(timeString, daysLater, out next) || next < previous)
                {
                    return false;
                }

                previous = next;
            }

            return true;
        }

        /// <summary>
        /// Correctly parse strings for outputTime from "Variable:outputTime.{outputName}"
        /// </summary>
        public static bool TryGetOutputTimeFromVariableOverride(string timeString, out string outputTime)
        {
            // outputTime is empty whenever false is returned.
            outputTime = string.Empty;
            // Validate a string is defined, "Variable:" does not precede any other characters, and there is a name after ":"
            if (timeString == null || timeString.Trim().Length < VariableTimeStr.Length)
            {
                return false;
            }

            // The prefix is compared on the untrimmed string, so leading whitespace makes it fail;
            // the trim above only guards the length.
            if (timeString.Substring(0, VariableTimeStr.Length).Equals(VariableTimeStr, StringComparison.InvariantCultureIgnoreCase))
            {
                // For "Variable:Out1" this yields "Out1"; the remainder is not trimmed.
                outputTime = timeString.Substring(VariableTimeStr.Length);
                if (string.IsNullOrEmpty(outputTime))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        public static string FormVariableOutputTimeOverride(string outputTime)
        {
            return string.Format("{0}{1}", VariableTimeStr, outputTime);
        }
    }
}
