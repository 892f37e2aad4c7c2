namespace OSIsoft.AN
{
    /// <summary>
    /// Defines a trace code that can be used to minimizes trace spam.
    /// </summary>
    internal enum TraceCode
    {
        /// <summary>
        /// Analysis initialization.
        /// </summary>
        Initialize = 1,

        /// <summary>
        /// Analysis evaluation.
        /// </summary>
        Evaluate,

        /// <summary>
        /// Analysis update.
        /// </summary>
        Update,

        /// <summary>
        /// Analysis shutdown.
        /// </summary>
        Shutdown
    }
}
