namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// Stand-in for the in-process telemetry service host (net.pipe address of
    /// ANTelemetryWCFConfigurator) that passes the analytics plug-ins' usage telemetry on to the
    /// vendor's cloud telemetry service. That service is not rebuilt (see the README): the host is
    /// not opened and no telemetry is collected, as DefaultTelemetryTraceWriter drops traces.
    /// </summary>
    internal static class ANLocalTelemetryService
    {
        public static void CreateOrUpdateServiceHost()
        {
        }
    }
}
