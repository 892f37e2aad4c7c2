using System;
using System.Globalization;

namespace OSIsoft.AF.Time
{
    /// <summary>
    /// Provides additional context to a thread of execution regarding time.
    /// This provider contains a time zone that is used during conversions of strings to AFTime.  It does not
    /// affect the formatting of PITimes to strings.
    /// </summary>
    public sealed class AFTimeZoneFormatProvider : IFormatProvider
    {
        /// <summary>
        /// Creates a possibly new instance of the AFTimeZoneFormatProvider class
        /// </summary>
        /// <param name="timeZone">The time zone to use. If null, no time zone will be used for conversion routines.</param>
        /// <param name="provider">The locale. If null, no locale will be specified for conversion routines.</param>
        public AFTimeZoneFormatProvider(AFTimeZone timeZone, IFormatProvider provider = null)
        {
            // Both values may be null; GetFormat and ToString handle each combination.
            TimeZone = timeZone;
            Provider = provider;
        }

        /// <summary>
        /// Gets the AFTimeZone in use by this instance.
        /// </summary>
        public AFTimeZone TimeZone { get; private set; }

        /// <summary>
        /// Gets the provider in use by this instance.
        /// </summary>
        public IFormatProvider Provider { get; private set; }

        /// <summary>
        /// Gets a culture-independent string representation of this AFTimeZoneFormatProvider.
        /// </summary>
        /// <returns>A string representation of this AFTimeZoneFormatProvider.</returns>
        public override string ToString()
        {
            // Uses the current culture for the time-zone part even though the summary says
            // culture-independent.
            return this.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Gets a culture-aware string representation of this AFTimeZoneFormatProvider.
        /// </summary>
        /// <param name="provider">An IFormatProvider that supplies culture-specific formatting information.</param>
        /// <returns>A string representation of this AFTimeZoneFormatProvider.</returns>
        public string ToString(IFormatProvider provider)
        {
            if (Provider != null)
            {
                if (TimeZone != null)
                {
                    // The locale and zone are joined by a single space; only the zone text uses
                    // the provider argument.
                    return Provider.ToString() + " " + TimeZone.ToString(provider);
                }
                return Provider.ToString();
            }
            else
            {
                if (TimeZone != null)
                {
                    return TimeZone.ToString(provider);
                }
                else
                {
                    // With neither set, falls back to the type name from object.ToString.
                    return base.ToString();
                }
            }
        }

        #region IFormatProvider Members

        object IFormatProvider.GetFormat(Type formatType)
        {
            // Just return the contained provider
            if (Provider != null)
            {
                // The wrapped provider decides the format, so an AFLocaleIndependentFormatProvider
                // inside gives invariant formats.
                return Provider.GetFormat(formatType);
            }
            else // Utilize the current culture since none exists
            {
                // With no wrapped provider, the culture is read on each call, so it follows the
                // calling thread.
                return CultureInfo.CurrentCulture.GetFormat(formatType);
            }
        }

        #endregion
    }
}
