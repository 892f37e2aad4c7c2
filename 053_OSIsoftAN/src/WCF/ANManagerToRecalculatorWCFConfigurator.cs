/*
 * Builds both ends of the named-pipe link to the recalculation engine: a channel factory for the
 * caller and a service host for the engine. Both ends take their address from
 * GetRecalculatorServiceAddress, so they meet at the same pipe. Each method sets up the binding,
 * finishes configuring the object, and disposes it before rethrowing if that step fails.
 */
namespace OSIsoft.AN.WCF
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// A static configurator for WCF channel factories to talk to recalculation engine
    /// </summary>
    internal static class ANManagerToRecalculatorWCFConfigurator
    {
        private const string RecalculatorServicePath = "RecalculatorService";

        #region Channel factory configuration

        internal static ChannelFactory<IANManagerToRecalculatorWCFContract> GetChannelFactory()
        {
            Uri recalculatorServiceAddress = GetRecalculatorServiceAddress();

            NetNamedPipeBinding namedPipeBinding = new NetNamedPipeBinding();
            // The last argument is false here and true on the host side, so the client and host
            // bindings are set up differently.
            ANWCFConfiguratorHelper.ConfigureBindingValues(ANWCFConfiguratorHelper.WCFConnectionType.InternalBetweenProcesses, namedPipeBinding, false);

            ChannelFactory<IANManagerToRecalculatorWCFContract> channelFactory = new ChannelFactory<IANManagerToRecalculatorWCFContract>(namedPipeBinding, new EndpointAddress(recalculatorServiceAddress));

            try
            {
                // This runs after the factory exists because it configures the factory itself.
                ANWCFConfiguratorHelper.ConfigureChannelFactoryValues(ANWCFConfiguratorHelper.WCFConnectionType.InternalBetweenProcesses, channelFactory);
            }
            catch (Exception ex)
            {
                _Logger.Error(ex);
                ((IDisposable)channelFactory).Dispose();
                // A bare throw rethrows with the original stack trace. The factory has already
                // been disposed, so no half-configured factory is left behind.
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
        internal static ServiceHost GetServiceHost(IANManagerToRecalculatorWCFContract instanceToHost)
        {
            Uri recalculatorServiceAddress = GetRecalculatorServiceAddress();

            ServiceHost serviceHost = new ANConfigurableServiceHost(instanceToHost);

            NetNamedPipeBinding namedPipeBinding = new NetNamedPipeBinding();
            ANWCFConfiguratorHelper.ConfigureBindingValues(ANWCFConfiguratorHelper.WCFConnectionType.InternalBetweenProcesses, namedPipeBinding, true);

            try
            {
                // The authorization manager is added before the endpoint. Both steps sit in the
                // try so that a failure in either one disposes the host.
                ANWCFConfiguratorHelper.AddLocalAuthorizationManager(serviceHost);
                serviceHost.AddServiceEndpoint(typeof(IANManagerToRecalculatorWCFContract), namedPipeBinding, recalculatorServiceAddress);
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

        private static Uri GetRecalculatorServiceAddress()
        {
            string baseAddress = IpcBaseAddress + RecalculatorServicePath;
            Uri result = new Uri(baseAddress);
            return result;
        }

        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion
    }
}
