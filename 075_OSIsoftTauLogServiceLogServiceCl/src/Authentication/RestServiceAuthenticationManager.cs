// Plain stand-in: the real manager signs in at the token service named by authNamespace/authRealm (a sign-in
// service, not rebuilt here). This one sends the service id and password as a Basic header.
using System;
using System.Net;
using System.Net.Http.Headers;
using System.Security;
using System.Text;

namespace OSIsoft.Tau.Authentication
{
    /// <summary>
    /// Authenticates a service by its id and password.
    /// </summary>
    public class RestServiceAuthenticationManager
    {
        private readonly string _authNamespace;
        private readonly string _authRealm;
        private readonly SecureString _serviceId;
        private readonly SecureString _password;

        public RestServiceAuthenticationManager(string authNamespace, string authRealm, SecureString serviceId, SecureString password)
        {
            _authNamespace = authNamespace;
            _authRealm = authRealm;
            _serviceId = serviceId;
            _password = password;
        }

        /// <summary>
        /// The header for a request made by the given RestServiceAuthenticationManager.
        /// </summary>
        public static AuthenticationHeaderValue GetAuthenticationHeader(object manager)
        {
            var self = (RestServiceAuthenticationManager)manager;
            string credentials = Plain(self._serviceId) + ":" + Plain(self._password);
            return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
        }

        internal static string Plain(SecureString value)
        {
            return value == null ? string.Empty : new NetworkCredential(string.Empty, value).Password;
        }
    }
}
