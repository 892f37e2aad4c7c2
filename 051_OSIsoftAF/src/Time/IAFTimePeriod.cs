namespace OSIsoft.AF.Time
{
    /// <summary>
    /// An object that covers a period of time, such as an event frame.
    /// </summary>
    public interface IAFTimePeriod
    {
        /// <summary>
        /// Gets the start of the period.
        /// </summary>
        AFTime StartTime { get; }

        /// <summary>
        /// Gets the end of the period; <see cref="AFTime.MaxValue"/> while it is open.
        /// </summary>
        AFTime EndTime { get; }

        /// <summary>
        /// Gets the period as a time range from <see cref="StartTime"/> to <see cref="EndTime"/>.
        /// </summary>
        AFTimeRange TimeRange { get; }
    }
}
