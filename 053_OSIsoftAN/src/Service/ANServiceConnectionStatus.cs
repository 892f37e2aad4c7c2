namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Connection status of an analysis service to another service or server.
    /// </summary>
    internal enum ANServiceConnectionStatus
    {
        /// <summary>
        /// The connection status could not be determined.
        /// </summary>
        Unknown,

        /// <summary>
        /// The service is connected.
        /// </summary>
        Connected,

        /// <summary>
        /// The service is not connected.
        /// </summary>
        Disconnected,

        /// <summary>
        /// The connection was lost and is being tried again.
        /// </summary>
        IsRetrying,
    }
}
