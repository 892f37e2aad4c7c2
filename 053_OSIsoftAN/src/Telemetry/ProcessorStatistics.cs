/*
 * Numbers the telemetry statistics kept for an analysis processor, giving each member an explicit
 * integer from 0 to 67 with no gaps. The members fall into runs: analysis kinds, time rules,
 * statuses, rank, resource use, evaluation counts, latency, execution-queue size and output
 * history. Since every value is written out, a new member should take the next free number;
 * putting it in the middle would make existing integers name a different statistic.
 */
namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// Telemetry statistics of an analysis processor.
    /// </summary>
    internal enum ProcessorStatistics
    {
        FromTemplate = 0,
        WithNoTemplate = 1,
        WithOverriddenTimeRule = 2,
        PerformanceEquation = 3,
        EventFrame = 4,
        Rollup = 5,
        OtherAnalysisRule = 6,
        Periodic = 7,
        Natural = 8,
        OtherTimeRule = 9,
        RunningStatus = 10,
        ErrorStatus = 11,
        OtherStatus = 12,
        /// <summary>
        /// In the Rank, Latency and NumAnalysesInExeQueue runs, the numeric suffixes rise down each
        /// run, and each run ends with a _Max member.
        /// </summary>
        Rank_0 = 13,
        Rank_1 = 14,
        Rank_2 = 15,
        Rank_3 = 16,
        Rank_4 = 17,
        Rank_8 = 18,
        Rank_Max = 19,
        /// <summary>
        /// These three hold 20 to 22 here but 1 to 3 in ManagerStatistics and 0 to 2 for the
        /// recalculation processor, so an integer from one enum cannot be cast to another.
        /// </summary>
        FractionCPU = 20,
        PrivateBytes = 21,
        VirtualBytes = 22,
        EvaluationThreads = 23,
        EvaluationQueueCount = 24,
        InputsCached = 25,
        OutputsCached = 26,
        EventsProcessed = 27,
        EventsCached = 28,
        CacheHitCount = 29,
        CacheMissCount = 30,
        EvaluationCount = 31,
        SkippedCount = 32,
        DuplicateIgnoredCount = 33,
        OutOfOrderIgnoredCount = 34,
        EvaluationErrorCount = 35,
        TotalEvaluationCount = 36,
        AFValuesWritten = 37,
        EventFramesCheckedIn = 38,
        Latency_0 = 39,
        Latency_5 = 40,
        Latency_10 = 41,
        Latency_20 = 42,
        Latency_40 = 43,
        Latency_80 = 44,
        Latency_Max = 45,
        NumAnalysesInExeQueue_0 = 46,
        NumAnalysesInExeQueue_10 = 47,
        NumAnalysesInExeQueue_50 = 48,
        NumAnalysesInExeQueue_100 = 49,
        NumAnalysesInExeQueue_500 = 50,
        NumAnalysesInExeQueue_1000 = 51,
        NumAnalysesInExeQueue_5000 = 52,
        NumAnalysesInExeQueue_Max = 53,
        TotalNumOfOutputsNotSavingHistory = 54,
        TotalNumOfOutputsSavingHistory = 55,
        TotalNumOfOutputsNotSavingHistoryUsedAsInputs = 56,
        NumOfAnalysesWithOnlyOutputsNotSavingHistory = 57,
        NumOfAnalysesWithOutputsSavingHistory = 58,
        NumOfAnalysesWithOnlyOutputsNotSavingHistoryUsedAsInputs = 59,
        NumOfAnalysesWithOutputsSavingHistoryUsedAsInputs = 60,
        NumAnalysesWithTriggerTimeOutput = 61,
        NumAnalysesWithExecutionTimeOutput = 62,
        NumAnalysesWithFixedPositiveOffsetOutput = 63,
        NumAnalysesWithFixedNegativeOffsetOutput = 64,
        NumAnalysesWithVariablePastOffsetOutput = 65,
        NumAnalysesWithValidOtherTimeOutput = 66,
        AnalysisSQC = 67,
    }
}
