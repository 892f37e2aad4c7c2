using System;
using System.Linq;

namespace OSIsoft.PI.Configuration.Schema
{
    /// <summary>
    /// A service as the registry holds it: one server entry, which for a collective carries the
    /// collective's ID and change time. The members of a collective object are not read or written
    /// here.
    /// </summary>
    internal sealed partial class PIService
    {
        /// <summary>
        /// Writes the service into its registry entry: the primary (or first) server's settings, then
        /// the service's own name, path, port, ID and configuration string.
        /// </summary>
        public void CopyTo(PISDKRegistry.ISDKServer sdkServer, TimeSpan globalOpenTimeout, TimeSpan globalOperationTimeout)
        {
            var server = Primary ?? Servers.FirstOrDefault();
            server?.CopyTo(sdkServer, globalOpenTimeout, globalOperationTimeout);

            PISDKRegistry.ISDKServer srv = new SDKServer(sdkServer, globalOpenTimeout, globalOperationTimeout);
            srv.Name = Name;
            srv.Path = Path;
            srv.Port = Port;
            srv.ServerID = ServerID.ToPIServerID();
            srv.SrvType = "PI3";
            srv.ConfigStr = ConfigString ?? string.Empty;
            if (IsCollective)
            {
                bool deleteOld = true;
                srv.MakeCollective(ServerID, string.Empty, LastCollectiveConfigChange, ref deleteOld);
            }
        }
    }

    internal static partial class SDKServerExtensions
    {
        /// <summary>
        /// The service of a registry entry, with the entry's server as its server.
        /// </summary>
        public static PIService ToPIService(this PISDKRegistry.ISDKServer server)
        {
            var piServer = server.ToPIServer();
            var service = new PIService(server.Name)
            {
                ServerID = piServer.ServerID,
                Path = piServer.Path,
                Port = piServer.Port,
                ConfigString = server.ConfigStr ?? string.Empty,
                IsCollective = server.IsCollective
            };
            service.Servers.Add(piServer);
            return service;
        }
    }
}
