using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Events to write: to the snapshot and archive of their streams or to a buffer. The native
    /// form is an array with one table per event ("pointid", "time", "value", "mode",
    /// "questionable", "substituted", "annotation").
    /// </summary>
    public sealed class Events : IReadOnlyList<Event>, IDisposable
    {
        private readonly List<Event> _events;
        private VariantArray _native;

        public Events()
            : this(0)
        {
        }

        public Events(int capacity)
        {
            if (capacity < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(capacity), Localizable.Events_Events_The_capacity_cannot_be_be_negative_);
            }
            _events = new List<Event>(capacity);
        }

        public int Count => _events.Count;

        public Event this[int index] => _events[index];

        public void Add(Event e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }
            _events.Add(e);
            ReleaseNative();
        }

        /// <summary>
        /// Adds an event that replaces, removes or annotates the event of the stream at the time.
        /// </summary>
        internal void Add(int streamId, DateTime timestamp, object value, EventWriteMode mode, bool isQuestionable, object annotation)
        {
            Add(new Event(streamId, timestamp, value, new EventState { IsQuestionable = isQuestionable }, (int)mode) { Annotation = annotation });
        }

        /// <summary>
        /// Adds an event that deletes the stream's archived events from start to end time.
        /// </summary>
        public void AddRangeDelete(int streamId, DateTime startTime, DateTime endTime)
        {
            Add(new Event(streamId, startTime, endTime, default(EventState), Event.RangeDeleteMode));
        }

        /// <summary>
        /// Moves the events to the end of another list; this list is empty afterwards.
        /// </summary>
        public void MoveTo(Events destination)
        {
            if (destination == null)
            {
                throw new ArgumentNullException(nameof(destination));
            }
            destination._events.AddRange(_events);
            destination.ReleaseNative();
            _events.Clear();
            ReleaseNative();
        }

        /// <summary>
        /// The native array of the events, built when first asked for after a change.
        /// </summary>
        internal IntPtr Pointer
        {
            get
            {
                if (_native == null)
                {
                    var native = new VariantArray();
                    foreach (var e in _events)
                    {
                        using (var table = ToTable(e))
                        {
                            native.Add(table);
                        }
                    }
                    _native = native;
                }
                return _native.Pointer;
            }
        }

        /// <summary>
        /// Writes the events to the server; events the server refused are listed as warnings.
        /// </summary>
        public OperationStatus<Event> Write(ClientChannel channel)
        {
            using (var handle = new OperationHandle(channel, PIObjectType.Event, true))
            {
                ServiceOperationFactory.Operations.AddSnapshots(handle, this, out Int32Array statuses);
                using (statuses)
                {
                    return ToStatus(handle, statuses);
                }
            }
        }

        public async Task<OperationStatus<Event>> WriteAsync(ClientChannel channel)
        {
            using (var handle = new AsyncOperationHandle(channel))
            {
                ServiceOperationFactory.Operations.AddSnapshots(handle, this, out Int32Array statuses);
                using (statuses)
                {
                    if (handle.IsAwaitable)
                    {
                        await handle;
                    }
                    return ToStatus(handle, statuses);
                }
            }
        }

        /// <summary>
        /// Hands the events to a buffer, which sends them to its servers.
        /// </summary>
        public void Write(Buffer buffer, BufferDataCallType callType)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }
            buffer.Write(this, callType);
        }

        public IEnumerator<Event> GetEnumerator() => _events.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
            ReleaseNative();
        }

        private OperationStatus<Event> ToStatus(OperationHandle handle, Int32Array statuses)
        {
            if (handle.Error != null && handle.Status.Type != PIStatusType.Warning)
            {
                throw handle.Error;
            }
            return new OperationStatus<Event>(handle.Status, _events, statuses);
        }

        private static VariantTable ToTable(Event e)
        {
            var table = new VariantTable();
            table.Add("pointid", e.StreamId);
            table.Add("time", e.TimeStamp);
            if (e.Value != null)
            {
                table.Add("value", e.Value);
            }
            table.Add("mode", (int)e.WriteMode);
            table.Add("questionable", e.IsQuestionable);
            table.Add("substituted", e.IsSubstituted);
            var annotation = AnnotationExtensions.AsAnnotationFromClient(e.Annotation);
            if (annotation != null)
            {
                table.Add("annotation", annotation);
            }
            return table;
        }

        private void ReleaseNative()
        {
            _native?.Dispose();
            _native = null;
        }
    }
}
