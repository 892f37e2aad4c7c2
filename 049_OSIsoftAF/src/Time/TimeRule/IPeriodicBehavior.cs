/*
 * Declares a periodic rule: next AFTime from a time, period, configured flag.
 */
using System;

namespace OSIsoft.AF.Time.TimeRule
{
    public interface IPeriodicBehavior
    {
        AFTime ComputeNextTime(AFTime time);

        TimeSpan CharacteristicPeriod { get; }

        Boolean IsConfigured { get; }
    }
}
