/*
 * Drives an analysis calculation over a time range. Run walks EventProvider, which merges
 * time-rule events from a natural or periodic provider with queued scheduled events, and calls
 * OnEvaluate for each time until the events run out, cancellation or suspension stops it, or Error
 * is set. Subclasses fill in the On* hooks and the LastEvaluationCompleted and Error state. They
 * must call InitializeDataCache before Run, because the event providers receive DataCache when
 * enumeration begins. Progress figures are derived from LastEvaluationCompleted and a stopwatch
 * that Run starts.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AN.Constants;
using OSIsoft.AN.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.Analysis.Calculation
{
    internal abstract class ANCalculationExecutor<TProgress,TCompletion> : IDisposable
    {
        private readonly ANDataRetrievalMode _dataRetrievalMode;
        private readonly IANStateCalculation _calculation;
        private readonly ANScheduledEventsQueue _scheduleEventProvider;
        private readonly AFStopwatch _stopWatch = new AFStopwatch();

        /// <exception cref="ArgumentNullException"><paramref name="calculation"/> or <paramref name="executionTracker"/> parameter is null</exception>
        public ANCalculationExecutor(IANStateCalculation calculation, AFTimeRange timeRange, IANExecutionProgressTracker<TProgress, TCompletion> executionTracker, ANDataRetrievalMode dataRetrievalMode = ANDataRetrievalMode.AdaptivePartialRange)
        {
            Validate.NotNull(calculation, "calculation");
            Validate.NotNull(executionTracker, "executionTracker");

            _calculation = calculation;
            ExecutionTracker = executionTracker;
            TimeRange = timeRange;
            _dataRetrievalMode = dataRetrievalMode;
            //Create scheduled event provider.
            var timeRule = _calculation.GetTimeRule();

            // The queue is told whether the calculation's time rule is the natural one; it is
            // false when there is no time rule or no plug-in.
            _scheduleEventProvider = new ANScheduledEventsQueue((timeRule != null) && (timeRule.PlugIn != null) && (timeRule.PlugIn.ID == TimeRuleIDs.Natural));
        }

        protected IANManualDataCache DataCache { get; private set; }

        protected AFTimeRange TimeRange { get; private set; }

        protected IANExecutionProgressTracker<TProgress, TCompletion> ExecutionTracker { get; private set; }

        protected virtual IEnumerable<AFTime> EventProvider
        {
            get
            {
                // For each time-rule event, scheduled events at or before it are fetched, but only
                // those strictly earlier are yielded first. A scheduled event equal to the time is
                // not yielded separately, because the time itself follows.
                foreach (var time in GetTimeRuleEventProvider())
                {
                    foreach (var scheduledEvent in ScheduledEventProvider.ScheduledEventsLessThanOrEqual(time))
                    {
                        if (scheduledEvent < time)
                        {
                            yield return scheduledEvent;
                        }
                    }

                    yield return time;
                }

                // After the time-rule events run out, any scheduled events left up to the range
                // end are yielded. With no time rule this is the only source of events.
                foreach (var scheduledEvent in ScheduledEventProvider.ScheduledEventsLessThanOrEqual(TimeRange.EndTime))
                {
                    yield return scheduledEvent;
                }
            }
        }

        protected ANScheduledEventsQueue ScheduledEventProvider { get { return _scheduleEventProvider; } }

        /// <summary>
        /// Return the percentage of the execution done.
        /// </summary>
        protected double CurrentCompletedPercentage
        {
            get
            {
                double timeRange = TimeRange.Span.TotalSeconds;

                // The start check comes first, so a zero-length range whose last evaluation sits
                // at the start reports 0, not 100. For a range of 100 s with the last evaluation
                // 25 s after the start, the result is 25.
                if (LastEvaluationCompleted <= TimeRange.StartTime)
                {
                    return 0;
                }

                if (timeRange == 0 || LastEvaluationCompleted >= TimeRange.EndTime)
                {
                    return 100;
                }

                return ((LastEvaluationCompleted.UtcSeconds - TimeRange.StartTime.UtcSeconds) / timeRange) * 100;
            }
        }

        /// <summary>
        /// Return the estimated time remaining till execution is complete.
        /// </summary>
        protected int EstimatedTimeRemainingInSeconds
        {
            get
            {
                // Stays at int.MaxValue while no progress is recorded, since nothing can be
                // extrapolated from 0 percent.
                int timeRemaining = int.MaxValue;
                double completedPercentage = CurrentCompletedPercentage;

                if (completedPercentage >= 100)
                {
                    timeRemaining = 0;
                }
                else if (completedPercentage > 0 && completedPercentage <= 100)
                {
                    // Scales elapsed time by the remaining-to-done ratio. For example, 30000 ms
                    // elapsed at 25 percent gives 30000 * (75 / 25) = 90000 ms, which is 90 s.
                    double millisecondsRemain = _stopWatch.ElapsedMilliseconds * ((100 - completedPercentage) / completedPercentage);

                    try
                    {
                        double secondsRemain = millisecondsRemain / 1000.0;
                        // Values at or above int.MaxValue are clamped here. The catch covers
                        // conversions that still overflow, such as a NaN value.
                        timeRemaining = (secondsRemain < (double)int.MaxValue) ? Convert.ToInt32(secondsRemain) : int.MaxValue;
                    }
                    catch (OverflowException)
                    {
                        timeRemaining = int.MaxValue;
                    }
                }

                return timeRemaining;
            }
        }

        protected AFTime LastEvaluationCompleted { get; set; }

        protected int CompletedEventCount { get; set; }

        protected ANExceptionWrapper Error { get; set; }

        protected IList<ANExceptionWrapper> Warnings { get; set; }

        /// <summary>
        /// Run the execution
        /// </summary>
        public void Run()
        {
            // Calls OnError as a side effect, so each place that detects Error also notifies the
            // subclass.
            bool HasError()
            {
                if (this.Error != null)
                {
                    this.OnError();
                    return true;
                }
                return false;
            }

            // An error set before the run starts prevents any evaluation, and
            // OnEvaluationCompleted is not called.
            if (HasError())
            {
                return;
            }

            // Starts timing here, so EstimatedTimeRemainingInSeconds measures from the start of
            // the run, not from construction.
            this._stopWatch.Start();
            ANExecutionProgressStatus progressStatus = ANExecutionProgressStatus.Completed;

            foreach (var time in this.EventProvider)
            {
                // Cancellation and suspension are checked before each event, so the event that is
                // pending at that moment is not evaluated. Both cases break out of the loop and
                // still reach OnEvaluationCompleted with their status.
                if (this.ExecutionTracker.IsCancelled)
                {
                    progressStatus = ANExecutionProgressStatus.Cancelled;
                    this.OnCancelled();
                    break;
                }

                if (this.ExecutionTracker.IsSuspended)
                {
                    progressStatus = ANExecutionProgressStatus.Suspended;
                    this.OnSuspended();
                    break;
                }

                this.OnEvaluate(time);

                // An error raised by an evaluation ends the run at once, and OnEvaluationCompleted
                // is skipped.
                if (HasError())
                {
                    return;
                }
            }

            this.OnEvaluationCompleted(progressStatus);
            // Catches an error set during OnEvaluationCompleted and reports it through OnError.
            HasError();
        }

        protected virtual void OnDispose()
        {
        }

        public void Dispose()
        {
            // Runs the subclass cleanup before the cache is disposed, so the subclass can still
            // use DataCache inside OnDispose.
            OnDispose();

            IDisposable disposable;
            disposable = this.DataCache;

            // DataCache is null if InitializeDataCache was never called.
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// This method is called with a specific evaluation time.
        /// </summary>
        /// <param name="time"></param>
        protected virtual void OnEvaluate(AFTime time)
        {
        }

        /// <summary>
        /// Called when the execution is complete
        /// </summary>
        protected virtual void OnEvaluationCompleted(ANExecutionProgressStatus completionStatus)
        {
        }

        protected virtual void OnError()
        {
        }

        protected virtual void OnCancelled()
        {
        }

        protected virtual void OnSuspended()
        {
        }

        /// <summary>
        /// Retrieve data for the specified time range and store it in DataCache
        /// </summary>
        /// <param name="timeRange"></param>
        protected void InitializeDataCache(AFTimeRange timeRange)
        {
            List<AFAttribute> outputAttributeObjects = null;
            //copy references to attribute objects for inputs and outputs
            var inputs = _calculation.GetCandidateInputs();
            // When the verifier reports mixed outputs, every output is cached. Otherwise only
            // outputs whose attribute ID also appears among the candidate inputs are cached.
            bool allOutputsNeeded = _calculation.AnalysisVerifier.HasMixedOutputs;

            foreach (var attr in _calculation.GetOutputs())
            {
                if (inputs.Where(c => c.Attribute.ID == attr.ID).Any() || allOutputsNeeded)
                {
                    if (outputAttributeObjects == null)
                        outputAttributeObjects = new List<AFAttribute>();

                    outputAttributeObjects.Add(attr);
                }
            }

            // Passes an empty sequence, never null, when no outputs qualify.
            this.DataCache = new ANManualDataCache(timeRange, inputs, outputAttributeObjects ?? Enumerable.Empty<AFAttribute>(), _dataRetrievalMode);
        }

        protected IEnumerable<AFTime> GetTimeRuleEventProvider()
        {
            IEnumerable<AFTime> eventProvider = Enumerable.Empty<AFTime>();
            var timeRule = _calculation.GetTimeRule();

            // A missing time rule or plug-in returns an empty sequence, so EventProvider yields
            // only scheduled events.
            if (timeRule != null && timeRule.PlugIn != null)
            {
                if (timeRule.PlugIn.ID == TimeRuleIDs.Natural)
                {
                    eventProvider = new ANNaturalDataProvider(this.DataCache, _calculation.GetTriggeringInputs(), _calculation);
                }
                else
                {
                    eventProvider = new ANPeriodicDataProvider(this.DataCache, timeRule, _calculation);
                }
            }

            return eventProvider;
        }
    }
}
