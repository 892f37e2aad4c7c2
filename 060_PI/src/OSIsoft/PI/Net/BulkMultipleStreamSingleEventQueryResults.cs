/*
 * Adapts a native bulk query result that holds one event per stream to the IEventQueryResult
 * interface. Count is the number of streams, and each index is read by a native call that yields
 * the stream ID, an event pointer and a value type. Disposing this object disposes the wrapped
 * results.
 */
using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Bulk multiple stream, single event query results.
    /// </summary>
    internal sealed class BulkMultipleStreamSingleEventQueryResults : IEventQueryResult
    {
        private readonly BulkArchiveQueryResults _results;

        public BulkMultipleStreamSingleEventQueryResults(BulkArchiveQueryResults results)
        {
            _results = results;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            _results.Dispose();
        }

        public int Count { get { return _results.StreamCount; } }

        public PIStatus TryGetEventAt(int index, out int streamID, out IntPtr eventPointer, out PIValueType valueType, out EventUpdateType updateType)
        {
            // This result kind reports no update type, so every event comes back as None.
            updateType = EventUpdateType.None;
            var status = UnsafeNativeMethods.BulkDataAccess.GetEventFromMultipleStreamSingleEventQueryResults(_results.Pointer, index, out streamID,
                out eventPointer, out byte t);
            var st = new PIStatus(status, PIObjectType.Unknown);
            // On an error status the raw type byte is ignored and the value type is cast from
            // zero.
            valueType = (PIValueType)(st.IsError ? 0 : t);
            return st;
        }
    }
}
