/*
 * Describes the proxy assembly generated for one endpoint. Create scans every type in the
 * assembly, keeps those derived from HttpWebClientProtocol and wraps each one as a WebServiceInfo.
 * The constructor copies the services into an array, so the lazy LINQ query runs once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Services.Protocols;

namespace OSIsoft.PINotifications.WebService.Soap
{
    internal class WebEndpointInfo
    {
        public WebEndpointInfo(string url, IEnumerable<WebServiceInfo> services, Assembly proxyAssembly)
        {
            Url = url;
            Services = services.ToArray();
            ProxyAssembly = proxyAssembly;
        }

        public string Url { get; }
        public IReadOnlyList<WebServiceInfo> Services { get; }

        internal Assembly ProxyAssembly { get; }

        public static WebEndpointInfo Create(string url, Assembly proxyAssembly)
        {
            IEnumerable<System.Type> webClientProtocolTypes = proxyAssembly.GetTypes().Where(IsProxyType);
            return new WebEndpointInfo(url, webClientProtocolTypes.Select(WebServiceInfo.Create), proxyAssembly);
        }

        private static bool IsProxyType(System.Type type)
        {
            // IsSubclassOf leaves out HttpWebClientProtocol itself but matches indirect
            // subclasses.
            return type.IsSubclassOf(typeof(HttpWebClientProtocol));
        }
    }
}
