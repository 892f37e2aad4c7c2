/*
 * Exposes the native event array for one stream of a bulk query chunk by index. Each instance
 * keeps a reference on its parent results and gives it up on Dispose. An instance built with an
 * error reports one entry whose lookup returns that error without reading native memory.
 */
using System;
using System.Diagnostics.Contracts;

namespace OSIsoft.PI.Net
{
    internal sealed class BulkEvents : IEventQueryResult, IDisposable
    {
        private nint _events;
        private readonly PIStatus _status;
        private readonly int _streamID;
        private readonly BulkArchiveQueryResults _parent;

        public BulkEvents(BulkArchiveQueryResults parent, nint events, PIStatus error, int streamID, int count)
        {
            _parent = parent;
            _events = events;
            _status = (error ?? PIStatus.NormalStatus);
            _streamID = streamID;
            // With an error, Count is forced to 1 so a caller reads exactly one entry and gets the
            // stored status.
            Count = (error == null ? count : 1);
        }

        public void Dispose()
        {
            // Only a non-zero pointer releases the parent reference; clearing it afterwards stops
            // a second Dispose from decrementing again.
            if (_events != IntPtr.Zero)
            {
                _parent.DecreaseReferenceCount();
                _events = new nint();
            }
        }

        public int Count { get; }

        public PIStatus TryGetEventAt(int index, out int streamID, out nint eventPointer,
                                      out PIValueType valueType, out EventUpdateType updateType)
        {
            updateType = EventUpdateType.None;
            streamID = _streamID;

            if (!_status.Equals(PIStatus.NormalStatus))
            {
                eventPointer = new nint();
                valueType = PIValueType.Null;
                return _status;
            }

            int errorCode;

            // The native call fills the event pointer plus a type code, which is cast to
            // PIValueType below.
            errorCode = UnsafeNativeMethods.BulkDataAccess.GetEventFromArray(_events, index, out eventPointer, out var pointer);

            if (!PIStatus.IsGood(errorCode))
            {
                valueType = PIValueType.Null;
                return new PIStatus(errorCode, PIObjectType.Unknown);
            }

            valueType = (PIValueType)pointer;

            return _status;
        }
    }
}
