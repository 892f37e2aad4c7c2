/*
 * Wraps calls into the MDA client library so each runs inside an ETW trace region that, when
 * traced, first logs the operation and its key arguments (stream ID, counts, time ranges, chunk
 * settings). Most methods are extension methods on MDA.Stream, MDA.StreamList or MDA.Events that
 * pass their arguments through unchanged. The async value helpers choose the filtered or
 * unfiltered library call by whether a filter expression is present. Bulk StreamList methods only
 * build MDA.BulkArchiveQuery objects, whose chunks callers then read through ArchiveQueryGetChunk,
 * which retries on one status code; ProcessMDAStreamResult awaits paged directory and attribute
 * results in order into one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using MDA = OSIsoft.PI.Net;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.PI {
    /// <summary>
    /// Keeps no mutable state of its own; the only shared values are the two constants, so each
    /// call's behaviour depends solely on its arguments and on the MDA objects passed in.
    /// </summary>
    internal static class PIMDAHelper {

        /// <summary>
        /// Millisecond delay before retry on No Data
        /// </summary>
        private const int WAIT_BEFORE_RETRY_MILLISECONDS = 100;

        /// <summary>
        /// Used only by StreamDirectoryFindStreamIds, as the last argument of FindStreamIdsAsync;
        /// the other directory and list-attribute calls pass a literal 10000 as their last argument
        /// instead.
        /// </summary>
        private const int pageSize = 50000;

        #region MDA Stream Extension Methods

        #region GetEvent

        /// <summary>
        /// Returns the stream's current event as built by marshalEventFactory; like every wrapper
        /// here it opens the trace region before the library call and disposes it after the call
        /// returns or throws, so the region spans the whole call.
        /// </summary>
        internal static AFValue StreamGetCurrentEvent(this MDA.Stream stream, MDA.IEventFactory<AFValue> marshalEventFactory) {
            // The region is opened at Informational level with the Data keyword; the using block
            // guarantees disposal even when the MDA call throws, so a failed call still closes its
            // region.
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                // Testing IsTraced first means the trace arguments are gathered and written only
                // when this region is actually being traced; the same pattern repeats in every
                // wrapper below.
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetCurrentEvent, stream.ID);
                }
                // Returning from inside the using block still disposes the trace handle before
                // control reaches the caller.
                return stream.GetCurrentEvent(marshalEventFactory);
            }
        }

        /// <summary>
        /// Fetches the stream's end-of-stream event through the factory; it differs from
        /// StreamGetCurrentEvent only in the library call and trace key, and
        /// GetValueEndOfStreamAsync is its asynchronous counterpart.
        /// </summary>
        internal static AFValue StreamGetEndOfStreamEvent(this MDA.Stream stream, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetEndOfStreamEvent, stream.ID);
                }
                return stream.GetEndOfStreamEvent(marshalEventFactory);
            }
        }

        /// <summary>
        /// Reads one event at timestamp, with mode passed to the library to decide which archived
        /// event answers that time; both are logged so the trace shows exactly which lookup was
        /// made. GetValueByModeAsync is the awaited counterpart with the same trace key.
        /// </summary>
        internal static AFValue StreamGetEvent(this MDA.Stream stream, DateTime timestamp, MDA.ArchiveMode mode, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetEvent, stream.ID, timestamp, mode);
                }
                return stream.GetEvent(timestamp, mode, marshalEventFactory);
            }
        }

        /// <summary>
        /// Looks up one event per entry in times, using the same ArchiveMode for all of them; only
        /// times.Count is logged, not the timestamps, so times must be non-null when tracing is on.
        /// StreamGetEventsAsync is the awaited form with the same trace key.
        /// </summary>
        internal static IReadOnlyCollection<AFValue> StreamGetEvents(this MDA.Stream stream, IReadOnlyList<DateTime> times, MDA.ArchiveMode mode, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetEvents_AtTimes_WithMode, stream.ID, times.Count, mode);
                }
                return stream.GetEvents(times, mode, marshalEventFactory);
            }
        }

        /// <summary>
        /// Range read of recorded events between startTime and endTime capped by maxCount, with
        /// isOutside passed through; RecordedValuesAsync reaches the async form of this same call
        /// when its filter expression is null or empty.
        /// </summary>
        internal static IReadOnlyCollection<AFValue> StreamGetEvents(this MDA.Stream stream, DateTime startTime, DateTime endTime, int maxCount, bool isOutside, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetEvents, stream.ID, startTime, endTime, maxCount, isOutside);
                }
                return stream.GetEvents(startTime, endTime, maxCount, isOutside, marshalEventFactory);
            }
        }

        /// <summary>
        /// Filtered variant of the range read: filterExpression and includeFilteredValues go to the
        /// library unchanged with no empty-string check here, whereas RecordedValuesAsync sends a
        /// null or empty filter to the unfiltered overload instead.
        /// </summary>
        internal static IReadOnlyCollection<AFValue> StreamGetFilteredEvents(this MDA.Stream stream, DateTime startTime, DateTime endTime, int maxCount, bool isOutside, string filterExpression, bool includeFilteredValues, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetFilteredEvents, stream.ID, startTime, endTime, maxCount, isOutside, filterExpression, includeFilteredValues);
                }
                return stream.GetFilteredEvents(startTime, endTime, maxCount, isOutside, filterExpression, includeFilteredValues, marshalEventFactory);
            }
        }

        /// <summary>
        /// Count-based read starting at startTime with isReverse giving the direction; it shares
        /// the GetEvents name with the range overload, so C# selects this one by its (DateTime,
        /// int, bool, bool) parameter shape.
        /// </summary>
        internal static IReadOnlyCollection<AFValue> StreamGetEvents(this MDA.Stream stream, DateTime startTime, int count, bool isReverse, bool isOutside, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetEvents_ByCount, stream.ID, startTime, count, isReverse, isOutside);
                }
                return stream.GetEvents(startTime, count, isReverse, isOutside, marshalEventFactory);
            }
        }

        /// <summary>
        /// Filtered form of the count-based read, logging the filter text and includeFilteredValues
        /// along with the direction; RecordedValuesByCountAsync uses the matching async library
        /// call when a filter is present.
        /// </summary>
        internal static IReadOnlyCollection<AFValue> StreamGetFilteredEvents(this MDA.Stream stream, DateTime startTime, int count, bool isReverse, bool isOutside, string filterExpression, bool includeFilteredValues, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetFilteredEvents_ByCount, stream.ID, startTime, count, isReverse, isOutside, filterExpression, includeFilteredValues);
                }
                return stream.GetFilteredEvents(startTime, count, isReverse, isOutside, filterExpression, includeFilteredValues, marshalEventFactory);
            }
        }

        /// <summary>
        /// Takes only times and the factory, with no ArchiveMode; InterpolatedValuesAtTimesAsync
        /// calls the async version of this same library method on its unfiltered path.
        /// </summary>
        internal static IReadOnlyCollection<AFValue> StreamGetEvents(this MDA.Stream stream, IReadOnlyList<DateTime> times, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetEvents_ByTimes, stream.ID, times.Count);
                }
                return stream.GetEvents(times, marshalEventFactory);
            }
        }

        /// <summary>
        /// Filtered counterpart of the times-based read; the filter text is logged together with
        /// times.Count.
        /// </summary>
        internal static IReadOnlyCollection<AFValue> StreamGetFilteredEvents(this MDA.Stream stream, IReadOnlyList<DateTime> times, string filterExpression, bool includeFilteredValues, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetFilteredEvents_ByTimes, stream.ID, times.Count, filterExpression, includeFilteredValues);
                }
                return stream.GetFilteredEvents(times, filterExpression, includeFilteredValues, marshalEventFactory);
            }
        }

        /// <summary>
        /// Requests count interpolated events over startTime to endTime; the values logged are
        /// exactly those handed to the library, with no check of count or of the range order here.
        /// </summary>
        internal static IReadOnlyCollection<AFValue> StreamGetInterpolatedEvents(this MDA.Stream stream, DateTime startTime, DateTime endTime, int count, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetInterpolatedEvents, stream.ID, startTime, endTime, count);
                }
                return stream.GetInterpolatedEvents(startTime, endTime, count, marshalEventFactory);
            }
        }

        /// <summary>
        /// Filtered interpolated read; InterpolatedValuesByCountAsync uses the async form of this
        /// call whenever its filter expression is non-empty.
        /// </summary>
        internal static IReadOnlyCollection<AFValue> StreamGetFilteredInterpolatedEvents(this MDA.Stream stream, DateTime startTime, DateTime endTime, int count, string filterExpression, bool includeFilteredValues, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetFilteredInterpolatedEvents, stream.ID, startTime, endTime, count, filterExpression, includeFilteredValues);
                }
                return stream.GetFilteredInterpolatedEvents(startTime, endTime, count, filterExpression, includeFilteredValues, marshalEventFactory);
            }
        }

        /// <summary>
        /// Plot-event read over the range split into intervals; PlotValuesAsync is the async
        /// counterpart and logs under the same trace key.
        /// </summary>
        internal static IReadOnlyCollection<AFValue> StreamGetPlotEvents(this MDA.Stream stream, DateTime startTime, DateTime endTime, int intervals, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetPlotEvents, stream.ID, startTime, endTime, intervals);
                }
                return stream.GetPlotEvents(startTime, endTime, intervals, marshalEventFactory);
            }
        }

        /// <summary>
        /// Because this method is async, the using block stays open across the await, so the trace
        /// region covers the whole asynchronous read and is disposed only after the library task
        /// completes or faults.
        /// </summary>
        internal static async Task<IReadOnlyCollection<AFValue>> StreamGetEventsAsync(this MDA.Stream stream, IReadOnlyList<DateTime> times, MDA.ArchiveMode mode, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetEvents_AtTimes_WithMode, stream.ID, times.Count, mode);
                }
                // ConfigureAwait(false) lets the continuation, which only disposes the trace
                // handle and returns, resume without going back to the caller's synchronization
                // context; every awaited call in this file does the same.
                return await stream.GetEventsAsync(times, mode, marshalEventFactory).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Routes to the plain or filtered asynchronous range read and writes only the chosen
        /// branch's trace event. With filterExpression null and includeFilteredValues true, the
        /// call still goes to GetEventsAsync and includeFilteredValues is simply not used.
        /// </summary>
        internal static async Task<IReadOnlyCollection<AFValue>> RecordedValuesAsync(this MDA.Stream stream, DateTime startTime, DateTime endTime, int maxCount, bool isOutside, string filterExpression, bool includeFilteredValues, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                // string.IsNullOrEmpty treats null and the empty string alike, so callers may pass
                // either to mean no filter; a whitespace-only string is not empty and takes the
                // filtered path.
                if (string.IsNullOrEmpty(filterExpression)) {
                    if (traceHandle.IsTraced) {
                        traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetEvents, stream.ID, startTime, endTime, maxCount, isOutside);
                    }
                    return await stream.GetEventsAsync(startTime, endTime, maxCount, isOutside, marshalEventFactory).ConfigureAwait(false);
                }
                else {
                    if (traceHandle.IsTraced) {
                        traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetFilteredEvents, stream.ID, startTime, endTime, maxCount, isOutside, filterExpression, includeFilteredValues);
                    }
                    // Only this branch forwards includeFilteredValues; what it does is decided by
                    // the library.
                    return await stream.GetFilteredEventsAsync(startTime, endTime, maxCount, isOutside, filterExpression, includeFilteredValues, marshalEventFactory).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Same routing as RecordedValuesAsync, but for count events from startTime in the
        /// isReverse direction rather than a time range; the trace keys match the synchronous
        /// count-based wrappers, so both paths look alike in a trace.
        /// </summary>
        internal static async Task<IReadOnlyCollection<AFValue>> RecordedValuesByCountAsync(this MDA.Stream stream, DateTime startTime, int count, bool isReverse, bool isOutside, string filterExpression, bool includeFilteredValues, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (string.IsNullOrEmpty(filterExpression)) {
                    if (traceHandle.IsTraced) {
                        traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetEvents_ByCount, stream.ID, startTime, count, isReverse, isOutside);
                    }
                    return await stream.GetEventsAsync(startTime, count, isReverse, isOutside, marshalEventFactory).ConfigureAwait(false);
                }
                else {
                    if (traceHandle.IsTraced) {
                        traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetFilteredEvents_ByCount, stream.ID, startTime, count, isReverse, isOutside, filterExpression, includeFilteredValues);
                    }
                    return await stream.GetFilteredEventsAsync(startTime, count, isReverse, isOutside, filterExpression, includeFilteredValues, marshalEventFactory).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Async plot read with no filter option, so unlike the neighbouring value helpers it has
        /// no branch; intervalCount is its only sizing argument.
        /// </summary>
        internal static async Task<IReadOnlyCollection<AFValue>> PlotValuesAsync(this MDA.Stream stream, DateTime startTime, DateTime endTime, int intervalCount, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetPlotEvents, stream.ID, startTime, endTime, intervalCount);
                }
                return await stream.GetPlotEventsAsync(startTime, endTime, intervalCount, marshalEventFactory).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Chooses between plain and filtered interpolation by whether filterExpression is null or
        /// empty, asking the library for numberOfValues interpolated values over startTime to
        /// endTime either way.
        /// </summary>
        internal static async Task<IReadOnlyCollection<AFValue>> InterpolatedValuesByCountAsync(this MDA.Stream stream, DateTime startTime, DateTime endTime, int numberOfValues, string filterExpression, bool includeFilteredValues, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (string.IsNullOrEmpty(filterExpression)) {
                    if (traceHandle.IsTraced) {
                        traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetInterpolatedEvents, stream.ID, startTime, endTime, numberOfValues);
                    }
                    return await stream.GetInterpolatedEventsAsync(startTime, endTime, numberOfValues, marshalEventFactory).ConfigureAwait(false);
                }
                else {
                    if (traceHandle.IsTraced) {
                        traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetFilteredInterpolatedEvents, stream.ID, startTime, endTime, numberOfValues, filterExpression, includeFilteredValues);
                    }
                    return await stream.GetFilteredInterpolatedEventsAsync(startTime, endTime, numberOfValues, filterExpression, includeFilteredValues, marshalEventFactory).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// For reads at given times, the unfiltered branch calls GetEventsAsync(times, factory),
        /// the same library method StreamGetEvents(times, factory) uses synchronously, while a
        /// non-empty filter goes to GetFilteredEventsAsync with includeFilteredValues.
        /// </summary>
        internal static async Task<IReadOnlyCollection<AFValue>> InterpolatedValuesAtTimesAsync(this MDA.Stream stream, IReadOnlyList<DateTime> times, string filterExpression, bool includeFilteredValues, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (string.IsNullOrEmpty(filterExpression)) {
                    if (traceHandle.IsTraced) {
                        traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetEvents_ByTimes, stream.ID, times.Count);
                    }
                    return await stream.GetEventsAsync(times, marshalEventFactory).ConfigureAwait(false);
                }
                else {
                    if (traceHandle.IsTraced) {
                        traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetFilteredEvents_ByTimes, stream.ID, times.Count, filterExpression, includeFilteredValues);
                    }
                    return await stream.GetFilteredEventsAsync(times, filterExpression, includeFilteredValues, marshalEventFactory).ConfigureAwait(false);
                }
            }
        }
        #endregion
        #region GetSummary
        /// <summary>
        /// Asynchronous summary over the intervals described by times and intervals, with results
        /// built by summaryResultFactory into PISummaryResultWrapper objects; only the list counts,
        /// direction, summary types and calculation basis are logged.
        /// </summary>
        internal static async Task<IEnumerable<PISummaryResultWrapper>> StreamGetSummaryAsync(this MDA.Stream stream, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool isReverse, MDA.SummariesType summariesType, MDA.CalculationBasis calculationBasis, MDA.ISummaryResultFactory<PISummaryResultWrapper> summaryResultFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetSummary, stream.ID, times.Count, intervals.Count, isReverse, summariesType, calculationBasis);
                }
                return await stream.GetSummaryAsync(times, intervals, isReverse, summariesType, calculationBasis, summaryResultFactory).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Adds a filterExpression that is handed to the library with the summary request; the
        /// trace records the filter text itself.
        /// </summary>
        internal static async Task<IEnumerable<PISummaryResultWrapper>> StreamGetFilteredSummaryAsync(this MDA.Stream stream, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool isReverse, MDA.SummariesType summariesType, MDA.CalculationBasis calculationBasis, string filterExpression, MDA.ISummaryResultFactory<PISummaryResultWrapper> summaryResultFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetFilteredSummary, stream.ID, times.Count, intervals.Count, isReverse, summariesType, calculationBasis, filterExpression);
                }
                return await stream.GetFilteredSummaryAsync(times, intervals, isReverse, summariesType, calculationBasis, filterExpression, summaryResultFactory).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Overload that also passes filterTimes and filterIntervals for the filter; both lists are
        /// read for Count when tracing is on, so they must be non-null then.
        /// </summary>
        internal static async Task<IEnumerable<PISummaryResultWrapper>> StreamGetFilteredSummaryAsync(this MDA.Stream stream, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool isReverse, MDA.SummariesType summariesType, MDA.CalculationBasis calculationBasis, string filterExpression, IReadOnlyList<DateTime> filterTimes, IReadOnlyList<int> filterIntervals, MDA.ISummaryResultFactory<PISummaryResultWrapper> summaryResultFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetFilteredSummary_WithFilterTimesAndIntervals, stream.ID, times.Count, intervals.Count, isReverse, summariesType, calculationBasis, filterExpression, filterTimes.Count, filterIntervals.Count);
                }
                return await stream.GetFilteredSummaryAsync(times, intervals, isReverse, summariesType, calculationBasis, filterExpression, filterTimes, filterIntervals, summaryResultFactory).ConfigureAwait(false);
            }
        }
        #endregion
        #region GetEventByMode
        /// <summary>
        /// Async single-event read at timestamp using mode; it shares its trace key with the
        /// synchronous StreamGetEvent, so both paths log identically.
        /// </summary>
        internal static async Task<AFValue> GetValueByModeAsync(this MDA.Stream stream, DateTime timestamp, MDA.ArchiveMode mode, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetEvent, stream.ID, timestamp, mode);
                }
                return await stream.GetEventAsync(timestamp, mode, marshalEventFactory).ConfigureAwait(false);
            }
        }
        #endregion
        #region GetValueEndOfStreamAsync
        /// <summary>
        /// Async end-of-stream read; the using block again spans the await, so the region closes
        /// only after the event arrives or the task faults.
        /// </summary>
        internal static async Task<AFValue> GetValueEndOfStreamAsync(this MDA.Stream stream, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetEndOfStreamEvent, stream.ID);
                }
                return await stream.GetEndOfStreamEventAsync(marshalEventFactory).ConfigureAwait(false);
            };
        }
        #endregion
        #endregion
        #region MDA StreamList Extension Methods
        #region GetEndOfStreamEvent
        /// <summary>
        /// Reads end-of-stream events for the list's streams in one library call and returns them
        /// as a list; only streamList.Count is logged, not the individual stream IDs.
        /// </summary>
        internal static async Task<IReadOnlyList<AFValue>> StreamListGetEndOfStreamEventAsync(this MDA.StreamList streamList, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetEndOfStreamEvent, streamList.Count);
                }
                return await streamList.GetEndOfStreamEventAsync(marshalEventFactory).ConfigureAwait(false);
            }
        }
        #endregion

        #region GetArchiveEvent
        /// <summary>
        /// Bulk archive lookup of one timestamp and mode across the list's streams in a single
        /// awaited library call.
        /// </summary>
        internal static async Task<IReadOnlyList<AFValue>> StreamListGetArchiveEventAsync(this MDA.StreamList streamList, DateTime timestamp, MDA.ArchiveMode mode, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetArchiveEvent, streamList.Count, timestamp, mode);
                }
                return await streamList.GetArchiveEventAsync(timestamp, mode, marshalEventFactory).ConfigureAwait(false);
            }
        }
        #endregion

        #region GetSummary
        /// <summary>
        /// Synchronous twin of StreamGetSummaryAsync with the same arguments and trace key; the
        /// sequence is returned straight from the library, so if it is produced lazily, its
        /// enumeration happens after this trace region has closed.
        /// </summary>
        internal static IEnumerable<PISummaryResultWrapper> StreamGetSummary(this MDA.Stream stream, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool isReverse, MDA.SummariesType summariesType, MDA.CalculationBasis calculationBasis, MDA.ISummaryResultFactory<PISummaryResultWrapper> summaryResultFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetSummary, stream.ID, times.Count, intervals.Count, isReverse, summariesType, calculationBasis);
                }
                return stream.GetSummary(times, intervals, isReverse, summariesType, calculationBasis, summaryResultFactory);
            }
        }

        /// <summary>
        /// Synchronous filtered summary with the same trace key as its async twin.
        /// </summary>
        internal static IEnumerable<PISummaryResultWrapper> StreamGetFilteredSummary(this MDA.Stream stream, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool isReverse, MDA.SummariesType summariesType, MDA.CalculationBasis calculationBasis, string filterExpression, MDA.ISummaryResultFactory<PISummaryResultWrapper> summaryResultFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetFilteredSummary, stream.ID, times.Count, intervals.Count, isReverse, summariesType, calculationBasis, filterExpression);
                }
                return stream.GetFilteredSummary(times, intervals, isReverse, summariesType, calculationBasis, filterExpression, summaryResultFactory);
            }
        }

        /// <summary>
        /// Synchronous filtered summary with separate filter times and intervals; as in the async
        /// form, both filter lists are counted when tracing is on.
        /// </summary>
        internal static IEnumerable<PISummaryResultWrapper> StreamGetFilteredSummary(this MDA.Stream stream, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool isReverse, MDA.SummariesType summariesType, MDA.CalculationBasis calculationBasis, string filterExpression, IReadOnlyList<DateTime> filterTimes, IReadOnlyList<int> filterIntervals, MDA.ISummaryResultFactory<PISummaryResultWrapper> summaryResultFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetFilteredSummary_WithFilterTimesAndIntervals, stream.ID, times.Count, intervals.Count, isReverse, summariesType, calculationBasis, filterExpression, filterTimes.Count, filterIntervals.Count);
                }
                return stream.GetFilteredSummary(times, intervals, isReverse, summariesType, calculationBasis, filterExpression, filterTimes, filterIntervals, summaryResultFactory);
            }
        }
        #endregion

        #endregion
        #region MDA StreamList Extension Methods
        #region GetEvent
        /// <summary>
        /// Current events for the list's streams in one synchronous call; this and the two methods
        /// after it are the blocking versions of the list reads.
        /// </summary>
        internal static IReadOnlyList<AFValue> StreamListGetCurrentEvent(this MDA.StreamList streamList, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetCurrentEvent, streamList.Count);
                }
                return streamList.GetCurrentEvent(marshalEventFactory);
            }
        }

        /// <summary>
        /// Shares its trace key with StreamListGetEndOfStreamEventAsync, so traces do not show
        /// which of the two ran.
        /// </summary>
        internal static IReadOnlyList<AFValue> StreamListGetEndOfStreamEvent(this MDA.StreamList streamList, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetEndOfStreamEvent, streamList.Count);
                }
                return streamList.GetEndOfStreamEvent(marshalEventFactory);
            }
        }

        /// <summary>
        /// Synchronous bulk lookup of one timestamp and mode across the list's streams.
        /// </summary>
        internal static IReadOnlyList<AFValue> StreamListGetArchiveEvent(this MDA.StreamList streamList, DateTime timestamp, MDA.ArchiveMode mode, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetArchiveEvent, streamList.Count, timestamp, mode);
                }
                return streamList.GetArchiveEvent(timestamp, mode, marshalEventFactory);
            }
        }
        #endregion

        #region ArchiveEvents
        /// <summary>
        /// Builds a bulk query for values at each time in times with mode; config.ChunkMode and
        /// config.ChunkSize are logged, so config must be non-null when tracing is on. The region
        /// covers only creating the query object; reading its chunks happens later, for example
        /// through ArchiveQueryGetChunk, which opens its own region.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IReadOnlyCollection<AFValue>> StreamListArchiveEvents(this MDA.StreamList streamList, IReadOnlyList<DateTime> times, MDA.ArchiveMode mode, MDA.BulkQueryConfiguration config, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetArchiveEvents_AtTimes_WithMode, streamList.Count, times.Count, mode, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetArchiveEvents(times, mode, config, marshalEventFactory);
            }
        }
        #endregion

        #region GetCompressedEvents
        /// <summary>
        /// Bulk recorded-value query over a time range capped by maxCount; like every bulk builder
        /// here it returns the BulkArchiveQuery without reading any chunk.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IReadOnlyCollection<AFValue>> StreamListGetCompressedEvents(this MDA.StreamList streamList, DateTime startTime, DateTime endTime, int maxCount, bool isOutside, MDA.BulkQueryConfiguration config, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetCompressedEvents, streamList.Count, startTime, endTime, maxCount, isOutside, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetCompressedEvents(startTime, endTime, maxCount, isOutside, config, marshalEventFactory);
            }
        }

        /// <summary>
        /// Filtered range query that calls the library overload named GetCompressedEvents with the
        /// extra filter arguments; its trace lists maxCount followed by the filter values and chunk
        /// settings.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IReadOnlyCollection<AFValue>> StreamListGetFilteredCompressedEvents(this MDA.StreamList streamList, DateTime startTime, DateTime endTime, int maxCount, bool isOutside, string filterExpression, bool includeFilteredValues, MDA.BulkQueryConfiguration config, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetFilteredCompressedEvents, streamList.Count, startTime, endTime, maxCount, filterExpression, includeFilteredValues, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetCompressedEvents(startTime, endTime, maxCount, isOutside, filterExpression, includeFilteredValues, config, marshalEventFactory);
            }
        }
        #endregion

        #region GetCompressedEventsByCount
        /// <summary>
        /// Bulk count-based query from startTime in the isReverse direction; the count applies per
        /// request as the library defines it, and nothing is read until chunks are fetched.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IReadOnlyCollection<AFValue>> StreamListGetCompressedEventsByCount(this MDA.StreamList streamList, DateTime startTime, int count, bool isReverse, bool isOutside, MDA.BulkQueryConfiguration config, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetCompressedEventsByCount, streamList.Count, startTime, count, isReverse, isOutside, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetCompressedEventsByCount(startTime, count, isReverse, isOutside, config, marshalEventFactory);
            }
        }

        /// <summary>
        /// Filtered count-based bulk query, reaching the GetCompressedEventsByCount overload that
        /// takes the filter arguments.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IReadOnlyCollection<AFValue>> StreamListGetFilteredCompressedEventsByCount(this MDA.StreamList streamList, DateTime startTime, int count, bool isReverse, bool isOutside, string filterExpression, bool includeFilteredValues, MDA.BulkQueryConfiguration config, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetFilteredCompressedEventsByCount, streamList.Count, startTime, count, isReverse, isOutside, filterExpression, includeFilteredValues, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetCompressedEventsByCount(startTime, count, isReverse, isOutside, filterExpression, includeFilteredValues, config, marshalEventFactory);
            }
        }
        #endregion

        #region GetTimedEvents
        /// <summary>
        /// Bulk query for values at the given times with no archive mode argument; only times.Count
        /// is logged.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IReadOnlyCollection<AFValue>>
            StreamListGetTimedEvents(this MDA.StreamList streamList, IReadOnlyList<DateTime> times, MDA.BulkQueryConfiguration config, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetTimedEvents, streamList.Count, times.Count, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetTimedEvents(times, config, marshalEventFactory);
            }
        }

        /// <summary>
        /// Filtered form of the timed bulk query, calling the GetTimedEvents overload that takes
        /// filterExpression and includeFilteredValues.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IReadOnlyCollection<AFValue>>
            StreamListGetFilteredTimedEvents(this MDA.StreamList streamList, IReadOnlyList<DateTime> times, string filterExpression, bool includeFilteredValues, MDA.BulkQueryConfiguration config, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetFilteredTimedEvents, streamList.Count, times.Count, filterExpression, includeFilteredValues, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetTimedEvents(times, filterExpression, includeFilteredValues, config, marshalEventFactory);
            }
        }
        #endregion

        #region GetInterpolatedEvents
        /// <summary>
        /// Bulk interpolated query asking for count values over the range for each stream in the
        /// list, returned unread like the other builders.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IReadOnlyCollection<AFValue>> StreamListGetInterpolatedEvents(this MDA.StreamList streamList, DateTime startTime, DateTime endTime, int count, MDA.BulkQueryConfiguration config, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetInterpolatedEvents, streamList.Count, startTime, endTime, count, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetInterpolatedEvents(startTime, endTime, count, config, marshalEventFactory);
            }
        }

        /// <summary>
        /// Filtered interpolated bulk query; the same method name GetInterpolatedEvents is resolved
        /// to the overload with filter arguments.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IReadOnlyCollection<AFValue>> StreamListGetFilteredInterpolatedEvents(this MDA.StreamList streamList, DateTime startTime, DateTime endTime, int count, string filterExpression, bool includeFilteredValues, MDA.BulkQueryConfiguration config, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetFilteredInterpolatedEvents, streamList.Count, startTime, endTime, count, filterExpression, includeFilteredValues, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetInterpolatedEvents(startTime, endTime, count, filterExpression, includeFilteredValues, config, marshalEventFactory);
            }
        }
        #endregion

        #region GetPlotEvents

        /// <summary>
        /// Bulk plot query over the range split into intervals, logged with the chunk settings from
        /// config.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IReadOnlyCollection<AFValue>> StreamListGetPlotEvents(this MDA.StreamList streamList, DateTime startTime, DateTime endTime, int intervals, MDA.BulkQueryConfiguration config, MDA.IEventFactory<AFValue> marshalEventFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetPlotEvents, streamList.Count, startTime, endTime, intervals, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetPlotEvents(startTime, endTime, intervals, config, marshalEventFactory);
            }
        }
        #endregion

        #region ArchiveQueryGetChunk : BulkArchiveQuery.GetChunk() helper methods
        /// <summary>
        /// Reads the next chunk from archiveQuery, retrying when the library throws PIException
        /// with the status code in the filter below. Example with retryCount 2: the first two calls
        /// may each fail with that code, each followed by a 100 ms sleep and a retry trace, then a
        /// third call after the loop runs with no catch, so its exception reaches the caller. Up to
        /// retryCount + 1 calls are made, and a retryCount of zero or less means one direct call.
        /// </summary>
        internal static IEnumerable<TChunk> ArchiveQueryGetChunk<TChunk>(MDA.BulkArchiveQuery<TChunk> archiveQuery, Int32 retryCount) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write("ArchiveQueryGetChunk");
                }
                // A successful GetChunk returns at once, leaving the loop and disposing the trace
                // region.
                for (int retry = 0; retry < retryCount; retry++) {
                    try {
                        // The when filter is evaluated before the stack unwinds, so a PIException
                        // with any other status code, or any other exception type, propagates
                        // unchanged on the first attempt.
                        return archiveQuery.GetChunk();
                    }
                    catch (MDA.PIException p) when (p.StatusCode == -11148) {
                        // No Data encountered. The server may occasionally return no data,
                        // so retry a couple of times before giving up.
                        System.Threading.Thread.Sleep(WAIT_BEFORE_RETRY_MILLISECONDS);
                        // Thread.Sleep blocks the calling thread for the wait; the logged retry
                        // number is one-based and written after the sleep, so the first retry is
                        // logged as 1 together with the exception message.
                        if (traceHandle.IsTraced) {
                            traceHandle.Write("Retry {0} of ArchiveQueryGetChunk, due to: {1}", retry + 1, p.Message);
                        }
                    }
                    // Any exception will just be rethrown, except for NoData encountered in the retry loop.
                }
                // This final attempt has no catch, so if it also fails with that status code the
                // exception goes to the caller; it is also the only attempt when retryCount is
                // zero or negative.
                return archiveQuery.GetChunk();
            }
        }

        /// <summary>
        /// Log page items count for every retrieval of a page
        /// </summary>
        internal static void ArchiveQueryPageItemsCountTrace<T>(IReadOnlyCollection<T> chunk) {
            // Checks the static verbose-data flag instead of opening a trace region, so
            // chunk.Count is read only when that level is enabled, and calling this for every page
            // costs just a flag check otherwise.
            if (AFETWTrace.IsDataVerboseEnabled) {
                // VerboseData is the lowest level so that is will not generate too much ETW activity.
                AFETWTrace.Write("ArchiveQueryGetChunk process page, items count (current chunk): {0}", chunk.Count);
            }
        }
        #endregion

        #region GetSummaries
        /// <summary>
        /// Bulk summary query across the list's streams; its parameter order puts summariesType and
        /// calculationBasis before isReverse, unlike the single-stream summary wrappers, so
        /// positional arguments must follow this order.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IEnumerable<PISummaryResultWrapper>> StreamListGetSummaries(this MDA.StreamList streamList, IReadOnlyList<DateTime> times, IReadOnlyList<Int32> intervals, MDA.SummariesType summariesType, MDA.CalculationBasis calculationBasis, bool isReverse, MDA.BulkQueryConfiguration config, MDA.ISummaryResultFactory<PISummaryResultWrapper> summaryResultFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetSummaries, streamList.Count, times.Count, intervals.Count, summariesType, calculationBasis, isReverse, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetSummaries(times, intervals, summariesType, calculationBasis, isReverse, config, summaryResultFactory);
            }
        }

        /// <summary>
        /// Filtered bulk summary reaching the GetSummaries overload that takes filterExpression
        /// after isReverse.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IEnumerable<PISummaryResultWrapper>> StreamListGetFilteredSummaries(this MDA.StreamList streamList, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, MDA.SummariesType summariesType, MDA.CalculationBasis calculationBasis, bool isReverse, string filterExpression, MDA.BulkQueryConfiguration config, MDA.ISummaryResultFactory<PISummaryResultWrapper> summaryResultFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetFilteredSummaries, streamList.Count, times.Count, intervals.Count, summariesType, calculationBasis, isReverse, filterExpression, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetSummaries(times, intervals, summariesType, calculationBasis, isReverse, filterExpression, config, summaryResultFactory);
            }
        }

        /// <summary>
        /// Bulk summary with separate filterTimes and filterIntervals; their counts and the chunk
        /// settings are all logged, so each must be non-null when tracing is on.
        /// </summary>
        internal static MDA.BulkArchiveQuery<IEnumerable<PISummaryResultWrapper>> StreamListGetFilteredSummaries(this MDA.StreamList streamList, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, MDA.SummariesType summariesType, MDA.CalculationBasis calculationBasis, bool isReverse, string filterExpression, IReadOnlyList<DateTime> filterTimes, IReadOnlyList<int> filterIntervals, MDA.BulkQueryConfiguration config, MDA.ISummaryResultFactory<PISummaryResultWrapper> summaryResultFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetFilteredSummaries_WithFilterTimesAndIntervals, streamList.Count, times.Count, intervals.Count, summariesType, calculationBasis, isReverse, filterExpression, filterTimes.Count, filterIntervals.Count, config.ChunkMode, config.ChunkSize);
                }
                return streamList.GetSummaries(times, intervals, summariesType, calculationBasis, isReverse, filterExpression, filterTimes, filterIntervals, config, summaryResultFactory);
            }
        }
        #endregion
        #endregion

        // Event Methods 
        #region Event.GetAnnotation
        internal static Object EventGetAnnotation(MDA.ClientChannel channel, MDA.Event piEvent) {
            // The channel is only written to the trace; the annotation itself is read from piEvent
            // alone.
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Event_GetAnnotation, channel);
                }
                return piEvent.GetAnnotation();
            }
        }
        #endregion

        #region Events.GetAnnotations Method
        /// <summary>
        /// Reads annotations for all piEvents through the static
        /// EventListExtensions.GetAnnotations, called directly rather than as an extension method;
        /// channel again appears only in the trace.
        /// </summary>
        internal static IReadOnlyList<Object> EventsGetAnnotation(MDA.ClientChannel channel, IReadOnlyList<MDA.Event> piEvents) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Events_GetAnnotation, channel, piEvents.Count);
                }
                return MDA.EventListExtensions.GetAnnotations(piEvents);
            }
        }

        /// <summary>
        /// Writes the events through channel and returns the library's per-event operation status;
        /// channel and event count are logged before the write starts.
        /// </summary>
        internal static MDA.OperationStatus<MDA.Event> EventsWrite(this MDA.Events piEvents, MDA.ClientChannel channel) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Events_Write, channel, piEvents.Count);
                }
                return piEvents.Write(channel);
            }
        }

        /// <summary>
        /// Async write that checks ct once, after tracing and before the write starts; the token is
        /// not passed to WriteAsync, so cancellation requested after that point does not stop the
        /// write.
        /// </summary>
        internal static async Task<MDA.OperationStatus<MDA.Event>> EventsWriteAsync(this MDA.Events piEvents, MDA.ClientChannel channel, CancellationToken ct) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Events_Write_Async, channel, piEvents.Count);
                }
                // Throws OperationCanceledException if cancellation was already requested, so no
                // write is issued, and the trace region still closes through the using block.
                ct.ThrowIfCancellationRequested();
                return await piEvents.WriteAsync(channel).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sends the events into an MDA.Buffer rather than a channel, always with
        /// BufferDataCallType.Send, and returns nothing, so no status reaches the caller from this
        /// wrapper.
        /// </summary>
        internal static void EventsWriteBuffer(this MDA.Events piEvents, MDA.Buffer buffer) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Events_WriteBuffer, buffer, piEvents.Count);
                }
                piEvents.Write(buffer, OSIsoft.PI.Net.BufferDataCallType.Send);
            }
        }

        #endregion

        #region Stream extension methods
        /// <summary>
        /// Reads the attributes named in attrList and returns them as the dictionary the factory
        /// builds; only the number of requested attributes is logged.
        /// </summary>
        internal static IDictionary<string, Object> StreamGetAttributes(this MDA.Stream stream, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamAttributeFactory<IDictionary<string, Object>> streamAttributeFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetAttributes_WithAttrList, stream.ID, attrList.Count);
                }
                return stream.GetAttributes(attrList, streamAttributeFactory);
            }
        }

        /// <summary>
        /// Reads all attributes through GetAllAttributes; it is told apart from the overload above
        /// by the missing attrList.
        /// </summary>
        internal static IDictionary<string, Object> StreamGetAttributes(this MDA.Stream stream, MDA.StreamAttributeFactory<IDictionary<string, Object>> streamAttributeFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_GetAllAttributes, stream.ID);
                }
                return stream.GetAllAttributes(streamAttributeFactory);
            }
        }

        /// <summary>
        /// Writes the given attribute values to the stream and returns the library's
        /// StreamOperationStatus for the caller to inspect.
        /// </summary>
        internal static MDA.StreamOperationStatus StreamSetAttributes(this MDA.Stream stream, IDictionary<MDA.StreamAttributeIdentifier, Object> attrList) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_SetAttributes, stream.ID, attrList.Count);
                }
                return stream.SetAttributes(attrList);
            }
        }

        /// <summary>
        /// Creates a stream with no attribute dictionary; only the channel and name are logged.
        /// </summary>
        internal static MDA.Stream StreamCreateStream(MDA.ClientChannel channel, string streamName) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_CreateStream, channel, streamName);
                }
                // The cast gives null a static type so the call binds to the CreateStream overload
                // that takes an attribute dictionary.
                return MDA.Stream.CreateStream(channel, streamName, (IDictionary<MDA.StreamAttributeIdentifier, Object>)null);
            }
        }

        /// <summary>
        /// attrList must be non-null when tracing is on because its Count is logged; the
        /// two-argument overload covers creating a stream without attributes.
        /// </summary>
        internal static MDA.Stream StreamCreateStream(MDA.ClientChannel channel, string streamName, IDictionary<MDA.StreamAttributeIdentifier, Object> attrList) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_CreateStream_WithAttrList, channel, streamName, attrList.Count);
                }
                return MDA.Stream.CreateStream(channel, streamName, attrList);
            }
        }

        /// <summary>
        /// Delete Stream 
        /// </summary>
        /// <param name="channel">Channel to MDA ACE Service</param>
        /// <param name="streamName">Name of stream</param>
        internal static void StreamDeleteStream(MDA.ClientChannel channel, String streamName) {
            // Deletes by name through the static Stream.DeleteStream; since nothing is returned,
            // any failure the library reports can reach the caller only as an exception.
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_DeleteStream, channel, streamName);
                }
                MDA.Stream.DeleteStream(channel, streamName);
            }
        }

        /// <summary>
        /// Builds an MDA.Stream object for a stream ID through the Stream constructor; the trace
        /// key names this a new stream.
        /// </summary>
        internal static MDA.Stream StreamGetStream(MDA.ClientChannel channel, int streamId) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_NewStream_WithId, channel, streamId);
                }
                return new MDA.Stream(channel, streamId);
            }
        }

        /// <summary>
        /// Same as the ID overload but addresses the stream by name.
        /// </summary>
        internal static MDA.Stream StreamGetStream(MDA.ClientChannel channel, string streamName) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_Stream_NewStream_WithName, channel, streamName);
                }
                return new MDA.Stream(channel, streamName);
            }
        }
        #endregion

        #region StreamDirectory extension methods

        #region FindStreams

        /// <summary>
        /// Synchronous name-filter search returning PIPoint objects built by streamFactory; the
        /// library call also receives a fixed 10000 as its last argument, as do the other directory
        /// and list-attribute calls below.
        /// </summary>
        internal static IEnumerable<PIPoint> StreamDirectoryFindStreams(MDA.ClientChannel channel, string nameFilter, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamFactory<PIPoint> streamFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_FindStreams_WithNameFilter, channel, nameFilter, attrList.Count);
                }
                return MDA.StreamDirectory.FindStreams(channel, nameFilter, attrList, streamFactory, 10000);
            }
        }

        /// <summary>
        /// Async version: FindStreamsAsync yields a sequence of page tasks, which
        /// ProcessMDAStreamResult awaits in order under ct and gathers into one list, so the caller
        /// gets all matches together rather than a lazy sequence.
        /// </summary>
        internal static async Task<IList<PIPoint>> StreamDirectoryFindStreamsAsync(MDA.ClientChannel channel, string nameFilter, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamFactory<PIPoint> streamFactory, CancellationToken ct) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_FindStreams_WithNameFilter, channel, nameFilter, attrList.Count);
                }
                return await PIMDAHelper.ProcessMDAStreamResult(MDA.StreamDirectory.FindStreamsAsync(channel, nameFilter, attrList, streamFactory, 10000), ct).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Adds a sourceFilter to the name filter; both filter strings are logged as given.
        /// </summary>
        internal static IEnumerable<PIPoint> StreamDirectoryFindStreams(MDA.ClientChannel channel, string nameFilter, string sourceFilter, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamFactory<PIPoint> streamFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_FindStreams_WithNameFilterAndSourceFilter, channel, nameFilter, sourceFilter, attrList.Count);
                }
                return MDA.StreamDirectory.FindStreams(channel, nameFilter, sourceFilter, attrList, streamFactory, 10000);
            }
        }

        /// <summary>
        /// Async name-and-source search, collected into one list by ProcessMDAStreamResult.
        /// </summary>
        internal static async Task<IList<PIPoint>> StreamDirectoryFindStreamsAsync(MDA.ClientChannel channel, string nameFilter, string sourceFilter, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamFactory<PIPoint> streamFactory, CancellationToken ct) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_FindStreams_WithNameFilterAndSourceFilter, channel, nameFilter, sourceFilter, attrList.Count);
                }
                return await PIMDAHelper.ProcessMDAStreamResult(MDA.StreamDirectory.FindStreamsAsync(channel, nameFilter, sourceFilter, attrList, streamFactory, 10000), ct).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Query-based search; the trace omits the query contents and logs only the channel and
        /// attribute count.
        /// </summary>
        internal static IEnumerable<PIPoint> StreamDirectoryFindStreams(MDA.ClientChannel channel, MDA.StreamQuery mdaQuery, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamFactory<PIPoint> streamFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_FindStreams_WithStreamQuery, channel, attrList.Count);
                }
                return MDA.StreamDirectory.FindStreams(channel, mdaQuery, attrList, streamFactory, 10000);
            }
        }

        /// <summary>
        /// Async query-based search, gathering every returned page into one list before returning.
        /// </summary>
        internal static async Task<IList<PIPoint>> StreamDirectoryFindStreamsAsync(MDA.ClientChannel channel, MDA.StreamQuery mdaQuery, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamFactory<PIPoint> streamFactory, CancellationToken ct) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_FindStreams_WithStreamQuery, channel, attrList.Count);
                }
                return await PIMDAHelper.ProcessMDAStreamResult(MDA.StreamDirectory.FindStreamsAsync(channel, mdaQuery, attrList, streamFactory, 10000), ct).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs a list of queries in one directory call; the trace logs how many queries and
        /// attributes were requested.
        /// </summary>
        internal static IEnumerable<PIPoint> StreamDirectoryFindStreams(MDA.ClientChannel channel, IList<MDA.StreamQuery> mdaQueryList, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamFactory<PIPoint> streamFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_FindStreams_WithStreamQueryList, channel, mdaQueryList.Count, attrList.Count);
                }
                return MDA.StreamDirectory.FindStreams(channel, mdaQueryList, attrList, streamFactory, 10000);
            }
        }

        /// <summary>
        /// Async multi-query search whose page results are merged in page order by
        /// ProcessMDAStreamResult.
        /// </summary>
        internal static async Task<IList<PIPoint>> StreamDirectoryFindStreamsAsync(MDA.ClientChannel channel, IList<MDA.StreamQuery> mdaQueryList, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamFactory<PIPoint> streamFactory, CancellationToken ct) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_FindStreams_WithStreamQueryList, channel, mdaQueryList.Count, attrList.Count);
                }
                return await PIMDAHelper.ProcessMDAStreamResult(MDA.StreamDirectory.FindStreamsAsync(channel, mdaQueryList, attrList, streamFactory, 10000), ct).ConfigureAwait(false);
            }
        }

        #endregion

        #region GetStreams
        /// <summary>
        /// Looks up streams by name; names is not counted for the trace, so it is enumerated only
        /// by the library.
        /// </summary>
        internal static IEnumerable<PIPoint> StreamDirectoryGetStreams(MDA.ClientChannel channel, IEnumerable<string> names, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamFactory<PIPoint> streamFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_GetStreams, channel, attrList.Count);
                }
                return MDA.StreamDirectory.GetStreams(channel, names, attrList, streamFactory, 10000);
            }
        }

        /// <summary>
        /// Async lookup by names, gathering all pages into one list under ct.
        /// </summary>
        internal static async Task<IList<PIPoint>> StreamDirectoryGetStreamsAsync(MDA.ClientChannel channel, IEnumerable<string> names, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamFactory<PIPoint> streamFactory, CancellationToken ct) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_GetStreams, channel, attrList.Count);
                }
                return await PIMDAHelper.ProcessMDAStreamResult(MDA.StreamDirectory.GetStreamsAsync(channel, names, attrList, streamFactory, 10000), ct).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Overload keyed by integer IDs; it logs under the same GetStreams key as the name
        /// overload, so traces do not show which one ran.
        /// </summary>
        internal static IEnumerable<PIPoint> StreamDirectoryGetStreams(MDA.ClientChannel channel, IEnumerable<int> ids, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamFactory<PIPoint> streamFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_GetStreams, channel, attrList.Count);
                }
                return MDA.StreamDirectory.GetStreams(channel, ids, attrList, streamFactory, 10000);
            }
        }

        /// <summary>
        /// Async lookup by IDs, collected through ProcessMDAStreamResult like the other async
        /// directory calls.
        /// </summary>
        internal static async Task<IList<PIPoint>> StreamDirectoryGetStreamsAsync(MDA.ClientChannel channel, IEnumerable<int> ids, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamFactory<PIPoint> streamFactory, CancellationToken ct) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_GetStreams, channel, attrList.Count);
                }
                return await PIMDAHelper.ProcessMDAStreamResult(MDA.StreamDirectory.GetStreamsAsync(channel, ids, attrList, streamFactory, 10000), ct).ConfigureAwait(false);
            }
        }
        #endregion

        #region FindStreamIds
        /// <summary>
        /// Unlike the other directory wrappers this returns the library's page tasks without
        /// awaiting them, so the trace region closes before any page is read; the result has
        /// exactly the type ProcessMDAStreamResult takes, letting a caller gather all IDs into one
        /// list.
        /// </summary>
        internal static IEnumerable<Task<IEnumerable<int>>> StreamDirectoryFindStreamIds(MDA.ClientChannel channel, IList<MDA.StreamQuery> mdaQueryList) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamDirectory_FindStreamIds_WithStreamQueryList, channel, mdaQueryList.Count);
                }
                // pageSize is passed here where the other directory calls pass 10000.
                return MDA.StreamDirectory.FindStreamIdsAsync(channel, mdaQueryList, pageSize);
            }
        }
        #endregion

        #endregion

        #region StreamList extension methods

        /// <summary>
        /// Reads the listed attributes for the list's streams, one dictionary per stream as built
        /// by the factory; the sequence comes straight from the library.
        /// </summary>
        internal static IEnumerable<IDictionary<string, Object>> GetAttributesStreams(this MDA.StreamList streamList, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamAttributeFactory<IDictionary<string, Object>> streamAttributeFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetAttributes_WithAttrList, streamList.Count, attrList.Count);
                }
                return streamList.GetAttributes(attrList, streamAttributeFactory, 10000);
            }
        }

        /// <summary>
        /// Async form whose page tasks are awaited in order and merged into one list before
        /// returning.
        /// </summary>
        internal static async Task<IEnumerable<IDictionary<string, Object>>> GetAttributesStreamsAsync(this MDA.StreamList streamList, IList<MDA.StreamAttributeIdentifier> attrList, MDA.StreamAttributeFactory<IDictionary<string, Object>> streamAttributeFactory, CancellationToken ct) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetAttributes_WithAttrList, streamList.Count, attrList.Count);
                }
                return await PIMDAHelper.ProcessMDAStreamResult(streamList.GetAttributesAsync(attrList, streamAttributeFactory, 10000), ct).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads all attributes for the list's streams through GetAllAttributes, logging only the
        /// stream count.
        /// </summary>
        internal static IEnumerable<IDictionary<string, Object>> GetAttributesStreams(this MDA.StreamList streamList, MDA.StreamAttributeFactory<IDictionary<string, Object>> streamAttributeFactory) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetAttributes, streamList.Count);
                }
                return streamList.GetAllAttributes(streamAttributeFactory, 10000);
            }
        }

        /// <summary>
        /// Async all-attribute read, collected into one list through ProcessMDAStreamResult under
        /// ct.
        /// </summary>
        internal static async Task<IEnumerable<IDictionary<string, Object>>> GetAttributesStreamsAsync(this MDA.StreamList streamList, MDA.StreamAttributeFactory<IDictionary<string, Object>> streamAttributeFactory, CancellationToken ct) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_GetAttributes, streamList.Count);
                }
                return await PIMDAHelper.ProcessMDAStreamResult(streamList.GetAllAttributesAsync(streamAttributeFactory, 10000), ct).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Applies per-stream attribute changes keyed by stream name and returns only the status;
        /// the out-parameter overload further down also returns a StreamList.
        /// </summary>
        internal static MDA.StreamOperationStatus EditStreams(MDA.ClientChannel channel, IDictionary<string, IDictionary<MDA.StreamAttributeIdentifier, Object>> attrList) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_EditStreams, channel, attrList.Count, attrList.Count);
                }
                return MDA.StreamList.EditStreams(channel, attrList);
            }
        }

        /// <summary>
        /// Creates streams for each name with no attributes; the new StreamList is returned and the
        /// library's status comes back through status.
        /// </summary>
        internal static MDA.StreamList CreateStreams(MDA.ClientChannel channel, IEnumerable<string> names, out MDA.StreamOperationStatus status) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_CreateStreams, channel);
                }
                return MDA.StreamList.CreateStreams(channel, names, out status);
            }
        }

        /// <summary>
        /// Creates the named streams, each given the same attribute dictionary, with the status
        /// returned through the out parameter.
        /// </summary>
        internal static MDA.StreamList CreateStreams(MDA.ClientChannel channel, IEnumerable<string> names, IDictionary<MDA.StreamAttributeIdentifier, Object> attrList, out MDA.StreamOperationStatus status) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_CreateStreams_WithNamesAndAttrList, channel, attrList.Count);
                }
                return MDA.StreamList.CreateStreams(channel, names, attrList, out status);
            }
        }

        /// <summary>
        /// Creates streams whose names are the dictionary keys, each with its own attribute
        /// dictionary as value.
        /// </summary>
        internal static MDA.StreamList CreateStreams(MDA.ClientChannel channel, IDictionary<string, IDictionary<MDA.StreamAttributeIdentifier, Object>> attrList, out MDA.StreamOperationStatus status) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_CreateStreams_WithAttrList, channel, attrList.Count);
                }
                return MDA.StreamList.CreateStreams(channel, attrList, out status);
            }
        }

        /// <summary>
        /// Edits streams keyed by name and returns the resulting StreamList as well as the status
        /// through the out parameter.
        /// </summary>
        internal static MDA.StreamList EditStreams(MDA.ClientChannel channel, IDictionary<string, IDictionary<MDA.StreamAttributeIdentifier, Object>> attrList, out MDA.StreamOperationStatus status) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_CreateStreams_WithAttrList, channel, attrList.Count);
                }
                return MDA.StreamList.EditStreams(channel, attrList, out status);
            }
        }

        /// <summary>
        /// Deletes the named streams in one call and returns the library's status; names is not
        /// counted for the trace.
        /// </summary>
        internal static MDA.StreamOperationStatus DeleteStreams(MDA.ClientChannel channel, IEnumerable<string> names) {
            using (var traceHandle = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data)) {
                if (traceHandle.IsTraced) {
                    traceHandle.Write(Properties.NonTranslatable.ETW_MDA_StreamList_DeleteStreams, channel);
                }
                return MDA.StreamList.DeleteStreams(channel, names);
            }
        }
        #endregion
        #region helper functions

        /// <summary>
        /// Turns a sequence of page tasks into one list: pages are awaited strictly one after
        /// another in sequence order, items are appended in the order each page yields them, and
        /// cancellation is checked before each page. Example: pages yielding 2, 0 and 3 items give
        /// a list of 5 with the first page's items first. An empty sequence gives an empty list.
        /// </summary>
        internal static async Task<IList<T>> ProcessMDAStreamResult<T>(this IEnumerable<Task<IEnumerable<T>>> mdaTasks, CancellationToken ct) {
            var result = new List<T>();

            // mdaTasks is enumerated once, here, so a lazily produced page sequence is consumed as
            // the loop advances.
            foreach (var page in mdaTasks) {
                // ct is checked only between pages: a page being awaited is not interrupted, and
                // items gathered so far are discarded with the local list when the exception is
                // thrown.
                ct.ThrowIfCancellationRequested();
                // ConfigureAwait(false) is applied per page so each continuation may resume on any
                // thread.
                var pageTask = page.ConfigureAwait(false);
                // Awaiting a faulted page rethrows its exception here, ending the whole collection
                // with no partial result.
                foreach (var item in await pageTask) {
                    result.Add(item);
                }
            }
            // Returned as IList<T>; the caller receives the List built here, already fully
            // populated.
            return result;
        }

        #endregion
    }
}
