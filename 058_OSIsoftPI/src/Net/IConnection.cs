using System;
using System.Runtime.InteropServices;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The PIConnection behavior.	
    /// </summary>
    internal interface IConnection
    {
        /// <summary>
        /// Gets the unique identifier of the connection.
        /// </summary>
        Guid Uid { get; }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        void Close();

        /// <summary>
        /// Closes connection and block until finishing.
        /// </summary>
        void CloseWithBlock();

        /// <summary>
        /// Gets the connection configuration.
        /// </summary>
        /// <returns>ConnectionParameters object</returns>
        ConnectionEntity Configuration { get; }

        /// <summary>
        /// Indicates explcit disconnect by user.
        /// </summary>
        bool DisconnectedByUser { get; }

        /// <summary>
        /// Gets the connection behavior.
        /// </summary>
        /// <returns>Connection Behavior</returns>
        ConnectionBehavior Behavior { get; }

        /// <summary>
        /// Connect the connection if no DisconnectByUser is set false.
        /// </summary>
        /// <returns>True if connect is called</returns>
        bool ConnectIfNotDisconnectedByUser();

        /// <summary>
        /// Gets the session ID of this connection.
        /// </summary>
        /// <returns>Value of the int.</returns>
        int SessionID { get; }

        /// <summary>
        /// Connects and blocks until connection is established or has failed.
        /// </summary>
        bool ConnectWithBlock();

        /// <summary>
        /// Handlers when collective structure is changed.
        /// </summary>
        void OnStructureChange();

        /// <summary>
        /// Handlers when one or more buffers become unavailable
        /// </summary>
        void OnCollectiveStatusChange();
    } // IConnection
}
