namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// Provides the telemetry setting.
    /// </summary>
    internal interface IANTelemetrySettingProvider
    {
        /// <summary>
        /// Gets a value indicating whether telemetry is allowed.
        /// </summary>
        bool IsTelemetryAllowed { get; }
    }
}
