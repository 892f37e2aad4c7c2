/*
 * Wraps Windows performance counters for the analysis service so callers can set a value by enum
 * key instead of handling PerformanceCounter objects. The public constructor builds its table from
 * GetCounterData's fixed name, help and type entries. GetPerformanceCounters then opens one
 * writable counter per entry in CategoryName, keeps only those that open, and reports the failures
 * in a single warning. SetRawValue writes under a lock on that shared dictionary. The first write
 * that throws empties the dictionary, which turns every later call on the instance into a no-op.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using NLog;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Pairs a counter's metadata with the live PerformanceCounter, so a failed write can still be
    /// logged by its display name.
    /// </summary>
    internal class ANPerformanceCounter : IANPerformanceCounter
    {
        public ANPerformanceCounter(ANPerformanceCounterData counterData, PerformanceCounter counter)
        {
            _counterData = counterData;
            _counter = counter;
        }

        public ANPerformanceCounterData CounterData
        {
            get
            {
                return _counterData;
            }
        }

        /// <summary>
        /// Assigning RawValue replaces the counter's value outright; it does not add to it, so
        /// callers pass running totals or current levels.
        /// </summary>
        public void SetRawValue(long value)
        {
            _counter.RawValue = value;
        }

        private ANPerformanceCounterData _counterData;
        private PerformanceCounter _counter;
    }


    internal class ANAnalysisPerformanceCounters : IANAnalysisPerformanceCounters
    {
        /// <summary>
        /// Every counter is opened under this category name, so each one must be registered there
        /// on the machine or it ends up in the load warning instead of the table.
        /// </summary>
        public const string CategoryName = "PI Analysis Service";

        /// <summary>
        /// Keyed by the counter enum and also used as the lock object; once emptied after a write
        /// failure it stays empty for this instance.
        /// </summary>
        private readonly Dictionary<ANAnalysisPerformanceCounterName, IANPerformanceCounter> _counters;

        public ANAnalysisPerformanceCounters()
            : this(GetPerformanceCounters())
        { }

        /// <summary>
        /// Takes a prebuilt table as-is, without copying it, so any IANPerformanceCounter
        /// implementations can be supplied in place of real counters.
        /// </summary>
        internal ANAnalysisPerformanceCounters(Dictionary<ANAnalysisPerformanceCounterName, IANPerformanceCounter> counters)
        {
            _counters = counters;
        }

        /// <summary>
        /// Looks up the counter by name and writes the value; names missing from the table are
        /// ignored, and any exception disables all counters rather than being thrown to the caller.
        /// </summary>
        public void SetRawValue(ANAnalysisPerformanceCounterName counterName, long value)
        {
            lock (_counters)
            {
                // An empty table means either nothing opened at startup or a previous write
                // failed; either way there is nothing to write.
                if (_counters.Count == 0)
                    return;

                // Declared outside the try so the catch can tell whether the lookup had already
                // found a counter and name it in the log.
                IANPerformanceCounter counter = null;
                try
                {
                    // Counters that failed to open at startup are simply absent, so writes to them
                    // are skipped silently.
                    if (_counters.TryGetValue(counterName, out counter))
                    {
                        counter.SetRawValue(value);
                    }
                }
                catch (Exception ex)
                {
                    if (counter != null)
                    {
                        _Logger.Error(
                            ex,
                            "Error while writing performance counter: {0}. Disabling counters.",
                            counter.CounterData.Name);
                    }
                    else
                    {
                        _Logger.Error(
                            ex, 
                            "Error while writing performance counter. Disabling counters.");
                    }

                    // Clears every counter, not only the failing one; nothing in this class
                    // refills the table, so counters stay off until a new instance is made.
                    _counters.Clear();
                }
            }
        }

        /// <summary>
        /// Default path used by the public constructor: the service category plus the built-in
        /// counter definitions.
        /// </summary>
        internal static Dictionary<ANAnalysisPerformanceCounterName, IANPerformanceCounter> GetPerformanceCounters()
        {
            return GetPerformanceCounters(CategoryName, GetCounterData());
        }

        /// <summary>
        /// Each failure is collected rather than thrown, so one bad counter does not stop the rest
        /// from loading; for example, 16 definitions with 2 failures return 14 counters and one
        /// warning listing 2 errors.
        /// </summary>
        internal static Dictionary<ANAnalysisPerformanceCounterName, IANPerformanceCounter> GetPerformanceCounters(
            string categoryName,
            IDictionary<ANAnalysisPerformanceCounterName, ANPerformanceCounterData> counterData)
        {
            var counters = new Dictionary<ANAnalysisPerformanceCounterName, IANPerformanceCounter>();
            var exceptions = new List<Tuple<ANAnalysisPerformanceCounterName, Exception>>();

            foreach(var pair in counterData)
            {
                var counterName = pair.Key;
                var counterMetadata = pair.Value;
                try
                {
                    // Passing false for readOnly opens the counter for writing, which SetRawValue
                    // needs.
                    var pc = new PerformanceCounter(categoryName, counterMetadata.Name, false);

                    counters.Add(counterName, new ANPerformanceCounter(counterMetadata, pc));
                }
                catch (Exception ex)
                {
                    exceptions.Add(Tuple.Create(counterName, ex));
                }
            }

            // The message is only built when warnings are enabled; otherwise the collected
            // exceptions are dropped without any log.
            if (exceptions.Count > 0 && _Logger.IsWarnEnabled)
            {
                var sb = new StringBuilder();
                // Produces a header line followed by one line per failure in the form "EnumName |
                // ExceptionType: message".
                sb.AppendFormat("ANAnalysisPerformanceCounter: Encountered {0} errors loading performance counters:", exceptions.Count);

                foreach (var tuple in exceptions)
                {
                    sb.AppendLine().AppendFormat(
                        "{0} | {1}: {2}",
                        tuple.Item1,
                        tuple.Item2.GetType().FullName,
                        tuple.Item2.Message);
                }

                _Logger.Warn(sb.ToString());
            }

            return counters;
        }

        /// <summary>
        /// Returns a new dictionary on each call with 16 definitions, all NumberOfItems64. Only
        /// Name is read in this file, as the counter name inside the category. A duplicate key in
        /// the initializer would throw when the dictionary is built.
        /// </summary>
        internal static Dictionary<ANAnalysisPerformanceCounterName, ANPerformanceCounterData> GetCounterData()
        {
            return new Dictionary<ANAnalysisPerformanceCounterName, ANPerformanceCounterData>()
            {
                {
                    ANAnalysisPerformanceCounterName.AFValuesWritten,
                    new ANPerformanceCounterData(
                        "AFValues Written",
                        "Number of AF values published since service start",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.AnalysesRunning,
                    new ANPerformanceCounterData(
                        "Analyses Running",
                        "Number of running analyses",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.CacheHitCount,
                    new ANPerformanceCounterData(
                        "Cache Hit Count",
                        "The total number of data access calls that were serviced by the data cache since service start",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.CacheMissedCount,
                    new ANPerformanceCounterData(
                        "Cache Missed Count",
                        "The total number of data access calls that could not be serviced by the data cache since service start",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.EvaluationCount,
                    new ANPerformanceCounterData(
                        "Evaluation Count",
                        "Number of successful evaluations since service start",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.EvaluationErrorCount,
                    new ANPerformanceCounterData(
                        "Evaluation Error Count",
                        "Number of evaluation errors since service start",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.EvaluationSkipCount,
                    new ANPerformanceCounterData(
                        "Evaluation Skipped Count",
                        "Number of skipped evaluations since service start",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.EvaluationOutOfOrderIgnoredCount,
                    new ANPerformanceCounterData(
                        "Evaluation Out of Order Ignored Count",
                        "Number of evaluations ignored, owing to their having an out of order time stamp, since service start",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.EventFramesWritten,
                    new ANPerformanceCounterData(
                        "Event Frames Written",
                        "Number of Event Frames published since service start",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.EventsCached,
                    new ANPerformanceCounterData(
                        "Events Cached",
                        "Number of events currently in the data cache",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.EventsProcessed,
                    new ANPerformanceCounterData(
                        "Events Processed",
                        "Number of events retrieved by the data cache since service start",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.MaximumLatency,
                    new ANPerformanceCounterData(
                        "Maximum Latency",
                        "Maximum amount of time (in milliseconds) between receiving a trigger event and executing the analysis and publishing results for that trigger event",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.RecalculationRequestsCompleted,
                    new ANPerformanceCounterData(
                        "Recalculation Requests Completed",
                        "Number of recalculation requests completed since service start",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.RecalculationRequestsQueued,
                    new ANPerformanceCounterData(
                        "Recalculation Requests Queued", 
                        "Number of recalculation requests pending",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.AnalysesInError,
                    new ANPerformanceCounterData(
                        "Analyses in Error",
                        "Number of analyses currently in error",
                        PerformanceCounterType.NumberOfItems64)
                },
                {
                    ANAnalysisPerformanceCounterName.AnalysesSuspended,
                    new ANPerformanceCounterData(
                        "Analyses Suspended",
                        "Number of suspended analyses",
                        PerformanceCounterType.NumberOfItems64)
                }
            };
        }

        /// <summary>
        /// One logger shared by all instances and by the static loading methods.
        /// </summary>
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
    }

    /// <summary>
    /// Immutable description of one counter: the private setters leave the constructor as the only
    /// place values are assigned.
    /// </summary>
    internal class ANPerformanceCounterData
    {
        public ANPerformanceCounterData(string name, string help, PerformanceCounterType counterType)
        {
            this.Name = name;
            this.Help = help;
            this.CounterType = counterType;
        }

        public string Name { get; private set; }
        public string Help { get; private set; }
        public PerformanceCounterType CounterType { get; private set; }
    }
}
