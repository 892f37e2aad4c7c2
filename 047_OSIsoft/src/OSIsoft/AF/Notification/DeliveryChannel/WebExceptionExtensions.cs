/*
 * Lets callers ask whether a failed web request got an HTTP response and read its status code.
 * Both extension methods forward to the static, replaceable Implementation.
 */
using System.Net;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// The HTTP status of a failed web request, through a replaceable implementation.
    /// </summary>
    internal static class WebExceptionExtensions
    {
        /// <summary>
        /// Shared by every caller in the process. Assigning another implementation changes how all
        /// WebExceptions are read.
        /// </summary>
        public static IWebExceptionExtensionsImplementation Implementation { get; set; } = new WebExceptionExtensionsImplementation();

        public static bool HasHttpWebResponse(this WebException webException)
        {
            return Implementation.HasHttpWebResponse(webException);
        }

        public static HttpStatusCode GetStatusCode(this WebException webException)
        {
            return Implementation.GetStatusCode(webException);
        }
    }

    internal class WebExceptionExtensionsImplementation : IWebExceptionExtensionsImplementation
    {
        public bool HasHttpWebResponse(WebException webException)
        {
            return webException.Response is HttpWebResponse;
        }

        /// <summary>
        /// Requires that HasHttpWebResponse returned true. Otherwise the cast fails, because
        /// Response is null or is not an HttpWebResponse.
        /// </summary>
        public HttpStatusCode GetStatusCode(WebException webException)
        {
            return ((HttpWebResponse)webException.Response).StatusCode;
        }
    }
}
