// Plain stand-in: the real manager signs in with the certificate at the token service named by
// authNamespace/authRealm (a sign-in service, not rebuilt here). This one sends the service id and the
// certificate's thumbprint.
using System;
using System.Net.Http.Headers;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace OSIsoft.Tau.Authentication
{
    /// <summary>
    /// Authenticates a service by its id and a client certificate.
    /// </summary>
    public class CertificateBasedAuthenticationManager
    {
        private readonly string _authNamespace;
        private readonly string _authRealm;
        private readonly SecureString _serviceId;
        private readonly X509Certificate2 _certificate;

        public CertificateBasedAuthenticationManager(string authNamespace, string authRealm, SecureString serviceId, X509Certificate2 certificate)
        {
            _authNamespace = authNamespace;
            _authRealm = authRealm;
            _serviceId = serviceId;
            _certificate = certificate;
        }

        /// <summary>
        /// The header for a request made by the given CertificateBasedAuthenticationManager.
        /// </summary>
        public static AuthenticationHeaderValue GetAuthenticationHeader(object manager)
        {
            var self = (CertificateBasedAuthenticationManager)manager;
            string thumbprint = self._certificate == null ? string.Empty : self._certificate.Thumbprint;
            string credentials = RestServiceAuthenticationManager.Plain(self._serviceId) + ":" + thumbprint;
            return new AuthenticationHeaderValue("Certificate", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
        }
    }
}
