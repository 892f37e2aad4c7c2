namespace OSIsoft.AN.Library
{
    /// <summary>
    /// Provides utilization information for the computer by process or computer system.
    /// </summary>
    internal interface IANComputerInfo
    {
        /// <summary>
        /// Gets the percent CPU usage.
        /// </summary>
        /// <returns>CPU usage.</returns>
        double GetCurrentCPUUsage();

        /// <summary>
        /// Gets the percent memory usage.
        /// </summary>
        /// <returns>Memory usage.</returns>
        double GetCurrentMemoryUsage();
    }
}
