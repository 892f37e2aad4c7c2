using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.SqlTypes;

using OSIsoft.PI.Net;
using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.Time
{
    /// <summary>
    /// AFTime represents time in a PI-Interoperable way.
    /// <para>
    /// When storing AFTime internally, AFTime universalizes any system time using its local time zone.
    /// AFTime can provide its stored value in a local time zone and/or universalized (UTC) time zone.
    /// To understand better how AFTime universalizes times between foreign time zones, consider the 
    /// following: In California (USA), if we query AF for 7/4/2007 and save it to a variable, we have 
    /// a time stamp of 7/4/2007 12:00:00 AM -0700.  We would then send that variable for a AF query 
    /// from Germany. We would get back a time stamp of 7/4/2007 9:00:00 AM CET.  
    /// </para>
    /// <para>
    /// The AF server does this time zone translation for us so that if we know something happened at 9 
    /// in the morning Germany time, we can use that time for a query on the AF server (AF and PI server).  
    /// AF can also convert that time back to the client’s local time (9 AM would be Germany local time).  
    /// If a client wishes to do the zone translation locally, the AF client can use the AF API to 
    /// translate AFTime to a local client date and then use the system time translation DLLs to convert 
    /// to another time zone.  
    /// </para>
    /// <para>
    /// Therefore, storing time as AFTime allows us to save system time in a format where it can be queried 
    /// and converted to other time zones properly.  This AF timestamping standard might be boring or 
    /// maybe too conservative, but it's been proven to be more robust than storing custom time formats.
    /// </para>
    /// </summary>
    [Serializable]
    public struct AFTime : IComparable, IComparable<AFTime>, IEquatable<AFTime>, IFormattable
    {
        #region Public Members

        /// <summary>
        /// Initializes an instance of AFTime class with a local DateTime value
        /// </summary>
        /// <param name="time">The local time value</param>
        public AFTime(DateTime time)
        {
            // Only Local-kind values go through a time zone conversion. Utc and Unspecified values
            // are both taken as UTC ticks as they stand, so an Unspecified 12:00 is stored as
            // 12:00 UTC.
            if (time.Kind == DateTimeKind.Local)
            {
                // If it falls within invalid times, throw an exception
                if ((time.Ticks < _utcMinTimeInvalidEnd.Ticks) && (time.Ticks > _utcMinTimeInvalidStart.Ticks))
                {
                    // Local times strictly between 1900-01-01 and 1969-12-31 00:00 are rejected.
                    // Local times at or before 1900, and those within the last day before 1970,
                    // are not rejected here. They reach LocalTimeToUtcTime, which clamps anything
                    // at or before the 1970 tick value to MinValue.
                    throw new ArgumentOutOfRangeException("time", time, AFSupport.FormatString(Properties.Resources.ERR_LESSTHAN_AFTIME_MINVALUE, MinValue.ToString()));
                }
                utcDateTime = LocalTimeToUtcTime(time, null, true);
            }
            else
            {
                // Clamp for easier handling
                if (time.Ticks <= _utcMinTime.Ticks)
                {
                    // This branch uses the same rejection window as the Local branch. Any other
                    // value at or before the epoch clamps to MinValue. For example,
                    // DateTime.MinValue and 1969-12-31 12:00 both clamp, while 1950-06-01 throws.
                    if ((time.Ticks > _utcMinTimeInvalidStart.Ticks) && (time.Ticks < _utcMinTimeInvalidEnd.Ticks))
                    {
                        throw new ArgumentOutOfRangeException("time", time, AFSupport.FormatString(Properties.Resources.ERR_LESSTHAN_AFTIME_MINVALUE, MinValue.ToString()));
                    }

                    utcDateTime = _utcMinTime;
                }
                else
                {
                    // Clamp for easier handling
                    if (time.Ticks >= _utcMaxTime.Ticks)
                    {
                        utcDateTime = _utcMaxTime;
                    }
                    else
                    {
                        // The ticks are kept and only the Kind is relabeled. No zone offset is
                        // applied.
                        utcDateTime = new DateTime(time.Ticks, DateTimeKind.Utc);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes an instance of AFTime class with the supplied AF time string
        /// </summary>
        /// <param name="timeString">An AF time string</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if timeString is null or empty, or consists only of white-space characters.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown if timeString falls outside the range [AFTime.MinValue, AFTime.MaxValue].
        /// </exception>
        /// <exception cref="System.FormatException">
        /// Thrown if timeString does not contain a valid AF time string.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if any other error occurs.
        /// </exception>
        public AFTime(string timeString) : this(timeString, null)
        {
        }

        /// <summary>
        /// Initializes an instance of AFTime class with the supplied AF time string
        /// </summary>
        /// <param name="timeString">An AF time string</param>
        /// <param name="provider">The culture used to parse the time string: DateTimeFormatInfo or CultureInfo</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if timeString is null or empty, or consists only of white-space characters.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown if timeString falls outside the range [AFTime.MinValue, AFTime.MaxValue].
        /// </exception>
        /// <exception cref="System.FormatException">
        /// Thrown if timeString does not contain a valid AF time string.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if any other error occurs.
        /// </exception>
        public AFTime(string timeString, IFormatProvider provider)
        {
            // TFS #291634 - HotFix: Trim leading and trailing white spaces first
            timeString = AFSupport.TrimString(timeString);

			DateTime result;
            // With throwErrors set, the parse either succeeds or throws, and the result is
            // converted to UTC. Range validation runs only on success.
            if (TryParseRetryImpl(timeString, null, provider, true, true, out result))
            {
                ValidateAFTime("timeString", result, true);
            }
            utcDateTime = result;
        }

        /// <summary>
        /// Initializes an instance of AFTime class
        /// </summary>
        /// <param name="ticks">The AF time in ticks</param>
        [DebuggerStepThrough]
        public AFTime(long ticks)
        {
            // These ticks are absolute DateTime ticks counted from year 1, not from 1970. Zero and
            // every value up to the 1970 tick count clamp to MinValue.
            if (ticks <= _utcMinTime.Ticks)
            {
                utcDateTime = _utcMinTime;
            }
            else
            {
                if (ticks >= _utcMaxTime.Ticks)
                {
                    utcDateTime = _utcMaxTime;
                }
                else
                {
                    utcDateTime = new DateTime(ticks, DateTimeKind.Utc);
                }
            }
        }

        /// <summary>
        /// Initializes an instance of AFTime class
        /// </summary>
        /// <param name="seconds">The AF time in seconds</param>
        [DebuggerStepThrough]
        public AFTime(double seconds)
        {
            // Zero and negative seconds both mean the epoch, so UtcSeconds never round-trips a
            // negative value.
            if (seconds <= 0)
            {
                utcDateTime = _utcMinTime;
            }
            else
            {
                // DevDefect 9464 : Can't simply add seconds to PITimeOffset otherwise
                // can overflow
                if (seconds >= MaxValue.UtcSeconds)
                {
                    utcDateTime = _utcMaxTime;
                }
                else
                {
                    utcDateTime = PITimeOffset.AddTicks((long)(seconds * TimeSpan.TicksPerSecond));
                    // The double product is rounded, so an input just below the bound can still
                    // land a few ticks past _utcMaxTime.
                    if (utcDateTime > _utcMaxTime)
                    {
                        utcDateTime = _utcMaxTime;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes an instance of AFTime class
        /// </summary>
        /// <param name="time">
        /// The AF time, which can be a .NET DateTime, relative time string, PI time, AFTime,
        /// AFTimeSpan, AFTimeRange, or numeric (long, int, double, etc.).
        /// </param>
        [DebuggerStepThrough]
        public AFTime(object time) : this(time, CultureInfo.CurrentCulture)
        {
        }

        /// <summary>
        /// Initializes an instance of AFTime class
        /// </summary>
        /// <param name="time">
        /// The AF time, which can be a .NET DateTime, relative time string, PI time, AFTime,
        /// AFTimeSpan, AFTimeRange, or numeric (long, int, double, etc.).
        /// </param>
        /// <param name="provider">The culture used to parse the time, used typically for time object type of string</param>
        [DebuggerStepThrough]
        public AFTime(object time, IFormatProvider provider)
        {
            // Relative strings resolve against the current time. A null time resolves to the
            // current UTC time from TimeProvider.
            utcDateTime = ToDateTime(time, Now, provider);
        }

        /// <summary>
        /// Initializes an instance of AFTime class
        /// </summary>
        /// <param name="time">
        /// The AF time, which can be a .NET DateTime, relative time string, PI time, AFTime,
        /// AFTimeSpan, AFTimeRange, or numeric (long, int, double, etc.).
        /// </param>
        /// <param name="defaultTime">The default time if the time is invalid.</param>
        [DebuggerStepThrough]
        public AFTime(object time, AFTime defaultTime) : this(time, defaultTime, CultureInfo.CurrentCulture)
        {
        }

        /// <summary>
        /// Initializes an instance of AFTime class
        /// </summary>
        /// <param name="time">
        /// The AF time, which can be a .NET DateTime, relative time string, PI time, AFTime,
        /// AFTimeSpan, AFTimeRange, or numeric (long, int, double, etc.).
        /// </param>
        /// <param name="defaultTime">The default time if the time is invalid.</param>
        /// <param name="provider">The culture used to parse the time, used typically for time object type of string</param>
        [DebuggerStepThrough]
        public AFTime(object time, AFTime defaultTime, IFormatProvider provider)
        {
            // Any failure becomes defaultTime, including FormatException,
            // ArgumentOutOfRangeException and unsupported types. defaultTime also serves as the
            // reference time for relative strings such as "*-1h".
            try
            {
                utcDateTime = ToDateTime(time, defaultTime, provider);
            }
            catch
            {
                utcDateTime = defaultTime.utcDateTime;
            }
        }

		/// <summary>
        /// Initializes an instance of AFTime class. User can skip validation
        /// </summary>
		/// <param name="utcDateTime">The UTC time value</param>
		/// <param name="needToValidate">Need to validate the time range</param>
		internal AFTime(DateTime utcDateTime, bool needToValidate)
		{
			// Nothing is clamped here, and the Kind is stored as given. Callers must pass a UTC
			// value. Validation only range-checks and throws; it never adjusts the value.
			this.utcDateTime = utcDateTime;

			if (needToValidate)
			{
				ValidateAFTime("utcDateTime", utcDateTime);
			}
		}

        #endregion

        #region Static Members

        /// <summary>
        /// The AF Time Provider to use to resolve the time for the "Now" static property.
        /// </summary>
        public static IAFTimeProvider TimeProvider
        {
            get { return _timeProvider; }
            // Assigning null restores the default provider rather than storing null. Now and every
            // reference-time lookup therefore always have a provider to call.
            set { _timeProvider = value != null ? value : DefaultTimeProvider; }
        }

        /// <summary>
        /// Static property to get the current time in the AF Time format
        /// </summary>
        public static AFTime Now
        {
            // No validation is done, so a provider returning a time outside the AF range is stored
            // unclamped.
            [DebuggerStepThrough]
            get { return new AFTime(TimeProvider.UtcNow, false); }
        }

        /// <summary>
        /// Static property to get the current time in the AF Time format, truncated to whole seconds
        /// </summary>
        public static AFTime NowInWholeSeconds
        {
            [DebuggerStepThrough]
            get
            {
                DateTime now = TimeProvider.UtcNow;
                // Sub-second ticks are dropped. For example, 12:00:00.9999999 becomes 12:00:00,
                // and the Kind is forced to Utc.
                return new AFTime(new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Utc), false);
            }
        }

        /// <summary>
        /// Static method to get an invariant time name based on the locale.
        /// </summary>
        /// <param name="invariantName">The invariant time name, e.g., "y" for "yesterday"</param>
        /// <param name="provider">The culture used to return the name: CultureInfo or DateTimeFormatInfo</param>
        /// <returns>A localized time name</returns>
        /// <exception cref="System.ArgumentNullException"> 
        /// Thrown if invariantName is null or empty, or consists only of white-space characters.
        /// </exception>
        /// <remarks>
        /// For example, GetName("y", System.Globalization.CultureInfo.GetCultureInfo("fr-FR")) returns "hier"
        /// </remarks>
        public static string GetName(string invariantName, IFormatProvider provider)
        {
            return GetNameImpl(invariantName, provider, true);
        }

        /// <summary>
        /// Static method to get an invariant time name based on the locale.
        /// </summary>
        /// <param name="invariantName">The invariant time name, e.g., "y" for "yesterday"</param>
        /// <param name="provider">The culture used to return the name: CultureInfo or DateTimeFormatInfo</param>
        /// <returns>A localized abbreviated time name</returns>
        /// <exception cref="System.ArgumentNullException"> 
        /// Thrown if invariantName is null or empty, or consists only of white-space characters.
        /// </exception>
        /// <remarks>
        /// For example, GetAbbreviatedName("y", System.Globalization.CultureInfo.GetCultureInfo("fr-FR")) returns "hi"
        /// </remarks>
        public static string GetAbbreviatedName(string invariantName, IFormatProvider provider)
        {
            return GetNameImpl(invariantName, provider, false);
        }

        /// <summary>
        /// Static method to convert between time name and string or vice versa with new from and to cultures.
        /// </summary>
        /// <param name = "input">The original string or time name. White-space characters at the beginning or end of the string are removed.</param>
        /// <param name = "toAbbreviatedNames">Convert the result to abbreviated names or long names</param>
        /// <param name = "fromProvider">The original culture to convert from: CultureInfo or DateTimeFormatInfo</param>
        /// <param name = "toProvider">The culture to convert to: CultureInfo or DateTimeFormatInfo</param>
        /// <returns>The converted string or time name</returns>
        /// <exception cref="System.ArgumentNullException"> 
        /// Thrown if input is null or empty, or consists only of white-space characters.
        /// </exception>
        /// <exception cref="System.FormatException">
        /// Thrown if the timeString or timeNameString does not contain a valid AF time string.
        /// </exception>
        public static string ConvertString(string input, IFormatProvider fromProvider, IFormatProvider toProvider, bool toAbbreviatedNames = true)
        {
            // TFS #291634 - HotFix: Trim leading and trailing white spaces first
            input = AFSupport.TrimString(input);
            if (string.IsNullOrEmpty(input))
            {
                throw new ArgumentNullException("input");
            }

            string result;
            AFTimeZone fromTimeZone;
            // When the provider carries culture information, the first attempt does not throw. On
            // failure it is retried with the invariant culture, and only that second attempt
            // throws. Without culture information the single attempt throws on failure.
            bool haveCultureInfo = AFTimeResourceManager.DetermineFormatProvider(ref fromProvider, out fromTimeZone);
            if (!TryConvertStringImpl(input, fromTimeZone, fromProvider, toProvider, toAbbreviatedNames, !haveCultureInfo, out result) && haveCultureInfo)
            {
                TryConvertStringImpl(input, fromTimeZone, CultureInfo.InvariantCulture, toProvider, toAbbreviatedNames, true, out result);
            }
            return result;
        }

        /// <summary>
        /// Parse AF time string and return an AFTime object 
        /// </summary>
        /// <param name="input">The input AF time string</param>
        /// <param name="provider">The culture used to parse the time: DateTimeFormatInfo or CultureInfo</param>
        /// <returns>Returns an AFTime with local time stamp</returns>
        public static AFTime Parse(string input, IFormatProvider provider = null)
        {
            AFTime result;
            return TryParseRetryImpl("input", input, null, provider, true, out result) ? result : MinValue;   // Actually, should never return MinValue - this was just to simplify code 
        }

        /// <summary>
        /// Parse AF time string with reference time and return an AFTime object
        /// </summary>
        /// <param name="input">The input AF time string</param>
        /// <param name="referenceTime">
        /// The AF time, which can be a .NET DateTime, relative time string, PI time, AFTime,
        /// AFTimeSpan, AFTimeRange, or numeric (long, int, double, etc.).
        /// </param>
        /// <param name="provider">The culture used to parse the time: DateTimeFormatInfo or CultureInfo</param>
        /// <returns>Returns an AFTime with local time stamp</returns>
        public static AFTime Parse(string input, AFTime referenceTime, IFormatProvider provider = null)
        {
            AFTime result;
            return TryParseRetryImpl("input", input, referenceTime, provider, true, out result) ? result : MinValue;   // Actually, should never return MinValue - this was just to simplify code 
        }

        /// <summary>
        /// Parse AF time string and try to return an AFTime object
        /// </summary>
        /// <param name="input">The input AF time string</param>
        /// <param name="result">The AFTime with local time stamp</param>
        /// <returns>Returns true if it successfully parses AF time string</returns>
        public static bool TryParse(string input, out AFTime result)
        {
            return TryParseRetryImpl("input", input, null, null, false, out result);
        }

        /// <summary>
        /// Parse AF time string and try to return an AFTime object
        /// </summary>
        /// <param name="input">The input AF time string</param>
        /// <param name="provider">The culture used to parse the time: DateTimeFormatInfo or CultureInfo</param>
        /// <param name="result">The AFTime with local time stamp</param>
        /// <returns>Returns true if it successfully parses AF time string</returns>
        public static bool TryParse(string input, IFormatProvider provider, out AFTime result)
        {
            return TryParseRetryImpl("input", input, null, provider, false, out result);
        }

        /// <summary>
        /// Parse AF time string and try to return an AFTime object
        /// </summary>
        /// <param name="input">The input AF time string</param>
        /// <param name="referenceTime">
        /// The AF time, which can be a .NET DateTime, relative time string, PI time, AFTime,
        /// AFTimeSpan, AFTimeRange, or numeric (long, int, double, etc.).
        /// </param>
        /// <param name="result">The AFTime with local time stamp</param>
        /// <returns>Returns true if it successfully parses AF time string</returns>
        public static bool TryParse(string input, AFTime referenceTime, out AFTime result)
        {
            return TryParseRetryImpl("input", input, referenceTime, null, false, out result);
        }

        /// <summary>
        /// Parse AF time string and try to return an AFTime object
        /// </summary>
        /// <param name="input">The input AF time string</param>
        /// <param name="referenceTime">
        /// The AF time, which can be a .NET DateTime, relative time string, PI time, AFTime,
        /// AFTimeSpan, AFTimeRange, or numeric (long, int, double, etc.).
        /// </param>
        /// <param name="provider">The culture used to parse the time: DateTimeFormatInfo or CultureInfo</param>
        /// <param name="result">The AFTime with local time stamp</param>
        /// <returns>Returns true if it successfully parses AF time string</returns>
        public static bool TryParse(string input, AFTime referenceTime, IFormatProvider provider, out AFTime result)
        {
            return TryParseRetryImpl("input", input, referenceTime, provider, false, out result);
        }

        #endregion

        #region Public Properties and Methods

        /// <summary>
        /// Get the local time value as a .NET DateTime (local time zone)
        /// </summary>
        public DateTime LocalTime
        {
            [DebuggerStepThrough]
            get { return UtcTimeToLocalTime(utcDateTime); }
        }

        /// <summary>
        /// The time value in Utc
        /// </summary>
        public DateTime UtcTime
        {
            [DebuggerStepThrough]
            get
            {
                // Clamp for easier handling
                // Actually, should never get here because _utcMinTime is 1970 and we throw exception otherwise
                if (utcDateTime < _utcMinTime)
                {
                    return _utcMinTime;
                }

                // Clamp for easier handling
                if (utcDateTime > _utcMaxTime)
                {
                    return _utcMaxTime;
                }
                return utcDateTime;
            }
            // DateTime.ToUniversalTime converts Local and Unspecified values using the machine's
            // time zone, not the AF time zone. Unlike the constructors, this setter does not
            // clamp.
            set { utcDateTime = value.ToUniversalTime(); }
        }

        /// <summary>
        /// Gets the UTC seconds for this AFTime
        /// </summary>
        public double UtcSeconds
        {
            [DebuggerStepThrough]
            get 
            {
                // Devdefect 12961: Must not allow negative seconds
                if (utcDateTime > PITimeOffset)
                {
                    // Times at or before the epoch report 0 seconds, so distinct empty times all
                    // produce the same UtcSeconds.
                    TimeSpan diff = new TimeSpan(utcDateTime.Ticks - PITimeOffset.Ticks);
                    return diff.TotalSeconds;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Get or set the time value as a PITime object
        /// </summary>
        [Obsolete("This property returns a PI SDK COM object which may not be available on all platforms.")]
        public object PITime
        {
            get
            {
                try
                {
                    // Any exception during conversion is logged when error tracing is on, and then
                    // null is returned. This getter never throws.
                    return DateTimeToPITime(this.utcDateTime);
                }
                catch(Exception ex)
                {
                    if (AFETWTrace.IsErrorEnabled)
                    {
                        AFETWTrace.WriteError(ex);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns a flag indicating whether the time is empty (either the MinValue or null).
        /// </summary>
        public bool IsEmpty
        {
            // Any stored value at or before the 1970 epoch counts as empty. That includes MinValue
            // itself and unclamped lower values stored through the internal constructor.
            [DebuggerStepThrough]
            get { return utcDateTime <= _utcMinTime; }
        }

        /// <summary>
        /// Truncates AFTime to whole seconds
        /// </summary>
        /// <returns>Truncated AFTime</returns>
        public AFTime TruncateToWholeSeconds()
        {
            // The Kind is forced to Utc and validation is skipped. Only the fraction of a second
            // is removed.
            return new AFTime(new DateTime(utcDateTime.Year, utcDateTime.Month, utcDateTime.Day, utcDateTime.Hour, 
                utcDateTime.Minute, utcDateTime.Second, DateTimeKind.Utc), false);
        }

        /// <summary>
        /// Converts the AFTime to the PI legacy precision of seconds which can represent up to 1/10 of a second.
        /// </summary>
        /// <returns>Truncated AFTime</returns>
        public AFTime ToPIPrecision()
        {
            // Truncate to allow only a certain level of precision
            return (AFTime)utcDateTime.ToLegacyPITimePrecision();
        }

        // Checks for equality up to PI Precision
        // Requires that the target time has already been converted to PI Precision
        internal bool EqualsPITime(AFTime targetPITime)
        {
            // Only this side is truncated. The argument must already be at PI precision, as the
            // method's contract requires.
            AFTime localPITime = this.ToPIPrecision();

            // Check equality up to PI Precision + 0.5 ticks
            long tickDiff = localPITime.utcDateTime.Ticks - targetPITime.utcDateTime.Ticks;

            // Differences of up to 4 ticks either way count as equal. A difference of 5 ticks or
            // more does not.
            return (tickDiff > -5) && (tickDiff < 5);
        }

        // A public-facing version of this crashes StreamInsights because ObsoleteAttribute is not
        // implemented in Microsoft APIs. TFS#1030309.
        internal long UtcTicks
        {
            get { return utcDateTime.Ticks; }
        }

        internal static int CompareWithPIPrecision(AFTime time1, AFTime time2)
        {
            // Differences of up to 155 ticks, which is 15.5 microseconds, compare as 0. 156 ticks
            // or more compare as 1 or -1. Because of this tolerance, the comparison is not
            // transitive. A and B 100 ticks apart compare equal, as do B and C 100 ticks apart,
            // yet A and C, 200 ticks apart, do not.
            long tickDiff = (time1 - time2).Ticks;

            // 155 is our currently implied maximum imprecision. However, please be careful if you
            // are attempting to replicate this algorithm; it should not be used in general.
            if (tickDiff > MaxPITimeStampImprecisionInTicks)
            {
                return 1;
            }
            else if (tickDiff < (-1 * MaxPITimeStampImprecisionInTicks))
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        internal const long MaxPITimeStampImprecisionInTicks = 155; // TFS#1030682

        /// <summary>
        /// Given a start and end time, generate a list of time stamps that are evenly spaced apart.
        /// The time stamps are newly allocated. The first timestamps is at startTime (inclusive),
        /// and the last timestamp is at endTime (inclusive).
        /// </summary>
        /// <param name="range">The time range.</param>
        /// <param name="numEvents">The number of events. Must be at least 1.</param>
        /// <returns>An IList of AFTimes with length numEvents.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">If numEvents is less than one.</exception>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. This is a low-overhead, high performance function that should not be split into multiple functions.")]
        internal static IList<AFTime> GenerateEvenTimestamps(AFTimeRange range, int numEvents)
        {
            // A single event returns only StartTime. Two events return StartTime and EndTime, and
            // the loop never runs.
            if (numEvents < 1)
            {
                throw new ArgumentOutOfRangeException("numEvents");
            }

            List<AFTime> times = new List<AFTime>(numEvents);
            times.Add(range.StartTime);
            if (numEvents == 1)
            {
                return times;
            }

            int endIndex = numEvents - 1;
            double timespanInTicks = range.Span.Ticks;

            // Tick positions start at 0, so we need to normalize the timespan so that the last timestamp
            // corresponds to timespanInTicks and not (timespanInTicks - 1).
            for (int ct = 1; ct < endIndex; ++ct)
            {
                // The offset is computed in double and truncated to whole ticks. For a 10-second
                // span and 5 events, endIndex is 4 and the step is 25,000,000 ticks, giving 2.5 s,
                // 5 s and 7.5 s between the endpoints. The endpoints themselves are added
                // unchanged, so truncation cannot move the last value away from EndTime.
                AFTime adjustedTimestamp = (AFTime)range.StartTime.UtcTime.AddTicks((long)(ct * (timespanInTicks / endIndex)));
                times.Add(adjustedTimestamp);
            }

            times.Add(range.EndTime);
            return times;
        }

        /// <summary>
        /// Compares this AFTime to another object. 
        /// </summary>
        /// <param name="obj">The object to compare with. A null object compares as less than this AFTime.</param>
        /// <returns>-1 if lhs &lt; rhs, 0 if the two timestamps are equal, and 1 if lhs &gt; rhs.</returns>
        /// <exception cref="System.ArgumentException">If obj is not an AFTime object</exception>
        public int CompareTo(object obj)
        {
            // Non-null and is an AFTime
            if (obj == null)
            {
                // null sorts before every AFTime.
                return 1;
            }
            else if ((this.GetType() != obj.GetType() &&
                       !(this.GetType().IsSubclassOf(obj.GetType()) ||
                           obj.GetType().IsSubclassOf(this.GetType()))))
            {
                // AFTime is a struct, so only a boxed AFTime passes the type test. Any other
                // object throws here.
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_TYPE_MISMATCH, obj.GetType(), GetType()),
                    "obj");
            }
            return CompareTo((AFTime)obj);
        }

        /// <summary>
        /// Compares this AFTime with another AFTime.
        /// </summary>
        /// <param name="obj">The AFTime to compare to.</param>
        /// <returns>-1 if lhs &lt; rhs, 0 if the two timestamps are equal, and 1 if lhs &gt; rhs.</returns>
        [DebuggerStepThrough]
        public int CompareTo(AFTime obj)
        {
            // This compares raw ticks. Unlike Equals and ==, two different times at or before 1970
            // are not treated as alike here.
            return utcDateTime.CompareTo(obj.utcDateTime);
        }

        internal int CompareToWithEmptyCheck(AFTime obj)
        {
            // Two empty times compare as 0 even when their ticks differ. Otherwise the ordering is
            // the same as CompareTo.
            if (IsEmpty && obj.IsEmpty)
            {
                return 0;
            }
            return CompareTo(obj);
        }

        [DebuggerStepThrough]
        public bool Equals(AFTime obj)
        {
            // Three cases count as equal: identical ticks, both values empty (at or before 1970),
            // or both values strictly beyond _utcMaxTime. MaxValue itself is not beyond
            // _utcMaxTime, so it equals only its exact ticks.
            return ((utcDateTime.Equals(obj.utcDateTime) || (IsEmpty && obj.IsEmpty)) || ((utcDateTime > _utcMaxTime) && (obj.utcDateTime > _utcMaxTime)));
        }

        public bool Equals(AFTime obj, double tolerance)
        {
            // The tolerance is in seconds and is applied to UtcSeconds, which floors at 0. With a
            // tolerance of 0.5, 10.2 s and 10.6 s compare equal, but 10.2 s and 10.8 s do not.
            return (IsEmpty && obj.IsEmpty) || ((utcDateTime > _utcMaxTime) && (obj.utcDateTime > _utcMaxTime)) ||
                Math.Abs(this.UtcSeconds - obj.UtcSeconds) <= tolerance;
        }

        [DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            return (obj is AFTime) && Equals((AFTime)obj);
        }

        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            return utcDateTime.GetHashCode();
        }

        /// <summary>
        /// Returns a string representation of the time in the local culture.
        /// </summary>
        /// 
        /// <returns>
        /// A string representation.
        /// </returns>
        public override string ToString()
        {
            return ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Returns a string representation of the AFTime in a specific culture.
        /// </summary>
        /// <param name="provider">
        /// A <see cref="T:System.IFormatProvider"/> object that specifies culture-specific formatting information.
        /// </param>
        /// <returns>The string representation of the time object.</returns>
        public string ToString(IFormatProvider provider)
        {
            return ToString(null, provider);
        }

        /// <summary>
        /// Returns a string representation of the AFTime in a specific culture.
        /// </summary>
        /// <param name="format">The format of representing AFTime as string</param>
        /// <param name="provider">
        /// A <see cref="T:System.IFormatProvider"/> object that specifies culture-specific formatting information.
        /// </param>
        /// <returns>The string representation of the time object.</returns>
        public string ToString(string format, IFormatProvider provider = null)
        {
            AFTimeZone timeZone;
            AFTimeResourceManager.DetermineFormatProvider(ref provider, out timeZone);

            // .NET DateTime only support from 01/01/0001 to 12/31/9999. We need to return
            // MinSupportedDateTime if the DateTime is < 01/01/0001 or MaxSupportedDateTime
            // if the DateTime is > 12/31/9999
            if (UtcTime > _utcMinTime && UtcTime < _utcMaxTime)
            {
                // Only times strictly inside the range are converted to the target zone. Times at
                // or beyond either bound print the bound's UTC digits, with no zone offset
                // applied. UtcTime clamps first, so stored values below 1970 take the minimum
                // branch.
                return UtcTimeToLocalTime(utcDateTime, timeZone).ToString(format, provider);
            }

            DateTimeFormatInfo dateTimeFormat = null;
            if (provider != null)
            {
                dateTimeFormat = provider.GetFormat(typeof(DateTimeFormatInfo)) as DateTimeFormatInfo;
            }

            if (UtcTime >= _utcMaxTime)
            {
                if (dateTimeFormat != null)
                {
                    // Some calendars support a narrower range than DateTime. Their own maximum is
                    // printed so that formatting in that calendar does not go out of range.
                    DateTime max = dateTimeFormat.Calendar.MaxSupportedDateTime;
                    // Can't use DateTime.MaxValue => will get overflow
                    if (max < _utcMaxTime)
                    {
                        return max.ToString(format, provider);
                    }
                }
                return _utcMaxTime.ToString(format, provider);
            }

            if (dateTimeFormat != null)
            {
                // The lower bound is handled the same way as the upper one: a calendar that starts
                // after 1970 prints its own first supported date.
                DateTime min = dateTimeFormat.Calendar.MinSupportedDateTime;
                // Can't use DateTime.MinValue => will get underflow
                if (min > _utcMinTime)
                {
                    return min.ToString(format, provider);
                }
            }
            return _utcMinTime.ToString(format, provider);
        }
        #endregion

        #region Implicit conversions

        /// <summary>
        /// Implicit converting an AFTime to a DateTime
        /// </summary>
        /// <param name="time"></param>
        /// <returns>A .NET DateTime value in the local culture</returns>
        public static implicit operator DateTime(AFTime time)
        {
            // This returns the clamped UTC value, not a local time.
            return time.UtcTime;
        }

        /// <summary>
        /// Implicitly converting a DateTime to an AFTime
        /// </summary>
        /// <param name="time"></param>
        /// <returns>An AFTime that contains the same time of the DateTime to within the PI Precision</returns>
        public static implicit operator AFTime(DateTime time)
        {
            // This conversion goes through the DateTime constructor. A Local DateTime is converted
            // with the AF time zone, and an Unspecified one is treated as UTC. Values outside the
            // range clamp, except that the 1900 to 1969-12-31 window throws.
            return new AFTime(time);
        }

        #endregion

        #region Operators <, >, <=, >=, ==, !=

        // Because we can represent "*" to the maximum value, it should be allowed for equality
        // For LT and GT, MaxValue == Now, although it is not equal, it is no longer < or > anyway.
        [DebuggerStepThrough]
        public static bool operator ==(AFTime lhs, AFTime rhs)
        {
            // This uses the same rule as Equals(AFTime), so all empty times are == to each other,
            // and so are all times beyond the maximum.
            return (lhs.utcDateTime.Equals(rhs.utcDateTime) || (lhs.IsEmpty && rhs.IsEmpty) ||
                    (lhs.utcDateTime > _utcMaxTime && rhs.utcDateTime > _utcMaxTime));
        }

        [DebuggerStepThrough]
        public static bool operator !=(AFTime lhs, AFTime rhs)
        {
            // This is the exact negation of ==, so the empty and beyond-maximum cases stay
            // consistent with it.
            return (!(lhs.utcDateTime.Equals(rhs.utcDateTime) ||
                      (lhs.IsEmpty && rhs.IsEmpty)) &&
                    !(lhs.utcDateTime > _utcMaxTime && rhs.utcDateTime > _utcMaxTime));
        }

        [DebuggerStepThrough]
        public static bool operator <(AFTime lhs, AFTime rhs)
        {
            // The relational operators compare raw ticks. Two empty times can therefore be ==
            // while one is still < the other.
            return (lhs.utcDateTime < rhs.utcDateTime);
        }

        [DebuggerStepThrough]
        public static bool operator <=(AFTime lhs, AFTime rhs)
        {
            return (lhs.utcDateTime <= rhs.utcDateTime);
        }

        [DebuggerStepThrough]
        public static bool operator >(AFTime lhs, AFTime rhs)
        {
            return (lhs.utcDateTime > rhs.utcDateTime);
        }

        [DebuggerStepThrough]
        public static bool operator >=(AFTime lhs, AFTime rhs)
        {
            return (lhs.utcDateTime >= rhs.utcDateTime);
        }

        #endregion

        #region Operators +, -

        [DebuggerStepThrough]
        public static AFTime operator +(AFTime lhs, TimeSpan rhs)
        {
            // DateTime addition throws ArgumentOutOfRangeException past year 9999 or before year
            // 1. The AFTime conversion then clamps the sum into range, but it throws for results
            // between 1900 and 1969-12-31. AddWithClamping and SubtractWithClamping depend on both
            // of those exceptions.
            return (AFTime)(lhs.utcDateTime + rhs);
        }

        [DebuggerStepThrough]
        public static AFTime operator +(AFTime lhs, AFTimeSpan rhs)
        {
            // Calendar-aware addition is delegated to the span. Subtraction below negates the span
            // first, so both directions share one code path.
            return rhs.Add(lhs);
        }

        [DebuggerStepThrough]
        public static TimeSpan operator -(AFTime lhs, AFTime rhs)
        {
            // The difference uses the stored ticks unclamped, so an empty time stored below 1970
            // yields a larger span than MinValue would.
            return lhs.utcDateTime - rhs.utcDateTime;
        }

        [DebuggerStepThrough]
        public static AFTime operator -(AFTime lhs, TimeSpan rhs)
        {
            return (AFTime)(lhs.utcDateTime - rhs);
        }

        [DebuggerStepThrough]
        public static AFTime operator -(AFTime lhs, AFTimeSpan rhs)
        {
            return rhs.Negate().Add(lhs);
        }

        /// <summary>
        /// Similar to AFTime + TimeSpan except the result time is clamped to the maximum value of AFTime.
        /// <para>
        /// This function is used to handle overflow cases when timeSpan is TimeSpan.MaxValue or a very big value.
        /// </para>
        /// </summary>
        /// <param name="timeSpan">The amount of time to add or subtract. <para>Can be +/- TimeSpan.MaxValue.</para></param>
        /// <returns></returns>
        internal AFTime AddWithClamping(TimeSpan timeSpan)
        {
            // The extreme spans return the bound directly, because adding them would overflow
            // DateTime. For other spans, any ArgumentOutOfRangeException maps to the bound in the
            // span's direction. For example, MaxValue plus one second passes DateTime.MaxValue and
            // returns MaxValue.
            if (timeSpan == TimeSpan.MaxValue)
            {
                return MaxValue;
            }

            if (timeSpan == TimeSpan.MinValue)
            {
                return MinValue;
            }

            try
            {
                return this + timeSpan;
            }
            catch (ArgumentOutOfRangeException)
            {
                if (timeSpan > TimeSpan.Zero)
                {
                    return MaxValue;
                }
                else
                {
                    return MinValue;
                }
            }
        }

        /// <summary>
        /// Similar to AFTime - TimeSpan except the result time is clamped to the maximum/minimum value of AFTime.
        /// <para>
        /// This function is used to handle overflow cases when timeSpan is TimeSpan.MinValue/MaxValue or a very big value.
        /// </para>
        /// </summary>
        /// <param name="timeSpan">The amount of time to add or subtract. <para>Can be +/- TimeSpan.MaxValue.</para></param>
        /// <returns></returns>
        internal AFTime SubtractWithClamping(TimeSpan timeSpan)
        {
            // This mirrors AddWithClamping with the directions reversed. A positive span that
            // overflows returns MinValue, and a negative one returns MaxValue.
            if (timeSpan == TimeSpan.MaxValue)
            {
                return MinValue;
            }

            if (timeSpan == TimeSpan.MinValue)
            {
                return MaxValue;
            }

            try
            {
                return this - timeSpan;
            }
            catch (ArgumentOutOfRangeException)
            {
                if (timeSpan > TimeSpan.Zero)
                {
                    return MinValue;
                }
                else
                {
                    return MaxValue;
                }
            }
        }

        #endregion

        #region Public Constants

        private static IAFTimeProvider DefaultTimeProvider = new DefaultTimeProviderImpl();

        /// <summary>
        /// Static fields initialize in textual order, and each of these depends on one declared
        /// above it. _utcMinTime copies PITimeOffset. _utcMinTimeInvalidEnd derives from
        /// _utcMinTime. MinValue and MaxValue are built through the DateTime constructor, which
        /// reads all of these fields. If any of these declarations moves below a field that uses
        /// it, the dependent field silently sees default(DateTime), which is year 1. PITimeOffset
        /// is both the 1970 epoch for UtcSeconds and the lowest storable time.
        /// </summary>
        internal static DateTime PITimeOffset = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static DateTime _utcMinTime = PITimeOffset;
        /// <summary>
        /// The maximum ends on a whole second, one second minus one tick before DateTime.MaxValue.
        /// Adding up to 9,999,999 ticks to it therefore still fits in a DateTime, and the
        /// constructor then clamps the result.
        /// </summary>
        private static DateTime _utcMaxTime = new DateTime(9999, 12, 31, 23, 59, 59, DateTimeKind.Utc);

        // We designate an invalid time span on start of DST with fall back method for now
        private static DateTime _utcMinTimeInvalidStart = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// This is 1969-12-31 00:00. Local and UTC values strictly between 1900-01-01 and this
        /// point are rejected by the DateTime constructor.
        /// </summary>
        private static DateTime _utcMinTimeInvalidEnd = _utcMinTime.AddDays(-1);

        /// <summary>
        /// The AF default min time (minimum AF time). 1/1/1970 12:00:00 AM, UTC
        /// </summary>
        public static readonly AFTime MinValue = _utcMinTime;

        /// <summary>
        /// The AF default max time (maximum AF time) is 12/31/9999 11:59:59 PM, UTC
        /// </summary>
        public static readonly AFTime MaxValue = _utcMaxTime;
        #endregion

        #region Private Members

        private class DefaultTimeProviderImpl : IAFTimeProvider
        {
            /// <summary>
            /// This is the machine's clock. The reference-time code uses Now as the local time
            /// whenever no AF time zone is given.
            /// </summary>
            public DateTime Now { get { return DateTime.Now; } }
            public DateTime UtcNow { get { return DateTime.UtcNow; } }
        }
        
        /// <summary>
        /// This relies on DefaultTimeProvider being declared earlier in the file, so that it is
        /// already assigned when this initializer runs.
        /// </summary>
        private static IAFTimeProvider _timeProvider = DefaultTimeProvider;

        /// <summary>
        /// Universal times in .Net are stored in UTC
        /// </summary>
        private DateTime utcDateTime;

        #region Convert Strings

        /// <summary>
        /// A seconds pattern that is already followed by 'f' or 'F' has a fraction, so no
        /// fractional variant is generated for it.
        /// </summary>
        private static readonly char[] FractionalPatternChars = { 'f', 'F' };

        private const string _secOnlyPattern = "ss";

        /// <summary>
        /// These are compact ISO fallbacks for strings the culture parser rejects, such as
        /// "20051115T1430Z". The Z forms are used only when the input was detected as universal.
        /// </summary>
        private static readonly string[] UTCDateTimeISOPatterns =
        {
            "yyyyMMddTHHmmZ",
            "yyyyMMddTHHmmssZ",
            "yyyyMMddTHHmmss.FFFFFFFZ",
        };

        /// <summary>
        /// These are the same compact forms without Z, such as "20051115T143000", and are read as
        /// local time.
        /// </summary>
        private static readonly string[] DateTimeISOPatterns =
        {
            "yyyyMMddTHHmm",
            "yyyyMMddTHHmmss",
            "yyyyMMddTHHmmss.FFFFFFF",
        };

        private static readonly object _patternsCacheLock = new object();

        private class CachedPattern
        {
            public NumberFormatInfo NumberFormatInfo;
            public string[] Patterns;
        }

        /// <summary>
        /// This cache is copy-on-write. Readers take the current reference without locking. Writers
        /// clone it under _patternsCacheLock, add their entry, then publish the new reference. A
        /// dictionary is never changed after it has been published.
        /// </summary>
        private static Dictionary<DateTimeFormatInfo, CachedPattern> _patternsCache;

        private static Dictionary<int, string> _universialLongTimePatternDict;
        private static Dictionary<int, string[]> _timeOnlyLocalPatternDict;
        private static Dictionary<int, string[]> _timeOnlyPatternDict;
        /// <summary>
        /// This dictionary is created eagerly because it is also the lock object for every culture
        /// cache below. Those caches are created lazily inside that lock, so a null lock target
        /// here would throw on first use.
        /// </summary>
        private static Dictionary<int, List<AFTimeNameInfo>> _timeNameInfoDict = new Dictionary<int, List<AFTimeNameInfo>>();

        #endregion

        #region Regex Patterns

        /// <summary>
        /// This matches a trailing offset of the form "+05:30" or "-08:00", with hours 00 to 24. It
        /// is consulted only when an explicit AF time zone is in effect.
        /// </summary>
        private static Regex _regexIsUniversal = new Regex(@"[+-]([01]\d|2[0-4])(:[0-5]\d)$", RegexOptions.Compiled);
        /// <summary>
        /// The Z must follow whitespace or a digit. "10:00Z" and "10:00 Z" count as universal, but
        /// a word that merely ends in z does not.
        /// </summary>
        private static Regex _isUniversalZ = new Regex(@"(\s|\d)Z$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static Regex _isUniversalGMT = new Regex(@"(\s|\d)GMT$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private enum TimeNameType
        {
            None,
            Today,
            Yesterday,
            WeekDay,
            Month,
        }

        /// <summary>
        /// The default value of this struct has NameType None, which the lookups below use to mean
        /// "no match".
        /// </summary>
        private struct AFTimeNameInfo
        {
            public TimeNameType NameType;
            public string ShortTimeName;
            public string LongTimeName;

            public DayOfWeek WeekDay;
            public int Month;

            public AFTimeNameInfo(AFTimeResourceManager resourceManager, TimeNameType nameType, string resourceShortName, string resourceLongName)
            {
                NameType = nameType;
                ShortTimeName = resourceManager.GetString(resourceShortName);
                LongTimeName = resourceManager.GetString(resourceLongName);

                // Today and yesterday entries get fixed WeekDay and Month values. This lets the
                // field-by-field match in GetTimeNameInfo succeed on NameType alone.
                WeekDay = DayOfWeek.Sunday;
                Month = 0;
            }

            public static DayOfWeek[] DayOfWeekArray =
            {
                DayOfWeek.Sunday,
                DayOfWeek.Monday,
                DayOfWeek.Tuesday,
                DayOfWeek.Wednesday,
                DayOfWeek.Thursday,
                DayOfWeek.Friday,
                DayOfWeek.Saturday,
            };

            public AFTimeNameInfo(DateTimeFormatInfo dateTimeFormat, DayOfWeek dayOfWeek)
            {
                NameType = TimeNameType.WeekDay;
                // Naming protocol: abbreviated days = short names; days = long names
                ShortTimeName = dateTimeFormat.GetAbbreviatedDayName(dayOfWeek);
                LongTimeName = dateTimeFormat.GetDayName(dayOfWeek);

                WeekDay = dayOfWeek;
                Month = 0;

                // DevDefect 12035 - Chinese culture has a short name of "1" instead of "1c".
                CheckShortName(dateTimeFormat);
            }

            public AFTimeNameInfo(DateTimeFormatInfo dateTimeFormat, int month)
            {
                NameType = TimeNameType.Month;
                // Naming protocol: abbreviated month names = short names; month names = long names
                ShortTimeName = dateTimeFormat.GetAbbreviatedMonthName(month);
                LongTimeName = dateTimeFormat.GetMonthName(month);

                WeekDay = DayOfWeek.Sunday;
                Month = month;

                // DevDefect 12035 - Chinese culture has a short name of "1" instead of "1c".
                CheckShortName(dateTimeFormat);
            }

            private void CheckShortName(IFormatProvider provider)
            {
                int ignored;
                // Time names are tried before bare numbers. A digit-only abbreviation would
                // therefore capture numeric day input, so the long name is used for both.
                if (int.TryParse(ShortTimeName, NumberStyles.None, provider, out ignored))
                {
                    ShortTimeName = LongTimeName;
                }
            }
        }

        #endregion
        #endregion

        #region Internal and Private Static Methods for AFTime

        /// <summary>
        /// Converts the specified string to another string in another culture.
        /// </summary>
        /// <param name = "input">The original string or time name. White-space characters at the beginning or end of the string are removed.</param>
        /// <param name = "fromTimeZone">The AF time zone of the original string</param>
        /// <param name = "fromProvider">The original AF format to convert from</param>
        /// <param name = "toProvider">The AF format to convert to.</param>
        /// <param name = "toAbbreviatedNames">Convert the result to abbreviated names or long names</param>
        /// <param name = "throwErrors">True if the method should throw exceptions instead of returning false</param>
        /// <param name = "result">The converted string or null on error.</param>
        /// <returns>True on success, false on failure.</returns>
        private static bool TryConvertStringImpl(string input, AFTimeZone fromTimeZone, IFormatProvider fromProvider, IFormatProvider toProvider, bool toAbbreviatedNames, bool throwErrors, out string result)
        {
            result = null;

            NumberFormatInfo fromNumberFormat;
            DateTimeFormatInfo fromDateTimeFormat;
            AFTimeResourceManager.GetFormatInfo(fromProvider, out fromNumberFormat, out fromDateTimeFormat);

            AFTimeZone toTimeZone;
            AFTimeResourceManager.DetermineFormatProvider(ref toProvider, out toTimeZone);

            NumberFormatInfo toNumberFormat;
            DateTimeFormatInfo toDateTimeFormat;
            AFTimeResourceManager.GetFormatInfo(toProvider, out toNumberFormat, out toDateTimeFormat);

            bool retval = true;

            try
            {
                // A leading "*" converts to "*". A leading sign converts to an empty name, and
                // only the offset that follows is translated.
                int splitIndex = IsTimeNow(input, fromNumberFormat);
                if (splitIndex >= 0)		// Does this start with "*" --> This is current time
                {
                    if (input.StartsWith("*", StringComparison.OrdinalIgnoreCase))
                    {
                        result = "*";
                    }
                    else
                    {
                        result = string.Empty;
                    }
                }
                else
                {
                    // Split the input into the date/time name and the interval
                    splitIndex = input.IndexOf(fromNumberFormat.PositiveSign, StringComparison.OrdinalIgnoreCase);
                    // This splits at the earlier of the two signs, the same way TryParseImpl
                    // splits. Otherwise conversion and parsing would disagree about where the name
                    // ends.
                    int negSplitIndex = input.IndexOf(fromNumberFormat.NegativeSign, StringComparison.OrdinalIgnoreCase);
                    if (negSplitIndex >= 0)
                    {
                        if ((splitIndex < 0) || (negSplitIndex < splitIndex))
                        {
                            splitIndex = negSplitIndex;
                        }
                    }

                    string timeName;
                    if (splitIndex < 0)
                    {
                        timeName = input;
                        splitIndex = input.Length;
                    }
                    else
                    {
                        // An empty separator array makes TrimEnd remove trailing whitespace.
                        timeName = input.Substring(0, splitIndex).TrimEnd(new char[0]);
                    }

                    AFTimeNameInfo timeNameInfo = GetTimeNameInfo(timeName, fromProvider, fromDateTimeFormat);
                    // With no name match, the whole input goes to SplitDateTimeInterval, which
                    // separates any date from its offset.
                    if (timeNameInfo.NameType == TimeNameType.None)
                    {
                        // No match, treat the whole string as absolute DateTime or single number
                        splitIndex = -1;
                    }
                    else
                    {
                        // Found a time name for the first part of the AFTime string
                        AFTimeNameInfo toNameInfo = GetTimeNameInfo(timeNameInfo, toProvider, toDateTimeFormat);
                        // When the target culture has no entry, the source culture's name is
                        // returned, in the requested short or long form.
                        if (toNameInfo.NameType != TimeNameType.None)
                        {
                            // We found a match in the target culture, return that value
                            result = toAbbreviatedNames ? toNameInfo.ShortTimeName : toNameInfo.LongTimeName;
                        }
                        else
                        {
                            // No match in target culture, return the original string
                            result = toAbbreviatedNames ? timeNameInfo.ShortTimeName : timeNameInfo.LongTimeName;
                        }
                    }
                }

                AFTimeSpan timeSpan = AFTimeSpan.Zero;
                if (splitIndex >= 0)
                {
                    if (splitIndex < input.Length)
                    {
                        retval = AFTimeSpan.TryParseImpl(input, splitIndex, fromProvider, fromNumberFormat, fromDateTimeFormat, throwErrors, out timeSpan);
                    }
                }
                else
                {
                    string dateTimeString;
                    AFTimeSpan.SplitDateTimeInterval(input, fromProvider, fromNumberFormat, out dateTimeString, out timeSpan);

                    // A bare day, year or yyyyMMdd number is passed through unchanged, because it
                    // carries no culture-specific text.
                    if (IsSingleNumber(dateTimeString, fromTimeZone, fromProvider))
                    {
                        result = dateTimeString;
                    }
                    else
                    {
                        bool assumeUniversal = IsUniversal(dateTimeString, fromTimeZone);
                        DateTime dateTime;
                        retval = DateTimeTryParse(dateTimeString, fromProvider, fromNumberFormat, fromDateTimeFormat,
                            assumeUniversal, out dateTime);
                        DateTime utcTime = DateTime.MinValue; // Not assigned

                        if (retval)
                        {
                            // Without a source AF time zone, the parsed value is not shifted. Its
                            // ticks are simply relabeled as UTC.
                            if (fromTimeZone == null)
                            {
                                // Adjust according to the current AF time zone
                                if (dateTime.Kind == DateTimeKind.Utc)
                                {
                                    utcTime = dateTime;
                                }
                                else
                                {
                                    utcTime = new DateTime(dateTime.Ticks, DateTimeKind.Utc);
                                }
                            }
                            else if (dateTime.Kind == DateTimeKind.Utc)
                            {
                                // Shouldn't get here but adding just in case to prevent
                                // incorrect use of LocalTimeToUtcTime
                                utcTime = dateTime;
                            }
                            else
                            {
                                // Values at or beyond either bound are rejected before any zone
                                // conversion is attempted.
                                if ((dateTime <= _utcMinTime) || (dateTime >= _utcMaxTime))
                                {
                                    // Should have been caught in previous DateTimeTryParse call. Adding just
                                    // in case to prevent incorrect use of LocalTimeToUtcTime
                                    retval = false;
                                }
                                else
                                {
                                    utcTime = LocalTimeToUtcTime(dateTime, fromTimeZone);
                                }
                            }
                        }

                        if (!retval)
                        {
                            if (throwErrors)
                            {
                                throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_DATETIME_FORMAT, dateTimeString));
                            }
                        }
                        else
                        {
                            // Universal input keeps its UTC value and is formatted with a Z
                            // pattern. Other input is shifted into the target AF time zone when
                            // one is given.
                            if (!assumeUniversal && toTimeZone != null)
                            {
                                utcTime = UtcTimeToLocalTime(utcTime, toTimeZone);
                            }

                            // Set the culture for the output string
                            string longTimePattern;
                            // Time-only input produces time-only output. Anything else gets the
                            // short date followed by the long time.
                            if (IsTimeOnly(input, fromProvider, fromNumberFormat, fromDateTimeFormat))
                            {
                                longTimePattern = GetLongTimePattern(toProvider, toDateTimeFormat, assumeUniversal);
                            }
                            else
                            {
                                longTimePattern = toDateTimeFormat.ShortDatePattern + ' ' + GetLongTimePattern(toProvider, toDateTimeFormat, assumeUniversal);
                            }
                            // Only a nonzero millisecond adds a fraction, so a value with only
                            // sub-millisecond ticks prints without one. FFFFFFF omits trailing
                            // zeros, so half a second prints as ".5". Every "ss" in the pattern is
                            // replaced.
                            if (utcTime.Millisecond != 0)
                            {
                                string secondsFraction = string.Format(CultureInfo.InvariantCulture, "{0}{1}FFFFFFF", _secOnlyPattern, toNumberFormat.NumberDecimalSeparator);
                                longTimePattern = longTimePattern.Replace(_secOnlyPattern, secondsFraction);
                            }

                            result = utcTime.ToString(longTimePattern, toProvider);
                        }
                    }
                }

                // Only a non-negative span has the target culture's positive sign added here. A
                // zero span adds nothing.
                if (retval && (timeSpan != AFTimeSpan.Zero))
                {
                    if (!timeSpan.IsNegative)
                    {
                        result += toNumberFormat.PositiveSign;
                    }
                    result += timeSpan.ToString(toProvider, toAbbreviatedNames);
                }
            }
            catch (Exception)
            {
                // Every failure leaves result null, whether or not the exception is rethrown.
                retval = false;
                result = null;
                if (throwErrors)
                {
                    throw;
                }
            }

            if (retval == false)
            {
                result = null;
            }

            return retval;
        }

        /// <summary>
        /// Parses a AFTime string in a specified culture.
        /// </summary>
        /// <param name = "parmName">Name of the parameter getting parsed to be returned in the exception message is thrown</param>
        /// <param name = "input">An AFTime string. White-space characters at the beginning or end of the string are removed.</param>
        /// <param name = "referenceTime">The reference AFTime used when input does not contain a time name.</param>
        /// <param name = "provider">The culture or date time format information used to parse the string.</param>
        /// <param name = "throwErrors">True if the method should throw an exception instead of returning false.</param>
        /// <param name = "result">The parsed AFTime or DateTime.MinValue on error.</param>
        /// <returns>True on success, false on failure.</returns>
        internal static bool TryParseRetryImpl(string parmName, string input, AFTime? referenceTime, IFormatProvider provider, bool throwErrors, out AFTime result)
        {
            try
            {
				// TFS #291634 - HotFix: Trim leading and trailing white spaces first
				input = AFSupport.TrimString(input);

				DateTime utcTime;
                AFTimeZone timeZone;
                // The retry rules match ConvertString. Only the second attempt, with the invariant
                // culture, throws when culture information is present.
                bool useCultureInfo = AFTimeResourceManager.DetermineFormatProvider(ref provider, out timeZone);
                bool retval = TryParseImpl(input, referenceTime, timeZone, provider, throwErrors && !useCultureInfo, out utcTime);
                if (!retval && useCultureInfo)
                {
                    // Has culture info but we failed parsing
                    retval = TryParseImpl(input, referenceTime, timeZone, CultureInfo.InvariantCulture, throwErrors, out utcTime);
                }

                if (retval)
                {
                    retval = ValidateAFTime(parmName, utcTime, throwErrors);
                }

                // The UTC result is resolved again through ToDateTime with the same provider.
                result = retval ? new AFTime(utcTime, provider) : MinValue;
                return retval;
            }
            catch
            {
                if (throwErrors)
                {
                    throw;
                }
                result = MinValue;
                return false;
            }
        }

        /// <summary>
        /// Parses a AFTime string in a specified culture.
        /// </summary>
        /// <param name = "input">An AFTime string. White-space characters at the beginning or end of the string are removed.</param>
        /// <param name = "referenceTime">The reference AFTime used when input does not contain a time name.</param>
        /// <param name = "provider">The culture or date time format information used to parse the string.</param>
        /// <param name = "toUtcTime">True to convert the result to Utc time, false otherwise</param>
        /// <param name = "throwErrors">True if the method should throw an exception instead of returning false.</param>
        /// <param name = "result">The parsed DateTime or DateTime.MinValue on error.</param>
        /// <returns>True on success, false on failure.</returns>
        internal static bool TryParseRetryImpl(string input, AFTime? referenceTime, IFormatProvider provider, bool toUtcTime, bool throwErrors, out DateTime result)
        {
            try
            {
				// TFS #291634 - HotFix: Trim leading and trailing white spaces first
				input = AFSupport.TrimString(input);

				AFTimeZone timeZone;
                bool useCultureInfo = AFTimeResourceManager.DetermineFormatProvider(ref provider, out timeZone);
                bool retval = TryParseImpl(input, referenceTime, timeZone, provider, throwErrors && !useCultureInfo, out result);
                if (!retval && useCultureInfo)
                {
                    // Has culture info but we failed parsing
                    retval = TryParseImpl(input, referenceTime, timeZone, CultureInfo.InvariantCulture, throwErrors, out result);
                }

                // Time names and bare numbers produce Local-kind results, so this is where "t"
                // becomes UTC. A failed parse leaves DateTime.MinValue, which clamps to the 1970
                // minimum here.
                if (toUtcTime && result.Kind != DateTimeKind.Utc)
                {
                    result = LocalTimeToUtcTime(result, timeZone, false);
                }

                return retval;
            }
            catch
            {
                if (throwErrors)
                {
                    throw;
                }
                result = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Parses a AFTime string in a specified culture with a specific reference time.
        /// </summary>
        /// <param name = "input">An AFTime string. White-space characters at the beginning or end of the string are removed.</param>
        /// <param name = "referenceTime">The reference AFTime used when input does not contain a time name.</param>
        /// <param name = "timeZone">The AF time zone in effect to use with the reference time</param>
        /// <param name = "provider">The culture or date time format information used to parse the string.</param>
        /// <param name = "throwErrors">True if the method should throw an exception instead of returning false.</param>
        /// <param name = "result">The parsed DateTime or DateTime.MinValue on error.</param>
        /// <returns>True on success, false on failure.</returns>
        private static bool TryParseImpl(string input, AFTime? referenceTime, AFTimeZone timeZone, IFormatProvider provider, bool throwErrors, out DateTime result)
        {
            bool retval = true;
            try
            {
				// TFS #291634 - HotFix: Trim leading and trailing white spaces first
				input = AFSupport.TrimString(input);

				// Empty or whitespace-only input resolves to the reference time, or to the current
				// UTC time when there is no reference.
				if (string.IsNullOrEmpty(input))
                {
                    result = ReferenceTimeToUniversalTime(referenceTime, timeZone);
                    return true;
                }

                NumberFormatInfo numberFormat;
                DateTimeFormatInfo dateTimeFormat;
                AFTimeResourceManager.GetFormatInfo(provider, out numberFormat, out dateTimeFormat);

                // Does it start with "*" --> This is current time
                int splitIndex = IsTimeNow(input, numberFormat);
                // For "*" alone, the result is the reference time. For "*-1h", the offset is
                // parsed from index 1 and applied to that reference.
                if (splitIndex >= 0)
                {
                    result = ReferenceTimeToUniversalTime(referenceTime, timeZone);
                }
                else
                {
                    // Split the input into the date/time name and the interval
                    splitIndex = input.IndexOf(numberFormat.PositiveSign, StringComparison.OrdinalIgnoreCase);
                    // The split happens at the earliest sign of either kind. "t-1d+2h" splits into
                    // "t" and "-1d+2h". A date such as "2020-01-05" splits at its first minus into
                    // "2020", which is not a time name. The split is then discarded below, and the
                    // whole string is parsed as an absolute date instead.
                    int negSplitIndex = input.IndexOf(numberFormat.NegativeSign, StringComparison.OrdinalIgnoreCase);
                    if (negSplitIndex >= 0)
                    {
                        if ((splitIndex < 0) || (negSplitIndex < splitIndex))
                        {
                            splitIndex = negSplitIndex;
                        }
                    }

                    string timeName;
                    if (splitIndex < 0)
                    {
                        timeName = input;
                        splitIndex = input.Length;
                    }
                    else
                    {
                        timeName = input.Substring(0, splitIndex).TrimEnd(new char[0]);
                    }

                    // On a miss, IsTimeName still leaves result holding the reference local time.
                    // The single-number parse below depends on that value.
                    if (!IsTimeName(timeName, referenceTime, timeZone, provider, dateTimeFormat, out result))
                    {
                        // No match, treat the whole string as absolute time or interval
                        splitIndex = -1;
                    }
                }

                bool hasTimeSpan = false;
                AFTimeSpan timeSpan = AFTimeSpan.Zero;
                if (splitIndex >= 0)
                {
                    // Remainder of string is an interval
                    if (splitIndex < input.Length)
                    {
                        retval = AFTimeSpan.TryParseImpl(input, splitIndex, provider, numberFormat, dateTimeFormat, throwErrors, timeZone, out timeSpan);
                        hasTimeSpan = (timeSpan != AFTimeSpan.Zero);
                    }
                }
                else
                {
                    string dateTimeString;
                    AFTimeSpan.SplitDateTimeInterval(input, provider, numberFormat, timeZone, out dateTimeString, out timeSpan);
                    hasTimeSpan = (timeSpan != AFTimeSpan.Zero);

                    // result still holds the reference time in local form, set by the failed
                    // IsTimeName call above. A bare number is therefore read against the reference
                    // date. With a reference of 2024-02-20, "31" gives 2024-02-29 00:00 local and
                    // "2023" gives 2023-02-20 00:00 local. A successful single number yields a
                    // Local-kind value, which callers convert to UTC afterwards.
                    retval = IsSingleNumber(dateTimeString, timeZone, provider, ref result);
                    if (!retval)
                    {
                        if (IsUniversal(dateTimeString, timeZone))
                        {
                            retval = DateTimeTryParse(dateTimeString, referenceTime, timeZone, provider, numberFormat, dateTimeFormat, true, out result);
                        }
                        else
                        {
                            DateTime spanReferenceTime;
                            retval = DateTimeTryParse(dateTimeString, referenceTime, timeZone, provider, numberFormat, dateTimeFormat, false, out spanReferenceTime);
                            if (retval)
                            {
                                // A Utc result is kept. A local value outside the range is
                                // relabeled without conversion so that later range checks can see
                                // it. Only in-range local values are converted with the AF time
                                // zone.
                                if (spanReferenceTime.Kind == DateTimeKind.Utc)
                                {
                                    result = new DateTime(spanReferenceTime.Ticks, DateTimeKind.Utc);
                                }
                                else if ((spanReferenceTime <= _utcMinTime) || (spanReferenceTime >= _utcMaxTime))
                                {
                                    result = new DateTime(spanReferenceTime.Ticks, DateTimeKind.Utc);
                                }
                                else
                                {
                                    result = LocalTimeToUtcTime(spanReferenceTime, timeZone);
                                }
                            }
                        }

                        if ((!retval) && throwErrors)
                        {
                            throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_DATETIME_FORMAT, dateTimeString));
                        }
                    }
                }

                if (retval && hasTimeSpan)
                {
                    // The offset is applied after the absolute part has been resolved, whether
                    // that part is UTC or local.
                    result = timeSpan.AddDateTime(result);
                }
            }
            catch (Exception)
            {
                retval = false;
                result = DateTime.MinValue;
                if (throwErrors)
                {
                    throw;
                }
            }

            if (retval == false)
            {
                result = DateTime.MinValue;
            }

            return retval;
        }

        /// <summary>
        /// Parses a date and time string to create a .NET System.DateTime value.
        /// </summary>
        /// <param name = "dateTime">The string to parse.</param>
        /// <param name = "provider">The culture or date time format information used to parse the string.</param>
        /// <param name = "numberFormat">The AF number format information</param>
        /// <param name = "dateTimeFormat">The AF date time format information</param>
        /// <param name = "assumeUniversal">True to treat the input time as universal time</param>
        /// <param name = "result">The parsed value.</param>
        /// <returns>True on success, false on failure.</returns>
        private static bool DateTimeTryParse(string dateTime, IFormatProvider provider, NumberFormatInfo numberFormat, DateTimeFormatInfo dateTimeFormat, bool assumeUniversal, out DateTime result)
        {
            return DateTimeTryParse(dateTime, null, null, provider, numberFormat, dateTimeFormat, assumeUniversal, out result);
        }

        /// <summary>
        /// Parses a date and time string to create a .NET System.DateTime value.
        /// </summary>
        /// <param name = "dateTime">The string to parse.</param>
        /// <param name = "referenceTime">The reference AFTime used when dateTime needs adjusting for time only.</param>
        /// <param name = "timeZone">The AF time zone in effect to use with the reference time</param>
        /// <param name = "provider">The culture or date time format information used to parse the string.</param>
        /// <param name = "numberFormat">The AF number format information</param>
        /// <param name = "dateTimeFormat">The AF date time format information</param>
        /// <param name = "assumeUniversal">True to treat the input time as universal time</param>
        /// <param name = "result">The parsed value.</param>
        /// <returns>True on success, false on failure.</returns>
        private static bool DateTimeTryParse(string dateTime, AFTime? referenceTime, AFTimeZone timeZone, IFormatProvider provider, NumberFormatInfo numberFormat, DateTimeFormatInfo dateTimeFormat, bool assumeUniversal, out DateTime result)
        {
            // The universal style yields a Utc-kind result. AssumeLocal yields a Local-kind result
            // for strings without a zone, and .NET converts strings with an explicit offset to
            // machine local time.
            DateTimeStyles parseStyle = assumeUniversal ? (DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal) : DateTimeStyles.AssumeLocal;

            bool retval = false;
            // The strategies are tried in a fixed order, and the first success wins:
            // locale-independent exact patterns, the general culture parse, the compact ISO forms,
            // and finally culture patterns with fractional seconds.
            AFLocaleIndependentFormatProvider localeIndependentFormatProvider = AFTimeResourceManager.GetLocaleIndependentFormatProvider(provider);
            if (localeIndependentFormatProvider != null)
            {
                retval = DateTime.TryParseExact(dateTime, localeIndependentFormatProvider.PatternsAsArray, provider, parseStyle, out result);
                if (!retval)
                {
                    retval = DateTime.TryParse(dateTime, provider, parseStyle, out result);
                }
            }
            else
            {
                retval = DateTime.TryParse(dateTime, provider, parseStyle, out result);
            }

            if (!retval)
            {
                // One way this can fail is if we get a date without a time, e.g., "20051115".
                // Also DT and ODT formats need whitespace treated as light characters.
                if (assumeUniversal)
                {
                    retval = DateTime.TryParseExact(dateTime, UTCDateTimeISOPatterns, provider, parseStyle, out result);
                }
                else
                {
                    retval = DateTime.TryParseExact(dateTime, DateTimeISOPatterns, provider, parseStyle, out result);
                }
            }

            if (!retval)
            {
                string[] patterns = GetPatternsForFormat(numberFormat, dateTimeFormat);
                if (patterns.Length != 0)
                {
                    retval = DateTime.TryParseExact(dateTime, patterns, provider, parseStyle, out result);
                }
            }

            // A time-only string takes its date from the reference time, expressed in the AF time
            // zone or in machine local time.
            if (retval && referenceTime != null)
            {
                AdjustForRelativeTime(ref result, dateTime, ReferenceTimeToLocalTime(referenceTime, timeZone), provider, numberFormat, dateTimeFormat);
            }

            return retval;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Reviewed. Suppression is OK here.")]
        private static string[] GetPatternsForFormat(NumberFormatInfo numberFormat, DateTimeFormatInfo dateTimeFormat)
        {
            // DevDefect 35623 - Avoid generating these formats over and over again
            Dictionary<DateTimeFormatInfo, CachedPattern> cache = _patternsCache;
            // The cache reference is read once, so every lookup in this call sees one consistent
            // dictionary.
            bool foundEntry = false;
            CachedPattern patterns;
            if (cache != null)
            {
                if (cache.TryGetValue(dateTimeFormat, out patterns))
                {
                    // The NumberFormatInfo instances are compared by reference. If the entry
                    // exists but for another instance, fresh patterns are returned without being
                    // cached, and the stored entry is left unchanged.
                    if (patterns.NumberFormatInfo == numberFormat)
                    {
                        // Cache has it
                        return patterns.Patterns;
                    }
                    else
                    {
                        // Mark that we found the number format info, but are using an old format info.
                        // We will update the patterns for this format then.
                        foundEntry = true;
                    }
                }
            }

            // If we get here, we must generate the patterns.
            string[] result = CreatePatternsForFormat(numberFormat, dateTimeFormat);

            // If we already found an entry, then another thread has added a new format info for this 
            // culture after we started the function, so we can abort.
            if (foundEntry)
            {
                return result;
            }

            // We now try to add this entry to the formats. We clone the existing dictionary and add
            // the entry for thread safety.
            // If there are additional formats in the cloned dictionary not in the new list, then we retain
            // them.
            lock (_patternsCacheLock)
            {
                Dictionary<DateTimeFormatInfo, CachedPattern> newCache = _patternsCache == null ?
                    new Dictionary<DateTimeFormatInfo, CachedPattern>() :
                    new Dictionary<DateTimeFormatInfo, CachedPattern>(_patternsCache);
                patterns = new CachedPattern();
                patterns.NumberFormatInfo = numberFormat;
                patterns.Patterns = result;
                newCache[dateTimeFormat] = patterns;
                _patternsCache = newCache;
            }

            return result;
        }

        private static string[] CreatePatternsForFormat(NumberFormatInfo numberFormat, DateTimeFormatInfo dateTimeFormat)
        {
            // Allow the seconds portion to be fractional if an indicator exists
            // This also allows the time to look like people often write: "hh:mm:ss.fractional"
            string secondsFraction = string.Format(CultureInfo.InvariantCulture, "{0}'{1}'fff", _secOnlyPattern, dateTimeFormat.TimeSeparator);

            // The first variant turns "hh:mm:ss" into "hh:mm:ss':'fff", which accepts
            // "10:20:30:123" with exactly three digits. With a "," decimal separator, the
            // alternate variant also accepts "10:20:30,5".
            string alternateSecondsFraction = null;
            if (numberFormat.NumberDecimalSeparator != ".")
            {
                alternateSecondsFraction = string.Format(CultureInfo.InvariantCulture, "{0}'{1}'FFFFFFF", _secOnlyPattern, numberFormat.NumberDecimalSeparator);
            }

            List<string> patterns = new List<string>();

            // DevDefect 29160 - DateTime.TryParseExact() requires that the Z and zzz patterns are in upper case.
            const string utcPattern = "Z";
            const string invariantUtcOffsetPattern = "zzz";

            foreach (string pattern in dateTimeFormat.GetAllDateTimePatterns())
            {
                int secondsIndex = pattern.IndexOf(_secOnlyPattern, StringComparison.OrdinalIgnoreCase);
                // Only patterns that have seconds and no existing fraction get variants. Patterns
                // without seconds are not added to this list at all.
                if ((secondsIndex >= 0) && (pattern.IndexOfAny(FractionalPatternChars, secondsIndex) < 0))
                {
                    // Add the pattern with a fractional second at the end.
                    patterns.Add(pattern.Replace(_secOnlyPattern, secondsFraction));
                    if (alternateSecondsFraction != null)
                    {
                        patterns.Add(pattern.Replace(_secOnlyPattern, alternateSecondsFraction));
                    }

                    // Some .NET cultures don't have the 'Z' UTC identifier in their patterns, e.g. Istanbul.
                    // TryParseExact does not allow adding 'K' after the nonstandard 'Z' identifier,
                    // so we explicitly add the pattern with the 'Z' identifier at the end.
                    // We don't change x'Z' within the pattern with x'zzz' or anything.
                    // We don't change 'Z'x within the pattern with the above either.
                    // Again, we only add x'Z' at the END of the pattern, if the pattern doesn't
                    // already end with 'Z'. 
                    if (!pattern.EndsWith(utcPattern, StringComparison.OrdinalIgnoreCase))
                    {
                        patterns.Add(pattern.Replace(_secOnlyPattern, secondsFraction) + utcPattern);
                        if (alternateSecondsFraction != null)
                        {
                            patterns.Add(pattern.Replace(_secOnlyPattern, alternateSecondsFraction) + utcPattern);
                        }
                    }

                    // Invariant culture is the only one to have the 'zzz' identifier in the format providers.
                    // TryParseExact does not allow adding 'K' after the 'zzz' identifier,
                    // so we explicitly add the pattern with the 'zzz' identifier at the end.
                    // We don't change x'zzz' within the pattern with x'Z' or anything.
                    // We don't change 'zzz'x within the pattern with the above either.
                    // Again, we only add x'zzz' at the END of the pattern, if the pattern doesn't
                    // already end with 'zzz'. 
                    if (!pattern.EndsWith(invariantUtcOffsetPattern, StringComparison.OrdinalIgnoreCase))
                    {
                        patterns.Add(pattern.Replace(_secOnlyPattern, secondsFraction) + invariantUtcOffsetPattern);
                        if (alternateSecondsFraction != null)
                        {
                            patterns.Add(pattern.Replace(_secOnlyPattern, alternateSecondsFraction) + invariantUtcOffsetPattern);
                        }
                    }
                }
            }

            return patterns.ToArray();
        }

        private static void AdjustForRelativeTime(ref DateTime result, string input, DateTime referenceTime, IFormatProvider provider, NumberFormatInfo numberFormat, DateTimeFormatInfo dateTimeFormat)
        {
            if (IsTimeOnly(input, provider, numberFormat, dateTimeFormat))
            {
                // If we got a time with an indicator, adjust it to Utc time
                if ((result.Kind != DateTimeKind.Utc) && IsUtcTimeOnly(input, provider, numberFormat, dateTimeFormat))
                {
                    // An input that carries a zone designator is converted from machine local time
                    // before its date is replaced.
                    result = result.ToUniversalTime();
                }
                // The date comes from the reference time. Building the value from milliseconds
                // drops sub-millisecond ticks, so "10:20:30.1234567" keeps only .123.
                result = new DateTime(referenceTime.Year, referenceTime.Month, referenceTime.Day, result.Hour, result.Minute, result.Second, result.Millisecond, result.Kind);
            }
        }

        private static bool IsUniversal(string input, AFTimeZone timeZone)
        {
            // && binds tighter than ||, so each EndsWith gates only its own regular expression.
            bool isUniversal = input.EndsWith("Z", StringComparison.OrdinalIgnoreCase) && _isUniversalZ.IsMatch(input) ||
                               input.EndsWith("GMT", StringComparison.OrdinalIgnoreCase) && _isUniversalGMT.IsMatch(input);

            if (!isUniversal && (timeZone != null))
            {
                if (_regexIsUniversal.IsMatch(input))
                {
                    isUniversal = true;
                }
            }

            return isUniversal;
        }

        private static bool IsTimeOnly(string input, IFormatProvider provider, NumberFormatInfo numberFormat, DateTimeFormatInfo dateTimeFormat)
        {
            DateTime ignored;
            string[] timeOnlyPatterns = GetTimeOnlyPatterns(provider, numberFormat, dateTimeFormat);
            // Spaces are removed from the input, and the patterns were stored without spaces, so
            // "10:30 PM" matches "h:mmtt". These patterns include 'K' variants, so "10:30Z" also
            // counts as time-only.
            if (DateTime.TryParseExact(input.Replace(" ", string.Empty), timeOnlyPatterns, provider, DateTimeStyles.AssumeUniversal, out ignored))
            {
                return true;
            }
            return false;
        }

        private static bool IsUtcTimeOnly(string input, IFormatProvider provider, NumberFormatInfo numberFormat, DateTimeFormatInfo dateTimeFormat)
        {
            DateTime ignored;
            string[] timeOnlyPatterns = GetTimeOnlyLocalPatterns(provider, numberFormat, dateTimeFormat);
            // This is called only after IsTimeOnly has matched. A miss against the zone-free
            // patterns here therefore means the input carries a zone suffix.
            if (DateTime.TryParseExact(input.Replace(" ", string.Empty), timeOnlyPatterns, provider, DateTimeStyles.AssumeUniversal, out ignored))
            {
                return false;
            }
            return true;
        }

        private static string GetLongTimePattern(IFormatProvider provider, DateTimeFormatInfo dateTimeFormat, bool isUniversal)
        {
            if (!isUniversal)
            {
                return dateTimeFormat.LongTimePattern;
            }

            // Cache the patterns
            int cultureID = AFTimeResourceManager.DetermineCultureID(AFTimeResourceManager.DetermineCulture(provider));

            string longTimePattern;
            // All the per-culture caches share this lock. The nested call from GetTimeOnlyPatterns
            // re-enters it on the same thread, which a monitor allows.
            lock (_timeNameInfoDict)
            {
                if (_universialLongTimePatternDict == null)
                {
                    _universialLongTimePatternDict = new Dictionary<int, string>();
                }

                if (!_universialLongTimePatternDict.TryGetValue(cultureID, out longTimePattern))
                {
                    longTimePattern = dateTimeFormat.LongTimePattern;
                    // Strip the AM/PM part
                    if (longTimePattern.IndexOf("tt", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // A 12-hour pattern becomes a 24-hour one. "h:mm:ss tt" becomes
                        // "H:mm:ssZ". This Replace also turns "hh" into "HH". A culture pattern
                        // such as "HH:mm:ss" only gains the Z.
                        longTimePattern = longTimePattern.Replace("tt", string.Empty);
                        longTimePattern = longTimePattern.Replace("h", "H");
                        longTimePattern = longTimePattern.Replace(" ", string.Empty);
                    }

                    // Add the Utc designator
                    longTimePattern += "Z";

                    // DevDefect 10745 - Zero out the AM/PM based on the culture
                    _universialLongTimePatternDict.Add(cultureID, longTimePattern);
                }
            }

            return longTimePattern;
        }

        private static string[] GetTimeOnlyLocalPatterns(IFormatProvider provider, NumberFormatInfo numberFormat, DateTimeFormatInfo dateTimeFormat)
        {
            // Cache the patterns
            int cultureID = AFTimeResourceManager.DetermineCultureID(AFTimeResourceManager.DetermineCulture(provider));

            string[] patterns;
            lock (_timeNameInfoDict)
            {
                if (_timeOnlyLocalPatternDict == null)
                {
                    _timeOnlyLocalPatternDict = new Dictionary<int, string[]>();
                }

                if (!_timeOnlyLocalPatternDict.TryGetValue(cultureID, out patterns))
                {
                    List<string> timeOnlyPatterns = new List<string>();
                    // Both short ('t') and long ('T') time patterns are collected, with spaces
                    // removed to match the space-stripped input.
                    IList formats = dateTimeFormat.GetAllDateTimePatterns('t');
                    if (formats != null)
                    {
                        foreach (string pattern in formats)
                        {
                            timeOnlyPatterns.Add(pattern.Replace(" ", string.Empty));
                        }
                    }

                    formats = dateTimeFormat.GetAllDateTimePatterns('T');
                    if (formats != null)
                    {
                        foreach (string pattern in formats)
                        {
                            timeOnlyPatterns.Add(pattern.Replace(" ", string.Empty));
                        }
                    }

                    // DevDefect 15090 - Invariant "T" short time should represent hh:mm:ss instead of hh:mm
                    if (cultureID == CultureInfo.InvariantCulture.LCID)
                    {
                        // Add long TT pattern first since that's what the US is n AF.
                        timeOnlyPatterns.Add("hh:mm:sstt");
                        timeOnlyPatterns.Add("h:mm:sstt");
                        timeOnlyPatterns.Add("htt");  // DevDefect 15096

                        // In addition to invariant "T":
                        timeOnlyPatterns.Add("H:mm:ss");
                    }

                    string timeSeparator = AFTimeSpan.GetTimeSeparator(dateTimeFormat);
                    string secondsFraction = string.Format(CultureInfo.InvariantCulture, "{0}'{1}'fff", _secOnlyPattern, timeSeparator);
                    // A full-stop fraction is always added, so "2:34:56.5" parses in every
                    // culture.
                    string fullStopSecondsFraction = string.Format(CultureInfo.InvariantCulture, "{0}'.'FFFFFFF", _secOnlyPattern);
                    string alternateSecondsFraction = null;
                    if (numberFormat.NumberDecimalSeparator != ".")
                    {
                        alternateSecondsFraction = string.Format(CultureInfo.InvariantCulture, "{0}'{1}'FFFFFFF", _secOnlyPattern, numberFormat.NumberDecimalSeparator);
                    }
                    List<string> fractionalPatterns = new List<string>();
                    foreach (string pattern in timeOnlyPatterns)
                    {
                        int secondsIndex = pattern.IndexOf(_secOnlyPattern, StringComparison.OrdinalIgnoreCase);
                        if ((secondsIndex >= 0) && (pattern.IndexOfAny(FractionalPatternChars, secondsIndex) < 0))
                        {
                            fractionalPatterns.Add(pattern.Replace(_secOnlyPattern, secondsFraction));
                            fractionalPatterns.Add(pattern.Replace(_secOnlyPattern, fullStopSecondsFraction));
                            if (alternateSecondsFraction != null)
                            {
                                fractionalPatterns.Add(pattern.Replace(_secOnlyPattern, alternateSecondsFraction));
                            }
                        }
                    }
                    timeOnlyPatterns.AddRange(fractionalPatterns);

                    if (!string.Equals(timeSeparator, ":", StringComparison.OrdinalIgnoreCase))
                    {
                        // DevDefect 52291 - For cultures like nl-NL, the TimeSeparator is seen as a format character.
                        // So we must add this separator with quotes so that it's not treated as a format string.

                        // For example, for a time string like "2:34:56.003561", we want to allow parsing such that
                        // the separator is always a colon, regardless of locale.
                        fractionalPatterns.Clear();
                        foreach (string pattern in timeOnlyPatterns)
                        {
                            // Every occurrence of the culture separator is replaced by a quoted
                            // colon. This doubles the list and lets colon-separated input parse in
                            // every culture.
                            fractionalPatterns.Add(pattern.Replace(timeSeparator, "':'"));
                        }
                        timeOnlyPatterns.AddRange(fractionalPatterns);
                    }

                    string shortTime = dateTimeFormat.ShortTimePattern;
                    // A short pattern such as "h:mm tt" is reduced to "htt", so "3PM" parses as a
                    // time.
                    if (shortTime.IndexOf("tt", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // Strip the minutes part
                        shortTime = shortTime.Replace("mm", string.Empty);
                        shortTime = shortTime.Replace(":", string.Empty);
                        shortTime = shortTime.Replace(" ", string.Empty);

                        // DevDefect 10745 - Zero out the AM/PM based on the culture
                        timeOnlyPatterns.Add(shortTime);
                    }

                    patterns = timeOnlyPatterns.ToArray();
                    // The patterns are cached per culture ID for the life of the process. Later
                    // changes to that culture's DateTimeFormatInfo are not picked up.
                    _timeOnlyLocalPatternDict.Add(cultureID, patterns);
                }
            }

            return patterns;
        }

        private static string[] GetTimeOnlyPatterns(IFormatProvider provider, NumberFormatInfo numberFormat, DateTimeFormatInfo dateTimeFormat)
        {
            // Cache the patterns
            int cultureID = AFTimeResourceManager.DetermineCultureID(AFTimeResourceManager.DetermineCulture(provider));

            string[] patterns;
            lock (_timeNameInfoDict)
            {
                if (_timeOnlyPatternDict == null)
                {
                    _timeOnlyPatternDict = new Dictionary<int, string[]>();
                }

                if (!_timeOnlyPatternDict.TryGetValue(cultureID, out patterns))
                {
                    // Each pattern is added twice, once bare and once with 'K', so that a trailing
                    // Z or offset is also accepted.
                    List<string> timeOnlyPatterns = new List<string>(GetTimeOnlyLocalPatterns(provider, numberFormat, dateTimeFormat));
                    List<string> universalPatterns = new List<string>();
                    foreach (string pattern in timeOnlyPatterns)
                    {
                        universalPatterns.Add(pattern + 'K');
                    }

                    timeOnlyPatterns.AddRange(universalPatterns);
                    patterns = timeOnlyPatterns.ToArray();
                    _timeOnlyPatternDict.Add(cultureID, patterns);
                }
            }

            return patterns;
        }

        private static List<AFTimeNameInfo> GetTimeNameInfoList(IFormatProvider provider, DateTimeFormatInfo dateTimeFormat)
        {
            // DevDefect 10091 - Supporting culture changes
            CultureInfo culture = AFTimeResourceManager.DetermineCulture(provider);
            int cultureID = AFTimeResourceManager.DetermineCultureID(culture);

            List<AFTimeNameInfo> timeNameInfoList;
            lock (_timeNameInfoDict)
            {
                if (!_timeNameInfoDict.TryGetValue(cultureID, out timeNameInfoList))
                {
                    // Today and yesterday names come from the culture's resources, and weekday and
                    // month names come from dateTimeFormat. The list is built on first use and
                    // cached by culture ID, so later calls with a different format for the same
                    // culture reuse the first list.
                    AFTimeResourceManager timeResourceManager = AFTimeResourceManager.GetResourceManager(culture);
                    timeNameInfoList = new List<AFTimeNameInfo>();
                    // Lookup returns the first entry whose short or long name matches. Today and
                    // yesterday therefore take precedence over weekday and month names that share
                    // the same text.
                    timeNameInfoList.Add(new AFTimeNameInfo(timeResourceManager, TimeNameType.Today, "TIMENAME_TODAY_SHORTNAME", "TIMENAME_TODAY_NAME"));
                    timeNameInfoList.Add(new AFTimeNameInfo(timeResourceManager, TimeNameType.Yesterday, "TIMENAME_YESTERDAY_SHORTNAME", "TIMENAME_YESTERDAY_NAME"));

                    foreach (DayOfWeek dayOfWeek in AFTimeNameInfo.DayOfWeekArray)
                    {
                        timeNameInfoList.Add(new AFTimeNameInfo(dateTimeFormat, dayOfWeek));
                    }

                    for (int i = 1; i < 13 + 1; ++i)
                    {
                        timeNameInfoList.Add(new AFTimeNameInfo(dateTimeFormat, i));
                    }

                    _timeNameInfoDict.Add(cultureID, timeNameInfoList);
                }
            }

            return timeNameInfoList;
        }

        private static string GetNameImpl(string invariantName, IFormatProvider provider, bool longName)
        {
            // TFS #291634 - HotFix: Trim leading and trailing white spaces first
            invariantName = AFSupport.TrimString(invariantName);
            if (string.IsNullOrEmpty(invariantName))
            {
                throw new ArgumentNullException("invariantName");
            }

            AFTimeResourceManager.DetermineFormatProvider(ref provider);

            NumberFormatInfo numberFormat;
            DateTimeFormatInfo dateTimeFormat;
            AFTimeResourceManager.GetFormatInfo(provider, out numberFormat, out dateTimeFormat);

            NumberFormatInfo invariantNumberFormat;
            DateTimeFormatInfo invariantDateTimeFormat;
            AFTimeResourceManager.GetFormatInfo(CultureInfo.InvariantCulture, out invariantNumberFormat, out invariantDateTimeFormat);

            // "*" is returned unchanged for every culture.
            if (string.Equals(invariantName, "*", StringComparison.OrdinalIgnoreCase))
            {
                return invariantName;
            }

            // The name is looked up only among invariant names. Anything that does not match, or
            // has no counterpart in the target culture, is passed to the span name lookup.
            AFTimeNameInfo timeNameInfo = GetTimeNameInfo(invariantName, CultureInfo.InvariantCulture, invariantDateTimeFormat);
            if (timeNameInfo.NameType != TimeNameType.None)
            {
                AFTimeNameInfo toNameInfo = GetTimeNameInfo(timeNameInfo, provider, dateTimeFormat);
                if (toNameInfo.NameType != TimeNameType.None)
                {
                    // We found a match in the target culture, return that value
                    if (!longName)
                    {
                        return toNameInfo.ShortTimeName;
                    }
                    return toNameInfo.LongTimeName;
                }
            }

            return AFTimeSpan.GetNameImpl(invariantName, provider, longName);
        }

        internal static int IsTimeNow(string name, NumberFormatInfo numberFormat)
        {
            // DevDefect 23117: Since the defaults is normally "*", check that first
            string match = "*";
            // The return value is the index where the offset text starts. A leading "*" returns 1,
            // so the offset is parsed after the star. A leading plus or minus sign returns 0, so
            // the sign stays with the offset. No match returns -1. Callers treat any value of zero
            // or more as "relative to the reference time", so "+1h" and "*+1h" resolve the same
            // way.
            if (name.StartsWith(match, StringComparison.OrdinalIgnoreCase))
            {
                return match.Length;
            }

            // Then check for a culture-specific indicator
            match = numberFormat.PositiveSign;
            if (!string.IsNullOrEmpty(match) && name.StartsWith(match, StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }

            match = numberFormat.NegativeSign;
            if (!string.IsNullOrEmpty(match) && name.StartsWith(match, StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }

            return -1;
        }

        private static AFTimeNameInfo GetTimeNameInfo(AFTimeNameInfo fromTimeNameInfo, IFormatProvider toProvider, DateTimeFormatInfo toDateTimeFormat)
        {
            List<AFTimeNameInfo> timeNameInfoList = GetTimeNameInfoList(toProvider, toDateTimeFormat);
            foreach (AFTimeNameInfo timeNameInfo in timeNameInfoList)
            {
                // An entry matches on NameType, WeekDay and Month together.
                if (fromTimeNameInfo.NameType != timeNameInfo.NameType)
                {
                    continue;
                }
                if (fromTimeNameInfo.WeekDay != timeNameInfo.WeekDay)
                {
                    continue;
                }
                if (fromTimeNameInfo.Month != timeNameInfo.Month)
                {
                    continue;
                }
                return timeNameInfo;
            }

            return new AFTimeNameInfo();
        }

        private static AFTimeNameInfo GetTimeNameInfo(string timeName, IFormatProvider provider, DateTimeFormatInfo dateTimeFormat)
        {
            List<AFTimeNameInfo> timeNameInfoList = GetTimeNameInfoList(provider, dateTimeFormat);
            foreach (AFTimeNameInfo timeNameInfo in timeNameInfoList)
            {
                // The comparison is ordinal and ignores case, so "MON" matches "Mon".
                if (string.Equals(timeName, timeNameInfo.ShortTimeName, StringComparison.OrdinalIgnoreCase))
                {
                    return timeNameInfo;
                }
                if (string.Equals(timeName, timeNameInfo.LongTimeName, StringComparison.OrdinalIgnoreCase))
                {
                    return timeNameInfo;
                }
            }
            return new AFTimeNameInfo();
        }

        private static DateTime ReferenceTimeToLocalTime(AFTime? referenceTime, AFTimeZone timeZone)
        {
            DateTime localTime;

            // Without an AF time zone, the reference converts through the current AF time zone,
            // while the current time comes from the provider's machine local clock.
            if (timeZone == null)
            {
                if (referenceTime != null)
                {
                    localTime = referenceTime.Value.LocalTime;
                }
                else
                {
                    localTime = TimeProvider.Now;
                }
            }
            else
            {
                if (referenceTime != null)
                {
                    localTime = timeZone.ToLocalTime(referenceTime.Value);
                }
                else
                {
                    localTime = timeZone.ToLocalTime(TimeProvider.UtcNow);
                }
            }

            return localTime;
        }

        private static DateTime ReferenceTimeToUniversalTime(AFTime? referenceTime, AFTimeZone timeZone)
        {
            DateTime utcTime;

            if (referenceTime == null)
            {
                utcTime = TimeProvider.UtcNow;
            }
            else
            {
                if (timeZone == null)
                {
                    utcTime = referenceTime.Value.UtcTime;
                }
                else
                {
                    utcTime = timeZone.ToUniversalTime(referenceTime.Value);
                }
            }

            return utcTime;
        }

        private static bool IsTimeName(string timeName, AFTime? referenceTime, AFTimeZone timeZone, IFormatProvider provider, DateTimeFormatInfo dateTimeFormat, out DateTime result)
        {
            result = ReferenceTimeToLocalTime(referenceTime, timeZone);

            AFTimeNameInfo timeNameInfo = GetTimeNameInfo(timeName, provider, dateTimeFormat);
            switch (timeNameInfo.NameType)
            {
                case TimeNameType.Today:
                    // "t" means local midnight at the start of the reference day.
                    result = new DateTime(result.Year, result.Month, result.Day, 0, 0, 0, DateTimeKind.Local);
                    break;

                case TimeNameType.Yesterday:
                    // "y" means the day before the reference day, at local midnight.
                    result = new DateTime(result.Year, result.Month, result.Day, 0, 0, 0, DateTimeKind.Local).AddDays(-1);
                    break;

                case TimeNameType.WeekDay:
                    result = new DateTime(result.Year, result.Month, result.Day, 0, 0, 0, DateTimeKind.Local);
                    // The result is never later than the reference day. With a Wednesday
                    // reference, "mon" gives 1 - 3 = -2, two days back, and "fri" gives 5 - 3 = 2,
                    // adjusted to -5, the previous Friday. The same weekday gives that day's own
                    // midnight.
                    int nDaySpan = timeNameInfo.WeekDay - result.DayOfWeek;
                    if (nDaySpan > 0)
                    {
                        nDaySpan -= 7;
                    }
                    result = result.AddDays(nDaySpan);
                    break;

                case TimeNameType.Month:
                    // The year stays the same, and the day is clamped to the month's length. With
                    // a March 31 reference, "feb" gives Feb 28 or 29 of that year, and "dec" gives
                    // December of that same year.
                    int daysInMonth = DateTime.DaysInMonth(result.Year, timeNameInfo.Month);
                    result = new DateTime(result.Year, timeNameInfo.Month, Math.Min(daysInMonth, result.Day), 0, 0, 0, DateTimeKind.Local);
                    break;

                default:
                    return false;
            }

            // A midnight that falls in a daylight-saving gap or overlap is moved forward.
            AdjustInvalidTime(timeZone, ref result);

            return true;
        }

        private static bool IsSingleNumber(string input, AFTimeZone timeZone, IFormatProvider provider)
        {
            // This placeholder is year 1, January. Only the success or failure of the parse is
            // used, and the result is discarded.
            DateTime result = DateTime.MinValue; // Not assigned
            return IsSingleNumber(input, timeZone, provider, ref result);
        }

        private static bool IsSingleNumber(string input, AFTimeZone timeZone, IFormatProvider provider, ref DateTime result)
        {
            // Inputs longer than four characters are accepted only as yyyyMMdd, such as
            // "20240115". Five to seven digits therefore fail here.
            if (input.Length > 4)  // Assume yyyyMMdd
            {
                DateTime dt;
                if (DateTime.TryParseExact(input, "yyyyMMdd", provider, DateTimeStyles.None, out dt))
                {
                    result = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, DateTimeKind.Local);
                    AdjustInvalidTime(timeZone, ref result);
                    return true;
                }
            }
            else
            {
                int day;
                // NumberStyles.None rejects signs, spaces and separators. Values from 32 to 1969
                // are not treated as single numbers.
                if (int.TryParse(input, NumberStyles.None, provider, out day))
                {
                    if (day <= 31)
                    {
                        // The day is clamped to the month's length. With a February 2023
                        // reference, "30" gives Feb 28.
                        int daysInMonth = DateTime.DaysInMonth(result.Year, result.Month);
                        if (day > daysInMonth)
                        {
                            day = daysInMonth;
                        }
                        result = new DateTime(result.Year, result.Month, day, 0, 0, 0, DateTimeKind.Local);
                        AdjustInvalidTime(timeZone, ref result);
                        return true;
                    }
                    else if (day >= 1970)
                    {
                        // This is possibly a year
                        int daysInMonth = DateTime.DaysInMonth(day, result.Month);
                        // A year keeps the reference month and day, clamped to that month's
                        // length. With a reference of 2024-02-29, "2023" gives 2023-02-28.
                        int resultDay = result.Day;
                        if (resultDay > daysInMonth)
                        {
                            resultDay = daysInMonth;
                        }

                        result = new DateTime(day, result.Month, resultDay, 0, 0, 0, DateTimeKind.Local);
                        AdjustInvalidTime(timeZone, ref result);
                        return true;
                    }
                }
            }
            return false;
        }

        private static void AdjustInvalidTime(AFTimeZone timeZone, ref DateTime time)
        {
            if (timeZone == null)
            {
                // A null time zone means the current AF time zone.
                timeZone = AFTimeZone.CurrentAFTimeZone;
            }

            // The time moves forward one hour at a time until it is valid and unambiguous. For
            // example, 02:00 in a spring-forward gap becomes 03:00.
            while (timeZone.IsInvalidOrAmbiguousTime(time))
            {
                // Move to next hour if it falls within DST transition
                // Keep it simple for now
                time = time.AddHours(1);
            }
        }

        private static bool ValidateAFTime(string parmName, DateTime newTime, bool throwErrors = true)
        {
            bool retval = true;

            // Clamping is disabled so that out-of-range values are reported rather than pulled to
            // the bounds.
            DateTime utcTime = LocalTimeToUtcTime(newTime, null, false);
            if (utcTime < _utcMinTime)
            {
                retval = false;
                if (throwErrors)
                {
                    throw new ArgumentOutOfRangeException(parmName, newTime, AFSupport.FormatString(Properties.Resources.ERR_LESSTHAN_AFTIME_MINVALUE, MinValue.ToString()));
                }
            }

            if (utcTime > _utcMaxTime)
            {
                retval = false;
                if (throwErrors)
                {
                    throw new ArgumentOutOfRangeException(parmName, newTime, AFSupport.FormatString(Properties.Resources.ERR_GREATERTHAN_AFTIME_MAXVALUE, MaxValue.ToString()));
                }
            }
            return retval;
        }

        internal static AFTime ResolveTime(object time, AFTime queryDate)
        {
            return (time is AFTime) ? ((AFTime)time) :
                new AFTime(ToDateTime(time, (queryDate == MaxValue) ? Now : queryDate), false);
            // If already AFTime, no need to do further processing. Otherwise, need to resolve using
            // query date if it's not at MaxValue, otherwise use Now
        }

        internal static AFTime ResolveQueryDate(object queryDate)
        {
            return (queryDate == null) ? MaxValue :                             // NULL is resolved to MaxValue for historical readings
                (queryDate is AFTime) ? ((AFTime)queryDate) :                   // No need to do further processing
                new AFTime(queryDate, (IFormatProvider)null);   // Resolve to UTC
        }

        /// <summary>
        /// Convert time to UTC DateTime regardless of the input time type
        /// </summary>
        /// <param name="time">
        /// The AF time, which can be a .NET DateTime, relative time string, PI time, AFTime,
        /// AFTimeSpan, AFTimeRange, or numeric (long, int, double, etc.).
        /// </param>
        /// <param name="referenceTime">The reference time used when time does not contain an absolute time reference.</param>
        /// <param name="provider">The culture used to parse the time, used typically for time object type of string</param>
        /// <returns>A UTC time as C# DateTime</returns>
        internal static DateTime ToDateTime(object time, AFTime? referenceTime, IFormatProvider provider = null)
        {
            // null means the current time, not the reference time.
            if (time == null) // Interpret NULL as now
            {
                return TimeProvider.UtcNow;
            }

            if (time is AFTime)
            {
                return ((AFTime)time).UtcTime;
            }

            if (time is DateTime)
            {
                DateTime utcTime = (DateTime)time;
                AFTimeZone timeZone;
                AFTimeResourceManager.DetermineFormatProvider(ref provider, out timeZone);
                // With an AF time zone in effect, the DateTime is handed to the zone conversion
                // whatever its Kind, without clamping.
                if (timeZone != null)
                {
                    return timeZone.ToUniversalTime(utcTime);
                }
                else
                {
                    // Use AFTime logic to resolve which time source to use instead of
                    // DateTime.Now (DevDefect 17968)
                    // Clamp for easier handling (DevDefect 48270)
                    if ((utcTime == DateTime.MaxValue) || (utcTime ==DateTime.MinValue))
                    {
                        // DateTime.MinValue and DateTime.MaxValue are returned unchanged, outside
                        // the AF range. A value past _utcMaxTime compares equal to every other
                        // such value.
                        return utcTime;
                    }
                    else
                    {
                        return ((AFTime)utcTime).UtcTime;
                    }
                }
            }

            if (time is AFTimeRange)
            {
                // Ranges and periods resolve to their end time.
                return ((AFTimeRange)time).EndTime.UtcTime;
            }

            if (time is IAFTimePeriod)
            {
                return ((IAFTimePeriod)time).EndTime.UtcTime;
            }

            // TFS 188288 - Add support for SqlDateTime conversion
            if (time is SqlDateTime)
            {
                SqlDateTime sdt = (SqlDateTime)time;
                if ((sdt == SqlDateTime.MaxValue) || (sdt == SqlDateTime.MinValue))
                {
                    // The SqlDateTime extremes pass through as raw values, without clamping or
                    // zone conversion.
                    return sdt.Value; // fall through in case of .NET runtime changes
                }
                else
                {
                    return ((AFTime)sdt.Value).UtcTime;
                }
            }

            // Use type comparison instead of using "as" so that it's not matched with derived types
            if (PITimeWrapper.IsInstanceOfPITime(time))
            {
                return PITimeToDateTime(new PITimeWrapper(time));
            }

            Type type = time.GetType();

            if (type == typeof(string))
            {
                DateTime std;
                // Strings are parsed with throwErrors set, so malformed text throws here.
                // AFTime(object, AFTime) catches that exception and substitutes its default.
                AFTime.TryParseRetryImpl(time as string, referenceTime, provider, true, true, out std);
                return std;
            }

            // DevDefect 48220 - Should use type comparison instead of using "as" so that it doesn't match
            // with enums and break it into multiple if-else statements
            if ((type == typeof(short)) ||
                (type == typeof(int)) ||
                (type == typeof(long)) ||
                (type == typeof(int)))
            {
                return new AFTime(Convert.ToInt64(time, provider)).UtcTime;
            }

            if ((type == typeof(float)) ||
                (type == typeof(double)))
            {
                return new AFTime(Convert.ToDouble(time, provider)).UtcTime;
            }

            throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_CONVERT_OBJECT_TO_DATETIME);
        }

        /// <summary>
        /// Converts AF time to PITime. Can return null if PISDK is not installed, or if 
        /// OSI.PITime.dll is not found in c:\program files\common files\osisoft\pisdk.
        /// </summary>
        /// <param name="utcDateTime">The AF time to convert to PITime.</param>
        /// <returns>PITime, or null if PISDK is not installed.</returns>
        internal static object DateTimeToPITime(DateTime utcDateTime)
        {
            PITimeWrapper piTime = new PITimeWrapper();
            // At or before the epoch, the PITime keeps its default value.
            if (utcDateTime > PITimeOffset)
            {
                TimeSpan diff = new TimeSpan(utcDateTime.Ticks - PITimeOffset.Ticks);
                piTime.UTCSeconds = diff.TotalSeconds;
            }
            return piTime.TheObject;
        }

        /// <summary>
        /// Converts the specified PITime object to .NET DateTime.
        /// </summary>
        /// <param name="piTime">The PITime object to convert.</param>
        /// <returns>AF time object.</returns>
        internal static DateTime PITimeToDateTime(PITimeWrapper piTime)
        {
            if (piTime == null || piTime.TheObject == null) 
            {           
                return DateTime.MinValue; 
            }

            double seconds = piTime.UTCSeconds;
            // Zero or negative seconds map to DateTime.MinValue, not to the 1970 epoch.
            if (seconds <= 0)
            {
                return DateTime.MinValue;
            }
            return PITimeOffset.AddTicks((long)(TimeSpan.TicksPerSecond * seconds));
        }

        internal static DateTime LocalTimeToUtcTime(DateTime localTime, AFTimeZone timeZone = null, bool clamp = true)
        {
            // Clamping compares raw ticks before any zone conversion. A local time just inside a
            // bound can still convert to a UTC time outside it, which ValidateAFTime detects by
            // passing clamp as false.
            if (clamp)
            {
                // Clamp for easier handling
                if (localTime.Ticks <= _utcMinTime.Ticks)
                {
                    return _utcMinTime;
                }
                if (localTime.Ticks >= _utcMaxTime.Ticks)
                {
                    return _utcMaxTime;
                }
            }

            // DevDefect 62161, 62160
            // Pass in null to ToUniversalTime to avoid infinite loop
            return timeZone != null ? timeZone.ToUniversalTime(localTime) : AFTimeZone.CurrentAFTimeZone.ToUniversalTime(localTime);
        }

        internal static DateTime UtcTimeToLocalTime(DateTime utcTime, AFTimeZone timeZone = null, bool clamp = true)
        {
            if (clamp)
            {
                // Clamp for easier handling
                if (utcTime.Ticks <= _utcMinTime.Ticks)
                {
                    // The bounds keep their UTC digits but are relabeled Local, with no
                    // conversion. MinValue.LocalTime is therefore 1970-01-01 00:00 in every zone.
                    return new DateTime(_utcMinTime.Ticks, DateTimeKind.Local);
                }
                if (utcTime.Ticks >= _utcMaxTime.Ticks)
                {
                    return new DateTime(_utcMaxTime.Ticks, DateTimeKind.Local);
                }
            }

            return timeZone != null ? timeZone.ToLocalTime(utcTime) : AFTimeZone.CurrentAFTimeZone.ToLocalTime(utcTime);
        }

        #endregion
    }
}
