namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Cache status of an analysis attribute
    /// </summary>
    internal enum ANAttributeCacheStatus
    {
        /// <summary>
        /// Attribute is not cached
        /// </summary>
        NotCached,

        /// <summary>
        /// Attribute caching is not supported
        /// </summary>
        NotSupported,

        /// <summary>
        /// Attribute is cached and used as an input
        /// </summary>
        CachedAsInput,

        /// <summary>
        /// Attribute is cached and used as an output
        /// </summary>
        CachedAsOutput,

        /// <summary>
        /// Attribute caching failed because it is used as an input and an output and the max data values were reached
        /// </summary>
        FailedToCache,

        /// <summary>
        /// Attribute caching failed because the attribute data could not be read or resolved
        /// </summary>
        FailedToRetrieveData,
    }
}
