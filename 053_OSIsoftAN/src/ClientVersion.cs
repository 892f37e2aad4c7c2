namespace OSIsoft.AN
{
    /// <summary>
    /// This is a container for storing client version identifiers for SOAP WCF messages.
    /// Typically, all these versions are lower that the client version on the host (from where the SOAP request is coming).
    /// The only exclusion is <see cref="CurrentClientVersion"/>.
    /// </summary>
    internal static class ClientVersion
    {
        // AF 2.9.0

        internal const int ClientVersion29 = ((2 * 100 + 9) * 100 + 0) * 100;

        // AF 2.9.5
        internal const int ClientVersion295 = ((2 * 100 + 9) * 100 + 5) * 100;

        // AF 2.10.0
        internal const int ClientVersion210 = ((2 * 100 + 10) * 100 + 0) * 100;

        // AF 2.10.5
        internal const int ClientVersion2105 = ((2 * 100 + 10) * 100 + 5) * 100;

        // AF 2.10.6
        internal const int ClientVersion2106 = ((2 * 100 + 10) * 100 + 6) * 100;

        /// <summary>
        /// This is the last client version recognized by this assembly.
        /// </summary>
        internal const int CurrentClientVersion = ClientVersion2106;
    }
}
