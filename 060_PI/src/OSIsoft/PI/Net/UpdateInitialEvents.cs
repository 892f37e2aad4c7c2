using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Stateful object to help process the initial events in a EventUpdateCollection.
    /// </summary>
    internal sealed class UpdateInitialEvents<T> : IEnumerable<T>, IDisposable
    {
        /// <summary>
        /// ctor
        /// </summary>
        public UpdateInitialEvents(ClientChannel connection, Int32Array streamIds, Int32Array errors, BlobArray events, IEventFactory<T> marshaler)
        {
            _connection = connection;
            // The constructor takes over the native buffers, so the caller's arrays no longer own
            // them and must not free them.
            _streamIds = streamIds.TransferOwnership();
            _errors = errors.TransferOwnership();
            // BlobArray is rebuilt around the moved pointer so that only this object frees the
            // events blob.
            _events = new BlobArray(events.MovePointer()); // transfer the ownership to BlobArray
            _marshaler = marshaler;
        }

        /// <summary>
        /// Get the values out of the blob by stream
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            var sids = _streamIds.Pointer;
            var errors = _errors.Pointer;
            var eventsPtr = _events.Pointer;

            // One group per signed-up stream; groups whose status is not good are skipped, so the
            // result can hold fewer streams than were requested.
            uint count = UnsafeNativeMethods.Update.GetInitialEventsGroupCount(eventsPtr);
            for (uint i = 0; i < count; ++i)
            {
                int sid;
                nint events;
                uint size;
                var status = UnsafeNativeMethods.Update.GetInitialEventsGroupAt(sids, errors, eventsPtr, i, out sid, out events, out size);
                if (PIStatus.IsGood(status))
                {
                    try
                    {
                        for (uint j = 0; j < size; ++j)
                        {
                            nint value;
                            byte valueType;
                            UnsafeNativeMethods.Update.GetInitialEventAt(events, j, out value, out valueType);

                            // Initial events are always tagged with the same update type, whatever
                            // producer the signup used.
                            yield return EventMarshaler.GetEvent(_connection, sid, value, (PIValueType)valueType, EventUpdateType.TimeSeries_AppendPersistEOS, _marshaler);
                        }
                    }
                    finally
                    {
                        // Each group's event array is freed once all its events have been yielded, or
                        // when the caller stops enumerating early.
                        UnsafeNativeMethods.PIevent.DestructArray(events);
                    }
                }
            }

            // since we need to free unmanaged resources, we might as well clean up ASAP.
            // except in the case where the user is stepping through the data with the debugger
            //  since it would seem confusing and useless to clean up from under the user.
            if (!Debugger.IsAttached)
            {
                // Disposing here means the sequence can be enumerated only once; a second pass
                // reads buffers that were already released.
                Dispose();
            }
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>
        /// dtor
        /// </summary>
        public void Dispose()
        {
            // All three buffers are released together; they are shared by every enumerator created
            // from this object.
            _streamIds.Dispose();
            _errors.Dispose();
            _events.Dispose();
        }

        private readonly ClientChannel _connection;
        private readonly Int32Array _streamIds;
        private readonly Int32Array _errors;
        private readonly BlobArray _events;
        private readonly IEventFactory<T> _marshaler;
    }
}
