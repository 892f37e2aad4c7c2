using System;
using System.ServiceModel;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Base contract for telemetry records sent over WCF.
    /// </summary>
    interface IANTelemetryData
    {
        /// <summary>
        /// Gets and sets VirtualTenant.
        /// This property needs to be set explicitly in server telemetry data objects.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "0")]
        String VirtualTenant { get; set; }
    }
}
