using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mime;
using System.Text;
using AuthenticationHeaderValue = System.Net.Http.Headers.AuthenticationHeaderValue;
using HttpContent = System.Net.Http.HttpContent;
using HttpResponseMessage = System.Net.Http.HttpResponseMessage;
using StringContent = System.Net.Http.StringContent;

namespace OSIsoft.PINotifications.WebService.Rest
{
    /// <summary>
    /// Defines a service to create REST service requests.
    /// </summary>
    internal class RestWebServiceClient
    {
        #region Constructors

        /// <summary>
        /// Default ctor. Uses the standard components to set up a new web request and client.
        /// </summary>
        public RestWebServiceClient() : this(new JsonContentConverter(), null) { }

        /// <summary>
        /// Creates a new instance using the supplied pieces in the service request process.
        /// </summary>
        /// <param name="contentConverter">The content converter to use.</param>
        /// <param name="clientFactory">A client factory chaining function that returns the chained handler.</param>
        public RestWebServiceClient(IHttpContentConverter contentConverter, Func<HttpMessageHandler, HttpMessageHandler> clientFactory)
        {
            // A null clientFactory means the bare HttpClientHandler is used. The default
            // constructor passes null.
            _contentConverter = contentConverter;
            _chainHandler = clientFactory;
        }
        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// Sends a new web service request, using the content converter and the handler chain to customize the behavior.
        /// </summary>
        /// <param name="config">The request configuration object.</param>
        /// <param name="headerParameters">Parameters to be sent as HTTP headers.</param>
        /// <param name="bodyParameters">Parameters to be sent in the HTTP body.</param>
        /// <param name="serviceCredentials">The (optional) web service credentials, or null, otherwise.</param>
        public void Send(
            RestConfiguration config,
            IDictionary<string, ICollection<object>> headerParameters,
            IDictionary<ParameterPath, object> bodyParameters,
            ICredentials serviceCredentials)
        {
            // A fresh client and handler are built for each call and disposed when it ends.
            using (var httpClient = CreateClient(serviceCredentials))
            {
                // Only an explicit NetworkCredential gets a Basic header. The reference test keeps
                // the default credentials out of this branch, and CreateClient hands them to the
                // handler instead. Example: user "u" with password "p" sends "Basic dTpw".
                if (serviceCredentials != CredentialCache.DefaultCredentials &&
                    serviceCredentials is NetworkCredential cred)
                {
                    _Logger.Info($"Adding authorization header for Username={cred.UserName}, Uri={config.Uri}");
                    var svcCredentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(cred.UserName + ":" + cred.Password));
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", svcCredentials);
                }

                using (var httpRequest = CreateMessage(config, headerParameters, bodyParameters))
                {
                    // Blocks the calling thread until the response arrives.
                    var httpResponse = httpClient.SendAsync(httpRequest).GetAwaiter().GetResult();

                    if (_Logger.IsDebugEnabled)
                        _Logger.Debug("{0} {1} received response status:{2}, {3}",
                            config.HttpMethod,
                            config.Uri,
                            httpResponse.StatusCode,
                            httpResponse.ReasonPhrase);
                    // Throws HttpRequestException on a non-success status. The status has already
                    // been logged at this point, and the body is then not read.
                    httpResponse.EnsureSuccessStatusCode();
                    // Content may be null. The body is read only to be logged.
                    var content = httpResponse.Content?.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!string.IsNullOrEmpty(content) && _Logger.IsDebugEnabled)
                        _Logger.Debug("{0} {1} received content:{2}", config.HttpMethod, config.Uri, content);
                }
            }
        }

        /// <summary>
        /// Creates a new instance of the HTTP client.
        /// </summary>
        /// <param name="creds">The credentials to use for the client</param>
        /// <returns>A configured HTTP client.</returns>
        private HttpClient CreateClient(ICredentials creds)
        {
            var httpClientHandler = new HttpClientHandler();
            // Default credentials go on the handler with PreAuthenticate for Windows sign-in.
            // Other credentials never reach the handler.
            if (creds == CredentialCache.DefaultCredentials)
            {
                httpClientHandler.PreAuthenticate = true;
                httpClientHandler.Credentials = creds;
            }

            // The chain wraps the inner handler, and a null result falls back to it.
            var handler = _chainHandler?.Invoke(httpClientHandler) ?? httpClientHandler;

            // Disposed by caller.
            return new HttpClient(handler);
        }

        /// <summary>
        /// Create a new message using the standard and overridden headers and content.
        /// </summary>
        /// <param name="config">The configuration to use.</param>
        /// <param name="headerParameters">Header parameters to apply to the request.</param>
        /// <param name="bodyParameters">Body parameters to apply to the request.</param>
        /// <returns>A new configured message.</returns>
        private HttpRequestMessage CreateMessage(
            RestConfiguration config,
            IDictionary<string, ICollection<object>> headerParameters,
            IDictionary<ParameterPath,object> bodyParameters)
        {
            var hasAccept = false;

            var request = new HttpRequestMessage(new HttpMethod(config.HttpMethod), config.Uri);

            foreach (var entry in headerParameters)
            {
                var entryValue = entry.Value;
                // This is a lazy query, run again by Any, Join and Headers.Add. Values whose text
                // is empty are dropped and the rest are trimmed.
                var strValues = entryValue.Where(v => !string.IsNullOrEmpty(v.ToString())).Select(v => v.ToString().Trim());

                var valueString = string.Join(",", strValues);

                var key = entry.Key;

                // A blank name, or a name with no remaining values, adds no header.
                if (!string.IsNullOrEmpty(key.Trim()) && strValues.Any())
                {
                    // Names match case-insensitively. A supplied Accept replaces the default and
                    // is still sent as an ordinary header.
                    if (string.Equals(key.ToLower(), "accept"))
                    {
                        config.Accept = valueString;
                        hasAccept = true;
                    }
                    else if (string.Equals(key.ToLower(), "content-type"))
                    {
                        // Content-Type is not placed on the request headers. It only sets the
                        // media type and charset used for the body, as in "text/plain;
                        // charset=utf-16". A malformed value or an unknown charset throws here.
                        var contentType = new ContentType(valueString);
                        if (!string.IsNullOrEmpty(contentType.MediaType))
                            config.MediaType = contentType.MediaType;
                        if (!string.IsNullOrEmpty(contentType.CharSet))
                            config.ContentEncoding = Encoding.GetEncoding(contentType.CharSet);

                        continue;
                    }
                    request.Headers.Add(entry.Key, strValues);
                }
            }

            // The configured Accept is used only when no header supplied one.
            if (!hasAccept)
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(config.Accept));

            // With no body parameters no content is attached, so no Content-Type is sent either.
            if (bodyParameters.Count > 0)
            {
                var contentString = _contentConverter.GetContentString(bodyParameters);
                _Logger.Trace("Web Service content encoding: {0}, type: {1}, body: {2}", config.ContentEncoding, config.MediaType, contentString);
                // StringContent writes the media type plus the encoding's charset into
                // Content-Type.
                var content = new StringContent(contentString, config.ContentEncoding, config.MediaType);
                request.Content = content;
            }

            if (_Logger.IsDebugEnabled)
            {
                var sb = new StringBuilder();
                if (request.Content != null)
                    sb.Append("content-type:").Append(config.MediaType).Append(" content-length:").Append(request.Content.Headers.ContentLength);
                else
                    sb.Append("no content");
                _Logger.Debug("Built request for {0} {1}, {2}, custom header count:{3}",
                    config.HttpMethod,
                    config.Uri,
                    sb,
                    headerParameters.Count);
            }

            return request;
        }
        #endregion Public Methods

        #region Private Data Members
        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly Func<HttpMessageHandler, HttpMessageHandler> _chainHandler;
        private readonly IHttpContentConverter _contentConverter;
        #endregion Private Data Members
    }
}
