namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Specify the type of data that is retrieved on a request
    /// </summary>
    internal enum ANDataRetrievalMode
    {
        /// <summary>
        /// The request should retrieve all the data within the specified time range
        /// </summary>
        CompleteRange,

        /// <summary>
        /// the request should retrieve data only within inputs required by the analysis rule to perfom fixed number of executions.
        /// </summary>
        FixedPartialRange,

        /// <summary>
        /// the request should retrieve recent data within inputs required by the analysis rule to perfom calculations 
        /// for all subsequent events
        /// </summary>
        AdaptivePartialRange,

        /// <summary>
        /// The name callers use for <see cref="CompleteRange"/>: the whole range in one request.
        /// </summary>
        NonPartialRange = CompleteRange,

        /// <summary>
        /// All the data of every input is loaded, even where the cache already holds it.
        /// </summary>
        PreloadAll = 3,

        /// <summary>
        /// No retrieval mode is asked for (a preview run).
        /// </summary>
        None = 4,
    }
}
