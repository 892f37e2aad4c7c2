using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Fluent;
using NLog.Targets;
using NLog.Targets.Wrappers;
using OSIsoft.AN.Library;
using OSIsoft.AN.Service;
using OSIsoft.AN;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace OSIsoft.AN
{
    /// <summary>
    /// Class to allow extension of Nlog Logger
    /// </summary>
    internal static class ANLoggerExtensions
    {
        /// <summary>
        /// Each suffix is appended to the calling type's full name, such as
        /// "&lt;TypeName&gt;:Evaluation", so logging rules can route one category per type.
        /// </summary>
        private static readonly string CalculationEvaluation = ":Evaluation";
        private static readonly string CalculationExecution = ":Scheduling";
        private static readonly string Recalculation = ":Recalculation";
        private static readonly string CalculationDataRetrieval = ":DataRetrieval";
        private static readonly string CalculationEngineMetadata = ":Configuration";
        private static readonly string Performance = ":Performance";
        private static readonly string PerformanceCounter = ":PerformanceCounters";
        private static readonly string PerformanceEvaluation = ":PerformanceEvaluation";
        private static readonly string RecalculationAudit = ":RecalculationAudit";
        /// <summary>
        /// Throttling state is kept per level, logger name and context. An entry is removed only by
        /// its own timer callback.
        /// </summary>
        private static readonly ConcurrentDictionary<CacheKey, CacheCounter> _CachedLogItems = new ConcurrentDictionary<CacheKey, CacheCounter>();
        /// <summary>
        /// This object stands in for a null context so CacheKey can hash it. All null-context calls
        /// on one logger and level share one entry.
        /// </summary>
        private static readonly object NullContext = new object();

        /// <summary>
        /// The recalculation audit log target name.
        /// </summary>
        internal static string RecalculationAuditTargetName { get; } = "recalculationcsvlogfile";

        /// <summary>
        /// The performance counter log target name for the analysis processor.
        /// </summary>
        internal static string AnalysisProcessorPerformanceCounterTarget { get; } = "pianalysisprocessor-performancecounters";

        /// <summary>
        /// The performance counter log target name for the recalculation processor.
        /// </summary>
        internal static string RecalculationProcessorPerformanceCounterTarget { get; } = "pirecalculationprocessor-performancecounters";

        /// <summary>
        /// Get scheduling logger
        /// </summary>
        /// <returns>logger instance</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] // prevent inlining to ensure type name can be figured out accurately
        public static Logger GetSchedulingLogger()
        {
            // StackFrame(1) is the method that called this one. NoInlining keeps this method's own
            // frame, so index 1 stays the caller.
            return LogManager.GetLogger(new StackFrame(1).GetMethod().DeclaringType.FullName + CalculationExecution);
        }

        /// <summary>
        /// Get evaluation logger
        /// </summary>
        /// <returns>logger instance</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] // prevent inlining to ensure type name can be figured out accurately
        public static Logger GetEvaluationLogger()
        {
            return LogManager.GetLogger(new StackFrame(1).GetMethod().DeclaringType.FullName + CalculationEvaluation);
        }

        /// <summary>
        /// Get recalculation logger
        /// </summary>
        /// <returns>logger instance</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] // prevent inlining to ensure type name can be figured out accurately
        public static Logger GetRecalculationLogger()
        {
            return LogManager.GetLogger(new StackFrame(1).GetMethod().DeclaringType.FullName + Recalculation);
        }

        /// <summary>
        /// Get data retrieval logger
        /// </summary>
        /// <returns>logger instance</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] // prevent inlining to ensure type name can be figured out accurately
        public static Logger GetDataRetrievalLogger()
        {
            return LogManager.GetLogger(new StackFrame(1).GetMethod().DeclaringType.FullName + CalculationDataRetrieval);
        }

        /// <summary>
        /// Get metadata logger
        /// </summary>
        /// <returns>logger instance</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] // prevent inlining to ensure type name can be figured out accurately
        public static Logger GetConfigurationLogger()
        {
            return LogManager.GetLogger(new StackFrame(1).GetMethod().DeclaringType.FullName + CalculationEngineMetadata);
        }

        /// <summary>
        /// Get performance logger
        /// </summary>
        /// <returns>logger instance</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] // prevent inlining to ensure type name can be figured out accurately
        public static Logger GetPerformanceLogger()
        {
            return LogManager.GetLogger(new StackFrame(1).GetMethod().DeclaringType.FullName + Performance);
        }

        /// <summary>
        /// Get performance counter logger
        /// </summary>
        /// <returns>logger instance</returns>
        public static Logger GetPerformanceCounterLogger()
        {
            // This name is not per type. Every caller shares the one name that the rule added in
            // AddPerformanceCounterTarget matches.
            return LogManager.GetLogger(PerformanceCounter);
        }


        /// <summary>
        /// Get performance evaluation logger
        /// </summary>
        /// <returns>logger instance</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] // prevent inlining to ensure type name can be figured out accurately

        public static Logger GetPerformanceEvaluationLogger()
        {
            return LogManager.GetLogger(new StackFrame(1).GetMethod().DeclaringType.FullName + PerformanceEvaluation);
        }

        /// <summary>
        /// Get recalulation audit logger.
        /// </summary>
        /// <returns>logger instance</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] // prevent inlining to ensure type name can be figured out accurately
        public static Logger GetRecalculationAuditLogger()
        {
            return LogManager.GetLogger(new StackFrame(1).GetMethod().DeclaringType.FullName + RecalculationAudit);
        }

        /// <summary>
        /// Returns the recalculation log path component for the specified host and root path.
        /// </summary>
        public static string GetRecalculationAuditLogPath(string hostName, string rootPath)
        {
            if (string.IsNullOrEmpty(rootPath))
            {
                // Without a root path, the log goes under the common data folder and the host name
                // is ignored.
                return Path.Combine(ANDataIO.PianoCommonFolder, "Data", "Recalculation");
            }

            // A UNC root already names its host and is used as is. A relative root cannot form a
            // Uri and gives null.
            try
            {
                if (new Uri(rootPath).IsUnc)
                {
                    return Path.Combine(rootPath, "Data", "Recalculation");
                }
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is UriFormatException)
            {
                // The path may not be an absolute path.
                return null;
            }

            // An empty host name, "." or this machine's own name all mean local, so the root is
            // used directly.
            if (string.IsNullOrEmpty(hostName)
                || string.Compare(hostName, ".", StringComparison.CurrentCultureIgnoreCase) == 0
                || ANServiceHelper.AreHostNamesEqual(hostName, ANServiceHelper.GetFullMachineName(Environment.MachineName)))
            {
                return Path.Combine(rootPath, "Data", "Recalculation");
            }

            // For a remote host, the drive becomes its admin share. With host "srv" and root
            // "D:\PI", "D:\" turns into "D$\" and the result is \\srv\D$\PI\Data\Recalculation.
            var pathRoot = Path.GetPathRoot(new FileInfo(rootPath).FullName);
            var dollaredPathRoot = pathRoot.Replace(":", "$");
            return Path.Combine(@"\\", hostName, rootPath.Replace(pathRoot, dollaredPathRoot), "Data", "Recalculation");
        }

        /// <summary>
        /// Configures the recalculation audit log target location.
        /// </summary>
        public static void ConfigureRecalculationAuditLogTarget(string rootPath)
        {
            // Only a file target already declared in the configuration is retargeted; nothing is
            // created when it is missing. Any failure leaves the target as it was.
            try
            {
                var logTarget = LogManager.Configuration.FindTargetByName<FileTarget>(RecalculationAuditTargetName);
                if (logTarget != null)
                {
                    // A null root falls back to the common folder, with no host or UNC
                    // translation. An empty root is not null and gives the relative path
                    // Data\Recalculation.
                    var logDirectoryName = Path.Combine(rootPath ?? ANDataIO.PianoCommonFolder, "Data", "Recalculation");
                    logTarget.FileName = Path.Combine(logDirectoryName, @"recalculation-log.csv");
                    // {#} is NLog's archive number placeholder.
                    logTarget.ArchiveFileName = Path.Combine(logDirectoryName, "archives", @"recalculation-log-{#}.zip");
                }
            }
            catch
            {
                // ignore errors.
            }
        }

        /// <summary>
        /// Adds the NLog log target for Analytics Processor performance counter.
        /// </summary>
        /// <param name="rootPath">Optional log file root path.</param>
        public static void AddProcessorPerformanceCounterLogTarget(string rootPath)
        {
            // Each column name is also the event-property name the CSV layout reads. Writers must
            // set properties with exactly these names, or the cell is empty.
            var columns = new[]
                        {
                            "RunningAnalysesCount",
                            "ErrorAnalysesCount",
                            "SuspendedAnalysesCount",
                            "EvaluationCount",
                            "SkippedCount",
                            "OutOfOrderIgnoredCount",
                            "ErrorCount",
                            "AFValueWrites",
                            "EventFrameWrites",
                            "EventsProcessedCount",
                            "EventsCachedCount",
                            "CacheHitCount",
                            "CacheMissedCount",
                            "Lag",
                            "PercentCPU",
                            "PrivateMemoryMB",
                            "VirtualMemoryMB"
                        };

            AddPerformanceCounterTarget(AnalysisProcessorPerformanceCounterTarget, rootPath, columns);
        }

        /// <summary>
        /// Adds the NLog log target for PI Recalculation Processor performance counter.
        /// </summary>
        /// <param name="rootPath">Optional log file root path.</param>
        public static void AddRecalculationProcessorPerformanceCounterLogTarget(string rootPath)
        {
            var columns = new[]
                        {
                            "TotalRequestsProcessed",
                            "AutoBackfillRequestsProcessed",
                            "ManualBackfillRequestsProcessed",
                            "ManualRecalculationRequestsProcessed",
                            "AutoRecalculationRequestsProcessed",
                            "MaxTimeRangeInSeconds",
                            "PendingRequestsCount",
                            "PercentCPU",
                            "PrivateMemoryMB",
                            "VirtualMemoryMB"
                        };

            AddPerformanceCounterTarget(RecalculationProcessorPerformanceCounterTarget, rootPath, columns);
        }

        /// <summary>
        /// Prefixes builder with thread name and id in format Thread '{0}' ({1})>{builder}
        /// </summary>
        /// <param name="builder">Builder to prefix with thread info</param>
        /// <returns></returns>
        public static LogBuilder WithThreadDetails(this LogBuilder builder)
        {
            // Call this after the message is set. The current formatted text becomes a parameter,
            // so any braces inside it are not parsed again.
            return builder.Message("Thread '{0}' ({1})>{2}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId, builder.LogEventInfo.FormattedMessage);
        }

        /// <summary>
        /// Suffixes builder with the passed in value as the duration in milliseconds
        /// </summary>
        /// <param name="builder">Builder to prefix with thread info</param>
        /// <param name="milliseconds">Duration in milliseconds</param>
        /// <returns></returns>
        public static LogBuilder WithDuration(this LogBuilder builder, long milliseconds)
        {
            // The text formatted so far is passed as a parameter, so braces inside it are not
            // parsed again.
            return builder.Message("{0} in {1} ms.", builder.LogEventInfo.FormattedMessage, milliseconds);
        }

        /// <summary>
        /// The first ThrottledMessagesCount writes per key go out in each window. Later ones are
        /// only counted until the key's timer fires.
        /// </summary>
        internal static int ThrottledMessagesCount { get; set; } = 10;
        internal static TimeSpan ThrottlingCacheTimeSpan { get; set; } = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Checks against cached LogBuilder, and throttles logging the same LogBuilder to once write after ThrottlingCacheTimeSpan. after writing 'ThrottledMessagesCount' writes it just logs a message like 'this message is getting repeated times in range start..end
        /// </summary>
        /// <param name="builder">to be written builder</param>
        /// <param name="context">Additional data that identifies uniqueness </param>
        /// <returns></returns>
        public static void WriteThrottled(this LogBuilder builder, object context)
        {
            // Debug and Trace bypass throttling and create no cache entry.
            if (builder.LogEventInfo.Level == LogLevel.Debug || builder.LogEventInfo.Level == LogLevel.Trace)
            {
                builder.Write();
                return;
            }
            // Messages are grouped by level, logger and context, not by text. Different texts
            // under one key share a counter, and the summary shows only the first text.
            var key = new CacheKey(builder.LogEventInfo.Level, builder.LogEventInfo.LoggerName, context ?? NullContext);
            // The callback runs once, ThrottlingCacheTimeSpan after a key's first message.
            // Removing the entry means the next message starts a fresh window.
            var timerCallback = new TimerCallback((state) =>
            {
                if (state is CacheKey k && _CachedLogItems.TryRemove(k, out CacheCounter v))
                {
                    // A summary appears only if writes were dropped. With the limit at 10, 25
                    // calls in one window write 10 messages and then one summary reporting 25.
                    if (v.Count > ThrottledMessagesCount)
                    {
                        // TimeStamp is stored in UTC and shown in local time.
                        var timeRangeStart = TimeZone.CurrentTimeZone.ToLocalTime(v.TimeStamp);
                        var logEventInfo = new LogEventInfo
                        {
                            Level = builder.LogEventInfo.Level,
                            LoggerName = k.LoggerName,
                            Message = "Received {0} similar messages starting at {1}: {2}",
                            Parameters = new object[] { v.Count, timeRangeStart, v.FormattedMessage },
                        };
                        LogManager.GetLogger(k.LoggerName).Log(logEventInfo);
                    }
                    // Disposing the counter releases the key's timer.
                    v.Dispose();
                }
            });
            var counter = _CachedLogItems.GetOrAdd(key, (k) =>
            {
                // One-shot timer: an infinite period means it never repeats.
                var timer = new Timer(timerCallback, k, ThrottlingCacheTimeSpan, Timeout.InfiniteTimeSpan);
                return new CacheCounter(DateTime.UtcNow, timer, builder.LogEventInfo.FormattedMessage);
            });
            // The increment is atomic, so concurrent callers on one counter never let more than
            // the limit through.
            if (counter.IncrementCount() <= ThrottledMessagesCount)
            {
                builder.Write();
            }
        }

        /// <summary>
        /// Sets up all additional loggers for debugging
        /// </summary>
        /// <param name="logLevel"></param>
        [Conditional("DEBUG")]
        public static void SetupDebugConsoleLogging(LogLevel logLevel)
        {
            if (!Environment.UserInteractive)
            {
                return;    // do not do it for service or IIS apps!!!
            }

            // An existing console target is left alone so messages are not printed twice.
            if (LogManager.Configuration.AllTargets
                .Any(t => t.GetType() == typeof(ConsoleTarget) || t.GetType() == typeof(ColoredConsoleTarget)))
            {
                return;
            }
            var target = new ColoredConsoleTarget
            {
                Layout = Layout.FromString("${longdate}|${level:uppercase=true}|${logger}|${trim-whitespace:inner=${message} ${all-event-properties}${newline}${exception:format=tostring}}")
            };
            LogManager.Configuration.AddTarget("colorConsole", target);
            // Only loggers whose names start with "OSIsoft." reach the console.
            LogManager.Configuration.LoggingRules.Add(new LoggingRule("OSIsoft.*", logLevel, target));
            // Loggers that already exist pick up the new rule only after this call.
            LogManager.ReconfigExistingLoggers();
        }

        /// <summary>
        /// Immutable key. Logger name and identifier must not be null, because their hashes are
        /// taken here. Identifier is compared with object.Equals.
        /// </summary>
        private class CacheKey
        {
            private int _hashCode;

            public CacheKey(LogLevel level, string loggerName, object identifier)
            {
                this.Level = level;
                this.LoggerName = loggerName;
                this.Identifier = identifier;
                // Shifting the level's hash stops it from cancelling equal bits of the other two
                // hashes in the XOR.
                _hashCode = loggerName.GetHashCode() ^ identifier.GetHashCode() ^ (this.Level.GetHashCode() << 10);
            }

            public LogLevel Level { get; private set; }

            public string LoggerName { get; private set; }

            public object Identifier { get; private set; }

            public override int GetHashCode()
            {
                return _hashCode;
            }

            public override bool Equals(object obj)
            {
                return Equals(this, obj as CacheKey);
            }

            static private bool Equals(CacheKey lhs, CacheKey rhs)
            {
                // Reference equality covers the same instance and the case where both are null.
                if (lhs == rhs)
                {
                    return true;
                }
                if ((lhs == null) || (rhs == null))
                {
                    return false;
                }
                return (string.Compare(lhs.LoggerName, rhs.LoggerName) == 0) && (object.Equals(lhs.Identifier, rhs.Identifier)) && (lhs.Level == rhs.Level);
            }
        }

        /// <summary>
        /// Per-key counter. It keeps the first message's text and UTC time, and it owns the key's
        /// timer.
        /// </summary>
        private class CacheCounter : IDisposable
        {
            private int _count;
            private Timer _timer;

            public CacheCounter(DateTime timeStamp, Timer timer, string formatedMessage)
            {
                TimeStamp = timeStamp;
                _timer = timer;
                FormattedMessage = formatedMessage;
            }

            public int Count { get { return _count; } }

            public DateTime TimeStamp { get; private set; }

            public string FormattedMessage { get; private set; }

            public int IncrementCount()
            {
                return Interlocked.Increment(ref _count);
            }

            public void Dispose()
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds performance counter log target.
        /// </summary>
        private static void AddPerformanceCounterTarget(string targetName, string rootPath, params string[] columns)
        {
            // Any failure, including a missing configuration, is swallowed and leaves logging
            // unchanged.
            try
            {
                // If a target with this name exists, nothing happens, so repeated calls add only
                // one target and one rule.
                var target = LogManager.Configuration.FindTargetByName(targetName);
                if (target != null)
                {
                    return;
                }

                var logDirectoryName = Path.Combine(rootPath ?? ANDataIO.PianoCommonFolder, "Data", "PerformanceCounters");
                // KeepFileOpen with ConcurrentWrites off assumes one writer process. Archives roll
                // every Monday, are dated and zipped, and only four are kept.
                var fileTarget =
                    new FileTarget(string.Format("{0}-file", targetName))
                    {
                        FileName = Path.Combine(logDirectoryName, string.Format("{0}.csv", targetName)),
                        ArchiveFileName = Path.Combine(logDirectoryName, "archives", string.Format("{0}-{{#}}.zip", targetName)),
                        KeepFileOpen = true,
                        CreateDirs = true,
                        ArchiveEvery = FileArchivePeriod.Monday,
                        ArchiveNumbering = ArchiveNumberingMode.Date,
                        EnableArchiveFileCompression = true,
                        MaxArchiveFiles = 4,
                        ConcurrentWrites = false
                    };

                var csvLayoutTemplate = new CsvLayout
                                            {
                                                Delimiter = CsvColumnDelimiterMode.Comma,
                                                WithHeader = true,
                                            };
                // Time is UTC in dd-MMM-yy HH:mm:ss. The colons are escaped because NLog uses ':'
                // to separate layout options.
                csvLayoutTemplate.Columns.Add(new CsvColumn("Time", Layout.FromString("${date:universalTime=True:format=dd-MMM-yy HH\\:mm\\:ss}")));
                foreach (var column in columns)
                {
                    // Doubled braces survive string.Format as single ones. For example, the column
                    // Lag yields ${event-properties:Lag}.
                    csvLayoutTemplate.Columns.Add(new CsvColumn(column, Layout.FromString(string.Format("${{event-properties:{0}}}", column))));
                }

                fileTarget.Layout = csvLayoutTemplate;
                // Rows are written through an async wrapper. With a sleep of 0, the next batch
                // follows without waiting.
                target = new AsyncTargetWrapper(targetName, fileTarget)
                {
                    TimeToSleepBetweenBatches = 0,
                };
                LogManager.Configuration.AddTarget(target);
                // Final keeps events on the shared performance counter logger name out of later
                // rules, so counter rows stay out of other logs.
                LogManager.Configuration.LoggingRules.Add(new LoggingRule(PerformanceCounter, LogLevel.Info, target) { Final = true });
                // Loggers already created pick up the new rule only after this call.
                LogManager.ReconfigExistingLoggers();
            }
            catch
            {
                // ignore errors.
            }
        }
    }
}
