using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines the types of calls that the Client with the buffer subsystem
    /// </summary>
    public enum BufferDataCallType
    {
        /// <summary>
        /// Data call to post events
        /// </summary>
        PostEvents = 1,

        /// <summary>
        /// The name callers of the older buffer API use for posting events.
        /// </summary>
        Send = PostEvents
    }

    /// <summary>
    /// Defines the types of Data that can be sent by the client to the Buffer subsystem
    /// </summary>
    [Flags]
    public enum BufferDataType
    {
        /// <summary>
        /// History data
        /// </summary>
        TimeHistory = 1
    }
}
