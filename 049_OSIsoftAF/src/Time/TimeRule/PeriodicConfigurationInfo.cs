using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using OSIsoft.AF.Time.TimeRule.Properties;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// Represents a change to apply to a periodic time rule's configuration
    /// </summary>
    public class PeriodicConfigurationInfo
    {
        /// <summary>
        /// Initializes a new PeriodicConfigurationInfo instance.
        /// </summary>
        public PeriodicConfigurationInfo()
        {
            // Day and Month start empty, not null, because ToConfigString reads their Length and
            // CreateBehavior treats an empty value as "not set".
            this.Day   = string.Empty;
            this.Month = string.Empty;
        }

        /// <summary>
        /// The run period in seconds.
        /// Mutually exclusive with <see cref="Hertz"/>.
        /// </summary>
        public int Frequency { get; set; }

        /// <summary>
        /// The duration in time that the periodic analysis will be run
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// The offset at which the schedule will be set
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// The day or days during a week that the periodic schedule will run
        /// </summary>
        public string Day { get; set; }

        /// <summary>
        /// The month or months during a year that the periodic schedule will run
        /// </summary>
        public string Month { get; set; }

        /// <summary>
        /// Used for Monthly schedules
        /// </summary>
        public int Every { get; set; }

        /// <summary>
        /// The run frequency in Hertz (per second).
        /// Mutually exclusive with <see cref="Frequency"/>.
        /// </summary>
        /// <remarks>
        /// A hertz of 1 means 1 run per second, hertz of 2 means 2 runs per second,
        /// and so on.
        /// </remarks>
        public int Hertz { get; set; }

        /// <summary>
        /// Creates a new <see cref="IPeriodicBehavior" /> based on the current settings
        /// </summary>
        /// <returns>A new behavior for the current settings</returns>
        public IPeriodicBehavior CreateBehavior()
        {
            // The order of the checks decides the behavior. Hertz wins over everything, then
            // Month, then Day, then Frequency. A configuration with both Month and Day builds a
            // monthly behavior that also receives Day.
            if (this.Hertz != 0)
            {
                return new SubSecondFrequencyBehavior(this.Hertz);
            }
            
            if (!string.IsNullOrEmpty(this.Month))
            {
                // Every is cast straight to PeriodicRepeatDay. When it comes from the parser it is
                // 1..5, or 0 when the key is absent.
                return new MonthlyBehavior(TimeSpan.FromSeconds(this.Offset), this.Day, this.Month, (PeriodicRepeatDay)this.Every);
            }

            if (!string.IsNullOrEmpty(this.Day))
            {
                var daysOfWeek = DaysOfWeek.None;
                try
                {
                    // Enum.Parse accepts a comma-separated list and ignores case here.
                    // "Mon,Tue,Wed,Thu,Fri" becomes the OR of those five flags.
                    daysOfWeek |= (DaysOfWeek)Enum.Parse(typeof(DaysOfWeek), this.Day, true);
                }
                catch (ArgumentException) { } // Unknown weekday, daysOfWeek stays None

                return new DailyBehavior(daysOfWeek, TimeSpan.FromSeconds(this.Offset));
            }

            // This is the fallback when nothing else is set. Frequency=300 with Offset=60 gives a
            // 300-second period shifted by 60 seconds.
            return new HourlyPeriodBehavior(TimeSpan.FromSeconds(this.Frequency), TimeSpan.FromSeconds(this.Offset));
        }

        /// <summary>
        /// Formats the time rule into key-value pairs format.
        /// </summary>
        /// <returns>The formatted time rule string</returns>
        public string ToConfigString()
        {
            // Hertz is written alone and every other field is dropped. This matches the parser,
            // which returns as soon as it finds Hertz.
            if (this.Hertz != 0)
            {
                return string.Format(CultureInfo.InvariantCulture, "Hertz={0}", this.Hertz);
            }
            
            var sb = new StringBuilder(255);
            // Only non-zero or non-empty fields are written, so a zero value becomes an absent key
            // and parses back as 0. Frequency=300 with Offset=60 gives "Frequency=300;Offset=60".
            if (this.Frequency != 0)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "Frequency={0}", this.Frequency);
            }

            if (this.Duration != 0)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, ";Duration={0}", this.Duration);
            }

            if (this.Offset != 0)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, ";Offset={0}", this.Offset);
            }

            if (this.Day.Length > 0)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, ";Day={0}", this.Day);
            }

            if (this.Month.Length > 0)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, ";Month={0}", this.Month);
            }

            if (this.Every != 0)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, ";Every={0}", this.Every);
            }

            // Properly display string when configuring periodic time rule through API 
            if (sb.Length > 0 && sb[0] == ';')
            {
                // When Frequency is 0, the first field starts with a separator. Day alone gives
                // ";Day=Mon,Tue" before this trim and "Day=Mon,Tue" after it.
                sb.Remove(0, 1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns a string representing the periodic behavior.
        /// </summary>
        /// <returns>A string formatted to represent the periodic behavior in the current culture.</returns>
        public override string ToString()
        {
            // The text comes from the behavior, so it follows CreateBehavior's precedence and the
            // current culture.
            return this.CreateBehavior().ToString();
        }

        /// <summary>
        /// Parses a periodic time rule configuration string and converts it into a new <see cref="PeriodicConfigurationInfo"/>
        /// instance representing the periodic configuration.
        /// </summary>
        /// <param name="value">
        /// A valid periodic time rule configuration string.
        /// </param>
        /// <returns>
        /// A new <see cref="PeriodicConfigurationInfo"/> instance represented by the input string.
        /// </returns>
        /// <exception cref="ArgumentNullException">If <i>value</i> is null.</exception>
        /// <exception cref="ArgumentException">If <i>value</i> is empty or otherwise an invalid configuration string..</exception>
        public static PeriodicConfigurationInfo Parse(string value)
        {
            // Null and empty input are rejected here with distinct exceptions, whereas TryParse
            // returns false for both.
            if (value == null) { throw new ArgumentNullException("value"); }
            if (value.Length == 0) { throw new ArgumentException("Value cannot be empty.", "value"); }

            var result = TryParseInternal(value);
            if (result.IsValid)
            {
                return result.Configuration;
            }

            // TryParseInternal only builds exception objects. They are thrown here and nowhere
            // else, so TryParse never throws for bad content.
            throw result.ParseException;
        }

        /// <summary>
        /// Determines whether a string is a valid periodic configuration and converts it into 
        /// a new <see cref="PeriodicConfigurationInfo"/> instance representing the periodic configuration.
        /// </summary>
        /// <param name="value">
        /// A string containing the periodic configuration.
        /// </param>
        /// <param name="result">
        /// When this method returns, contains the converted <see cref="PeriodicConfigurationInfo"/> instance represented by <i>value</i>,
        /// if successful, or null if unsuccessful.
        /// </param>
        /// <returns>
        /// true if <i>value</i> was successfully converted into a valid configuration instance; otherwise, false.
        /// </returns>
        public static bool TryParse(string value, out PeriodicConfigurationInfo result)
        {
            if (value == null)
            {
                result = null;
                return false;
            }

            if (value.Length == 0)
            {
                result = null;
                return false;
            }

            var parseResult = TryParseInternal(value);
            // On failure Configuration is null, because the exception constructor of ParseResult
            // never sets it.
            result = parseResult.Configuration;

            return parseResult.IsValid;
        }

        /// <summary>
        /// Model analyses default to weekdays at offset 0, which CreateBehavior turns into a daily
        /// behavior. All others default to a 300-second period.
        /// </summary>
        public static PeriodicConfigurationInfo GetDefault(bool isModelAnalysis)
        {
            if (isModelAnalysis)
            {
                return new PeriodicConfigurationInfo
                {
                    Day = "Mon,Tue,Wed,Thu,Fri",
                };
            }

            return new PeriodicConfigurationInfo
            {
                Frequency = 300,
            };
        }

        /// <summary>
        /// Holds either a configuration or an exception. IsValid depends only on the exception
        /// being absent.
        /// </summary>
        private class ParseResult
        {
            public ParseResult(PeriodicConfigurationInfo configuration)
            {
                this.Configuration = configuration;
            }

            public ParseResult(Exception parseException)
            {
                this.ParseException = parseException;
            }

            public PeriodicConfigurationInfo Configuration { get; private set; }
            public Exception ParseException { get; private set; }

            public bool IsValid
            {
                get
                {
                    return this.ParseException == null;
                }
            }
        }

        /// <summary>
        /// Splitting on both characters flattens "A=1;B=2" into alternating name and value tokens:
        /// A, 1, B, 2.
        /// </summary>
        private static readonly char[] Separators = { ';', '=' };

        private static ParseResult TryParseInternal(string s)
        {
            int Freq        = 0, Len         = 0, Offset   = 0,
                Every       = 0;
            string Day      = string.Empty,      Month    = string.Empty;
            bool   hasFreq  = false, hasLen    = false,
                   hasOffset= false, hasDay    = false,
                   hasMonth = false, hasEvery  = false;

            // RemoveEmptyEntries drops empty tokens. "A=;B=2" therefore becomes A, B, 2, and the
            // later pairs shift by one.
            var arrString = s.Split(Separators, StringSplitOptions.RemoveEmptyEntries);

            // first pass - look for a hertz setting
            for (int ls = 0; ls < arrString.Length; ls += 2)
            {
                // Steps by two so only name positions are checked. The first Hertz found returns a
                // configuration holding Hertz alone, and the other keys go unvalidated.
                var name = arrString[ls].Trim();
                if (!string.Equals(name, "HERTZ", StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }
                
                int parsedInteger;
                // A missing value token becomes an empty string, which fails int.TryParse and
                // reports a not-valid-integer error.
                var ex = TryGetDecimalInteger(
                                parameter:         name, 
                                sNumber:           ls + 1 < arrString.Length ? arrString[ls + 1].Trim() : string.Empty,
                                bCheckForLessThanZero: true,
                                intValue:          out parsedInteger);
                if (ex != null)
                {
                    return new ParseResult(ex);
                }

                // Hertz must be 1..1000 runs per second.
                ex = CheckValidRange(name, parsedInteger,
                                    iStart: 1,
                                    iEnd:   1000);
                if (ex != null)
                {
                    return new ParseResult(ex);
                }
                
                return
                    new ParseResult(
                        new PeriodicConfigurationInfo
                        {
                            Hertz = parsedInteger
                        });
            }
            
            // second pass - build PeriodicConfig
            for (int ls = 0; ls < arrString.Length; ls++)
            {
                var name = arrString[ls];
                var value = string.Empty;
                // The index advances here as well as in the loop header, so each iteration
                // consumes a name and its value. A trailing name without a value gets an empty
                // value.
                if (++ls < arrString.Length)
                {
                    value = arrString[ls];
                }

                /* Trim String Parameters */
                name  = name.Trim();
                value = value.Trim();

                var localName = name;
                // Only reached for whitespace-only names, since RemoveEmptyEntries has already
                // removed truly empty tokens.
                if (localName.Length <= 0)
                {
                    return new ParseResult(
                        new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ERR_ValueEmpty, localName)));
                }

                #region Switch
                Exception ex;
                // Keys match case-insensitively. A repeated key overwrites the earlier value, so
                // the last one wins.
                switch (name.ToUpper(CultureInfo.InvariantCulture))
                {
                    case "HERTZ":
                        // do nothing - we already processed hertz above
                        break;

                    // Period is an alias of Frequency. Both take 1..86400 seconds.
                    case "PERIOD":
                    case "FREQUENCY":
                        if (!TryParseInt32(localName, value, 1, 86400, true, out Freq, out ex))
                        {
                            return new ParseResult(ex);
                        }

                        hasFreq = true;
                        break;

                    case "DURATION":
                        if (!TryParseInt32(localName, value, 1, 86400, true, out Len, out ex))
                        {
                            return new ParseResult(ex);
                        }

                        hasLen = true;
                        break;

                    case "OFFSET":
                        // Offset is either an integer of seconds or a formatted time string
                        // converted to seconds. Either way the result must be 0..86400.
                        // ToConfigString never writes a zero Offset.
                        if (!PeriodicConfig.IsFormattedTimeString(value))
                        {
                            ex = TryGetDecimalInteger(localName, value, true, out Offset);
                            if (ex != null)
                            {
                                return new ParseResult(ex);
                            }
                        }
                        else if (!PeriodicConfig.ConvertStringToSeconds(value, out Offset))
                        {
                            return new ParseResult(
                                new ArgumentException(
                                    string.Format(CultureInfo.CurrentCulture, Resources.ERR_InvalidTimeFormat, name, value)));
                        }

                        ex = CheckValidRange(localName, Offset, 0, 86400);
                        if (ex != null)
                        {
                            return new ParseResult(ex);
                        }

                        hasOffset = true;
                        break;

                    case "DAY":
                        // A numeric Day is a day of the month and must be 1..31. Weekday names are
                        // stored as given and only interpreted by CreateBehavior.
                        if (Periodic.IsDecimalNumeric(value))
                        {
                            int DayAsInt;
                            ex = TryGetDecimalInteger(localName, value, false, out DayAsInt);
                            if (ex != null)
                            {
                                return new ParseResult(ex);
                            }

                            ex = CheckValidRange(localName, DayAsInt, 1, 31);
                            if (ex != null)
                            {
                                return new ParseResult(ex);
                            }
                        }
                        Day = value;
                        hasDay = true;
                        break;

                    case "MONTH":
                        // Month is stored as given, with no validation at this point.
                        Month = value;
                        hasMonth = true;
                        break;

                    case "EVERY":
                        ex = TryGetDecimalInteger(localName, value, false, out Every);
                        if (ex != null)
                        {
                            return new ParseResult(ex);
                        }

                        // Every must be 1..5 because CreateBehavior casts it to PeriodicRepeatDay.
                        ex = CheckValidRange(localName, Every, 1, 5);
                        if (ex != null)
                        {
                            return new ParseResult(ex);
                        }

                        hasEvery = true;
                        break;

                    default:
                        return new ParseResult(
                                    new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ERR_UnknownConfigSetting, name, s)));
                }
                #endregion Switch
            }

            // Some sanity checks
            if (hasFreq && hasOffset && Freq <= Offset)
            {
                // Offset must be strictly below Frequency. Frequency=300 with Offset=300 is
                // rejected, while Offset=299 is accepted.
                return new ParseResult(
                    new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ERR_FrequencyMustBeGreaterThanOffset, Freq, Offset)));
            }

            // Duration requires Frequency and cannot be combined with Day, Month or Every.
            if (hasLen)
            {
                if (!hasFreq)
                {
                    return new ParseResult(new ArgumentException(Properties.Resources.ERR_FrequencyMustBeSetWithDuration));
                }

                if (hasDay || hasMonth || hasEvery)
                {
                    return new ParseResult(new ArgumentException(Properties.Resources.ERR_DurationCanOnlyBeSetWithFrequency));
                }
            }

            // Hertz stays 0 here, because a Hertz key would already have returned in the first
            // pass.
            return new ParseResult(
                new PeriodicConfigurationInfo()
                    {
                        Frequency = Freq,
                        Duration  = Len,
                        Offset    = Offset,
                        Day       = Day,
                        Month     = Month,
                        Every     = Every
                    });
        }

        /// <summary>
        /// Parses a periodic configuration string value as an int32
        /// </summary>
        /// <param name="name">The name of the parameter being set (used for error messages)</param>
        /// <param name="rawValue">The raw value from the periodic configuration string</param>
        /// <param name="minValue">The minimum value this parameter can be</param>
        /// <param name="maxValue">The maimum value this parameter can be</param>
        /// <param name="checkLessThanZero">If true, will error if the parsed value is less than zero.</param>
        /// <param name="value">the parsed value [0 if invalid]</param>
        /// <param name="ex">null if successful or if not, the exception that actually happened</param>
        /// <returns>true if the value was parsed and within range otherwise false</returns>
        private static bool TryParseInt32(string name, string rawValue, int minValue, int maxValue, bool checkLessThanZero, out int value, out Exception ex)
        {
            value = 0;
            int parsedValue;
            // The sign check runs before the range check. A negative value therefore reports the
            // greater-than-zero message, not the range message.
            ex    = TryGetDecimalInteger(name, rawValue, checkLessThanZero, out parsedValue);

            if (ex != null)
            {
                return false;
            }

            ex = CheckValidRange(name, parsedValue, minValue, maxValue);
            if (ex != null)
            {
                return false;
            }

            value = parsedValue;
            return true;
        }

        /// <summary>
        /// Tries to parse the offset periodic time rule configuration value, which can either
        /// be a raw integer or an offset formatted string (e.g., HH24:MI:SS)
        /// </summary>
        /// <param name="paramName">The parameter name being set with this value (will be used in an error message)</param>
        /// <param name="paramValue">The value for the offset periodic configuration parameter</param>
        /// <param name="value">The parse value, if successful</param>
        /// <param name="ex">
        /// If there was a problem parsing, this will contain the exception that was thrown
        /// otherwise will be null.
        /// </param>
        /// <returns>true if the value was parsed and within range otherwise false</returns>
        private static bool TryParseOffset(string paramName, string paramValue, out int value, out Exception ex)
        {
            value = 0;
            int parsedValue;
            if (!PeriodicConfig.IsFormattedTimeString(paramValue))
            {
                ex = TryGetDecimalInteger(paramName, paramValue, true, out parsedValue);
                if (ex != null)
                {
                    return false;
                }
            }
            else
            {
                if (!PeriodicConfig.ConvertStringToSeconds(paramValue, out parsedValue))
                {
                    ex = new ArgumentException(
                            String.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ERR_InvalidTimeFormat,
                                paramName,
                                paramValue));
                    return false;
                }
            }

            // Accepts 0 through 86400 seconds.
            ex = CheckValidRange(paramName, parsedValue, 0, 86400);
            if (ex != null)
            {
                return false;
            }

            value = parsedValue;
            return true;
        }

        /// <summary>
        /// Checks to see if the specified value is a valid string for a 32bit int
        /// </summary>
        /// <param name="parameter">The name of the parameter (used for error messages)</param>
        /// <param name="sNumber">The value to be tested</param>
        /// <param name="bCheckForLessThanZero">Check for negative numbers</param>
        /// <param name="intValue">This is the actual integer value converted from the string</param>
        /// <returns>An exception if the string is not valid for a 32bit int, otherwise returns null</returns>
        private static Exception TryGetDecimalInteger(string parameter, string sNumber, bool bCheckForLessThanZero, out int intValue)
        {
            // int.TryParse uses the current culture and allows surrounding whitespace and a
            // leading sign. Values beyond Int32 also fail here.
            if (!int.TryParse(sNumber, out intValue))
            {
                intValue = 0;
                return new ArgumentException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ERR_NotValidInteger,
                                parameter,
                                sNumber));
            }

            // With the sign check off, negatives pass here and are left to the caller's range
            // check.
            if (bCheckForLessThanZero && intValue < 0)
            {
                return new ArgumentException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ERR_MustBeGreaterThanZero,
                                parameter,
                                intValue));
            }

            return null;
        }

        /// <summary>
        /// Checks to see if specified number is within range start and end
        /// </summary>
        /// <param name="parameter">The name of the parameter (used for error messages)</param>
        /// <param name="iNumber">The number to test</param>
        /// <param name="iStart">Range start</param>
        /// <param name="iEnd">Range end</param>
        /// <returns>an exception if the number is outside of range, otherwise returns null</returns>
        private static Exception CheckValidRange(string parameter, int iNumber, int iStart, int iEnd)
        {
            // Both bounds are inclusive. A range of 1..31 accepts 1 and 31 and rejects 0 and 32.
            if (iNumber < iStart || iNumber > iEnd)
            {
                return new ArgumentException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ERR_Range,
                                parameter,
                                iNumber,
                                iStart,
                                iEnd));
            }

            return null;
        }
    }
}
