/*
 * Builds the net.tcp bindings and addresses shared by the notifications client and service, and
 * resolves host names. Both sides use port 5468, the same path, the same size limit and a security
 * mode read from the same environment variable, so that variable must name the same mode on both
 * machines. A host name of "." is resolved to a DNS name, through the PISystem host for clients
 * and the local machine for the service.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Description;
using OSIsoft.AF;
using OSIsoft.PINotifications.Client;

namespace OSIsoft.PINotifications.WCF
{
    static class PINotificationsWCFConfigurator
    {
        const int NotificationsServicePort = 5468;
        /// <summary>
        /// Limit in bytes on received messages, set on both the client and the service bindings.
        /// Larger messages fail to be received.
        /// </summary>
        const int MaxMessageSize = 20000000;

        const string NotificationsServicePath = "PINotificationsService";

        const string TcpBaseAddressFormat = "net.tcp://{0}:{1}";
        const string TcpRelativeAddress = "/Notifications/";

        /// <summary>
        /// Setting (environment variable) naming the binding's security mode; unset means Transport
        /// (Windows) security. "None" serves a service host without Windows security, such as Mono's.
        /// </summary>
        const string SecurityModeSetting = "PINOTIFICATIONS_WCF_SECURITY";

        public static ChannelFactory<IClientToManagerWCFContract> GetChannelFactory(string hostName)
        {
            if (!string.IsNullOrEmpty(hostName))
            {
                string tcpAddress = GetNotificationsServiceAddress(hostName);
                var binding = new NetTcpBinding(GetSecurityMode());
                binding.MaxReceivedMessageSize = MaxMessageSize;
                // The SPN identity is empty, so no particular service principal is named.
                var clientEndPoint = new EndpointAddress(new Uri(tcpAddress), EndpointIdentity.CreateSpnIdentity(string.Empty));

                return new ChannelFactory<IClientToManagerWCFContract>(binding, clientEndPoint);
            }
            else
            {
                // An empty host falls back to endpoint settings from app config; with none there,
                // the factory is left unconfigured and the first call reports the connection error.
                try
                {
                    return new ChannelFactory<IClientToManagerWCFContract>("*");
                }
                catch (InvalidOperationException)
                {
                    return new ChannelFactory<IClientToManagerWCFContract>();
                }
            }
        }
        
        public static void ConfigureServiceHost(ServiceHost host)
        {
            // The service listens on its own fully qualified DNS name. This throws if the local
            // name cannot be resolved.
            string tcpAddress = GetNotificationsServiceAddress(GetFullMachineNameOfService());
            var binding = new NetTcpBinding(GetSecurityMode());
            binding.MaxReceivedMessageSize = MaxMessageSize;

            host.AddServiceEndpoint(typeof(IClientToManagerWCFContract), binding, tcpAddress);
        }

        /// <summary>
        /// Only "." (ignoring surrounding spaces) with a non-null PISystem is rewritten, to the
        /// resolved name of the PISystem's host. Any other name, or a null PISystem, returns name
        /// unchanged.
        /// </summary>
        public static string GetRegisteredHostName(PISystem pisystem, string name)
        {
            if (IsLocalMachineConfiguration(name) &&
                pisystem != null)
            {
                return GetFullMachineName(pisystem.ConnectionInfo.Host);
            }
            else
            {
                return name;
            }
        }

        public static string GetAFServerName(string configurationElementName)
        {
            if (IsLocalMachineConfiguration(configurationElementName))
            {
                // For ".", any exception from the DNS call falls back to Environment.MachineName.
                // Other names are returned without any lookup.
                try
                {
                    return Dns.GetHostName();
                }
                catch
                { 
                }
                return Environment.MachineName;
            }
            else
            {
                return configurationElementName;
            }
        }

        public static string GetFullMachineNameOfService()
        {
            string nodeName = Dns.GetHostName();
            if (string.IsNullOrEmpty(nodeName))
            {
                nodeName = Environment.MachineName;
            }
            // Example: node srv1 resolves to a fully qualified name such as srv1.example.local.
            nodeName = GetFullMachineName(nodeName);
            return nodeName;
        }

        public static bool AreHostNamesEqual(string hostName1, string hostName2)
        {
            // Case-insensitive under the current culture. Two nulls compare equal; null and a name
            // do not.
            return string.Equals(hostName1, hostName2, StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsLocalMachineConfiguration(string name)
        {
            // A null name stays null after ?. and so is never treated as local.
            return AreHostNamesEqual(".", name?.Trim());
        }

        private static SecurityMode GetSecurityMode()
        {
            // Parsed case-insensitively, so none or NONE both select SecurityMode.None.
            // Enum.TryParse also accepts numeric text.
            return Enum.TryParse(Environment.GetEnvironmentVariable(SecurityModeSetting), true, out SecurityMode mode)
                ? mode
                : SecurityMode.Transport;
        }

        private static string GetNotificationsBaseAddress(string hostName)
        {
            return string.Format(TcpBaseAddressFormat, hostName, NotificationsServicePort);
        }

        private static string GetNotificationsServiceAddress(string hostName)
        {
            return GetNotificationsBaseAddress(hostName) + TcpRelativeAddress + NotificationsServicePath;
        }

        private static string GetFullMachineName(string name)
        {
            // A name that cannot be resolved throws SocketException from Dns.GetHostEntry.
            IPHostEntry serverHostEntry = Dns.GetHostEntry(name);
            if (serverHostEntry != null)
            {
                return serverHostEntry.HostName;
            }
            return name;
        }
    }
}
