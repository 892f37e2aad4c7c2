using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// Represents the PI Directory provider's table level interface
    /// 
    /// Objects implememing the interface enables user to retrieve,
    /// delete, update or create directory domain, connecition,
    /// service and its conditions.
    /// </summary>
    public interface IPIDirectoryProvider : IDirectoryProvider
    {
        /// <summary>
        /// A list of security enabled for connection
        /// </summary>
        IList<PISecurityMode> SecurityModes { get; set; }

        /// <summary>
        /// Indicates if directory should know about login prompting.
        /// This should only be turned off by experts.
        /// </summary>
        Boolean AllowLoginPrompt { get; set; }

        /// <summary>
        /// Gets or sets the default server name in the directory.
        /// Setting the 'DefaultServer' property will modify the original
        /// server ordering.  The old [0] will be cycled to [Length-1],
        /// preserving the other element ordering.
        /// </summary>
        String DefaultServer { get; set; }

        #region Connection Methods
        /// <summary>
        /// Indicates that connection name passed in is an alias.
        /// </summary>
        /// <param name="connection">Connection to test</param>
        /// <returns>True if the connection name is an Alias.</returns>
        Boolean IsAlias(ConnectionEntity connection);

        /// <summary>
        /// Creates a new PI Alias entry. If the entry is already present in the
        /// directory then, this method will throw an exception.
        /// </summary>
        /// <param name="alias">Alias to create.</param>
        void AddAlias(ConnectionEntity alias);

        /// <summary>
        /// Modifies the properties of an existing PI Alias entry. If the entry
        /// is NOT present in the directory then, this method will throw an exception.
        /// </summary>
        /// <param name="alias">Alias to update.</param>
        void UpdateAlias(ConnectionEntity alias);

        /// <summary>
        /// Removes alias from directory.
        /// </summary>
        /// <param name="aliasName">Server name</param>
        /// <returns>True if found and removed, false if not.</returns>
        Boolean RemoveAlias(String aliasName);

        /// <summary>
        /// Retrieves a list of aliases
        /// A directory containing server name with their default server name
        /// NOTE: Network PI servers have no default name, as denoted by a empty string.
        /// </summary>
        IEnumerable<KeyValuePair<string, string>> GetAliases();

        /// <summary>
        /// Creates a new server connection parameter entry. If the entry already exists, then 
        /// this method will throw an exception.
        /// 
        /// The BindingBehavior is ignored.
        /// </summary>
        /// <param name="connection">Connections parameter to create</param>
        void AddConnection(ConnectionEntity connection);

        /// <summary>
        /// Removes alias or connection from directory.
        /// </summary>
        /// <param name="connectionName">Server name</param>
        /// <returns>True if found and removed, false if not.</returns>
        Boolean RemoveConnection(String connectionName);

        /// <summary>
        /// Updates properties of an existing server connection. If the parameter
        /// is not found in the directory, an exception will be thrown.
        /// </summary>
        /// <param name="connection">Connections parameter to update</param>
        void UpdateConnection(ConnectionEntity connection);


        #endregion

        #region Optimized Members
        /// <summary>
        /// Overrides specified path in service configuration
        /// </summary>
        /// <param name="serviceName">Unique name of the service</param>
        /// <param name="memberUid">Toplevel node guid</param>
        /// <param name="path">Path to be overriden</param>
        void OverridePath(String serviceName, string memberUid, string path);
        #endregion

        /// <summary>
        /// Gets the domain table: the services, their roles and hosts.
        /// </summary>
        DomainTable GetDomainTable();

        /// <summary>
        /// The known connections and the default one.
        /// </summary>
        IConnectionTable GetConnectionTable();
    } // IPIDirectoryProvider
}
