using System.Security.Principal;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AN.PerformanceEquation;
using OSIsoft.AN.Telemetry;
using OSIsoft.AN.WCF;


namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// Analysis service statistics
    /// </summary>
    internal interface IANPlugInStatisticsObserver
    {
        /// <summary>
        /// Observes a change in an analysis rule configuration.
        /// </summary>
        /// <param name="analysisRuleConfiguration">The analysisRuleConfiguration</param>
        /// <param name="isRemoval">The isRemoval</param>
        /// <param name="path">The full path to the Analysis Rule</param>
        void ObserveConfiguration(AFAnalysisRuleConfiguration analysisRuleConfiguration, bool isRemoval, string path = null);

        /// <summary>
        /// Observes a change in a time rule configuration.
        /// </summary>
        /// <param name="timeRule">The timerule</param>
        /// <param name="isRemoval">The isRemoval</param>
        void ObserveConfiguration(AFTimeRule timeRule, bool isRemoval);

        /// <summary>
        /// Gets report data for UI packager
        /// </summary>
        /// <returns>Report data</returns>
        ANReportData GetReportData();
    }
}
