using System;
using System.Security.Principal;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// Represents the PI Directory provider's table level interface
    /// 
    /// Objects implememing the interface enables user to retrieve
    /// server connection, service and its confitions
    /// 
    /// </summary>
    public interface IDirectoryProvider
    {
        /// <summary>
        /// Gets a connection by uid
        /// </summary>
        /// <param name="connectionUid">Uid of the connection of interest</param>
        /// <returns>ConnectionEntity object</returns>
        ConnectionEntity GetConnection(String connectionUid);

        /// <summary>
        /// Gets a directory service entity from directory.
        /// </summary>
        /// <param name="connection">connection entity</param>
        /// <returns>Service entity</returns>
        ServiceEntity GetService(ConnectionEntity connection);

        /// <summary>
        /// Gets the connection and its service configuration properties for a given connection name.
        /// </summary>
        /// <param name="connectionUid">Uid of the connection interested in</param>
        /// <param name="connectionParameters">Connection parameters</param>
        /// <param name="serviceConfig">Service configuration parameters</param>
        /// <returns>True, if the parameters were read.</returns>
        bool TryGetConfiguration(String connectionUid, out ConnectionEntity connectionParameters, out ServiceEntity serviceConfig);

        /// <summary>
        /// Updates the service configuration of the server in the directory. If the entry is not
        /// present in the directory then, it will be added to the directory.
        /// </summary>
        /// <param name="configName">Unique name of the service configuration to update</param>
        /// <param name="service">Target data service properties to update in the directory</param>
        /// <returns>Revised service configuration properties</returns>
        ServiceEntity UpdateService(String configName, ServiceEntity service);

    } // IDirectoryProvider
}
