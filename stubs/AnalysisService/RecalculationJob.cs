// Stand-in for the analysis service's recalculation processor: a queued job evaluates each of its
// analyses over the time range with 053's calculation executor (ANCalculationExecutor, its data
// cache and the rule state built by ANAnalysisRuleStateBuilder) and writes the outputs to their
// attributes: static attributes are set and checked in, attributes with a data reference updated.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AN;
using OSIsoft.AN.Analysis.Calculation;
using OSIsoft.AN.WCF;

namespace AnalysisServiceStandIn
{
    internal sealed class RecalculationJob
    {
        private readonly AFTimeRange _timeRange;
        private readonly ANRecalculationMode _mode;
        private readonly string _requestedBy;
        private readonly ConcurrentDictionary<Guid, ANRecalculationStatus> _status = new ConcurrentDictionary<Guid, ANRecalculationStatus>();
        private readonly ConcurrentDictionary<Guid, string> _errors = new ConcurrentDictionary<Guid, string>();
        private readonly ConcurrentDictionary<Guid, AFTime> _lastEvaluation = new ConcurrentDictionary<Guid, AFTime>();
        private volatile bool _cancelled;
        private Task _task = Task.CompletedTask;

        public RecalculationJob(IList<AFAnalysis> analyses, AFTimeRange timeRange, ANRecalculationMode mode, string requestedBy)
        {
            Id = Guid.NewGuid();
            SubmitTime = DateTime.UtcNow;
            Analyses = analyses;
            _timeRange = timeRange;
            _mode = mode;
            _requestedBy = requestedBy;
            foreach (var analysis in analyses)
            {
                _status[analysis.ID] = ANRecalculationStatus.Queued;
            }
        }

        public Guid Id { get; }

        public DateTime SubmitTime { get; }

        public IList<AFAnalysis> Analyses { get; }

        public void Start()
        {
            _task = Task.Run(() =>
            {
                foreach (var analysis in Analyses)
                {
                    if (_cancelled)
                    {
                        _status[analysis.ID] = ANRecalculationStatus.Cancelled;
                        continue;
                    }
                    Run(analysis);
                }
            });
        }

        /// <summary>
        /// Waits for the job to end; false when it has not ended within the timeout.
        /// </summary>
        public bool Wait(TimeSpan timeout) => _task.Wait(timeout);

        /// <summary>
        /// Stops the job before its next evaluation; the number of analyses it had not finished.
        /// </summary>
        public int Cancel()
        {
            _cancelled = true;
            return _status.Values.Count(s => s == ANRecalculationStatus.Queued || s == ANRecalculationStatus.InProgress);
        }

        public string ErrorOf(AFAnalysis analysis) => _errors.TryGetValue(analysis.ID, out var error) ? error : null;

        public AFTime? LastEvaluation(AFAnalysis analysis) => _lastEvaluation.TryGetValue(analysis.ID, out var time) ? time : (AFTime?)null;

        public JobStatus GetStatus()
        {
            var status = new JobStatus
            {
                Id = Id,
                TotalCount = Analyses.Count,
                RequestedBy = _requestedBy,
                SubmitTime = SubmitTime,
                JobType = ANJobTypeEnum.Recalculate,
            };
            foreach (var group in _status.Values.GroupBy(s => s))
            {
                status.Counts[group.Key] = group.Count();
            }
            return status;
        }

        private void Run(AFAnalysis analysis)
        {
            _status[analysis.ID] = ANRecalculationStatus.InProgress;
            try
            {
                var calculation = new StandInCalculation(analysis);
                var tracker = new ANExecutionProgressTracker<object, object> { IsCancelledFunction = () => _cancelled };
                using (var executor = new RecalculationExecutor(calculation, _timeRange, tracker, _mode, t => _lastEvaluation[analysis.ID] = t))
                {
                    executor.Run();
                    if (executor.Failure != null)
                    {
                        _errors[analysis.ID] = executor.Failure;
                        _status[analysis.ID] = ANRecalculationStatus.Error;
                        return;
                    }
                }
                _errors.TryRemove(analysis.ID, out _);
                _status[analysis.ID] = _cancelled ? ANRecalculationStatus.Cancelled : ANRecalculationStatus.Completed;
            }
            catch (Exception ex)
            {
                ANTrace.TraceError(ex);
                _errors[analysis.ID] = ex.Message;
                _status[analysis.ID] = ANRecalculationStatus.Error;
            }
        }
    }

    /// <summary>
    /// Runs one analysis over a time range: evaluates it at each trigger and writes the outputs.
    /// </summary>
    internal sealed class RecalculationExecutor : ANCalculationExecutor<object, object>
    {
        private readonly StandInCalculation _calculation;
        private readonly Action<AFTime> _evaluated;

        public RecalculationExecutor(StandInCalculation calculation, AFTimeRange timeRange, IANExecutionProgressTracker<object, object> tracker, ANRecalculationMode mode, Action<AFTime> evaluated)
            : base(calculation, timeRange, tracker, ANDataRetrievalMode.CompleteRange)
        {
            _calculation = calculation;
            _evaluated = evaluated;
            if (!_calculation.TryInitialize(out var errors))
            {
                Error = new ANExceptionWrapper(new AFAnalysisException(CalculationErrorSupport.BuildTraceString(errors, null)));
                return;
            }
            if (mode == ANRecalculationMode.DeleteArchiveData)
            {
                foreach (var output in _calculation.GetOutputs().Where(o => o.DataReference != null))
                {
                    output.Data.ReplaceValues(timeRange, new AFValues());
                }
            }
            InitializeDataCache(timeRange);
            if (!_calculation.TryInitializeRunTimeState(DataCache, out var stateError))
            {
                Error = new ANExceptionWrapper(new AFAnalysisException(stateError.Message));
            }
        }

        /// <summary>
        /// The error that stopped the run, or null.
        /// </summary>
        public string Failure { get; private set; }

        protected override void OnEvaluate(AFTime time)
        {
            _calculation.Evaluate(time, DataCache);
            LastEvaluationCompleted = time;
            CompletedEventCount++;
            _evaluated(time);
            foreach (AFTime scheduled in _calculation.RuntimeState.StateData.EvaluationsToSchedule)
            {
                ScheduledEventProvider.AddEventToQueue(scheduled);
            }
        }

        protected override void OnError()
        {
            Failure = Error?.ExceptionObject?.Message ?? "error";
        }
    }

    /// <summary>
    /// One analysis as the calculation executor sees it: its verified configuration, the rule state
    /// built on the executor's data cache, and the writing of the outputs.
    /// </summary>
    internal sealed class StandInCalculation : IANStateCalculation
    {
        private readonly ANStateAnalysisVerifier _verifier;

        public StandInCalculation(AFAnalysis analysis)
        {
            _verifier = new ANStateAnalysisVerifier(analysis);
            ID = analysis.ID;
            Name = analysis.GetPath();
            AnalysisStartTime = AFTime.Now;
        }

        public Guid ID { get; }

        public string Name { get; }

        public ANAnalysisVerifier AnalysisVerifier => _verifier;

        public bool SupportsAutoRecalculation => false;

        public IList<AFAnalysisRuleResolvedOutput> ResolvedOutputs => _verifier.AnalysisRuleConfiguration.ResolvedOutputs;

        public IList<AFAnalysisRuleResolvedInput> ResolvedInputs => _verifier.AnalysisRuleConfiguration.ResolvedInputs;

        public ANTimeContext OutputTimeContext => _verifier.OutputTimeContext;

        public AFTime LastExecutionTime => AFTime.MinValue;

        public AFTime AnalysisStartTime { get; }

        public ANAnalysisRuleState RuntimeState { get; private set; }

        public bool TryInitialize(out IEnumerable<ANExceptionWrapper> errors)
        {
            errors = null;
            if (!_verifier.CanExecute | !ANTimeContextParser.IsValid(_verifier.OutputTimeContext))
            {
                errors = _verifier.GetErrors();
                return false;
            }
            return true;
        }

        public bool TryInitializeRunTimeState(IANDataItemProvider dataItemProvider, out Exception error)
        {
            error = null;
            try
            {
                RuntimeState = ANAnalysisRuleStateBuilder.CreateStateObject(_verifier.AnalysisRuleConfiguration, _verifier.OutputTimeContext, dataItemProvider, _verifier.OutputTimeOverride);
                return true;
            }
            catch (ArgumentException ex)
            {
                error = ex;
            }
            catch (InvalidOperationException ex)
            {
                error = ex;
            }
            return false;
        }

        public void Evaluate(AFTime time, IANDataCacheOutputHandler cache)
        {
            RuntimeState.StateData.ExecutionTime = time;
            _verifier.AnalysisRule.Run(RuntimeState);
            if (RuntimeState.EvaluationError != null)
            {
                ANTrace.TraceDetail(RuntimeState.EvaluationError);
            }

            if (_verifier.TryEvaluateOutputTime(time, out AFTime? outputTime, RuntimeState) != null || outputTime == null)
            {
                outputTime = time;
            }

            var written = new HashSet<AFElement>();
            foreach (var output in RuntimeState.StateData.SingleValuesToOutput)
            {
                var attribute = output.AttributeData?.Attribute;
                if (attribute == null || output.OutputValue == null)
                {
                    continue;
                }
                var value = new AFValue(attribute, output.OutputValue.Value, outputTime.Value, output.OutputValue.UOM);
                if (attribute.DataReference == null)
                {
                    attribute.SetValue(value);
                    if (attribute.Element is AFElement element)
                    {
                        written.Add(element);
                    }
                }
                else
                {
                    attribute.Data.UpdateValue(value, AFUpdateOption.Replace);
                }
                cache.WriteToCache(value, AFUpdateOption.Replace);
            }
            foreach (var element in written)
            {
                element.CheckIn();
            }
        }

        public IEnumerable<AFAttribute> GetInputs() => _verifier.GetInputs().OfType<AFAttribute>();

        public IEnumerable<AFAttribute> GetTriggeringInputs() => _verifier.TriggeringInputs.OfType<AFAttribute>();

        public ICollection<ANInputAttributeInfo> GetCandidateInputs() => GetInputs().Select(a => new ANInputAttributeInfo(a)).ToList();

        public IEnumerable<AFAttribute> GetOutputs() => _verifier.GetOutputs().OfType<AFAttribute>();

        public AFTimeRule GetTimeRule() => _verifier.TimeRule;

        public void UpdateWarning(int code, ANExceptionWrapper newWarning)
        {
            ANTrace.TraceWarning("{0}: {1}", Name, newWarning?.ExceptionObject?.Message);
        }

        public void UpdateDataItem(IANDataItemProvider provider)
        {
        }
    }
}
