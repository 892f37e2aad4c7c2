namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// ETW Tracing - definition of trace verbosity  levels to use with tracing macros
    /// </summary>
    internal enum ETWTraceLevel : byte
    {
        /// <summary>
        /// Critical error(s) that force AF Client to terminate unexpectedly.
        /// Security attack detected (e.g. repeated attempts to connect as sysadmin, 
        /// attempts to compromise Access Control Lists (ACLs)). Critical errors should always be reported.
        /// </summary>
        Critical = 1,

        /// <summary>
        /// Recoverable error condition(s).
        /// </summary>
        Error = 2,

        /// <summary>
        /// Significant conditions that could have an impact on performance of an AF Client.
        /// When emitted, one can expect to be able to locate relevant details and 
        /// information in other more verbose tracing levels to diagnose the issue.
        /// </summary>
        Warning = 3,

        /// <summary>
        /// Primary information, event(s) or condition(s) meaningful for AF Client operators. 
        /// </summary>
        Informational = 4,

        /// <summary>
        /// Verbose information, event(s) or condition(s) from a single (major) operation (e.g. FindElement()). 
        /// </summary>
        Verbose = 5,

        /// <summary>
        /// Fine granularity information, event(s) or condition(s) from a component within a major operation. 
        /// </summary>
        Detail = 16
    }
}
