/*
 * Decides whether an analysis or analysis template can run and write data, computing each verdict
 * lazily and recording errors, warnings and suspensions as side effects. Create picks a stateful
 * or default subclass from the analysis rule's Stateful flag, and subclasses supply the rule, time
 * rule, inputs, outputs and rule-specific checks through the abstract members. Public properties
 * chain downward: CanWriteData needs CanExecute, HasValidOutputs and a valid OutputTimeContext,
 * and many checks first ask IsAnalysisRuleSet so rule hooks run only when a rule exists. Each
 * result is cached in a nullable field on first read, so a check's error is recorded once, and the
 * error list depends on which properties callers have already read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AN;
using OSIsoft.AN.Analysis.Calculation;
using OSIsoft.AN.Constants;

namespace OSIsoft.AN
{
    /// <summary>
    /// The cached fields are private and each is filled once, so one instance reflects a single
    /// pass over one analysis or template.
    /// </summary>
    internal abstract class ANAnalysisVerifier
    {
        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Each nullable flag below starts null, meaning not computed yet. Its property fills it on
        /// first read and returns the stored value afterwards, so the check and any error it
        /// records happen at most once.
        /// </summary>
        private bool? _isAnalysisRuleSet = null;

        private bool? _isAnalysisRuleConfigurationValid = null;

        private bool? _isTimeRuleSet = null;

        private bool? _isTimeRuleConfigurationValid = null;

        private bool? _hasScalarOutput = null;

        private bool? _hasMappedScalarOutput = null;

        private bool? _areScalarOutputsValid = null;

        private bool? _hasEventFrameOutput = null;

        private bool? _atLeastOneOutputHasDR = null;

        private bool? _hasValidOutputs = null;

        private bool? _atLeastOneOutputHasDROrIsEventFrame = null;

        /// <summary>
        /// Cached result of GetEffectiveTimeContextAndAddErrors; nullable so that 'not computed
        /// yet' is distinct from any context value.
        /// </summary>
        private ANTimeContext? _outputTimeContext = null;

        // dynamic default output time override will be an AFTime that resolves to null, when not otherwise overridden
        private static readonly AFTime? DefaultOutputTimeOverride = null;

        /// <summary>
        /// Message lists are created on first add; while they are null, the getters return an empty
        /// list.
        /// </summary>
        private List<ANExceptionWrapper> _errors = null;

        private List<ANExceptionWrapper> _warnings = null;

        private List<ANExceptionWrapper> _suspensions = null;

        /// <summary>
        /// Inputs, outputs, triggering inputs and referenced objects are fetched from the subclass
        /// once. A null result is replaced with an empty sequence, so callers never see null.
        /// </summary>
        private IEnumerable<IAFAttribute> _inputs = null;

        private IEnumerable<IAFAttribute> _outputs = null;

        private IEnumerable<IAFAttribute> _triggeringInputs = null;

        private IEnumerable<AFObject> _directlyReferencedObjects = null;

        /// <summary>
        /// Supplied by the subclass; null makes IsAnalysisRuleSet false and records NoAnalysisRule.
        /// </summary>
        public abstract AFAnalysisRule AnalysisRule { get; }

        public abstract AFTimeRule TimeRule { get; }

        /// <summary>
        /// Raw override text. GetEffectiveTimeContextAndAddErrors classifies it, and
        /// TryEvaluateOutputTime parses it.
        /// </summary>
        public abstract string OutputTimeOverride { get; }

        public abstract bool AreAnyOutputsUsedForOtherAnalyses(out ANExceptionWrapper error);

        protected abstract IEnumerable<IAFAttribute> GetAnalysisRuleInputs();

        protected abstract IEnumerable<IAFAttribute> GetAnalysisRuleOutputs();

        protected abstract bool CheckIsAnalysisRuleConfigurationValid();

        protected abstract bool CheckIsDynamicOutputTimeOverrideValid();

        /// <summary>
        /// These hooks are called only after IsAnalysisRuleSet is true, except
        /// TryGetHasEventFrameOutput, which HasEventFrameOutput calls unguarded and so can run
        /// while AnalysisRule is null.
        /// </summary>
        protected abstract bool TryGetHasScalarOutput();

        protected abstract bool TryGetHasMappedScalarOutput();

        protected abstract bool TryGetAreScalarOutputsValid();

        protected abstract bool TryGetHasEventFrameOutput();

        /// <summary>
        /// TriggeringInputs picks one of these two hooks by whether the time rule's plug-in is the
        /// natural one.
        /// </summary>
        protected abstract IEnumerable<IAFAttribute> GetTriggeringInputsForNaturalTimeRule();

        protected abstract IEnumerable<IAFAttribute> GetTriggeringInputsForOtherTimeRule();

        protected abstract IEnumerable<AFObject> GetDirectlyReferencedObjects();

        public static ANAnalysisVerifier Create(AFAnalysis analysis)
        {
            if (analysis == null)
            {
                throw new ArgumentNullException("analysis");
            }

            // Stateful rules get the state-aware verifier. Every other analysis falls back to the
            // default verifier and gets a debug log entry.
            if (CanAnalysisUseStatePassing(analysis))
            {
                return new ANStateAnalysisVerifier(analysis);
            }

            // not worried about perf impact on client when logging a Debug message
            _Logger.Debug("Cannot verify a non-state-supporting Analysis, {0}", analysis.Name);

            return new ANDefaultAnalysisVerifier(analysis);
        }

        public static ANAnalysisVerifier Create(AFAnalysisTemplate analysisTemplate, AFObject targetOverride = null)
        {
            if (analysisTemplate == null)
            {
                throw new ArgumentNullException("analysisTemplate");
            }

            // Only the state-aware verifier accepts a target override. For any other rule, a
            // non-null override throws rather than being ignored.
            if (CanAnalysisRuleUseStatePassing(analysisTemplate.AnalysisRule))
            {
                return new ANStateAnalysisVerifier(analysisTemplate, targetOverride);
            }

            if (targetOverride != null)
            {
                throw new System.InvalidOperationException("Cannot use target override with a non-state-supporting Analysis Template");
            }

            return new ANDefaultAnalysisVerifier(analysisTemplate);
        }

        public static bool CanAnalysisRuleUseStatePassing(AFAnalysisRule analysisRule)
        {
            // A null rule counts as not stateful, so an analysis with no rule gets the default
            // verifier.
            return analysisRule != null && analysisRule.SupportedBehaviors.HasFlag(AnalysisRuleSupportedBehavior.Stateful);
        }

        public static bool CanAnalysisUseStatePassing(AFAnalysis analysis)
        {
            // The null-conditional lets a null analysis pass through as a null rule and yield
            // false instead of throwing.
            return CanAnalysisRuleUseStatePassing(analysis?.GetAnalysisRuleFromTemplateOrInstance());
        }

        /// <summary>
        /// Check if an attribute has an owner and if has one, get it
        /// </summary>
        /// <param name="attribute">Input parameter. Attribute from which the owner should be retrieved</param>
        /// <param name="owner">Output parameter. Owner of the attribute</param>
        /// <returns>True if the attribute owner can be determined, false otherwise.</returns>
        public static bool TryGetOwnerForAttribute(IAFAttribute attribute, out AFObject owner)
        {
            // Only concrete attributes and attribute templates have a known owner. Any other
            // IAFAttribute implementation yields false with a null owner.
            if (attribute is AFAttribute)
            {
                owner = (attribute as AFAttribute).Element;
                return owner != null;
            }

            if (attribute is AFAttributeTemplate)
            {
                owner = (attribute as AFAttributeTemplate).ElementTemplate;
                return owner != null;
            }

            owner = null;
            return false;
        }

        private static bool TryGetCharacteristicPeriod(AFTimeRule timeRule, out TimeSpan periodicTimeSpan)
        {
            // Late binding calls GetCharacteristicPeriod on whatever concrete time rule type is
            // present. When that type has no such method, the binder throws at run time and the
            // catch turns this into false.
            dynamic periodicTimeRule = timeRule;

            try
            {
                periodicTimeSpan = (TimeSpan)periodicTimeRule.GetCharacteristicPeriod();
            }
            catch (Exception)
            {
                // The out value must be assigned on every path. MinValue goes out alongside false,
                // and the only caller never reads it then.
                periodicTimeSpan = TimeSpan.MinValue;
                return false;
            }

            return true;
        }

        public bool IsAnalysisRuleValid
        {
            get
            {
                // The short-circuit keeps the configuration check, which queries the rule, from
                // running when no rule is set.
                return this.IsAnalysisRuleSet && this.IsAnalysisRuleConfigurationValid;
            }
        }

        public bool IsTimeRuleValid
        {
            get
            {
                // IsTimeRuleSet is read first, so a null TimeRule records NoTimeRule and the
                // configuration check, which dereferences TimeRule, is skipped.
                return this.IsTimeRuleSet && this.IsTimeRuleConfigurationValid;
            }
        }

        public bool HasScalarOutput
        {
            get
            {
                if (!_hasScalarOutput.HasValue)
                {
                    // Without a rule the answer is false and the subclass hook is never called;
                    // the value is cached either way.
                    _hasScalarOutput = (IsAnalysisRuleSet && TryGetHasScalarOutput());
                }

                return _hasScalarOutput.Value;
            }
        }

        public bool HasMappedScalarOutput
        {
            get
            {
                if (!_hasMappedScalarOutput.HasValue)
                {
                    _hasMappedScalarOutput = (IsAnalysisRuleSet && TryGetHasMappedScalarOutput());
                }

                return _hasMappedScalarOutput.Value;
            }
        }

        public bool AreScalarOutputsValid
        {
            get
            {
                if (!_areScalarOutputsValid.HasValue)
                {
                    _areScalarOutputsValid = (IsAnalysisRuleSet && TryGetAreScalarOutputsValid());
                }

                return _areScalarOutputsValid.Value;
            }
        }


        /// <summary>
        /// Verfies if analysis has valid outputs by getting the event frame analysis output and checking if its null or not
        /// </summary>
        public bool HasEventFrameOutput
        {
            get
            {
                    if (!_hasEventFrameOutput.HasValue)
                    {
                        // Unlike the scalar checks, this hook is not gated on IsAnalysisRuleSet.
                        _hasEventFrameOutput = this.TryGetHasEventFrameOutput();
                    }

                    return _hasEventFrameOutput.Value;
            }
        }

        public bool HasMixedOutputs
        {
            get
            {
                // Mixed means both an event frame output and at least one mapped scalar output;
                // either one alone gives false.
                if (this.HasEventFrameOutput && this.HasMappedScalarOutput)
                {
                    return true;
                }

                return false;
            }
        }

        public bool HasValidOutputs
        {
            get
            {
                   if (!_hasValidOutputs.HasValue)
                   {
                        // CheckHasValidOutputs may record NoOutputDefined, and caching keeps that
                        // error from being added twice.
                        _hasValidOutputs = CheckHasValidOutputs();
                   }

                   return _hasValidOutputs.Value;
            }
        }

        public bool HasAnyInputMappedAsOuput
        {
            get
            {
                // If either side is empty, this returns early. Otherwise Intersect compares
                // attributes by their default equality, so the same attribute used as both input
                // and output makes this true.
                if (!this.GetOutputs().Any() || !this.GetInputs().Any())
                {
                    return false;
                }

                return this.GetOutputs().Intersect(this.GetInputs()).Any();
            }
        }

        public bool HasOutputTimeOverrideAsExecutionTime
        {
            // Reading OutputTimeContext can record time-configuration errors the first time it is
            // read.
            get { return ANTimeContextParser.IsExecutionTime(this.OutputTimeContext); }
        }

        public bool CanExecute
        {
            // Uses non-short-circuit &, so both the rule and the time rule checks run and record
            // their errors even when the first one fails.
            get { return this.IsAnalysisRuleValid & this.IsTimeRuleValid; }
        }

        public bool CanWriteData
        {
            // Also non-short-circuit: output validity and the output time context are evaluated,
            // and their errors recorded, even when execution is already ruled out.
            get { return this.CanExecute & this.HasValidOutputs & ANTimeContextParser.IsValid(this.OutputTimeContext); }
        }

        public virtual bool IsAutoRecalculationEnabled
        {
            // The base class reports no auto recalculation; subclasses can override this.
            get { return false; }
        }

        public bool AtLeastOneOutputHasDROrIsEventFrame
        {
            get
            {
                if (!_atLeastOneOutputHasDROrIsEventFrame.HasValue)
                {
                    // Any event frame output settles the answer as true without inspecting scalar
                    // outputs. Otherwise the result comes from AtLeastOneOutputIsDR.
                    if (!HasEventFrameOutput)
                    {
                        _atLeastOneOutputHasDROrIsEventFrame = AtLeastOneOutputIsDR;
                    }
                    else
                    {
                        _atLeastOneOutputHasDROrIsEventFrame = true;
                    }
                }

                return _atLeastOneOutputHasDROrIsEventFrame.Value;
            }
        }

        /// <summary>
        /// This checks to see if ALL outputs are invlaid PI Points (must check all outputs)
        /// And also if the Event Frame wasn't configured
        /// - if there are mixed outputs, 20 out of 30 outputs are invalid, and event frame not configured, then it will return false
        /// - if 30 out of 30 outputs are invalid, and event frame not configured, it will return true
        /// - if 29 out of 30 outputs are invalid, but event frame IS configured, it will return false
        /// </summary>
        public bool AllPIPointOutputsAreInvalidAndIsNotEventFrame
        {
            get
            {
                // Without a mapped scalar output the loop is skipped and the answer is false.
                if (this.HasMappedScalarOutput)
                {
                    int count = 0;
                    foreach (IAFAttribute attribute in this.GetOutputs().Where(o => o?.DataReferencePlugIn?.ID == DataReferenceIDs.PIPoint))
                    {
                        count++;
                        Exception err;
                        // The filter above skips null attributes, attributes without a plug-in and
                        // non-PI Point outputs. The first PI Point output that resolves ends the
                        // scan with false.
                        if (IsValidOutput(attribute, out err))
                        {
                            return false;
                        }
                    }
                    // No PI Point outputs at all means nothing is invalid. For example, 30 outputs
                    // that all use other data references give false.
                    if (count == 0)
                    {
                        return false;
                    }
                    // Every PI Point output failed to resolve, and only the absence of an event
                    // frame output turns that into true.
                    if (!HasEventFrameOutput)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        
        public bool AtLeastOneOutputIsDR
        {
            get
            {
                if (!_atLeastOneOutputHasDR.HasValue)
                {
                    // Outputs are scanned only when a mapped scalar output exists. The first
                    // attribute with a data reference caches true and returns.
                    if (this.HasMappedScalarOutput)
                    {
                        foreach (OSIsoft.AF.Asset.IAFAttribute attribute in this.GetOutputs())
                        {
                            if (attribute.DataReference != null)
                            {
                                _atLeastOneOutputHasDR = true;
                                return _atLeastOneOutputHasDR.Value;
                            }
                        }
                    }
                    // Reached when no output has a data reference or there is no mapped scalar
                    // output.
                    _atLeastOneOutputHasDR = false;
                }

                return _atLeastOneOutputHasDR.Value;
            }
        }

        public bool AtLeastOneOutputHasDRThatIsNotAnalysisDROrIsEventFrame
        {
            get
            {
                // Not cached, so outputs are rescanned on every read. When mapped scalar outputs
                // exist, the event frame output is not consulted: outputs that all use the
                // analysis data reference give false even alongside an event frame output.
                if (this.HasMappedScalarOutput)
                {
                    foreach (IAFAttribute attribute in this.GetOutputs())
                    {
                        // Outputs without a plug-in are skipped, and any plug-in other than the
                        // analysis data reference counts.
                        if (attribute.DataReferencePlugIn != null &&
                           attribute.DataReferencePlugIn.ID != DataReferenceIDs.Analysis)
                        {
                            return true;
                        }
                    }
                }
                else if (this.HasEventFrameOutput)
                {
                    return true;
                }

                return false;
            }
        }

        public IEnumerable<IAFAttribute> TriggeringInputs
        {
            get 
            {
                if (_triggeringInputs == null)
                {
                    // With no rule set, the triggering inputs stay empty. The choice between hooks
                    // follows IsNaturallyScheduled, which reads the time rule's plug-in ID.
                    if (this.IsAnalysisRuleSet)
                    {
                        if (this.IsNaturallyScheduled)
                        {
                            _triggeringInputs = GetTriggeringInputsForNaturalTimeRule();
                        }
                        else
                        {
                            _triggeringInputs = GetTriggeringInputsForOtherTimeRule();
                        }
                    }

                    if (_triggeringInputs == null)
                    {
                        // A null from either hook, or a missing rule, becomes an empty sequence,
                        // so IsTimeRuleConfigured can call Any without a null check.
                        _triggeringInputs = Array<IAFAttribute>.Empty;
                    }
                }

                return _triggeringInputs;
            }
        }

        public IEnumerable<AFObject> DirectlyReferencedObjects
        {
            get
            {
                if (_directlyReferencedObjects == null)
                {
                    // Fetched once; a null result is replaced just below with an empty sequence.
                    _directlyReferencedObjects = GetDirectlyReferencedObjects();

                    if (_directlyReferencedObjects == null)
                    {
                        _directlyReferencedObjects = Array<AFObject>.Empty;
                    }
                }

                return _directlyReferencedObjects;
            }
        }

        public IEnumerable<AFObject> GetAllReferencedObjects()
        {
            // The set removes duplicates: two referenced elements built on the same template
            // contribute that template once.
            HashSet<AFObject> referencedObjects = new HashSet<AFObject>();

            foreach (AFObject afObject in this.DirectlyReferencedObjects)
            {
                referencedObjects.Add(afObject);

                // Each direct reference adds itself plus the template chain from
                // GetIndirectReferencesForObject.
                foreach (AFObject indirectlyReferencedObject in GetIndirectReferencesForObject(afObject))
                {
                    referencedObjects.Add(indirectlyReferencedObject);
                }
            }

            return referencedObjects;
        }

        /// <summary>
        /// Get parent for any target object that can be referenced by an input or output of analysis
        /// </summary>
        /// <param name="afObject">Can be AFBaseElement (AFElement, AFEventFrame), AFElementTemplate or AFAnalysis</param>
        /// <returns>Enumerator for parents</returns>
        public static IEnumerable<AFObject> GetIndirectReferencesForObject(AFObject afObject)
        {
            if (afObject == null)
            {
                throw new System.ArgumentNullException("afObject");
            }

            // An analysis contributes only its template, and an analysis without a template
            // contributes nothing.
            if (afObject is AFAnalysis) // For analysis it is the template
            {
                AFAnalysisTemplate analysisTemplate = null;
                // Reading Template may throw InvalidOperationException, which is treated as no
                // template.
                try
                {
                    analysisTemplate = (afObject as AFAnalysis).Template;
                }
                catch (InvalidOperationException) { }

                if (analysisTemplate != null)
                {
                    yield return analysisTemplate;
                }
            }
            else
            {
                AFElementTemplate ownerObject;

                try
                {
                    // An element or event frame starts the chain at its own template. An element
                    // template starts at its base template, so the template itself is not
                    // returned. Any other object yields nothing.
                    if (afObject is AFBaseElement)
                    {
                        ownerObject = (afObject as AFBaseElement).Template;
                    }
                    else if (afObject is AFElementTemplate)
                    {
                        ownerObject = (afObject as AFElementTemplate).BaseTemplate;
                    }
                    else
                    {
                        ownerObject = null;
                    }
                }
                catch (InvalidOperationException)
                {
                    ownerObject = null;
                }

                if (ownerObject != null)
                {
                    // The chain is collected into a list first because C# forbids yield return
                    // inside a try block that has a catch clause.
                    List<AFElementTemplate> afTemplates = new List<AFElementTemplate>();
                    try
                    {
                        // Walks base templates up to the root. Example: element E on template T,
                        // with T based on B and B having no base, yields T then B. An
                        // InvalidOperationException partway keeps what was gathered so far.
                        for (; ownerObject != null;
                            ownerObject = ownerObject.BaseTemplate)
                        {
                            afTemplates.Add(ownerObject);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }

                    foreach (AFElementTemplate template in afTemplates)
                    {
                        yield return template;
                    }
                }
            }
            yield break;
        }

        /// <summary>
        /// Checks if the analysis rule is set.
        /// </summary>
        protected bool IsAnalysisRuleSet
        {
            get
            {
                // On first read, a null rule records NoAnalysisRule. Many other checks read this
                // property first, so it is the gate that keeps rule hooks from running without a
                // rule.
                if (!_isAnalysisRuleSet.HasValue)
                {
                    _isAnalysisRuleSet = CheckIsAnalysisRuleSet();
                }

                return _isAnalysisRuleSet.Value;
            }
        }

        protected bool IsAnalysisRuleConfigurationValid
        {
            get
            {
                if (!_isAnalysisRuleConfigurationValid.HasValue)
                {
                    // Configuration is checked, and can be cached as true, only when a rule
                    // exists.
                    _isAnalysisRuleConfigurationValid = 
                        this.IsAnalysisRuleSet && this.CheckIsAnalysisRuleConfigurationValid();
                }

                return _isAnalysisRuleConfigurationValid.Value;
            }
        }

        protected bool IsTimeRuleSet
        {
            get
            {
                if (!_isTimeRuleSet.HasValue)
                {
                    _isTimeRuleSet = CheckIsTimeRuleSet();
                }

                return _isTimeRuleSet.Value;
            }
        }

        protected bool IsTimeRuleConfigurationValid
        {
            get
            {
                if (!_isTimeRuleConfigurationValid.HasValue)
                {
                    // Not guarded by IsTimeRuleSet here; IsTimeRuleValid supplies that order,
                    // which matters because the plug-in check reads TimeRule's type.
                    _isTimeRuleConfigurationValid = CheckIsTimeRuleConfigurationValid();
                }

                return _isTimeRuleConfigurationValid.Value;
            }
        }

        public ANTimeContext OutputTimeContext
        {
            get
            {
                if (!_outputTimeContext.HasValue)
                {
                    // Classification runs once and can record an output-time error only on this
                    // first call.
                    _outputTimeContext = this.GetEffectiveTimeContextAndAddErrors();
                }

                return _outputTimeContext.Value;
            }
        }

        /// <summary>
        /// Checks to see if the passed in time rule plugin has the expected time rule plug in id
        /// This will return false if the passed in timerule is null or the plugin is null
        /// </summary>
        /// <param name="timeRule"></param>
        /// <param name="expectedTimerulePluginId"></param>
        /// <returns></returns>
        public static bool HasValidTimeRulePlugInId(AFTimeRule timeRule, Guid expectedTimerulePluginId)
        {
            // Each step is guarded, so a null time rule or plug-in returns false instead of
            // throwing.
            return timeRule != null && timeRule.PlugIn != null && timeRule.PlugIn.ID == expectedTimerulePluginId;
        }

        public bool IsNaturallyScheduled
        {
            get
            {
                return HasValidTimeRulePlugInId(this.TimeRule, TimeRuleIDs.Natural);
            }
        }

        public bool IsPeriodicallyScheduled
        {
            get
            {
                return HasValidTimeRulePlugInId(this.TimeRule, TimeRuleIDs.Periodic);
            }
        }

        public bool CanSkipEvaluations
        {
            get
            {
                // AnalysisRule is read only after IsAnalysisRuleSet confirms it is non-null.
                return this.IsAnalysisRuleSet && this.AnalysisRule.SupportedBehaviors.HasFlag(AnalysisRuleSupportedBehavior.SkipEvaluations);
            }
        }

        /// <summary>
        /// Resolves invalid outputs of an analysis
        /// </summary>
        /// <param name="invalidOutputs">List of invalid outputs (maybe empty non-empty)</param>
        /// <param name="error">
        /// error if there were any errors in resolution of outputs. Null otherwise.
        /// If the analysis does not have an event frame categories set and ALL
        /// outputs are invalid an error is returned.
        /// </param>
        public void ResolveOutputs(out IList<(Guid id, string name, Exception ex)> invalidOutputs, 
            out ANExceptionWrapper error)
        {
            // Both outs are assigned up front. invalidOutputs stays null, not empty, when every
            // output is valid.
            error = null;
            invalidOutputs = null;

            foreach (IAFAttribute outputAttr in this.GetOutputs())
            {
                Exception e;
                if (!IsValidOutput(outputAttr, out e))
                {
                    if (invalidOutputs == null)
                    {
                        invalidOutputs = new List<(Guid id, string name, Exception ex)>();
                    }
                    // Each entry keeps the attribute ID, its name and the resolution exception
                    // from IsValidOutput.
                    invalidOutputs.Add((outputAttr.ID, outputAttr.Name, e));
                }
            }

            if ((invalidOutputs != null) && invalidOutputs.Any())
            {
                // Only evaluate if event frame outputs are set when ALL outputs are invalid since 
                // its possible to have a situation when some of the inputs are invalid and will
                // still lead to a warning instead of error
                if ((this.GetOutputs().Count() == invalidOutputs.Count()) &&
                    !this.HasEventFrameOutput)
                {
                    // Example: 3 outputs, all invalid, with no event frame output record an error.
                    // The same with an event frame output, or 2 of 3 invalid, record a warning
                    // instead. Non-PI Point outputs always pass, so any analysis with one can
                    // never reach this branch.
                    error = CalculationErrorSupport.BuildInvalidOutputException(
                        invalidOutputs.Select(i => (i.name, i.ex)), isError: true);
                    // The same wrapper is both returned through error and stored, so it later
                    // appears in GetErrors or GetWarnings.
                    this.AddError(error);
                }
                else
                {
                    error = CalculationErrorSupport.BuildInvalidOutputException(
                        invalidOutputs.Select(i => (i.name, i.ex)), isError: false);
                    this.AddWarning(error);
                }
            }
        }

        /// <summary>
        /// Returns an error if outputTimeOverride is a dynamic time and resolves to null.
        /// </summary>
        /// <param name="executionTime">This function is called as part of satisfying a request for a specific (execution) time.
        /// It is an AFTime(UTC) representation of that execution time</param>
        /// <param name="outputTime">The output is only valid if this function returns null</param>
        /// <param name="state">Analysis state</param>
        /// <returns>Null if this analysis does not return an output</returns>
        public Exception TryEvaluateOutputTime(AFTime executionTime, out AFTime? outputTime,
                ANAnalysisRuleState state = null)
        {
            // outputTime stays null on the invalid and trigger-time paths and whenever an
            // exception is returned.
            outputTime = null;

            // An invalid context yields neither a time nor an exception.
            if (this.OutputTimeContext == ANTimeContext.Invalid)
            {
                return null;
            }
            else if (ANTimeContextParser.IsTriggerTime(this.OutputTimeContext))
            {
                // Trigger time leaves outputTime null through the static default, meaning no
                // override applies.
                outputTime = DefaultOutputTimeOverride;
                return null;
            }
            else if (ANTimeContextParser.IsExecutionTime(this.OutputTimeContext))
            {
                // Execution-time overrides use the clock at the moment of this call, not the
                // executionTime argument.
                outputTime = AFTime.Now; // write AFTime.Now in this situation
                return null;
            }
            else if (ANTimeContextParser.IsDynamicTime(this.OutputTimeContext))
            {
                // Dynamic overrides take the time already computed into the analysis state. No
                // state, or a state with no output time, produces the exception below.
                AFTime? outTime = state?.OutputTime;
                if (outTime.HasValue)
                {
                    outputTime = outTime.Value;
                }
                else
                {   // Dynamic time always computes a result of null time
                    return new AFAnalysisException(50, OutputTimeOverride, default(AFAnalysisErrorSeverity));
                }
            }
            else
            {   // The output time override parses to a valid AFTime
                // The remaining overrides are parsed as time expressions relative to
                // executionTime, so a relative expression resolves against the requested time
                // rather than the current clock.
                if (!AFTime.TryParse(OutputTimeOverride, executionTime, out var outTime))
                {
                    return new AFAnalysisException(50, OutputTimeOverride, default(AFAnalysisErrorSeverity));
                }
                outputTime = outTime;
            }
            return null;
        }

        protected void AddError(ANExceptionWrapper ex)
        {
            // Created on first use, so a verifier with no errors allocates no list.
            if (_errors == null)
            {
                _errors = new List<ANExceptionWrapper>();
            }
            _errors.Add(ex);
        }

        protected void AddErrors(IEnumerable<AFAnalysisException> errors,
                                    ANErrorSource src)
        {
            // An empty sequence leaves _errors null, so GetLastError keeps returning null instead
            // of indexing an empty list.
            if (errors.Any())
            {
                if (_errors == null)
                {
                    _errors = new List<ANExceptionWrapper>();
                }
                // Every exception in the batch is wrapped with the same source.
                _errors.AddRange(errors.Select<AFAnalysisException, ANExceptionWrapper>(
                    exp => new ANExceptionWrapper(exp, src)));
            }
        }

        protected void AddWarning(ANExceptionWrapper warning)
        {
            if (_warnings == null)
            {
                _warnings = new List<ANExceptionWrapper>();
            }
            _warnings.Add(warning);
        }

        protected void AddSuspension(ANExceptionWrapper suspension)
        {
            if (_suspensions == null)
            {
                _suspensions = new List<ANExceptionWrapper>();
            }
            _suspensions.Add(suspension);
        }

        /// <summary>
        /// Returns a list of inputs going into this analysis.
        /// </summary>
        /// <returns>
        /// An empty enumerable if this analysis has not yet been set up.
        /// </returns>
        public IEnumerable<IAFAttribute> GetInputs()
        {
            // Fetched once. With no rule, or a null from the subclass, the cached value is an
            // empty sequence.
            if (_inputs == null)
            {
                if (IsAnalysisRuleSet)
                {
                    _inputs = GetAnalysisRuleInputs();
                }

                if (_inputs == null)
                {
                    _inputs = Enumerable.Empty<IAFAttribute>();
                }
            }

            return _inputs;
        }

        /// <summary>
        /// Returns a list of outputs going into this analysis.
        /// </summary>
        /// <returns>
        /// An empty enumerable if this analysis has not yet been set up.
        /// </returns>
        public IEnumerable<IAFAttribute> GetOutputs()
        {
            // Cached like GetInputs. Many properties call this repeatedly, so the subclass hook
            // runs at most once.
            if (_outputs == null)
            {
                if (IsAnalysisRuleSet)
                {
                    _outputs = GetAnalysisRuleOutputs();
                }

                if (_outputs == null)
                {
                    _outputs = Enumerable.Empty<IAFAttribute>();
                }
            }

            return _outputs;
        }

        public IList<ANExceptionWrapper> GetErrors()
        {
            if (this._errors != null)
            {
                // AsReadOnly wraps the live list, so errors added later show through a view
                // returned earlier.
                return _errors.AsReadOnly();
            }
            else
            {
                return Array<ANExceptionWrapper>.Empty;
            }
        }

        public IList<ANExceptionWrapper> GetWarnings()
        {
            if (_warnings != null)
            {
                return _warnings.AsReadOnly();
            }
            else
            {
                return Array<ANExceptionWrapper>.Empty;
            }
        }

        public Exception GetLastError()
        {
            if (_errors != null)
            {
                // Returns the most recently added error. The add methods never leave _errors empty
                // once created, so index Count - 1 is in range.
                return _errors[_errors.Count - 1].ExceptionObject;
            }

            return null;
        }

        public IList<ANExceptionWrapper> GetSuspensions()
        {
            if (_suspensions != null)
            {
                return _suspensions.AsReadOnly();
            }
            else
            {
                return Array<ANExceptionWrapper>.Empty;
            }
        }

        /// <summary>
        /// Returns an error because configuration is not valid.
        /// </summary>
        /// <returns></returns>
        public ANExceptionWrapper GetFirstOrDefaultError()
        {
            return GetFirstOrDefaultError("Invalid configuration");
        }

        public ANExceptionWrapper GetFirstOrDefaultError(string defaultMessage)
        {
            // Errors take priority over suspensions, and warnings are never returned here.
            if (this.GetErrors().Count > 0)
            {
                return this.GetErrors().First();
            }

            if (this.GetSuspensions().Count > 0)
            {
                return this.GetSuspensions().First();
            }

            // Fallback when nothing was recorded, tagged with an unknown source.
            return new ANExceptionWrapper(new AFAnalysisException(defaultMessage), 
                ANErrorSource.Unknown);
        }

        private bool CheckIsAnalysisRuleSet()
        {
            if (AnalysisRule == null)
            {
                AddError(new ANExceptionWrapper(CalculationError.NoAnalysisRule));
                return false;
            }

            return true;
        }

        private bool CheckIsTimeRuleSet()
        {
            if (TimeRule == null)
            {
                AddError(new ANExceptionWrapper(CalculationError.NoTimeRule));
                return false;
            }

            return true;
        }

        private bool CheckIsTimeRuleConfigurationValid()
        {
            // Short-circuit: when the plug-in failed to load, IsTimeRuleConfigured is skipped and
            // only the load error is recorded.
            return IsTimeRulePlugInLoaded() && IsTimeRuleConfigured();
        }

        private bool IsTimeRuleConfigured()
        {
            if (IsNaturallyScheduled)
            {
                // A natural time rule needs triggering inputs; having none records
                // NoTriggerInputs.
                if (!TriggeringInputs.Any())
                {
                    AddError(new ANExceptionWrapper(CalculationError.NoTriggerInputs));
                    return false;
                }

                // If no hasAnyAutoInputs we should be able to see the unhandled excluded error.
                if (TriggeringInputs.Any(input => !input.IsExcluded))
                {
                    // One triggering input that is not excluded is enough to pass.
                    return true;
                }

                // When every triggering input is excluded, the analysis is suspended rather than
                // failed. The message lists each input quoted and comma-separated, for example
                // 'A', 'B'.
                AddSuspension(new ANExceptionWrapper(CalculationError.HasUnhandledExcluded, AFAnalysisErrorSeverity.Suspended,
                    $"{string.Join(", ", TriggeringInputs.Select(ip => $"'{ip}'"))}"));
                return false;
            }
            else if (IsPeriodicallyScheduled)
            {
                // A periodic rule must report itself configured and then pass the period range
                // check.
                if (!TimeRule.IsConfigured)
                {
                    AddError(new ANExceptionWrapper(CalculationError.NoTimeRule));
                    return false;
                }

                if (!IsPeriodicTimeRuleRangeValid(out string periodicTimeSpanValue))
                {
                    AddError(new ANExceptionWrapper(CalculationError.RangeNotSupportedForPeriodicAnalysisCalculation,
                        periodicTimeSpanValue));
                    return false;
                }

                return true;
            }
            else
            {
                // Any other time rule only needs to report itself configured.
                if (!TimeRule.IsConfigured)
                {
                    AddError(new ANExceptionWrapper(CalculationError.NoTimeRule));
                    return false;
                }

                return true;
            }
        }

        private bool IsTimeRulePlugInLoaded()
        {
            // AFTimeRuleStub means the plug-in could not be loaded
            // This is a hackish way of detecting this situation
            if (String.Compare(TimeRule.GetType().Name, "AFTimeRuleStub") == 0)
            {
                // The name and target path stay empty when the time rule has no analysis or the
                // target is not an AFObject.
                string analysisName = string.Empty;
                string targetElement = string.Empty;

                if (TimeRule.Analysis != null)
                {
                    analysisName = TimeRule.Analysis.Name;

                    AFObject target = TimeRule.Analysis.Target as AFObject;
                    if (target != null)
                    {
                        targetElement = target.GetPath();
                    }
                }

                AddError(new ANExceptionWrapper(CalculationError.FailedToLoadTimeRulePlugIn, default(AFAnalysisErrorSeverity),
                            analysisName, targetElement, TimeRule.Description));
                return false;
            }

            return true;
        }

        private bool IsPeriodicTimeRuleRangeValid(out string periodicTimeSpanValue)
        {
            periodicTimeSpanValue = string.Empty;

            // A period shorter than 83333 ticks is rejected, and a time rule with no readable
            // period passes. The reported value is in hertz and uses integer division before the
            // conversion to double: 50,000 ticks gives 10,000,000 / 50,000 = 200, and 30,000 ticks
            // gives 333, not 333.33.
            if (TryGetCharacteristicPeriod(TimeRule, out TimeSpan periodicTimeSpan) &&
                periodicTimeSpan < TimeSpan.FromTicks(83333L))
            {
                double outputScheduleFrequencyHz = TimeSpan.TicksPerSecond / periodicTimeSpan.Ticks;
                periodicTimeSpanValue = outputScheduleFrequencyHz.ToString();
                return false;
            }

            return true;
        }

        private ANTimeContext GetEffectiveTimeContextAndAddErrors()
        {
            // Order matters. Trigger time is accepted first even with no outputs, and a missing
            // scalar output then forces trigger time before any validity check can record an
            // error.
            ANTimeContext timeContext = ANTimeContextParser.GetTimeContext(this.OutputTimeOverride);
            if (ANTimeContextParser.IsTriggerTime(timeContext))
            {
                return timeContext; //DefaultTime is allowed event if there are no outputs
            }

            if (!this.HasScalarOutput)
            {
                // With no scalar output, any override is ignored and no error is recorded. For
                // example, an event-frame-only analysis with unparseable override text still gets
                // TriggerTime.
                return ANTimeContext.TriggerTime;
            }

            if (!ANTimeContextParser.IsValid(timeContext))
            {
                // An unrecognised override records an error but returns the parsed context itself,
                // which CanWriteData then rejects through IsValid.
                this.AddError(new ANExceptionWrapper(CalculationError.InvalidOutputTimeConfiguration, default(AFAnalysisErrorSeverity), OutputTimeOverride));
                return timeContext;
            }
            else if (this.HasAnyInputMappedAsOuput)
            {
                // Overriding the output time is refused when any attribute is both an input and an
                // output.
                this.AddError(new ANExceptionWrapper(CalculationError.CannotOverrideOutputTimeForIOCalculations, default(AFAnalysisErrorSeverity)));
                return ANTimeContext.Invalid;
            }
            else if (ANTimeContextParser.IsDynamicTime(timeContext) &&
                     !this.CheckIsDynamicOutputTimeOverrideValid())
            {
                // Dynamic overrides get a rule-specific check from the subclass. A failure returns
                // Invalid with no error recorded at this point.
                return ANTimeContext.Invalid;
            }

            return timeContext;
        }

        private bool CheckHasValidOutputs()
        {
            // No mapped scalar output and no event frame output records NoOutputDefined. Scalar
            // outputs that fail AreScalarOutputsValid return false without an error added here.
            if (!this.HasMappedScalarOutput &&
                !this.HasEventFrameOutput)
            {
                this.AddError(new ANExceptionWrapper(CalculationError.NoOutputDefined));
                return false;
            }
            else if (this.HasMappedScalarOutput && !this.AreScalarOutputsValid)
            {
                return false;
            }
            return true;
        }
        private static bool IsValidOutput(OSIsoft.AF.Asset.IAFAttribute attribute, out Exception error)
        {
            // Only PI Point outputs are resolved; a null attribute, or one with any other data
            // reference, counts as valid with no error.
            if (attribute?.DataReferencePlugIn?.ID == DataReferenceIDs.PIPoint)
            {
                // GetPiPointSafe reports failure through its out error. When it returns no point
                // and no error, a generic invalid-PI-point exception is supplied, so a failed
                // output always carries a reason.
                PIPoint point = attribute.GetPiPointSafe(out error);
                if (point != null)
                {
                    return true;
                }
                else
                {
                    if (error == null)
                    {
                        error = new Exception(LocalizedResources.InvalidPIPoint);
                    }
                    return false;
                }
            }
            else
            {
                error = null;
                return true;
            }
        }
    }
}
