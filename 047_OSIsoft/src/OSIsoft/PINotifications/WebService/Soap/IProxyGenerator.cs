using System.Net;
using System.Reflection;
using System.Threading;

namespace OSIsoft.PINotifications.WebService.Soap
{
    /// <summary>
    /// Builds the client proxy classes of the web services that a service description URL names.
    /// </summary>
    internal interface IProxyGenerator
    {
        Assembly CreateProxyAssembly(string url, ICredentials credentials, CancellationToken cancelToken);
    }
}
