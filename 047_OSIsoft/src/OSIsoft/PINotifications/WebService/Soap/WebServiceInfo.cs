/*
 * Describes one generated proxy class as a service. The service name is the class's short name,
 * and its methods are the public methods marked with SoapDocumentMethodAttribute or
 * SoapRpcMethodAttribute, each wrapped as a WebMethodInfo. The proxy type is kept so that callers
 * can create it and look up methods to invoke.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Services.Protocols;

namespace OSIsoft.PINotifications.WebService.Soap
{
    internal class WebServiceInfo
    {
        public WebServiceInfo(string name, IEnumerable<WebMethodInfo> methods, System.Type proxyType)
        {
            Name = name;
            Methods = methods.ToArray();
            ProxyType = proxyType;
        }

        public string Name { get; }
        public IReadOnlyList<WebMethodInfo> Methods { get; }

        internal System.Type ProxyType { get; }

        public static WebServiceInfo Create(System.Type reflectionType)
        {
            string name = reflectionType.Name;
            // GetMethods returns every public method, inherited ones included. The attribute
            // filter is the only thing that keeps out everything other than web methods.
            MethodInfo[] methodInfos = reflectionType.GetMethods().Where(IsWebServiceMethod).ToArray();
            var methods = methodInfos.Select(WebMethodInfo.Create);
            return new WebServiceInfo(name, methods, reflectionType);
        }

        public override string ToString()
        {
            return string.Format("Service: {0}, Methods: {1}", Name, Methods.Count);
        }

        private static bool IsWebServiceMethod(MethodInfo method)
        {
            // GetCustomAttributes(false) looks only at attributes declared on this method, not on
            // overridden base declarations.
            foreach (System.Attribute attr in method.GetCustomAttributes(false))
            {
                if (attr is SoapDocumentMethodAttribute)
                    return true;

                if (attr is SoapRpcMethodAttribute)
                    return true;
            }

            return false;
        }
    }
}
