namespace OSIsoft.PI.Configuration.Schema
{
    /// <summary>
    /// Reg Key names for addressing SDK registry locations.
    /// </summary>
    internal static class PISDKRegistryKey
    {

        /// <summary>
        /// These first names address the authentication options area rather than individual server
        /// entries.
        /// </summary>
        public const string Authentication_Options = "AUTHENTICATIONOPTIONS";

        public const string Trust = "Trust";

        public const string Windows = "SSPI";

        public const string DefaultUser = "DefaultUser";

        public const string AllowLoginPrompt = "AllowLoginPrompt";

        /// <summary>
        /// Subkey name where Server details are stored.
        /// </summary>
        public const string ServerHandles = "ServerHandles";

        /// <summary>
        /// Subkey name for aliase read only details.
        /// </summary>
        public const string ServerAliases = "ServerAliases";

        /// <summary>
        /// Subkey name where Collectives are stored.
        /// </summary>
        public const string Collective = "Collective";

        /// <summary>
        /// Reg key name for the default server.
        /// </summary>
        public const string DefaultServer = @"DefaultServer";

        /// <summary>
        /// Subkey "handle" name of a key that stores a server alias pool.
        /// </summary>
        public const string Server_AliasHandle = "handle";

        /// <summary>
        /// Reg key name for dispaptcher configuration string.
        /// </summary>
        public const string Server_ConfigString = "configString";

        /// <summary>
        /// Reg key name for flag indicating if Server has been confirmed.
        /// </summary>
        public const string Server_Confirmed = "confirmed";

        /// <summary>
        /// Reg key name for flag indicating if Server is the default server.
        /// </summary>
        public const string Server_DefaultServer = "defaultServer";

        /// <summary>
        /// Reg key name for defualt username.
        /// </summary>
        public const string Server_DefaultUser = "defaultUser";

        /// <summary>
        /// Reg key name for server path name.
        /// </summary>
        public const string Server_Path = "path";

        /// <summary>
        /// Reg key for server port number.
        /// </summary>
        public const string Server_Port = "port";

        /// <summary>
        /// Reg key for server ID.
        /// </summary>
        public const string Server_ServerID = "serverID";

        /// <summary>
        /// Reg key for server version type.
        /// </summary>
        public const string Server_ServerType = "serverType";

        /// <summary>
        /// Reg key name for server connection timeout configuration in ms.
        /// </summary>
        public const string Server_ConnectTimeout = "connectTimeout";

        /// <summary>
        /// Reg key name for server call timeout configuration in ms.
        /// </summary>
        public const string Server_CallTimeout = "timeout";

        /// <summary>
        /// Reg key name for collective member state re-check interval.
        /// </summary>
        public const string Server_CommunicationPeriod = "CommPeriod";

        /// <summary>
        /// Reg key name of member's description.
        /// </summary>
        public const string Server_Description = "Description";

        /// <summary>
        /// Reg key name for member role within collective.
        /// </summary>
        public const string Server_NodeType = "NodeType";

        /// <summary>
        /// Reg key name for member priority.
        /// </summary>
        public const string Server_Priority = "Priority";

        /// <summary>
        /// Reg key namef for state sync interval between members.
        /// </summary>
        public const string Server_SyncPeriod = "SyncPeriod";

        /// <summary>
        /// Reg key server version type PI3.
        /// </summary>
        public const string Server_ServerType_PI3 = "PI3";

        /// <summary>
        /// Reg key server version type PI2.
        /// </summary>
        public const string Server_ServerType_PI2 = "PI2";

        public const string Default_Blank = "0";
        /// <summary>
        /// This is a flag value stored as the string "1" rather than as a boolean.
        /// </summary>
        public const string Default_True = "1";
        public const string Default_UserName = "pidemo";
        /// <summary>
        /// The default port is kept as a string, matching how the other defaults are held.
        /// </summary>
        public const string Default_Port = "5450";
    }

    /// <summary>
    /// The numeric values match the integer NodeType exchanged through SetMemberData and
    /// GetMemberData, so they must not be renumbered.
    /// </summary>
    internal enum PIServerNodeType
    {
        UnSpecified = 0,
        Primary = 1,
        Secondary = 2
    };
}
