using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Session Manager
    /// </summary>
    internal interface ISessionManager
    {
        /// <summary>
        /// Closes session with a given ID.
        /// </summary>
        /// <param name="sessionID">ID of the session.</param>
        void CloseSession(int sessionID);

        /// <summary>
        /// Called when PISession in the deleted.
        /// </summary>
        event EventHandler<ShutdownEventArgs> SessionShutdown;

        /// <summary>
        /// Called when collective structure changes.
        /// </summary>
        event EventHandler<Int32> CollectiveStructureChange;

        /// <summary>
        /// Called when one or more buffers are not available
        /// </summary>
        event EventHandler<Int32> CollectiveAvailabilityChange;                    
    }
}
