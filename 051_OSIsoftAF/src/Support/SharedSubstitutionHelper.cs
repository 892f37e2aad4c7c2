namespace OSIsoft.AF.Support
{
	using AF.EventFrame;
	using System;

    static class SharedSubstitutionHelper
	{
		public const char CHAR_NAME_SUBSTITUTION_FORMAT_SEPARATOR = ':';

        //Duration substitution
		public const string Duration = "DURATION";

		/// <summary>
		/// Splits the given string into a pair of strings across the first index of character
		/// <see cref="CHAR_NAME_SUBSTITUTION_FORMAT_SEPARATOR"/>. The substitution string is
        /// computed as all the characters up to and excluding the first index of character
		/// <see cref="CHAR_NAME_SUBSTITUTION_FORMAT_SEPARATOR"/>. If character
		/// <see cref="CHAR_NAME_SUBSTITUTION_FORMAT_SEPARATOR"/> doesn't exist then the entire
		/// string is the substitution string.
		/// </summary>
		/// <param name="substitutionString">On input it is the complete string and on output it
		/// will be the substitution string after the first <see cref="CHAR_NAME_SUBSTITUTION_FORMAT_SEPARATOR"/>.</param>
		/// <returns>The format extracted from all the characters after the first index of character
		/// <see cref="CHAR_NAME_SUBSTITUTION_FORMAT_SEPARATOR"/> or null if not found.</returns>
		public static string SplitSubFormat (ref string substitutionString)
		{
			int idx = substitutionString.IndexOf (SharedSubstitutionHelper.CHAR_NAME_SUBSTITUTION_FORMAT_SEPARATOR);
			// A separator at index 0 yields no split, and strings starting with '@' are never
			// split. For example, "StartTime:yyyy" returns "yyyy" and leaves "StartTime".
			if ((idx > 0) && (substitutionString[0] != '@'))
			{
				// get the format string after the first ':'
				string format = substitutionString.Substring (idx + 1);
				// remove the :format portion
				substitutionString = substitutionString.Substring (0, idx);
                return format;
            }
			return null;
		}

        public static string SubstituteDuration (string substitutionFormat, AFEventFrame eventFrame, object context,
            object timeContext, IFormatProvider provider)
        {
            // The time source is picked in order: event frame, then context, then timeContext.
            OSIsoft.AF.Time.IAFTimePeriod aftp = eventFrame;
            if (aftp == null)
                aftp = context as OSIsoft.AF.Time.IAFTimePeriod;
            if (aftp == null)
                aftp = timeContext as OSIsoft.AF.Time.IAFTimePeriod;

            if (aftp != null)
            {
                OSIsoft.AF.Time.AFTime endTime = aftp.EndTime;
                // An open-ended period (end at MaxValue) is measured up to the current time, so
                // repeated calls give growing durations.
                if (endTime == OSIsoft.AF.Time.AFTime.MaxValue)
                {
                    endTime = OSIsoft.AF.Time.AFTime.Now;
                }
                return FormatTimeSpan (endTime - aftp.StartTime, substitutionFormat, provider);
            }

            // A time range is used only when no time period is available.
            if (timeContext is OSIsoft.AF.Time.AFTimeRange)
            {
                return FormatTimeSpan (((OSIsoft.AF.Time.AFTimeRange)timeContext).Span, substitutionFormat, provider);
            }
            // With no usable time source, the duration substitutes as an empty string.
            return string.Empty;
        }

        private static string FormatTimeSpan (TimeSpan timeSpan, string format, IFormatProvider provider)
        {
            // A null or empty format gives the default TimeSpan text, e.g. 90 minutes gives
            // "01:30:00".
            if (string.IsNullOrEmpty (format))
                return timeSpan.ToString ();

            // An invalid format string makes TimeSpan.ToString throw a FormatException.
            return timeSpan.ToString (format, provider);
        }
	}
}
