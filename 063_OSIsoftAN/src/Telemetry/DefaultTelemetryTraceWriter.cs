using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// Default Implementation of <see cref="IANTelemetryTraceWriter"/>.
    /// 
    /// Notice that this method does nothing.
    /// </summary>
    class DefaultTelemetryTraceWriter : IANTelemetryTraceWriter
    {
        /// <summary>
        /// Without an override, telemetry is discarded.
        /// </summary>
        public void TraceData(ANTelemetryData traceData)
        {
        }
    }
}
