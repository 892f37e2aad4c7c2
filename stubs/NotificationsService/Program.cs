// Starts the notifications service stand-in: NotificationsServiceStandIn.exe [AF server] [--register];
// the AF server defaults to PINOTIFICATIONS_AF_SERVER (none: no global e-mail settings, sample content).
// --register points the server's notification client setting at this machine. Runs until Enter (or,
// with no console input, until stopped).
using System;
using System.Linq;
using System.Threading;
using OSIsoft.AF;

namespace NotificationsServiceStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string serverName = args.FirstOrDefault(a => !a.StartsWith("--")) ?? Environment.GetEnvironmentVariable("PINOTIFICATIONS_AF_SERVER");
            PISystem system = null;
            if (!string.IsNullOrEmpty(serverName))
            {
                var systems = new PISystems();
                system = systems[serverName] ?? systems.Add(serverName);
                system.Connect();
                if (args.Contains("--register"))
                    NotificationsServiceHost.Register(system);
            }

            using (var host = new NotificationsServiceHost(system))
            {
                Console.WriteLine("Notifications service stand-in listening on {0}", host.Address);
                if (Console.IsInputRedirected)
                    Thread.Sleep(Timeout.Infinite);
                Console.ReadLine();
            }
        }
    }
}
