/*
 * Sends trace messages either to an event tracing provider, created once when the class is first
 * used, or, when that provider cannot be made, to a diagnostics trace source. Every check and
 * every write chooses its path by testing the shared static provider field for null. On the
 * fallback path the level is mapped to a TraceEventType, and the source's switch alone decides
 * what is traced. The related-message writers put the call id in brackets at the front of each
 * message and always write at the informational level, so a region's start, inner and stop lines
 * share one prefix.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Eventing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// The event tracing provider behind <see cref="AFETWTrace"/>: tells whether a trace session
    /// listens at a level and keyword, and writes the messages.
    /// </summary>
    /// <remarks>
    /// The provider is held as <see cref="object"/> and touched only in methods that are not
    /// inlined, so this class loads where <see cref="EventProvider"/> does not exist (Mono): the
    /// provider is then never created, and the messages go to the trace source "AFETW" instead,
    /// which is off unless the application's configuration sets its switch.
    /// </remarks>
    internal static class AFETWTraceProvider
    {
        private static readonly Guid ProviderId = new Guid("92c506fc-aef6-4e40-97da-84a1dac550c6");

        /// <summary>
        /// Static field initializers run in textual order, so this field must stay above
        /// m_fallback, which reads it.
        /// </summary>
        private static readonly object m_provider = CreateProvider();

        /// <summary>
        /// Null whenever a provider exists, so each use of this field sits behind a test that
        /// m_provider is null.
        /// </summary>
        private static readonly TraceSource m_fallback = m_provider == null ? new TraceSource("AFETW", SourceLevels.Off) : null;

        /// <summary>
        /// Verbose, Detail and any byte that is not a named level all map to Verbose; for example,
        /// a Detail message is traced only when the switch lets Verbose through.
        /// </summary>
        private static TraceEventType FallbackType(byte level)
        {
            switch ((AFETWTraceLevel)level)
            {
                case AFETWTraceLevel.Critical: return TraceEventType.Critical;
                case AFETWTraceLevel.Error: return TraceEventType.Error;
                case AFETWTraceLevel.Warning: return TraceEventType.Warning;
                case AFETWTraceLevel.Informational: return TraceEventType.Information;
                default: return TraceEventType.Verbose;
            }
        }

        private static object CreateProvider()
        {
            // Only failures to load or run the provider type give null. Any other exception
            // escapes the type initializer, and every later use of this class then throws
            // TypeInitializationException.
            try
            {
                return NewProvider();
            }
            catch (Exception ex) when (ex is TypeLoadException || ex is FileNotFoundException || ex is MissingMethodException || ex is PlatformNotSupportedException)
            {
                return null;
            }
        }

        /// <summary>
        /// Keeping this method apart means a failure to load the type is raised at this call,
        /// inside CreateProvider's try block, and is caught there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object NewProvider()
        {
            return new EventProviderVersionTwo(ProviderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ProviderIsEnabled(object provider, byte level, long keywords)
        {
            return ((EventProviderVersionTwo)provider).IsEnabled(level, keywords);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ProviderWrite(object provider, string message, byte level, long keywords)
        {
            ((EventProviderVersionTwo)provider).WriteMessageEvent(message, level, keywords);
        }

        /// <summary>
        /// Whether a session listens at <paramref name="level"/> for any of
        /// <paramref name="keywords"/> (0 for any keyword).
        /// </summary>
        internal static bool IsEnabled(AFETWTraceLevel level, AFETWTraceKeywords keywords)
        {
            // Without a provider, keywords are ignored and only the level counts, so
            // IsServerEnabled then gives the same answer as IsInformationalEnabled.
            if (m_provider == null)
                return m_fallback.Switch.ShouldTrace(FallbackType((byte)level));
            return ProviderIsEnabled(m_provider, (byte)level, (long)keywords);
        }

        /// <summary>
        /// These ask about a level alone; the properties below also name a keyword, at
        /// Informational, Verbose or, for the cache only, Detail.
        /// </summary>
        internal static bool IsCriticalEnabled => IsEnabled(AFETWTraceLevel.Critical, 0);
        internal static bool IsErrorEnabled => IsEnabled(AFETWTraceLevel.Error, 0);
        internal static bool IsWarningEnabled => IsEnabled(AFETWTraceLevel.Warning, 0);
        internal static bool IsInformationalEnabled => IsEnabled(AFETWTraceLevel.Informational, 0);
        internal static bool IsVerboseEnabled => IsEnabled(AFETWTraceLevel.Verbose, 0);
        internal static bool IsDetailEnabled => IsEnabled(AFETWTraceLevel.Detail, 0);

        internal static bool IsServerEnabled => IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Server);
        internal static bool IsServerVerboseEnabled => IsEnabled(AFETWTraceLevel.Verbose, AFETWTraceKeywords.Server);
        internal static bool IsConnectionEnabled => IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Connection);
        internal static bool IsConnectionVerboseEnabled => IsEnabled(AFETWTraceLevel.Verbose, AFETWTraceKeywords.Connection);
        internal static bool IsCacheEnabled => IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Cache);
        internal static bool IsCacheVerboseEnabled => IsEnabled(AFETWTraceLevel.Verbose, AFETWTraceKeywords.Cache);
        internal static bool IsCacheDetailEnabled => IsEnabled(AFETWTraceLevel.Detail, AFETWTraceKeywords.Cache);
        internal static bool IsDataEnabled => IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data);
        internal static bool IsDataVerboseEnabled => IsEnabled(AFETWTraceLevel.Verbose, AFETWTraceKeywords.Data);
        internal static bool IsEventsEnabled => IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Events);
        internal static bool IsEventsVerboseEnabled => IsEnabled(AFETWTraceLevel.Verbose, AFETWTraceKeywords.Events);
        internal static bool IsTraceEnabled => IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Trace);
        internal static bool IsTraceVerboseEnabled => IsEnabled(AFETWTraceLevel.Verbose, AFETWTraceKeywords.Trace);

        private static void Write(AFETWTraceLevel level, string message)
        {
            // A null message is dropped on both paths. The provider path passes keyword 0 and does
            // not ask IsEnabled first, while the fallback path tests the switch before it writes.
            if (m_provider != null && message != null)
            {
                ProviderWrite(m_provider, message, (byte)level, 0);
            }
            else if (m_provider == null && message != null && m_fallback.Switch.ShouldTrace(FallbackType((byte)level)))
            {
                m_fallback.TraceEvent(FallbackType((byte)level), 0, message);
            }
        }

        internal static void EventWriteInformational(string message) => Write(AFETWTraceLevel.Informational, message);

        internal static void EventWriteWarning(string message) => Write(AFETWTraceLevel.Warning, message);

        internal static void EventWriteError(string message) => Write(AFETWTraceLevel.Error, message);

        /// <summary>
        /// Opens the traced region <paramref name="callId"/>.
        /// </summary>
        internal static void EventWriteRelatedMessageStart(long callId, string message)
        {
            // For example, callId 42 and message "Read" give "[42] START Read".
            Write(AFETWTraceLevel.Informational, string.Format(CultureInfo.InvariantCulture, "[{0}] START {1}", callId, message));
        }

        /// <summary>
        /// Writes a message inside the traced region <paramref name="callId"/>.
        /// </summary>
        internal static void EventWriteRelatedMessage(long callId, string message)
        {
            // The same call id as the matching start and stop lines lets a reader group the lines
            // of one region.
            Write(AFETWTraceLevel.Informational, string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", callId, message));
        }

        /// <summary>
        /// Closes the traced region <paramref name="callId"/>, which lasted
        /// <paramref name="durationMilliseconds"/> (-1 when not measured).
        /// </summary>
        internal static void EventWriteRelatedMessageStop(long callId, string message, int durationMilliseconds)
        {
            // For example, callId 42, message "Read" and a duration of 15 give "[42] STOP Read (15
            // ms)"; a duration that was not measured appears as "(-1 ms)".
            Write(AFETWTraceLevel.Informational, string.Format(CultureInfo.InvariantCulture, "[{0}] STOP {1} ({2} ms)", callId, message, durationMilliseconds));
        }
    }
}
