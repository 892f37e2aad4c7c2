/*
 * Builds Event objects for EventMarshaler's typed readers. Every typed Create method forwards to
 * one private helper, so the value's type only selects the overload, and the boxed value reaches
 * the same Event constructor. When the caller supplies an annotation event, that event is reused
 * as the result and only its update type is overwritten. Range deletes take a separate path that
 * builds an event from a start and an end time. Every event created here carries the channel given
 * at construction.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// This class builds instances of Event. Programmers may wish to create their own
    /// class derived from IEventFactory which creates a derived class from Event that
    /// would add to the Event class members specific to a PIPoint.<para/>
    /// 
    /// e.g. MyDerivedEvent
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "The interface explicitly tells how the event connection should persist.")]
    public sealed class DefaultEventFactory : IEventFactory<Event>
    {
        /// <summary>
        /// Construct a DefaultEventFactory
        /// </summary>
        [DebuggerNonUserCode]
        public DefaultEventFactory(ClientChannel connection)
        {
            Channel = connection;
        }

        /// <summary>
        /// Passed to each Event this factory builds; it is set once, in the constructor.
        /// </summary>
        public ClientChannel Channel { get; private set; }

        public Event CreateBlobEvent(DateTime timestamp, EventState state, Byte[] value, Int32 streamID, Event annotation, EventUpdateType updateType)
        {
            return CreateEvent(timestamp, state, value, streamID, annotation, updateType);
        }

        /// <summary>
        /// For digital events the value is an EventState. EventMarshaler passes the same state as
        /// both state and value, and it also takes this path whenever a typed native read returns
        /// zero.
        /// </summary>
        public Event CreateDigitalEvent(DateTime timestamp, EventState state, EventState value, Int32 streamID, Event annotation, EventUpdateType updateType)
        {
            return CreateEvent(timestamp, state, value, streamID, annotation, updateType);
        }

        public Event CreateFloat32Event(DateTime timestamp, EventState state, Single value, Int32 streamID, Event annotation, EventUpdateType updateType)
        {
            return CreateEvent(timestamp, state, value, streamID, annotation, updateType);
        }

        public Event CreateFloat64Event(DateTime timestamp, EventState state, Double value, Int32 streamID, Event annotation, EventUpdateType updateType)
        {
            return CreateEvent(timestamp, state, value, streamID, annotation, updateType);
        }

        public Event CreateInt16Event(DateTime timestamp, EventState state, Int16 value, Int32 streamID, Event annotation, EventUpdateType updateType)
        {
            return CreateEvent(timestamp, state, value, streamID, annotation, updateType);
        }

        public Event CreateInt32Event(DateTime timestamp, EventState state, Int32 value, Int32 streamID, Event annotation, EventUpdateType updateType)
        {
            return CreateEvent(timestamp, state, value, streamID, annotation, updateType);
        }

        public Event CreateStringEvent(DateTime timestamp, EventState state, String value, Int32 streamID, Event annotation, EventUpdateType updateType)
        {
            return CreateEvent(timestamp, state, value, streamID, annotation, updateType);
        }

        public Event CreateTimestampEvent(DateTime timestamp, EventState state, DateTime value, Int32 streamID, Event annotation, EventUpdateType updateType)
        {
            return CreateEvent(timestamp, state, value, streamID, annotation, updateType);
        }

        /// <summary>
        /// The value can be any object: EventMarshaler passes a PIStatus for failed reads and null
        /// for Null-typed events. The value is stored like any other.
        /// </summary>
        public Event CreateErrorEvent(DateTime timestamp, EventState state, Object value, Int32 streamID, Event annotation, EventUpdateType updateType)
        {
            return CreateEvent(timestamp, state, value, streamID, annotation, updateType);
        }

        /// <summary>Creates the range delete event.</summary>
        public Event CreateRangeDeleteEvent(DateTime startTime, DateTime endTime, int streamID)
        {
            // Range deletes carry no value, state or annotation; the event holds only the start
            // and end times and is tagged as a range delete.
            return new Event(Channel, streamID, startTime, endTime)
            {
                UpdateType = EventUpdateType.TimeSeries_RangeDelete
            };
        }

        /// <summary>
        /// When an annotation is passed in, that object itself is returned, so the caller gets its
        /// timestamp, state and value rather than the arguments. The arguments are used only when
        /// annotation is null.
        /// </summary>
        private Event CreateEvent(DateTime timestamp, EventState state, Object value, Int32 streamId, Event annotation, EventUpdateType updateType)
        {
            // If there is no annotation passed in create a new one
            annotation = annotation ?? new Event(Channel, streamId, timestamp, value, state, 0);
            // This runs after the null check, so a reused annotation also gets the caller's update
            // type. The passed-in annotation object is changed in place.
            annotation.UpdateType = updateType;
            return annotation;
        }
    }
}
