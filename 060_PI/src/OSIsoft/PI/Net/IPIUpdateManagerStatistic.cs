using System;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Security;
using System.Linq;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines a status for a registered remote source.
    /// This information can be queried from a PI Data Archive server
    /// using the PI Update Manager.
    /// </summary>
    public interface IPIUpdateManagerStatistic
    {
        /// <summary>
        /// Gets the name of the remote source.
        /// </summary>
        String Name { get; }

        /// <summary>
        /// Gets the last time the registration was checked or last had data.
        /// </summary>
        DateTime LastTime { get; }
        
        /// <summary>
        /// Gets the connection status.
        /// </summary>
        PIUpdateManagerConnectionStatus Status { get; }

        /// <summary>
        /// Gets the number of events sent to the server.
        /// </summary>
        UInt32 Signups { get; }

        /// <summary>
        /// Gets the number of events that have not been sent to the server yet.
        /// </summary>
        UInt64 Pending { get; }
    }
}
