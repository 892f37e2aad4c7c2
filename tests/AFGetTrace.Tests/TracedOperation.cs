using System;
using OSIsoft.AF;
using OSIsoft.AF.PI;

namespace AFGetTrace.Tests
{
    /// <summary>The traced program: through the core library it lists the databases of the AF system named by the
    /// argument and connects to the default PI Data Archive.</summary>
    public static class TracedOperation
    {
        public static int Main(string[] args)
        {
            PISystem system = new PISystems()[args[0]];
            system.Connect();
            Console.WriteLine(system.Name + " has " + system.Databases.Count + " databases");
            PIServer server = new PIServers().DefaultPIServer;
            server.Connect();
            Console.WriteLine("Connected to " + server.Name);
            return 0;
        }
    }
}
