/*
 * Calls SOAP web services by generating a proxy assembly from a URL, describing the proxy classes
 * found in it and invoking their methods by reflection. Endpoint descriptions are cached per URL
 * in a dictionary guarded by a lock, so a URL is generated once per client instance. Later
 * listings and calls reuse that description. Execute resolves the service and method by name,
 * builds the argument array from path-keyed values through the injection strategy, and invokes the
 * method on a new proxy that carries the caller's credentials. A missing service or method, or a
 * WebException during generation, is raised as WebServiceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Web.Services.Protocols;

namespace OSIsoft.PINotifications.WebService.Soap
{
    internal class SoapWebServiceClient
    {
        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The key is the exact URL string, so URLs that differ only in case or a trailing slash
        /// get separate entries. Credentials are not part of the key, so the first caller's
        /// credentials decide how an entry is built.
        /// </summary>
        private readonly Dictionary<string, WebEndpointInfo> _proxies = new Dictionary<string, WebEndpointInfo>();
        private readonly IProxyGenerator _proxyGenerator;
        private readonly IValueInjectionStrategy _injectionStrategy;

        /// <summary>
        /// By default, values are converted with SimpleTypeConverter as they are injected, and
        /// proxies come from WsdlProxyGenerator.
        /// </summary>
        public SoapWebServiceClient() : this(injectionStrategy: new JustInTimeInjection(new SimpleTypeConverter()), proxyGenerator: new WsdlProxyGenerator())
        {
        }

        public SoapWebServiceClient(IValueInjectionStrategy injectionStrategy, IProxyGenerator proxyGenerator)
        {
            _injectionStrategy = injectionStrategy;
            _proxyGenerator = proxyGenerator;
        }

        /// <summary>
        /// Only reports what GetWebServices has already cached and never starts proxy generation.
        /// </summary>
        public bool TryGetCachedInfo(string url, out WebEndpointInfo endpointInfo)
        {
            lock (_proxies)
            {
                if (!_proxies.TryGetValue(url, out endpointInfo))
                {
                    endpointInfo = null;
                    return false;
                }
            }

            return true;
        }

        public WebEndpointInfo GetWebServices(string url, ICredentials serviceCredentials, CancellationToken cancelToken = default)
        {
            WebEndpointInfo endpointInfo;
            // Generation runs inside the lock, so each URL is generated once. The cost is that
            // concurrent callers for any URL wait behind a slow generation. If generation throws,
            // nothing is stored and the next call tries again.
            lock (_proxies)
            {
                if (!_proxies.TryGetValue(url, out endpointInfo))
                {
                    endpointInfo = GetWebServiceInfo(url, serviceCredentials, cancelToken);
                    _proxies[url] = endpointInfo;
                }
            }

            return endpointInfo;
        }

        public string[] GetWebServiceNames(string url, ICredentials serviceCredentials)
        {
            List<string> serviceNames = new List<string>();
            // Passes the default token, so generation started from here cannot be cancelled.
            WebEndpointInfo endpointInfo = GetWebServices(url, serviceCredentials);
            foreach (WebServiceInfo serviceInfo in endpointInfo.Services)
            {
                serviceNames.Add(serviceInfo.Name);
            }

            return serviceNames.ToArray();
        }

        public WebMethodInfo[] GetWebserviceMethods(string url, string serviceName, ICredentials serviceCredentials)
        {
            var serviceInfo = GetServiceInfo(url, serviceName, serviceCredentials);
            Validate(serviceInfo, url, serviceName);
            return serviceInfo.Methods.ToArray();
        }

        public WebMethodInfo GetWebserviceMethod(string url, string serviceName, string methodName, ICredentials serviceCredentials)
        {
            var serviceInfo = GetServiceInfo(url, serviceName, serviceCredentials);
            Validate(serviceInfo, url, serviceName);
            // Names are compared exactly. The result is null when no method matches, and the first
            // match when several methods share the name.
            return serviceInfo.Methods.FirstOrDefault(m => m.Name == methodName);
        }

        public object Execute(string url, string serviceName, string methodName,
            IDictionary<ParameterPath, object> parameters, ICredentials credentials)
        {
            WebServiceInfo serviceInfo = GetServiceInfo(url, serviceName, credentials);
            Validate(serviceInfo, url, serviceName);
            Type proxyType = serviceInfo.ProxyType;

            //Create instance of webservice proxy object
            using (HttpWebClientProtocol proxy = (HttpWebClientProtocol)Activator.CreateInstance(proxyType))
            {
                // Each call gets its own proxy, disposed at the end, so credentials set here apply
                // only to this call.
                proxy.Credentials = credentials;

                //Get reference to the method to call on the webservice proxy
                MethodInfo method = proxyType.GetMethod(methodName);
                // GetMethod by name alone throws AmbiguousMatchException before this check if the
                // proxy has several methods with that name.
                if (method == null)
                {
                    string errMessage = String.Format("Unable to find method. Url:{0}, Service:{1}, Method:{2}", url, serviceName, methodName);
                    _Logger.Debug(errMessage);
                    throw new WebServiceException(errMessage);
                }

                // Prepare the parameters for the webservice
                var parameterContainer = ParameterArrayProvider.FromMethod(method);
                // The injection strategy fills the container from the path-keyed values. The array
                // read next is the one Invoke receives.
                _injectionStrategy.InjectValues(parameterContainer, parameters);
                var parametersArray = parameterContainer.GetParametersArray();

                _Logger.Trace("Starting send to {0}", url);
                object returnValue = null;
                try
                {
                    // Values the proxy writes back into ref or out slots stay in parametersArray.
                    // Only the return value leaves this method.
                    returnValue = method.Invoke(proxy, parametersArray);
                }
                catch (TargetInvocationException tie)
                {
                    //We don't want to introspect the exception at this point so rethrow the inner exception as if
                    //it were thrown directly from the invoked method.
                    ExceptionDispatchInfo.Capture(tie.InnerException).Throw();
                }

                // A void web method produces null here.
                return returnValue;
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling method's name, such as "Execute", so the message
        /// shows which entry point could not find the service.
        /// </summary>
        private static void Validate(WebServiceInfo serviceInfo, string url, string serviceName, [CallerMemberName] string callerMethod = null)
        {
            if (serviceInfo == null)
            {
                string errMessage = $"Unable to find service for '{callerMethod}'. Url: {url}, Service: {serviceName}";
                _Logger.Debug(errMessage);
                throw new WebServiceException(errMessage);
            }
        }

        private WebServiceInfo GetServiceInfo(string url, string serviceName, ICredentials serviceCredentials)
        {
            WebEndpointInfo endpointInfo = GetWebServices(url, serviceCredentials);
            // Service names are proxy class short names, compared exactly. If two classes share a
            // name, the first in the assembly's type order wins.
            var serviceInfo = endpointInfo.Services.FirstOrDefault(si => si.Name == serviceName);
            return serviceInfo;
        }

        /// <summary>
        /// Creates a new endpoint proxy client
        /// </summary>
        /// <param name="url">URL to the web server</param>
        /// <returns>Endpoint information describing the proxy types generated for the source</returns>
        private WebEndpointInfo GetWebServiceInfo(string url, ICredentials serviceCredentials, CancellationToken cancelToken = default)
        {
            try
            {
                // Only WebException is translated. Cancellation and any other generator error pass
                // through unchanged, and in every failure case no cache entry is stored.
                Assembly proxyAssembly = _proxyGenerator.CreateProxyAssembly(url, serviceCredentials, cancelToken);
                return WebEndpointInfo.Create(url, proxyAssembly);
            }
            catch (WebException we)
            {
                _Logger.Warn(we, "An error occurred generating proxy assembly for {0}", url);
                // The original WebException is kept as the inner exception, and the message is a
                // localized resource formatted with the URL.
                throw new WebServiceException(string.Format(LocalizedResources.E_ErrorConnectingToURL, url), we);
            }
        }
    }
}
