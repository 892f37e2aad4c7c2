using System;
using System.Globalization;
using System.Text;
using OSIsoft.AF.Time.TimeRule.Properties;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// An AFTimeRule that calculates the time each day (or for select days of the week)
    /// that the time occurred.  Examples include "run every day at 6pm" or
    /// "run Monday through Friday at noon".
    /// </summary>
    public class DailyBehavior : PeriodicBehavior
    {
        private static readonly DaysOfWeek EveryDay =
            DaysOfWeek.Sun | DaysOfWeek.Mon | DaysOfWeek.Tue |
            DaysOfWeek.Wed | DaysOfWeek.Thu | DaysOfWeek.Fri |
            DaysOfWeek.Sat;

        /// <summary>
        /// Ordered Sunday first so that the index (int)DayOfWeek selects that day's flag.
        /// </summary>
        private static readonly DaysOfWeek[] AllDays = new[] {
            DaysOfWeek.Sun, DaysOfWeek.Mon, DaysOfWeek.Tue,
            DaysOfWeek.Wed, DaysOfWeek.Thu, DaysOfWeek.Fri,
            DaysOfWeek.Sat
            };

        private readonly DaysOfWeek _days;
        private readonly TimeSpan _offset;
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly TimeSpan _characteristic;

        /// <summary>
        /// Constructs an instance of the DailyBehavior class.
        /// </summary>
        /// <param name="days">The days to run the recalculation.</param>
        /// <param name="offset">The time of day to run the recalculation.</param>
        public DailyBehavior(DaysOfWeek days, TimeSpan offset) :
            this(days, offset, AFTimeZoneProvider.Instance)
        {
        }

        /// <summary>
        /// Constructs an instance of the DailyBehavior class with a non default time zone provider.
        /// </summary>
        /// <param name="days">The days to run the recalculation.</param>
        /// <param name="offset">The time of day to run the recalculation.</param>
        /// <param name="timeZoneProvider">The time zone provider used to determine the current time zone based on the evaluation time.</param>
        public DailyBehavior(DaysOfWeek days, TimeSpan offset, ITimeZoneProvider timeZoneProvider)
        {
            _days = days;
            _offset = offset;
            _timeZoneProvider = timeZoneProvider;
            _characteristic = GetCharacteristic();
        }

        /// <summary>
        /// Gets the days on which the calculation should be evaluated.
        /// </summary>
        public DaysOfWeek Days { get { return _days; } }

        /// <summary>
        /// Gets the time in the day to evaluate the calculation.
        /// </summary>
        public TimeSpan Offset { get { return _offset; } }

        public override TimeSpan CharacteristicPeriod { get { return _characteristic; } }

        public override AFTime ComputeNextTime(AFTime time)
        {
            TimeZoneInfo tzInfo = _timeZoneProvider.Current;
            DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(time.UtcTime, tzInfo);
            TimeSpan localTOD = new TimeSpan(localTime.Hour, localTime.Minute, localTime.Second);

            localTime = new DateTime(localTime.Year, localTime.Month, localTime.Day, 0, 0, 0, DateTimeKind.Unspecified);
            // The extra second makes a time up to one second before Offset count as passed, so the
            // result is always later than time; e.g. Offset 18:00 at 17:59:59 moves to tomorrow at
            // 18:00.
            if (localTOD.TotalSeconds + 1.0 >= Offset.TotalSeconds)
            {
                localTime = localTime.AddDays(1.0);
            }
            localTime += Offset;

            int day = (int)localTime.DayOfWeek;
            int numDays;
            // numDays ends as the distance, 0 to 6 days, from the candidate date to the first
            // selected weekday.
            for (numDays = 0; numDays < 7; numDays++)
            {
                DaysOfWeek any = AllDays[(day + numDays) % AllDays.Length];
                if ((Days & any) == any) break;
            }

            localTime = localTime.AddDays(numDays);
            // A skipped or repeated local time is rebuilt as local midnight in UTC plus the time
            // of day as elapsed time; e.g. with 02:00 jumping to 03:00, an 02:30 run lands on
            // 03:30, and a repeated 01:30 takes its first occurrence.
            if (tzInfo.IsInvalidTime(localTime) || tzInfo.IsAmbiguousTime(localTime))
            {
                // When midnight itself is skipped, counting starts from local 01:00 instead.
                if (tzInfo.IsInvalidTime(localTime.Date))
                    return new AFTime(TimeZoneInfo.ConvertTimeToUtc(localTime.Date + TimeSpan.FromHours(1.0), tzInfo)) + localTime.TimeOfDay;
                return new AFTime(TimeZoneInfo.ConvertTimeToUtc(localTime.Date, tzInfo)) + localTime.TimeOfDay;
            }
            return new AFTime(TimeZoneInfo.ConvertTimeToUtc(localTime, tzInfo));
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            if (Days == EveryDay)
            {
                result.Append(Resources.LABEL_RunEveryDayAt);
            }
            else
            {
                result.AppendFormat(CultureInfo.CurrentCulture, Resources.LABEL_RunOnAt, Days);
            }
            // Seconds are shown only when Offset has a nonzero seconds part: "T" is the long time
            // pattern, "t" the short one.
            string offset = new DateTime().Add(Offset).ToString(Offset.Seconds > 0 ? "T" : "t");
            result.AppendFormat(CultureInfo.CurrentCulture, " {0}", offset);

            return result.ToString();
        }

        /// <summary>
        /// Average spacing is 7 days over the number of selected weekdays, counted from the low
        /// seven flag bits; Mon, Wed and Fri give 2 days 8 hours. An empty Days gives infinity,
        /// TimeSpan.FromDays throws OverflowException, and construction fails.
        /// </summary>
        private TimeSpan GetCharacteristic()
        {
            double characteristicMultiplicityFactor = 0;
            for (int i = 0; i < 7; i++)
            {
                DaysOfWeek currentDay = (DaysOfWeek)(1 << i);
                if ((Days & currentDay) == currentDay)
                {
                    characteristicMultiplicityFactor++;
                }
            }
            return TimeSpan.FromDays(7.0 / characteristicMultiplicityFactor);
        }
    }
}
