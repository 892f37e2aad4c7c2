/*
 * Builds both ends of the net.tcp connection for the client-to-manager contract. The client side
 * picks one registered host from the global configuration store, then builds the address, binding
 * and Windows credentials into a channel factory. The host side wraps the given instance in a host
 * and loads endpoints from config-file service elements, or adds a default endpoint on the local
 * machine when none match. Both sides share the address helpers at the bottom, and both log,
 * dispose and rethrow if configuration fails.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using OSIsoft.AN.Service;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Configurator for AN on wcf
    /// </summary>
    internal static class ANClientToManagerWCFConfigurator
    {
        private static readonly string TcpBaseAddressFormat = "net.tcp://{0}:{1}";
        private static readonly string TcpRelativeAddress = "/Analysis/";
        /// <summary>
        /// Port shared by the client address and the fallback host endpoint, so both sides must
        /// agree on it.
        /// </summary>
        private const int AbacusServicePort = 5463;
        private const string ProcessorServicePath = "ProcessorService";
        private const string ManagerServicePath = "ManagerService";
        private const string AbacusServicePath = "AnalysisService";

        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

        #region "Public"

        /// <summary>
        /// Gets the channel factory for configuration
        /// </summary>
        /// <param name="globalConfigurationStore"></param>
        /// <param name="hostIndex"></param>
        /// <returns></returns>
        internal static ChannelFactory<IANClientToManagerWCFContract> GetChannelFactory(IANGlobalConfigurationStore globalConfigurationStore, int hostIndex)
        {
            if (globalConfigurationStore == null)
            {
                throw new ArgumentNullException(nameof(globalConfigurationStore));
            }
            var serviceConfiguration = new ANServiceConfigurationManager(globalConfigurationStore);

            string hostName;
            if (serviceConfiguration.RegisteredHosts.Count > 0)
            {
                // With 3 registered hosts and hostIndex 7 this picks entry 1, so a caller can keep
                // incrementing the index to rotate through the hosts.
                hostIndex = hostIndex % serviceConfiguration.RegisteredHosts.Count;// modulo host index so that one is not out of bounds
                hostName = serviceConfiguration.RegisteredHosts[hostIndex].HostName;
            }
            else
            {
                hostName = string.Empty;
            }

            // The setting ANALYSIS_SERVICE_STANDIN ("host:port") points the client at a stand-in for
            // the analysis service (stubs/AnalysisService), reached without Windows transport security.
            string standInAddress = Environment.GetEnvironmentVariable("ANALYSIS_SERVICE_STANDIN");
            // An empty host name, whether from no registered hosts or from a blank entry, skips
            // the whole block and falls through to the endpointless factory at the end.
            if (!string.IsNullOrEmpty(hostName))
            {
                // When the environment variable is set, its host:port replaces the registered host
                // name and port 5463, and the relative path stays the same.
                var abacusAddress = standInAddress == null ? GetAbacusServiceAddress(hostName) : "net.tcp://" + standInAddress + TcpRelativeAddress + AbacusServicePath;
                // Transport security is used unless the environment variable is set, in which case
                // the binding has no security.
                var netTcpBinding = new NetTcpBinding(standInAddress == null ? SecurityMode.Transport : SecurityMode.None);
                ANWCFConfiguratorHelper.ConfigureBindingValues(ANWCFConfiguratorHelper.WCFConnectionType.ClientFacing, netTcpBinding, false);
                var endpointAddress = new EndpointAddress(new Uri(abacusAddress), EndpointIdentity.CreateSpnIdentity(string.Empty));

                var channelFactory = new ChannelFactory<IANClientToManagerWCFContract>(netTcpBinding, endpointAddress);
                // If configuring the factory throws, it is logged, disposed and rethrown, so a
                // caller never receives a half-configured factory.
                try
                {
                    ANWCFConfiguratorHelper.ConfigureChannelFactoryValues(ANWCFConfiguratorHelper.WCFConnectionType.ClientFacing, channelFactory);
                    // Lets the service act under the caller's Windows identity on calls made
                    // through this factory.
                    channelFactory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Impersonation;
                }
                catch (Exception ex)
                {
                    _Logger.Error(ex);
                    ((IDisposable)channelFactory).Dispose();
                    throw;
                }
                return channelFactory;
            }
            // This factory has no binding or address, so a caller must configure an endpoint
            // before opening a channel from it.
            return new ChannelFactory<IANClientToManagerWCFContract>();
        }

        /// <summary>
        /// Configures the service host with default Channel Factory Values.
        /// </summary>
        /// <param name="instanceToHost"></param>
        /// <param name="serviceModelSectionGroup"></param>
        /// <returns></returns>
        internal static ServiceHost GetServiceHost(IANClientToManagerWCFContract instanceToHost, ServiceModelSectionGroup serviceModelSectionGroup)
        {
            // ANConfigurableServiceHost gives every call this same instance, so its state is
            // shared across all requests.
            var serviceHost = new ANConfigurableServiceHost(instanceToHost);
            try
            {
                bool bAnyServoceEndpointAdded = false;
                if (serviceModelSectionGroup != null)
                {
                    foreach (ServiceElement serviceElement in serviceModelSectionGroup.Services.Services)
                    {
                        // Only service elements named AnalysisService are loaded. Every match is
                        // applied, not just the first one.
                        if (serviceElement.Name == AbacusServicePath)
                        {
                            serviceHost.LoadConfigurationSection(serviceElement);
                            bAnyServoceEndpointAdded = true;
                        }
                    }
                }

                // Fallback endpoint: the local machine's full name, port 5463, Transport security,
                // with ANEndpointBehavior attached.
                if (!bAnyServoceEndpointAdded)
                {
                    // No service endpoints could be loaded from file
                    var abacusAddress = GetAbacusServiceAddress(ANServiceHelper.GetFullMachineNameOfAbacusService());
                    var netTcpBinding = new NetTcpBinding(SecurityMode.Transport);
                    ANWCFConfiguratorHelper.ConfigureBindingValues(ANWCFConfiguratorHelper.WCFConnectionType.ClientFacing, netTcpBinding, true);
                    serviceHost.AddServiceEndpoint(typeof(IANClientToManagerWCFContract), netTcpBinding, abacusAddress).EndpointBehaviors.Add(new ANEndpointBehavior());
                }
            }
            catch (Exception ex)
            {
                _Logger.Error(ex);
                ((IDisposable)serviceHost).Dispose();
                throw;
            }
            return serviceHost;
        }

        #endregion
        #region "Private"

        /// <summary>
        /// Gets the abacus base address.
        /// </summary>
        /// <param name="hostName">Name of the host.</param>
        /// <returns>String containing the base address.</returns>
        private static string GetAbacusBaseAddress(string hostName)
        {
            return (string.Format(TcpBaseAddressFormat, hostName, AbacusServicePort));
        }

        /// <summary>
        /// Gets the name of the full service address.
        /// </summary>
        /// <param name="hostName">Name of the host.</param>
        /// <returns>String containing the service address</returns>
        private static string GetAbacusServiceAddress(string hostName)
        {
            return (GetAbacusBaseAddress(hostName) + TcpRelativeAddress + AbacusServicePath);
        }

        #endregion
    }
}
