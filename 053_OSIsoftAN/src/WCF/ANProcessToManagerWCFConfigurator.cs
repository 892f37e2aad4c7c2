/*
 * Builds both ends of the named-pipe link to the analysis manager for any contract type: a channel
 * factory for callers and a service host for the manager. The pipe address includes the contract's
 * type name, so each contract gets its own endpoint, shared by its client and host. On failure a
 * method disposes what it built and rethrows.
 */
namespace OSIsoft.AN.WCF
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// A static configurator for WCF channel factories to talk to analysis manager
    /// </summary>
    internal static class ANProcessToManagerWCFConfigurator<TContract> where TContract : class
    {
        private const string ManagerServicePath = "ManagerService";

        #region Channel factory configuration

        /// <summary>
        /// Callers own the returned factory and must dispose it.
        /// </summary>
        internal static ChannelFactory<TContract> GetChannelFactory()
        {
            Uri managerServiceAddress = GetManagerServiceAddress();

            var namedPipeBinding = new NetNamedPipeBinding();
            ANWCFConfiguratorHelper.ConfigureBindingValues(ANWCFConfiguratorHelper.WCFConnectionType.InternalBetweenProcesses, namedPipeBinding, false);

            var channelFactory = new ChannelFactory<TContract>(namedPipeBinding, new EndpointAddress(managerServiceAddress));

            try
            {
                ANWCFConfiguratorHelper.ConfigureChannelFactoryValues(ANWCFConfiguratorHelper.WCFConnectionType.InternalBetweenProcesses, channelFactory);
            }
            catch (Exception ex)
            {
                _Logger.Error(ex);
                ((IDisposable)channelFactory).Dispose();
                // The factory is disposed before the rethrow, so a failed setup leaves nothing
                // open.
                throw;
            }

            return channelFactory;
        }

        #endregion

        #region Service host configuration

        /// <summary>
        /// Gets the service host.
        /// </summary>
        /// <param name="instanceToHost">The instance to host.</param>
        /// <returns>The new service host</returns>
        internal static ServiceHost GetServiceHost(TContract instanceToHost)
        {
            Uri managerServiceAddress = GetManagerServiceAddress();

            ServiceHost serviceHost = new ANConfigurableServiceHost(instanceToHost);

            var namedPipeBinding = new NetNamedPipeBinding();
            // The last argument is true on the host side and false in GetChannelFactory.
            ANWCFConfiguratorHelper.ConfigureBindingValues(ANWCFConfiguratorHelper.WCFConnectionType.InternalBetweenProcesses, namedPipeBinding, true);

            try
            {
                ANWCFConfiguratorHelper.AddLocalAuthorizationManager(serviceHost);
                var endpoint = serviceHost.AddServiceEndpoint(typeof(TContract), namedPipeBinding, managerServiceAddress);
                // The manager endpoint gets an ANEndpointBehavior, which the recalculator host
                // does not add.
                endpoint.EndpointBehaviors.Add(new ANEndpointBehavior());
            }
            catch (Exception ex)
            {
                _Logger.Error(ex);
                ((IDisposable)serviceHost).Dispose();
                throw;
            }
            
            return serviceHost;
        }

        #endregion Service host configuration

        #region Private methods and fields

        private static readonly string IpcBaseAddress = "net.pipe://localhost/Analysis/";

        private static Uri GetManagerServiceAddress()
        {
            string baseAddress = IpcBaseAddress + typeof(TContract).Name + "/" + ManagerServicePath;
            Uri result = new Uri(baseAddress);
            return result;
        }
        
        /// <summary>
        /// Each closed generic type has its own static fields, so every contract type gets its own
        /// logger instance.
        /// </summary>
        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion
    }
}
