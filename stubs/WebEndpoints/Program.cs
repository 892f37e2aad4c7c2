// Starts the web endpoint stand-ins: WebEndpointsStandIn.exe [port]; default from WEB_ENDPOINTS_PORT (8085).
// Each received request is reported on a line.
using System;
using System.Threading;

namespace WebEndpointsStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("WEB_ENDPOINTS_PORT") ?? "8085");
            using (var endpoint = new WebEndpoint(port))
            {
                endpoint.RequestReceived += r => Console.WriteLine("{0} {1} {2}", r.Method, r.Path, r.SoapMethod ?? r.Body);
                Console.WriteLine("REST endpoint: {0}", endpoint.RestUrl);
                Console.WriteLine("SOAP service {0}: {1} (description: {1}?WSDL)", WebEndpoint.ServiceName, endpoint.SoapUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
