/*
 * Formats a TimeSpan as two-digit hours, minutes and seconds, each followed by its localized unit
 * abbreviation.
 */
using System;
using System.Globalization;
using OSIsoft.AF.Time.TimeRule.Properties;

namespace OSIsoft.AF.Time.TimeRule
{
    internal static class StringHelper
    {
        #region Methods
            public static string ToLocalizedString(this TimeSpan timeSpan)
            {
                // TotalHours is truncated, so whole days fold into the hours: 1 day 2:03:04 gives
                // 26, 03 and 04.
                int hours = (int)timeSpan.TotalHours;
                int minutes = timeSpan.Minutes;
                int seconds = timeSpan.Seconds;

                return string.Format(CultureInfo.CurrentCulture, StandardFormat, hours.ToString("00"), minutes.ToString("00"), seconds.ToString("00"));
            }
        #endregion Methods


        #region Member Variables
            /// <summary>
            /// The doubled braces come out of this first Format as {0}, {1} and {2}, leaving
            /// placeholders for ToLocalizedString to fill.
            /// </summary>
            private static string StandardFormat = string.Format("{{0}}{0} {{1}}{1} {{2}}{2}", Resources.LABEL_HourAbbreviation, Resources.LABEL_MinuteAbbreviation, Resources.LABEL_SecondAbbreviation);
        #endregion Member Variables
    }
}
