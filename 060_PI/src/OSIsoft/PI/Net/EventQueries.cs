using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OSIsoft.PI.Net
{
    // The archive queries a stream or an expression is read with. The call mode tells the server
    // what to return: 64 for the events of a range (65 with one event outside each boundary),
    // 8 for interpolated events, 4 for events at given times; a filter adds 16 (events that fail
    // the filter are left out) or 32 (they are returned marked as filtered).

    /// <summary>
    /// What the archive queries share: the factory the events are made with.
    /// </summary>
    public abstract class EventQueryBase<T> : IEventQuery<T>
    {
        internal const int RangeMode = 64;
        internal const int OutsideBoundaryMode = 1;
        internal const int InterpolatedMode = 8;
        internal const int TimedMode = 4;
        internal const int FilterMode = 16;
        internal const int FilterMarkedMode = 32;

        protected EventQueryBase(IEventFactory<T> factory)
        {
            Factory = factory;
        }

        public virtual DateTime StartTime { get; set; }

        public virtual DateTime EndTime { get; set; }

        public virtual Int32 Count { get; set; }

        public abstract Int32 CallMode { get; }

        public IEventFactory<T> Factory { get; }

        public virtual bool HasArtificialEvent => false;

        public virtual IReadOnlyCollection<T> GetEvents(Stream stream) => EventProvider.GetEvents(stream, this);

        public virtual IReadOnlyCollection<T> GetEvents(ClientChannel connection, string expression) => EventProvider.GetEvents(connection, expression, this);

        public virtual Task<IReadOnlyCollection<T>> GetEventsAsync(Stream stream) => EventProvider.GetEventsAsync(stream, this);

        public virtual Task<IReadOnlyCollection<T>> GetEventsAsync(ClientChannel connection, string expression) => EventProvider.GetEventsAsync(connection, expression, this);
    }

    /// <summary>
    /// The recorded events between two times, at most <see cref="EventQueryBase{T}.Count"/> (0 for no limit).
    /// </summary>
    public class TimeRangeEventQuery<T> : EventQueryBase<T>
    {
        public TimeRangeEventQuery(IEventFactory<T> factory)
            : base(factory)
        {
        }

        /// <summary>
        /// Adds the event before the start time and the event after the end time.
        /// </summary>
        public bool OneEventOutsideBoundary { get; set; }

        public override int CallMode => RangeMode | (OneEventOutsideBoundary ? OutsideBoundaryMode : 0);
    }

    /// <summary>
    /// A number of recorded events from a start time, forward or (<see cref="ReverseOrder"/>) back.
    /// The server closes the range with an event at its end, which is left out of the result.
    /// </summary>
    public class EventsByCountQuery<T> : EventQueryBase<T>
    {
        public EventsByCountQuery(IEventFactory<T> factory)
            : base(factory)
        {
        }

        public bool OneEventOutsideBoundary { get; set; }

        public bool ReverseOrder { get; set; }

        /// <summary>
        /// The far end of the server's time range in the query's direction.
        /// </summary>
        public override DateTime EndTime
        {
            get { return ReverseOrder ? PITimestamp.MinValue.AddDays(1) : PITimestamp.MaxValue; }
            set { throw new InvalidOperationException(); }
        }

        public override int CallMode => RangeMode | (OneEventOutsideBoundary ? OutsideBoundaryMode : 0);

        public override bool HasArtificialEvent => true;
    }

    /// <summary>
    /// <see cref="EventQueryBase{T}.Count"/> events interpolated evenly between two times.
    /// </summary>
    public class InterpolatedEventQuery<T> : EventQueryBase<T>
    {
        public InterpolatedEventQuery(IEventFactory<T> factory)
            : base(factory)
        {
        }

        public override int CallMode => InterpolatedMode;
    }

    /// <summary>
    /// One event at each of the given times.
    /// </summary>
    public class TimedEventQuery<T> : EventQueryBase<T>
    {
        public TimedEventQuery(IEventFactory<T> factory, IReadOnlyList<DateTime> timestamps)
            : base(factory)
        {
            Timestamps = timestamps ?? throw new ArgumentNullException(nameof(timestamps));
        }

        public IReadOnlyList<DateTime> Timestamps { get; }

        /// <summary>
        /// One event per time; the count cannot be set.
        /// </summary>
        public override int Count
        {
            get { return Timestamps.Count; }
            set { throw new InvalidOperationException(); }
        }

        public override int CallMode => TimedMode;

        public override IReadOnlyCollection<T> GetEvents(Stream stream) => EventProvider.GetEvents(stream, this);

        public override IReadOnlyCollection<T> GetEvents(ClientChannel connection, string expression) => EventProvider.GetEvents(connection, expression, this);

        public override Task<IReadOnlyCollection<T>> GetEventsAsync(Stream stream) => EventProvider.GetEventsAsync(stream, this);

        public override Task<IReadOnlyCollection<T>> GetEventsAsync(ClientChannel connection, string expression) => EventProvider.GetEventsAsync(connection, expression, this);
    }

    /// <summary>
    /// A query whose events are filtered by an expression on the server.
    /// </summary>
    public class Filter<TQuery, T> : IEventQuery<T> where TQuery : IEventQuery<T>
    {
        public Filter(TQuery query, string filterExpression)
        {
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }
            Query = query;
            FilterExpression = filterExpression ?? throw new ArgumentNullException(nameof(filterExpression));
        }

        public TQuery Query { get; }

        public string FilterExpression { get; }

        /// <summary>
        /// Returns the events that fail the filter too, marked as filtered, instead of leaving them out.
        /// </summary>
        public bool ReturnFilteredEvents { get; set; }

        public DateTime StartTime => Query.StartTime;

        public DateTime EndTime => Query.EndTime;

        public int Count => Query.Count;

        public virtual int CallMode => (ReturnFilteredEvents ? EventQueryBase<T>.FilterMarkedMode : EventQueryBase<T>.FilterMode) | Query.CallMode;

        public IEventFactory<T> Factory => Query.Factory;

        public bool HasArtificialEvent => Query.HasArtificialEvent;

        public IReadOnlyCollection<T> GetEvents(Stream stream)
        {
            var timed = this as Filter<TimedEventQuery<T>, T>;
            return timed != null ? EventProvider.GetEvents(stream, timed) : EventProvider.GetEvents(stream, this);
        }

        public IReadOnlyCollection<T> GetEvents(ClientChannel connection, string expression) => Query.GetEvents(connection, expression);

        public Task<IReadOnlyCollection<T>> GetEventsAsync(Stream stream)
        {
            var timed = this as Filter<TimedEventQuery<T>, T>;
            return timed != null ? EventProvider.GetEventsAsync(stream, timed) : EventProvider.GetEventsAsync(stream, this);
        }

        public Task<IReadOnlyCollection<T>> GetEventsAsync(ClientChannel connection, string expression) => Query.GetEventsAsync(connection, expression);
    }

    /// <summary>
    /// The filtered range query for servers older than 3.4.390: they know only the mode that
    /// leaves filtered events out.
    /// </summary>
    public class LegacyFilteredTimeRangeEventQuery<T> : Filter<TimeRangeEventQuery<T>, T>
    {
        public LegacyFilteredTimeRangeEventQuery(TimeRangeEventQuery<T> query, string filterExpression)
            : base(query, filterExpression)
        {
        }

        public override int CallMode => EventQueryBase<T>.FilterMode | Query.CallMode;
    }
}
