using System;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// The days of the week a daily periodic rule runs on. Bit i is the day whose
    /// <see cref="DayOfWeek"/> value is i (Sunday first); the names are the ones a configuration's
    /// Day setting lists, e.g. "Mon,Tue,Wed,Thu,Fri".
    /// </summary>
    [Flags]
    public enum DaysOfWeek
    {
        /// <summary>
        /// No day
        /// </summary>
        None = 0,
        /// <summary>
        /// Sunday
        /// </summary>
        Sun = 0x01,
        /// <summary>
        /// Monday
        /// </summary>
        Mon = 0x02,
        /// <summary>
        /// Tuesday
        /// </summary>
        Tue = 0x04,
        /// <summary>
        /// Wednesday
        /// </summary>
        Wed = 0x08,
        /// <summary>
        /// Thursday
        /// </summary>
        Thu = 0x10,
        /// <summary>
        /// Friday
        /// </summary>
        Fri = 0x20,
        /// <summary>
        /// Saturday
        /// </summary>
        Sat = 0x40
    }
}
