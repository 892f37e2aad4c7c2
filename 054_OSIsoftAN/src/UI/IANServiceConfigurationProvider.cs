/*
 * Fetches the service configuration data contract asynchronously.
 */
using System.Threading.Tasks;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    internal interface IANServiceConfigurationProvider
    {
        Task<ANServiceConfigurationDataContract> GetServiceConfigurationAsync();
    }
}
