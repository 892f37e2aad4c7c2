using System;
using System.Collections.Generic;
using System.Globalization;
using System.Collections;

using OSIsoft.AF.Support;

namespace OSIsoft.AF.Time
{
    /// <summary>
    /// Provides a way to convert to strings using a locale independent format.
    /// Generally used for the UI.
    /// </summary>
    public sealed class AFLocaleIndependentFormatProvider : IFormatProvider
    {
        // Note about the invariant culture: it indicates that formatting and comparison operations should 
        // use language, region, and culture-insensitive mapping conventions of the .NET Framework. 

        // This mapping does not take into account any particular linguistic, cultural, or 
        // religious calendar when mapping dates. One linguistic difference that the invariant culture 
        // does take into account is capitalization when comparing and sorting strings. By using the 
        // invariant culture, formatting and comparison operations have a locale-independent result 
        // that is stable regardless of the current culture of the thread.

        // These patterns support most types of format, but exclude anything with a fully spelled out day of week or month
        private static readonly string[] LocaleIndependentPatterns = new string[]
        {
            "d-M-yyyy", "d/M/yyyy", "d-M-yy", "d/M/yy",
            "d-M-yyyy h:mm tt", "d/M/yyyy h:mm tt", "d-M-yy h:mm tt", "d/M/yy h:mm tt",
            "d-M-yyyy H:mm", "d/M/yyyy H:mm", "d-M-yy H:mm", "d/M/yy H:mm",
            "d-M-yyyy h:mm:ss tt", "d/M/yyyy h:mm:ss tt", "d-M-yy h:mm:ss tt", "d/M/yy h:mm:ss tt",
            "d-M-yyyy H:mm:ss", "d/M/yyyy H:mm:ss", "d-M-yy H:mm:ss", "d/M/yy H:mm:ss",
            "d-M-yyyy h:mm:ss.FFFFFFF tt", "d/M/yyyy h:mm:ss.FFFFFFF tt", "d-M-yy h:mm:ss.FFFFFFF tt", "d/M/yy h:mm:ss.FFFFFFF tt",
            "d-M-yyyy H:mm:ss.FFFFFFF", "d/M/yyyy H:mm:ss.FFFFFFF", "d-M-yy H:mm:ss.FFFFFFF", "d/M/yy H:mm:ss.FFFFFFF",
            "d-M", "d/M",
            "d-M h:mm tt", "d/M h:mm tt",
            "d-M H:mm", "d/M H:mm",
            "d-M h:mm:ss tt", "d/M h:mm:ss tt",
            "d-M H:mm:ss", "d/M H:mm:ss",
            "d-M h:mm:ss.FFFFFFF tt", "d/M h:mm:ss.FFFFFFF tt",
            "d-M H:mm:ss.FFFFFFF", "d/M H:mm:ss.FFFFFFF"
        };

        /// <summary>
        /// Creates a new instance of the AFLocaleIndependentFormatProvider class.
        /// </summary>
        public AFLocaleIndependentFormatProvider()
        {
        }

        /// <summary>
        /// Gets the list of hardcoded locale independent patterns used by this AFLocaleIndependentFormatProvider.
        /// </summary>
        /// <returns>A list of patterns.</returns>
        public IList<string> Patterns 
        {
            // Returns the shared static array itself, so a caller could change the patterns for
            // every instance.
            get
            {
                return LocaleIndependentPatterns;
            }
        }

        // This avoids array casting later on.
        internal string[] PatternsAsArray
        {
            get
            {
                // Same shared array as Patterns, typed as an array for internal parsing calls.
                return LocaleIndependentPatterns;
            }
        }
        #region IFormatProvider Members

        /// <summary>
        /// All format requests go to the invariant culture, whatever the current culture of the
        /// thread.
        /// </summary>
        object IFormatProvider.GetFormat(Type formatType)
        {
            // Just utilize the invariant culture
            return CultureInfo.InvariantCulture.GetFormat(formatType);
        }

        #endregion
    }
}
