using System;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Interface for all Analysis Service specific telemetry data packets 
    /// </summary>
    internal interface IANTelemetryData
    {
        /// <summary>
        /// Every telemetry packet carries the tenant it belongs to; both get and set are required
        /// of implementers.
        /// </summary>
        String VirtualTenant { get; set; }
    }
}
