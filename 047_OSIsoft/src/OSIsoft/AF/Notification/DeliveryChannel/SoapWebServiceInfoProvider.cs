using System.Net;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.PINotifications.WebService.Soap;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Describes the services and methods of a SOAP endpoint for the format editor, in the
    /// background; descriptions are kept per URL by the client.
    /// </summary>
    internal class SoapWebServiceInfoProvider : ISoapWebServiceInfoProvider
    {
        private readonly SoapWebServiceClient _client = new SoapWebServiceClient();

        public Task<WebEndpointInfo> GetWebServiceInformationAsync(string url, ICredentials serviceCredentials, CancellationToken cancelToken)
        {
            return Task.Run(() => _client.GetWebServices(url, serviceCredentials, cancelToken), cancelToken);
        }
    }
}
