using System;
using System.Globalization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// Indicates the different time unit types.
    /// </summary>
    public enum TimeUnit
    {
        Year,           //!< Indicates the year time unit.
        Month,          //!< Indicates the month time unit.
        Week,           //!< Indicates the week time unit.
        Day,            //!< Indicates the day time unit.
        Hour,           //!< Indicates the hour time unit.
        Minute,         //!< Indicates the minute time unit.
        Second,         //!< Indicates the second time unit.
        Millisecond,    //!< Indicates the millisecond time unit.
        NoTimeUnit      //!< Indicates that there is no time unit.
    };

    public static class TimeUtilities
    {
        #region Constants and Variables

        /// <summary>
        /// Durations in seconds up to which times are formatted with sub-seconds.
        /// </summary>
        public const double MaximumSubsecondRange = 5.0;

        /// <summary>
        /// This is the number of seconds from 1-Jan-0001 (DateTime tick origin) to 1-Jan-1970, i.e.
        /// 719162 days * 86400.
        /// </summary>
        public const double DateTimeSecondsFor1970 = 62135596800;
        /// <summary>
        /// Decimal places kept for sub-seconds, i.e. microseconds, which are coarser than the 100
        /// ns tick.
        /// </summary>
        public const int DateTimeSecondPrecision = 6;
        public const int MaximumTimeDecimalPrecision = 5;

        /// <summary>
        /// The minimum amount of resolution in seconds for times and durations.
        /// This value is 1/100,000 of a second
        /// </summary>
        public const double MinimumUtcPrecisionInSeconds = .00001;

        //
        // Min and Max Times        
        static double _MaxUtcSeconds = ToUtcSeconds(DateTime.MaxValue);
        public static double MaxUtcSeconds
        {
            get { return TimeUtilities._MaxUtcSeconds; }
        }

        static double _MinUtcSeconds = ToUtcSeconds(DateTime.MinValue);
        public static double MinUtcSeconds
        {
            get { return TimeUtilities._MinUtcSeconds; }
        }

        /// <summary>
        /// The order must match the TimeUnit enum because SecondsPerTimeUnit indexes this array by
        /// enum value.
        /// </summary>
        private static double[] secondsPerTimeUnit =
{
			SecondsPerYear,
			SecondsPerMonth,
			SecondsPerWeek,
			SecondsPerDay,
			SecondsPerHour,
			SecondsPerMinute,
			SecondsPerSecond,
			SecondsPerMillisecond
		};

        public const double SecondsInPIServerResolution = 0.00001;

        /// <summary>
        /// Seconds in a millisecond.
        /// </summary>
        public const double SecondsPerMillisecond = 0.001;

        /// <summary>
        /// Seconds in a second.
        /// </summary>
        public const double SecondsPerSecond = 1.0;

        /// <summary>
        /// Seconds in a minute.
        /// </summary>
        public const double SecondsPerMinute = 60.0;

        /// <summary>
        /// Seconds in an hour.
        /// </summary>
        public const double SecondsPerHour = 60.0 * 60;

        /// <summary>
        /// Seconds in a day.
        /// </summary>
        public const double SecondsPerDay = 60.0 * 60 * 24;

        /// <summary>
        /// Seconds in a week.
        /// </summary>
        public const double SecondsPerWeek = 60.0 * 60 * 24 * 7;

        /// <summary>
        /// Seconds in a month.
        /// </summary>
        public const double SecondsPerMonth = 60.0 * 60 * 24 * 30;

        /// <summary>
        /// Seconds in a year.
        /// </summary>
        public const double SecondsPerYear = 60.0 * 60 * 24 * 365;

        #endregion

        #region Helper Methods

        /// <summary>
        /// Converts a UTC time (seconds after 1-Jan-1970) to a DateTime value.
        /// </summary>
        /// <param name="utcTime">Required. The time to convert.</param>
        /// <returns></returns>
        public static DateTime FromUtcSeconds(double utcTime)
        {
            //
            // Check for the minimum or maximum time conditions
            //
            if (utcTime <= MinUtcSeconds)
            {
                // Out-of-range inputs clamp to DateTime limits instead of overflowing the tick
                // arithmetic.
                return new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc);
            }

            if (utcTime >= MaxUtcSeconds)
            {
                return new DateTime(DateTime.MaxValue.Ticks, DateTimeKind.Utc);
            }

            // Get seconds portion after decimal precision has been trimmed.
            long secondsTruncated = (long)Math.Floor(utcTime);
            // Now gets the subseconds. We round so can be exact to 6 digits (as we lose the final digits
            // when we divide out the subseconds portion).
            double subsecondsTruncated = Math.Round(utcTime - secondsTruncated, DateTimeSecondPrecision);

            // Convert seconds and subseconds into equivalent seconds and ticks
            secondsTruncated += (long)DateTimeSecondsFor1970;
            // 10,000,000 ticks per second. For example, 1.5 s after 1970 gives (62135596801 * 1e7)
            // + 5,000,000 ticks.
            secondsTruncated *= 10 * 1000 * 1000;

            // Set the subtick portion and round, so doesn't lose precision after conversion to a long
            subsecondsTruncated *= (10 * 1000 * 1000);
            subsecondsTruncated = Math.Round(subsecondsTruncated, 0);

            // Add the ticks together.
            long utcTicksToTime = secondsTruncated + (long)subsecondsTruncated;

            //
            // Check for bounds on the ticks
            //
            if (utcTicksToTime < DateTime.MinValue.Ticks)
            {
                return new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc);
            }
            if (utcTicksToTime > DateTime.MaxValue.Ticks)
            {
                return new DateTime(DateTime.MaxValue.Ticks, DateTimeKind.Utc);
            }

            // Now returns the final converted time.
            return new DateTime(utcTicksToTime, DateTimeKind.Utc);
        }

        /// <summary>
        /// Converts a DateTime value to UTC time (seconds after 1-Jan-1970).
        /// </summary>
        /// <param name="time">Required. The date and time.</param>
        /// <returns>Returns the time in UTC seconds</returns>
        public static double ToUtcSeconds(this DateTime time)
        {
            // Local or Unspecified kinds are converted to UTC first, so the result is always
            // seconds since 1970 in UTC.
            DateTime converted = TimeZoneInfo.ConvertTime(time, TimeZoneInfo.Utc);

            double cTicks;
            // Split the ticks into subticks.
            long subTicks = converted.Ticks % 10000000;

            // get seconds after 1970
            cTicks = (double)( converted.Ticks / 10000000 );
            cTicks -= DateTimeSecondsFor1970;

            // Add subticks.
            if (subTicks > 0)
            {
                double roundedSubSeconds = (double)subTicks / 10000000;
                roundedSubSeconds = Math.Round(roundedSubSeconds, TimeUtilities.DateTimeSecondPrecision);
                cTicks += roundedSubSeconds;
            }

            // Return result.
            return cTicks;
        }

        public static double SecondsPerTimeUnit(TimeUnit unit)
        {
            // NoTimeUnit and any cast value beyond it throw. Negative cast values are not caught
            // here and would fail on the array index.
            if ((int)unit < (int)TimeUnit.NoTimeUnit)
                return secondsPerTimeUnit[(int)unit];

            throw new ArgumentException("TimeUnit");
        }

        /// <summary>
        /// Attempts to parse a string representation of a date and time.
        /// </summary>
        /// <param name="dateTimeToParse">Required. The string representation to parse</param>
        /// <param name="resultDateTime">Required. When the method returns, contains a DateTime equivalent to the parsed string.</param>
        /// <returns>Returns true if the date and time was successfully parsed. Returns false if no date time value was passed in.</returns>
        public static bool TryParse(string dateTimeToParse, out DateTime resultDateTime)
        {
            bool valueParsed = false;

            resultDateTime = DateTime.MinValue;

            if (!string.IsNullOrEmpty(dateTimeToParse))
            {
                DateTime converted = DateTime.MinValue;
                // The formats accept ISO-like "T" strings with 0 to 7 fractional digits and an
                // optional zone, plus the invariant universal and sortable patterns. The result is
                // adjusted to UTC.
                string[] dateTimeFormats = { "yyyy'-'M'-'d'T'H':'m':'s'.'FK", "yyyy'-'M'-'d'T'H':'m':'s'.'fK", "yyyy'-'M'-'d'T'H':'m':'s'.'fffffffK", "yyyy'-'M'-'d'T'H':'m':'s'.'ffffffK", "yyyy'-'M'-'d'T'H':'m':'s'.'fffffK", "yyyy'-'M'-'d'T'H':'m':'s'.'ffffK", "yyyy'-'M'-'d'T'H':'m':'s'.'fffK", "yyyy'-'M'-'d'T'H':'m':'s'.'ffK", "yyyy'-'M'-'d'T'H':'m':'sK", DateTimeFormatInfo.InvariantInfo.UniversalSortableDateTimePattern, DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern };

                if (DateTime.TryParseExact(
                    dateTimeToParse,
                   dateTimeFormats,
                   DateTimeFormatInfo.InvariantInfo,
                   DateTimeStyles.AdjustToUniversal,
                    out converted))
                {
                    resultDateTime = DateTime.SpecifyKind(converted, DateTimeKind.Utc);
                    valueParsed = true;
                }
            }
            return valueParsed;
        }

        /// <summary>
        /// Attempts to parse a string representation of a date and time.
        /// </summary>
        /// <param name="dateTimeToParse">Required. The string representation to parse</param>
        /// <param name="resultDateTime">Required. When the method returns, contains a double equivalent to the parsed string.</param>
        /// <returns>Returns true if the date and time was successfully parsed. Returns false if no date time value was passed in.</returns>
        public static bool TryParse(string dateTimeToParse, out double resultDateTime)
        {
            bool valueParsed = false;
            resultDateTime = 0;
            DateTime dt;
            if (TimeUtilities.TryParse(dateTimeToParse, out dt) == true)
            {
                resultDateTime = ToUtcSeconds(dt);
                valueParsed = true;
            }
            return valueParsed;
        }

        /// <summary>
        /// Round up to the PI server resolution of 1/65536 of a second
        /// </summary>
        public static double RoundToPIServerPrecision(double time)
        {            // Scale to the server precision
            // The value is scaled to 1/65536 s units and rounded up, e.g. 0.00001 becomes 1/65536
            // (about 0.0000153). It never rounds down.
            var scaledtime = time * 0x10000;
            var scaledbackup = Math.Ceiling(scaledtime);
            // Now scale back
            var pistime = scaledbackup / 0x10000;
            return pistime;
        }

        /// <summary>
        /// Gets the Pi server minimum resolution as a number
        /// </summary>
        public static double PIServerMinimumTimeResolution()
        {
            return 1.0 / 0x10000;
        }


        public static DateTime RoundToDateTimePrecision(DateTime date)
        {
            long ticks = date.Ticks;

            // Rounds ticks to the nearest microsecond (10 ticks), with halves going up. For
            // example, 15 ticks becomes 20.
            long prec = ticks % 10;
            long newticks = (ticks / 10) * 10;

            if (prec >= 5 && newticks <= DateTime.MaxValue.Ticks - 10)
            {
                newticks += 10;
            }
            return new DateTime(newticks, date.Kind);
        }

        /// <summary>
        /// Return the time separator of the specified culture(e.g. it's ":" for English)
        /// </summary>
        /// <param name="culture"></param>
        /// <returns></returns>
        public static String GetTimeSeparator(CultureInfo culture)
        {
            if (object.ReferenceEquals(null, culture))
            {
                throw new ArgumentNullException("culture");
            }
            var info = culture.DateTimeFormat;
            return info.TimeSeparator;
        }


        /// <summary>
        /// Format the time value into a nice string based on the format.
        /// </summary>        
        public static String FormatTimeValue(String format, double duration, DateTime dt)
        {
            var formattedpoint = "";

            if (format == null)
            {
                // A null format falls back to the current culture's short date plus long time.
                format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            }

            double intfrac = duration - Math.Floor(duration);        // Get the fraction part
            intfrac = Math.Round(intfrac, TimeUtilities.DateTimeSecondPrecision);
            var ci = CultureInfo.CurrentCulture;
            // Sub-seconds are shown for short durations, or when the duration has a fraction at
            // 6-place precision. Even then they are added only if dt itself has a sub-second part
            // and the format lacks "s" followed by the decimal separator.
            if (duration <= TimeUtilities.MaximumSubsecondRange || intfrac != 0)
            {
                var iff = ((dt.Ticks % 10000000) != 0);
                if (iff)
                {
                    var ndfs = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    var tp = String.Format(CultureInfo.InvariantCulture, "s{0}", ndfs);

                    if (format.Contains(tp) == false)
                    {
                        format = ContextBase.GenerateSubSecondsFormat(format, "FFFFF");

                    }
                }
            }

            formattedpoint = dt.ToString(format, ci);
            return formattedpoint;
        }

        #endregion
    }
}
