/*
 * Converts between user-entered time strings and local DateTime values, and formats DateTime
 * values for display in the current culture. Parsing goes through AFTime. The display format adds
 * milliseconds only when the value has them.
 */
using OSIsoft.AF.Time;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace OSIsoft.PINotifications.UI
{
    internal static class ANTimeConversionHelper
    {
        /// <summary>
        /// Built once when the type is first used, so it reflects the culture current at that
        /// moment; a later culture change does not alter it.
        /// </summary>
        public static readonly string MillisecondFormat = GetMillisecondFormat();
        private const string DefaultDateTimeFormat = "G";

        /// <summary>
        /// Returns false with a null dateTime for empty, whitespace or unparseable input. Null
        /// input is also caught by the catch block and gives false.
        /// </summary>
        public static bool TryParse(string stringTime, out DateTime? dateTime)
        {
            try
            {
                string trimmedTime = stringTime.Trim();

                if (!String.IsNullOrEmpty(trimmedTime))
                {
                    // AFTime parses the trimmed text in the AF SDK time syntax; LocalTime converts
                    // the result to local time.
                    var afTime = new AFTime(trimmedTime);
                    DateTime localTime = afTime.LocalTime;
                    dateTime = localTime;
                }
                else
                {
                    dateTime = null;
                }
            }
            catch
            {
                dateTime = null;
            }

            return dateTime.HasValue;
        }

        public static string DateTimeToString(DateTime dateTime)
        {
            // A value with 0 ms uses "G" (short date plus long time); for example, 250 ms selects
            // MillisecondFormat instead.
            if (dateTime.Millisecond > 0)
            {
                return dateTime.ToString(MillisecondFormat);
            }

            return dateTime.ToString(DefaultDateTimeFormat);
        }

        internal static string GetMillisecondFormat()
        {
            CultureInfo ci = CultureInfo.CurrentCulture;
            // Appends the culture's decimal separator and "fff" after each separator-plus-seconds
            // match, so an en-US "h:mm:ss tt" becomes "h:mm:ss.fff tt"; minutes are left alone
            // because the pattern needs an "s".
            string timePatternWithMilliseconds = Regex.Replace(ci.DateTimeFormat.LongTimePattern, @"(" + ci.DateTimeFormat.TimeSeparator + "ss?)", ((Match e) => e.Groups[1].Value + ci.NumberFormat.NumberDecimalSeparator + "fff"));
            return ci.DateTimeFormat.ShortDatePattern + " " + timePatternWithMilliseconds;
        }
    }
}
