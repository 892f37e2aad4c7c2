using System;
using System.Collections.Generic;
using OSIsoft.PI.Resources;
using Localizable = OSIsoft.PI.Resources.Localizable;
using Nonlocalizable = OSIsoft.PI.Resources.Nonlocalizable;

namespace OSIsoft.PI.Net
{
    /// <summary>
    ///     Specialist methods that apply to <see cref="string" /> expressions.
    /// </summary>
    public class PIExpression
    {
        /// <summary>
        /// Throw argument exceptions if these parameters are bad.
        /// </summary>
        private static void ThrowIfInputValidationFails(ClientChannel channel, string expression)
        {
            // Only null is rejected. An empty or whitespace expression is passed on to the server
            // unchanged.
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }            
        }

        /// <summary>
        ///     Retrieves stored events from any number of points using a PI expression.
        ///     An original event is one or more events for each intervalDefinition that are exactly on or
        ///     immediately before the start time for a given intervalDefinition.This value is included in the retrieval to help
        ///     with continuity.
        ///     <para/>
        ///     An error value for an individual event is not returned as an exception.
        /// </summary>
        /// <typeparam name="T">The type of event to retrieve.</typeparam>
        /// <param name="channel">The channel to use to make the request.</param>
        /// <param name="query">The intervalDefinition query to retrieve.</param>
        /// <param name="expression">The PI expression used to filter the events.</param>
        /// <returns>
        ///     An <see cref="System.Collections.Generic.IEnumerable{T}" /> that allows iteration of the EventPipe results. Each
        ///     result is marshaled to an instance of the generic type <typeparamref name="T" /> and
        ///     returned to the caller.
        /// </returns>
        /// <exception cref="System.Exception">Thrown if the operation could not be performed.</exception>
        public static IReadOnlyCollection<T> GetEvents<T>(
            ClientChannel channel,
            IEventQuery<T> query,
            string expression)
        {
            // The shared checks run first, so a null channel or expression is reported before a
            // null query.
            ThrowIfInputValidationFails(channel, expression);
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            // The query object carries the time range and the factory, so which kind of retrieval
            // is performed depends on its concrete type.
            return query.GetEvents(channel, expression);
        }

        /// <summary>
        ///     Retrieves stored events from any number of points using a PI expression.
        ///     An original event is one or more events for each query that are exactly on or
        ///     immediately before the start time for a given query.This value is included in the retrieval to help
        ///     with continuity.
        ///     <para/>
        ///     An error value for an individual event is not returned as an exception.
        /// </summary>
        /// <typeparam name="T">The type of event to return.</typeparam>
        /// <param name="channel">The channel to use to make the request.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="expression">The PI expression used to filter the events.</param>
        /// <param name="factory">An instance of an object that is used to create returned events.</param>
        /// <returns>
        ///     An <see cref="System.Collections.Generic.IEnumerable{T}" /> that allows iteration of the Events results. Each
        ///     result is marshaled to an instance of the generic type <typeparamref name="T" /> and
        ///     returned to the caller.
        /// </returns>
        /// <exception cref="System.Exception">Thrown if the operation could not be performed.</exception>
        public static IReadOnlyCollection<T> GetEvents<T>(
            ClientChannel channel,
            DateTime startTime,
            DateTime endTime,
            string expression,
            IEventFactory<T> factory)
        {
            // The factory is not checked here. Whether a null factory is accepted depends on the
            // query that receives it.
            ThrowIfInputValidationFails(channel, expression);
            var query = new TimeRangeEventQuery<T>(factory)
            {
                StartTime = startTime,
                EndTime = endTime
            };
            return query.GetEvents(channel, expression);
        }

        /// <summary>
        ///     Retrieves stored events from any number of points using a PI expression.
        ///     An original event is one or more events for each query that are exactly on or
        ///     immediately before the start time for a given query.This value is included in the retrieval to help
        ///     with continuity.
        ///     <para/>
        ///     Interpolated events are events for the each query that are spaced evenly
        ///     over a time range. An interpolated event is always interpolated from
        ///     two <see cref="Event" />s of the same type. If the interpolation fails
        ///     an error value is returned as a <see cref="Event.Exception" /> rather than
        ///     raising an exception.
        ///     <para/>
        ///     An error value for an individual event is not returned as an exception.
        /// </summary>
        /// <typeparam name="T">The type of event to return.</typeparam>
        /// <param name="channel">The channel to use to make the request.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="count">The count.</param>
        /// <param name="expression">The PI expression used to filter the events.</param>
        /// <param name="factory">An instance of an object that is used to create returned events.</param>
        /// <returns>
        ///     An <see cref="System.Collections.Generic.IEnumerable{T}" /> that allows iteration of the Events results. Each
        ///     result is marshaled to an instance of the generic type <typeparamref name="T" /> and
        ///     returned to the caller.
        /// </returns>
        /// <exception cref="System.Exception">Thrown if the operation could not be performed.</exception>
        public static IReadOnlyCollection<T> GetInterpolatedEvents<T>(
            ClientChannel channel,
            DateTime startTime,
            DateTime endTime,
            int count,
            string expression,
            IEventFactory<T> factory)
        {
            ThrowIfInputValidationFails(channel, expression);
            // Count is passed through unchecked, so zero or negative values reach the query and
            // server as given.
            var query = new InterpolatedEventQuery<T>(factory)
            {
                StartTime = startTime,
                EndTime = endTime,
                Count = count
            };

            return query.GetEvents(channel, expression);
        }

        /// <summary>
        ///     Retrieves stored events from any number of points using a PI expression.
        ///     An original event is one or more events for each query that are exactly on or
        ///     immediately before the start time for a given query.This value is included in the retrieval to help
        ///     with continuity.
        ///     <para/>
        ///     An error value for an individual event is not returned as an exception.
        /// </summary>
        /// <typeparam name="T">The type of event to return.</typeparam>
        /// <param name="channel">The channel to use to make the request.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="count">The retrieval count.</param>
        /// <param name="reverse">If set to <c>true</c> the results are going to be returned backwards in time.</param>
        /// <param name="expression">The PI expression used to filter the events.</param>
        /// <param name="factory">An instance of an object that is used to create returned events.</param>
        /// <returns>
        ///     An <see cref="System.Collections.Generic.IEnumerable{T}" /> that allows iteration of the Events results. Each
        ///     result is marshaled to an instance of the generic type <typeparamref name="T" /> and
        ///     returned to the caller.
        /// </returns>
        /// <exception cref="System.Exception">Thrown if the operation could not be performed.</exception>
        public static IReadOnlyCollection<T> GetEvents<T>(
            ClientChannel channel,
            DateTime startTime,
            int count,
            bool reverse,
            string expression,
            IEventFactory<T> factory)
        {
            ThrowIfInputValidationFails(channel, expression);
            // ReverseOrder changes the direction the count is taken from StartTime, not just the
            // order of the returned list.
            var query = new EventsByCountQuery<T>(factory)
            {
                StartTime = startTime,
                Count = count,
                ReverseOrder = reverse
            };

            return query.GetEvents(channel, expression);
        }

        /// <summary>
        ///     Retrieves stored events from any number of points using a PI expression.
        ///     An original event is one or more events for each query that are exactly on or
        ///     immediately before the start time for a given query.This value is included in the retrieval to help
        ///     with continuity.
        ///     <para/>
        ///     Events at the specified times do not replace original events. An
        ///     event that falls in the range of the original events or the specified
        ///     times will appear twice.
        ///     <para/>
        ///     An error value for an individual event is not returned as an exception.
        /// </summary>
        /// <typeparam name="T">The type of event to return.</typeparam>
        /// <param name="channel">The channel to use to make the request.</param>
        /// <param name="times">The specific times to retrieve events.</param>
        /// <param name="expression">The PI expression used to filter the events.</param>
        /// <param name="factory">An instance of an object that is used to create returned events.</param>
        /// <returns>
        ///     An <see cref="System.Collections.Generic.IEnumerable{T}" /> that allows iteration of the Events results. Each
        ///     result is marshaled to an instance of the generic type <typeparamref name="T" /> and
        ///     returned to the caller.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        ///     Thrown if <paramref name="times" /> is <c>null</c>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        ///     Thrown if the the length of <paramref name="times" /> is <c>0</c>.
        /// </exception>
        /// <exception cref="System.Exception">Thrown if the operation could not be performed.</exception>
        public static IReadOnlyCollection<T> GetEvents<T>(
            ClientChannel channel,
            IReadOnlyList<DateTime> times,
            string expression,
            IEventFactory<T> factory)
        {
            ThrowIfInputValidationFails(channel, expression);
            // Times is checked here rather than in the query. An empty list is rejected because a
            // timed query with no times has nothing to retrieve.
            if (times == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Times);
            }
            if (times.Count == 0)
            {
                throw new ArgumentException(
                    string.Format(Localizable.MinimumItemCountInList, 1),
                    Nonlocalizable.Times);
            }

            // The caller's list is handed to the query as it is. Changing it before the request is
            // sent changes what gets requested.
            var query = new TimedEventQuery<T>(factory, times);
            return query.GetEvents(channel, expression);
        }

        /// <summary>
        ///     Executes the summary query for the specified query using the specified expression and channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="query">The query.</param>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">Thrown if the operation could not be performed.</exception>
        public static IEnumerable<Summary> GetSummary(
            ClientChannel channel,
            ISampleSummaryQuery query,
            string expression)
        {
            // The shared checks run before the query null check, so a null channel is reported
            // before a null query.
            ThrowIfInputValidationFails(channel, expression);
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            return query.GetExpressionSummary(channel, expression);
        }

        /// <summary>
        ///     Summarizes events for the specified times and intervals from any number of points in the
        ///     data archive using the specified expression and channel.
        /// </summary>
        /// <typeparam name="T">The type of item to create the result from.</typeparam>
        /// <param name="channel">The channel.</param>
        /// <param name="times">
        ///     The times. An individual summary will be created for each time in this collection, or more
        ///     if <paramref name="intervals" /> has more than one value.
        /// </param>
        /// <param name="intervals">
        ///     The intervals. An individual summary will be created for each interval in this collection,
        ///     or more if there is more than one value in <paramref name="times" />.
        ///     <para/>
        ///     The
        ///     value used for the end time of the interval in the summarization calculations will
        ///     be the value given for the <paramref name="times" /> argument.
        ///     <para/>
        ///     If the value given for the <paramref name="intervals" />
        ///     argument is positive the summarization interval will be:
        ///     <c>(TimeValue, TimeValue + Interval)</c>, otherwise if the value is
        ///     negative the interval will be:
        ///     <c>(TimeValue + Interval, TimeValue)</c>.
        /// </param>
        /// <param name="reverse">
        ///     if set to <c>true</c> the summaries will be calculated in
        ///     descending time order.
        /// </param>
        /// <param name="summariesType">Type of the summaries.</param>
        /// <param name="calculationBasis">The calculation basis.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="sampleTimes">The sample times.</param>
        /// <param name="sampleIntervals">The sample intervals.</param>
        /// <param name="factory">An instance of an object that is used to create returned summary results.</param>
        /// <returns>
        ///     An <see cref="System.Collections.Generic.IEnumerable{T}" /> that allows iteration of the Summary results.
        ///     Each result is marshaled to an instance of the generic type <typeparamref name="T" /> and
        ///     returned to the caller.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        ///     <paramref name="sampleIntervals" />
        ///     is <c>null</c>
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///     <paramref name="sampleTimes" />
        ///     is <c>null</c>
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///     <paramref name="intervals" />
        ///     is <c>null</c>
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///     <paramref name="times" />
        ///     is <c>null</c>
        /// </exception>
        /// <exception cref="System.Exception">Thrown if the operation could not be performed.</exception>
        public static IEnumerable<T> GetSummary<T>(
            ClientChannel channel,
            IReadOnlyList<DateTime> times,
            IReadOnlyList<int> intervals,
            bool reverse,
            SummariesType summariesType,
            CalculationBasis calculationBasis,
            string expression,
            IReadOnlyList<DateTime> sampleTimes,
            IReadOnlyList<int> sampleIntervals, 
            ISummaryResultFactory<T> factory)
        {
            // Every list is checked for null, but empty lists and lists of different lengths are
            // passed on unchecked.
            ThrowIfInputValidationFails(channel, expression);
            if (times == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Times);
            }
            if (intervals == null)
            {
                throw new ArgumentNullException("intervals");
            }
            if (sampleTimes == null)
            {
                throw new ArgumentNullException("sampleTimes");
            }
            if (sampleIntervals == null)
            {
                throw new ArgumentNullException("sampleIntervals");
            }
            // Only this overload sets SampleTimes and SampleIntervals, which is why it uses the
            // interval summary query rather than the recorded-values one.
            var query = new IntervalSummaryQuery
            {
                Times = times,
                Intervals = intervals,
                ReverseOrder = reverse,
                Calculation = calculationBasis,
                Type = summariesType,
                SampleTimes = sampleTimes,
                SampleIntervals = sampleIntervals
            };
            return query.GetExpressionSummary(channel, expression, factory);
        }

        /// <summary>
        ///     Summarizes events for the specified times and intervals from any number of points in the
        ///     data archive using the specified expression and channel.
        /// </summary>
        /// <typeparam name="T">The type of item to create the result from.</typeparam>
        /// <param name="channel">The channel.</param>
        /// <param name="times">
        ///     The times. An individual summary will be created for each time in this collection, or more
        ///     if <paramref name="intervals" /> has more than one value.
        /// </param>
        /// <param name="intervals">
        ///     The intervals. An individual summary will be created for each interval in this collection,
        ///     or more if there is more than one value in <paramref name="times" />.
        ///     <para/>
        ///     The
        ///     value used for the end time of the interval in the summarization calculations will
        ///     be the value given for the <paramref name="times" /> argument.
        ///     <para/>
        ///     If the value given for the <paramref name="intervals" />
        ///     argument is positive the summarization interval will be:
        ///     <c>(TimeValue, TimeValue + Interval)</c>, otherwise if the value is
        ///     negative the interval will be:
        ///     <c>(TimeValue + Interval, TimeValue)</c>.
        /// </param>
        /// <param name="reverse">
        ///     if set to <c>true</c> the summaries will be calculated in
        ///     descending time order.
        /// </param>
        /// <param name="summariesType">Type of the summaries.</param>
        /// <param name="calculationBasis">The calculation basis.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="factory">An instance of an object that is used to create returned summary results.</param>
        /// <returns>
        ///     An <see cref="System.Collections.Generic.IEnumerable{T}" /> that allows iteration of the Summary results.
        ///     Each result is marshaled to an instance of the generic type <typeparamref name="T" /> and
        ///     returned to the caller.
        /// </returns> 
        /// <exception cref="System.ArgumentNullException">
        ///     <paramref name="intervals" />
        ///     is <c>null</c>
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///     <paramref name="times" />
        ///     is <c>null</c>
        /// </exception>
        /// <exception cref="System.Exception">Thrown if the operation could not be performed.</exception>
        public static IEnumerable<T> GetSummary<T>(
            ClientChannel channel,
            IReadOnlyList<DateTime> times,
            IReadOnlyList<int> intervals,
            bool reverse,
            SummariesType summariesType,
            CalculationBasis calculationBasis,
            string expression,
            ISummaryResultFactory<T> factory)
        {
            ThrowIfInputValidationFails(channel, expression);
            if (times == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Times);
            }
            if (intervals == null)
            {
                throw new ArgumentNullException("intervals");
            }

            // Without sample times or intervals the recorded-values summary query is used.
            var query = new RecordedValuesSummaryQuery
            {
                Times = times,
                Intervals = intervals,
                ReverseOrder = reverse,
                Calculation = calculationBasis,
                Type = summariesType
            };
            return query.GetExpressionSummary(channel, expression, factory);
        }

        /// <summary>
        ///     Calculates the amount of time that the specified PI expression is true.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="expression">The PI expression used to filter the events.</param>
        /// <param name="percentGood">
        ///     Returns the percent of the time range that represents good sampling, where
        ///     good means that the value was able to be calculated.
        /// </param>
        /// <returns>
        ///     The amount of time that the specified PI expression is true over the range specified by
        ///     <paramref name="channel" />, <paramref name="startTime" /> and <paramref name="endTime" />.
        /// </returns>
        /// <exception cref="System.Exception">Thrown if the operation could not be performed.</exception>
        public static double TimeTrue(
            ClientChannel channel,
            DateTime startTime,
            DateTime endTime,
            string expression,
            out double percentGood)
        {
            // -1 is passed as the interval count, and both overloads share one request path.
            return TimeTrue(channel, startTime, endTime, expression, -1, out percentGood);
        }

        /// <summary>
        ///     Calculates the amount of time that the specified PI expression is true.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="expression">The PI expression used to filter the events.</param>
        /// <param name="intervalCount">The interval count.</param>
        /// <param name="percentGood">
        ///     Returns the percent of the time range that represents good sampling, where
        ///     good means that the value was able to be calculated.
        /// </param>
        /// <returns>
        ///     The amount of time that the specified PI expression is true over the range specified by
        ///     <paramref name="channel" />, <paramref name="startTime" /> and <paramref name="endTime" />.
        /// </returns>
        /// <exception cref="System.Exception">Thrown if the operation could not be performed.</exception>
        public static double TimeTrue(
            ClientChannel channel,
            DateTime startTime,
            DateTime endTime,
            string expression,
            int intervalCount,
            out double percentGood)
        {
            ThrowIfInputValidationFails(channel, expression);
            // The handle is disposed even when the error below is rethrown, because the throw
            // happens inside the using block.
            using (var handle = new OperationHandle(channel, PIObjectType.User, true))
            {
                double timeTrue;
                ServiceOperations.ServiceOperationFactory.Operations.GetExpressionTime(
                    handle,
                    startTime,
                    endTime,
                    expression,
                    intervalCount,
                    out timeTrue,
                    out percentGood);
                // Errors are reported on the handle rather than thrown by the call. When one is
                // set, the returned time is not used and percentGood holds whatever the call wrote
                // to it.
                if (handle.Error != null)
                {
                    throw handle.Error;
                }

                return timeTrue;
            }
        }
    }

    /// <summary>
    /// When a single event type is requested, it is not wrapped in an instance of ErrorOrEvent.
    /// However, this class does decorate an existing factory to implement this logic instead of
    /// having these special cases baked in to the retrieval requests themselves.
    /// </summary>
    internal struct SingleStreamEventFactory<T> : IEventFactory<T>
    {
        private readonly IEventFactory<T> _factory;

        /// <summary>
        /// Constructs the single stream factory, which decorates existing factories.
        /// </summary>
        /// <param name="factory">The existing factory to create events with (or null for dummy factory).</param>
        public SingleStreamEventFactory(IEventFactory<T> factory)
        {
            // A null factory is allowed. Every Create method then returns default(T), which is
            // null for reference types and zero for value types, so callers must expect those
            // values in place of events.
            _factory = factory;
        }

        /// <summary>
        /// Create a new blob event.  If not configured all blob events are filtered.
        /// </summary>
        /// <param name="timestamp">Timestamp of the event.</param>
        /// <param name="state">Event status.</param>
        /// <param name="value">Value.</param>
        /// <param name="streamID">Identifier of the stream object.</param>
        /// <param name="e">The storage location of the value.</param>
        /// <param name="updateType">Indicates the type of the blob event for advanced mode.</param>
        /// <returns>An event.</returns>
        public T CreateBlobEvent(DateTime timestamp, EventState state, byte[] value, int streamID, Event e, EventUpdateType updateType)
        {
            if (_factory != null)
            {
                return _factory.CreateBlobEvent(timestamp, state, value, streamID, e, updateType);
            }

            return default(T);
        }

        /// <summary>
        /// Create a new digital event.  If not configured all digital events are filtered.
        /// </summary>
        /// <param name="timestamp">Timestamp of the event.</param>
        /// <param name="state">Event status.</param>
        /// <param name="value">Value.</param>
        /// <param name="streamID">Identifier of the stream object.</param>
        /// <param name="e">The storage location of the value.</param>
        /// <param name="updateType">Indicates the type of the digital event for advanced mode.</param>
        /// <returns>An event.</returns>
        public T CreateDigitalEvent(DateTime timestamp, EventState state, EventState value, int streamID, Event e, EventUpdateType updateType)
        {
            if (_factory != null)
            {
                return _factory.CreateDigitalEvent(timestamp, state, value, streamID, e, updateType);
            }

            return default(T);
        }

        /// <summary>
        /// Create a new error event.
        /// </summary>
        /// <param name="timestamp">Timestamp of this event.</param>
        /// <param name="state">Event status.</param>
        /// <param name="value">Value.</param>
        /// <param name="streamID">Identifier of the stream object.</param>
        /// <param name="e">The storage location of the value.</param>
        /// <param name="updateType">Indicates the type of the error event for advanced mode.</param>
        /// <returns>An event.</returns>
        public T CreateErrorEvent(DateTime timestamp, EventState state, object value, int streamID, Event e, EventUpdateType updateType)
        {
            // A server error stamped with the minimum timestamp is taken as a failure of the whole
            // request rather than of one event. The cast relies on value being a PIStatus in that
            // case.
            if (state.IsServerError() && timestamp == PITimestamp.MinValue)
            {
                PIStatus pe = (PIStatus)value;
                // This check runs before the null-factory test, so a whole-request failure is
                // thrown even when no factory was supplied.
                throw pe.ToException();
            }

            // Any other error event, including a server error with a real timestamp, is passed to
            // the factory as data rather than thrown.
            if (_factory != null)
            {
                return _factory.CreateErrorEvent(timestamp, state, value, streamID, e, updateType);
            }

            return default(T);
        }

        /// <summary>
        /// Create a new float32 event.  If not configured all 32-bit floating point events are filtered.
        /// </summary>
        /// <param name="timestamp">Timestamp of the event.</param>
        /// <param name="state">Event status.</param>
        /// <param name="value">Value.</param>
        /// <param name="streamID">Identifier of the stream object.</param>
        /// <param name="e">The storage location of the value.</param>
        /// <param name="updateType">Indicates the type of the float32 event for advanced mode.</param>
        /// <returns>An event.</returns>
        public T CreateFloat32Event(DateTime timestamp, EventState state, float value, int streamID, Event e, EventUpdateType updateType)
        {
            if (_factory != null)
            {
                return _factory.CreateFloat32Event(timestamp, state, value, streamID, e, updateType);
            }

            return default(T);
        }

        /// <summary>
        /// Create a new float64 event.  If not configured all 64-bit floating point events are filtered.
        /// </summary>
        /// <param name="timestamp">Timestamp of the event.</param>
        /// <param name="state">Event status.</param>
        /// <param name="value">Value.</param>
        /// <param name="streamID">Identifier of the stream object.</param>
        /// <param name="e">The storage location of the value.</param>
        /// <param name="updateType">Indicates the type of the float64 event for advanced mode.</param>
        /// <returns>An event.</returns>
        public T CreateFloat64Event(DateTime timestamp, EventState state, double value, int streamID, Event e, EventUpdateType updateType)
        {
            if (_factory != null)
            {
                return _factory.CreateFloat64Event(timestamp, state, value, streamID, e, updateType);
            }

            return default(T);
        }

        /// <summary>
        /// Create a new int16 event.  If not configured all 16-bit events are filtered.
        /// </summary>
        /// <param name="timestamp">Timestamp of the event.</param>
        /// <param name="state">Event status.</param>
        /// <param name="value">Value.</param>
        /// <param name="streamID">Identifier of the stream object.</param>
        /// <param name="e">The storage location of the value.</param>
        /// <param name="updateType">Indicates the type of the int16 event for advanced mode.</param>
        /// <returns>An event.</returns>
        public T CreateInt16Event(DateTime timestamp, EventState state, short value, int streamID, Event e, EventUpdateType updateType)
        {
            if (_factory != null)
            {
                return _factory.CreateInt16Event(timestamp, state, value, streamID, e, updateType);
            }

            return default(T);
        }

        /// <summary>
        /// Create a new int32 event.  If not configured all 32-bit events are filtered.
        /// </summary>
        /// <param name="timestamp">Timestamp of the event.</param>
        /// <param name="state">Event status.</param>
        /// <param name="value">Value.</param>
        /// <param name="streamID">Identifier of the stream object.</param>
        /// <param name="e">The storage location of the value.</param>
        /// <param name="updateType">Indicates the type of the int32 event for advanced mode.</param>
        /// <returns>An event.</returns>
        public T CreateInt32Event(DateTime timestamp, EventState state, int value, int streamID, Event e, EventUpdateType updateType)
        {
            if (_factory != null)
            {
                return _factory.CreateInt32Event(timestamp, state, value, streamID, e, updateType);
            }

            return default(T);
        }

        /// <summary>
        /// Create a new range delete event.  If not configured all range delete events are filtered.
        /// </summary>
        /// <param name="startTime">Start time of the range delete.</param>
        /// <param name="endTime">End time of the range delete.</param>
        /// <param name="streamID">Identifier of the stream object.</param>
        /// <returns>An event.</returns>
        public T CreateRangeDeleteEvent(DateTime startTime, DateTime endTime, int streamID)
        {
            if (_factory != null)
            {
                return _factory.CreateRangeDeleteEvent(startTime, endTime, streamID);
            }

            return default(T);
        }

        /// <summary>
        /// Create a new string event.  If not configured all string events are filtered.
        /// </summary>
        /// <param name="timestamp">Timestamp of the event.</param>
        /// <param name="state">Event status.</param>
        /// <param name="value">Value.</param>
        /// <param name="streamID">Identifier of the stream object.</param>
        /// <param name="e">The storage location of the value.</param>
        /// <param name="updateType">Indicates the type of the string event for advanced mode.</param>
        /// <returns>An event.</returns>
        public T CreateStringEvent(DateTime timestamp, EventState state, string value, int streamID, Event e, EventUpdateType updateType)
        {
            if (_factory != null)
            {
                return _factory.CreateStringEvent(timestamp, state, value, streamID, e, updateType);
            }

            return default(T);
        }

        /// <summary>
        /// Create a new timestamp event.  If not configured all timestamp events are filtered.
        /// </summary>
        /// <param name="timestamp">Timestamp of the event.</param>
        /// <param name="state">Event status.</param>
        /// <param name="value">Value.</param>
        /// <param name="streamID">Identifier of the stream object.</param>
        /// <param name="e">The storage location of the value.</param>
        /// <param name="updateType">Indicates the type of the timestamp event for advanced mode.</param>
        /// <returns>An event.</returns>
        public T CreateTimestampEvent(DateTime timestamp, EventState state, DateTime value, int streamID, Event e, EventUpdateType updateType)
        {
            if (_factory != null)
            {
                return _factory.CreateTimestampEvent(timestamp, state, value, streamID, e, updateType);
            }

            return default(T);
        }
    }
}
