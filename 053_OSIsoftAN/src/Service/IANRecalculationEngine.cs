namespace OSIsoft.AN.Service
{
    using OSIsoft.AN.WCF;

    /// <summary>
    /// A recalculation engine.
    /// </summary>
    internal interface IANRecalculationEngine : IANCalculationEngineCommon, IANRecalculationEngineBase
    {
        /// <summary>
        /// Gets or sets the proxy to the manager.
        /// </summary>
        IANRecalculatorToManagerWCFContract ManagerProxy { get; set; }

        /// <summary>
        /// Resets the performance counters.
        /// </summary>
        void ResetPerformanceCounters();
    }
}
