using System;
using System.Globalization;
using OSIsoft.AF;

namespace AFServer.Tests
{
    /// <summary>
    /// The second process of the two-process test: "AFServer.Tests.exe &lt;server&gt; &lt;database&gt;" connects to the
    /// server through the stand-in (the environment's AF_SERVER_STANDIN and AF_SERVER_STANDIN_DATA) and prints
    /// the Flow of element P-101 that another process checked in. With "write" first it checks one in itself.
    /// </summary>
    public static class ReadBack
    {
        public static int Main(string[] args)
        {
            bool write = args.Length == 3 && args[0] == "write";
            string host = args[args.Length - 2], database = args[args.Length - 1];
            PISystem system = Connect(host);
            if (write)
                StandInJobTests.CreatePump(system, database, 7.25);
            else
                Console.WriteLine("Flow = " + StandInJobTests.ReadFlow(system, database).ToString(CultureInfo.InvariantCulture));
            return 0;
        }

        /// <summary>The server of that name in a new PISystems instance (added to the known servers when new), connected.</summary>
        internal static PISystem Connect(string host)
        {
            var systems = new PISystems(true);
            PISystem system = systems.Contains(host) ? systems[host] : systems.Add(host);
            system.Connect();
            return system;
        }
    }
}
