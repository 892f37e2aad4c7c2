/*
 * Presents a native batch of update events as a collection of T that can be enumerated once,
 * converting each native event through the factory as it is reached and destructing it afterwards.
 * The producer picks which EventUpdateTypes table turns each entry's numeric ID into an
 * EventUpdateType. A time-series update-specified entry yields two items, the old event and the
 * new one, and a range delete is built by the factory from its time span. Once the last entry has
 * been yielded, the batch is disposed, and after that both Count and a second enumeration throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    internal sealed class EventUpdates<T> : IReadOnlyCollection<T>, IDisposable
    {
        readonly ClientChannel _connection;
        readonly IEventFactory<T> _marshaler;
        /// <summary>
        /// Picked once per producer; any producer other than the three listed throws in the
        /// constructor.
        /// </summary>
        readonly Func<int, EventUpdateType> _getUpdateType;
        /// <summary>
        /// Null marks the batch as consumed or disposed.
        /// </summary>
        UpdateCollection _events;

        public EventUpdates(ClientChannel connection, UpdateProducer producer, UpdateCollection events, IEventFactory<T> factory)
        {
            _events = events;
            _connection = connection;
            _marshaler = factory;
            switch (producer)
            {
                case UpdateProducer.Snapshot:
                    _getUpdateType = EventUpdateTypes.GetSnapshotUpdateType;
                    break;

                case UpdateProducer.Archive:
                    _getUpdateType = EventUpdateTypes.GetArchiveUpdateType;
                    break;

                case UpdateProducer.TimeSeries:
                    _getUpdateType = EventUpdateTypes.GetTimeSeriesUpdateType;
                    break;

                default:
                    throw new ArgumentException("Not supported update producer", nameof(producer));
            }
        }

        public void Dispose()
        {
            if (_events != null)
            {
                _events.Dispose();
                _events = null;
            }
        }

        /// <summary>
        /// Counts native entries, so an update-specified entry counts as one even though it yields
        /// two items.
        /// </summary>
        public int Count
        {
            get
            {
                if (_events == null)
                {
                    throw new ObjectDisposedException(GetType().FullName, Localizable.EventsEnumerated);
                }

                return _events.Count;
            }
        }

        /// <summary>
        /// As an iterator, none of this body runs, not even the null check, until the first
        /// MoveNext.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            // Only iterate once
            if (_events == null)
            {
                throw new InvalidOperationException("All events are enumerated");
            }

            // Without a factory nothing is yielded, and the batch is left for Dispose to release.
            if (_marshaler == null)
            {
                yield break;
            }

            var count = _events.Count;
            for (var i = 0; i < count; i++)
            {
                var type = _getUpdateType(_events.GetEventUpdateTypeAt(i));
                if (type == EventUpdateType.TimeSeries_UpdateSpecifiedOld)
                {
                    _events.GetUpdateSpecifiedEventsAt(i, out var streamId, out var oldEventPtr, out var oldValueType, out var newEventPtr, out var newValueType);

                    yield return EventMarshaler.GetEvent(_connection, streamId, oldEventPtr, oldValueType, EventUpdateType.TimeSeries_UpdateSpecifiedOld, _marshaler);
                    // Runs only when the consumer asks for the next item, so each native event
                    // stays valid while its T is being built.
                    UnsafeNativeMethods.PIevent.Destruct(oldEventPtr);

                    yield return EventMarshaler.GetEvent(_connection, streamId, newEventPtr, newValueType, EventUpdateType.TimeSeries_UpdateSpecifiedNew, _marshaler);
                    UnsafeNativeMethods.PIevent.Destruct(newEventPtr);
                    
                    continue;
                }

                // A range delete has no native event pointer, so nothing is destructed for it.
                if (type == EventUpdateType.TimeSeries_RangeDelete)
                {
                    _events.GetRangeDeleteEventAt(i, out var streamId, out var startTime, out var endTime);
                    yield return _marshaler.CreateRangeDeleteEvent(startTime, endTime, streamId);
                    continue;
                }
                
                _events.GetEventAt(i, out var id, out var eventPtr, out var valueType);
                yield return EventMarshaler.GetEvent(_connection, id, eventPtr, valueType, type, _marshaler);
                UnsafeNativeMethods.PIevent.Destruct(eventPtr);
            }

            // With a debugger attached, the batch is kept and is not disposed here.
            if (Debugger.IsAttached)
            {
                yield break; // avoid raising disposal errors during debugging
            }

            // Free native memory
            _events.Dispose();
            // The native batch is freed only after enumeration reaches the end; a partial
            // enumeration relies on Dispose.
            _events = null;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Translates an entry's numeric ID into an EventUpdateType for each producer; IDs not in a
    /// table map to Unknown.
    /// </summary>
    internal static class EventUpdateTypes
    {
        private static readonly SortedList<int, EventUpdateType> _archiveUpdateTypes = new SortedList<int, EventUpdateType>
        {
            { 4, EventUpdateType.Archive_Append },
            { 1, EventUpdateType.Archive_NoReplace },
            { 8, EventUpdateType.Archive_Remove },
            { 2, EventUpdateType.Archive_Replace },
            { 4096, EventUpdateType.Archive_StoreRecord }
        };

        private static readonly SortedList<int, EventUpdateType> _timeSeriesUpdateTypes = new SortedList<int, EventUpdateType>
        {
            { 1, EventUpdateType.TimeSeries_AppendDiscardEOS },
            { 2, EventUpdateType.TimeSeries_AppendPersistEOS },
            { 32, EventUpdateType.TimeSeries_Update },
            { 16, EventUpdateType.TimeSeries_Insert },
            { 64, EventUpdateType.TimeSeries_Delete },
            { 320, EventUpdateType.TimeSeries_RangeDelete },
            { 128, EventUpdateType.TimeSeries_UpdateSpecifiedOld }
        };

        /// <summary>
        /// Snapshot updates ignore the ID and always map to Snapshot.
        /// </summary>
        public static EventUpdateType GetSnapshotUpdateType(int secondaryID)
        {
            return EventUpdateType.Snapshot;
        }

        /// <summary>
        /// Example: archive ID 2 gives Archive_Replace, and ID 3, which is not in the table, gives
        /// Unknown.
        /// </summary>
        private static EventUpdateType GetUpdateType(int secondaryID, SortedList<int, EventUpdateType> updateTypes)
        {
            if (updateTypes.TryGetValue(secondaryID, out var result))
            {
                return result;
            }

            return EventUpdateType.Unknown;
        }

        public static EventUpdateType GetArchiveUpdateType(int secondaryID)
        {
            return GetUpdateType(secondaryID, _archiveUpdateTypes);
        }

        public static EventUpdateType GetTimeSeriesUpdateType(int secondaryID)
        {
            return GetUpdateType(secondaryID, _timeSeriesUpdateTypes);
        }
    }
}
