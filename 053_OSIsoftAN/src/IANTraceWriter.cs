using System;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AN
{
    /// <summary>
    /// Defines the loging trace writer.
    /// </summary>
    internal interface IANTraceWriter
    {
        /// <summary>
        /// Write the specified message to trace log
        /// </summary>
        /// <param name="traceLevel">The trace level.</param>
        /// <param name="ex">The ex.</param>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        void Trace(AFTraceSwitchLevel traceLevel, Exception ex, string format, object[] args);

        /// <summary>
        /// Write the specified message to trace log but throttle it to 1/sec/thread though a 1 second timer
        /// </summary>
        /// <param name="traceLevel">The trace level.</param>
        /// <param name="code">The traco code.</param>
        /// <param name="context">The context.</param>
        /// <param name="ex">The exception.</param>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        void TraceThrottled(AFTraceSwitchLevel traceLevel, TraceCode code, object context, Exception ex, string format, object[] args);
    }
}
