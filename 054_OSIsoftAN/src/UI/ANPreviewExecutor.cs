/*
 * Runs an analysis preview over a time range by driving a preview calculation wrapper through the
 * base executor's evaluation loop and sending progress snapshots to a tracker. The constructor
 * builds the evaluation summary and then initializes. Initialization checks that the calculation
 * can execute, loads the data cache for the range and creates the runtime state from that cache,
 * stopping at the first failure with an error recorded. Each evaluation runs the calculation,
 * records its timing, queues any evaluation times the state requests and adds a result to a
 * results builder created on first use. Completion, cancellation and error each end in a final
 * progress report.
 */
using OSIsoft.AF.Time;
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AN.Library;
using OSIsoft.AN.Analysis.Calculation;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.Preview;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The executor performs analysis rule preview.
    /// </summary>
    internal class ANPreviewExecutor : ANCalculationExecutor<ANPreviewProgressState, object>
    {
        private ANPreviewCalculationWrapper _previewCalculation;
        /// <summary>
        /// Starts at DateTime's default value, so the throttle check in OnEvaluate lets the first
        /// evaluation report progress.
        /// </summary>
        private DateTime _lastProgressReportTime;
        private IANPreviewResultsBuilder _previewResultsBuilder = null;
        private ANPreviewSummaryBuilder _evaluationSummary = null;

        public ANPreviewExecutor(ANPreviewCalculationWrapper calculation, 
                                 AFTimeRange timeRange,
                                 IANExecutionProgressTracker<ANPreviewProgressState, object> executionTracker)
            : base(calculation, timeRange, executionTracker, ANDataRetrievalMode.None)
        {
            _previewCalculation = calculation;
            _evaluationSummary = new ANPreviewSummaryBuilder(_previewCalculation.ID, _previewCalculation.Name);
            // Must run after _evaluationSummary is set, because ReportProgress reads it.
            Initialize();
        }
        /// <summary>
        /// Gets the preview results builder for the analysis rule. 
        /// </summary>
        internal IANPreviewResultsBuilder PreviewResultsBuilder
        {
            get
            {
                // The builder is created once and reused. Event-frame outputs take precedence: an
                // analysis with both event-frame and single outputs gets the event-frame builder,
                // which receives HasMixedOutputs.
                if (_previewResultsBuilder == null)
                {
                    if (_previewCalculation.ResolvedOutputs.Any((output) => output.OutputType == AFAnalysisOutputType.EventFrame))
                    {
                        string serverVersion = _previewCalculation.Target?.PISystem?.ServerVersion;
                        _previewResultsBuilder = new ANPreviewResultsBuilderForEventFrames(_previewCalculation.Target, 
                                                                                           serverVersion,
                                                                                           _previewCalculation.AnalysisVerifier.AnalysisRule,
                                                                                           _previewCalculation.AnalysisVerifier.HasMixedOutputs);
                        // The builder keeps the DataCache reference current at creation. The first
                        // ReportProgress call in Initialize comes after InitializeDataCache, so
                        // the builder gets the cache that call set up.
                        _previewResultsBuilder.DataCache = this.DataCache;
                    }
                    else if (_previewCalculation.ResolvedOutputs.Any((output) => output.OutputType == AFAnalysisOutputType.Single))
                    {
                        _previewResultsBuilder = new ANPreviewResultsBuilderForSingleOutputs(_previewCalculation.Target,_previewCalculation.ResolvedInputs, _previewCalculation.ResolvedOutputs, _previewCalculation.OutputTimeContext);
                        _previewResultsBuilder.DataCache = this.DataCache;
                    }
                    else
                    {
                        // The getter is first reached from ReportProgress, so an analysis with
                        // neither output type fails at its first progress report.
                        throw new InvalidOperationException(LocalizedResources.E_OutputTypeDoesNotSupportPreview);
                    }
                }
                return _previewResultsBuilder;
            }
        }

        protected override void OnEvaluate(AFTime time)
        {
            StopwatchSlim watch = StopwatchSlim.StartNew();

            // The data cache serves as the cache output handler, so outputs whose attribute has
            // caching enabled are inserted into it.
            _previewCalculation.Evaluate(time, this.DataCache);
            // The stopwatch is read right after Evaluate, so the recorded duration excludes
            // scheduling and result building.
            _evaluationSummary.Add(new ANEvaluationData { AnalysisCount = 1, ExeTime = time, ElapsedMilliSeconds = watch.ElapsedMilliseconds });

            LastEvaluationCompleted = time;
            if (_previewCalculation.RuntimeState != null && _previewCalculation.RuntimeState.StateData != null)
            {
                // Evaluation times that the rule requested during this run are queued with the
                // scheduled event provider.
                foreach (AFTime scheduleTime in _previewCalculation.RuntimeState.StateData.EvaluationsToSchedule)
                {
                    this.ScheduledEventProvider.AddEventToQueue(scheduleTime);
                }
                AFTime? outputTime;
                // Repeats the output-time evaluation done in Evaluate. An error or a missing time
                // falls back to AFTime.MinValue, so the builder always gets a value; for example,
                // a failing time expression yields a result at MinValue.
                if (_previewCalculation.AnalysisVerifier.TryEvaluateOutputTime(time, out outputTime, _previewCalculation.RuntimeState) != null || 
                    !outputTime.HasValue) 
                {
                    outputTime = AFTime.MinValue;
                }

                PreviewResultsBuilder.AddResult(_previewCalculation.RuntimeState, outputTime);
            }
            // Throttles progress reports so they go out at most once per ReportProgressWaitTime,
            // measured in UTC.
            if (DateTime.UtcNow.Subtract(_lastProgressReportTime) >= ExecutionTracker.ReportProgressWaitTime)
            {
                ReportProgress(ANPreviewProgressStatus.Calculating);
                _lastProgressReportTime = DateTime.UtcNow;
            }
        }

        protected override void OnEvaluationCompleted(ANExecutionProgressStatus completionStatus)
        {
            // Any completion status other than Completed is shown to the user as
            // Cancelled.
            ANPreviewProgressStatus previewStatus = completionStatus == ANExecutionProgressStatus.Completed ? ANPreviewProgressStatus.Completed : ANPreviewProgressStatus.Cancelled;
            ReportProgress(previewStatus);
        }

        protected override void OnCancelled()
        {
            ReportProgress(ANPreviewProgressStatus.Cancelled);
        }

        protected override void OnError()
        {
            ReportProgress(ANPreviewProgressStatus.Error);
        }

        private void Initialize()
        {
            IEnumerable<ANExceptionWrapper> errors;
            if (!_previewCalculation.TryInitialize(out errors))
            {
                // All initialization errors are joined into one trace string. Returning here skips
                // the data cache, the runtime state and every progress report.
                Error = new ANExceptionWrapper(new AFAnalysisException(CalculationErrorSupport.BuildTraceString(errors, null)));
                return;
            }
            InitializeDataCache(TimeRange);
            ReportProgress(ANPreviewProgressStatus.RetrievingEvents);
            Exception stateError;
            if (!_previewCalculation.TryInitializeRunTimeState(DataCache, out stateError))
            {
                // TryInitializeRunTimeState sets stateError on each false return, so it is
                // non-null here; only its message is kept.
                Error = new ANExceptionWrapper(new AFAnalysisException(stateError.Message));
                return;
            }
            ReportProgress(ANPreviewProgressStatus.Calculating);
        }
        private void ReportProgress(ANPreviewProgressStatus status)
        {
            // Results are rebuilt on every report, and the builder is told whether this is the
            // Completed report.
            ANPreviewResults results = PreviewResultsBuilder.GetResults(status == ANPreviewProgressStatus.Completed);
            ANPreviewProgressState state = new ANPreviewProgressState
            {
                TimeRange = this.TimeRange,
                LastEvaluationCompleted = this.LastEvaluationCompleted,
                CompletedPercentage = this.CurrentCompletedPercentage,
                Status = status,
                Error = Error?.ExceptionObject?.Message,
                Results = results,
                EvaluationSummary = _evaluationSummary.GetData()
            };
            ExecutionTracker.ReportProgress(state);
        }
    }
}
