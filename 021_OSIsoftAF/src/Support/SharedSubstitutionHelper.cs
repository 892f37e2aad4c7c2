using OSIsoft.AF.EventFrame;
using System;
using System.Windows.Forms;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Helper class to provide functionality of formatted substitution parameters.
    /// </summary>
    static internal class SharedSubstitutionHelper
    {
        /// <summary>
        /// Character used to separate substitution parameter from format.
        /// </summary>
        public const char CHAR_NAME_SUBSTITUTION_FORMAT_SEPARATOR = ':';

        #region SharedSubstitutionTokens
        /// <summary>
        /// Value of "DURATION" substitution parameter.
        /// </summary>
        public const string Duration = "DURATION";
        #endregion

        /// <summary>
        /// Parses a parameter formatting string for the format portion.
        /// </summary>
        /// <param name="substitutionString">
        /// Parameter formatting string to parse.
        /// On return, if substring is not empty, contains the parameter format without the format part.
        /// </param>
        /// <remarks>
        /// The splitting occurs at the first occurrence of
        /// <see cref="CHAR_NAME_SUBSTITUTION_FORMAT_SEPARATOR"/>, unless the string starts with '@'.
        /// </remarks>
        /// <returns>
        /// Formatting portion of the parameter if there was one, otherwise null.
        /// </returns>
        public static string SplitSubFormat(ref string substitutionString)
        {
            // Splits only at the first ':' after position 0, and never when the string starts with
            // '@'. "DURATION:hh" becomes "DURATION" and returns "hh". ":x" and "@a:b" are left as
            // they are and return null. A null string throws.
            int separatorIndex = substitutionString.IndexOf(CHAR_NAME_SUBSTITUTION_FORMAT_SEPARATOR);
            if (separatorIndex > 0 && substitutionString[0] != '@')
            {
                string formatString = substitutionString.Substring(separatorIndex + 1);
                substitutionString = substitutionString.Substring(0, separatorIndex);
                return formatString;
            }

            return null;
        }

        /// <summary>
        /// Perform substitution of the DURATION substitution parameter.
        /// The time period is taken from the event frame, the context or the time context, in that order.
        /// </summary>
        /// <param name="substitutionFormat">Optional format.</param>
        /// <param name="eventFrame">AFEventFrame reference.</param>
        /// <param name="context">Context reference.</param>
        /// <param name="timeContext">TimeContext reference.</param>
        /// <param name="provider">Format provider.</param>
        /// <returns>Duration of the time period found, or empty string if there is none.</returns>
        public static string SubstituteDuration(string substitutionFormat, AFEventFrame eventFrame,
                                          object context, object timeContext,
                                          IFormatProvider provider)
        {
            // The first of eventFrame, context and timeContext that is an IAFTimePeriod supplies
            // the period.
            IAFTimePeriod timeRangeContext = eventFrame as IAFTimePeriod;
            if (timeRangeContext == null)
            {
                timeRangeContext = context as IAFTimePeriod;
            }

            if (timeRangeContext == null)
            {
                timeRangeContext = timeContext as IAFTimePeriod;
            }

            if (timeRangeContext != null)
            {
                AFTime eventFrameEndTime = timeRangeContext.EndTime;
                // An open-ended period is measured up to now, so its duration grows between calls.
                // Example: a start of 08:00 read at 10:30 gives 02:30:00.
                if (eventFrameEndTime == AFTime.MaxValue)
                    eventFrameEndTime = AFTime.Now;

                TimeSpan timeDelta = eventFrameEndTime - timeRangeContext.StartTime;

                return FormatTimeSpan(timeDelta, substitutionFormat, provider);
            }

            // A time range given as timeContext is used only when none of the arguments is an
            // IAFTimePeriod.
            if (timeContext is AFTimeRange)
            {
                AFTimeRange timeRange = (AFTimeRange)timeContext;
                return FormatTimeSpan(timeRange.Span, substitutionFormat, provider);
            }

            return string.Empty;
        }

        /// <summary>
        /// Output is TimeSpan's constant form, for example 26 hours gives "1.02:00:00". A negative
        /// span gives a leading '-'.
        /// </summary>
        private static string FormatTimeSpan(TimeSpan timeSpan, string format, IFormatProvider provider)
        {
            return timeSpan.ToString();
        }
    }
}
