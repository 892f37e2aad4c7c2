namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines a list of possible connection modes.
    /// </summary>
    /// <remarks>
    /// Defines the mode for establishing a connection.
    /// </remarks>
    public enum ConnectionMode
    {
        /// <summary>
        /// A connection does not exist.
        /// </summary>
        None = 0,

        /// <summary>
        /// The connection server uses SSPI (Windows).
        /// The account used is based on the Windows ID making the connection.
        /// </summary>
        SSPI_Implicit = 1,

        /// <summary>
        /// The connection server also uses SSPI (Windows).
        /// The account used is based on the Windows ID making the connection.
        /// </summary>
        SSPI_Explicit = 2,

        /// <summary>
        /// The connection server does not use SSPI (Windows).
        /// The login name or password are encrypted and sent across the network to the data server.
        /// </summary>
        Legacy_Explicit = 3,

        /// <summary>
        /// The connection server does not use SSPI (Windows).
        /// A file is used to pass the login name (and hostname) to the data server from a trustworthy host.
        /// </summary>
        Legacy_Trust = 4,
    }


    /// <summary>
    /// Defines the connection preference to use when secondary servers are involved.
    /// </summary>
    public enum ConnectionPreference
    {
        /// <summary>
        /// The connection preference is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Connect to the server with which the client last had a connection.
        /// </summary>
        Reconnect = 1,

        /// <summary>
        /// Connect to a server with the next higher server priority than the one with which the client last had a connection.
        /// </summary>
        NextPriority = 2,

        /// <summary>
        /// Connect to the highest priority server in the server list.
        /// </summary>
        HighestPriority = 3,

        /// <summary>
        /// Try to connect to a primary server; otherwise, try any server.
        /// </summary>
        PreferPrimary = 4,

        /// <summary>
        /// Try to connect to a primary server; otherwise, fail.
        /// </summary>
        RequirePrimary = 5,
    }

    /// <summary>
    /// Defines a list of status codes that describe possible server connection results.
    /// </summary>
    public enum ConnectionResult
    {
        /// <summary>
        /// The connection succeeded.
        /// </summary>
        Success = 0,

        /// <summary>
        /// The connection failed.
        /// </summary>
        Fail = 1,

        /// <summary>
        /// The connection is not allowed.
        /// </summary>
        NotAllowed = 2,

        /// <summary>
        /// The connection was not tried.
        /// </summary>
        NotTried = 3,

        /// <summary>
        /// The connection is not supported.
        /// </summary>
        NotSupported = -10008,
    }
}
