namespace OSIsoft.AN.Telemetry
{
    using OSIsoft.AN.WCF;

    /// <summary>
    /// Writes telemetry data.
    /// </summary>
    internal interface IANTelemetryTraceWriter
    {
        /// <summary>
        /// Traces the telemetry data.
        /// </summary>
        /// <param name="traceData">The trace data.</param>
        void TraceData(ANTelemetryData traceData);
    }
}
