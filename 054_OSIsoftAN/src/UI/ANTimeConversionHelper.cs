using System;
using System.Globalization;
using System.Text.RegularExpressions;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Helper class to handle the conversion from general time strings as formatted by the users. 
    /// This class is a time converter that is used to convert time strings to DateTimes.
    /// </summary>
    internal static class ANTimeConversionHelper
    {
        /// <summary>
        /// "G" is the general date with long time pattern, which drops sub-second digits.
        /// </summary>
        private const string DefaultDateTimeFormat = "G";

        /// <summary>
        /// A string representation of the DateTime format which displays the Millisecond. ex. 5/6/2015 4:37:01.345 PM
        /// </summary>
        public static readonly string MillisecondFormat = GetMillisecondFormat();
        
        /// <summary>
        /// Converts time strings to DateTimes. This function keeps the sub-second part.
        /// </summary>
        /// <param name="stringTime">Time as a string. ex. "*"</param>
        /// <param name="dateTime">A converted DateTime</param>
        /// <returns>A boolean output representing the success or failure of beginning the conversion</returns>
        public static bool TryParse(string stringTime, out DateTime? dateTime)
        {
            try
            {
                // A null input throws here and falls into the catch, returning false with a null
                // date.
                string trimmedString = stringTime.Trim();

                if (!string.IsNullOrEmpty(trimmedString))
                {
                    // AFTime parses relative and absolute PI time text such as "*" or "t-1d" and
                    // keeps fractional seconds.
                    dateTime = new AFTime(trimmedString).LocalTime;

                    if (dateTime.HasValue)
                    {
                        return true;
                    }
                }
                else
                {
                    // Whitespace-only input is treated as empty and yields no date.
                    dateTime = null;
                }

                // Reached only when the text is empty or the parse gave no value.
                return false;
            }
            catch
            {
                dateTime = null;
                return false;
            }
        }

        /// <summary>
        /// Converts a date time to a time string using the user's locale. If the DateTime includes
        /// Milliseconds the output format will include that data
        /// </summary>
        /// <param name="dateTime">The DateTime to be converted to a string</param>
        /// <returns>A string representing the current date time</returns>
        public static string DateTimeToString(DateTime dateTime)
        {
            // Whole-second times use the shorter format, so "4:37:01 PM" is not shown as
            // "4:37:01.000 PM".
            if (dateTime.Millisecond > 0)
            {
                return dateTime.ToString(MillisecondFormat);
            }
            return dateTime.ToString(DefaultDateTimeFormat);
        }

        /// <summary>
        /// Takes the current date format for the culture and tacks on a format based
        /// on the number decimal separator for the culture.
        /// Example of "M/d/yyyy h:mm:ss.fff tt"
        /// </summary>
        /// <returns>Millisecond formatted string</returns>
        internal static string GetMillisecondFormat()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Appends the culture decimal separator and "fff" after the seconds group; for en-US
            // "h:mm:ss tt" becomes "h:mm:ss.fff tt".
            string timePattern = Regex.Replace(culture.DateTimeFormat.LongTimePattern, "(" + culture.DateTimeFormat.TimeSeparator + "ss?)", (e) => e.Groups[1].Value + culture.NumberFormat.NumberDecimalSeparator + "fff");
            // Short date plus the adjusted long time, for example "M/d/yyyy h:mm:ss.fff tt".
            return culture.DateTimeFormat.ShortDatePattern + " " + timePattern;
        }
    }
}
