using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

using NLog;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Configures IPC between Manager and Processor Host services
    /// </summary>
    internal static class ANManagerToProcessorWCFConfigurator
    {
        /// <summary>
        /// All manager and processor pipes hang off this local base, so they never leave the
        /// machine.
        /// </summary>
        private static readonly string IpcBaseAddress = "net.pipe://localhost/Analysis/";

        private const string ProcessorServicePath = "ProcessorService";
        private const string ManagerServicePath = "ManagerService";

        /// <summary>
        /// Not used by the methods shown here.
        /// </summary>
        private const string AbacusServicePath = "AnalysisService";

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Creates WCF channel factory for given connection type.
        /// Creating the factory sets the values for the endpoints this factory will connect to.
        /// </summary>
        /// <param name="calculationGroupName">The calculation group name.</param>
        /// <returns>Configured channel factory ready to create IPC channel to Processor service host.</returns>
        internal static ChannelFactory<IANManagerToProcessorWCFContract> GetChannelFactory(string calculationGroupName)
        {
            // The client side of the pipe, built from the calculation group name so each group
            // gets its own processor endpoint.
            Uri processorServiceAddress = GetProcessorServiceAddress(calculationGroupName);

            Binding endpointBinding = new NetNamedPipeBinding();
            // False selects the client message size limit; the host passes true.
            ANWCFConfiguratorHelper.ConfigureBindingValues(ANWCFConfiguratorHelper.WCFConnectionType.InternalBetweenProcesses, endpointBinding, false);

            var factory = new ChannelFactory<IANManagerToProcessorWCFContract>(endpointBinding, new EndpointAddress(processorServiceAddress));
            // If configuring fails the factory is disposed before rethrowing, so no half-built
            // factory is left open.
            try
            {
                ANWCFConfiguratorHelper.ConfigureChannelFactoryValues(ANWCFConfiguratorHelper.WCFConnectionType.InternalBetweenProcesses, factory);
            }
            catch (Exception ex)
            {
                _Logger.Error(ex); // Log and re throw.
                ((IDisposable)factory).Dispose();
                throw;
            }

            return factory;
        }

        internal static ServiceHost GetServiceHost(IANManagerToProcessorWCFContract instanceToHost, string calculationGroupName)
        {
            // Must resolve to the same Uri the factory uses, or the manager would dial an endpoint
            // nobody listens on.
            Uri managerToProcessorServiceAddress = GetManagerToProcessorServiceAddress(calculationGroupName);

            ServiceHost instanceService = new ANConfigurableServiceHost(instanceToHost);
            Binding endpointBinding = new NetNamedPipeBinding();
            // True selects the host message size limit for what the processor receives.
            ANWCFConfiguratorHelper.ConfigureBindingValues(ANWCFConfiguratorHelper.WCFConnectionType.InternalBetweenProcesses, endpointBinding, true);

            try
            {
                // Restricts callers to the account running this service before the endpoint is
                // added.
                ANWCFConfiguratorHelper.AddLocalAuthorizationManager(instanceService);
                instanceService.AddServiceEndpoint(typeof (IANManagerToProcessorWCFContract), endpointBinding,
                    managerToProcessorServiceAddress);
             }
            catch (Exception ex)
            {
                _Logger.Error(ex); // Log and re throw.
                ((IDisposable)instanceService).Dispose();
                throw;
            }

            return instanceService;
        }

        /// <summary>
        /// Gets the manager to processor service address.
        /// Currently this is the same as the Processor service address.
        /// </summary>
        /// <param name="calculationGroupName">Calculation group name to distinguish the endpoint from other Processor services running in the same environment.</param>
        /// <returns>Uri of the Processor service the Manager sends commands to.</returns>
        private static Uri GetManagerToProcessorServiceAddress(string calculationGroupName)
        {
            return GetProcessorServiceAddress(calculationGroupName);
        }

        /// <summary>
        /// Gets the processor base address.
        /// </summary>
        /// <param name="calculationGroupName">Calculation group name to distinguish the endpoint from other Processor services running in the same environment.</param>
        /// <returns>Processor service IPC base address</returns>
        private static string GetProcessorBaseAddress(string calculationGroupName)
        {
            return IpcBaseAddress + "Processor/" + calculationGroupName + "/";
        }

        /// <summary>
        /// Gets the processor service address.
        /// </summary>
        /// <param name="calculationGroupName">Calculation group name to distinguish the endpoint from other Processor services running in the same environment.</param>
        /// <returns>Uri of the Processor service.</returns>
        private static Uri GetProcessorServiceAddress(string calculationGroupName)
        {
            return new Uri(GetProcessorBaseAddress(calculationGroupName) + ProcessorServicePath);
        }
    }
}
