namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines the context in which a data update occurred.
    /// </summary>
    public enum DataUpdateContextType : uint
    {
        /// <summary>
        /// The update occurred in the snapshot.
        /// </summary>
        Snapshot = 1u,

        /// <summary>
        /// The update occurred in the archive.
        /// </summary>
        Archive = 2u,

        /// <summary>
        /// The update occurred in the time-series data.
        /// </summary>
        TimeSeries = 15u,
    }
}
