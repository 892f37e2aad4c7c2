/*
 * Holds per-pipe state for a data pipe: a unique identifier for tracing, the time of the latest
 * query, the event horizon settings, and a tree of timing statistics for updates. The horizon mode
 * and suspended-signup flag can be changed only until LockSignupConfiguration is called, while the
 * offset stays changeable. Timing works as a stack: DefineUpdateTimer opens a section and returns
 * an UpdateTimer, disposing it closes the section into its parent, and ResetDataPipeStatistics
 * collects the finished tree and stops the clock. Trace regions written along the way carry the
 * pipe identifier.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Data
{
    internal class AFDataPipeContext
    {
        /// <summary>
        /// Shared by all contexts and incremented with Interlocked so concurrent constructors get
        /// distinct identifiers, the first being 1.
        /// </summary>
        private static int _dataPipeIdCounter;

        private readonly int _dataPipeId;
        /// <summary>
        /// Formatted once with the invariant culture for use in every trace prefix.
        /// </summary>
        private readonly string _dataPipeIdString;
        /// <summary>
        /// Stays at AFTime.MinValue until UpdateQueryTime is first called.
        /// </summary>
        private AFTime _queryTime = AFTime.MinValue;
        private TimeSpan _eventHorizonOffset = TimeSpan.Zero;
        /// <summary>
        /// Value used for horizon math: the requested offset clamped to zero, or zero in
        /// end-of-stream mode; recomputed by UpdateEventHorizon.
        /// </summary>
        private TimeSpan _effectiveEventHorizonOffset = TimeSpan.Zero;

        private AFEventHorizonMode _eventHorizonMode;
        private bool _isEventHorizonOffset;
        private bool _isSuspendedSignupEnabled;

        /// <summary>
        /// Set by LockSignupConfiguration; once true, the horizon mode and suspended-signup setting
        /// can no longer change.
        /// </summary>
        private bool _hasSignups;

        /// <summary>
        /// The bottom entry collects top-level sections for the whole update; each entry above it
        /// collects the children of one open UpdateTimer.
        /// </summary>
        private readonly Stack<List<AFDataPipeStatistics>> _dataPipeStatisticsSubSections = new Stack<List<AFDataPipeStatistics>>();
        /// <summary>
        /// Keeps a popped list that stayed empty so the next timer can reuse it; only empty lists
        /// are kept, because non-empty ones are wrapped by read-only views inside the finished
        /// statistics.
        /// </summary>
        private List<AFDataPipeStatistics> _emptyListForReuse;
        /// <summary>
        /// Null between updates; started by the first DefineUpdateTimer and cleared by
        /// ResetDataPipeStatistics.
        /// </summary>
        private Stopwatch _updateStopwatch;

        public AFDataPipeContext()
        {
            _dataPipeId = Interlocked.Increment(ref _dataPipeIdCounter);
            _dataPipeIdString = _dataPipeId.ToString(CultureInfo.InvariantCulture);
        }

        public bool IsEventHorizonOffset => _isEventHorizonOffset;

        public bool IsSuspendedSignupEnabled
        {
            get { return _isSuspendedSignupEnabled; }
            set
            {
                if (_hasSignups)
                {
                    throw new InvalidOperationException(Resources.ERR_IsSuspendedSignupEnabledCannotBeChangedAfterInitialSignups);
                }
                else
                {
                    _isSuspendedSignupEnabled = value;
                }
            }
        }

        public TimeSpan EffectiveEventHorizonOffset => _effectiveEventHorizonOffset;

        public TimeSpan EventHorizonOffset
        {
            get { return _eventHorizonOffset; }
            set
            {
                // Negative offsets are rejected; zero is allowed and turns the horizon offset off.
                if (value.TotalMilliseconds < 0)
                {
                    throw new ArgumentException(Resources.ERR_EVENTHORIZONOFFSET_CANNOT_BE_NEGATIVE);
                }
                _eventHorizonOffset = value;
                UpdateEventHorizon();
            }
        }

        public AFEventHorizonMode EventHorizonMode
        {
            get { return _eventHorizonMode; }
            set
            {
                if (_hasSignups)
                {
                    throw new InvalidOperationException(Resources.ERR_EVENTHORIZONOFFSET_CANNOT_BE_CHANGED_AFTER_SIGNUP);
                }
                _eventHorizonMode = value;
                // Recomputes the effective offset, since end-of-stream mode ignores the configured
                // offset.
                UpdateEventHorizon();
            }
        }

        public bool IsEndOfStreamPipe => _eventHorizonMode == AFEventHorizonMode.EndOfStream;
        
        public DataPipeOperation CurrentOperation { get; set; }

        internal string DataPipeIdentifier => _dataPipeIdString;

        public AFTime GetQueryTime()
        {
            return _queryTime;
        }

        public AFTime GetQueryEventHorizon()
        {
            if (_eventHorizonMode == AFEventHorizonMode.EndOfStream)
            {
                return AFTime.MaxValue;
            }
            // For example, a query time of 10:00:00 with an effective offset of 5 minutes gives a
            // horizon of 10:05:00; with a zero offset the horizon equals the query time.
            return _queryTime + EffectiveEventHorizonOffset;
        }

        public AFTime UpdateQueryTime()
        {
            // The same time is returned by GetQueryTime and used by GetQueryEventHorizon until the
            // next call here.
            _queryTime = AFTime.Now;
            return _queryTime;
        }

        public void LockSignupConfiguration()
        {
            _hasSignups = true;
        }

        /// <summary>
        /// Measures one nested section; it must be created through DefineUpdateTimer, which starts
        /// the clock and pushes the list this timer's children are added to.
        /// </summary>
        internal class UpdateTimer : IDisposable
        {
            private readonly string _description;
            private readonly AFDataPipeContext _dataPipeContext;
            private TimeSpan _startOffset;
            private readonly AFETWTraceRegion _traceHandle;

            internal UpdateTimer(AFDataPipeContext dataPipeContext, string description)
            {
                _dataPipeContext = dataPipeContext;
                _description = description;
                // Stays -1 unless the caller sets it, and is reported as given.
                EventCount = -1;
                AFETWTraceBuffer beginTraceBuffer;
                _traceHandle = _dataPipeContext.TraceRegion(out beginTraceBuffer);
                if (beginTraceBuffer != null)
                {
                    beginTraceBuffer.Append("update: ");
                    beginTraceBuffer.Append(_description);
                    beginTraceBuffer.Flush();
                }
                // The start is an offset on the shared stopwatch, so nested timers all measure
                // against one clock.
                _startOffset = _dataPipeContext.UpdateStopwatchElapsed;
            }

            public int EventCount { get; set; }

            public void Dispose()
            {
                var elapsed = _dataPipeContext.UpdateStopwatchElapsed - _startOffset;
                var endTraceBuffer = _traceHandle.GetEndRegionBuffer();
                if (endTraceBuffer != null)
                {
                    endTraceBuffer.Append("EventCount=");
                    endTraceBuffer.Append(EventCount.ToString(CultureInfo.InvariantCulture));
                    endTraceBuffer.Flush();
                }
                // Closing pops whatever list is on top of the stack, so timers must be disposed
                // exactly once and innermost first.
                _dataPipeContext.CloseUpdateTimer(_description, elapsed, EventCount);
            }
        }

        public UpdateTimer DefineUpdateTimer(string description)
        {
            // First timer of an update: the stopwatch must not already be running, and a root list
            // is pushed beneath this timer's own list to receive top-level sections.
            if (_dataPipeStatisticsSubSections.Count == 0)
            {
                if (_updateStopwatch == null)
                {
                    _updateStopwatch = Stopwatch.StartNew();
                }
                else
                {
                    throw new InvalidOperationException(Resources.ERR_UpdateTimerStateInvalid_ExpectedNull);
                }

                _dataPipeStatisticsSubSections.Push(new List<AFDataPipeStatistics>());
            }
            else if (_updateStopwatch == null)
            {
                // A nested timer with no running stopwatch means the stack and the clock are out
                // of step.
                throw new InvalidOperationException(Resources.ERR_UpdateTimerStateInvalid_ExpectedNull);
            }

            if (_emptyListForReuse == null)
            {
                _dataPipeStatisticsSubSections.Push(new List<AFDataPipeStatistics>());
            }
            else
            {
                _dataPipeStatisticsSubSections.Push(_emptyListForReuse);
                _emptyListForReuse = null;
            }

            return new UpdateTimer(this, description);
        }

        /// <summary>
        /// Both elapsed properties throw when no update is being timed, that is before the first
        /// DefineUpdateTimer or after ResetDataPipeStatistics.
        /// </summary>
        private TimeSpan UpdateStopwatchElapsed
        {
            get
            {
                if (_updateStopwatch == null)
                {
                    throw new InvalidOperationException("Can't read stopwatch without timer defined");
                }
                return _updateStopwatch.Elapsed;
            }
        }

        public TimeSpan UpdateElapsedTime
        {
            get
            {
                if (_updateStopwatch == null)
                {
                    throw new InvalidOperationException(Resources.ERR_UpdateTimerStateInvalid_ExpectedNonNull);
                }
                return _updateStopwatch.Elapsed;
            }
        }

        public void AddUpdateTimerSubItem(string description, TimeSpan duration, int eventCount)
        {
            var childStat = new AFDataPipeStatistics(description, duration, eventCount);
            // Adds to the innermost open timer; Stack.Peek throws InvalidOperationException when
            // no timer has been defined.
            _dataPipeStatisticsSubSections.Peek().Add(childStat);
        }

        private void CloseUpdateTimer(string description, TimeSpan duration, int eventCount)
        {
            var subSection = _dataPipeStatisticsSubSections.Pop();
            AFDataPipeStatistics dataPipeSectionStats;
            // A section without children uses the shared empty child list, so its own list can be
            // kept for reuse.
            if (subSection.Count == 0)
            {
                _emptyListForReuse = subSection;
                dataPipeSectionStats = new AFDataPipeStatistics(description, duration, eventCount);
            }
            else
            {
                dataPipeSectionStats = new AFDataPipeStatistics(description, duration, eventCount, subSection.AsReadOnly());
            }
            // Added to the parent timer's list, or to the root list for an outermost timer.
            _dataPipeStatisticsSubSections.Peek().Add(dataPipeSectionStats);
        }

        public AFDataPipeStatistics ResetDataPipeStatistics(string description, int eventCount)
        {
            // No timer was defined since the last reset, so a zero-duration section is returned
            // and nothing is cleared.
            if (_dataPipeStatisticsSubSections.Count == 0)
            {
                return new AFDataPipeStatistics(description, TimeSpan.Zero, eventCount);
            }
            // Only the root list may remain; any timer still open fails this check.
            if (_dataPipeStatisticsSubSections.Count != 1)
            {
                throw new InvalidOperationException(Resources.ERR_UpdateTimerStateInvalid_ExpectedNonNested);
            }

            var childStats = _dataPipeStatisticsSubSections.Pop();
            // Duration is the total since the first timer started; for example, sections of 20 ms
            // and 30 ms inside a 60 ms update give 60 ms here, with the two sections as children.
            var dataPipeStats = new AFDataPipeStatistics(description, _updateStopwatch.Elapsed, eventCount, childStats.AsReadOnly());
            // Clearing the stopwatch lets the next DefineUpdateTimer start a fresh update.
            _updateStopwatch = null;
            return dataPipeStats;
        }

        public AFETWTraceRegion TraceRegion(out AFETWTraceBuffer beginTraceBuffer)
        {
            var traceHandle = AFETWTrace.TraceRegionWithDelayStart(
                AFETWTraceLevel.Informational, AFETWTraceKeywords.Data);

            // The begin buffer is written only when non-null, and its text starts with the pipe
            // identifier.
            beginTraceBuffer = traceHandle.GetBeginRegionBuffer();
            if (beginTraceBuffer != null)
            {
                beginTraceBuffer.AppendFormat("Data Pipe {0}: ", DataPipeIdentifier);
            }

            return traceHandle;
        }

        private void UpdateEventHorizon()
        {
            if (_eventHorizonMode == AFEventHorizonMode.EndOfStream)
            {
                _isEventHorizonOffset = false;
                _effectiveEventHorizonOffset = TimeSpan.Zero;
                return;
            }

            _effectiveEventHorizonOffset = _eventHorizonOffset;
            // Negative offsets are clamped to zero; the effective offset counts as an offset only
            // when it is at least one tick.
            if (_effectiveEventHorizonOffset < TimeSpan.Zero)
            {
                _effectiveEventHorizonOffset = TimeSpan.Zero;
            }
            _isEventHorizonOffset = _effectiveEventHorizonOffset.Ticks > 0;
        }
    }
}
