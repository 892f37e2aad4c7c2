using System.ServiceModel;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// Writer side of telemetry: each call hands over one data record to be traced.
    /// </summary>
    interface IANTelemetryTraceWriter
    {
        /// <summary>
        /// The data is passed on as given; this contract returns nothing, so a caller cannot learn
        /// whether the record arrived.
        /// </summary>
        void TraceData(ANTelemetryData traceData);
    }    
	
    /// <summary>
    /// This class is the interface to the ANTelemetry_svr WCF service pipeline that the telemetry server implements.
    /// </summary>
    [ServiceContract]
    internal interface IANTelemetryWCFContract
    {
        /// <summary>
        /// Insert one event whose does not follow a specific data type or has another usage.
        /// </summary>
        /// <param name="data">The records you pass to this method must not follow a specific data type
        /// and this method is one way.</param>
        [OperationContract(IsOneWay = true)]
        void TraceData(ANTelemetryData data);
    }
    //OperationContract must always be within an interface or a class marked as ServiceContract

}
