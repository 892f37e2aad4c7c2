namespace OSIsoft.AN
{
    /// <summary>
    /// Actions to take on an change event from the PI System.
    /// </summary>
    internal enum ANChangeHandlingAction
    {
        /// <summary>
        /// Refresh the analysis.
        /// </summary>
        Refresh,

        /// <summary>
        /// Ignore the change.
        /// </summary>
        Ignore
    }
}
