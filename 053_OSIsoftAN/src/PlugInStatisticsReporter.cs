using System;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// What a plug-in hands the analysis service as its telemetry aggregator (GetTelemetryAggregator):
    /// it passes the configurations the service runs to the plug-in's observer and collects its
    /// report. An observer that fails is traced and does not stop the service.
    /// </summary>
    internal sealed class PlugInStatisticsReporter
    {
        private readonly IANPlugInStatisticsObserver _observer;

        public PlugInStatisticsReporter(IANPlugInStatisticsObserver observer)
        {
            _observer = observer ?? throw new ArgumentNullException(nameof(observer));
        }

        public void ObserveConfiguration(AFAnalysisRuleConfiguration analysisRuleConfiguration, bool isRemoval, string path = null)
        {
            try
            {
                _observer.ObserveConfiguration(analysisRuleConfiguration, isRemoval, path);
            }
            catch (Exception ex)
            {
                ANTrace.TraceError(ex);
            }
        }

        public void ObserveConfiguration(AFTimeRule timeRule, bool isRemoval)
        {
            try
            {
                _observer.ObserveConfiguration(timeRule, isRemoval);
            }
            catch (Exception ex)
            {
                ANTrace.TraceError(ex);
            }
        }

        public ANReportData GetReportData()
        {
            try
            {
                return _observer.GetReportData();
            }
            catch (Exception ex)
            {
                ANTrace.TraceError(ex);
                return null;
            }
        }
    }
}
