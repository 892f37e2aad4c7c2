/*
 * Owns the native handles behind a bulk archive query. BulkArchiveQueryArguments holds the
 * argument handle: its constructor sets the chunking mode and time-limit share, each Add method
 * appends one request (expressions become bytes, times become PI ticks), and chunk arguments move
 * in and out through variant tables. BulkArchiveQueryResults holds one chunk's result handle and
 * shares it with the views made from it by reference counting, so the native memory lives until
 * the object and every view have let go. BulkSummariesView owns one stream's native summaries and
 * frees them on Dispose. Most native calls pass their status through PIStatus.ThrowIfBad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The native arguments of a bulk archive query: how it is cut into chunks and the requests
    /// (functions) it runs for every stream.
    /// </summary>
    internal sealed class BulkArchiveQueryArguments : IDisposable
    {
        /// <summary>
        /// The share of the operation timeout a chunk may take, in percent.
        /// </summary>
        public static int DefaultPercentOperationTimeout = 95;

        /// <summary>
        /// The native handle. Dispose sets it to zero, and Pointer then turns any further use into
        /// ObjectDisposedException.
        /// </summary>
        private IntPtr _pointer;

        public BulkArchiveQueryArguments(BulkChunkMode chunkMode, int chunkSize, bool cancelQueryOnChunkLimitExceeded, int percentOperationTimeout)
        {
            _pointer = BulkDataAccess.ConstructQueryArguments();
            // The inverse of the cancel flag: cancel true gives 0 and cancel false gives 1. It
            // goes to both event-count modes and to the time limit, but not to the tag-count mode.
            int continueChunking = cancelQueryOnChunkLimitExceeded ? 0 : 1;
            // Any mode other than TagCount and TagEventCount falls through to the total
            // event-count setting.
            switch (chunkMode)
            {
                case BulkChunkMode.TagCount:
                    PIStatus.ThrowIfBad(BulkDataAccess.SetTagCountMode(_pointer, chunkSize));
                    break;
                case BulkChunkMode.TagEventCount:
                    PIStatus.ThrowIfBad(BulkDataAccess.SetEventCountTagMode(_pointer, chunkSize, continueChunking));
                    break;
                default:
                    PIStatus.ThrowIfBad(BulkDataAccess.SetEventCountTotalMode(_pointer, chunkSize, continueChunking));
                    break;
            }
            // The time limit is set in every mode, after the chunk mode has been set.
            PIStatus.ThrowIfBad(BulkDataAccess.SetTimeLimitPercent(_pointer, percentOperationTimeout, continueChunking));
        }

        /// <summary>
        /// Every member below goes through this property, so use after Dispose fails here and never
        /// reaches native code with a zero handle.
        /// </summary>
        private IntPtr Pointer => _pointer != IntPtr.Zero ? _pointer : throw new ObjectDisposedException(GetType().Name);

        /// <summary>
        /// The native chunk status is cast directly to the enum, so the two must keep the same
        /// numbering.
        /// </summary>
        public BulkArchiveQueryState State => (BulkArchiveQueryState)BulkDataAccess.GetChunkStatus(Pointer);

        public int ChunkCount => BulkDataAccess.GetChunkNumber(Pointer);

        /// <summary>
        /// The keep-alive is truncated to whole seconds: 90.7 s becomes 90, and anything under one
        /// second becomes 0.
        /// </summary>
        public void SetKeepAliveTime(TimeSpan keepAlive) => PIStatus.ThrowIfBad(BulkDataAccess.SetKeepAliveTime(Pointer, (int)keepAlive.TotalSeconds));

        /// <summary>
        /// Unlike the other calls, the status of the abort call is not checked.
        /// </summary>
        public void Abort() => BulkDataAccess.Abort(Pointer);

        /// <summary>
        /// The arguments of the next chunk; the caller owns the table.
        /// </summary>
        public VariantTable GetChunkArgs()
        {
            PIStatus.ThrowIfBad(BulkDataAccess.GetChunkArgs(Pointer, out IntPtr args));
            // The table wraps the handle the native call returned, so the caller must dispose the
            // table.
            return new VariantTable(args, true);
        }

        /// <summary>
        /// Takes the chunk arguments the server answered with.
        /// </summary>
        public void SetChunkArgs(VariantTable args) => PIStatus.ThrowIfBad(BulkDataAccess.SetChunkArgs(Pointer, args.Pointer));

        /// <summary>
        /// The requests of the query; the caller owns the table.
        /// </summary>
        public VariantTable GetFunctionArgs()
        {
            PIStatus.ThrowIfBad(BulkDataAccess.GetFunctionArgs(Pointer, out IntPtr args));
            return new VariantTable(args, true);
        }

        public void AddSingleEventRequest(ArchiveMode mode) => PIStatus.ThrowIfBad(BulkDataAccess.AddSingleEventRequest(Pointer, (int)mode));

        /// <summary>
        /// Makes one native call per mode, so three modes add three requests and an empty list adds
        /// none. Only the modes reach these arguments.
        /// </summary>
        public void AddMultipleEventsRequest(IReadOnlyList<ArchiveMode> modes)
        {
            foreach (var mode in modes)
            {
                PIStatus.ThrowIfBad(BulkDataAccess.AddMultipleEventsRequest(Pointer, (int)mode));
            }
        }

        /// <summary>
        /// When outside is true the inclusive list call is used, otherwise the compressed one; both
        /// get maxEvents, and no times are passed here.
        /// </summary>
        public void AddCompressedEventsRequest(int maxEvents, bool outside)
        {
            PIStatus.ThrowIfBad(outside
                ? BulkDataAccess.AddEventListInclusive(Pointer, maxEvents)
                : BulkDataAccess.AddEventListCompressed(Pointer, maxEvents));
        }

        public void AddCompressedFilteredEventsRequest(int maxEvents, bool outside, string expression, bool showFiltered)
        {
            // Filter maps a null expression to an empty byte array, so a missing filter is sent
            // with length 0 rather than failing.
            var filter = Filter(expression);
            PIStatus.ThrowIfBad(outside
                ? BulkDataAccess.AddExpFilterInclusive(Pointer, maxEvents, filter, filter.Length, showFiltered ? 1 : 0)
                : BulkDataAccess.AddExpFilterCompressed(Pointer, maxEvents, filter, filter.Length, showFiltered ? 1 : 0));
        }

        public void AddInterpolatedEventsRequest(int eventCount) => PIStatus.ThrowIfBad(BulkDataAccess.AddEventListInterpolated(Pointer, eventCount));

        public void AddInterpolatedFilteredEventsRequest(int eventCount, string expression, bool showFiltered)
        {
            var filter = Filter(expression);
            PIStatus.ThrowIfBad(BulkDataAccess.AddExpFilterInterpolated(Pointer, eventCount, filter, filter.Length, showFiltered ? 1 : 0));
        }

        public void AddTimedEventsRequest(IReadOnlyList<DateTime> eventTimes)
        {
            // The times are converted to PI ticks first, and the native count is the length of the
            // converted array.
            var ticks = eventTimes.ToValidPITicksForEventQuery();
            PIStatus.ThrowIfBad(BulkDataAccess.AddEventListTimed(Pointer, ticks, ticks.Length));
        }

        public void AddTimedFilteredEventsRequest(IReadOnlyList<DateTime> eventTimes, int maxCount, string expression, bool showFiltered)
        {
            var filter = Filter(expression);
            var ticks = eventTimes.ToValidPITicksForEventQuery();
            PIStatus.ThrowIfBad(BulkDataAccess.AddExpFilterTimed(Pointer, maxCount, filter, filter.Length, ticks, ticks.Length, showFiltered ? 1 : 0));
        }

        public void AddPlotEventsRequest(int maxEvents, int intervalCount) => PIStatus.ThrowIfBad(BulkDataAccess.AddPlotList(Pointer, maxEvents, intervalCount));

        public void AddSummariesRequest(SummariesType summaryType, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool reverse, CalculationBasis calculationBasis)
        {
            // Times and intervals go as two separate arrays, each with its own length; the reverse
            // flag is sent as 1 or 0.
            var ticks = times.ToValidPITicksForEventQuery();
            var spans = intervals.ToArray();
            PIStatus.ThrowIfBad(BulkDataAccess.AddSummaries(Pointer, (int)summaryType, ticks, ticks.Length, spans, spans.Length, reverse ? 1 : 0, (int)calculationBasis));
        }

        public void AddSummariesFilteredRequest(SummariesType summaryType, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool reverse,
            CalculationBasis calculationBasis, string expression, SampleType sampleType, IReadOnlyList<DateTime> filterTimes, IReadOnlyList<int> filterIntervals)
        {
            var ticks = times.ToValidPITicksForEventQuery();
            var spans = intervals.ToArray();
            var filter = Filter(expression);
            // Filter times and intervals may be null, in which case they are sent as empty arrays
            // with length 0.
            var filterTicks = filterTimes?.ToValidPITicksForEventQuery() ?? new long[0];
            var filterSpans = filterIntervals?.ToArray() ?? new int[0];
            PIStatus.ThrowIfBad(BulkDataAccess.AddFilteredSummaries(Pointer, (int)summaryType, ticks, ticks.Length, spans, spans.Length,
                reverse ? 1 : 0, (int)calculationBasis, filter, filter.Length, (int)sampleType, filterTicks, filterTicks.Length, filterSpans, filterSpans.Length));
        }

        private static byte[] Filter(string expression) => (expression ?? string.Empty).ToByteArray();

        public void Dispose()
        {
            // Exchange makes Dispose idempotent under concurrency: only the call that finds a
            // non-zero handle destroys it, and any later call sees zero and does nothing.
            var pointer = Interlocked.Exchange(ref _pointer, IntPtr.Zero);
            if (pointer != IntPtr.Zero)
            {
                BulkDataAccess.DestructQueryArguments(pointer);
            }
        }
    }

    /// <summary>
    /// The native results of one chunk of a bulk archive query: for every stream, the result of
    /// every request. The views made from them (events or summaries of one stream) each hold a
    /// reference; the results are freed when the last reference is released.
    /// </summary>
    internal sealed class BulkArchiveQueryResults : IDisposable
    {
        /// <summary>
        /// Starts at 1 for this object's own reference, which Dispose drops; each view made from
        /// the results adds one more.
        /// </summary>
        private int _references = 1;
        /// <summary>
        /// Set from 0 to 1 by the first Dispose, so this object's own reference is released only
        /// once.
        /// </summary>
        private int _disposed;
        /// <summary>
        /// The counts are read from native code once, on the first access to any count property,
        /// and are cached after that.
        /// </summary>
        private bool _countsRead;
        private int _streamCount, _functionCount, _eventArraysCount;

        public BulkArchiveQueryResults()
        {
            Pointer = BulkDataAccess.ConstructQueryResults();
        }

        public IntPtr Pointer { get; private set; }

        public int StreamCount { get { ReadCounts(); return _streamCount; } }

        public int FunctionCount { get { ReadCounts(); return _functionCount; } }

        public int EventArraysCount { get { ReadCounts(); return _eventArraysCount; } }

        public int GetStreamIDAt(int index) => BulkDataAccess.GetStreamIDAt(Pointer, index);

        /// <summary>
        /// True when the result at the index (of all streams' results, stream by stream) failed.
        /// </summary>
        public bool IsErrorAt(int index, out PIStatus status)
        {
            if (BulkDataAccess.IsError(Pointer, index, out int code))
            {
                status = new PIStatus(code, PIObjectType.Unknown);
                return true;
            }
            status = null;
            return false;
        }

        /// <summary>
        /// The events one request returned for one stream. A query that closes its range with an
        /// event of its own drops that event: the last of a full result, or a last event at the
        /// range's end time.
        /// </summary>
        public BulkEvents CreateEventsView(int streamIndex, int functionIndex, bool hasArtificialEvent, int maxEventCount,
            IEqualityComparer<DateTime> timestampComparer, DateTime endTime)
        {
            // Flat index: with 3 functions, stream 2 and function 1 give 2 * 3 + 1 = 7.
            int index = streamIndex * FunctionCount + functionIndex;
            int streamID = GetStreamIDAt(streamIndex);
            if (IsErrorAt(index, out var status))
            {
                // A failed result gets a view with a zero pointer and no events, and no reference
                // is taken here for it.
                return new BulkEvents(this, IntPtr.Zero, status, streamID, 0);
            }

            BulkDataAccess.GetEventsAt(Pointer, index, out IntPtr events, out uint eventCount);
            int count = (int)eventCount;
            // Trimming applies only to queries that add a closing event and only when at least one
            // event came back.
            if (hasArtificialEvent && count > 0)
            {
                // A full result always loses its last event without any time check: with
                // maxEventCount 100 and 100 returned, 99 are exposed.
                if (count == maxEventCount)
                {
                    count--;
                }
                else if (PIStatus.IsGood(BulkDataAccess.GetEventFromArray(events, count - 1, out IntPtr last, out _))
                         && timestampComparer.Equals(new DateTime(PIevent.GetTimestamp(last), DateTimeKind.Utc), endTime.ToUniversalTime()))
                {
                    count--;
                }
            }

            // The reference is taken before the view exists, so disposing this object afterwards
            // leaves the view's memory alive.
            Interlocked.Increment(ref _references);
            return new BulkEvents(this, events, null, streamID, count);
        }

        /// <summary>
        /// The summaries of every stream; each stream's view holds a reference.
        /// </summary>
        public IEnumerable<IEnumerable<T>> ToSummaries<T>(SummariesType summaryType, BulkSummaryQueryType queryType, ISummaryResultFactory<T> factory)
        {
            // One reference is added per stream view in a single step: with 5 streams and only
            // this object's own reference, the count goes from 1 to 6.
            Interlocked.Add(ref _references, StreamCount);
            return new BulkSummaries<T>(this, summaryType, queryType, factory);
        }

        public void DecreaseReferenceCount()
        {
            // Only the release that brings the count to zero frees the native results. Pointer is
            // cleared before the destruct call, so later reads see zero instead of a freed handle.
            if (Interlocked.Decrement(ref _references) == 0)
            {
                var pointer = Pointer;
                Pointer = IntPtr.Zero;
                BulkDataAccess.DestructQueryResults(pointer);
            }
        }

        /// <summary>
        /// Releases this object's own reference; views made before keep the results alive.
        /// </summary>
        public void Dispose()
        {
            // Repeated Dispose calls release this object's own reference only once, even when they
            // run at the same time.
            if (Interlocked.Exchange(ref _disposed, 1) == 0)
            {
                DecreaseReferenceCount();
            }
        }

        private void ReadCounts()
        {
            if (!_countsRead)
            {
                // A single native call returns all the counts; the uint values are cast to int as
                // they are stored.
                BulkDataAccess.GetResultCounts(Pointer, out uint streams, out uint functions, out uint statuses, out uint eventArrays);
                _streamCount = (int)streams;
                _functionCount = (int)functions;
                _eventArraysCount = (int)eventArrays;
                _countsRead = true;
            }
        }
    }
}

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The native summaries of one summary type for one stream of a bulk query; disposing the view
    /// frees them.
    /// </summary>
    internal sealed class BulkSummariesView : ISummaryResult
    {
        /// <summary>
        /// The native summaries handle, owned by this view and set to zero on Dispose.
        /// </summary>
        private IntPtr _summaries;

        public BulkSummariesView(IntPtr summaries)
        {
            _summaries = summaries;
        }

        /// <summary>
        /// The getters pass the index and handle straight through, with no range check here.
        /// </summary>
        public void GetTimeRangeAt(int index, out long startTime, out long endTime) => BulkDataAccess.GetSummaryTimeRangeAt(_summaries, index, out startTime, out endTime);

        public bool IsErrorAt(int index, out int statusCode) => BulkDataAccess.IsSummaryErrorAt(_summaries, index, out statusCode);

        public void GetSummaryAt(int index, out double value, out double percentGood, out long time1, out long time2)
            => BulkDataAccess.GetSummaryAt(_summaries, index, out value, out percentGood, out time1, out time2);

        public void Dispose()
        {
            // Same pattern as the other handles: Exchange ensures the summaries are destroyed at
            // most once.
            var summaries = Interlocked.Exchange(ref _summaries, IntPtr.Zero);
            if (summaries != IntPtr.Zero)
            {
                BulkDataAccess.DestructSummaryResults(summaries);
            }
        }
    }
}
