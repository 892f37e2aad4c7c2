/*
 * Maps each of three WCF connection types to a fixed set of timeouts, receive-size limits and
 * object-graph limits, and applies them to bindings, channel factories and service hosts. Callers
 * configure a binding with ConfigureBindingValues before building a factory or host on it, and
 * then call ConfigureChannelFactoryValues on the finished factory. A connection type not found in
 * the table leaves the binding or factory unchanged. Hosts can also be given an authorization
 * manager that admits only callers running as the service's own Windows user.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

using NLog;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Helper for connection configurations.
    /// </summary>
    internal static class ANWCFConfiguratorHelper
    {
        #region Private Fields

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        // Default value is 200MB
        private static readonly int DefaultLimitedMessageSize = 200000000;
        private static readonly int DefaultClientHostMessageSize = 200000000; 
        /// <summary>
        /// Each connection type has one shared values object. All three use five-minute timeouts
        /// and int.MaxValue graph limits. They differ only in receive limits: ClientFacing allows
        /// int.MaxValue for clients and 200,000,000 bytes for hosts, InternalBetweenMachines allows
        /// 200,000,000 bytes for both, and InternalBetweenProcesses allows int.MaxValue for both.
        /// </summary>
        private static readonly Dictionary<WCFConnectionType, IWCFConfigurationValues> ConfigurationTable = new Dictionary<WCFConnectionType, IWCFConfigurationValues>
                                        {
                                            {WCFConnectionType.ClientFacing, new ClientFacingValues()},
                                            {WCFConnectionType.InternalBetweenMachines, new InternalBetweenMachinesValues()},
                                            {WCFConnectionType.InternalBetweenProcesses, new InternalBetweenProcessesValues()}
                                        };

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Sets up the opening values of the class you pass in.
        /// Use this after you create channel factory in order to update its max graph and other associated behaviors.
        /// </summary>
        /// <param name = "configurationClass">The configuration class.</param>
        /// <param name = "channelFactory">The channel factory.</param>
        public static void ConfigureChannelFactoryValues(WCFConnectionType configurationClass,
            ChannelFactory channelFactory)
        {
            if (channelFactory == null)
            {
                throw new ArgumentNullException(nameof(channelFactory));
            }

            // A value outside the table, such as an integer cast to the enum, returns here without
            // touching the factory.
            if (!ConfigurationTable.TryGetValue(configurationClass, out var configurationValues))
            {
                return;
            }

            // Only the object-graph limit is applied to a factory; timeouts and message sizes are
            // set on the binding by ConfigureBindingValues.
            ConfigureMaxObjectsInGraph(channelFactory, configurationValues.ChannelFactoryMaxItemsInObjectGraph);
        }

        /// <summary>
        /// Applies the type's timeout to all four binding timeouts and picks the receive limit from
        /// isHost. For example, ClientFacing gives a host 200,000,000 bytes and a client
        /// int.MaxValue.
        /// </summary>
        public static void ConfigureBindingValues(WCFConnectionType configurationClass, Binding binding, bool isHost)
        {
            if (binding == null)
            {
                throw new ArgumentNullException(nameof(binding));
            }

            if (!ConfigurationTable.TryGetValue(configurationClass, out var configurationValues))
            {
                return;
            }

            ConfigureBindingTimeouts(binding, configurationValues.TimeOut);

            // The message size is only set on 'netTcpBinding' and 'netNamedPipeBinding'
            int size = isHost ? configurationValues.HostMaxReceivedMessageSize : configurationValues.ClientMaxReceivedMessageSize;
            // Bindings other than TCP and named pipe keep their own receive limit, and only their
            // timeouts are changed.
            if (binding is NetTcpBinding)
            {
                ((NetTcpBinding)binding).MaxReceivedMessageSize = size;
            }
            else if (binding is NetNamedPipeBinding)
            {
                ((NetNamedPipeBinding)binding).MaxReceivedMessageSize = size;
            }
        }

        /// <summary>
        /// Configures the max number of objects in object graph to be used when passing DataContracts through WCF.
        /// </summary>
        /// <param name = "channelFactory">The channel factory.</param>
        /// <param name = "maxObjectsInGraph">The max objects in graph.</param>
        public static void ConfigureMaxObjectsInGraph(ChannelFactory channelFactory, int maxObjectsInGraph)
        {
            // Operations without a DataContractSerializerOperationBehavior are skipped and keep
            // their existing limit.
            foreach (var operation in channelFactory.Endpoint.Contract.Operations)
            {
                var operationBehavior =
                    operation.Behaviors.Find<DataContractSerializerOperationBehavior>();

                if (operationBehavior != null)
                {
                    operationBehavior.MaxItemsInObjectGraph = maxObjectsInGraph;
                }
            }
        }

        /// <summary>
        /// Configures the service behaviors to validate the passed in user credentials.
        /// </summary>
        /// <param name = "serviceHost">The service host.</param>
        public static void AddLocalAuthorizationManager(ServiceHost serviceHost)
        {
            var behavior = serviceHost.Description.Behaviors
                .Find<ServiceAuthorizationBehavior>();

            // Without a ServiceAuthorizationBehavior, the host's authorization is left as it was
            // and only a warning is logged.
            if (behavior == null)
            {
                _Logger.Warn("Failed to set authorization manager.");
                return;
            }

            // This manager admits a caller only when the caller's authenticated, non-anonymous
            // Windows user equals the user running this process.
            behavior.ServiceAuthorizationManager = new CurrentUserAuthorizationManager();
        }

        /// <summary>
        /// One value covers opening, sending, receiving and closing alike.
        /// </summary>
        public static void ConfigureBindingTimeouts(Binding binding, TimeSpan timeout)
        {
            binding.CloseTimeout = timeout;
            binding.OpenTimeout = timeout;
            binding.SendTimeout = timeout;
            binding.ReceiveTimeout = timeout;
        }

        #endregion Public Methods

        /// <summary>
        /// Key into ConfigurationTable; each caller picks one type for the binding or factory it
        /// configures.
        /// </summary>
        public enum WCFConnectionType
        {
            ClientFacing,
            InternalBetweenMachines,
            InternalBetweenProcesses
        }

        /// <summary>
        /// For connections that serve external clients: a host accepts at most 200,000,000 bytes
        /// per message, while a client accepts up to int.MaxValue.
        /// </summary>
        private class ClientFacingValues : IWCFConfigurationValues
        {
            public TimeSpan TimeOut => TimeSpan.FromMinutes(5); 
            public int ChannelFactoryMaxItemsInObjectGraph => int.MaxValue;

            public int ClientMaxReceivedMessageSize => int.MaxValue;

            public int HostMaxReceivedMessageSize
            {
                get
                {
                    return DefaultClientHostMessageSize;
                }
            }
        }

        private class InternalBetweenMachinesValues : IWCFConfigurationValues
        {
            public TimeSpan TimeOut => TimeSpan.FromMinutes(5); 
            public int ChannelFactoryMaxItemsInObjectGraph => int.MaxValue;

            public int ClientMaxReceivedMessageSize => DefaultLimitedMessageSize;

            public int HostMaxReceivedMessageSize
            {
                get
                {
                    return DefaultClientHostMessageSize;
                }
            }
        }

        /// <summary>
        /// Used for the named-pipe link between the manager and processor hosts, with int.MaxValue
        /// as the receive limit on both sides.
        /// </summary>
        private class InternalBetweenProcessesValues : IWCFConfigurationValues
        {
            public TimeSpan TimeOut => TimeSpan.FromMinutes(5); 
            public int ChannelFactoryMaxItemsInObjectGraph => int.MaxValue;

            public int ClientMaxReceivedMessageSize => int.MaxValue;

            public int HostMaxReceivedMessageSize => int.MaxValue;
        }
    }
}
