namespace OSIsoft.AN.Service
{
    using System;

    /// <summary>
    /// A representation of the status of a client connection to an Analysis Engine Service
    /// </summary>
    internal interface IANServiceConnectionInfo
    {
        /// <summary>
        /// Gets the connection status.
        /// </summary>
        ANServiceConnectionStatus ConnectionStatus { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is connected to the service.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets the time when the connection was reported.
        /// </summary>
        DateTime StatusSince { get; }
    }
}
