namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Enumeration representing Connection Status displayed on the main window
    /// </summary>
    /// <remarks>
    /// Converted from PINotificationClient to PINotificationsUI
    /// </remarks>
    public enum ServiceConnectionStatus
    {
        /// <summary>
        /// No active
        /// </summary>
        NoStatus,
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// Connected
        /// </summary>
        Connected,
        /// <summary>
        /// The client/service connection was able to connect to the endpoint,
        /// but the server was reporting that it was in the process of starting
        /// or stopping (not ready to receive data).
        /// </summary>
        ConnectedButNotReady,
        /// <summary>
        /// Disconnected
        /// </summary>
        Disconnected
    }
}
