using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.Tau.Authentication
{
    /// <summary>
    /// Message handler that puts the header of an authentication manager on every request it sends,
    /// retries included.
    /// </summary>
    public class ClientAuthenticationMessageHandler : DelegatingHandler
    {
        private readonly Func<object, AuthenticationHeaderValue> _getHeader;
        private readonly object _manager;

        /// <param name="getHeader">Builds the header from the manager, e.g. RestServiceAuthenticationManager.GetAuthenticationHeader</param>
        /// <param name="manager">The authentication manager handed to getHeader</param>
        /// <param name="innerHandler">The handler that sends the request; null when HttpClientFactory.Create chains it</param>
        public ClientAuthenticationMessageHandler(Func<object, AuthenticationHeaderValue> getHeader, object manager, HttpMessageHandler innerHandler = null)
        {
            if (getHeader == null)
                throw new ArgumentNullException("getHeader");
            _getHeader = getHeader;
            _manager = manager;
            if (innerHandler != null)
                InnerHandler = innerHandler;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.Authorization = _getHeader(_manager);
            return base.SendAsync(request, cancellationToken);
        }
    }
}
