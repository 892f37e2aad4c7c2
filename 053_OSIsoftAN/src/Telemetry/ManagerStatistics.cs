namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// Telemetry statistics of the manager.
    /// </summary>
    internal enum ManagerStatistics
    {
        /// <summary>
        /// Values are explicit so each statistic keeps a fixed index; renumbering would shift
        /// existing telemetry data.
        /// </summary>
        AnalysisProcessorCount = 0,
        FractionCPU = 1,
        PrivateBytes = 2,
        VirtualBytes = 3,
        AvailablePhysicalMemory = 4,
        TotalPhysicalMemory = 5,
    }
}
