using System;
using System.Globalization;
using OSIsoft.AF.Time.TimeRule.Properties;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// Frequency behavior for several runs per second
    /// </summary>
    public class SubSecondFrequencyBehavior : PeriodicBehavior
    {
        private readonly int _hertz;

        public SubSecondFrequencyBehavior(int hertz)
        {
            _hertz = hertz;
        }

        public int Hertz
        {
            get { return _hertz; }
        }

        private const int TicksPerSecond = 10000000; // 10M

        public override TimeSpan CharacteristicPeriod
        {
            get
            {
                // At 4 Hz the period is 0.25 s, or 2,500,000 ticks. The cast truncates, so 3 Hz
                // gives 3,333,333 ticks.
                var frequencyInSeconds = 1.0 / Hertz;

                return TimeSpan.FromTicks((long)(frequencyInSeconds * TicksPerSecond));
            }
        }

        public override AFTime ComputeNextTime(AFTime time)
        {
            var truncatedTime = time.TruncateToWholeSeconds();
            var subSecondRemainder = time - truncatedTime;

            // determine where we are inside the current interval based on our sub-second time
            long remainder;
            // Finds the next slot in this second. At 4 Hz and 0.30 s, 12,000,000 / 10,000,000 is 1
            // remainder 2,000,000, plus 1 gives slot 2, which is 0.50 s.
            var periodsInThisSecond =
                Math.DivRem(subSecondRemainder.Ticks * Hertz, TimeSpan.TicksPerSecond, out remainder) + 1;
            if ((TimeSpan.TicksPerSecond - remainder) < Hertz)
            {
                // if within a running period of a given eval cycle, add one more to force the eval
                // to occur on the next second
                periodsInThisSecond++;
            }

            // then we use that interval number, work out the inverse of the frequency to get the time delta
            // and add it back in to determine the time the next periodic should run at
            var nextTimeTicks = truncatedTime.UtcTime.Ticks + periodsInThisSecond * TimeSpan.TicksPerSecond / Hertz;
            // When the slot count reaches Hertz, the result lands exactly on the next whole
            // second. The result is always UTC.
            return new AFTime(new DateTime(nextTimeTicks, DateTimeKind.Utc));
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, Resources.LABEL_RunTimesPerSecond, Hertz);
        }
    }
}
