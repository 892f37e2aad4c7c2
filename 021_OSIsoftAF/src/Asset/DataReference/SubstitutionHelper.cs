using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// In numeric mode the time parameters become round-trip time strings so they can be parsed as
    /// numbers; everything else goes to the substitution source.
    /// </summary>
    internal sealed class SubstituterWithContext : ISubstituter
    {
        private readonly ISubstitutionSource _substitutionSource;
        private readonly object _context;
        private readonly object _timeContext;
        private readonly bool _numeric;

        public SubstituterWithContext(ISubstitutionSource substitutionSource, object context, object timeContext, bool numeric)
        {
            this._substitutionSource = substitutionSource;
            this._context = context;
            this._timeContext = timeContext;
            this._numeric = numeric;
        }

        public string Substitute(string inputString)
        {
            string result;
            if (this._numeric && SubstitutionHelper.TrySubstituteTimeForNumeric(inputString, this._context, this._timeContext, out result))
                return result;

            return this._substitutionSource.Substitute(inputString, this._context, this._timeContext);
        }
    }

    internal sealed class BackwardCompatibilitySubstituterWithContext : ISubstituter
    {
        private readonly ISubstitutionSource _substitutionSource;
        private readonly object _context;
        private readonly object _timeContext;
        private readonly bool _numeric;

        public BackwardCompatibilitySubstituterWithContext(ISubstitutionSource substitutionSource, object context, object timeContext, bool numeric)
        {
            this._substitutionSource = substitutionSource;
            this._context = context;
            this._timeContext = timeContext;
            this._numeric = numeric;
        }

        public string Substitute(string inputString)
        {
            // Compares from index 1 to skip the leading '%', so "%Duration%" or "%duration:..." is
            // handled here for SDKs without built-in %Duration% support.
            if (!String.IsNullOrEmpty(inputString) && (String.Compare(inputString, 1, "DURATION", 0, "DURATION".Length, StringComparison.InvariantCultureIgnoreCase) == 0))
            {
                string sub = OSIsoft.AF.Support.SharedSubstitutionHelper.SplitSubFormat(ref inputString);

                // Duration needs the event frame owning the source attribute; the null-conditional
                // yields null when there is no attribute or the element is not an event frame.
                return OSIsoft.AF.Support.SharedSubstitutionHelper.SubstituteDuration(sub, this._substitutionSource.Attribute?.Element as OSIsoft.AF.EventFrame.AFEventFrame, this._context, this._timeContext, CultureInfo.InvariantCulture);
            }

            string result;
            if (this._numeric && SubstitutionHelper.TrySubstituteTimeForNumeric(inputString, this._context, this._timeContext, out result))
                return result;

            return this._substitutionSource.Substitute(inputString, this._context, this._timeContext);
        }
    }

    internal static class SubstitutionHelper
    {
        #region Substitution

        private const string UtcStartTime = "%UTCSTARTTIME%";
        private const string StartTime = "%STARTTIME%";
        private const string UtcEndTime = "%UTCENDTIME%";
        private const string EndTime = "%ENDTIME%";
        private const string UtcTime = "%UTCTIME%";
        private const string Time = "%TIME%";

        private const string FormattedTime = "%TIME:";
        private const string FormattedUtcTime = "%UTCTIME:";

        /// <summary>
        /// Check if a string contains substitution parameters for time like %Time%
        /// </summary>
        /// <param name="inputString">The string to check</param>
        /// <returns>True if the string contains a time substitution parameter (%Time%, %UTCTime%, %UTCTime:xxxx%, %Time:xxx"%)</returns>
        public static bool StringIncludesTimeSubstitution(string inputString)
        {
            if (inputString == null)
                return false;

            // Matching is case-insensitive because the constants are upper case; the prefixes
            // "%TIME:" and "%UTCTIME:" cover formatted forms.
            var upper = inputString.ToUpperInvariant();
            return upper.Contains(Time) || upper.Contains(UtcTime) || upper.Contains(FormattedTime) || upper.Contains(FormattedUtcTime);
        }

        /// <summary>
        /// Worked out once on the first call and then cached; a missing file version falls back to
        /// backward compatibility.
        /// </summary>
        private static bool? _needsBackwardsCompatibility;

        public static ISubstituter CreateSubstituter(ISubstitutionSource source, bool numeric, object context = null, object timeContext = null)
        {
            if (!_needsBackwardsCompatibility.HasValue)
            {
                var attr = System.Reflection.Assembly.GetAssembly(typeof(AFDataReference)).GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), false);

                if (attr.Length > 0)
                {
                    // An SDK file version below 2.9, such as 2.8.5, selects the
                    // backward-compatible substituter that handles %Duration% itself.
                    _needsBackwardsCompatibility = new Version((attr[0] as System.Reflection.AssemblyFileVersionAttribute).Version) < new Version(2, 9);
                }
                else
                {
                    _needsBackwardsCompatibility = true; // fallback
                }
            }

            return _needsBackwardsCompatibility.Value
                ? new BackwardCompatibilitySubstituterWithContext(source, context, timeContext, numeric)
                : (ISubstituter)new SubstituterWithContext(source, context, timeContext, numeric);
        }

        /// <summary>
        /// Take a string that is a substitution parameter referring to a time and try to return the time as a round-trip formatted string
        /// </summary>
        /// <param name="inputString">The substitution parameter</param>
        /// <param name="context">The EventFrame context, to be used with the "%EventFrame%" parameter</param>
        /// <param name="timeContext">The TimeContext, if no context is sent as time is used for the "%Time%" substitution</param>
        /// <param name="substitutedString">The resulting string if the substitution was for a time</param>
        /// <returns>True if the input was a time substitution</returns>
        public static bool TrySubstituteTimeForNumeric(
            string inputString,
            object context,
            object timeContext,
            out string substitutedString)
        {
            bool useLocalTime, isStartTime;

            // Only exact, whole-string parameters match, so formatted forms such as "%Time:HH%"
            // fall to default and return false. inputString must not be null.
            switch (inputString.ToUpperInvariant())
            {
                // %Time% is treated as the end of the period, the same as %EndTime%.
                case Time:
                case EndTime:
                    useLocalTime = true;
                    isStartTime = false;
                    break;
                case UtcTime:
                case UtcEndTime:
                    useLocalTime = false;
                    isStartTime = false;
                    break;
                case StartTime:
                    useLocalTime = true;
                    isStartTime = true;
                    break;
                case UtcStartTime:
                    useLocalTime = false;
                    isStartTime = true;
                    break;
                default:
                    substitutedString = null;
                    return false;
            }

            AFTime afTime;

            // A time period in context wins over timeContext; with no usable time at all, the
            // current time is used.
            if (context is IAFTimePeriod)
            {
                var tp = (IAFTimePeriod)context;
                afTime = isStartTime
                    ? tp.StartTime
                    : tp.EndTime;
            }
            else if (timeContext is IAFTimePeriod)
            {
                var tp = (IAFTimePeriod)timeContext;
                afTime = isStartTime ? tp.StartTime : tp.EndTime;
            }
            else if (timeContext is AFTimeRange)
            {
                var tr = (AFTimeRange)timeContext;
                afTime = isStartTime ? tr.StartTime : tr.EndTime;
            }
            else if (timeContext is AFTime)
            {
                afTime = (AFTime)((AFTime)timeContext).UtcTime;
            }
            else if (timeContext is DateTime)
            {
                var dt = (DateTime)timeContext;

                // A non-UTC DateTime, local or unspecified, goes through the AFTime constructor; a
                // UTC one uses the conversion.
                afTime = dt.Kind != DateTimeKind.Utc
                    ? new AFTime(dt)
                    : (AFTime)dt;
            }
            else
            {
                afTime = AFTime.Now;
            }

            if (useLocalTime)
            {
                // "O" gives a round-trip string such as 2020-01-02T03:04:05.0000000 with its
                // offset, which TryGetDoubleFromSubstitutedString can parse later.
                substitutedString = afTime.LocalTime.ToString("O", CultureInfo.InvariantCulture);
            }
            else
            {
                substitutedString = afTime.UtcTime.ToString("O", CultureInfo.InvariantCulture);
            }

            return true;
        }

        #endregion

        /// <summary>
        /// startIndex must point at an opening '%'. On success the result includes both percent
        /// signs, e.g. "a%Time%b" from index 1 gives "%Time%". No closing '%' gives false.
        /// </summary>
        public static bool TryGetSubstitutionFrom(string str, int startIndex, out string substitutionString)
        {
            var nextIndex = (startIndex + 1 < str.Length) ? str.IndexOf('%', startIndex + 1) : -1;
            if (nextIndex > 0)
            {
                // note that substitutionString is inclusive
                substitutionString = str.Substring(startIndex, nextIndex - startIndex + 1);
                return true;
            }
            else
            {
                substitutionString = null;
                return false;
            }
        }

        /// <summary>
        /// Parses a double from a string that has been potentially expanded from a datetime substitution parameter.
        /// </summary>
        /// <param name="str">The string with substitutions.</param>
        /// <param name="value">Resulting converted value, could possibly be converted to Unix time if invalid values are used.</param>
        /// <returns>True if the string parsed and converted.</returns>
        public static bool TryGetDoubleFromSubstitutedString(string str, out double value)
        {
            // Tries plain number, then TimeSpan in seconds ("01:30:00" gives 5400), then AFTime in
            // UTC seconds since the Unix epoch; the order matters because "10" parses as a number
            // before it could parse as a TimeSpan of days.
            if (double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                return true;
            }
            else
            {
                TimeSpan tspan;

                // Uses the current culture, unlike the number and AFTime parses.
                if (TimeSpan.TryParse(str, out tspan))
                {
                    // TimeSpan was specified in the string. Convert to double
                    value = tspan.TotalSeconds;
                    return true;
                }

                AFTime timeStamp;

                if (TryParseAFTimeInvariant(str, out timeStamp))
                {
                    value = timeStamp.UtcSeconds;
                    return true;
                }
                else
                {
                    value = 0;
                    return false;
                }
            }
        }

        #region AF Time Object Initialization - 2.4.x+ compatibility

        // Is intended to provide parsing compatibility between SDK assemblies.
        // When VDS is compiled with 2.4 assemblies.
        //   Newer assemblies (2.5+) will not contain the AFTime(String) constructor (was replaced with Parse and TryParse)
        //   (constructor was added in 2.4.671.0)
        // When VDS is compiled with 2.4.671.0+ assemblies.
        //   Older assemblies (<2.5) will not contain the AFTime.TryParse methods (was replaced with a constructor)

        // after it is discovered the constructor (AF 2.5+) doesn't exist we should stop trying to use it.
        private static bool _useAFTimeConstructor = false;

        /// <summary>
        /// Tries to parse a string as an AFTime. AFTime.TryParse() is not available until AF 2.5 and the AFTime constructor is used in case of MissingMethodException
        /// </summary>
        /// <param name="str">String containing the AFTime to parse</param>
        /// <param name="timeStamp">AFTime struct to return</param>
        /// <returns>bool if the str parsed correctly to an AFTime</returns>
        public static bool TryParseAFTimeInvariant(string str, out AFTime timeStamp)
        {
            // _useAFTimeConstructor==false means: AF is newer than 2.5, use Parse method!
            if (!_useAFTimeConstructor)
            {
                try
                {
                    return TryParseAFTimeInvariant_SDK24(str, out timeStamp);
                }
                catch (MissingMethodException)
                {
                    // your installed version of AF SDK does not have this method.
                    // go to the other code and don't call it again
                    _useAFTimeConstructor = true;
                }
            }

            // AF 2.4.x or older does not have AFTime.TryParse(String,IFormatProvider,AFTime) method. Use constructor.
            try
            {
                // The constructor throws on bad input, so the catch below turns that into false.
                timeStamp = new AFTime(str);
                return true;

                // PITimeEx for relativeTime of "d", throws ArgumentOutOfRangeException
                // PITimeEx for relativeTime of "0", throws ArgumentException
                // PITimeEx for relativeTime of "*foo", throws ArgumentException
                // PITimeEx for relativeTime of "1/1/2012", throws FormatException
                // All inherit from Exception (AFTime throws the SDK exceptions)
            }
            catch (Exception)
            {
                // AFTime has retried to much, so return zero for Unix epoch time
                timeStamp = new AFTime();
                // On failure the time is left as the default AFTime.
                return false;
            }
        }

        /// <summary>
        /// Tries to parse a string as an AFTime by using the AFTime.TryParse method
        /// </summary>
        /// <param name="str">String containing the AFTime to parse</param>
        /// <param name="timeStamp">AFTime struct to return</param>
        private static bool TryParseAFTimeInvariant_SDK24(string str, out AFTime timeStamp)
        {
            // Kept in its own method so a MissingMethodException for TryParse surfaces here, at
            // the call, where the caller can catch it.
            return AFTime.TryParse(str, CultureInfo.InvariantCulture, out timeStamp);
        }
        #endregion

    }
}
