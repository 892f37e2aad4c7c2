namespace OSIsoft.PI.Configuration.Schema
{
    using System.Configuration;
    using OSIsoft.PI.Configuration;

    /// <summary>
    /// Generic extension methods.
    /// </summary>
    internal static partial class SDKServerExtensions
    {
        /// <summary>
        /// Null out the ServerID if it's zero
        /// </summary>
        /// <param name="serverID"></param>
        /// <returns></returns>
        public static string ToRegularServerID(this string serverID)
        {
            // A stored "0" means no server ID was recorded. It is returned as an empty string so
            // callers test for blank instead of "0". Any other value, including null, passes
            // through unchanged.
            return serverID == PISDKRegistryKey.Default_Blank ? string.Empty : serverID;
        }

        /// <summary>
        /// Convert empty ServerID to default value '0'
        /// </summary>
        /// <param name="serverID"></param>
        /// <returns></returns>
        public static string ToPIServerID(this string serverID)
        {
            // This is the inverse of ToRegularServerID. Null, empty or whitespace-only IDs are
            // written as "0", so " " becomes "0" and "ABC" stays "ABC".
            return string.IsNullOrWhiteSpace(serverID) ? PISDKRegistryKey.Default_Blank : serverID;
        }
        /// <summary>
        /// Generate a specific PIServer from SDKServer object
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        public static PIServer ToPIServer(this PISDKRegistry.ISDKServer server)
        {
            // A blank registry path falls back to the server name, so a server "srv1" with no path
            // gets Path "srv1". A blank override is stored as "" and never as null.
            PIServer pis = new PIServer(server.Name)
            {
                ServerID = server.ServerID.ToRegularServerID(),
                Path = string.IsNullOrWhiteSpace(server.Path) ? server.Name : server.Path,
                PathOverride = !string.IsNullOrWhiteSpace(server.PathOverride) ? server.PathOverride : "",
                Port = server.Port
            };

            //if timeout is not specified, just use default values (do not assign)
            if (server.Timeout > 0)
                pis.CallTimeout = server.Timeout;
            // Zero or negative timeouts are treated as unset, so the PIServer keeps its own
            // default. Only a positive value such as 5000 is copied.
            if (server.ConnectTimeout > 0)
                pis.ConnectTimeout = server.ConnectTimeout;

            // ServerID here has already been mapped from "0" to an empty string. Writing it back
            // to the registry needs ToPIServerID.
            return pis;
        }
    }
}
