// Stand-in for the telemetry log service (the REST service under {server}/Tau/Log/): starts LogServiceHost on
// 127.0.0.1 at the port given as first argument or in TAU_LOGSERVICE_PORT (default 5080) until Ctrl+C.
using System;
using System.Threading;

namespace LogServiceStandIn
{
    public static class Program
    {
        public const string PortVariable = "TAU_LOGSERVICE_PORT";

        public static int Main(string[] args)
        {
            string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable(PortVariable);
            int port = 5080;
            if (!string.IsNullOrEmpty(setting) && !int.TryParse(setting, out port))
            {
                Console.Error.WriteLine("Usage: LogServiceStandIn.exe [port]   (or set " + PortVariable + ")");
                return 2;
            }

            using (var host = new LogServiceHost(port))
            {
                host.Start();
                Console.WriteLine("Log service stand-in listening on " + host.BaseAddress + " (Ctrl+C stops it)");
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
