// Stand-in for the analysis service host: registers this host as the analysis service of a PI
// System (in its configuration database, through 053's service configuration) and serves the
// client-to-manager contract on net.tcp without transport security. Started by a test in-process
// (AnalysisServiceHost.Start) or as a program:
//   mono AnalysisServiceStandIn.exe /System:<PI System> [/Address:127.0.0.1:5463]
// Clients find it through the setting ANALYSIS_SERVICE_STANDIN=<address>.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using OSIsoft.AF;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;

namespace AnalysisServiceStandIn
{
    public sealed class AnalysisServiceHost : IDisposable
    {
        private readonly ServiceHost _host;

        private AnalysisServiceHost(ServiceHost host, ManagerService service)
        {
            _host = host;
            Service = service;
        }

        internal ManagerService Service { get; }

        /// <summary>
        /// Registers <paramref name="hostName"/> as the analysis service of the PI System and listens
        /// on net.tcp://{address}/Analysis/AnalysisService.
        /// </summary>
        public static AnalysisServiceHost Start(PISystem system, string address, string hostName)
        {
            // A server's configuration database holds the root element "OSIsoft" that the service
            // configuration is kept under; one made on the asset server stand-in lacks it.
            AFDatabase configurationDatabase = system.Databases.ConfigurationDatabase;
            if (configurationDatabase.Elements["OSIsoft"] == null)
            {
                configurationDatabase.Elements.Add("OSIsoft");
                configurationDatabase.CheckIn();
            }
            var configuration = new ANServiceConfigurationManager(system);
            configuration.RegisteredHosts.SetMainHost(hostName);
            configuration.Save();

            var service = new ManagerService(system, hostName);
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(IANClientToManagerWCFContract), new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue },
                new Uri("net.tcp://" + address + "/Analysis/AnalysisService"));
            // The service host's limits as .NET 4 sets them by default; Mono's defaults are far lower (10 sessions),
            // and a test run under heavy load once stopped accepting clients.
            host.Description.Behaviors.Add(new System.ServiceModel.Description.ServiceThrottlingBehavior
            {
                MaxConcurrentSessions = 100 * Environment.ProcessorCount,
                MaxConcurrentCalls = 16 * Environment.ProcessorCount,
                MaxConcurrentInstances = 116 * Environment.ProcessorCount,
            });
            host.Open();
            // Mono's net.tcp listener (TcpChannelListener.AcceptTcpClient) looks up each client it accepts among the channels
            // it accepted before, by their remote end points. A channel that its client has just closed stays in that list a
            // moment with its socket disposed: the look-up throws ObjectDisposedException and the new client is dropped unread,
            // so its call hangs until its open timeout (or fails with "Connection reset by peer" once the socket is collected).
            // 051's client opens a session per call right after closing the last one, which hits that moment often: the
            // stand-in keeps the list empty (the listener keeps it only for that look-up and to close channels whose client
            // is gone, which the dispatcher closes as well). Other runtimes have no such field.
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
            {
                object listener = dispatcher.Listener;
                FieldInfo inner;
                while ((inner = listener.GetType().GetField("inner_listener", BindingFlags.NonPublic | BindingFlags.Instance)) != null)
                {
                    listener = inner.GetValue(listener);
                }
                listener.GetType().GetField("accepted_channels", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(listener, new NoAcceptedChannels());
            }
            return new AnalysisServiceHost(host, service);
        }

        /// <summary>The list of accepted channels of Mono's net.tcp listener, kept empty (see Start).</summary>
        private sealed class NoAcceptedChannels : SynchronizedCollection<IDuplexSessionChannel>
        {
            protected override void InsertItem(int index, IDuplexSessionChannel item)
            {
            }
        }

        public void Dispose()
        {
            Service.Dispose();
            try
            {
                _host.Close();
            }
            catch (CommunicationException)
            {
                _host.Abort();
            }
        }

        public static int Main(string[] args)
        {
            string systemName = null;
            string address = "127.0.0.1:5463";
            foreach (string arg in args)
            {
                if (arg.StartsWith("/System:", StringComparison.OrdinalIgnoreCase)) systemName = arg.Substring(8);
                else if (arg.StartsWith("/Address:", StringComparison.OrdinalIgnoreCase)) address = arg.Substring(9);
            }
            if (systemName == null)
            {
                Console.Error.WriteLine("usage: AnalysisServiceStandIn /System:<PI System> [/Address:host:port]");
                return 1;
            }

            PISystem system = new PISystems()[systemName];
            if (system == null)
            {
                Console.Error.WriteLine("unknown PI System: " + systemName);
                return 1;
            }
            system.Connect();
            using (Start(system, address, address.Split(':')[0]))
            {
                Console.WriteLine("analysis service stand-in listening on net.tcp://" + address + "/Analysis/AnalysisService; Enter stops it");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
