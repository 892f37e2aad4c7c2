using System;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// An IPeriodicBehavior implementation is used to recalculate an AFTimeRule at specific times.
    /// </summary>
    public abstract class PeriodicBehavior : IPeriodicBehavior
    {
        /// <summary>
        /// Returns the next time that is consistent with this <see cref="IPeriodicBehavior" /> after <paramref name="time"/>.
        /// </summary>
        /// <param name="time">The current time that you are calculating start from.</param>
        public abstract AFTime ComputeNextTime(AFTime time);

        /// <summary>
        /// Retrieves the average period between evaluations of this IPeriodicBehavior. For example for the "Monday-Wednesday at Midnight" 
        /// Daily Scheduled IPeriodicBehavior the CharacteristicPeriod would be 2 days and 8 hours.
        /// </summary>
        public abstract TimeSpan CharacteristicPeriod { get; }

        /// <summary>
        /// Returns whether or not this IPeriodicBehavior is configured.
        /// </summary>
        public virtual bool IsConfigured { get { return true; } }
    }
}
