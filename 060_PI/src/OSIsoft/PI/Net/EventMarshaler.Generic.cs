/*
 * Wraps an IEventQueryResult as a lazily enumerated, read-only collection of events built by a
 * factory. Count is taken from the result once, at construction. Enumeration walks each index in
 * turn. It turns error statuses into error events and otherwise hands the native event pointer to
 * EventMarshaler.GetEvent. The result is disposed when enumeration ends, unless a debugger is
 * attached.
 */
using OSIsoft.PI.Net.ServiceOperations;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.PI.Net
{
    internal class EventMarshaler<T> : IReadOnlyCollection<T>
    {
        private readonly ClientChannel _connection;
        private readonly IEventFactory<T> _marshaler;
        private readonly IEventQueryResult _result;
        public EventMarshaler(ClientChannel connection, IEventFactory<T> marshaler, IEventQueryResult result)
        {
            _connection = connection;
            _marshaler = marshaler;
            _result = result;
            // Copied here, so Count still answers after enumeration has disposed the result.
            Count = result.Count;
        }
        
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Microsoft.Usage", Justification = "The point of this is just to get data from the native server, via the stream.")]
        public IEnumerator<T> GetEnumerator()
        {
            try
            {
                // With no factory the sequence is empty, and the finally block still disposes the
                // result.
                if (_marshaler == null)
                {
                    yield break;
                }

                for (var i = 0; i < Count; i++)
                {
                    var status = _result.TryGetEventAt(i, out var streamID, out var eventPtr, out var valueType, out var updateType);
                    if (status.IsError)
                    {
                        // A failed read may still carry an event pointer, and its timestamp is
                        // used when present; otherwise PITimestamp.MinValue is used. The state
                        // pairs -1 with the status code, and the status itself becomes the value.
                        var timestamp = eventPtr == IntPtr.Zero ? PITimestamp.MinValue :
                                        new DateTime(UnsafeNativeMethods.PIevent.GetTimestamp(eventPtr), DateTimeKind.Utc);
                        yield return _marshaler.CreateErrorEvent(timestamp, new EventState(-1, status.Code), status,
                            streamID, null, updateType);
                    }
                    else
                    {
                        // A value type that GetEvent does not handle yields default(T), so null
                        // entries can appear when T is a reference type.
                        yield return EventMarshaler.GetEvent(_connection, streamID, eventPtr, valueType, updateType, _marshaler);
                    }
                }
            }
            finally
            {
                // Disposal runs when the loop finishes, when the enumerator is disposed early (for
                // example, a foreach break), or when an exception escapes. With a debugger
                // attached, the result is left undisposed.
                if (!System.Diagnostics.Debugger.IsAttached)
                {
                    _result.Dispose();
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Int32 Count { get; private set; }
    }
}
