/*
 * Trace codes and a tracing contract taking level, optional exception and format arguments; the
 * throttled form adds code and context.
 */
using System;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AN
{
    internal enum TraceCode
    {

        Initialize = 1,
        Evaluate = 2,
        Update = 3,
        Shutdown = 4,
    }

    internal interface IANTraceWriter
    {
        void Trace(AFTraceSwitchLevel traceLevel, Exception ex, string format, object[] args);
        void TraceThrottled(AFTraceSwitchLevel traceLevel, TraceCode code, object context, Exception ex, string format, object[] args);
    }
}
