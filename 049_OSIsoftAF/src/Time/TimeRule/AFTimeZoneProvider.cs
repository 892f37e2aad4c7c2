using OSIsoft.AF.Time;
using OSIsoft.AF.Time.TimeRule.Properties;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// A time zone provider that uses the AF SDK to determine the current time zone.
    /// </summary>
    public class AFTimeZoneProvider : ITimeZoneProvider
    {
        /// <summary>
        /// The only instance; the private constructor blocks others. Current reads the AF time zone
        /// on every access, so nothing is cached here.
        /// </summary>
        private static readonly AFTimeZoneProvider _provider = new AFTimeZoneProvider();

        private AFTimeZoneProvider()
        {
        }

        /// <summary>
        /// Gets the AFTimeZoneProvider instance.
        /// </summary>
        public static AFTimeZoneProvider Instance { get { return _provider; } }

        /// <summary>
        /// Gets the AF time zone.
        /// </summary>
        /// <returns>The AF time zone.</returns>
        public System.TimeZoneInfo Current { get { return (System.TimeZoneInfo)AFTimeZone.CurrentAFTimeZone; } }
    }
}
