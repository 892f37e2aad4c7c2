/*
 * Holds a trend's start and end times and makes sure the start is not after the end. One
 * constructor takes the times directly. The other reads two numbers as seconds after
 * AFTime.MinValue through FromOADatePrecise and uses the given default for any number that cannot
 * become a time. Both constructors swap the pair when needed.
 */
using System;

using OSIsoft.AF;
using OSIsoft.AF.Time;



namespace OSIsoft.AF.UI.Trend
{
    public class TrendRange
    {
        private DateTime mStartTime;
        private DateTime mEndTime;

        public TrendRange(DateTime defaultStartTime, DateTime defaultEndTime)
        {
            StartTime = defaultStartTime;
            EndTime = defaultEndTime;
            ValidateTimes();
        }

        public TrendRange(double startTime, double endTime, DateTime defaultStartTime, DateTime defaultEndTime)
        {
            DateTime outDate = DateTime.MinValue;

            if (FromOADatePrecise(startTime, out outDate))
            {
                StartTime = outDate;
            }
            else
            {
                StartTime = defaultStartTime;
            }

            if (FromOADatePrecise(endTime, out outDate))
            {
                EndTime = outDate;
            }
            else
            {
                EndTime = defaultEndTime;
            }

            ValidateTimes();
        }

        /// <summary>
        /// Example: a start of 12:00 and an end of 08:00 become 08:00 and 12:00; equal times stay
        /// as they are. The property setters do not call this, so only the constructors keep the
        /// order.
        /// </summary>
        private void ValidateTimes()
        {
            if (StartTime > EndTime)
            {
                DateTime temp = StartTime;
                StartTime = EndTime;
                EndTime = temp;
            }
        }

        public DateTime StartTime
        {
            get { return mStartTime; }
            set { mStartTime = value; }
        }

        public DateTime EndTime
        {
            get { return mEndTime; }
            set { mEndTime = value; }
        }

        internal static DateTime MinimumTime
        {
            get
            {
                return (DateTime)AFTime.MinValue;
            }
        }

        /// <summary>
        /// Zero or negative input returns false with date at MinimumTime. A value large enough to
        /// push AddSeconds past the DateTime range throws, which is caught and also returns false.
        /// Example: 3600 gives MinimumTime plus one hour.
        /// </summary>
        internal static bool FromOADatePrecise(double d, out DateTime date)
        {
            DateTime minimumTime = MinimumTime;

            date = MinimumTime;

            if (d <= 0)
            {
                return false;
            }

            try
            {
                date = minimumTime.AddSeconds(d);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
