using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AN;
using OSIsoft.AN.Analysis.Calculation;
using OSIsoft.AN.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// It's a wrap over state engine, that allows to preview before executing an analysis
    /// </summary>
    internal class ANPreviewCalculationWrapper : IANStateCalculation
    {
        /// <summary>
        /// Owns the verifier for the whole lifetime; every context member below reads from it, so
        /// it is always set by either constructor and never replaced.
        /// </summary>
        private ANStateAnalysisVerifier _analysisVerifier;
        /// <summary>
        /// Stays null until TryInitializeRunTimeState succeeds; Evaluate throws while it is null,
        /// and a second initialization throws once it is set.
        /// </summary>
        private ANAnalysisRuleState _analysisState;
        /// <summary>
        /// Initializes a new instance of the <see cref="ANPreviewCalculationWrapper"/> class.
        /// </summary>
        /// <param name="analysis">An analysis with valid analysis rule.</param>
        /// <exception cref="ArgumentNullException"><paramref name="analysis"/> is null.</exception>
        public ANPreviewCalculationWrapper(AFAnalysis analysis)
        {
            // Checked before analysis.Target or GetPath is touched, so a null analysis gives
            // ArgumentNullException rather than a null dereference.
            Validate.NotNull(analysis, nameof(analysis));
            _analysisVerifier = new ANStateAnalysisVerifier(analysis);
            this.Target = analysis.Target as AFObject;
            this.ID = analysis.ID;
            this.Name = analysis.GetPath();
            // Preview has no persisted start time, so the construction moment is used for both
            // constructors.
            this.AnalysisStartTime = AFTime.Now;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ANPreviewCalculationWrapper"/> class for the given <paramref name="analysisTemplate"/> and the <paramref name="target"/>.
        /// </summary>
        /// <param name="analysisTemplate">An analysis with valid analysis rule.</param>
        /// <param name="target">The target for which the analysis rule will be validated for analysis preview.</param>
        /// <exception cref="ArgumentNullException"><paramref name="analysisTemplate"/> is null.</exception>
        public ANPreviewCalculationWrapper(AFAnalysisTemplate analysisTemplate, AFObject target)
        {
            Validate.NotNull(analysisTemplate, nameof(analysisTemplate));
            // The target is not validated here; it may be null, and the name below copes with
            // that.
            _analysisVerifier = new ANStateAnalysisVerifier(analysisTemplate, target);
            this.Target = target;
            this.ID = analysisTemplate.ID;
            // Appending target path to the analysis template name to retain identification of the analysis template after the preview
            this.Name = string.Join("\\", target?.GetPath(), analysisTemplate.Name);
            this.AnalysisStartTime = AFTime.Now;
        }
        /// <summary>
        /// Gets the analysis verifier.
        /// </summary>
        public ANAnalysisVerifier AnalysisVerifier
        {
            get
            {
                return _analysisVerifier;
            }
        }
        /// <summary>
        /// Gets the run-time state.
        /// </summary>
        public ANAnalysisRuleState RuntimeState
        {
            get
            {
                return _analysisState;
            }
        }
        #region IANCalculationContext members
        /// <summary>
        /// Gets the resolved input attributes.
        /// </summary>
        public IList<AFAnalysisRuleResolvedInput> ResolvedInputs
        {
            get
            {
                return _analysisVerifier.AnalysisRuleConfiguration.ResolvedInputs;
            }
        }
        /// <summary>
        /// Gets the resolved outputs.
        /// </summary>
        public IList<AFAnalysisRuleResolvedOutput> ResolvedOutputs
        {
            get
            {
                return _analysisVerifier.AnalysisRuleConfiguration.ResolvedOutputs;
            }
        }
        /// <summary>
        /// Gets the input attribute count.
        /// </summary>
        public int InputAttributeCount
        {
            get
            {
                // Enumerates the verifier inputs on every read, so repeated reads repeat that
                // work.
                return _analysisVerifier.GetInputs().Count();
            }
        }
        /// <summary>
        /// Gets the output time context.
        /// </summary>
        public ANTimeContext OutputTimeContext
        {
            get
            {
                return _analysisVerifier.OutputTimeContext;
            }
        }
        /// <summary>
        /// Gets the last execution time.
        /// </summary>
        public AFTime LastExecutionTime
        {
            get
            {
                // A preview has never run for real, so it always reports no previous execution.
                return AFTime.MinValue;
            }
        }
        /// <summary>
        /// Gets the analysis start time.
        /// </summary>
        public AFTime AnalysisStartTime { get; private set; }
        /// <summary>
        /// Gets the calculation ID.
        /// </summary>
        public Guid ID { get; private set; }
        /// <summary>
        /// Gets the calculation name.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the target.
        /// </summary>
        public AFObject Target { get; private set; }
        /// <summary>
        /// If <c>true</c> then there must be at least one input attribute.
        /// </summary>
        public bool SupportsAutoRecalculation { get { return false; } }

        /// <summary>
        /// Tries to initialize the calculation context.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the calculation context can be initialized; otherwise, <c>false</c>.
        /// </returns>
        public bool TryInitialize(out IEnumerable<ANExceptionWrapper> errors)
        {
            errors = null;
            // The non-short-circuit | evaluates both checks even when CanExecute is already false;
            // either failure returns the verifier's errors.
            if (!_analysisVerifier.CanExecute
                | !ANTimeContextParser.IsValid(_analysisVerifier.OutputTimeContext))
            {
                // Errors come only from the verifier; an invalid output time context alone may
                // yield whatever the verifier reports, possibly nothing.
                errors = _analysisVerifier.GetErrors();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tries to initialize the run-time state for the calculation.
        /// </summary>
        /// <param name="dataItemProvider">An <see cref="IANDataItemProvider" /> instance used to retrieve data values for the analysis sources</param>
        /// <param name="error">If the run-time state cannot be initialized, contains the reason why.</param>
        /// <returns>
        ///   <c>true</c> if the run-time state can be initialized; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="dataItemProvider" /> is null.</exception>
        /// <exception cref="System.InvalidOperationException">If this method has already been called on the calculation instance.</exception>
        public bool TryInitializeRunTimeState(IANDataItemProvider dataItemProvider, out Exception error)
        {
            if (dataItemProvider == null)
            {
                throw new ArgumentNullException("dataItemProvider");
            }
            // Runtime state is built at most once per wrapper; a new preview needs a new wrapper.
            if (_analysisState != null)
            {
                throw new InvalidOperationException("Runtime state already initialized.");
            }
            error = null;
            try
            {
                _analysisState = ANAnalysisRuleStateBuilder.CreateStateObject(_analysisVerifier.AnalysisRuleConfiguration,
                                                                              _analysisVerifier.OutputTimeContext,
                                                                              dataItemProvider,
                                                                              _analysisVerifier.OutputTimeOverride);
                return true;
            }
            catch (ArgumentException ex)
            {
                error = ex;
                return false;
            }
            catch (InvalidOperationException ioe)
            {
                error = ioe;
                return false;
            }
        }

        /// <summary>
        /// Evaluates the run-time state.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="cacheOutputHandler">The cache output handler.</param>
        /// <exception cref="InvalidOperationException">If the run-time state has not been created.</exception>
        public void Evaluate(AFTime time, IANDataCacheOutputHandler cacheOutputHandler)
        {
            if (_analysisState == null)
            {
                throw new InvalidOperationException("Runtime state not initialized.");
            }
            // The execution time has to be set on the state before Run, because the rule reads it
            // during evaluation.
            _analysisState.StateData.ExecutionTime = time;
            _analysisVerifier.AnalysisRule.Run(_analysisState);

            AFTime? outputTime;
            // Output time is evaluated after Run because it may depend on the state the rule just
            // produced.
            Exception outputTimeError = _analysisVerifier.TryEvaluateOutputTime(time, out outputTime, _analysisState);
            //Set to MinValue to avoid error during preview for Event Frames
            if (outputTimeError != null)
            {
                outputTime = AFTime.MinValue;
            }
            // Stays null only when evaluation succeeded without producing a time; outputs then
            // keep the timestamps Run gave them.
            if (outputTime != null)
            {
                foreach (var valueOutput in _analysisState.StateData.AllValueOutputs)
                {
                    valueOutput.OutputValue.Timestamp = outputTime.Value;
                }
            }
            // A null handler skips caching, leaving the computed outputs only in the runtime
            // state.
            if (cacheOutputHandler != null)
            {
                foreach (var valueOutput in _analysisState.StateData.SingleValuesToOutput)
                {
                    if (valueOutput.AttributeData.CacheEnabled)
                    {
                        // Only single values whose attribute has caching enabled are written,
                        // using insert so existing cache entries at the same time are kept
                        // alongside.
                        cacheOutputHandler.WriteToCache(valueOutput.OutputValue, AFUpdateOption.Insert);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the input attributes.
        /// </summary>
        /// <returns>All input attributes</returns>
        public IEnumerable<AFAttribute> GetInputs()
        {
            return _analysisVerifier.GetInputs().OfType<AFAttribute>();
        }

        /// <summary>
        /// Gets the triggering input attributes.
        /// </summary>
        /// <returns>The triggering attributes.</returns>
        public IEnumerable<AFAttribute> GetTriggeringInputs()
        {
            return _analysisVerifier.TriggeringInputs.OfType<AFAttribute>();
        }

        /// <summary>
        /// Gets the output attributes.
        /// </summary>
        /// <returns>All output attributes</returns>
        public IEnumerable<AFAttribute> GetOutputs()
        {
            return _analysisVerifier.GetOutputs().OfType<AFAttribute>();
        }

        /// <summary>
        /// Gets the input attribute candidates.
        /// </summary>
        /// <returns>The input attribute candidates.</returns>
        public ICollection<ANInputAttributeInfo> GetCandidateInputs()
        {
            return GetInputs()
                    .Select(a => new ANInputAttributeInfo(a))
                    .ToList();
        }

        /// <summary>
        /// Gets the time span to use when reading values for an input attribute.
        /// </summary>
        /// <returns>The time rule to support.</returns>
        public AFTimeRule GetTimeRule()
        {
            return _analysisVerifier.TimeRule;
        }

        /// <summary>
        /// Warnings are ignored during preview.
        /// </summary>
        public void UpdateWarning(int code, ANExceptionWrapper newWarning)
        {
        }

        public void UpdateDataItem(IANDataItemProvider provider)
        {
           // not for preview
        }

        #endregion
    }
}
