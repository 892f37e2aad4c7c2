// Stand-in for the WCF client channel of the asset server (AFServerClient over net.tcp, port 5457): the
// channel that dcServerCommon.GetProxy hands to 051 when the environment variable AF_SERVER_STANDIN is set.
// It answers IAFServerChannel in-process: the life-cycle calls (Open, Close, Abort, State) itself, and every
// contract operation by the method of the same name and parameters on AssetServer. The dc* objects go in and
// out as deep copies, as they would over the wire.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    public sealed class StandInChannel : RealProxy, IRemotingTypeInfo
    {
        private static readonly ConcurrentDictionary<MethodBase, MethodInfo> Operations = new ConcurrentDictionary<MethodBase, MethodInfo>();

        private readonly AssetServer _server;
        private CommunicationState _state = CommunicationState.Created;

        private StandInChannel(AssetServer server)
            : base(typeof(IAFServerChannel))
        {
            _server = server;
        }

        /// <summary>
        /// The channel to the stand-in server for the host name the client connects to (called by
        /// dcServerCommon.GetProxy through reflection).
        /// </summary>
        public static object Create(string host)
        {
            return new StandInChannel(AssetServer.ForHost(host)).GetTransparentProxy();
        }

        string IRemotingTypeInfo.TypeName { get; set; }

        bool IRemotingTypeInfo.CanCastTo(Type fromType, object o)
        {
            return fromType.IsAssignableFrom(typeof(IAFServerChannel));
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object[] args = call.Args;
            try
            {
                object result = Dispatch(call.MethodBase, args);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }

        private object Dispatch(MethodBase method, object[] args)
        {
            Type declaring = method.DeclaringType;
            if (declaring == typeof(ICommunicationObject) || declaring == typeof(IDisposable) || declaring == typeof(object))
                return LifeCycle(method, args);

            // A call on a channel that has not been opened throws here, whereas a WCF client
            // channel opens itself on its first call. A call on a closed channel also throws this
            // fault here, where WCF throws ObjectDisposedException.
            if (_state != CommunicationState.Opened)
                throw new CommunicationObjectFaultedException("The channel to the asset server stand-in is " + _state + ".");

            MethodInfo operation = Operations.GetOrAdd(method, FindOperation);
            if (operation == null)
                throw new NotSupportedException("The asset server stand-in does not answer " + method.Name + ".");

            ParameterInfo[] parameters = operation.GetParameters();
            for (int i = 0; i < args.Length; i++)
            {
                if (!parameters[i].IsOut)
                    args[i] = DataCopy.Clone(args[i]);
            }
            object result = operation.Invoke(_server, args);
            for (int i = 0; i < args.Length; i++)
            {
                if (parameters[i].ParameterType.IsByRef)
                    args[i] = DataCopy.Clone(args[i]);
            }
            return DataCopy.Clone(result);
        }

        private static MethodInfo FindOperation(MethodBase method)
        {
            Type[] types = method.GetParameters().Select(p => p.ParameterType).ToArray();
            return typeof(AssetServer).GetMethod(method.Name, BindingFlags.Instance | BindingFlags.Public, null, types, null);
        }

        private object LifeCycle(MethodBase method, object[] args)
        {
            switch (method.Name)
            {
                case "Open":
                    // A second Open throws CommunicationObjectFaultedException here, where WCF's
                    // CommunicationObject throws InvalidOperationException for an object already
                    // opened. Close, Abort and Dispose never fail in this stub, and the state
                    // never becomes Faulted.
                    if (_state != CommunicationState.Created)
                        throw new CommunicationObjectFaultedException("The channel to the asset server stand-in was already opened.");
                    _state = CommunicationState.Opened;
                    return null;
                case "Close":
                case "Abort":
                case "Dispose":
                    _state = CommunicationState.Closed;
                    return null;
                case "get_State":
                    return _state;
                case "Equals":
                    return ReferenceEquals(GetTransparentProxy(), args[0]);
                case "GetHashCode":
                    return GetHashCode();
                case "ToString":
                    return "AFServerStandIn " + _server.Host;
                default:
                    // Handlers added to Opening, Opened, Closing, Closed or Faulted are dropped,
                    // so they never run here, unlike WCF, which raises these events on each change
                    // of state.
                    if (method.Name.StartsWith("add_", StringComparison.Ordinal) || method.Name.StartsWith("remove_", StringComparison.Ordinal))
                        return null;
                    throw new NotSupportedException("The asset server stand-in channel does not answer " + method.Name + ".");
            }
        }
    }
}
