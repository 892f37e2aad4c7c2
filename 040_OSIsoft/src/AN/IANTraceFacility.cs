using OSIsoft.AF.Diagnostics;
using System;
using System.Diagnostics;
using System.Linq;

namespace OSIsoft.AN
{
    /// <summary>
    /// Trace code enum
    /// </summary>
    internal enum TraceCode
    {
        /// <summary>
        /// Values start at 1, so a default of zero is not a valid trace code.
        /// </summary>
        Initialize = 1,
        Evaluate = 2,
        Update = 3,
        Shutdown = 4,
    };


    /// <summary>
    /// This interface tells anyone who tries to trace that they need to pass in 
    /// AFTraceSwitchLevel as the first argument.
    /// </summary>
    internal interface IANTraceWriter
    {
        /// <summary>
        /// Trace the specified exception at the specified trace level.
        /// </summary>
        /// <param name="traceLevel">Trace level.</param>
        /// <param name="ex">Exception to trace</param>
        /// <param name="format">Format description</param>
        /// <param name="args">Format arguments (scalars only). This array of objects is stringized with the format.</param>
        void Trace(AFTraceSwitchLevel traceLevel, Exception ex, string format, params object[] args);


        /// <summary>
        /// Trace the specified parameters at the specified trace level but throttle them
        /// frequently in order to avoid seeing too much of the same message.
        /// </summary>
        /// <param name="traceLevel">The trace level</param>
        /// <param name="code">A trace code denoting what kind of condition is being traced</param>
        /// <param name="context">An object providing context for where this trace is coming from. Typically an AF object like an AnalysisRule, Analysis, etc</param>
        /// <param name="ex">An exception being logged, or null</param>
        /// <param name="format">A format string for logging</param>
        /// <param name="args">Format arguments</param>
        void TraceThrottled(AFTraceSwitchLevel traceLevel, TraceCode code, Object context, Exception ex, string format, params object[] args);
    }

}
