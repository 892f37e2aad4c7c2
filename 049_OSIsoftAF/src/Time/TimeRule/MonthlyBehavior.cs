using System;
using System.Globalization;
using System.Text;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// An AFTimeRule that specifies a recurring time of day on select days of a month.
    /// Examples include "run at noon on the first day of June", or "run on the third
    /// Wednesday of each Month".
    /// </summary>
    public class MonthlyBehavior : PeriodicBehavior
    {
        private readonly TimeSpan _offset;
        private readonly string _day;
        private readonly string _month;
        private readonly PeriodicRepeatDay _every;
        private readonly ITimeZoneProvider _timeZoneProvider;

        /// <summary>
        /// Constructs an instance of the MonthlyBehavior class.
        /// </summary>
        /// <param name="offset">The time of day to calculate.</param>
        /// <param name="day">The day or day of the week to run the calculation.</param>
        /// <param name="month">The month or string of select months on which to evaluate.</param>
        /// <param name="every">When the time should recur.  Can be on a weekday of the first, second, 
        /// third, fourth or last week or on a particular calendar day.</param>
        public MonthlyBehavior(TimeSpan offset, string day, string month, PeriodicRepeatDay every) :
            this(offset, day, month, every, AFTimeZoneProvider.Instance)
        { }

        /// <summary>
        /// Constructs an instance of the MonthlyBehavior class with a custom time zone provider.
        /// </summary>
        /// <param name="offset">The time of day to calculate.</param>
        /// <param name="day">The day or day of the week to run the calculation.</param>
        /// <param name="month">The month or string of select months on which to evaluate.</param>
        /// <param name="every">When the time should recur.  Can be on a weekday of the first, second, 
        /// third, fourth or last week or on a particular calendar day.</param>
        /// <param name="timeZoneProvider">The provider of the time zone information.</param>
        public MonthlyBehavior(TimeSpan offset, string day, string month, PeriodicRepeatDay every, ITimeZoneProvider timeZoneProvider)
        {
            _offset = offset;
            _day = day;
            _month = month;
            _every = every;
            _timeZoneProvider = timeZoneProvider;
        }

        /// <summary>
        /// Gets the time of day on which to evaluate.
        /// </summary>
        public TimeSpan Offset { get { return _offset; } }

        /// <summary>
        /// Gets the day or day of the week on which to evaluate.
        /// </summary>
        public string Day { get { return _day; } }

        /// <summary>
        /// Gets the month on which to evaluate.
        /// </summary>
        public string Month { get { return _month; } }

        /// <summary>
        /// Gets when the calculation should recur.  Can be on a particular weekday of the first, second, 
        /// third, fourth or last week of a month or on a particular calendar day.
        /// </summary>
        public PeriodicRepeatDay Every { get { return _every; } }

        /// <summary>
        /// Fixed at 30 days, whatever months or days are selected.
        /// </summary>
        public override TimeSpan CharacteristicPeriod { get { return TimeSpan.FromDays(30.0); } }

        /// <summary>
        /// Uses the same one-second rule as DailyBehavior: a time within a second of Offset counts
        /// as passed, so the result is later than time.
        /// </summary>
        public override AFTime ComputeNextTime(AFTime time)
        {
            TimeZoneInfo tzInfo = _timeZoneProvider.Current;
            DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(time.UtcTime, tzInfo);
            TimeSpan localTOD = new TimeSpan(localTime.Hour, localTime.Minute, localTime.Second);

            localTime = new DateTime(localTime.Year, localTime.Month, localTime.Day, 0, 0, 0, DateTimeKind.Unspecified);

            // If the time of day has passed, go to the next day.
            if (localTOD.TotalSeconds + 1.0 >= Offset.TotalSeconds)
            {
                localTime = localTime.AddDays(1.0);
            }

            // Add the offset to get the time for today.
            localTime += Offset;

            // dow stays 0, compared with DayOfWeek as Sunday, when no name in _day matches.
            int day = 1;
            int dow = 0;

            // First to Fourth and Last read _day as a weekday name; any other Every, On included,
            // reads it as a calendar day number.
            if ((Every >= PeriodicRepeatDay.First && Every <= PeriodicRepeatDay.Fourth) || Every == PeriodicRepeatDay.Last) // Every is a week day of Month
            {
                for (int i = 0; i < 7; i++) // Get the DOW number for Day
                {
                    // An ordinal, case-sensitive substring test; the first matching index wins and
                    // is compared with (int)DayOfWeek.
                    if (_day.IndexOf(Periodic.WeekDayNames[i], StringComparison.Ordinal) < 0)
                        continue;

                    dow = i;
                    break;
                }
            }
            else if (Int32.TryParse(_day, NumberStyles.Integer, CultureInfo.InvariantCulture, out day))
            {
                day = Math.Max(1, day);
            }
            else
            {
                // TryParse leaves day at 0 on failure, so it is reset here; numeric values below 1
                // are raised to 1 above.
                day = 1;
            }

            bool done = false;
            while (!done)
            {
                // Get to the next allowed month
                int localMonth = localTime.Month;
                // Moves month by month to the first month whose name occurs in _month, landing on
                // the 1st at the Offset time of day.
                for (int i = 0; i < 12; i++)
                {
                    // The index checks the month i steps ahead, reading MonthNames with 0 as
                    // January.
                    if (_month.IndexOf(Periodic.MonthNames[((localMonth - 1) + i) % 12], StringComparison.Ordinal) >= 0)
                        break;

                    localTime = localTime.AddMonths(1);
                    // AddMonths clamps the day (Jan 31 becomes Feb 28 or 29), then this step
                    // returns to the 1st.
                    localTime = localTime.AddDays(-(localTime.Day - 1));
                }

                localMonth = localTime.Month;

                if (Every >= PeriodicRepeatDay.First && Every <= PeriodicRepeatDay.Fourth)
                {
                    // dowOccurrence follows the day of month. (d - 1) / 7 is its week, with days
                    // 1-7 as 0, and (int)Every - 1 is the target week, so First to Fourth are read
                    // as 1 to 4.
                    int dowOccurrence = localTime.Day;
                    int numDaysAway = 0;

                    // Get the day to the beginning of the dayOfWeek for this month.
                    while (((dowOccurrence - 1) / 7) < ((int)Every - 1))
                    {
                        dowOccurrence++;
                        numDaysAway++;
                    }

                    // e.g. Third, starting from the 1st, skips 14 days to the 15th.
                    localTime = localTime.AddDays(numDaysAway);

                    // Increment a day at a time until the first day of the week in the month is found.
                    while (((dowOccurrence - 1) / 7) == ((int)Every - 1) && dow != (int)localTime.DayOfWeek && dowOccurrence < DateTime.DaysInMonth(localTime.Year, localTime.Month))
                    {
                        localTime = localTime.AddDays(1);
                        dowOccurrence++;
                    }

                    if (((dowOccurrence - 1) / 7) == ((int)Every - 1) && dow == (int)localTime.DayOfWeek)
                    {
                        done = true;
                    }
                    else
                    {
                        // Retries from the next month's 1st when the weekday is not found in the
                        // week, such as when starting after it; the month filter then checks that
                        // month again.
                        localTime = localTime.AddMonths(1);
                        localTime = localTime.AddDays(-(localTime.Day - 1));
                    }
                }
                else if (Every == PeriodicRepeatDay.Last)
                {
                    int numDaysAway = 0;

                    // move forward to the last week of the month
                    while (localTime.AddDays(7 + numDaysAway).Month == localMonth)
                        numDaysAway++;

                    localTime = localTime.AddDays(numDaysAway);

                    // Increment a day at a time until the last of the week in the month is found.
                    while (localTime.Month == localMonth && dow != (int)localTime.DayOfWeek)
                    {
                        localTime = localTime.AddDays(1);
                    }

                    if (localTime.Month == localMonth && dow == (int)localTime.DayOfWeek)
                    {
                        done = true;
                    }
                }
                else if (localTime.Day == day)  // Every is a calendar day
                {
                    done = true;
                }
                else if (localTime.Day < day && day <= 28)
                {
                    localTime = new DateTime(localTime.Year, localTime.Month, day, 0, 0, 0, DateTimeKind.Unspecified);
                    localTime += Offset;
                    done = true;
                }
                else if (localTime.Day < day)
                {
                    // For 29 to 31, steps up from the 28th until the day or the month's end; 31
                    // gives the 30th in April and the 28th or 29th in February.
                    localTime = new DateTime(localTime.Year, localTime.Month, 28, 0, 0, 0, DateTimeKind.Unspecified);
                    localTime += Offset;
                    while (localTime.Day < day && localTime.AddDays(1).Month == localMonth)
                    {
                        localTime = localTime.AddDays(1);
                    }
                    done = true;
                }
                else
                {
                    // Move to the next month, continue the loop.
                    localTime = localTime.AddMonths(1);
                    localTime = localTime.AddDays(-(localTime.Day - 1));
                }
            }
            // Skipped and repeated local times are handled as in DailyBehavior.
            if (tzInfo.IsInvalidTime(localTime) || tzInfo.IsAmbiguousTime(localTime))
            {
                if (tzInfo.IsInvalidTime(localTime.Date))
                    return new AFTime(TimeZoneInfo.ConvertTimeToUtc(localTime.Date + TimeSpan.FromHours(1.0), tzInfo)) + localTime.TimeOfDay;
                return new AFTime(TimeZoneInfo.ConvertTimeToUtc(localTime.Date, tzInfo)) + localTime.TimeOfDay;
            }
            return new AFTime(TimeZoneInfo.ConvertTimeToUtc(localTime, tzInfo));
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();

            result.AppendFormat(CultureInfo.CurrentCulture, "{0}: {1}", OSIsoft.AF.Time.TimeRule.Properties.Resources.LABEL_Month_s, Month);

            if (Every != PeriodicRepeatDay.On)
            {
                result.AppendFormat(CultureInfo.CurrentCulture, ", {0} {1} {2}", OSIsoft.AF.Time.TimeRule.Properties.Resources.LABEL_Every, Every, Day);
            }
            else
            {
                result.AppendFormat(CultureInfo.CurrentCulture, ", {0}: {1}", OSIsoft.AF.Time.TimeRule.Properties.Resources.LABEL_Day_s, Day);
            }
            if (Offset > TimeSpan.Zero)
            {
                result.AppendFormat(CultureInfo.CurrentCulture, ", {0}: {1}", OSIsoft.AF.Time.TimeRule.Properties.Resources.LABEL_Offset, Offset.ToLocalizedString());
            }
            
            return result.ToString();
        }
    }
}
