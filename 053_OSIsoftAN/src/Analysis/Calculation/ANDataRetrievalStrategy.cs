/*
 * Splits a query time range into successive retrieval windows for a caller that alternates between
 * GetNextTimeRange and OnCompleted. NonPartialRange returns the whole range each time.
 * AdaptivePartialRange starts each window at the reported event horizon and doubles or halves the
 * window length depending on how many events the previous call returned. Any other mode steps
 * forward by the starting increment. Retrieval ends once the horizon reaches the range end.
 */
using System;
using System.Linq;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.Analysis.Calculation
{
    internal class ANDataRetrievalStrategy
    {
        private static readonly NLog.Logger _DataRetrievalLogger = ANLoggerExtensions.GetDataRetrievalLogger();

        /// <summary>
        /// Minimum time increment between time intervals
        /// </summary>
        internal static readonly TimeSpan MinIncrementTimespan = TimeSpan.FromMinutes(1);
        
        /// <summary>
        /// Upper limit for an adaptive increment that has been scaled up.
        /// </summary>
        internal static readonly TimeSpan MaxIncrementTimespan = TimeSpan.FromDays(30);
        
        /// <summary>
        /// Starting window used by the public constructor.
        /// </summary>
        internal static readonly TimeSpan DefaultIncrementTimespan = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Event-count band for one call: fewer than the minimum widens the next window, and more
        /// than the maximum narrows it.
        /// </summary>
        private const long DefaultMinEventsPerCall = 100000;
        private const long DefaultMaxEventsPerCall = 500000;

        private const int ScaleFactor = 2;

        private readonly long _minEventsPerCall;
        private readonly long _maxEventsPerCall;

        private readonly TimeSpan _startIncrement;
        private TimeSpan _currentIncrement;
        /// <summary>
        /// Set by OnCompleted. The next window starts here, and IsCompleted compares it with the
        /// range end.
        /// </summary>
        private AFTime? _eventHorizon;
        /// <summary>
        /// Non-null between GetNextTimeRange and OnCompleted, so a repeated request gets the same
        /// window.
        /// </summary>
        private AFTimeRange? _lastReturnedTimeRange;
        private long _lastRetrievalCount;
        private bool _isReset;

        public ANDataRetrievalStrategy(AFTimeRange timeRange, ANDataRetrievalMode mode) :
            this(timeRange, mode, DefaultIncrementTimespan, DefaultMinEventsPerCall, DefaultMaxEventsPerCall)
        {
        }

        internal ANDataRetrievalStrategy(AFTimeRange timeRange, ANDataRetrievalMode mode, TimeSpan incrementTimeSpan, long minEventsPerCall, long maxEventsPerCall)
        {
            this.QueryTimeRange = timeRange;
            this.Mode = mode;
            _startIncrement = incrementTimeSpan;
            _currentIncrement = _startIncrement;
            _minEventsPerCall = minEventsPerCall;
            _maxEventsPerCall = maxEventsPerCall;
        }

        public bool IsCompleted
        {
           get { return _eventHorizon.HasValue && _eventHorizon.Value >= this.QueryTimeRange.EndTime; }
        }

        public bool CanResetIncrement
        {
            get { return this.Mode == ANDataRetrievalMode.AdaptivePartialRange && _currentIncrement > _startIncrement; }
        }

        public ANDataRetrievalMode Mode { get; private set; }

        internal TimeSpan Increment { get { return _currentIncrement; } }

        private AFTimeRange QueryTimeRange { get; set; }

        /// <summary>
        /// Succeeds only in adaptive mode after the increment has grown past the start value. It
        /// clears the pending window, so the next GetNextTimeRange restarts from the current
        /// horizon with the start increment.
        /// </summary>
        public bool TryResetIncrement()
        {
            bool bResult = this.CanResetIncrement;
            if (bResult)
            {
                _DataRetrievalLogger.Debug("Resetting data retrieval increment from {0} to {1}...", _currentIncrement, _startIncrement);
                _isReset = true;
                _lastReturnedTimeRange = null;
            }
            return bResult;
        }

        public AFTimeRange GetNextTimeRange()
        {
            // Calling after the horizon has reached the range end throws.
            if (this.IsCompleted)
            {
                throw new InvalidOperationException();
            }

            if (_lastReturnedTimeRange.HasValue)
            {
                // the caller has not called OnCompleted() so we return the same time range that was previously returned.
                return _lastReturnedTimeRange.Value;
            }

            AFTimeRange result;

            if (this.Mode == ANDataRetrievalMode.NonPartialRange)
            {
                result = this.QueryTimeRange;
            }
            else
            {
                if (this.Mode == ANDataRetrievalMode.AdaptivePartialRange)
                {
                    // The first window, and the first one after a reset, uses the start increment,
                    // so no scaling is based on an old count.
                    if (!_eventHorizon.HasValue || _isReset)
                    {
                        SetCurrentIncrementToStartIncrement();
                    }
                    else if (_lastRetrievalCount < _minEventsPerCall)
                    {
                        // Doubles the increment up to the 30-day cap; for example, 10 minutes
                        // becomes 20 minutes.
                        TimeSpan scaledUpTimeSpan = TimeSpan.FromSeconds(ScaleFactor * _currentIncrement.TotalSeconds);
                        _currentIncrement = scaledUpTimeSpan <= MaxIncrementTimespan ? scaledUpTimeSpan : MaxIncrementTimespan;
                        _DataRetrievalLogger.Debug("Retrieved too few ({0}) events out of allowed {1}/per call. Scaling up retrieval by a factor of {2} to {3}...", _lastRetrievalCount, _minEventsPerCall, ScaleFactor, _currentIncrement);
                    }
                    else if (_lastRetrievalCount > _maxEventsPerCall)
                    {
                        // Halves the increment down to the 1-minute floor; for example, 10 minutes
                        // becomes 5 minutes.
                        TimeSpan scaledDownTimeSpan = TimeSpan.FromSeconds(_currentIncrement.TotalSeconds / ScaleFactor);
                        _currentIncrement = scaledDownTimeSpan >= MinIncrementTimespan ? scaledDownTimeSpan : MinIncrementTimespan;
                        _DataRetrievalLogger.Debug("Retrieved too many ({0}) events out of allowed {1}/per call. Scaling down retrieval by a factor of {2} to {3}...", _lastRetrievalCount, _maxEventsPerCall, ScaleFactor, _currentIncrement);
                    }
                }

                AFTime start = _eventHorizon.HasValue ? _eventHorizon.Value : this.QueryTimeRange.StartTime;
                AFTime end = start + _currentIncrement;
                // Clamps the window to the query end. For example, a start 5 minutes before the
                // end with a 10-minute increment gives a 5-minute window.
                end = end > this.QueryTimeRange.EndTime ? this.QueryTimeRange.EndTime : end;

                result = new AFTimeRange(start, end);
            }

            _lastReturnedTimeRange = result;

            return result;
        }

        private void SetCurrentIncrementToStartIncrement()
        {
            _currentIncrement = _startIncrement;
            _isReset = false;
            if (_DataRetrievalLogger.IsDebugEnabled)
            {
                _DataRetrievalLogger.Debug("Retrieving events for timerange {0} with increment {1}. Desirable event range [{2}-{3}]. ", this.QueryTimeRange, _currentIncrement, _minEventsPerCall, _maxEventsPerCall);
            }
        }

        /// <summary>
        /// Records where retrieval reached and how many events it returned, which drive IsCompleted
        /// and the next scaling decision. It also releases the pending window so the next call
        /// computes a new one.
        /// </summary>
        public void OnCompleted(AFTime eventHorizon, long eventCount)
        {
            _DataRetrievalLogger.Debug("Retrieved {0} events for time range {1}...", eventCount, _lastReturnedTimeRange);
            _eventHorizon = eventHorizon;
            _lastRetrievalCount = eventCount;
            _lastReturnedTimeRange = null;
        }
    }
}
