using System;
using System.Linq;
using OSIsoft.AF.Support;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using System.Globalization;
using OSIsoft.AF;
using System.Reflection;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Resolves time placeholders itself for numeric use, then defers everything else to the
    /// source.
    /// </summary>
    internal sealed class SubstituterWithContext : ISubstituter
    {
        private readonly OSIsoft.AF.Asset.DataReference.ISubstitutionSource _substitutionSource;
        private readonly object _context;
        private readonly object _timeContext;
        private readonly bool _numeric;

        public SubstituterWithContext(ISubstitutionSource substitutionSource, object context, object timeContext, bool numeric)
        {
            _substitutionSource = substitutionSource;
            _context = context;
            _timeContext = timeContext;
            _numeric = numeric;
        }

        public string Substitute(string inputString)
        {
            string result;
            if (_numeric && SubstitutionHelper.TrySubstituteTimeForNumeric(inputString, _context, _timeContext, out result))
                return result;
            return _substitutionSource.Substitute(inputString, _context, _timeContext);
        }
    }

    /// <summary>
    /// For SDKs before 2.9, handles the duration parameter here before the usual substitution.
    /// </summary>
    internal sealed class BackwardCompatibilitySubstituterWithContext : ISubstituter
    {
        private readonly OSIsoft.AF.Asset.DataReference.ISubstitutionSource _substitutionSource;
        private readonly object _context;
        private readonly object _timeContext;
        private readonly bool _numeric;

        public BackwardCompatibilitySubstituterWithContext(ISubstitutionSource substitutionSource, object context, object timeContext, bool numeric)
        {
            _substitutionSource = substitutionSource;
            _context = context;
            _timeContext = timeContext;
            _numeric = numeric;
        }

        public string Substitute(string inputString)
        {
            // Compares from index 1 to skip the leading percent sign, so "%Duration%" and
            // "%duration:..." both match.
            if (!string.IsNullOrEmpty(inputString) && string.Compare(inputString, 1, "DURATION", 0, "DURATION".Length, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                // SplitSubFormat takes the string by ref, so inputString is changed when a format
                // suffix is split off.
                string subFormat = SharedSubstitutionHelper.SplitSubFormat(ref inputString);
                return SharedSubstitutionHelper.SubstituteDuration(subFormat, _substitutionSource.Attribute?.Element as AFEventFrame, _context, _timeContext, CultureInfo.InvariantCulture);
            }
            string result;
            if (_numeric && SubstitutionHelper.TrySubstituteTimeForNumeric(inputString, _context, _timeContext, out result))
                return result;
            return _substitutionSource.Substitute(inputString, _context, _timeContext);
        }
    }

    /// <summary>
    /// Time placeholder recognition and parsing helpers shared by the substituters.
    /// </summary>
    internal static class SubstitutionHelper
    {
        // Time substitution strings that don't require AFTime constructor
        private const string UtcStartTime = "%UTCSTARTTIME%";
        private const string StartTime = "%STARTTIME%";
        private const string UtcEndTime = "%UTCENDTIME%";
        private const string EndTime = "%ENDTIME%";
        private const string UtcTime = "%UTCTIME%";
        private const string Time = "%TIME%";
        private const string FormattedTime = "%TIME:";
        private const string FormattedUtcTime = "%UTCTIME:";

        /// <summary>
        /// Null until the first substituter is made; then fixed for the process.
        /// </summary>
        private static bool? _needsBackwardsCompatibility = null;
        private static bool _useAFTimeConstructor = false;

        public static bool StringIncludesTimeSubstitution(string inputString)
        {
            if (inputString == null)
                return false;

            // Upper-cased so matching ignores case; the constants are all upper case.
            string s = inputString.ToUpperInvariant();
            return (s.Contains(Time) || s.Contains(UtcTime) || s.Contains(FormattedTime) || s.Contains(FormattedUtcTime));
        }

        public static ISubstituter CreateSubstituter(ISubstitutionSource source, bool numeric, object context = null, object timeContext = null)
        {
            if (!_needsBackwardsCompatibility.HasValue)
            {
                var myAssembly = typeof(AFDataReference).Assembly;
                if (Attribute.GetCustomAttribute(myAssembly, typeof(System.Reflection.AssemblyFileVersionAttribute)) is System.Reflection.AssemblyFileVersionAttribute myVersionInfo)
                {
                    // Older SDKs need the local duration handling; an unreadable version is
                    // treated as old.
                    _needsBackwardsCompatibility = new Version(myVersionInfo.Version) < new Version(2, 9);
                }
                else
                {
                    _needsBackwardsCompatibility = true;
                }

            }

            if (!_needsBackwardsCompatibility.Value)
            {
                return new SubstituterWithContext(source, context, timeContext, numeric);
            }
            else
                return new BackwardCompatibilitySubstituterWithContext(source, context, timeContext, numeric);
        }

        /// <summary>
        /// Tries to substitute numeric substitution strings for time.
        /// </summary>
        /// <param name="inputString">The string to parse.</param>
        /// <param name="context">The context in which the substitution is happening.</param>
        /// <param name="timeContext">The time context in which the substitution is happening.</param>
        /// <param name="substitutedString">The substituted string.</param>
        /// <returns>Whether the string was successfully parsed.</returns>
        public static bool TrySubstituteTimeForNumeric(string inputString, object context, object timeContext, out string substitutedString)
        {
            bool local;
            bool start;
            // Only an exact whole-string match is handled, e.g. "%time%" but not "x%Time%" or
            // "%Time:fmt%"; other strings return false.
            switch (inputString.ToUpperInvariant())
            {
                case Time:
                // %Time% and %EndTime% both resolve to the end of a period.
                case EndTime:
                    {
                        local = true;
                        start = false;
                        break;
                    }
                case UtcTime:
                case UtcEndTime:
                    {
                        local = false;
                        start = false;
                        break;
                    }
                case StartTime:
                    {
                        local = true;
                        start = true;
                        break;
                    }
                case UtcStartTime:
                    {
                        local = false;
                        start = true;
                        break;
                    }
                default:
                    {
                        substitutedString = null;
                        return false;
                    }
            }

            AFTime afTime;

            // Order sets precedence: a time period context beats any time context, and with none
            // the current time is used.
            if (context is IAFTimePeriod)
            {
                var timePeriodContext = (IAFTimePeriod)context;
                afTime = start ? timePeriodContext.StartTime : timePeriodContext.EndTime;
            }
            else if (timeContext is IAFTimePeriod)
            {
                var timePeriodTimeContext = (IAFTimePeriod)timeContext;
                afTime = start ? timePeriodTimeContext.StartTime : timePeriodTimeContext.EndTime;
            }
            else if (timeContext is AFTimeRange)
            {
                var afTimeRangeTimeContext = (AFTimeRange)timeContext;
                afTime = start ? afTimeRangeTimeContext.StartTime : afTimeRangeTimeContext.EndTime;
            }
            else if (timeContext is AFTime)
            {
                // A single time gives the same value for start and end placeholders.
                afTime = (AFTime)((AFTime)timeContext).UtcTime;
            }
            else if (timeContext is DateTime)
            {
                var dateTimeTimeContext = (DateTime)timeContext;
                if (dateTimeTimeContext.Kind != DateTimeKind.Utc)
                {
                    // A non-UTC DateTime, including Unspecified, is taken as local time.
                    afTime = new AFTime(dateTimeTimeContext); // assume is local
                }
                else
                {
                    afTime = (AFTime)dateTimeTimeContext;
                }
            }
            else
            {
                afTime = AFTime.Now;
            }

            if (local)
            {
                // Round-trip "O" format, so the result parses back with no loss.
                substitutedString = afTime.LocalTime.ToString("O", CultureInfo.InvariantCulture);
            }
            else
            {
                substitutedString = afTime.UtcTime.ToString("O", CultureInfo.InvariantCulture);
            }
            return true;
        }

        #region Parsing helpers

        public static bool TryGetSubstitutionFrom(string str, int startIndex, out string substitutionString)
        {
            // Given a string and a start index, try to get the substitution
            // expression out of the string.

            // Try to find the next time a unescaped percent appears
            int nextPercent = (startIndex + 1 < str.Length ? str.IndexOf('%', startIndex + 1) : -1);

            // A found index is always above startIndex, so > 0 is enough; the result includes both
            // percent signs, e.g. "a%b%" at 1 gives "%b%".
            if (nextPercent > 0)
            {
                // We found the closing %.  Now return it and return true
                substitutionString = str.Substring(startIndex, nextPercent - startIndex + 1);
                return true;
            }

            substitutionString = null;
            return false;
        }

        public static bool TryGetDoubleFromSubstitutedString(string str, out double value)
        {
            // Substituted strings could be of many formats:
            // 1) A double in InvariantCulture
            // 2) A TimeSpan
            // 3) An AFTime
            //
            // Until we can programmatically figure out what it was meant to be, we will
            // just try all the approaches in turn

            // Try if it is a double in InvariantCulture
            if (double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                return true;
            }

            // Try to see if it is a TimeSpan
            TimeSpan ts;
            if (TimeSpan.TryParse(str, out ts))
            {
                // TimeSpans become seconds, e.g. "01:30:00" gives 5400.
                value = ts.TotalSeconds;
                return true;
            }

            // Try to see if it is an AFTime
            AFTime timeStamp;
            if (TryParseAFTimeInvariant(str, out timeStamp))
            {
                // Times become UTC seconds, so values can be compared as numbers.
                value = timeStamp.UtcSeconds;
                return true;
            }

            value = 0.0;
            return false;
        }

        /// <summary>
        /// Tries to parse a string into an AFTime.  This method uses
        /// InvariantCulture to parse the string.
        /// </summary>
        /// <param name="str">The string to parse.</param>
        /// <param name="timeStamp">The AFTime to return.</param>
        /// <returns>Whether the string was successfully parsed.</returns>
        public static bool TryParseAFTimeInvariant(string str, out AFTime timeStamp)
        {
            // Once the invariant TryParse is found missing, later calls skip straight to the
            // constructor.
            if (!_useAFTimeConstructor)
            {
                try
                {
                    return TryParseAFTimeInvariant_SDK24(str, out timeStamp);
                }
                catch (MissingMethodException)
                {
                    // MissingMethodException could be a sign that AF is an older SDK and does not have TryParse with the appropriate signature available.
                    // Will attempt to use the AFTime constructure if available.
                    _useAFTimeConstructor = true;
                }
            }

            try
            {
                // The constructor path parses with the current culture, unlike the invariant
                // TryParse.
                timeStamp = new AFTime(str);
                return true;
            }
            catch (Exception)
            {
                timeStamp = default(AFTime);
                return false;
            }
        }

        /// <summary>
        /// Kept in its own method so a missing AFTime.TryParse shows up as a catchable
        /// MissingMethodException when this is JIT compiled, not in the caller.
        /// </summary>
        private static bool TryParseAFTimeInvariant_SDK24(string str, out AFTime timeStamp)
        {
            return AFTime.TryParse(str, CultureInfo.InvariantCulture, out timeStamp);
        }
        #endregion
    }
}
