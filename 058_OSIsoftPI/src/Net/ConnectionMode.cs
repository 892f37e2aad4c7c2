namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The PI Connector connection mode.
    /// </summary>
    public enum ConnectionMode
    {
        /// <summary>
        /// Not connected.
        /// </summary>
        None,

        /// <summary>
        /// Connected with SSPI mode & implicit login
        /// </summary>
        SSPI_Implicit,

        /// <summary>
        /// Connected with SSPI mode & explicit login
        /// </summary>
        SSPI_Explicit,
        
        /// <summary>
        /// Connected with legacy security mode & explicit login
        /// </summary>
        Legacy_Explicit,

        /// <summary>
        /// Connected with legacy security mode & trust mode login
        /// </summary>
        Legacy_Trust
    } // ConnectionMode
}
