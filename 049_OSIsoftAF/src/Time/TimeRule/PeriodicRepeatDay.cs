namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// Defines the day a periodic rule repeats upon
    /// </summary>
    public enum PeriodicRepeatDay
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// On a calendar day of the month (no weekday repeat): the name the monthly behavior uses for None
        /// </summary>
        On = None,
        /// <summary>
        /// First
        /// </summary>
        First = 1,
        /// <summary>
        /// Second
        /// </summary>
        Second = 2,
        /// <summary>
        /// Third
        /// </summary>
        Third = 3,
        /// <summary>
        /// Fourth
        /// </summary>
        Fourth = 4,
        /// <summary>
        /// Last
        /// </summary>
        Last = 5
    }
}
