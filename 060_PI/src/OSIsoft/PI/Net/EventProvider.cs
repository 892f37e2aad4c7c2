/*
 * Runs historical data queries for a stream or an expression over a client channel and hands back
 * either events or server-computed summaries. Every method follows the same path. It opens an
 * operation handle on the channel, issues one call on Operations that fills an out result, and
 * then surfaces any failure recorded on the handle. Only after that does it post-process or wrap
 * the result. Async methods use AsyncOperationHandle and await it, while blocking methods use
 * OperationHandle and read its Error property. Event results are wrapped in an EventMarshaler,
 * which turns the wire result into T values through the query's factory; summary results are
 * returned as the Summaries object itself.
 */
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Net.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static OSIsoft.PI.Net.ServiceOperations.ServiceOperationFactory;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Stateless entry points: each call owns its own handle, disposed when the using block exits,
    /// so concurrent calls share nothing here beyond the channel passed in.
    /// </summary>
    internal static class EventProvider
    {
        #region Point Events

        /// <summary>
        /// Range query (start, end, count, call mode) over one stream; the server result may carry
        /// an artificial event that is stripped when the query asks for it.
        /// </summary>
        public static async Task<IReadOnlyCollection<T>> GetEventsAsync<T>(Stream stream, IEventQuery<T> query)
        {
            ClientChannel connection = stream.Channel;
            using (AsyncOperationHandle handle = new AsyncOperationHandle(connection))
            {
                ArchiveEventQuery wireQuery;
                // The handle is passed first so the operation's completion and error are recorded
                // on it; wireQuery is the result object the rest of the method works on.
                Operations.GetPointEvents(handle, stream.ID, query.Count, query.CallMode, query.StartTime, query.EndTime, out wireQuery);
                // Throws if the handle recorded an error, so the removal and marshaling below run
                // only on a completed, successful result. ConfigureAwait(false) lets the remainder
                // run without the caller's synchronization context.
                await handle.AwaitAndThrowIfError(wireQuery).ConfigureAwait(false);

                // Removal is skipped entirely when the flag is false, so a query without it
                // returns every event the server sent, including any boundary event.
                if (query.HasArtificialEvent)
                {
                    // Remove undesired artificial event, if any
                    DateTimeComparer dtcomparer = new DateTimeComparer(connection);
                    // Timestamp equality is judged by a comparer tied to this channel, so which
                    // event counts as the artificial one follows the connection's own time
                    // comparison rather than plain DateTime equality.
                    wireQuery.RemoveArtificialEvent(dtcomparer.TimestampEqualityComparer);
                }
                // The marshaler gets the same channel, the query's factory that builds each T, and
                // the trimmed wire result.
                return new EventMarshaler<T>(stream.Channel, query.Factory, wireQuery);
            }
        }

        /// <summary>
        /// Timestamp-list query: the server is asked for values at the given timestamps, and no
        /// artificial-event trimming is applied in this path.
        /// </summary>
        public static async Task<IReadOnlyCollection<T>> GetEventsAsync<T>(Stream stream, TimedEventQuery<T> query)
        {
            using (AsyncOperationHandle handle = new AsyncOperationHandle(stream.Channel))
            {
                ArchiveEventQuery wireQuery;
                // This overload of GetPointEvents takes the timestamp collection instead of start,
                // end and count.
                Operations.GetPointEvents(handle, stream.ID, query.CallMode, query.Timestamps, out wireQuery);
                await handle.AwaitAndThrowIfError(wireQuery).ConfigureAwait(false);

                return new EventMarshaler<T>(stream.Channel, query.Factory, wireQuery);
            }
        }

        /// <summary>
        /// Range query with a filter expression; TQuery supplies count, times and call mode through
        /// the Filter wrapper, which also exposes HasArtificialEvent and the factory.
        /// </summary>
        public static async Task<IReadOnlyCollection<T>> GetEventsAsync<TQuery, T>(Stream stream, Filter<TQuery, T> query)
                where TQuery : IEventQuery<T>
        {
            ClientChannel connection = stream.Channel;
            using (AsyncOperationHandle handle = new AsyncOperationHandle(connection))
            {
                ArchiveEventQuery wireQuery;
                // Same shape as GetPointEvents plus query.FilterExpression; the server applies the
                // filter, so the returned events are already filtered.
                Operations.GetFilteredEvents(handle, stream.ID, query.Count, query.CallMode, query.StartTime, query.EndTime, query.FilterExpression, out wireQuery);
                await handle.AwaitAndThrowIfError(wireQuery).ConfigureAwait(false);

                if (query.HasArtificialEvent)
                {
                    // Remove undesired artificial event, if any
                    DateTimeComparer dtcomparer = new DateTimeComparer(connection);
                    wireQuery.RemoveArtificialEvent(dtcomparer.TimestampEqualityComparer);
                }
                return new EventMarshaler<T>(stream.Channel, query.Factory, wireQuery);
            }
        }

        /// <summary>
        /// Filtered timestamp-list query; the timestamps come from the wrapped query (query.Query),
        /// while call mode, filter and factory come from the wrapper itself.
        /// </summary>
        public static async Task<IReadOnlyCollection<T>> GetEventsAsync<T>(Stream stream, Filter<TimedEventQuery<T>, T> query)
        {
            using (AsyncOperationHandle handle = new AsyncOperationHandle(stream.Channel))
            {
                ArchiveEventQuery wireQuery;
                // No artificial-event check follows, matching the unfiltered timestamp path.
                Operations.GetFilteredEvents(handle, stream.ID, query.CallMode, query.Query.Timestamps, query.FilterExpression, out wireQuery);
                await handle.AwaitAndThrowIfError(wireQuery).ConfigureAwait(false);

                return new EventMarshaler<T>(stream.Channel, query.Factory, wireQuery);
            }
        }

        #endregion

        #region Expression Events

        /// <summary>
        /// Evaluates a server-side expression over a time range instead of reading a stored stream,
        /// so it takes a channel directly rather than a Stream.
        /// </summary>
        public static async Task<IReadOnlyCollection<T>> GetEventsAsync<T>(ClientChannel connection, string expression, IEventQuery<T> query)
        {
            using (AsyncOperationHandle handle = new AsyncOperationHandle(connection))
            {
                ArchiveEventQuery wireQuery;
                // This async overload checks HasArtificialEvent, as the blocking form of the
                // same query does.
                Operations.GetExpressionCalculation(handle, expression, query.Count, query.CallMode, query.StartTime, query.EndTime, out wireQuery);
                await handle.AwaitAndThrowIfError(wireQuery).ConfigureAwait(false);

                if (query.HasArtificialEvent)
                {
                    // Remove undesired artificial event, if any
                    DateTimeComparer dtcomparer = new DateTimeComparer(connection);
                    wireQuery.RemoveArtificialEvent(dtcomparer.TimestampEqualityComparer);
                }
                // Uses the connection argument directly, since there is no stream to take a
                // channel from.
                return new EventMarshaler<T>(connection, query.Factory, wireQuery);
            }
        }

        /// <summary>
        /// Evaluates the expression at each listed timestamp; the result is marshaled without
        /// trimming.
        /// </summary>
        public static async Task<IReadOnlyCollection<T>> GetEventsAsync<T>(ClientChannel connection, string expression, TimedEventQuery<T> query)
        {
            using (AsyncOperationHandle handle = new AsyncOperationHandle(connection))
            {
                ArchiveEventQuery wireQuery;
                Operations.GetExpressionCalculation(handle, expression, query.CallMode, query.Timestamps, out wireQuery);
                await handle.AwaitAndThrowIfError(wireQuery).ConfigureAwait(false);

                return new EventMarshaler<T>(connection, query.Factory, wireQuery);
            }
        }

        #endregion

        #region Summary

        /// <summary>
        /// Async summary query over the intervals described by query.Times and query.Intervals; the
        /// caller receives the server's Summaries object as is.
        /// </summary>
        public static async Task<Summaries> GetSummariesAsync(Stream stream, SummaryQuery query)
        {
            using (AsyncOperationHandle handle = new AsyncOperationHandle(stream.Channel))
            {
                // Execute Server call with prepared arguments
                Summaries returnSummaries;
                // ReverseOrder, Type and Calculation pass through unchanged, so their meaning and
                // validation rest with the server call.
                Operations.GetArchiveSummaries(handle, stream.ID, query.Times, query.Intervals, query.ReverseOrder, query.Type, query.Calculation, out returnSummaries);
                // The generic form of the await helper is used here; an error surfaces as an
                // exception before returnSummaries is returned.
                await handle.AwaitAndThrowIfError<Summaries>(returnSummaries).ConfigureAwait(false);
                return returnSummaries;
            }
        }

        #endregion

        #region Filtered Summary

        /// <summary>
        /// Filtered summary where the query also carries a minimum sample time, passed as the extra
        /// argument after the filter.
        /// </summary>
        public static async Task<Summaries> GetFilteredSummariesAsync(Stream stream, MinSampleTimeSummaryQuery query, string filter)
        {
            using (AsyncOperationHandle handle = new AsyncOperationHandle(stream.Channel))
            {
                // Execute Server call with prepared arguments
                Summaries returnSummaries;
                Operations.GetFilteredSummaries(handle, stream.ID, query.Times, query.Intervals, query.ReverseOrder, query.Type, query.Calculation, filter, query.MinSampleTime, out returnSummaries);
                await handle.AwaitAndThrowIfError<Summaries>(returnSummaries).ConfigureAwait(false);
                return returnSummaries;
            }
        }

        /// <summary>
        /// Filtered summary with no extra sampling argument beyond the filter string.
        /// </summary>
        public static async Task<Summaries> GetFilteredSummariesAsync(Stream stream, RecordedValuesSummaryQuery query, string filter)
        {
            using (AsyncOperationHandle handle = new AsyncOperationHandle(stream.Channel))
            {
                // Execute Server call with prepared arguments
                Summaries returnSummaries;
                Operations.GetFilteredSummaries(handle, stream.ID, query.Times, query.Intervals, query.ReverseOrder, query.Type, query.Calculation, filter, out returnSummaries);
                await handle.AwaitAndThrowIfError<Summaries>(returnSummaries).ConfigureAwait(false);
                return returnSummaries;
            }
        }

        /// <summary>
        /// Filtered summary whose filter is applied at the query's own sample times and sample
        /// intervals.
        /// </summary>
        public static async Task<Summaries> GetFilteredSummariesAsync(Stream stream, IntervalSummaryQuery query, string filter)
        {
            using (AsyncOperationHandle handle = new AsyncOperationHandle(stream.Channel))
            {
                // Execute Server call with prepared arguments
                Summaries returnSummaries;
                // SampleTimes and SampleIntervals follow the filter in that order; swapping them
                // would still compile only if their types matched, so keep this order aligned with
                // the Operations signature.
                Operations.GetFilteredSummaries(handle, stream.ID, query.Times, query.Intervals, query.ReverseOrder, query.Type, query.Calculation, filter, query.SampleTimes, query.SampleIntervals, out returnSummaries);
                await handle.AwaitAndThrowIfError<Summaries>(returnSummaries).ConfigureAwait(false);
                return returnSummaries;
            }
        }

        #endregion

        #region Plot Events

        /// <summary>
        /// Reduces a time range to plot-friendly values: the server gets the interval count plus a
        /// second count derived from it.
        /// </summary>
        public static async Task<IReadOnlyCollection<T>> GetPlotEventsAsync<T>(Stream stream, DateTime startTime, DateTime endTime, int intervalCount, IEventFactory<T> factory)
        {
            using (AsyncOperationHandle handle = new AsyncOperationHandle(stream.Channel))
            {
                ArchiveEventQuery returnQuery;
                // The second count is five times intervalCount, for example 100 intervals gives
                // 500. The product is int arithmetic, so counts above 429,496,729 overflow.
                Operations.GetPlotValues(handle, stream.ID, intervalCount, intervalCount * 5, startTime, endTime, out returnQuery);
                await handle.AwaitAndThrowIfError<ArchiveEventQuery>(returnQuery).ConfigureAwait(false);
                return new EventMarshaler<T>(stream.Channel, factory, returnQuery);
            }
        }

        #endregion

        #region Synchronous

        #region Point Events

        /// <summary>
        /// Blocking twin of the async range query, with the same artificial-event handling after
        /// the error check.
        /// </summary>
        public static IReadOnlyCollection<T> GetEvents<T>(Stream stream, IEventQuery<T> query)
        {
            ClientChannel connection = stream.Channel;
            // The handle is built with PIObjectType.User and true; every blocking method here
            // passes these same two arguments.
            using (OperationHandle handle = new OperationHandle(connection, PIObjectType.User, true))
            {
                ArchiveEventQuery wireQuery;
                Operations.GetPointEvents(handle, stream.ID, query.Count, query.CallMode, query.StartTime, query.EndTime, out wireQuery);
                // The handle stores a failure instead of throwing, so this check must come right
                // after the call. Skipping it would marshal a result from a failed operation.
                if (handle.Error != null) throw handle.Error;

                // Runs only once the error check has passed, mirroring the async order.
                if (query.HasArtificialEvent)
                {
                    // Remove undesired artificial event, if any
                    DateTimeComparer dtcomparer = new DateTimeComparer(connection);
                    wireQuery.RemoveArtificialEvent(dtcomparer.TimestampEqualityComparer);
                }
                return new EventMarshaler<T>(connection, query.Factory, wireQuery);
            }
        }

        /// <summary>
        /// Blocking timestamp-list query; like its async form, it never trims an artificial event.
        /// </summary>
        public static IReadOnlyCollection<T> GetEvents<T>(Stream stream, TimedEventQuery<T> query)
        {
            using (OperationHandle handle = new OperationHandle(stream.Channel, PIObjectType.User, true))
            {
                ArchiveEventQuery wireQuery;
                Operations.GetPointEvents(handle, stream.ID, query.CallMode, query.Timestamps, out wireQuery);
                if (handle.Error != null) throw handle.Error;
                return new EventMarshaler<T>(stream.Channel, query.Factory, wireQuery);
            }
        }

        /// <summary>
        /// Blocking filtered range query. The handle takes stream.Channel and the comparer takes
        /// the local connection, which hold the same value.
        /// </summary>
        public static IReadOnlyCollection<T> GetEvents<TQuery, T>(Stream stream, Filter<TQuery, T> query)
                where TQuery : IEventQuery<T>
        {
            ClientChannel connection = stream.Channel;
            using (OperationHandle handle = new OperationHandle(stream.Channel, PIObjectType.User, true))
            {
                ArchiveEventQuery wireQuery;
                Operations.GetFilteredEvents(handle, stream.ID, query.Count, query.CallMode, query.StartTime, query.EndTime, query.FilterExpression, out wireQuery);
                if (handle.Error != null) throw handle.Error;

                if (query.HasArtificialEvent)
                {
                    // Remove undesired artificial event, if any
                    DateTimeComparer dtcomparer = new DateTimeComparer(connection);
                    wireQuery.RemoveArtificialEvent(dtcomparer.TimestampEqualityComparer);
                }
                return new EventMarshaler<T>(stream.Channel, query.Factory, wireQuery);
            }
        }

        /// <summary>
        /// Blocking filtered timestamp-list query; timestamps come from query.Query, and filter and
        /// factory come from the wrapper.
        /// </summary>
        public static IReadOnlyCollection<T> GetEvents<T>(Stream stream, Filter<TimedEventQuery<T>, T> query)
        {
            ClientChannel connection = stream.Channel;
            using (OperationHandle handle = new OperationHandle(stream.Channel, PIObjectType.User, true))
            {
                ArchiveEventQuery wireQuery;
                // No trimming follows, so the marshaled set is exactly what the filtered call
                // returned.
                Operations.GetFilteredEvents(handle, stream.ID, query.CallMode, query.Query.Timestamps, query.FilterExpression, out wireQuery);
                if (handle.Error != null) throw handle.Error;
                return new EventMarshaler<T>(connection, query.Factory, wireQuery);
            }
        }

        #endregion

        #region Expression Events

        /// <summary>
        /// Blocking expression query over a range. Like the async form, it also removes the
        /// artificial event when HasArtificialEvent is set.
        /// </summary>
        public static IReadOnlyCollection<T> GetEvents<T>(ClientChannel connection, string expression, IEventQuery<T> query)
        {
            using (OperationHandle handle = new OperationHandle(connection, PIObjectType.User, true))
            {
                ArchiveEventQuery wireQuery;
                Operations.GetExpressionCalculation(handle, expression, query.Count, query.CallMode, query.StartTime, query.EndTime, out wireQuery);
                if (handle.Error != null) throw handle.Error;

                if (query.HasArtificialEvent)
                {
                    // Remove undesired artificial event, if any
                    DateTimeComparer dtcomparer = new DateTimeComparer(connection);
                    wireQuery.RemoveArtificialEvent(dtcomparer.TimestampEqualityComparer);
                }
                return new EventMarshaler<T>(connection, query.Factory, wireQuery);
            }
        }

        /// <summary>
        /// Blocking expression evaluation at listed timestamps; like the async form, it returns
        /// results untrimmed.
        /// </summary>
        public static IReadOnlyCollection<T> GetEvents<T>(ClientChannel connection, string expression, TimedEventQuery<T> query)
        {
            using (OperationHandle handle = new OperationHandle(connection, PIObjectType.User, true))
            {
                ArchiveEventQuery wireQuery;
                Operations.GetExpressionCalculation(handle, expression, query.CallMode, query.Timestamps, out wireQuery);
                if (handle.Error != null) throw handle.Error;
                return new EventMarshaler<T>(connection, query.Factory, wireQuery);
            }
        }

        #endregion

        #region Summary

        /// <summary>
        /// Blocking summary call; it returns the out result only when the handle holds no error.
        /// </summary>
        public static Summaries GetSummaries(Stream stream, SummaryQuery query)
        {
            using (OperationHandle handle = new OperationHandle(stream.Channel, PIObjectType.User, true))
            {
                // Execute Server call with prepared arguments
                Summaries returnSummaries;
                Operations.GetArchiveSummaries(handle, stream.ID, query.Times, query.Intervals, query.ReverseOrder, query.Type, query.Calculation, out returnSummaries);
                if (handle.Error != null) throw handle.Error;
                return returnSummaries;
            }
        }

        #endregion

        #region Filtered Summary

        /// <summary>
        /// Blocking filtered summary with the minimum sample time passed after the filter.
        /// </summary>
        public static Summaries GetFilteredSummaries(Stream stream, MinSampleTimeSummaryQuery query, string filter)
        {
            using (OperationHandle handle = new OperationHandle(stream.Channel, PIObjectType.User, true))
            {
                // Execute Server call with prepared arguments
                Summaries returnSummaries;
                Operations.GetFilteredSummaries(handle, stream.ID, query.Times, query.Intervals, query.ReverseOrder, query.Type, query.Calculation, filter, query.MinSampleTime, out returnSummaries);
                if (handle.Error != null) throw handle.Error;
                return returnSummaries;
            }
        }

        /// <summary>
        /// Blocking filtered summary with no extra sampling argument beyond the filter string.
        /// </summary>
        public static Summaries GetFilteredSummaries(Stream stream, RecordedValuesSummaryQuery query, string filter)
        {
            using (OperationHandle handle = new OperationHandle(stream.Channel, PIObjectType.User, true))
            {
                // Execute Server call with prepared arguments
                Summaries returnSummaries;
                Operations.GetFilteredSummaries(handle, stream.ID, query.Times, query.Intervals, query.ReverseOrder, query.Type, query.Calculation, filter, out returnSummaries);
                if (handle.Error != null) throw handle.Error;
                return returnSummaries;
            }
        }

        /// <summary>
        /// Blocking filtered summary using the query's sample times and sample intervals.
        /// </summary>
        public static Summaries GetFilteredSummaries(Stream stream, IntervalSummaryQuery query, string filter)
        {
            using (OperationHandle handle = new OperationHandle(stream.Channel, PIObjectType.User, true))
            {
                // Execute Server call with prepared arguments
                Summaries returnSummaries;
                Operations.GetFilteredSummaries(handle, stream.ID, query.Times, query.Intervals, query.ReverseOrder, query.Type, query.Calculation, filter, query.SampleTimes, query.SampleIntervals, out returnSummaries);
                if (handle.Error != null) throw handle.Error;
                return returnSummaries;
            }
        }

        #endregion

        #region Expression Summaries

        /// <summary>
        /// Summarizes a server-side expression rather than a stream, so no stream ID is sent. In
        /// this class, expression summaries have only blocking forms.
        /// </summary>
        public static Summaries GetExpressionSummaries(ClientChannel connection, RecordedValuesSummaryQuery query, string expression)
        {
            using (OperationHandle handle = new OperationHandle(connection, PIObjectType.User, true))
            {
                // Execute Server call with prepared arguments
                Summaries returnSummaries;
                // The expression comes after the calculation arguments here, unlike the event
                // methods where it comes right after the handle.
                Operations.GetExpressionSummaries(handle, query.Times, query.Intervals, query.ReverseOrder, query.Type, query.Calculation, expression, out returnSummaries);
                if (handle.Error != null) throw handle.Error;
                return returnSummaries;
            }
        }

        /// <summary>
        /// Expression summary evaluated at the query's sample times and intervals, which follow the
        /// expression in the call.
        /// </summary>
        public static Summaries GetExpressionSummaries(ClientChannel connection, IntervalSummaryQuery query, string expression)
        {
            using (OperationHandle handle = new OperationHandle(connection, PIObjectType.User, true))
            {
                // Execute Server call with prepared arguments
                Summaries returnSummaries;
                Operations.GetExpressionSummaries(handle, query.Times, query.Intervals, query.ReverseOrder, query.Type, query.Calculation, expression, query.SampleTimes, query.SampleIntervals, out returnSummaries);
                if (handle.Error != null) throw handle.Error;
                return returnSummaries;
            }
        }

        #endregion

        #region Plot Events

        /// <summary>
        /// Blocking plot query; it derives the second count the same way as the async form.
        /// </summary>
        public static IReadOnlyCollection<T> GetPlotEvents<T>(Stream stream, DateTime startTime, DateTime endTime, int intervalCount, IEventFactory<T> factory)
        {
            ClientChannel connection = stream.Channel;
            using (OperationHandle handle = new OperationHandle(connection, PIObjectType.User, true))
            {
                ArchiveEventQuery returnQuery;
                // Same derived count as the async path: intervalCount * 5, with the same int
                // overflow limit.
                Operations.GetPlotValues(handle, stream.ID, intervalCount, intervalCount * 5, startTime, endTime, out returnQuery);
                if (handle.Error != null) throw handle.Error;
                return new EventMarshaler<T>(connection, factory, returnQuery);
            }
        }

        #endregion

        #endregion
    }
}
