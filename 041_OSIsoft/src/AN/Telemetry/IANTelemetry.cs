/*
 * Declares telemetry interfaces: a WCF contract and a local writer that both take ANTelemetryData,
 * and an observer that is told when configurations are added or removed and returns ANReportData.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using OSIsoft.AN.WCF;
using System;
using System.ServiceModel;

namespace OSIsoft.AN.Telemetry
{
    [ServiceContract]
    internal interface IANTelemetryWCFContract
    {
        /// <summary>
        /// One-way means the caller gets no reply or service fault back.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void TraceData(ANTelemetryData data);
    }

    internal interface IANTelemetryTraceWriter
    {
        void TraceData(ANTelemetryData traceData);
    }

    internal interface IANPlugInStatisticsObserver
    {
        void ObserveConfiguration(AFAnalysisRuleConfiguration analysisRuleConfiguration, bool isRemoval, String path = null);
        void ObserveConfiguration(AFTimeRule timeRule, bool isRemoval);

        ANReportData GetReportData();
    }
}
