using System;
using OSIsoft.PI.Net;

namespace OSIsoft.SMT.Buffering.Configuration.Commands
{
    /// <summary>
    /// The requests that change how the local buffer subsystem buffers a server (they need the
    /// PI network library, which the configuration library does not use).
    /// </summary>
    public static class BufferControlCommands
    {
        /// <summary>
        /// Starts, stops or dismounts buffering of one physical server of a logical server,
        /// waiting at most the given time.
        /// </summary>
        public static void SetControlState(BufferControlCommand command, string logicalServerName, string physicalServerName, TimeSpan timeout)
        {
            PI.Net.Buffer.SetControlState(command, logicalServerName, physicalServerName, timeout);
        }
    }
}
