using System;
using System.Globalization;
using System.Linq;
using OSIsoft.Context.Cog;
using OSIsoft.PISymbols.Symbols.Properties;

namespace OSIsoft.PISymbols.Symbols
{
    public class UtcSecondScaleInterval
    {
        public UtcSecondScaleInterval()
        {
            // A UnitCount of -1 marks the default instance as not valid; see IsValid.
            Init(TimeUnit.Second, -1);
        }

        /// <summary>
        /// Constructs a TimeScaleInterval from a TimeSpan formatted string. 
        /// </summary>
        /// <param name="utcSecondTimeSpan">A UTC second TimeSpan string.</param>
        public UtcSecondScaleInterval(string utcSecondTimeSpan)
        {
            // The string is parsed with the current culture, so the accepted separators depend on
            // the locale.
            TimeSpan tspan = TimeSpan.Parse(utcSecondTimeSpan, CultureInfo.CurrentCulture);

            // Check for and use the first component that has a value
            // Designers generally do not intend to mix components like "days:minutes", which
            // would be harder to handle generally.

            if (tspan.Days >= 1)
                Init(TimeUnit.Day, tspan.TotalDays);
            else if (tspan.Hours >= 1)
                Init(TimeUnit.Hour, tspan.TotalHours);
            else if (tspan.Minutes >= 1)
                Init(TimeUnit.Minute, tspan.TotalMinutes);
            else
                Init(TimeUnit.Second, tspan.TotalSeconds);
        }

        void Init(TimeUnit timeunit, double unitcount)
        {
            TimeUnit = timeunit;
            UnitCount = unitcount;
            CalcSecsPerTimeUnit();
        }

        private TimeUnit _TimeUnit;
        /// <summary>
        /// Gets or sets the unit of time used as the interval for a time scale.
        /// </summary>
        public TimeUnit TimeUnit
        {
            get
            {
                return _TimeUnit;
            }
            set
            {
                _TimeUnit = value;
                CalcSecsPerTimeUnit();
            }
        }

        private double _UnitCount;
        /// <summary>
        /// Gets or sets the count within the time unit used as the interval for a time scale.
        /// </summary>
        public double UnitCount
        {
            get
            {
                return _UnitCount;
            }
            set
            {
                // The count is rounded to 5 decimals so that derived seconds compare exactly.
                _UnitCount = Math.Round(value, 5);
                CalcSecsPerTimeUnit();
            }
        }

        public double SecsPerTimeUnit
        {
            get;
            private set;
        }

        public double SecsPerScaleInterval
        {
            get;
            private set;
        }

        public bool IsValid
        {
            get
            {
                return UnitCount != -1;
            }
        }

        private void CalcSecsPerTimeUnit()
        {
            this.SecsPerTimeUnit = TimeUtilities.SecondsPerTimeUnit(TimeUnit);
            // For example, Hour with a UnitCount of 2 gives 7200.
            this.SecsPerScaleInterval = Math.Round(SecsPerTimeUnit * UnitCount, 5);
        }

        /// <summary>
        /// Calculate the time span of the scale and return a formatted string.
        /// </summary>
        /// <returns></returns>
        internal static string CalcDuration(UTCSecondScaleCalc calc)
        {
            double ActualDataDuration = calc.ActualDataMaximum - calc.ActualDataMinimum;

            // Compensated for rounding by the context library.
            ActualDataDuration = calc.RoundDuration(ActualDataDuration);

            double value = ActualDataDuration;
            // Units are tried from days downward, and the first whose rounded value is at least 1
            // is used. For example, 5400 s is 0.06 days, so it shows as 1.5 hours.
            value = Math.Round(ActualDataDuration / (24.0 * 60.0 * 60.0), 2);
            if (value >= 1.0)
            {
                // The singular form is used only when the rounded value is exactly 1.
                string unitstring = value == 1.0 ? Resources.DAY_DURATION_FMT : Resources.DAYS_DURATION_FMT;
                return string.Format(System.Globalization.CultureInfo.CurrentUICulture, unitstring, value);
            }

            value = Math.Round(ActualDataDuration / (60.0 * 60.0), 2);
            if (value >= 1.0)
            {
                string unitstring = value == 1.0 ? Resources.HOUR_DURATION_FMT : Resources.HOURS_DURATION_FMT;
                return string.Format(System.Globalization.CultureInfo.CurrentUICulture, unitstring, value);
            }

            value = Math.Round(ActualDataDuration / 60.0, 2);
            if (value >= 1.0)
            {
                string unitstring = value == 1.0 ? Resources.MIN_DURATION_FMT : Resources.MINS_DURATION_FMT;
                return string.Format(System.Globalization.CultureInfo.CurrentUICulture, unitstring, value);
            }

            // No rounding needed since we rounded to the nearest device independent unit.
            value = ActualDataDuration;
            {
                string unitstring = value == 1.0 ? Resources.SEC_DURATION_FMT : Resources.SECS_DURATION_FMT;
                return string.Format(System.Globalization.CultureInfo.CurrentUICulture, unitstring, value);
            }
        }
        /// <summary>
        /// Truncate the subseconds of the specified time with the specified
        /// precision.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="precision"></param>
        /// <returns></returns>
        public static double GetTimeWithPrecision(double time, TimeUnit precision)
        {
            double retval = time;
            switch (precision)
            {
                case TimeUnit.Second:
                    retval = Math.Floor(time);
                    break;
                case TimeUnit.Minute:
                    // Flooring works on UTC seconds, not local time. For example, 3725 s at Minute
                    // precision gives 3720.
                    retval = Math.Floor(time / 60.0) * 60.0;
                    break;
                case TimeUnit.Hour:
                    retval = Math.Floor(time / 3600.0) * 3600.0;
                    break;
                case TimeUnit.Day:
                    retval = Math.Floor(time / 86400.0) * 86400.0;
                    break;
                // Units other than second, minute, hour and day leave the time unchanged.
                default:
                    break;
            }
            return retval;
        }

        /// <summary>
        /// Rounding time to a given precision is not enough because the timestamps include subseconds.
        /// This method chops off subseconds according to the number of subsecond digits in utcPrecision.
        /// 
        /// Note: utcPrecision is assumed to be &lt;= 1.0 because this method is only used to truncate subseconds.
        /// </summary>
        /// <param name="time">Time with subseconds.</param>
        /// <param name="utcPrecision">Precision in UTC seconds.</param>
        /// <returns>Updated time without subseconds.</returns>
        public static double TruncateSubseconds(double time, double utcPrecision)
        {
            double subseconds = 0.0;
            double wholeseconds = 0.0;

            // Truncate subseconds to UTC second precision.
            wholeseconds = Math.Floor(time);
            subseconds = time - wholeseconds;
            // For example, 10.456 with a precision of 0.01 gives 10.45. A precision of 0 would
            // divide by zero. The quotient is rounded to 3 decimals first: a UTC time such as
            // 1700000000.123 holds its fraction only to about 1e-7 s, just below .123.
            subseconds = (int)Math.Floor(Math.Round(subseconds / utcPrecision, 3)) * utcPrecision;
            return wholeseconds + subseconds;
        }
        /// <summary>
        /// Formats the UTC seconds as a duration.
        /// </summary>
        /// <param name="utcSeconds"></param>
        /// <returns></returns>
        public static string DurationFormat(double utcSeconds)
        {
            // Explicitly duration uses timespans, which do not
            // completely handle all locales.
            TimeSpan ts = TimeSpan.FromSeconds(utcSeconds);
            // The TimeSpan default format is culture-invariant, in the form d.hh:mm:ss.
            return ts.ToString();
        }
    }

}
