using System;
using System.Diagnostics;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AN
{
    /// <summary>
    /// Trace output of the analytics parts. Messages go to the core library's trace (AFTrace) at the
    /// level named by the method, and only when that level is switched on.
    /// </summary>
    public static class ANTrace
    {
        /// <summary>
        /// Whether messages of the given level are written.
        /// </summary>
        public static bool IsTraced(AFTraceSwitchLevel level)
        {
            return AFTrace.IsTraced(level);
        }

        public static void TraceError(Exception exception)
        {
            Write(AFTraceSwitchLevel.Error, exception, null);
        }

        public static void TraceError(string format, params object[] args)
        {
            Write(AFTraceSwitchLevel.Error, null, format, args);
        }

        public static void TraceError(Exception exception, string format, params object[] args)
        {
            Write(AFTraceSwitchLevel.Error, exception, format, args);
        }

        public static void TraceWarning(string format, params object[] args)
        {
            Write(AFTraceSwitchLevel.Warning, null, format, args);
        }

        public static void TraceWarning(Exception exception, string format, params object[] args)
        {
            Write(AFTraceSwitchLevel.Warning, exception, format, args);
        }

        public static void TraceDetail(Exception exception)
        {
            Write(AFTraceSwitchLevel.Detail, exception, null);
        }

        public static void TraceDetail(string format, params object[] args)
        {
            Write(AFTraceSwitchLevel.Detail, null, format, args);
        }

        public static void TraceDetail(Exception exception, string format, params object[] args)
        {
            Write(AFTraceSwitchLevel.Detail, exception, format, args);
        }

        /// <summary>
        /// Writes a detail message with the time an operation took.
        /// </summary>
        public static void TraceDetailWithDuration(string message, long durationInMilliseconds)
        {
            if (AFTrace.IsTraced(AFTraceSwitchLevel.Detail))
            {
                AFTrace.TraceEvent(AFTraceSwitchLevel.Detail, Caller() + message, (int)Math.Min(int.MaxValue, durationInMilliseconds));
            }
        }

        private static void Write(AFTraceSwitchLevel level, Exception exception, string format, params object[] args)
        {
            if (!AFTrace.IsTraced(level))
            {
                return;
            }

            string message = format == null ? null : (args == null || args.Length == 0 ? format : string.Format(format, args));
            if (exception != null)
            {
                message = message == null ? exception.ToString() : message + ": " + exception;
            }
            AFTrace.TraceEvent(level, Caller() + message);
        }

        /// <summary>
        /// "Type.Method: " of the code that called the ANTrace method.
        /// </summary>
        private static string Caller()
        {
            var frame = new StackTrace(3, false).GetFrame(0);
            var method = frame?.GetMethod();
            return method == null ? string.Empty : method.DeclaringType?.Name + "." + method.Name + ": ";
        }
    }
}
