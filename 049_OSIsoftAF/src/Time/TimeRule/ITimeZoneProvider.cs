/*
 * Supplies the current TimeZoneInfo through an interface rather than a static lookup.
 */
using System;

namespace OSIsoft.AF.Time.TimeRule
{
    public interface ITimeZoneProvider
    {
        TimeZoneInfo Current { get; }
    }
}
