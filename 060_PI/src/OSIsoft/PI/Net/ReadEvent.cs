using System;
using System.Linq;
using OSIsoft.PI.Net.Base;
using OSIsoft.PI.Net.Interop;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Read event with stream id and event type corresponding to read operation
    /// </summary>
    internal class ReadEvent : Event
    {
        /// <summary>
        /// Annotation handle for storing an event's annotation so as to associate with the correct Event.
        /// </summary>
        internal UInt32 _annotationHandle; 

        /// <summary>
        /// Constructs default instance of read event.
        /// </summary>
        public unsafe ReadEvent(PIevent* e, PIstatus* status)
        {
            // -1 marks an event that was read without a stream id.
            this.StreamId = -1;
            this.Initialize(e, status);
        }

        /// <summary>
        /// Constructs default instance of read event.
        /// </summary>
        public unsafe ReadEvent(PIevent* e, int streamId, PIstatus* status)
        {
            this.StreamId = streamId;
            this.Initialize(e, status);
        }
        //timestamp of this event is read only, since that's being read only
        public override System.DateTime TimeStamp
        {
            set
            {
                throw new System.NotSupportedException("Timestamp is read only for the events returned from a PI server");
            }
        }


        //Value of this event is read only, since that's being read only
        public override Object Value
        {
            set
            {
                throw new System.NotSupportedException("Value is read only for the events returned from a PI server");
            }
        }
    }
}
