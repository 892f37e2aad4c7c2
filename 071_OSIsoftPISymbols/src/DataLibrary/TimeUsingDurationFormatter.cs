/*
 * Formatter that picks its display pattern from Duration, in seconds: long spans show dates only,
 * shorter ones add times, and the shortest add seconds and fractions. Format stays empty, so the
 * base Convert falls through to ConvertToDefault, which asks GetDateTimeFormat for a pattern
 * chosen against fixed thresholds.
 */
using System;
using System.Globalization;
using OSIsoft.Context.Cog;

namespace OSIsoft.PISymbols.DataLibrary
{
    public class TimeUsingDurationFormatter : DateTimeBaseFormatter
    {
        #region Public
        
        public TimeUsingDurationFormatter()
        {
            this.Format = string.Empty;
        }
        
        /// <summary>
        /// Copies only Duration; Format stays empty so ConvertToDefault remains in use.
        /// </summary>
        public TimeUsingDurationFormatter(TimeUsingDurationFormatter copy)
        {
            this.Format = string.Empty;
            if(copy != null)
            {
                this.Duration = copy.Duration;
            }
        }

        public override DateTimeBaseFormatter DeepClone()
        {
            return new TimeUsingDurationFormatter(this);
        }
        #endregion Public

        #region Private

        private static readonly double[] durationTransitions = GetDurationTransitions();
        
        internal static double[] DurationTransitions
        {
            get { return durationTransitions; }
        }

        /// <summary>
        /// Strips a leading or trailing year: "yyyy-MM-dd" becomes "MM-dd" and "M/d/yyyy" becomes
        /// "M/d"; a year in the middle is left unchanged.
        /// </summary>
        internal static string MonthDayNumericDatePattern(string shortDatePattern)
        {
            char[] monthDay = new char[] { 'M', 'm', 'D', 'd' };
            if (shortDatePattern.StartsWith("yy", StringComparison.OrdinalIgnoreCase))
            {
                int monthDayStart = shortDatePattern.IndexOfAny(monthDay);
                if (monthDayStart > 0)
                    return shortDatePattern.Substring(monthDayStart);
            }
            else if (shortDatePattern.EndsWith("yy", StringComparison.OrdinalIgnoreCase))
            {
                int monthDayStart = shortDatePattern.LastIndexOfAny(monthDay);
                if (monthDayStart > 0)
                    return shortDatePattern.Substring(0, monthDayStart + 1);
            }
            return shortDatePattern;
        }

        /// <summary>
        /// Inserts the culture decimal separator and "fff" after the last 's' unless "ff" is
        /// present; e.g. "h:mm:ss tt" becomes "h:mm:ss.fff tt" with '.'.
        /// </summary>
        internal static string SubsecondsTimePattern(string longTimePattern)
        {
            if (!longTimePattern.Contains("ff"))
            {
                int lastSecond = longTimePattern.LastIndexOf("s", StringComparison.Ordinal);
                if (lastSecond >= 0)
                {
                    return longTimePattern.Insert(lastSecond + 1, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "fff");
                }
            }
            return longTimePattern;
        }

        /// <summary>
        /// Checks thresholds from largest down: above 800 days gives short date, above 30 days adds
        /// short time, 1 to 30 days drops the year, 4 hours to 1 day gives short time, 100 seconds
        /// to 4 hours long time, below 100 adds milliseconds. E.g. 7200 is under 14400 but at least
        /// 100, so long time is used; zero gives short date with long time.
        /// </summary>
        virtual protected string GetDateTimeFormat()
        {
            var dateFormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;
            // unknown_duration
            if (Duration == 0 || DurationTransitions.Length == 0)
                return dateFormatInfo.ShortDatePattern + " " + dateFormatInfo.LongTimePattern;
            if (DurationTransitions.Length < 2 || Duration > DurationTransitions[0])
                return dateFormatInfo.ShortDatePattern;
            if (DurationTransitions.Length < 3 || Duration > DurationTransitions[1])
                return dateFormatInfo.ShortDatePattern + " " + dateFormatInfo.ShortTimePattern;
            // Uses MonthDayNumericDatePattern to strip years if they are in the short datetime pattern
            if (DurationTransitions.Length < 4 || Duration >= DurationTransitions[2])
                return MonthDayNumericDatePattern(dateFormatInfo.ShortDatePattern) + " " + dateFormatInfo.ShortTimePattern;
            if (DurationTransitions.Length < 5 || Duration >= DurationTransitions[3])
                return dateFormatInfo.ShortTimePattern;
            if (Duration >= DurationTransitions[4])
                return dateFormatInfo.LongTimePattern;
            
            // Need to accumulate the fractional components based on the current duration
            return SubsecondsTimePattern(dateFormatInfo.LongTimePattern);
        }

        protected override string ConvertToDefault(DateTime dt)
        {
            return dt.ToString(GetDateTimeFormat(), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Thresholds in seconds, ordered largest first as GetDateTimeFormat expects.
        /// </summary>
        private static double[] GetDurationTransitions()
        {
            double[] array = new double[5];
            array[0] = TimeSpan.FromDays(800).TotalSeconds;
            array[1] = TimeSpan.FromDays(30).TotalSeconds; // D.duration > 30 days
            array[2] = TimeSpan.FromDays(1).TotalSeconds; // D.duration >= 1 day
            array[3] = TimeSpan.FromHours(4).TotalSeconds; // D.duration >= 4 h
            array[4] = 100;
            return array;
        }

        #endregion Private
    }
}
