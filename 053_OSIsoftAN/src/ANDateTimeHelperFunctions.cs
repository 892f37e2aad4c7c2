using System;
using System.Globalization;
using OSIsoft.AF.Time;

namespace OSIsoft.AN
{
    static class ANDateTimeHelperFunctions
    {
        private static string GetFormat(DateTime time)
        {
            // Whole-second times drop the ".fff" part, so 10:00:00.000 prints as "10:00:00" while
            // 10:00:00.250 prints as "10:00:00.250".
            if (time.Millisecond <= 0)
            {
                return "dd-MMM-yy HH:mm:ss";
            }
            return "dd-MMM-yy HH:mm:ss.fff";
        }

        public static DateTime GetCurrentUTCTime()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Converts the time to a PI Server Specific format with local time
        /// </summary>
        /// <param name="date"> The time we will convert to a string </param>
        /// <returns> The formatted string </returns>
        public static string ToPIFormatString(this DateTime date)
        {
            // The format is chosen from the original value, and the string is written from its
            // local-time conversion. Whole seconds stay whole when the time zone changes, so both
            // give the same answer.
            return date.ToLocalTime().ToString(GetFormat(date), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given time to a PI Server format with local time
        /// </summary>
        /// <param name="date"> The time we will convert to a string </param>
        /// <param name="cultureInfo"> The culture info which specifies how we convert the string</param>
        /// <returns> The formatted string </returns>
        public static string ToPIFormatString(this DateTime date, CultureInfo cultureInfo)
        {
            return date.ToLocalTime().ToString(GetFormat(date), cultureInfo);
        }

        /// <summary>
        /// Conveets the given time to a PI Server Format with local time
        /// </summary>
        /// <param name="time"> The time we will convert to a string </param>
        /// <returns> The formatted string </returns>
        public static string ToPIFormatString(this AFTime time)
        {
            return time.LocalTime.ToString(GetFormat((DateTime)time), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the given time to a PI Server Format with local time
        /// </summary>
        /// <param name="time"> The time we will convert to a string </param>
        /// <param name="cultureInfo"> The culture info which specifies how we convert the string</param>
        /// <returns> The formatted string </returns>
        public static string ToPIFormatString(this AFTime time, CultureInfo cultureInfo)
        {
            return time.LocalTime.ToString(GetFormat((DateTime)time), cultureInfo);
        }

        public static string ToPIFormatString(this AFTimeRange range)
        {
            // Both ends use the invariant culture, giving "start--end".
            return String.Format("{0}--{1}", ToPIFormatString(range.StartTime), ToPIFormatString(range.EndTime));
        }
    }
}
