using OSIsoft.AF;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The analysis service of a PI System for the Management navigator: the system's analytics
    /// configuration (where the service runs), a client of the service and its polled status.
    /// </summary>
    internal class AnalysisApplicationServices : IANAnalysisApplicationServices
    {
        private readonly ANWCFClientToManager _client;
        private readonly ANAnalysisServiceStatus _serviceStatus;

        public AnalysisApplicationServices(PISystem system)
        {
            var store = new ANGlobalConfigurationStore(system);
            GlobalConfiguration = store;
            _client = new ANWCFClientToManager(store);
            // The status polls through this client, so it is made after it and disposed before it.
            _serviceStatus = new ANAnalysisServiceStatus(_client);
        }

        public IANGlobalConfigurationStore GlobalConfiguration { get; private set; }

        public IANWCFClientToManager Client
        {
            get { return _client; }
        }

        public IANAnalysisServiceStatus ServiceStatus
        {
            get { return _serviceStatus; }
        }

        public void Dispose()
        {
            _serviceStatus.Dispose();
            _client.Dispose();
        }
    }
}
