/*
 * Turns input data loaded through a manual data cache into a lazily produced sequence of
 * calculation event times. The abstract provider subscribes an observer to the cache, then its
 * enumerator repeatedly asks the cache to update from the last yielded time, turns any retrieval
 * errors into a wrapped exception, and yields whatever times the observer releases. The natural
 * observer collects timestamps of triggering inputs, while the periodic observer walks a periodic
 * time rule and ignores values. Both observers release events only after OnCompleted has recorded
 * an event horizon, and each GetEvents pass clears that horizon again. A separate sorted-set queue
 * holds scheduled times and hands them out in ascending order up to a bound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Class that accepts an <see cref="IANManualDataCache"/> object and provides an <see cref="IEnumerable"/> interface
    /// that produces the event times necessary to generate the calculated values following the rules of being triggered
    /// by the indicated input attributes. As data is passed to this object through the observer interface
    /// it caches the data and determines the next event due for calculation.
    /// </summary>
    internal abstract class ANManualDataProvider : IEnumerable<AFTime>
    {
        /// <summary>
        /// Caps how many per-attribute error messages go into one report; system and server errors
        /// are not counted against it.
        /// </summary>
        private const int MaxNumberOfErrors = 5;

        private IANManualDataCache _dataCache;
        private IANManualDataCacheObserver _observer;
        private IANStateCalculation _calculation;
        /// <summary>
        /// Passed to the first UpdateData call, then holds the last time yielded. Because it is a
        /// field, a new enumeration of the same provider resumes from it rather than starting over.
        /// </summary>
        private AFTime _lastEvaluatedTime = AFTime.MinValue;

        /// <summary>
        /// Constructor for ANManualDataProvider to take a data cache and enumerate 
        /// </summary>
        /// <param name="dataCache">Data cache containing data related to this series of calculation</param>
        public ANManualDataProvider(IANManualDataCache dataCache, IANManualDataCacheObserver observer, IANStateCalculation calculation)
        {
            if (dataCache == null)
            {
                throw new ArgumentNullException("dataCache");
            }
            if (observer == null)
            {
                throw new ArgumentNullException("observer");
            }

            _dataCache = dataCache;
            _observer = observer;
            // May be null; in that case every retrieval error, warnings included, is thrown from
            // the enumerator.
            _calculation = calculation;

            // Subscribing here lets the cache push values and completion horizons into the
            // observer that GetEnumerator later drains.
            _dataCache.Subscribe(observer);
        }
        
        /// <summary>
        /// Nothing runs until enumeration starts. Each pass updates the cache, handles errors, then
        /// yields the observer's released events; the loop ends only when the cache reports its
        /// update completed.
        /// </summary>
        public IEnumerator<AFTime> GetEnumerator()
        {
            while (!_dataCache.IsUpdateCompleted)
            {
                ANExceptionWrapper error = GetError(_dataCache.UpdateData(_lastEvaluatedTime));

                if (error != null)
                {
                    // Warnings with a calculation present are handed to the calculation and
                    // enumeration continues; anything else ends enumeration by throwing.
                    AFAnalysisException exception = error.ExceptionObject;

                    // If we have a calculation and the error is a warning that was delivered with a convertible error code,
                    // then we'll do the conversion and return the warning from the underlying calculations instead.
                    if (_calculation != null && exception.Severity == AFAnalysisErrorSeverity.Warning)
                    {
                        // The calculation is refreshed from the cache before the warning is
                        // recorded against it.
                        _calculation.UpdateDataItem(_dataCache);
                        _calculation.UpdateWarning(exception.ErrorCode, error);
                    }
                    else
                    {
                        throw error.ExceptionObject;
                    }
                }

                // The time is stored before each yield, so if the consumer stops early the next
                // UpdateData still starts from the last event actually handed out.
                foreach (AFTime eventTime in _observer.GetEvents())
                {
                    _lastEvaluatedTime = eventTime;
                    yield return eventTime;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Helper Method(s)

        /// <summary>
        /// Gets an <see cref="AFAnalysisException"/> object to communicate the first <see cref="Exception"/> that was
        /// encountered trying to retrieve the inputs for a calculation.
        /// </summary>
        /// <returns>
        /// If no exceptions are encountered a NULL value is returned, otherwise an appropriate error object representing
        /// the encountered <see cref="Exception"/> is returned.
        /// </returns>
        private static ANExceptionWrapper GetError(AFErrors<AFAttribute> errors)
        {
            ANExceptionWrapper exception = null;

            // A null error set means no error and a null return. Any non-null set produces a
            // wrapper, even when all its collections are empty.
            if (errors != null)
            {
                int errorCount = errors.Errors != null ? errors.Errors.Count : 0;
                // For example, 8 attribute errors give numberOfErrors 5 and a header line
                // reporting 5 of 8.
                int numberOfErrors = Math.Min(MaxNumberOfErrors, errorCount);

                StringBuilder messages = new StringBuilder();
                if (numberOfErrors < errorCount)
                {
                    messages.AppendLine(string.Format(LocalizedResources.N_ReportPartialErrorCount, numberOfErrors, errorCount));
                }

                // System and server errors are all listed, with no cap.
                foreach (KeyValuePair<PISystem, Exception> pair in errors.PISystemErrors)
                {
                    messages.AppendLine($"{pair.Key.Name}: {pair.Value.Message}");
                }

                foreach (KeyValuePair<PIServer, Exception> pair in errors.PIServerErrors)
                {
                    messages.AppendLine($"{pair.Key.Name}: {pair.Value.Message}");
                }

                if (errorCount > 0)
                {
                    // Take keeps the attribute list to the same cap used for the header count.
                    foreach (KeyValuePair<AFAttribute, Exception> pair in errors.Errors.Take(MaxNumberOfErrors))
                    {
                        messages.AppendLine($"{pair.Key.Name}: {pair.Value.Message}");
                    }
                }

                // HasErrors picks severity: Error ends enumeration, Warning can be absorbed by a
                // calculation.
                if (errors.HasErrors)
                {
                    exception = new ANExceptionWrapper(CalculationError.ErrorRetrievingDataForInputs, AFAnalysisErrorSeverity.Error, messages.ToString());
                }
                else
                {
                    exception = new ANExceptionWrapper(CalculationError.WarningRetrievingDataForInputs, AFAnalysisErrorSeverity.Warning, messages.ToString());
                }
            }

            return exception;
        }
        #endregion
    }

    /// <summary>
    /// Event times are the timestamps at which any triggering input has a value.
    /// </summary>
    internal class ANNaturalDataProvider : ANManualDataProvider
    {
        public ANNaturalDataProvider(IANManualDataCache dataCache, IEnumerable<AFAttribute> triggeringInputs, IANStateCalculation calculation = null)
            : base(dataCache, new EventObserver(triggeringInputs, dataCache.QueryTimeRange), calculation)
        {
        }

        /// <summary>
        /// Accumulates distinct trigger timestamps and releases them, sorted, only up to the last
        /// reported horizon.
        /// </summary>
        private class EventObserver : IANManualDataCacheObserver
        {
            private HashSet<AFAttribute> _triggeringInputs;
            private AFTimeRange _observerTimeRange;
            /// <summary>
            /// A set, so one timestamp seen on several triggering inputs produces a single event;
            /// created on first use.
            /// </summary>
            private HashSet<AFTime> _eligibleEvents;
            private AFTime? _lastReportedCompletion;
            /// <summary>
            /// High-water mark of released events; later values at or before it are dropped so no
            /// event is released twice.
            /// </summary>
            private AFTime? _lastReturnedTime;

            public EventObserver(IEnumerable<AFAttribute> triggeringInputs, AFTimeRange timeRange)
            {
                _triggeringInputs = new HashSet<AFAttribute>(triggeringInputs);
                _observerTimeRange = timeRange;
            }
            
            #region IANManualDataCacheObserver Methods...
            public IEnumerable<AFTime> GetEvents()
            {
                List<AFTime> returnableEvents = null;

                // Without a horizon nothing is released and pending timestamps stay queued.
                if (_lastReportedCompletion.HasValue)
                {
                    if (_eligibleEvents != null && _eligibleEvents.Count > 0)
                    {
                        // Filter values we are going to return
                        foreach (AFTime time in _eligibleEvents)
                        {
                            // Only times at or before the horizon are released. Example: pending
                            // {10, 20, 30} with horizon 25 returns 10 and 20, sets the mark to 20
                            // and keeps 30.
                            if (time <= _lastReportedCompletion.Value)
                            {
                                if (returnableEvents == null)
                                {
                                    returnableEvents = new List<AFTime>();
                                }

                                returnableEvents.Add(time);
                            }
                        }

                        if (returnableEvents != null)
                        {
                            // Sorting is needed because HashSet order is arbitrary and the last
                            // element must be the newest.
                            returnableEvents.Sort();
                            _lastReturnedTime = returnableEvents.Last();

                            // Remove all filtered values
                            foreach (AFTime time in returnableEvents)
                            {
                                _eligibleEvents.Remove(time);
                            }
                        }
                    }

                    // Cleared even when nothing was released, so each further pass needs a new
                    // OnCompleted call.
                    _lastReportedCompletion = null;
                }
                return returnableEvents ?? Enumerable.Empty<AFTime>();
            }
            
            public void OnCompleted(AFTime eventHorizon)
            {
                _lastReportedCompletion = eventHorizon;
            }

            public void OnNext(AFAttribute attribute, IEnumerable<AFValue> values)
            {
                if (_triggeringInputs.Contains(attribute))
                {
                    foreach (AFValue value in values)
                    {
                        AFTime valueTime = value.Timestamp;

                        // Both range bounds are inclusive.
                        if (valueTime >= _observerTimeRange.StartTime &&
                            valueTime <= _observerTimeRange.EndTime)
                        {
                            if (_lastReturnedTime.HasValue && 
                                valueTime <= _lastReturnedTime.Value)
                            {
                                continue;
                            }

                            if (_eligibleEvents == null)
                            {
                                _eligibleEvents = new HashSet<AFTime>();
                            }
                            _eligibleEvents.Add(valueTime);
                        }
                    }
                }
            }
            #endregion
        }
    }

    // ****************************Periodic data provider and observer classes ********************************
    internal class ANPeriodicDataProvider : ANManualDataProvider
    {
        /// <summary>
        /// Event times are the end times of a periodic time rule's events inside the cache's query
        /// range.
        /// </summary>
        public ANPeriodicDataProvider(IANManualDataCache dataCache, AFTimeRule timeRule, IANStateCalculation calculation = null)
            : base(dataCache, new PeriodicObserver(timeRule, dataCache.QueryTimeRange), calculation)
        {
        }

        /// <summary>
        /// Ignores incoming values; events come from stepping the time rule forward from its
        /// cursor.
        /// </summary>
        private class PeriodicObserver : IANManualDataCacheObserver
        {
            private AFTimeRule _timeRule;
            private AFTimeRange _observerTimeRange;
            private AFTime _lastReturnedTime;
            private AFTime? _lastReportedCompletionTime;
            /// <summary>
            /// Captured once at construction, so no event ending after this moment is ever
            /// released, however long the observer lives.
            /// </summary>
            private readonly AFTime _fixedNow = AFTime.Now;

            public PeriodicObserver(AFTimeRule timeRule, AFTimeRange timeRange)
            {
                // Only a periodic rule is accepted; a null rule also throws.
                if (timeRule == null || timeRule.PlugIn.ID != Constants.TimeRuleIDs.Periodic)
                {
                    throw new ArgumentException("Incompatible timerule.");
                }

                _timeRule = timeRule;
                _observerTimeRange = timeRange;

                // Falls back to one tick when the rule's period cannot be found.
                TimeSpan period = TimeRuleHelper.TryGetCharacteristicPeriod(_timeRule, out TimeSpan charPeriod)
                                  ? charPeriod : new TimeSpan(ticks: 1); // default to 1 tick if we can't get the period
                // Starting one period before the range start lets the first step find an event
                // ending at the start itself; near MinValue the start is used unchanged to avoid
                // going below it.
                _lastReturnedTime = _observerTimeRange.StartTime > AFTime.MinValue + period ? _observerTimeRange.StartTime - period : _observerTimeRange.StartTime;
            }

            #region IANManualDataCacheObserver Methods...

            public IEnumerable<AFTime> GetEvents()
            {
                if (_lastReportedCompletionTime.HasValue)
                {
                    // This is an iterator, so the rule is stepped only as the caller enumerates,
                    // and the horizon is cleared only after the walk ends.
                    AFTimeRuleEvent nextEvent = _timeRule.GetNextEvent(_lastReturnedTime);
                    while (IsValidEvent (nextEvent))
                    {
                        AFTime eventEndTime = nextEvent.EndTime;
                        _lastReturnedTime = eventEndTime;

                        nextEvent = _timeRule.GetNextEvent(_lastReturnedTime);
                        // Events ending before the range start still advance the cursor but are
                        // not yielded.
                        if (eventEndTime < _observerTimeRange.StartTime)
                        {
                            continue;
                        }

                        yield return eventEndTime;
                    }

                    _lastReportedCompletionTime = null;
                }
            }

            public void OnNext(AFAttribute attribute, IEnumerable<AFValue> values)
            {
                // no-op
            }

            public void OnCompleted(AFTime eventHorizon)
            {
                _lastReportedCompletionTime = eventHorizon;
            }

            /// <summary>
            /// An event is released only when its end is no later than the horizon, the range end
            /// and the fixed now.
            /// </summary>
            private bool IsValidEvent(AFTimeRuleEvent newEvent)
            {
                return newEvent != null &&
                       newEvent.EndTime <= _lastReportedCompletionTime.Value &&
                       newEvent.EndTime <= _observerTimeRange.EndTime &&
                       newEvent.EndTime <= _fixedNow;
            }
            
            #endregion
        }
    }

    #region ANScheduledEventsQueue class
    /// <summary>
    /// Holds scheduled times in ascending order without duplicates. When additions are disallowed,
    /// AddEventToQueue silently ignores every call, so the queue stays empty.
    /// </summary>
    internal class ANScheduledEventsQueue
    {
        private bool _allowAdditions;

        /// <summary>
        /// Queue is a set because removing the front doesn't remove duplicate events
        /// that may be waiting. Always returns the lowest value.
        /// </summary>
        private SortedSet<AFTime> _scheduledEventQueue = new SortedSet<AFTime>();

        #region Constructor(s)

        public ANScheduledEventsQueue(bool allowAdditions)
        {
            _allowAdditions = allowAdditions;
        }

        #endregion
        
        public int ScheduledEventCount
        {
            get
            {
                return _scheduledEventQueue.Count;
            }
        }
        
        public void AddEventToQueue(AFTime time)
        {
            if (_allowAdditions)
            {
                _scheduledEventQueue.Add(time);
            }
        }

        /// <summary>
        /// Each time is removed just before it is yielded, so stopping the enumeration early leaves
        /// later times queued. Example: {1, 3, 5} with bound 3 yields 1 and 3 and leaves 5.
        /// </summary>
        public IEnumerable<AFTime> ScheduledEventsLessThanOrEqual(AFTime time)
        {
            while (_scheduledEventQueue.Count > 0)
            {
                AFTime topEvent = _scheduledEventQueue.First();
                if (topEvent > time)
                {
                    break;
                }

                _scheduledEventQueue.Remove(topEvent);
                yield return topEvent;
            }
        }
    }
    #endregion
}
