/*
 * Presents a buffer of archive events as a read-only collection whose items are built by an event
 * factory. The constructors refresh the buffer and record its count. When built from a query that
 * added an artificial event, they drop that trailing event from the count. Enumeration converts
 * each element by its point type and attaches an annotation built from the connection. It then
 * disposes the buffer, so the collection can be enumerated once; Dispose releases the buffer if
 * enumeration never finished.
 */
using OSIsoft.PI.Net.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace OSIsoft.PI.Net
{
    internal sealed class ReadEvents<T> : IReadOnlyCollection<T>, IDisposable
    {
        /// <summary>
        /// Used to build annotations and, in the query constructor, to choose the timestamp
        /// comparer.
        /// </summary>
        private readonly ClientChannel _connection;
        /// <summary>
        /// Set to null once the buffer is disposed, which marks the collection as spent.
        /// </summary>
        private OSIsoft.PI.Net.ReadEvents _events;

        /// <summary>
        /// Fixed at construction and used as the loop bound, so it can be one less than the
        /// buffer's own count.
        /// </summary>
        private readonly int _count;
        private readonly IEventFactory<T> _factory;
        /// <summary>
        /// Passed to every created event; the query constructor always uses Insert.
        /// </summary>
        private readonly EventUpdateType _updateType;

        public ReadEvents(
            ClientChannel connection,
            OSIsoft.PI.Net.ReadEvents events,
            IEventFactory<T> factory,
            EventUpdateType updateType = EventUpdateType.Insert)
        {
            // Refresh runs before Count is read, so the stored count is the count after
            // refreshing.
            events.Refresh();

            _connection = connection;
            _events = events;
            _factory = factory;
            _count = _events.Count;
            _updateType = updateType;
        }

        public ReadEvents(
            ClientChannel connection,
            OSIsoft.PI.Net.ReadEvents events,
            IEventQuery<T> query)
        {
            _connection = connection;

            events.Refresh();

            _events = events;
            _factory = query.Factory;
            _count = _events.Count;
            _updateType = EventUpdateType.Insert;

            // Lowering _count by one leaves the buffer's last element out of both Count and
            // enumeration.
            if (query.HasArtificialEvent)
            {
                // When the buffer holds exactly as many events as the query counts, the last one
                // is dropped with no timestamp check; a query count of 10 with 10 buffered gives a
                // Count of 9.
                if (_events.Count == query.Count)
                {
                    _count -= 1;
                    return;
                }

                // Otherwise the last element is dropped only if its timestamp equals the query end
                // time under the connection's comparer; an empty buffer keeps a count of 0.
                if (_events.Count > 0)
                {
                    var comp = new DateTimeComparer(connection).TimestampEqualityComparer;
                    if (comp.Equals(query.EndTime, _events.TimestampOfElementAt(_events.Count - 1)))
                        _count -= 1;
                }
            }
        }

        public void Dispose()
        {
            // Interlocked.Exchange hands the buffer to only one caller, so repeated or concurrent
            // Dispose calls dispose it at most once.
            Interlocked.Exchange(ref _events, null)?.Dispose();
        }

        public int Count { get { return _count; } }

        public IEnumerator<T> GetEnumerator()
        {
            // A null buffer means it was disposed or already fully enumerated, so a second
            // enumeration throws.
            if (_events == null)
                throw new ObjectDisposedException(GetType().FullName, Resources.Localizable.EventsEnumerated);
            // With no factory nothing can be built, so the buffer is released at once and the
            // sequence is empty.
            if (_factory == null)
            {
                _events.Dispose();
                _events = null;
                yield break;
            }

            for (int i = 0; i < _count; ++i)
            {
                uint annotation;
                int session;
                DateTime timestamp;
                EventState error;
                object author;

                // The point type of each element picks the typed accessor and factory method; a
                // type with no case here is skipped without yielding.
                var type = _events.TypeOfElementAt(i);

                switch (type)
                {
                    case PointType.Blob:
                        var blob = _events.ElementAtAsBlob(i, out session, out timestamp, out error, out annotation, out author);
                        yield return _factory.CreateBlobEvent(
                            timestamp, error, blob, session,
                            Event.CreateAnnotation(_connection, session, timestamp, blob, error, annotation, author),
                            _updateType);
                        break;
                    case PointType.Digital:
                        var digital = _events.ElementAtAsDigital(i, out session, out timestamp, out error, out annotation, out author);
                        yield return _factory.CreateDigitalEvent(
                            timestamp, error, digital, session,
                            Event.CreateAnnotation(_connection, session, timestamp, digital, error, annotation, author),
                            _updateType);
                        break;
                    case PointType.Float32:
                    // Float16 elements are read and built through the Float32 accessor and factory
                    // method.
                    case PointType.Float16:
                        var float32 = _events.ElementAtAsFloat32(i, out session, out timestamp, out error, out annotation, out author);
                        yield return _factory.CreateFloat32Event(
                            timestamp, error, float32, session,
                            Event.CreateAnnotation(_connection, session, timestamp, float32, error, annotation, author),
                            _updateType);
                        break;
                    case PointType.Float64:
                        var float64 = _events.ElementAtAsFloat64(i, out session, out timestamp, out error, out annotation, out author);
                        yield return _factory.CreateFloat64Event(
                            timestamp, error, float64, session,
                            Event.CreateAnnotation(_connection, session, timestamp, float64, error, annotation, author),
                            _updateType);
                        break;
                    case PointType.Int16:
                        var int16 = _events.ElementAtAsInt16(i, out session, out timestamp, out error, out annotation, out author);
                        yield return _factory.CreateInt16Event(
                            timestamp, error, int16, session,
                            Event.CreateAnnotation(_connection, session, timestamp, int16, error, annotation, author),
                            _updateType);
                        break;
                    case PointType.Int32:
                        var int32 = _events.ElementAtAsInt32(i, out session, out timestamp, out error, out annotation, out author);
                        yield return _factory.CreateInt32Event(
                            timestamp, error, int32, session,
                            Event.CreateAnnotation(_connection, session, timestamp, int32, error, annotation, author),
                            _updateType);
                        break;
                    case PointType.String:
                        var @string = _events.ElementAtAsString(i, out session, out timestamp, out error, out annotation, out author);
                        yield return _factory.CreateStringEvent(
                            timestamp, error, @string, session,
                            Event.CreateAnnotation(_connection, session, timestamp, @string, error, annotation, author),
                            _updateType);
                        break;
                    case PointType.Timestamp:
                        var time = _events.ElementAtAsDateTime(i, out session, out timestamp, out error, out annotation, out author);
                        yield return _factory.CreateTimestampEvent(
                            timestamp, error, time, session,
                            Event.CreateAnnotation(_connection, session, timestamp, time, error, annotation, author),
                            _updateType);
                        break;
                    case PointType.Error:
                        // Error elements are read with no annotation or author. A null value is
                        // replaced by the error state when that state is not good, and otherwise
                        // stays null.
                        var value = _events.ElementAtAsError(i, out session, out timestamp, out error);
                        yield return _factory.CreateErrorEvent(
                            timestamp, error, value ?? (error.IsGood() ? null : (object)error), session, null,
                            _updateType);
                        break;
                }
            }

            // Reached only when the loop runs to the end; a caller that stops early leaves the
            // buffer for Dispose to release.
            _events.Dispose();
            _events = null;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
