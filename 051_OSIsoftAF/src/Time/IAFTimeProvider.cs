using System;

namespace OSIsoft.AF.Time
{
    /// <summary>
    /// The clock that AFTime.Now and the relative time strings ("*", "t", "y") read, set through
    /// AFTime.TimeProvider; the default one is the machine's clock.
    /// </summary>
    public interface IAFTimeProvider
    {
        /// <summary>
        /// Gets the current local time.
        /// </summary>
        DateTime Now { get; }

        /// <summary>
        /// Gets the current UTC time.
        /// </summary>
        DateTime UtcNow { get; }
    }
}
