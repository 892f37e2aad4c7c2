using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace OSIsoft.PINotifications.WebService.Rest
{
    /// <summary>
    /// Defines a configuration data model for REST requests.
    /// </summary>
    internal class RestConfiguration
    {
        /// <summary>
        /// Defaults are POST, JSON for both Accept and Content-Type, and a UTF-8 body.
        /// CreateMessage overwrites Accept, MediaType and ContentEncoding on this instance when
        /// matching headers are supplied.
        /// </summary>
        public RestConfiguration()
        {
            HttpMethod = "POST";
            Accept = MediaType = "application/json";
            ContentEncoding = Encoding.UTF8;
        }

        /// <summary>
        /// The target URI of the request.
        /// </summary>
        public string Uri { get; set; }

        /// <summary>
        /// The Http method to use.
        /// </summary>
        public string HttpMethod { get; set; }

        /// <summary>
        /// The Content-Type value of the request. This mirrors the Content-header of the request.
        /// </summary>
        public string MediaType { get; set; }

        /// <summary>
        /// The Accept value of the request.
        /// </summary>
        public string Accept { get; set; }

        /// <summary>
        /// The encoding to use with the request.
        /// </summary>
        public Encoding ContentEncoding { get; set; }
    }
}
