namespace OSIsoft.AN.Telemetry
{
    using OSIsoft.AN.WCF;
    using System.ServiceModel;

    /// <summary>
    /// Service interface to send telemetry data.
    /// </summary>
    [ServiceContract]
    internal interface IANTelemetryWCFContract
    {
        /// <summary>
        /// Traces the telemetry data.
        /// </summary>
        /// <param name="data">The data.</param>
        [OperationContract(IsOneWay = true)]
        void TraceData(ANTelemetryData data);
    }
}
