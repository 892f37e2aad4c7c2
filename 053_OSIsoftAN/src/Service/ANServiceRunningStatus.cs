namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Specifies the status of an Analysis service.
    /// </summary>
    internal enum ANServiceRunningStatus
    {
        /// <summary>
        /// The state of service is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The service is running.
        /// </summary>
        Running,

        /// <summary>
        /// The service is not running. This is typically due to a service restart.
        /// </summary>
        Offline,
    }
}
