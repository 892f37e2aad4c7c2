using System;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Represents the connection information for an IANAnalysisService instance.
    /// </summary>
    internal class ANServiceConnectionInfo : IANServiceConnectionInfo
    {
        /// <summary>
        /// Shared instance for the unknown state, with DateTime.MinValue as its start time.
        /// </summary>
        public static IANServiceConnectionInfo UnknownConnectionState
        {
            get { return UnknownState; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANServiceConnectionInfo" /> class.
        /// </summary>
        /// <remarks>
        /// There is no provision for establishing an initial "unknown" connection because it is invalid to say something is unknown
        /// when it has been actively disconnected.    
        /// </remarks>
        /// <param name="status">
        /// The current connection status of the service.
        /// </param>
        /// <param name="statusSince">
        /// The time at which the service transitioned to it's current status.
        /// </param>
        public ANServiceConnectionInfo(ANServiceConnectionStatus status, DateTime statusSince)
        {
            ConnectionStatus = status;
            StatusSince = statusSince;
        }

        /// <summary>
        /// Gets the current connection status of the service.
        /// </summary>
        public ANServiceConnectionStatus ConnectionStatus { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the service is connected.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Only Connected counts; Unknown and every other status read as not connected.
                return ConnectionStatus == ANServiceConnectionStatus.Connected;
            }
        }

        /// <summary>
        /// Gets the time at which the service transitioned to it's current status.
        /// </summary>
        public DateTime StatusSince { get; private set; }

        private static readonly IANServiceConnectionInfo UnknownState = 
            new ANServiceConnectionInfo(ANServiceConnectionStatus.Unknown, DateTime.MinValue);
    }
}
