using System;
using System.Runtime.CompilerServices;
using NLog;

namespace OSIsoft.PINotifications.Legacy.Common
{
    /// <summary>
    /// Method entry/exit tracing and exception logging with the calling method's name, used by the
    /// contacts plug-in's forms and controls.
    /// </summary>
    internal static class LoggerExtensions
    {
        /// <summary>Traces entering <paramref name="method"/> (the caller when not given).</summary>
        public static void TraceEnter(this Logger logger, [CallerMemberName] string method = "")
        {
            logger.Trace("Enter {0}", method);
        }

        /// <summary>Traces leaving <paramref name="method"/> (the caller when not given).</summary>
        public static void TraceExit(this Logger logger, [CallerMemberName] string method = "")
        {
            logger.Trace("Exit {0}", method);
        }

        /// <summary>Logs <paramref name="ex"/> at <paramref name="level"/>, naming the method it was caught in.</summary>
        public static void ExceptionWithMethod(this Logger logger, LogLevel level, Exception ex, [CallerMemberName] string method = "")
        {
            logger.Log(level, ex, "Exception in {0}", method);
        }
    }
}
