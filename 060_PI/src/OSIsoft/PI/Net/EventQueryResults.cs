using System;
using System.Collections.Generic;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A native archive query of one stream (or of an expression): events in a time range or at
    /// given times. The server fills it; the events stay native until they are marshaled.
    /// </summary>
    internal sealed class ArchiveEventQuery : NativeHandle, IEventQueryResult
    {
        private readonly int _streamId;
        private readonly DateTime _endTime;
        private int _removed;

        /// <summary>
        /// Events from <paramref name="startTime"/> to <paramref name="endTime"/>, at most
        /// <paramref name="count"/> (0 for no limit), optionally filtered by an expression.
        /// </summary>
        public ArchiveEventQuery(int streamId, int count, int callMode, DateTime startTime, DateTime endTime, string filter)
            : base(ConstructRange(streamId, count, callMode, startTime, endTime, filter))
        {
            _streamId = streamId;
            _endTime = endTime;
        }

        /// <summary>
        /// One event at each of the given times.
        /// </summary>
        public ArchiveEventQuery(int streamId, int callMode, IReadOnlyList<DateTime> times, string filter)
            : base(ConstructTimes(streamId, callMode, times, filter))
        {
            _streamId = streamId;
            _endTime = DateTime.MaxValue;
        }

        public int Count => Convert.ToInt32(PIevent.GetArchiveEventQueryResultLength(Pointer)) - _removed;

        public PIStatus TryGetEventAt(int index, out int streamID, out IntPtr eventPointer, out PIValueType valueType, out EventUpdateType updateType)
        {
            PIevent.GetArchiveEventQueryResultAt(Pointer, index, out eventPointer, out byte type);
            streamID = _streamId;
            valueType = (PIValueType)type;
            updateType = EventUpdateType.None;
            return PIStatus.NormalStatus;
        }

        /// <summary>
        /// Drops the last event when it is the one the server adds at the range's end time.
        /// </summary>
        public void RemoveArtificialEvent(IEqualityComparer<DateTime> comparer)
        {
            if (Count > 0)
            {
                var last = new DateTime(PIevent.GetArchiveEventQueryLastResultTimestamp(Pointer), DateTimeKind.Utc);
                if (comparer.Equals(last, _endTime.ToUniversalTime()))
                {
                    _removed++;
                }
            }
        }

        private static IntPtr ConstructRange(int streamId, int count, int callMode, DateTime startTime, DateTime endTime, string filter)
        {
            var filterBytes = filter.ToByteArray();
            return PIevent.ConstructArchiveEventQueryWithTimeRange(streamId, count, callMode,
                startTime.ToValidPITicksForEventQuery(), endTime.ToValidPITicksForEventQuery(),
                filterBytes, filterBytes?.Length ?? 0);
        }

        private static IntPtr ConstructTimes(int streamId, int callMode, IReadOnlyList<DateTime> times, string filter)
        {
            var ticks = times.ToValidPITicksForEventQuery();
            var filterBytes = filter.ToByteArray();
            return PIevent.ConsturctArchiveEventQueryWithTimestamps(streamId, callMode, ticks, ticks.Length,
                filterBytes, filterBytes?.Length ?? 0);
        }

        protected override void Destruct(IntPtr pointer) => PIevent.DestructArchiveEventQuery(pointer);
    }

    /// <summary>
    /// A native query of one event for each of several streams: their snapshots (or end of stream
    /// events), or the event each has at one time.
    /// </summary>
    internal sealed class MultipleStreamSingleEventQuery : NativeHandle, IEventQueryResult
    {
        private readonly int _count;

        public MultipleStreamSingleEventQuery(Int32Array streams)
            : base(PIevent.ConstructMultipleStreamSingleEventSnapshotQuery(streams.Pointer))
        {
            _count = streams.Count;
        }

        public MultipleStreamSingleEventQuery(Int32Array streams, DateTime timestamp, int callMode)
            : base(PIevent.ConstructMultipleStreamSingleEventArchiveQuery(streams.Pointer, timestamp.ToValidPITicksForEventQuery(), callMode))
        {
            _count = streams.Count;
        }

        public int Count => _count;

        public PIStatus TryGetEventAt(int index, out int streamID, out IntPtr eventPointer, out PIValueType valueType, out EventUpdateType updateType)
        {
            int status = PIevent.TryGetMultipleStreamSingleEventQueryResultAt(Pointer, index, out streamID, out eventPointer, out byte type);
            valueType = (PIValueType)type;
            updateType = EventUpdateType.None;
            return status == PIStatus.Normal ? PIStatus.NormalStatus : new PIStatus(status, PIObjectType.Event);
        }

        protected override void Destruct(IntPtr pointer) => PIevent.DestructMultipleStreamSingleEventQuery(pointer);
    }

    /// <summary>
    /// A native query of one event of one stream, as older servers answer it.
    /// </summary>
    internal sealed class LegacyEventQuery : NativeHandle
    {
        private readonly int _streamId;

        public LegacyEventQuery(int streamId)
            : base(PIevent.ConstructLegacySnapshotQuery(streamId))
        {
            _streamId = streamId;
        }

        public LegacyEventQuery(int streamId, DateTime timestamp, int callMode)
            : base(PIevent.ConstructLegacyArchiveQuery(streamId, timestamp.ToValidPITicksForEventQuery(), callMode))
        {
            _streamId = streamId;
        }

        /// <summary>
        /// The event the server returned, made by the factory.
        /// </summary>
        public T GetResult<T>(ClientChannel channel, IEventFactory<T> factory)
        {
            PIevent.GetLegacyEventQueryResult(Pointer, out IntPtr value, out byte type);
            return EventMarshaler.GetEvent(channel, _streamId, value, (PIValueType)type, EventUpdateType.None, factory);
        }

        protected override void Destruct(IntPtr pointer) => PIevent.DestructLegacyQuery(pointer);
    }
}
