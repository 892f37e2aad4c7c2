using System;
using OSIsoft.AF.PI;

namespace AFGetTrace.Tests
{
    /// <summary>The traced program: connects to the default PI Data Archive through the core library.</summary>
    public static class TracedOperation
    {
        public static int Main(string[] args)
        {
            PIServer server = new PIServers().DefaultPIServer;
            server.Connect();
            Console.WriteLine("Connected to " + server.Name);
            return 0;
        }
    }
}
