/*
 * Builds a display string for a time range from two optional timestamps. Each timestamp is
 * converted to local time, and its date and time parts are formatted with format strings the
 * caller supplies. The start is written first; the end follows after the relative text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace OSIsoft.AF.UI.Trend
{
    /// <summary>
    /// Internal Helper class.
    /// </summary>
    internal class TimeUtility
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TimeUtility()
        {
            ;
        }

        #endregion

        #region FormatDateString

        /// <summary>
        /// Format the string to contain what ever information has been requested.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="formatDate"></param>
        /// <param name="formatRelative"></param>
        /// <param name="formatSpace"></param>
        /// <param name="formatTime"></param>
        /// <returns></returns>
        public static string FormatDateString(DateTime? startTime, DateTime? endTime, string formatDate, string formatRelative, string formatSpace, string formatTime)
        {
            StringBuilder outString = new StringBuilder();
            bool appendSpace = false;

            if (startTime != null)
            {
                DateTime start = (DateTime)startTime;
                // The date part is formatted from midnight of the local date, and the time part is
                // then appended separately from the same local instant, so formatDate and
                // formatTime each need only their own fields.
                string startDate = start.ToLocalTime().Date.ToString(formatDate);
                outString.Append(startDate);
                outString.Append(startTime.GetValueOrDefault().ToLocalTime().ToString(formatTime));
                
                appendSpace = true;
            }

            if (endTime != null)
            {
                // The separator goes before the relative text only when a start was written. With
                // only an end, the result begins with formatRelative.
                if (appendSpace)
                    outString.Append(formatSpace);

                outString.Append(formatRelative);
                outString.Append(formatSpace);

                DateTime end = (DateTime)endTime;
                string endDate = end.ToLocalTime().Date.ToString(formatDate);
                outString.Append(endDate);
                outString.Append(endTime.GetValueOrDefault().ToLocalTime().ToString(formatTime));

                appendSpace = true;
            }
            // When both timestamps are null, the result is an empty string.
            return outString.ToString();
        }

        #endregion
    }
}
