namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// Security mode
    /// </summary>
    public enum PISecurityMode
    {
        /// <summary>
        /// The uninitialized security mode
        /// </summary>
        Unknown,
        /// <summary>
        /// Windows domain authentication. Like explicit but it needs
        /// credentials. Like implicit but you can provide credentials.
        /// </summary>
        Windows,

        /// <summary>
        /// Trust authentication mode by matching client to server's
        /// name and IP address.
        /// </summary>
        Trust,

        // The names the newer connection code and the directory providers use for the same two modes.

        /// <summary>
        /// Windows (SSPI) authentication.
        /// </summary>
        WindowsAuthentication = Windows,
        /// <summary>
        /// Windows (SSPI) authentication.
        /// </summary>
        Sspi = Windows,
        /// <summary>
        /// Windows authentication through Kerberos, tried first by default.
        /// </summary>
        Kerberos = Windows,
        /// <summary>
        /// The protocol id 1 of a connection attempt: the secure (SSPI) protocol.
        /// </summary>
        Https = Windows,
        /// <summary>
        /// Trust authentication.
        /// </summary>
        LegacyTrust = Trust,
        /// <summary>
        /// Trust authentication, as the directory's "Trust" option names it.
        /// </summary>
        UserDefined = Trust,
        /// <summary>
        /// Trust authentication, tried after Windows authentication by default.
        /// </summary>
        Implicit = Trust,
        /// <summary>
        /// The protocol id 2 of a connection attempt: the trust protocol.
        /// </summary>
        Http = Trust
    }
}
