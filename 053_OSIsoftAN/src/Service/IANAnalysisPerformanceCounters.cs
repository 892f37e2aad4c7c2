namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Interface for analysis performance counters
    /// </summary>
    internal interface IANAnalysisPerformanceCounters
    {
        /// <summary>
        /// Set the raw value for the counter.
        /// </summary>
        void SetRawValue(ANAnalysisPerformanceCounterName counterName, long value);
    }
}
