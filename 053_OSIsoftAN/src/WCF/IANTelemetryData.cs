namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Denotes that the receiver can be aggregated by tenant
    /// </summary>
    internal interface IANTelemetryData
    {
        /// <summary>
        /// Tenant key used when aggregating telemetry; implementations must allow it to be set.
        /// </summary>
        string VirtualTenant { get; set; }
    }
}
