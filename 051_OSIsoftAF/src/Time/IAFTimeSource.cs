namespace OSIsoft.AF.Time
{
    /// <summary>
    /// An object whose data has a clock of its own: a PI System, a PI Data Archive, or an
    /// attribute through its data reference.
    /// </summary>
    public interface IAFTimeSource
    {
        /// <summary>
        /// Gets the current time of the source.
        /// </summary>
        AFTime ServerTime { get; }

        /// <summary>
        /// Gets the time zone of the source.
        /// </summary>
        AFTimeZone ServerTimeZone { get; }
    }
}
