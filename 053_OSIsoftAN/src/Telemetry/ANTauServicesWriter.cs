using OSIsoft.AN.WCF;
using System;

namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// Provides methods for writing telemetry data to Tau services that manage telemetry data.
    /// TypeName: ANTauServicesWriter.
    /// </summary>
    /// <remarks>Derives from ANTelemetryTraceWriterBase.</remarks>
    class ANTauServicesWriter : ANTelemetryTraceWriterBase
    {
        private const int DefaultAllowedFailureCount = 5;
        private static readonly TimeSpan DefaultWaitTime = TimeSpan.FromHours(8);
        private IANTelemetryClient _telemetryClient;
        private Guid _piSystemID;
        private string _virtualTenant;
        private IANTelemetrySettingProvider _telemetrySettingProvider;

        public ANTauServicesWriter(
            Guid piSystemID,
            IANTelemetrySettingProvider telemetrySettingProvider)
            : this(new ANTelemetryClient(ANTelemetryClientConfigurator.GetConfiguration()), telemetrySettingProvider)
        {
            _piSystemID = piSystemID;
            _virtualTenant = ANTelemetryClientConfigurator.GetVirtualTenant(_piSystemID);
        }

        internal ANTauServicesWriter(
            IANTelemetryClient telemetryClient,
            IANTelemetrySettingProvider telemetrySettingProvider)
            : this(
                DefaultAllowedFailureCount, 
                DefaultWaitTime, 
                telemetryClient, 
                telemetrySettingProvider)
        {
        }

        internal ANTauServicesWriter(
            int allowedFailureCount,
            TimeSpan waitTime,
            IANTelemetryClient telemetryClient,
            IANTelemetrySettingProvider telemetrySettingProvider)
            : base(allowedFailureCount, waitTime)
        {
            // A null client is rejected here because SetClient subscribes to its failure event.
            if (telemetryClient == null)
            {
                throw new ArgumentNullException("telemetryClient");
            }

            // Subscribing to WriteDataFailed lets failures reported asynchronously by the client
            // count toward disabling this writer.
            SetClient(telemetryClient);

            _telemetrySettingProvider = telemetrySettingProvider;
        }

        /// <summary>
        /// Gets the telemetry client.
        /// </summary>
        /// <value>The telemetry client.</value>
        internal IANTelemetryClient TelemetryClient 
        { 
            get { return _telemetryClient; } 
        }

        /// <summary>
        /// Gets a value indicating whether telemetry is allowed.
        /// </summary>
        /// <value>
        /// True if telemetry is allowed; otherwise, false.
        /// </value>
        internal bool IsTelemetryAllowed
        {
            get
            {
                var settingProvider = _telemetrySettingProvider;
                // A missing setting provider means telemetry is not allowed.
                return !ReferenceEquals(settingProvider, null) && settingProvider.IsTelemetryAllowed;
            }
        }

        /// <summary>
        /// Updates the configuration. If the PI SystemID has changed
        /// or the setting provider has changed, update the client.
        /// </summary>
        /// <param name="newId">The new id.</param>
        /// <param name="telemetrySettingProvider">The telemetry setting priver.</param>
        public void UpdateConfiguration(Guid newId, IANTelemetrySettingProvider telemetrySettingProvider)
        {
            // The client is also rebuilt when the new provider forbids telemetry, even if the
            // system ID is unchanged.
            bool shouldUpdateClient = _piSystemID != newId
                || (telemetrySettingProvider != null && !telemetrySettingProvider.IsTelemetryAllowed);

            if (shouldUpdateClient)
            {
                if (_telemetryClient != null)
                {
                    // Unsubscribe before disposing so the old client can no longer count failures
                    // against this writer.
                    _telemetryClient.WriteDataFailed -= TelemetryServiceClient_WriteDataFailed;
                    ((IDisposable)_telemetryClient).Dispose();
                }

                SetClient(new ANTelemetryClient(ANTelemetryClientConfigurator.GetConfiguration()));
                _piSystemID = newId;
                _virtualTenant = ANTelemetryClientConfigurator.GetVirtualTenant(_piSystemID);
            }

            // The provider is always replaced, including with null, which turns telemetry off.
            _telemetrySettingProvider = telemetrySettingProvider;
        }

        /// <summary>
        /// Handles the trace data.
        /// </summary>
        /// <param name="traceData">The trace data.</param>
        protected override void OnTraceData(ANTelemetryData traceData)
        {
            if (IsTelemetryAllowed)
            {
                // The virtual tenant is written onto the caller's data object before sending.
                traceData.VirtualTenant = _virtualTenant;
                _telemetryClient.WriteData(traceData);
            }
        }

        private void SetClient(IANTelemetryClient client)
        {
            _telemetryClient = client;
            _telemetryClient.WriteDataFailed += TelemetryServiceClient_WriteDataFailed;

        }

        /// <summary>
        /// Called when telemetry service client write data fails.
        /// </summary>
        private void TelemetryServiceClient_WriteDataFailed(object sender, ANWriteDataFailedEventArgs e)
        {
            // The as-cast also rejects a null event argument.
            var arg = e as ANWriteDataFailedEventArgs;
            if (arg != null)
            {
                OnWriterActionFailed(arg.Error);
            }
        }
    }
}
