using System;
using System.Diagnostics;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AN
{
    /// <summary>
    /// Use for throttling method to prevent from flooding trace output.
    /// </summary>
    internal enum TraceCode
    {
        /// <summary>
        /// Initialize
        /// </summary>
        Initialize = 1,
        /// <summary>
        /// Evaluate
        /// </summary>
        Evaluate = 2,
        /// <summary>
        /// Update
        /// </summary>
        Update = 3,
        /// <summary>
        /// Shutdown
        /// </summary>
        Shutdown = 4,
    }

    /// <summary>
    /// Interface for trace writers.  The element trace writers in AF and Extensions for .Net provide trace writing for the AF SDK.  There is a raw trace writers for
    /// other tracing not tied to AF.
    /// </summary>
    internal interface IANTraceWriter
    {
        /// <summary>
        /// Writes a trace log entry with the specified values.
        /// </summary>
        /// <param name="traceLevel">Indicates the switch level.</param>
        /// <param name="ex">The exception to trace.</param>
        /// <param name="format">A composite format string of the message.</param>
        /// <param name="args">An array of objects to write using format.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// Thrown if the value of format is null.
        /// </exception>
        void Trace(AFTraceSwitchLevel traceLevel, Exception ex, string format, params object[] args);

        /// <summary>
        /// Writes a trace log entry at most once per second for a given subsystem.
        /// </summary>
        /// <param name="traceLevel">Indicates the switch level.</param>
        /// <param name="code">Indicates the throttling subsystem.</param>
        /// <param name="context">Indicates the throttling context.</param>
        /// <param name="ex">The exception to trace.</param>
        /// <param name="format">A composite format string of the message.</param>
        /// <param name="args">An array of objects to write using format.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// Thrown if the value of format is null.
        /// </exception>
        void TraceThrottled(AFTraceSwitchLevel traceLevel, TraceCode code, object context, Exception ex, string format, params object[] args);
    }
}
