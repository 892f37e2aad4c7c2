namespace OSIsoft.AN.Service
{
    /// <summary>
    /// This class defines counter names used within Analysis Rules performance counters
    /// </summary>
    internal enum ANAnalysisPerformanceCounterName
    {
        /// <summary>
        /// The number of attribute/point values written by the analysis service.
        /// </summary>
        AFValuesWritten,

        /// <summary>
        /// The number of analyses running.
        /// </summary>
        AnalysesRunning,

        /// <summary>
        /// The number of cache hits.
        /// </summary>
        CacheHitCount,

        /// <summary>
        /// The number of cache misses.
        /// </summary>
        CacheMissedCount,

        /// <summary>
        /// The number of evaluation(executions) performed.
        /// </summary>
        EvaluationCount,

        /// <summary>
        /// The number of evaluatons that completed in an error state.
        /// </summary>
        EvaluationErrorCount,

        /// <summary>
        /// The number of evaluations skipped.
        /// </summary>
        EvaluationSkipCount,

        /// <summary>
        /// The number of evaluations skipped because they were triggered out-of-order. 
        /// </summary>
        EvaluationOutOfOrderIgnoredCount,

        /// <summary>
        /// The number of event frames written.
        /// </summary>
        EventFramesWritten,

        /// <summary>
        /// The number of events cached.
        /// </summary>
        EventsCached,

        /// <summary>
        /// The number of events processed.
        /// </summary>
        EventsProcessed,

        /// <summary>
        /// Maximum latency of all async inbound events.
        /// </summary>
        MaximumLatency,

        /// <summary>
        /// The number of recalculation request processed by. analysis service.
        /// </summary>
        RecalculationRequestsCompleted,

        /// <summary>
        /// The number of recalculation request in the recalculation request queue.
        /// </summary>
        RecalculationRequestsQueued,

        /// <summary>
        /// The number of analyses in error.
        /// </summary>
        AnalysesInError,

        /// <summary>
        /// The number of analyses suspended.
        /// </summary>
        AnalysesSuspended
    }
}
