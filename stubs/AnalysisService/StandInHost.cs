// Stand-in for the analysis service host: registers this host as the analysis service of a PI
// System (in its configuration database, through 053's service configuration) and serves the
// client-to-manager contract on net.tcp without transport security. Started by a test in-process
// (AnalysisServiceHost.Start) or as a program:
//   mono AnalysisServiceStandIn.exe /System:<PI System> [/Address:127.0.0.1:5463]
// Clients find it through the setting ANALYSIS_SERVICE_STANDIN=<address>.
using System;
using System.ServiceModel;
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
            return new AnalysisServiceHost(host, service);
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
