using System;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Provides data for the <see cref="ANServiceConnectionStatusUpdatedEventHandler" /> event.
    /// </summary>
    internal class ANServiceConnectionStatusUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ANServiceConnectionStatusUpdatedEventArgs" /> class.
        /// </summary>
        /// <param name="connectionInfo">
        /// The service connection information.
        /// </param>
        public ANServiceConnectionStatusUpdatedEventArgs(IANServiceConnectionInfo connectionInfo)
        {
            // May be null; nothing here checks it.
            ConnectionInfo = connectionInfo;
        }

        /// <summary>
        /// Gets the service connection information.
        /// </summary>
        public IANServiceConnectionInfo ConnectionInfo { get; private set; }
    }
}
