using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents a native bulk archive query.
    /// </summary>
    /// <remarks>
    /// Use this class to initiate a special type of data archive query that can be
    /// bulk applied to a list of PI Data Archive points.  This type of data archive
    /// query can only retrieve data in chunks. All chunks have the same request time
    /// range, which is specified when the query is created, but individual chunks can
    /// have different chunk sizes. The size of a chunk is the number of points in it.
    /// All chunks for the same subrequest have the same number of points except the
    /// last one, which could have fewer points if the number of result points left was
    /// less than the chunk size. Chunk size is a fixed, queryconfiguration setting.
    /// 
    /// Unlike the standard archive query on the server, bulkarchivequery will decouple
    /// data retrieval from building dot net objects when querying back values.   With
    /// the standard archivequery its dot net objects will be built when executing the
    /// rpc.   With bulkarchivequery the rpc to fetch chunk will not build any dot net
    /// objects and the client will decide which in parallel chunk queried back ready
    /// for data retrieval.
    /// 
    /// Multiple subrequests can be added. The overall query is executed in the same way
    /// as described above for a single subrequest. The results from all subrequests are
    /// available in the same chunk.
    /// 
    /// </remarks>
    internal class BulkArchiveQuery : IDisposable
    {
        /// <summary>
        /// Shared across all instances so each query gets its own identifier for correlating trace
        /// entries.
        /// </summary>
        private static readonly IdentifierGenerator _idGen = new IdentifierGenerator();
        private BulkArchiveQueryArguments _args;
        private readonly StreamList _streams;
        private int _queryStarted;
        private TimeSpan? _keepAliveTime;
        private readonly TimestampArray
            _startTimes = new TimestampArray(),
            _endTimes = new TimestampArray();
        private readonly ushort _id;
        private TimeSpan? _operatinTimeoutOverride;

        /// <summary>
        /// _queryStarted is only ever 0 or 1; it is flipped with Interlocked so the first request
        /// is sent exactly once.
        /// </summary>
        private bool QueryStarted { get { return (_queryStarted == 1); } }

        internal BulkArchiveQuery(StreamList streams, BulkQueryConfiguration configuration)
        {
            _streams = streams;
            _args = new BulkArchiveQueryArguments(configuration.ChunkMode, configuration.ChunkSize,
                                                  configuration.CancelQueryOnChunkLimitExceeded, configuration.PercentOperationTimeout);
            // Timeout and keep-alive go through the property setters so the keep-alive is pushed
            // into the argument block as well as stored.
            OperationTimeoutOverride = configuration.OperationTimeoutOverride;
            QueryKeepAliveTime = configuration.QueryKeepAliveTimeOverride;

            // Used only to tag trace calls, so cancel, get-chunk and status entries for one query
            // can be matched up.
            _id = _idGen.GetNextIdentifier();
        }

        /// <summary>
        /// Retrieves the number of chunks that have been queried.
        /// </summary>
        public int ChunkCount { get { return _args.ChunkCount; } }

        /// <summary>
        /// Gets/sets the overridden value for the operation timeout to use when querying a PI Data Archive.
        /// </summary>
        public TimeSpan? OperationTimeoutOverride
        {
            get
            {
                return _operatinTimeoutOverride;
            }
            set
            {
                _operatinTimeoutOverride = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the query has finished or not.
        /// </summary>
        public bool QueryFinished { get; private set; }

        /// <summary>
        /// Gets whether the query is empty meaning that the define list of points to query on is empty.
        /// </summary>
        public bool IsEmptyQuery
        {
            get
            {
                // Reading this property has a side effect: an empty stream list marks the query
                // finished, so callers stop asking for chunks that can never come.
                if (_streams.Count == 0)
                {
                    QueryFinished = true;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets/sets the value that will be used to send keep-alives to the PI Data Archive while a
        /// bulk archive query is running on the server.
        /// </summary>
        public TimeSpan? QueryKeepAliveTime
        {
            get
            {
                return _keepAliveTime;
            }
            set
            {
                // A null value keeps null in the getter but still sends the configured minimum
                // keep-alive to the arguments, so the server always gets a concrete interval.
                _args.SetKeepAliveTime(value ?? BulkQueryConfiguration.MinKeepAliveTime);
                _keepAliveTime = value;
            }
        }

        private TimeSpan OperationTimeout
        {
            get
            {
                // A per-query override wins over the channel's timeout; with no override each
                // request uses whatever the channel has at that moment.
                var operationalTimeout = OperationTimeoutOverride;
                if (operationalTimeout == null)
                {
                    return _streams.Channel.OperationTimeout;
                }
                return operationalTimeout.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether there is an artificial event after the maximum number of results is obtained.
        /// </summary>
        public bool HasArtificialEvent { get; private set; }

        /// <summary>
        /// Gets the total number of values for all of the points in all subrequests.
        /// </summary>
        public int MaxEventCount { get; private set; }

        /// <summary>
        /// Gets a read only list of end times.
        /// </summary>
        public IReadOnlyList<DateTime> EndTimes
        {
            get { return _endTimes; }
        }

        /// <summary>
        /// Closes the query and releases resources.
        /// </summary>
        /// <remarks>
        /// If a query is in progress, this method will abort the query. If the query
        /// has not been started on the server, this method will not perform a rpc and
        /// just clean up any local resources in use for the query.
        /// </remarks>
        public void Dispose()
        {
            // The time arrays are released before the null check, so a second Dispose still
            // reaches them and they must tolerate repeated disposal.
            _startTimes.Dispose();
            _endTimes.Dispose();

            if (_args == null)
            {
                return;
            }

            // The server is told to cancel only when the first request has gone out and it
            // reported more chunks pending; otherwise only local state is freed, with no round
            // trip.
            if (!QueryStarted || _args.State != BulkArchiveQueryState.HasMoreChunks)
            {
                _args.Dispose();
                _args = null;
                return;
            }

            // Aborting before the chunk arguments are built makes the next chunk request act as a
            // cancel of the server-side query.
            _args.Abort();

            ExecutionTrace.TraceBulkQueryCancel(_id);
            using (var rpc = new OperationHandle(_streams.Channel, OperationTimeout))
            {
                using (var chunkArgs = _args.GetChunkArgs())
                {
                    BulkArchiveQueryResults results;
                    // The cancel result is disposed unread and a failure is only traced, so
                    // disposing never throws because of the server.
                    InvokeRPC(rpc, chunkArgs, out results);
                    results.Dispose();

                    if (rpc.Error != null)
                    {
                        ExecutionTrace.TracePINetException(rpc.Error);
                    }

                    _args.Dispose();
                    _args = null;
                }
            }
        }

        /// <summary>
        /// Invokes native rpc operation - getarcbulkquery and getarcbulkquerychunk.
        /// </summary>
        /// <param name="handle">Handle to perform native rpc operation.</param>
        /// <param name="chunkArgs">Paramaters to be passed to native rpc operation.</param>
        /// <param name="results">Results of getarcbulkquery and getarcbulkquerychunk.</param>
        /// <returns>Returns true if the state of query is still in progress, otherwise false.</returns>
        private bool InvokeRPC(OperationHandle handle, VariantTable chunkArgs, out BulkArchiveQueryResults results)
        {
            // The exchange sets the flag and returns its old value in one step: a 0 sends the
            // initial query with all subrequests and time ranges, a 1 asks for the next chunk.
            var queryStarted = (Interlocked.Exchange(ref _queryStarted, 1) == 1);
            if (queryStarted)
            {
                // If query is already started, invoke native rpc operation - GetArcBulkQueryChunk, to get chunks until all chunks are send across server.
                ServiceOperationFactory.Operations.GetArcBulkQueryChunk(handle, chunkArgs, out results);
            }
            else
            {
                // If query is not started, invoke native rpc operation - GetArcBulkQuery and pass required arguments so that query gets initiated.
                using (var functionArgs = _args.GetFunctionArgs())
                {
                    // The start and end arrays hold one entry per added subrequest, in the order
                    // the Add methods were called, and are sent only on this first call.
                    ServiceOperationFactory.Operations.GetArcBulkQuery(handle, _streams.Core, _startTimes,
                                                                       _endTimes, functionArgs, chunkArgs, out results);
                }
            }
            return queryStarted;
        }

        /// <summary>
        /// Gets the current chunk of query results from the server.
        /// </summary>
        /// <returns>Returns a chunk of the query results.</returns>
        public BulkArchiveQueryResults GetChunk()
        {
            ExecutionTrace.TraceBulkQueryGetChunk(_id);
            using (var rpc = new OperationHandle(_streams.Channel, OperationTimeout))
            {
                using (var chunkArgs = _args.GetChunkArgs())
                {
                    BulkArchiveQueryResults results;
                    var queryStarted = InvokeRPC(rpc, chunkArgs, out results);

                    // On failure the partial results are freed before throwing so no native
                    // buffers stay behind.
                    if (rpc.Error != null)
                    {
                        results.Dispose();

                        // If the initial query itself failed, the flag goes back to 0 so a retry
                        // sends the full query again instead of asking for a chunk of a query the
                        // server never started.
                        if (!queryStarted)
                        {
                            Interlocked.Exchange(ref _queryStarted, 0);
                        }

                        throw rpc.Error;
                    }

                    // Chunk arguments updated by the call are written back so the state reflects
                    // what the server returned before QueryFinished is worked out.
                    _args.SetChunkArgs(chunkArgs);

                    var status = new PIStatus((int)_args.State, PIObjectType.Unknown);
                    ExecutionTrace.TraceBulkQueryChunkStatus(_id, status);

                    // Only the NoMoreChunks state ends the query; a caller keeps calling until
                    // this turns true.
                    QueryFinished = (_args.State == BulkArchiveQueryState.NoMoreChunks);
                    return results;
                }
            }
        }

        /// <summary>
        /// Gets the current chunk of query results from the server asynchronously.
        /// </summary>
        /// <returns>Returns a task that completes when the current chunk of query results are available.</returns>
        public async Task<BulkArchiveQueryResults> GetChunkAsync()
        {
            ExecutionTrace.TraceBulkQueryGetChunk(_id);
            using (var handle = new AsyncOperationHandle(_streams.Channel, OperationTimeout))
            {
                using (var chunkArgs = _args.GetChunkArgs())
                {
                    BulkArchiveQueryResults results;
                    var queryStarted = InvokeRPC(handle, chunkArgs, out results);
                    // As in the synchronous path, a failed first request resets the started flag,
                    // so a retry sends the full query again.
                    try
                    {
                        await handle.AwaitAndThrowIfError(results).ConfigureAwait(continueOnCapturedContext: false);
                    }
                    catch
                    {
                        if (!queryStarted)
                        {
                            Interlocked.Exchange(ref _queryStarted, 0);
                        }
                        throw;
                    }

                    _args.SetChunkArgs(chunkArgs);

                    var status = new PIStatus((int)_args.State, PIObjectType.Unknown);
                    ExecutionTrace.TraceBulkQueryChunkStatus(_id, status);

                    QueryFinished = (_args.State == BulkArchiveQueryState.NoMoreChunks);
                    return results;
                }
            }
        }

        /// <summary>
        /// Adds a query for the value of all points at a single time.
        /// </summary>
        /// <param name="timestamp">The time at which the values are desired.</param>
        /// <param name="mode">How retrieved values are related to the specified time.</param>
        public void AddSingleEventRequest(DateTime timestamp, ArchiveMode mode)
        {
            ExecutionTrace.TraceBulkSingleEventRequest(_id);
            _startTimes.Add(timestamp);
            // MinValue fills the end slot so the end array keeps one entry per subrequest even
            // when there is no range.
            _endTimes.Add(DateTime.MinValue);
            _args.AddSingleEventRequest(mode);
        }

        /// <summary>
        /// Adds an event query for the value of all points at multiple times.
        /// </summary>
        /// <param name="timestamps">Times on which events should be retrieved.</param>
        /// <param name="modes">How retrieved values are related to the specified times.</param>
        public void AddMultipleEventsRequest(IReadOnlyList<DateTime> timestamps, IReadOnlyList<ArchiveMode> modes)
        {
            ExecutionTrace.TraceBulkMultipleEventsRequest(_id);
            // Every timestamp goes into the start array but only one end entry is added, so for
            // this request the two arrays no longer stay the same length.
            _startTimes.AddRange(timestamps);
            _endTimes.Add(DateTime.MinValue);
            _args.AddMultipleEventsRequest(modes);
        }

        /// <summary>
        /// Adds an event query for a specified time range, ignoring events that did not pass a specified filter.
        /// </summary>
        /// <param name="startTime">The time at which to start retrieving events.</param>
        /// <param name="endTime">The last time at which to retrieve events.</param>
        /// <param name="maxEvents">The maximum number of events to retrieve for each point.</param>
        /// <param name="outside">Determines what results to return. True for exceptions, false for compression.</param>
        /// <param name="artificialEvent">
        /// True to request an artificial event after retrieving the maxEvents events,
        /// otherwise, the instance is set to an indeterminate state.
        /// </param>
        public void AddCompressedEventsRequest(DateTime startTime, DateTime endTime, int maxEvents, bool outside,
                                               bool artificialEvent)
        {
            ExecutionTrace.TraceBulkCompressedEventsRequest(_id);
            _startTimes.Add(startTime);
            _endTimes.Add(endTime);
            // These properties hold only the last compressed request added; a later one overwrites
            // them.
            HasArtificialEvent = artificialEvent;
            // One extra slot is asked for so the artificial event fits past the caller's limit;
            // maxEvents 100 with an artificial event sends 101.
            MaxEventCount = (HasArtificialEvent ? (maxEvents + 1) : maxEvents);
            _args.AddCompressedEventsRequest(MaxEventCount, outside);
        }

        /// <summary>
        /// Adds an event query for a specified time range, ignoring events that did not pass a specified filter.
        /// </summary>
        /// <param name="startTime">The time at which to start retrieving events.</param>
        /// <param name="endTime">The last time at which to retrieve events.</param>
        /// <param name="maxEvents">The maximum number of events to retrieve for each point.</param>
        /// <param name="outside">Determines what results to return. True for exceptions, false for compression.</param>
        /// <param name="artificialEvent">
        /// True to request an artificial event after retrieving the maxEvents events,
        /// otherwise, the instance is set to an indeterminate state.
        /// </param>
        /// <param name="expression">The expression to apply for the filtering operation.</param>
        /// <param name="showFiltered">
        /// Determines if this service should return the discarded values.
        /// Only the number of discarded rows will return otherwise.
        /// </param>
        public void AddCompressedFilteredEventsRequest(DateTime startTime, DateTime endTime, int maxEvents, bool outside,
                                                       bool artificialEvent, string expression, bool showFiltered)
        {
            ExecutionTrace.TraceBulkCompressedFilteredEventsRequest(_id);
            _startTimes.Add(startTime);
            _endTimes.Add(endTime);
            HasArtificialEvent = artificialEvent;
            MaxEventCount = (HasArtificialEvent ? (maxEvents + 1) : maxEvents);
            _args.AddCompressedFilteredEventsRequest(MaxEventCount, outside, expression, showFiltered);
        }

        /// <summary>
        /// Adds an interpolated event query for a specified time range of points.
        /// </summary>
        /// <param name="startTime">The time at which to start retrieving events.</param>
        /// <param name="endTime">The last time at which to retrieve events.</param>
        /// <param name="eventCount">
        /// Number of events or intervals to retrieve for each point. This value
        /// must be strictly greater than 1. It is the number of points plus
        /// 1 minus the number of intervals.
        /// </param>
        public void AddInterpolatedEventsRequest(DateTime startTime, DateTime endTime, int eventCount)
        {
            ExecutionTrace.TraceBulkInterpolatedEventsRequest(_id);
            _startTimes.Add(startTime);
            _endTimes.Add(endTime);
            _args.AddInterpolatedEventsRequest(eventCount);
        }

        /// <summary>
        /// Adds an interpolated event query for a specified time range of points.
        /// </summary>
        /// <param name="startTime">The time at which to start retrieving events.</param>
        /// <param name="endTime">The last time at which to retrieve events.</param>
        /// <param name="eventCount">
        /// Number of events or intervals to retrieve for each point. This value
        /// must be strictly greater than 1. It is the number of points plus
        /// 1 minus the number of intervals.
        /// </param>
        /// <param name="expression">The expression to apply for the filtering operation.</param>
        /// <param name="showFiltered">
        /// Determines if this service should return the discarded values.
        /// Only the number of discarded rows will return otherwise.
        /// </param>
        public void AddInterpolatedFilteredEventsRequest(DateTime startTime, DateTime endTime, int eventCount,
                                                         string expression, bool showFiltered)
        {
            ExecutionTrace.TraceBulkInterpolatedFilteredEventsRequest(_id);
            _startTimes.Add(startTime);
            _endTimes.Add(endTime);
            _args.AddInterpolatedFilteredEventsRequest(eventCount, expression, showFiltered);
        }

        /// <summary>
        /// Adds a query for values based on a list of timestamps specified for a list of points.
        /// </summary>
        /// <param name="eventTimes">The time for which to start retrieving events.</param>
        public void AddTimedEventsRequest(IReadOnlyList<DateTime> eventTimes)
        {
            ExecutionTrace.TraceBulkTimedEventsRequest(_id);
            // The first and last timestamps give the range, so eventTimes must hold at least one
            // entry; an empty list throws, and the list is taken to be in time order.
            _startTimes.Add(eventTimes[0]);
            _endTimes.Add(eventTimes[eventTimes.Count - 1]);
            _args.AddTimedEventsRequest(eventTimes);
        }

        /// <summary>
        /// Adds a query for values based on a list of timestamps specified for a list of points, ignoring events
        /// that did not pass a specified filter.
        /// </summary>
        /// <param name="eventTimes">The time for which to start retrieving events.</param>
        /// <param name="maxCount">
        /// The maximum number of events or intervals to retrieve per timestamp, for each point.
        /// </param>
        /// <param name="expression">The expression to apply for the filtering operation.</param>
        /// <param name="showFiltered">
        /// Determines if this service should return the discarded values.
        /// Only the number of discarded rows will return otherwise.
        /// </param>
        public void AddTimedFilteredEventsRequest(IReadOnlyList<DateTime> eventTimes, int maxCount, string expression,
                                                  bool showFiltered)
        {
            ExecutionTrace.TraceBulkTimedFilteredEventsRequest(_id);
            _startTimes.Add(eventTimes[0]);
            _endTimes.Add(eventTimes[eventTimes.Count - 1]);
            _args.AddTimedFilteredEventsRequest(eventTimes, maxCount, expression, showFiltered);
        }

        /// <summary>
        /// Adds an event query for a specified time range of points, ignoring events that did not
        /// pass a specified filter.
        /// </summary>
        /// <param name="startTime">The time at which to start retrieving events.</param>
        /// <param name="endTime">The last time at which to retrieve events.</param>
        /// <param name="maxEvents">The maximum number of events to retrieve for each point.</param>
        /// <param name="intervalCount">
        /// The count of intervals to be used to partition the interval between user defined
        /// start and end times. This count determines the boundaries of single plot subquery
        /// that is generated for each web API service request. For example, if set to one, a
        /// single plot subquery is generated to retrieve both the starting and ending plot values
        /// for the entire interval. If set to two, two plot subqueries are generated, one to take
        /// the first half of the interval to retrieve plot events, another to take the second half
        /// of the interval to retrieve plot events.
        /// </param>
        public void AddPlotEventsRequest(DateTime startTime, DateTime endTime, int maxEvents, int intervalCount)
        {
            ExecutionTrace.TraceBulkPlotEventsRequest(_id);
            _startTimes.Add(startTime);
            _endTimes.Add(endTime);
            _args.AddPlotEventsRequest(maxEvents, intervalCount);
        }

        /// <summary>
        /// Adds a query for the computed summary for each point, using event values, over a given time range.
        /// </summary>
        /// <param name="summaryType">The summary or summaries to calculate.</param>
        /// <param name="times">The beginning time and end time of each interval.</param>
        /// <param name="intervals">The duration of each interval.</param>
        /// <param name="reverse">If true, process events in time-reverse order.</param>
        /// <param name="calculationBasis">The method by which data for each interval will be calculated.</param>
        public void AddSummariesRequest(SummariesType summaryType, IReadOnlyList<DateTime> times,
                                        IReadOnlyList<int> intervals, bool reverse, CalculationBasis calculationBasis)
        {
            ExecutionTrace.TraceBulkFilteredSummariesRequest(_id);
            // Summary ranges travel in the times list, so both slots here are MinValue only to
            // keep one entry per subrequest.
            _startTimes.Add(DateTime.MinValue);
            _endTimes.Add(DateTime.MinValue);
            _args.AddSummariesRequest(summaryType, times, intervals, reverse, calculationBasis);
        }

        /// <summary>
        /// Adds a query for the computed summary for each point, using event values, ignoring events that did
        /// not pass a specified filter, over a given time range.
        /// </summary>
        /// <param name="summaryType">The summary or summaries to calculate.</param>
        /// <param name="times">The beginning time and end time of each interval.</param>
        /// <param name="intervals">The duration of each interval.</param>
        /// <param name="reverse">If true, process events in time-reverse order.</param>
        /// <param name="calculationBasis">The method by which data for each interval will be calculated.</param>
        /// <param name="expression">The filter expression to apply.</param>
        /// <param name="sampleType">Type of sample to use for the filter evaluations.</param>
        /// <param name="filterTimes">The beginning time and end time of each filter evaluation sample interval.</param>
        /// <param name="filterIntervals">The duration of each filter evaluation sample interval.</param>
        public void AddFilteredSummariesRequest(SummariesType summaryType, IReadOnlyList<DateTime> times,
                                                IReadOnlyList<int> intervals, bool reverse,
                                                CalculationBasis calculationBasis, string expression,
                                                SampleType sampleType, IReadOnlyList<DateTime> filterTimes,
                                                IReadOnlyList<int> filterIntervals)
        {
            ExecutionTrace.TraceBulkFilteredSummariesRequest(_id);
            _startTimes.Add(DateTime.MinValue);
            _endTimes.Add(DateTime.MinValue);
            _args.AddSummariesFilteredRequest(summaryType, times, intervals, reverse, calculationBasis, expression,
                                              sampleType, filterTimes, filterIntervals);
        }
    }
}
