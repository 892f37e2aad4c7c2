using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net.Extensions.WPF
{
    /// <summary>
    /// Helpers of the buffering manager program for the PI network library's configuration types.
    /// </summary>
    public static class ConnectionEntityExtensions
    {
        /// <summary>
        /// The service (server or collective, with its roles) a connection of the known servers
        /// table stands for: the domain table's, else the one the known servers table describes,
        /// which is then added to the domain table.
        /// </summary>
        public static ServiceEntity GetOrCreateService(this ConnectionEntity connection, DomainTable domainTable)
        {
            ServiceEntity service = connection.GetService(domainTable);
            if (service == null)
            {
                service = new PISDKRegistryDirectoryProvider().GetService(connection);
                if (service != null && domainTable != null && !domainTable.Services.ContainsKey(service.Uid))
                {
                    domainTable.AddService(service);
                }
            }
            return service;
        }
    }
}
