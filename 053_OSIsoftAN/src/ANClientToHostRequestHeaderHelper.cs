namespace OSIsoft.AN
{
    /// <summary>
    ///     This is a helper class to work with the request client header.  It define key-name pairs used in the header.
    /// </summary>
    public static class ANClientToHostRequestHeaderHelper
    {
        /// <summary>
        ///     The XML tag representing the header name for the client version.
        /// </summary>
        public const string ClientVersionHeaderName = "ClientVersionHeader";

        /// <summary>
        ///     The XML Tag representing the header client version.
        /// </summary>
        public const string ClientVersionKey = "ClientVersion";

        /// <summary>
        ///     The XML namespace used to identify the client version.
        /// </summary>
        public const string ClientVersionHeaderNamespace = "ClientVersionHeaderNamespace";
    }
}
