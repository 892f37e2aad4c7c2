namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines a type of bulk summary query.
    /// </summary>
    internal enum BulkSummaryQueryType
    {
        /// <summary>
        /// Summarizes events for time-weighted streams.
        /// </summary>
        /// <remarks>
        /// This is currently the only valid type of bulk summary query.
        /// </remarks>
        Summary = 0,

        /// <summary>
        /// Summarizes events for streams after applying a filter function.
        /// </summary>
        /// <remarks>
        /// You can currently not execute a filtered bulk summary query
        /// with the COM PI Data Archive Client API, this enum constant
        /// is reserved for future use.
        /// </remarks>
        FilteredSummary = 1,

        /// <summary>
        /// Summarizes events for streams after applying a calculation function.
        /// </summary>
        /// <remarks>
        /// You can currently not execute a function calculation bulk summary query
        /// with the COM PI Data Archive Client API, this enum constant
        /// is reserved for future use.
        /// </remarks>
        ExpressionSummary = 2,
    }
}
