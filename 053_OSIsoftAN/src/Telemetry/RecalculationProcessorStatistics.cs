/*
 * Numbers the telemetry statistics kept for a recalculation processor, each value explicit and
 * running from 0 to 13. The same integer names different statistics in each enum: 0 is FractionCPU
 * here but FromTemplate for an analysis processor.
 */
namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// Telemetry statistics of a recalculation processor.
    /// </summary>
    internal enum RecalculationProcessorStatistics
    {
        FractionCPU = 0,
        PrivateBytes = 1,
        VirtualBytes = 2,
        NumAutoBackfill = 3,
        NumManualBackfill = 4,
        NumManualRecalculate = 5,
        NumAutoRecalculate = 6,
        MaxTimeRangeSeconds = 7,
        QueueSize = 8,
        PerformanceEquation = 9,
        EventFrame = 10,
        Rollup = 11,
        OtherAnalysisRule = 12,
        AnalysisSQC = 13,
    }
}
