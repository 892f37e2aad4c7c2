/*
 * Carries the start and end of a zoom as DateTime values parsed from two strings with
 * DateTime.TryParse under the current culture. A null or unparsable string yields
 * TrendRange.MinimumTime instead, and unlike TrendRange the pair is not reordered.
 */
using System;

using OSIsoft.AF;
using OSIsoft.AF.Time;



namespace OSIsoft.AF.UI.Trend
{
    public class ZoomEventArgs : EventArgs
    {
        private DateTime mStartTime;
        private DateTime mEndTime;

        public ZoomEventArgs(string startTime, string endTime)
        {
            if (startTime == null)
                startTime = string.Empty;

            // TryParse writes the field directly, so only the failure case goes through the
            // setter.
            if (!DateTime.TryParse(startTime, out mStartTime))
                StartTime = TrendRange.MinimumTime;

            if (endTime == null)
                endTime = string.Empty;

            if (!DateTime.TryParse(endTime, out mEndTime))
                EndTime = TrendRange.MinimumTime;
        }

        public DateTime StartTime
        {
            get { return this.mStartTime; }
            set { this.mStartTime = value; }
        }

        public DateTime EndTime
        {
            get { return this.mEndTime; }
            set { this.mEndTime = value; }
        }
    }
}
