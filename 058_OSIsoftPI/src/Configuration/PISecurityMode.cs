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
        Trust
    }
}
