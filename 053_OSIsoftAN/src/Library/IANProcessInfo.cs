namespace OSIsoft.AN.Library
{
    /// <summary>
    /// Provides methods to access process utilization information.
    /// </summary>
    internal interface IANProcessInfo
    {
        /// <summary>
        /// Values are those read at the last Refresh call. Memory values are in megabytes.
        /// </summary>
        double PercentCPU { get; }
        double PrivateMemoryMB { get; }
        double VirtualMemoryMB { get; }

        void Refresh();
    }
}
