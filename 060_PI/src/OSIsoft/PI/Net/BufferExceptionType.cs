namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Denotes the type of exception that occurred with a buffered operation
    /// </summary>
    internal enum BufferExceptionType
    {
        /// <summary>
        /// The exception type is unknown
        /// </summary>
        Default = 0,

        /// <summary>
        /// Exception type is general
        /// </summary>
        General = 1,
        /// <summary>
        /// Exception type is server offline
        /// </summary>
        Offline = 2,
        /// <summary>
        /// Exception type is other
        /// </summary>
        Other = 3,
        /// <summary>
        /// Exception type is configuration
        /// </summary>
        Configuration = 4,
        /// <summary>
        /// Exception type is a timeout
        /// </summary>
        Timeout = 5,
        /// <summary>
        /// Exception type is invalid object
        /// </summary>
        InvalidObject = 6,
        /// <summary>
        /// Exception type is PINetMgr Down
        /// </summary>
        PINetMgrDown = 7
    }
}
