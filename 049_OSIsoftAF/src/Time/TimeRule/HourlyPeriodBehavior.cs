using System;
using System.Text;
using OSIsoft.AF.Time.TimeRule.Properties;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// A IPeriodicBehavior implementation is used to recalculate an AFTimeRule at specific times.
    /// </summary>
    public class HourlyPeriodBehavior : PeriodicBehavior
    {
        private readonly TimeSpan _frequency;
        private readonly TimeSpan _offset;
        private readonly ITimeZoneProvider _timeZoneProvider;

        /// <summary>
        /// Constructs an instance of the HourlyPeriodBehavior class. 
        /// </summary>
        /// <param name="frequency">The frequency at which to recalculate.</param>
        /// <param name="offset">The extra time to add for each recalculation.</param>
        public HourlyPeriodBehavior(TimeSpan frequency, TimeSpan offset) :
            this(frequency, offset, AFTimeZoneProvider.Instance)
        { }

        /// <summary>
        /// Constructs an instance of the HourlyPeriodBehavior class with a custom time zone provider. 
        /// </summary>
        /// <param name="frequency">The frequency at which to recalculate.</param>
        /// <param name="offset">The extra time to add for each recalculation.</param>
        /// <param name="timeZoneProvider">The provider of the time zone information.</param>
        public HourlyPeriodBehavior(TimeSpan frequency, TimeSpan offset, ITimeZoneProvider timeZoneProvider)
        {
            _frequency = frequency;
            _offset = offset;
            _timeZoneProvider = timeZoneProvider;
        }

        /// <summary>
        /// Gets the frequency at which the calculation should be evaluated.
        /// </summary>
        public TimeSpan Frequency { get { return _frequency; } }

        /// <summary>
        /// Gets the offset from the beginning time.
        /// </summary>
        public TimeSpan Offset { get { return _offset; } }

        public override TimeSpan CharacteristicPeriod { get { return Frequency; } }

        /// <summary>
        /// Runs sit on a local-clock grid restarted each day at midnight + Offset, then every
        /// Frequency. Frequency must be nonzero, because the grid checks take a modulo by its
        /// ticks.
        /// </summary>
        public override AFTime ComputeNextTime(AFTime time)
        {
            AFTime nextTimeUtc = time + _frequency;

            var tzInfo = _timeZoneProvider.Current;
            DateTime nextTime = TimeZoneInfo.ConvertTimeFromUtc(nextTimeUtc.UtcTime, tzInfo);
            DateTime nextTimeLocal = nextTime;

            DateTime currTime = TimeZoneInfo.ConvertTimeFromUtc(time.UtcTime, tzInfo);
            TimeSpan nextTOD = nextTimeLocal.TimeOfDay;

            // Before Offset on the current day, or once the nominal next time crosses into another
            // local date, the grid is realigned to that date's midnight.
            if (currTime.TimeOfDay < _offset || currTime.Date != nextTimeLocal.Date)
            {
                //same day force to midnight and re-evaluate
                nextTimeLocal = new DateTime(nextTimeLocal.Year, nextTimeLocal.Month, nextTimeLocal.Day, 0, 0, 0, DateTimeKind.Unspecified);

                // With local midnight skipped, the time is rebuilt from local midnight + Offset
                // only when Offset is at least an hour; otherwise the nominal time is kept here.
                if (tzInfo.IsInvalidTime(nextTimeLocal))
                {
                    var oneHour = TimeSpan.FromHours(1.0);

                    if (_offset >= oneHour)
                        // frequency is not affected
                        nextTimeUtc = new AFTime(TimeZoneInfo.ConvertTimeToUtc(nextTimeLocal + _offset, tzInfo));

                }
                else
                {
                    //force ConvertTime to look into the future
                    nextTimeUtc = new AFTime(TimeZoneInfo.ConvertTimeToUtc(nextTimeLocal, tzInfo)) + _offset;
                    // Midnight goes to UTC before Offset is added, so Offset counts elapsed time
                    // across a clock change.
                    nextTimeLocal = TimeZoneInfo.ConvertTimeFromUtc(nextTimeUtc.UtcTime, tzInfo);
                    nextTOD = nextTimeLocal.TimeOfDay;

                    //do not evaluate when DST occurs, nudge backwards to midnight
                    if ((nextTOD.Ticks - _offset.Ticks) % _frequency.Ticks != 0)
                    {
                        // Off the grid, the run moves to the local clock reading of midnight +
                        // Offset, unless that reading is skipped.
                        nextTimeLocal = new DateTime(nextTimeLocal.Year, nextTimeLocal.Month, nextTimeLocal.Day, 0, 0, 0, DateTimeKind.Unspecified);
                        nextTimeLocal += _offset;
                        if (!tzInfo.IsInvalidTime(nextTimeLocal))
                            nextTimeUtc = (AFTime)TimeZoneInfo.ConvertTimeToUtc(nextTimeLocal, tzInfo);
                    }
                }
            }
            else if ((nextTOD.Ticks - _offset.Ticks) % _frequency.Ticks != 0)
            {
                //next time may run during a DST change
                if (nextTimeLocal - currTime < _frequency && _frequency > TimeSpan.FromHours(1.0) && !tzInfo.IsInvalidTime(currTime + _frequency))
                {
                    //force next time based on current time + frequency
                    nextTimeLocal = currTime + _frequency;
                    // Taken when the local clock advanced less than Frequency, as after a
                    // fall-back; e.g. Frequency 2h, Offset 0, from 00:00 with 02:00 falling back
                    // to 01:00, the nominal time is the second 01:00 and the run moves to local
                    // 02:00.
                    nextTimeUtc = new AFTime(TimeZoneInfo.ConvertTimeToUtc(nextTimeLocal, tzInfo));
                }
                else
                {
                    //nudge next time to previous hour
                    var nudge = (nextTOD.Ticks - _offset.Ticks) % _frequency.Ticks;
                    // Steps back in UTC by the off-grid remainder and keeps that only if it lands
                    // on the grid; e.g. Frequency 3h, Offset 0, from 00:00 with 02:00 jumping to
                    // 03:00, the nominal 04:00 backs up to 03:00.
                    var backtrack = nextTimeUtc - (new TimeSpan(nudge));
                    nextTimeLocal = TimeZoneInfo.ConvertTimeFromUtc(backtrack.UtcTime, tzInfo);

                    nextTOD = nextTimeLocal.TimeOfDay;
                    if ((nextTOD.Ticks - _offset.Ticks) % _frequency.Ticks == 0)
                    {
                        nextTimeUtc = backtrack;
                    }
                }
            }
            // Compares the day of month with the nominal next time; on a change the run becomes
            // that day's midnight in UTC plus Offset, unless that midnight is skipped.
            if (nextTimeLocal.Day != nextTime.Day)
            {
                //day has rolled ahead, must force back to midnight       
                nextTimeLocal = new DateTime(nextTimeLocal.Year, nextTimeLocal.Month, nextTimeLocal.Day, 0, 0, 0, DateTimeKind.Unspecified);
                if (!tzInfo.IsInvalidTime(nextTimeLocal))
                {
                    nextTimeUtc = new AFTime(TimeZoneInfo.ConvertTimeToUtc(nextTimeLocal, tzInfo)) + _offset;
                }
            }

            return nextTimeUtc;
        }

        public override bool IsConfigured
        {
            get
            {
                // e.g. Frequency 1 hour with Offset 90 minutes reports as not configured.
                return this.Offset < this.Frequency;
            }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendFormat("{0}: {1}", Resources.LABEL_Period, Frequency.ToLocalizedString());
            if (Offset > TimeSpan.Zero)
            {
                builder.AppendFormat(", {0}: {1}", Resources.LABEL_Offset, Offset.ToLocalizedString());
            }
            return builder.ToString();
        }
    }
}
