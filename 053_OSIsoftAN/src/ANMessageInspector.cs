using NLog;

using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace OSIsoft.AN
{
    /// <summary>
    /// Represents a detailed Endpoint behavior
    /// </summary>
    public class ANEndpointBehavior : IEndpointBehavior
    {
        /// <summary>
        /// Adds Binding parameters
        /// </summary>
        /// <param name="endpoint">endpoint</param>
        /// <param name="bindingParameters">parameters</param>
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Adds a Client Behavior
        /// </summary>
        /// <param name="endpoint">endpoint</param>
        /// <param name="clientRuntime">runtime</param>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            if ( clientRuntime == null )
            {
                throw new ArgumentNullException("clientRuntime");
            }

            // Applying the behavior more than once still adds only one inspector per client
            // runtime.
            foreach ( var inspector in clientRuntime.MessageInspectors )
            {
                if ( inspector is ANMessageInspector )
                {
                    return;
                }
            }
            clientRuntime.MessageInspectors.Add(new ANMessageInspector());
        }

        /// <summary>
        /// Adds a Dispatch Behavior
        /// </summary>
        /// <param name="endpoint">endpoint</param>
        /// <param name="endpointDispatcher">endpoint dispatcher</param>
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            if ( endpointDispatcher == null || endpointDispatcher.DispatchRuntime == null )
            {
                throw new ArgumentNullException("endpointDispatcher");
            }

            // Applying the behavior more than once adds only one inspector per dispatcher.
            foreach ( var inspector in endpointDispatcher.DispatchRuntime.MessageInspectors )
            {
                if ( inspector is ANMessageInspector )
                {
                    return;
                }
            }

            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new ANMessageInspector());
        }

        /// <summary>
        /// Validates the endpoint
        /// </summary>
        /// <param name="endpoint">endpoint to be validated</param>
        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }

    /// <summary>
    /// represents a Message Inspector
    /// </summary>
    public class ANMessageInspector : IClientMessageInspector, IDispatchMessageInspector
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Answers that were before Receiving Reply
        /// </summary>
        /// <param name="reply">The message returned from the Service</param>
        /// <param name="correlationState">Any object that was placed in BeforeSendRequest</param>
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        /// <summary>
        /// Defines what occurs after the Service receives a Request
        /// </summary>
        /// <param name="request">The incoming Request</param>
        /// <param name="channel">The context info structure</param>
        /// <param name="instanceContext">The InstanceContext structure</param>
        /// <returns></returns>
        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            // Server side: every non-null request gets a "ClientVersion" message property. Header
            // read failures of the caught kinds store Unknown instead of failing the call.
            try
            {
                if ( request == null )
                {
                    return null;
                }

                // With no header, the version is 0. A header with a non-numeric value gives -1.
                // Both are resolved by ClientVersionHelper.GetVersion.
                var version = 0;
                // This name and namespace must match ANWcfRequestClientVersionHeader.Name and
                // Namespace.
                int headerIndex = request.Headers.FindHeader("ClientVersionHeader", "ClientVersionHeaderNamespace");
                if ( headerIndex >= 0 )
                {
                    var verHeader = ANWcfRequestClientVersionHeader.ReadHeader(request.Headers.GetReaderAtHeader(headerIndex));
                    if ( verHeader != null )
                    {
                        version = verHeader.ClientVersion;
                    }
                }
                var clientVersion = ClientVersionHelper.GetVersion(version);
                OperationContext.Current.IncomingMessageProperties.Add("ClientVersion", clientVersion);
            }
            catch ( Exception ex ) when ( ex is MessageHeaderException || ex is ObjectDisposedException || ex is ArgumentNullException )
            {
                // The failure is logged only at Trace level.
                _Logger.Trace(ex);
                OperationContext.Current.IncomingMessageProperties.Add("ClientVersion", ANClientVersion.Unknown);
            }
            return null;
        }

        /// <summary>
        /// Replaces and answers after Replying with the service
        /// </summary>
        /// <param name="reply">The reply Message is passed as a ref</param>
        /// <param name="correlationState">A user-defined state object is passed as a ref</param>
        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }

        /// <summary>
        /// Replaces the outgoing request, and/or provides an answer
        /// before calling the Service
        /// </summary>
        /// <param name="request">Used just as an object</param>
        /// <param name="channel">The context structure</param>
        /// <returns></returns>
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // Client side: every outgoing request gets this fixed version number, which
            // AfterReceiveRequest reads back on the server.
            request?.Headers.Add(new ANWcfRequestClientVersionHeader(2100600));
            return null;
        }
    }
}
