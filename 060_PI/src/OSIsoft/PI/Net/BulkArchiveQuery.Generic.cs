/*
 * Wraps an untyped bulk archive query and turns each chunk's raw results into typed items through
 * a delegate given at construction. GetChunk and GetChunkAsync fetch the next chunk from the
 * wrapped query and pass both the results and the query itself to that delegate. The Add methods,
 * the timeout and keep-alive settings and Dispose keep no state of their own: each one goes
 * straight to the wrapped query, which this object creates and owns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A bulk archive query over the streams of a list: the requests are run for every stream,
    /// one chunk of streams at a time. Each chunk's results come back as the items the query was
    /// built to make.
    /// </summary>
    /// <typeparam name="T">What one item of a chunk is (one stream's events, summaries, ...).</typeparam>
    public sealed class BulkArchiveQuery<T> : IDisposable
    {
        /// <summary>
        /// The untyped query that holds the streams, the requests and the chunk state; it is built
        /// in the constructor and disposed by Dispose, so nothing else should dispose it.
        /// </summary>
        private readonly BulkArchiveQuery _query;
        /// <summary>
        /// Converts one chunk's results into items; it is also handed the query, so the conversion
        /// can use what the query holds.
        /// </summary>
        private readonly Func<BulkArchiveQueryResults, BulkArchiveQuery, IEnumerable<T>> _items;

        /// <summary>
        /// The caller picks the conversion, so the same class serves any item type, such as one
        /// stream's events or summaries.
        /// </summary>
        internal BulkArchiveQuery(StreamList streams, BulkQueryConfiguration configuration,
            Func<BulkArchiveQueryResults, BulkArchiveQuery, IEnumerable<T>> items)
        {
            _query = new BulkArchiveQuery(streams, configuration);
            _items = items;
        }

        /// <summary>
        /// True once the server has sent the last chunk.
        /// </summary>
        public bool QueryFinished => _query.QueryFinished;

        public bool IsEmptyQuery => _query.IsEmptyQuery;

        public int ChunkCount => _query.ChunkCount;

        /// <summary>
        /// Both accessors read and write the wrapped query's value, so this wrapper never holds a
        /// copy that could go stale.
        /// </summary>
        public TimeSpan? OperationTimeoutOverride
        {
            get { return _query.OperationTimeoutOverride; }
            set { _query.OperationTimeoutOverride = value; }
        }

        public TimeSpan? QueryKeepAliveTime
        {
            get { return _query.QueryKeepAliveTime; }
            set { _query.QueryKeepAliveTime = value; }
        }

        /// <summary>
        /// The items of the next chunk.
        /// </summary>
        public IEnumerable<T> GetChunk() => _items(_query.GetChunk(), _query);

        /// <summary>
        /// ConfigureAwait(false) lets the conversion after the await run without the caller's
        /// synchronization context; the conversion itself is not asynchronous.
        /// </summary>
        public async Task<IEnumerable<T>> GetChunkAsync() => _items(await _query.GetChunkAsync().ConfigureAwait(false), _query);

        /// <summary>
        /// Like the Add methods below it, this forwards its arguments unchanged, so any checking of
        /// them happens in the wrapped query.
        /// </summary>
        internal void AddSingleEventRequest(DateTime timestamp, ArchiveMode mode) => _query.AddSingleEventRequest(timestamp, mode);

        internal void AddMultipleEventsRequest(IReadOnlyList<DateTime> timestamps, IReadOnlyList<ArchiveMode> modes) => _query.AddMultipleEventsRequest(timestamps, modes);

        internal void AddCompressedEventsRequest(DateTime startTime, DateTime endTime, int maxEvents, bool outside, bool artificialEvent) => _query.AddCompressedEventsRequest(startTime, endTime, maxEvents, outside, artificialEvent);

        internal void AddCompressedFilteredEventsRequest(DateTime startTime, DateTime endTime, int maxEvents, bool outside, bool artificialEvent, string expression, bool showFiltered) => _query.AddCompressedFilteredEventsRequest(startTime, endTime, maxEvents, outside, artificialEvent, expression, showFiltered);

        internal void AddInterpolatedEventsRequest(DateTime startTime, DateTime endTime, int eventCount) => _query.AddInterpolatedEventsRequest(startTime, endTime, eventCount);

        internal void AddInterpolatedFilteredEventsRequest(DateTime startTime, DateTime endTime, int eventCount, string expression, bool showFiltered) => _query.AddInterpolatedFilteredEventsRequest(startTime, endTime, eventCount, expression, showFiltered);

        internal void AddTimedEventsRequest(IReadOnlyList<DateTime> eventTimes) => _query.AddTimedEventsRequest(eventTimes);

        internal void AddTimedFilteredEventsRequest(IReadOnlyList<DateTime> eventTimes, int maxCount, string expression, bool showFiltered) => _query.AddTimedFilteredEventsRequest(eventTimes, maxCount, expression, showFiltered);

        internal void AddPlotEventsRequest(DateTime startTime, DateTime endTime, int maxEvents, int intervalCount) => _query.AddPlotEventsRequest(startTime, endTime, maxEvents, intervalCount);

        /// <summary>
        /// Summary requests take parallel lists of times and intervals, which are passed through as
        /// they are.
        /// </summary>
        internal void AddSummariesRequest(SummariesType summaryType, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool reverse, CalculationBasis calculationBasis) => _query.AddSummariesRequest(summaryType, times, intervals, reverse, calculationBasis);

        internal void AddFilteredSummariesRequest(SummariesType summaryType, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool reverse, CalculationBasis calculationBasis, string expression, SampleType sampleType, IReadOnlyList<DateTime> filterTimes, IReadOnlyList<int> filterIntervals) => _query.AddFilteredSummariesRequest(summaryType, times, intervals, reverse, calculationBasis, expression, sampleType, filterTimes, filterIntervals);

        /// <summary>
        /// Disposing the wrapper disposes the wrapped query, so the wrapper must not be used
        /// afterwards.
        /// </summary>
        public void Dispose() => _query.Dispose();
    }
}
