/*
 * Bundles the global configuration store, the WCF client and the service status for analysis
 * behind one disposable object.
 */
using System;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    internal interface IANAnalysisApplicationServices : IDisposable
    {
        IANGlobalConfigurationStore GlobalConfiguration { get; }

        IANWCFClientToManager Client { get; }

        IANAnalysisServiceStatus ServiceStatus { get; }
    }
}
