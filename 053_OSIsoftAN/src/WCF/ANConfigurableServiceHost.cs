using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// WCF Service Host that can be configured. 
    /// </summary>
    internal class ANConfigurableServiceHost : ServiceHost
    {
        /// <summary>
        /// All available instances are served the hosted service endpoints and the instance provider behavior chooses
        /// a suitable instance to use
        /// </summary>
        private readonly ANConfigurableInstanceContractBehavior _configurableInstanceContractBehavior;

        /// <summary>
        /// Every call is served by the single passed-in instance, whatever instancing the service
        /// type declares. A null instance fails in GetType before the provider's own check runs.
        /// </summary>
        public ANConfigurableServiceHost(object instanceToHost, params Uri[] baseAddresses)
            : this(instanceToHost.GetType(), new ANInstanceProvider(instanceToHost), baseAddresses)
        {
        }

        /// <summary>
        /// The contract behavior is added in the constructor, after the base has filled
        /// ImplementedContracts. Contracts added later would not get the instance provider.
        /// </summary>
        public ANConfigurableServiceHost(Type serviceType, IInstanceProvider instanceProvider, params Uri[] baseAddresses)
            : base(serviceType, baseAddresses)
        {
            if (instanceProvider == null)
            {
                throw new ArgumentNullException("instanceProvider");
            }

            _configurableInstanceContractBehavior = new ANConfigurableInstanceContractBehavior(instanceProvider);
            // Add the behavior that uses the InstanceProvider implementation to get instances from another object/class
            // note: we are not using DI to create the instances because we don't want to pass on unnecessary references or artifacts 
            //       as DI in that case would not be efficient as it will involve interface implementation cascades
            foreach (ContractDescription contractDescription in this.ImplementedContracts.Values)
            {
                // One shared behavior object serves every contract, so all contracts dispatch to
                // the same provider.
                contractDescription.Behaviors.Add(_configurableInstanceContractBehavior);
            }
        }

        /// <summary>
        /// Loads the configuration section into memory
        /// </summary>
        /// <param name="serviceElement">the ServiceElement with the configuration</param>
        public void LoadConfigurationSection(ServiceElement serviceElement)
        {
            // Exposes the protected base method so the configurator can load a chosen service
            // element.
            base.LoadConfigurationSection(serviceElement);
        }

        /// <summary>
        /// Instance provider that always returns the hosted instance
        /// </summary>
        private class ANInstanceProvider : IInstanceProvider
        {
            private object _instance;

            public ANInstanceProvider(object instance)
            {
                if (instance == null)
                {
                    throw new ArgumentNullException("instance");
                }
                _instance = instance;
            }

            object IInstanceProvider.GetInstance(InstanceContext instanceContext, Message message)
            {
                // The same object is returned for every call and session, so the hosted instance
                // must handle concurrent calls itself.
                return _instance;
            }

            object IInstanceProvider.GetInstance(InstanceContext instanceContext)
            {
                return _instance;
            }

            /// <summary>
            /// Left empty on purpose, because the hosted instance outlives each instance context
            /// and must not be disposed per call.
            /// </summary>
            void IInstanceProvider.ReleaseInstance(InstanceContext instanceContext, object instance)
            { }
        }

        /// <summary>
        /// The custom instance contract behavior class to provide custom instance provider for retrieving services
        /// </summary>
        private class ANConfigurableInstanceContractBehavior : IContractBehavior
        {
            private readonly IInstanceProvider _instanceProvider;

            /// <summary>
            /// Contructor for Instance Contract Behavior class. 
            /// </summary>
            /// <param name="instanceProvider">instance provider</param>
            public ANConfigurableInstanceContractBehavior(IInstanceProvider instanceProvider)
            {
                if (instanceProvider == null)
                {
                    throw new ArgumentNullException("instanceProvider");
                }

                _instanceProvider = instanceProvider;
            }

            #region IContractBehavior members

            public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            { }

            public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            { }

            public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
            {
                if (dispatchRuntime == null)
                {
                    throw new ArgumentNullException("dispatchRuntime");
                }

                // Replacing the dispatch instance provider is what routes calls to the hosted
                // object instead of letting the runtime construct the service type.
                dispatchRuntime.InstanceProvider = _instanceProvider;
            }

            public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
            { }

            #endregion
        }
    }
}
