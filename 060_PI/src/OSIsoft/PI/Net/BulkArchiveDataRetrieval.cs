using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines a bulk archive query to efficiently retrieve many time-weighted events from the PI Data Archive.
    /// </summary>
    public interface IPIGTableBulk
    {
        /// <summary>
        /// Gets the internal change counter that reflects the version number since the last
        /// refresh of the query state, or zero if the query has never been refreshed.
        /// </summary>
        long ChangeCounter { get; }

        /// <summary>
        /// Gets the connection object associated with this bulk query.
        /// </summary>
        ClientChannel Channel { get; }

        /// <summary>
        /// Gets the collection of input criteria for tags used to fetch tag information.
        /// </summary>
        IReadOnlyList<BulkSearchFilter> SearchFilter { get; }

        /// <summary>
        /// Forces a re-fetch of cached bulk query data from the server.
        /// </summary>
        /// <returns>A value indicating whether the bulk query cache was updated.</returns>
        bool Refresh();
    }

    /// <summary>
    /// Defines the approach to partitioning bulk archive data
    /// for progressive consumption in chunks.
    /// </summary>
    public enum BulkChunkMode
    {
        /// <summary>
        /// Tags are mixed together in a single chunk until the amount of
        /// events retrieved reaches a certain number.
        /// </summary>
        TagCount = 0,

        /// <summary>
        /// The tags are mixed together in a single chunk until the amount
        /// of events retrieved reaches a certain number times the tag
        /// count.
        /// </summary>
        TagEventCount = 1,

        /// <summary>
        /// A separate chunk is retrieved for each tag.
        /// </summary>
        ChunkEventCount = 2,
    }

    /// <summary>
    /// Defines a state of a bulk data query.
    /// </summary>
    public enum BulkArchiveQueryState
    {
        /// <summary>
        /// The query has not been executed.
        /// </summary>
        NotExecuted = 0,

        /// <summary>
        /// The query has more chunks.
        /// </summary>
        HasMoreChunks = -30411,

        /// <summary>
        /// The query has no more chunks.
        /// </summary>
        NoMoreChunks = -30409,
    }

    /// <summary>
    /// Defines a delegate for parsing the results
    /// of a bulk archive query.
    /// </summary>
    /// <typeparam name="T">The type of event result produced from the query.</typeparam>
    /// <param name="results">The handler for the result of the query.</param>
    /// <param name="query">The query being executed.</param>
    /// <returns>The collection of event results from the query.</returns>
    internal delegate IEnumerable<T> BulkArchiveQueryResultParser<out T>(BulkArchiveQueryResults results, BulkArchiveQuery query);
}
