namespace OSIsoft.AN
{
    /// <summary>
    /// Defines the possible in-service statuses for an analysis.
    /// </summary>
    /// <remarks>
    /// Example - server has 3 analyses running; 2 analyses encounter an error and now are in an ERROR state; but those analyses still execute when curves are updated;
    /// So ideally filter should catch them and switch status back to running. So user will see 1 analysis so far in error and 2 running correctly
    /// </remarks>
    internal enum AnalysisStatusInService
    {
        /// <summary>
        /// none
        /// </summary>
        None,

        /// <summary>
        /// Analyses are running
        /// </summary>
        Running,

        /// <summary>
        /// Analyses stopped by the Analysis service
        /// </summary>
        Stopped,

        /// <summary>
        /// Analyses are starting. This is set up when recalculation is triggered.
        /// </summary>
        Starting,

        /// <summary>
        /// Analyses are being stopped
        /// </summary>
        Stopping,

        /// <summary>
        /// Analyses failed while running and marked erroneous. Status is thrown when there is a problem with inputs, outputs, or eval rule execution.
        /// </summary>
        Error,

        /// <summary>
        /// Analyses failed while running and marked with warnings. Status is marked when it fails to get a custom data reference ojb or fails to create an analysis
        /// </summary>
        Warning,

        /// <summary>
        /// Analyses have been suspended and will resume when event becomes available.
        /// </summary>
        Suspended
    }
}
