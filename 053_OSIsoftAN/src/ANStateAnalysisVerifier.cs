/*
 * Verifies one analysis, or one analysis template checked against a target, by answering the base
 * verifier's questions from values captured at construction: the analysis rule, the time rule, the
 * target, the output time override and the auto-recalculation setting. The rule configuration is
 * fetched at most once per instance when it comes back non-null, and is then reused by every check
 * that reads it through AnalysisRuleConfiguration. Checks report problems through AddError,
 * AddSuspension or AddWarning and return a bool. Static state shared by all instances holds a
 * GetTriggeringInputs delegate loaded by reflection, a flag recording whether loading it
 * succeeded, and the PI System ID it was loaded for. A different PI System ID clears the flag so
 * that the next natural time rule check loads the delegate again.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF;

using System.Reflection;

using System.Diagnostics.CodeAnalysis;

using System.Linq;

using NLog;
using OSIsoft.AN.Library;
using OSIsoft.AN.Constants;

namespace OSIsoft.AN
{
    /// <summary>
    /// Class that caches the analyses/analysis templates properties for later usage to save round trips to the server.
    /// </summary>
    internal class ANStateAnalysisVerifier : ANAnalysisVerifier
    {
        /// <summary>
        /// Used here only to write a debug line for each configuration exception found in
        /// CheckIsAnalysisRuleConfigurationValid.
        /// </summary>
        private static readonly Logger _ConfigurationLogger = ANLoggerExtensions.GetConfigurationLogger();
        /// <summary>
        /// Static, so every verifier calls the same delegate; it is built from the time rule type's
        /// GetTriggeringInputs method in TryLoadNaturalTimeRuleMethods.
        /// </summary>
        private static Func<AFTimeRule, AFAnalysisRuleConfiguration, IEnumerable<IAFAttribute>> _getTriggeringInputs;
        /// <summary>
        /// Three states: null means no load has been attempted for the current PI System, and true
        /// or false caches the outcome of the last attempt, so reflection runs once per PI System
        /// rather than once per call.
        /// </summary>
        private static bool? _isGetTriggeringInputsMethodLoaded = null;
        /// <summary>
        /// PI System for which the delegate was last loaded; GetTriggeringInputsForNaturalTimeRule
        /// compares it with the analysis's PI System on every call.
        /// </summary>
        private static Guid _currentPISystemID = Guid.Empty;

        /// <summary>
        /// Holds either an AFAnalysis or an AFAnalysisTemplate, depending on which constructor ran;
        /// UsedAsInstance and TryGetAttributesUsedByOtherAnalyses branch on its runtime type.
        /// </summary>
        private readonly AFObject _analysisOrTemplate;
        private readonly AFAnalysisRule _analysisRule;
        private readonly AFTimeRule _timeRule;
        /// <summary>
        /// For an analysis this is its Target cast with as, so it is null when that target is not
        /// an AFObject; for a template it is the explicit target or the template's own Target.
        /// </summary>
        private readonly AFObject _target;
        private readonly string _outputTimeOverride;
        private readonly bool _isAutoRecalculationEnabled;
        /// <summary>
        /// Not readonly because the AnalysisRuleConfiguration getter fills it on first use; the
        /// analysis constructor may receive it prebuilt, which skips that later fetch.
        /// </summary>
        private AFAnalysisRuleConfiguration _analysisRuleConfiguration;

        #region Ctors

        /// <summary>
        /// Rule and time rule are taken through the template-or-instance helpers, so an analysis
        /// built from a template is checked against the template's rules.
        /// </summary>
        public ANStateAnalysisVerifier(AFAnalysis analysis, AFAnalysisRuleConfiguration analysisRuleConfiguration = null)
        {
            Validate.NotNull(analysis, nameof(analysis));

            _analysisOrTemplate = analysis;
            _analysisRule = analysis.GetAnalysisRuleFromTemplateOrInstance();
            _timeRule = analysis.GetTimeRuleFromTemplateOrInstance();
            _target = analysis.Target as AFObject;
            _analysisRuleConfiguration = analysisRuleConfiguration;
            _outputTimeOverride = analysis.OutputTime;
            _isAutoRecalculationEnabled = ANExtendedPropertiesHelper.GetAutoRecalculationSetting(analysis);
        }

        /// <summary>
        /// An explicit target lets one template be verified against a specific element or element
        /// template instead of its own Target; no configuration can be passed in, so it is always
        /// fetched lazily.
        /// </summary>
        public ANStateAnalysisVerifier(AFAnalysisTemplate analysisTemplate, AFObject target = null)
        {
            Validate.NotNull(analysisTemplate, nameof(analysisTemplate));

            _analysisOrTemplate = analysisTemplate;
            _analysisRule = analysisTemplate.AnalysisRule;
            _timeRule = analysisTemplate.TimeRule;

            if (target == null)
            {
                _target = analysisTemplate.Target;
            }
            else
            {
                _target = target;
            }
            _outputTimeOverride = analysisTemplate.OutputTime;

            _isAutoRecalculationEnabled = ANExtendedPropertiesHelper.GetAutoRecalculationSetting(analysisTemplate);
        }

        #endregion Ctors

        #region PluginVerifier Overrides

        public AFAnalysisRuleConfiguration AnalysisRuleConfiguration
        {
            get
            {
                // When GetConfiguration returns null the field stays null, so the fetch is tried
                // again on the next access; when no rule is set the getter returns null without
                // any call.
                if (_analysisRuleConfiguration == null && IsAnalysisRuleSet)
                {
                    // some plugins do DB queries inside their GetConfiguration function
                    // to avoid multiple hits to the PI Systems, it makes sense to cache this
                    // the plugin cannot change during the verification process
                    _analysisRuleConfiguration = AnalysisRule.GetConfiguration(_target);
                }
                return _analysisRuleConfiguration;
            }
        }

        public override AFAnalysisRule AnalysisRule
        {
            get
            {
                return _analysisRule;
            }
        }

        public override AFTimeRule TimeRule
        {
            get
            {
                return _timeRule;
            }
        }

        public override string OutputTimeOverride
        {
            get
            {
                return _outputTimeOverride;
            }
        }

        public override bool IsAutoRecalculationEnabled
        {
            get
            {
                return _isAutoRecalculationEnabled;
            }
        }

        /// <summary>
        /// Static and shared by all instances; setting it to a new ID does not clear the
        /// loaded-flag, only GetTriggeringInputsForNaturalTimeRule does that.
        /// </summary>
        internal static Guid CurrentPISystemID
        {
            get
            {
                return ANStateAnalysisVerifier._currentPISystemID;
            }
            set
            {
                ANStateAnalysisVerifier._currentPISystemID = value;
            }
        }

        /// <summary>
        /// Exposes the cached delegate typed as object; it is null until a load has succeeded.
        /// </summary>
        internal static object GetTriggeringInputsDelegate
        {
            get
            {
                return _getTriggeringInputs;
            }
        }

        private bool UsedAsInstance
        {
            get
            {
                // For example, a template whose target is an AFElement counts as an instance, so
                // its outputs are expected to be AFAttribute objects, while a template aimed at an
                // AFElementTemplate expects AFAttributeTemplate outputs.
                return _analysisOrTemplate is AFAnalysis || (_analysisOrTemplate is AFAnalysisTemplate && _target is AFElement);
            }
        }

        /// <summary>
        /// Returns true and sets error when any mapped output attribute is also written by another
        /// analysis on the same element, or by another template on the same element template. For
        /// example, outputs A and B where another analysis X also writes B gives the grouping {X:
        /// [B]} and a duplicate-output error built from it.
        /// </summary>
        public override bool AreAnyOutputsUsedForOtherAnalyses(out ANExceptionWrapper error)
        {
            error = null;
            var allResolvedOutputs = AnalysisRuleConfiguration.GetAllResolvedOutputs();
            if (allResolvedOutputs.Count <= 1)
            {
                return false;//No need to check if we have only one output, since that output will be the AttributeTrait attribute and it will be always from the analysis itself
            }

            // If we have outputs that needs to be checked for duplication, try retrieving all the attributes used as outputs of other analyses.
            Dictionary<IAFAttribute, IAFNamedObject> outputToOtherAnalysisOrTemplate;
            // A false result means no other analysis or template produced any output, so there is
            // nothing to conflict with.
            if (!TryGetAttributesUsedByOtherAnalyses(_analysisOrTemplate, _target, out outputToOtherAnalysisOrTemplate))
            {
                return false;
            }

            // For each output of the current analysis that is used as an output of another analysis, add it to the
            // dictionary where {key = Name of other analysis/template, value = List with the names of the duplicated outputs}
            Dictionary<string, List<string>> duplicatedOutputsByAnalysis = null;
            foreach (AFAnalysisRuleResolvedOutput currOutput in allResolvedOutputs)
            {
                IAFNamedObject outputUsedByOtherAnalysis;
                // Outputs with no mapped attribute are skipped, since they cannot collide with
                // another analysis's attribute.
                if (currOutput.Attribute != null && outputToOtherAnalysisOrTemplate.TryGetValue(currOutput.Attribute, out outputUsedByOtherAnalysis))
                {
                    if (duplicatedOutputsByAnalysis == null)
                    {
                        duplicatedOutputsByAnalysis = new Dictionary<string, List<string>>();
                    }

                    List<string> duplicatedOutputs;
                    // Grouping is by the other analysis's Name, so two other analyses that share a
                    // name end up in one list.
                    if (!duplicatedOutputsByAnalysis.TryGetValue(outputUsedByOtherAnalysis.Name, out duplicatedOutputs))
                    {
                        duplicatedOutputs = new List<string>();
                        duplicatedOutputsByAnalysis.Add(outputUsedByOtherAnalysis.Name, duplicatedOutputs);
                    }

                    duplicatedOutputs.Add(currOutput.Attribute.Name);
                }
            }

            // If there is any duplicated output, build the error.
            if (duplicatedOutputsByAnalysis != null && (duplicatedOutputsByAnalysis.Any()))
            {
                error = CalculationErrorSupport.BuildDuplicateOutputError(duplicatedOutputsByAnalysis);
                return true;
            }

            return false;
        }

        protected override IEnumerable<IAFAttribute> GetAnalysisRuleInputs()
        {
            // A null configuration yields null inputs here instead of throwing; the null
            // configuration itself is reported by CheckIsAnalysisRuleConfigurationValid.
            if (AnalysisRuleConfiguration == null)
            {
                return null;
            }

            return AnalysisRuleConfiguration.GetInputs();
        }

        protected override IEnumerable<IAFAttribute> GetAnalysisRuleOutputs()
        {
            if (AnalysisRuleConfiguration == null)
            {
                return null;
            }

            return AnalysisRuleConfiguration.GetOutputs();
        }

        /// <summary>
        /// Maps each configuration exception by severity: Error adds an error and Suspended adds a
        /// suspension, both making the result false, while Warning adds a warning and keeps it
        /// true. Other severities are neither logged as problems nor affect the result. Every
        /// exception is processed; the loop does not stop at the first failure.
        /// </summary>
        protected override bool CheckIsAnalysisRuleConfigurationValid()
        {
            bool valid = true;
            // check if null
            if (AnalysisRuleConfiguration == null)
            {
                valid = false;
                AddError(new ANExceptionWrapper(CalculationError.AnalysisConfigurationCannotBeNull));
            }
            else if (AnalysisRuleConfiguration.HasExceptions)
            {
                // try to verify other issues from within the configuration
                foreach (var ex in AnalysisRuleConfiguration.ConfigurationExceptions)
                {
                    // Checking IsDebugEnabled first avoids formatting the message when debug
                    // logging is off.
                    if (_ConfigurationLogger.IsDebugEnabled)
                    {
                        _ConfigurationLogger.Debug($"Error for {_analysisOrTemplate.ID}: {ex.Message}.");
                    }

                    ANExceptionWrapper wrappedException = new ANExceptionWrapper(ex, ANErrorSource.AnalysisRule);
                    if (ex.Severity == AFAnalysisErrorSeverity.Error)
                    {
                        valid = false;
                        AddError(wrappedException);
                    }
                    else if (ex.Severity == AFAnalysisErrorSeverity.Suspended)
                    {
                        valid = false;
                        AddSuspension(wrappedException);
                    }
                    else if (ex.Severity == AFAnalysisErrorSeverity.Warning)
                    {
                        AddWarning(wrappedException);
                    }
                }
            }
            return valid;
        }

        protected override bool TryGetHasScalarOutput()
        {
            // True when at least one resolved output is of scalar type, whether or not it is
            // mapped to an attribute.
            return AnalysisRuleConfiguration.ResolvedOutputs.Any(o => o.OutputType == AFAnalysisOutputType.Scalar);
        }

        protected override bool TryGetHasMappedScalarOutput()
        {
            // Counts an output as mapped whenever it has an attribute, regardless of its output
            // type.
            return AnalysisRuleConfiguration.ResolvedOutputs.Any(o => o.Attribute != null);
        }

        protected override bool TryGetHasEventFrameOutput()
        {
            return AnalysisRuleConfiguration.ResolvedOutputs.Any(o => o.OutputType == AFAnalysisOutputType.EventFrame);
        }

        /// <summary>
        /// Walks every resolved output once and collects three kinds of problems: an owner that is
        /// not the target, an attribute used more than once, and an Analysis data reference under a
        /// rule that does not allow it. All problems are added before returning, so one call can
        /// report several errors.
        /// </summary>
        protected override bool TryGetAreScalarOutputsValid()
        {
            bool valid = true;
            var outputs = AnalysisRuleConfiguration.GetAllResolvedOutputs();

            Dictionary<IAFAttribute, int> outputAttributeCounter = null;
            // Duplicates are only possible with two or more outputs, so the counter is created
            // only then.
            bool verifyIfOutputUsedManyTimes = outputs.Count > 1;
            if (verifyIfOutputUsedManyTimes)
            {
                outputAttributeCounter = new Dictionary<IAFAttribute, int>();
            }

            // Read once before the loop; the local shadows the property of the same name.
            bool UsedAsInstance = this.UsedAsInstance;

            bool hasAnalysisDR = false;
            foreach (var output in outputs)
            {
                IAFNamedObject ownerOfOutput = null;
                if (UsedAsInstance)
                {
                    var attInstance = output.Attribute as AFAttribute;
                    if (attInstance == null)//if we are dealing with a trait attribute we just continue since it doesn't have an owner
                    {
                        continue;
                    }

                    ownerOfOutput = attInstance.Element;
                }
                else
                {
                    var attTemplate = output.Attribute as AFAttributeTemplate;

                    if (attTemplate == null)//if we are dealing with a trait attribute we just continue
                    {
                        continue;
                    }
                    ownerOfOutput = attTemplate.ElementTemplate;
                }

                //Check if all the outputs of the analysis rule configuration belong to target of the current analysis
                if (!ReferenceEquals(ownerOfOutput, _target))
                {
                    // The owner must be the very same object as the target, found through
                    // ReferenceEquals; for example, an output attribute on another element
                    // produces OutputNotFromAnalysisTarget naming that output and the target, or
                    // an empty name when the target has no name.
                    valid = false;

                    ANExceptionWrapper outputNotFromAnalysisTargetException = new ANExceptionWrapper(CalculationError.OutputNotFromAnalysisTarget,
                                                                                                     output.Name,
                                                                                                     _target is IAFNamedObject ? ((IAFNamedObject)_target).Name : string.Empty);
                    AddError(outputNotFromAnalysisTargetException);
                }

                // There can be used Analysis DR here to reference Analysis Template as parent.
                if (output.Attribute?.DataReferencePlugIn?.ID == Constants.DataReferenceIDs.Analysis)
                {
                    // Recorded here and judged after the loop by HasIncompatibleOutputs, which
                    // needs the analysis rule's plug-in to decide.
                    hasAnalysisDR = true;
                }

                if (verifyIfOutputUsedManyTimes)
                {
                    int countFound;
                    // Outputs skipped as traits never reach this count. For example, outputs A, B,
                    // A give the counts {A: 2, B: 1}, and the error lists just A.
                    if (outputAttributeCounter.TryGetValue(output.Attribute, out countFound))
                    {
                        outputAttributeCounter[output.Attribute] = countFound + 1;
                    }
                    else
                    {
                        //Adding just after we know it doesn't exist.
                        outputAttributeCounter.Add(output.Attribute, 1);
                    }
                }
            }

            if (verifyIfOutputUsedManyTimes)
            {
                // A deferred query, evaluated once by Any and again by string.Join when the error
                // text is built.
                var outputsUsedMoreThanOnce = outputAttributeCounter.Where(kvp => kvp.Value > 1)
                                                                    .Select(kvp => kvp.Key.Name);

                if (outputsUsedMoreThanOnce.Any())
                {
                    valid = false;
                    ANExceptionWrapper outputUsedMoreThanOnce = new ANExceptionWrapper(CalculationError.OutputsUsedMoreThanOnceOnThisAnalysis,
                                                                                       string.Join(",", outputsUsedMoreThanOnce));
                    AddError(outputUsedMoreThanOnce);
                }
            }

            // Unlike the other checks this one runs even when no output is mapped, since
            // hasAnalysisDR is then simply false.
            if (HasIncompatibleOutputs(hasAnalysisDR))
            {
                AddError(new ANExceptionWrapper(CalculationError.AnalysisIncompatibleOutputs));
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Triggering inputs for a natural time rule are obtained by calling the time rule type's
        /// GetTriggeringInputs through a delegate loaded by reflection; failure to load it, or an
        /// analysis exception from the call, becomes an error and a null result.
        /// </summary>
        protected override IEnumerable<IAFAttribute> GetTriggeringInputsForNaturalTimeRule()
        {
            // Retrieve the triggering inputs for LinkedAnalysis by calling GetTrriggeringInputs()
            // LinkedAnalysis is a special NT Rule that wraps a target analysis to act as its time rule
            // the target analysis may be of another plugin version
            if (_currentPISystemID != _analysisOrTemplate.PISystem.ID)
            {
                // new PISystem, loading function differently
                _currentPISystemID = _analysisOrTemplate.PISystem.ID;
                // Clearing the flag makes TryLoadNaturalTimeRuleMethods run its reflection again
                // for the new PI System's time rule type.
                _isGetTriggeringInputsMethodLoaded = null;
            }

            if (!TryLoadNaturalTimeRuleMethods(TimeRule.GetType()))
            {
                AddError(new ANExceptionWrapper(CalculationError.TriggeringInputsMethodNotSupported));
                return null;
            }
            try
            {
                // An AFAnalysisException thrown directly is recorded with the time rule as its
                // source; one wrapped in a TargetInvocationException is unwrapped and recorded
                // without a source, and any other exception propagates.
                return _getTriggeringInputs(TimeRule, AnalysisRuleConfiguration);
            }
            catch (TargetInvocationException ex)
            {
                if (ex.InnerException is AFAnalysisException)
                {
                    AddError(new ANExceptionWrapper(ex.InnerException as AFAnalysisException));
                    return null;
                }
                else
                {
                    throw;
                }
            }
            catch (AFAnalysisException ex)
            {
                AddError(new ANExceptionWrapper(ex, ANErrorSource.TimeRule));
                return null;
            }
        }

        /// <summary>
        /// For other time rules the triggering inputs are simply the analysis rule's inputs.
        /// </summary>
        protected override IEnumerable<IAFAttribute> GetTriggeringInputsForOtherTimeRule()
        {
            // Retrieve triggering inputs for AnalysisEventTime by using inputs in the AnalysisRuleConfiguration
            // Inputs for AnalysisEventTime is defined as inputs specified in the Analysis Rule
            return AnalysisRuleConfiguration.GetInputs();
        }

        /// <summary>
        /// Collects, without duplicates, the analysis or template itself, the configuration's
        /// override target, the owners of all inputs and outputs, and whatever extra objects the
        /// rule plug-in reports. For example, an override target E1 with inputs on E1 and E2 yields
        /// {analysis, E1, E2}.
        /// </summary>
        protected override IEnumerable<AFObject> GetDirectlyReferencedObjects()
        {
            // The HashSet prevents duplicates and allows us to perform highly optimized checks for containment.
            HashSet<AFObject> referencedObjects = new HashSet<AFObject>();
            referencedObjects.Add(_analysisOrTemplate);

            AFObject target;
            if (AnalysisRuleConfiguration.Target != null)
            {
                // If there is an override target, reference that instead.
                target = AnalysisRuleConfiguration.Target;
                referencedObjects.Add(target);
            }
            else
            {
                target = null;
            }

            AFObject objectBeingReferenced;
            foreach (IAFAttribute input in GetInputs())
            {
                // If there is no target, there is no external referenced to account for.
                if (TryGetOwnerForAttribute(input, out objectBeingReferenced))
                {
                    if (objectBeingReferenced != target)
                    {
                        referencedObjects.Add(objectBeingReferenced);
                    }
                }
            }

            foreach (IAFAttribute output in GetOutputs())
            {
                // If there is no target, there is no external referenced to account for.
                if (TryGetOwnerForAttribute(output, out objectBeingReferenced))
                {
                    if (objectBeingReferenced != target)
                    {
                        referencedObjects.Add(objectBeingReferenced);
                    }
                }
            }

            // Plug-in references are added without the target comparison used for inputs and
            // outputs.
            IEnumerable<AFObject> pluginSpecicificReferences = AnalysisRuleConfiguration.GetAllReferencedObjects();
            foreach (AFObject objectReference in pluginSpecicificReferences)
            {
                referencedObjects.Add(objectReference);
            }

            return referencedObjects;
        }

        /// <summary>
        /// The override must parse as a variable reference whose name matches the display name of
        /// some resolved output, ignoring case with the invariant culture; for example, a parsed
        /// name Out1 matches an output shown as out1. Otherwise one error is added carrying the raw
        /// override text.
        /// </summary>
        protected override bool CheckIsDynamicOutputTimeOverrideValid()
        {
            IEnumerable<string> outputNames = AnalysisRuleConfiguration.ResolvedOutputs.Select(a => a.DisplayName);

            string outputTime;
            if (ANTimeContextParser.TryGetOutputTimeFromVariableOverride(OutputTimeOverride, out outputTime) &&
                outputNames.Contains(outputTime, StringComparer.InvariantCultureIgnoreCase))
            {
                return true;
            }
            else
            {
                AddError(new ANExceptionWrapper(CalculationError.InvalidOutputTimeConfiguration, AFAnalysisErrorSeverity.Error, OutputTimeOverride));
                return false;
            }
        }

        #endregion PluginVerifier Overrides

        #region Private Functions

        // Load/Reload Linked Analysis Time Rule triggering input accessor based on the version of the TimeRule type
        private static bool TryLoadNaturalTimeRuleMethods(
                        [SuppressMessage("Microsoft.Reliability",
                                         "CA2000:Dispose objects before losing scope",
                                         Justification = "The method is taken from the time rule's type and hence cannot be disposed.")]
                        Type naturalTimeRuleType)
        {
            // Only a missing flag triggers reflection; once an attempt is recorded, its result is
            // returned until GetTriggeringInputsForNaturalTimeRule clears the flag.
            if (!_isGetTriggeringInputsMethodLoaded.HasValue)
            {
                // The GetTriggeringInputs method signature is:
                // public IEnumerable<IAFAttribute> GetTriggeringInputs(AFTimeRule timeRule, AFAnalysisRuleConfiguration config)
                MethodInfo getTriggeringInputsMethod = naturalTimeRuleType.GetMethod("GetTriggeringInputs", new Type[] { typeof(AFTimeRule), typeof(AFAnalysisRuleConfiguration) });
                if (getTriggeringInputsMethod != null)
                {
                    _getTriggeringInputs = Delegate.CreateDelegate(typeof(Func<AFTimeRule, AFAnalysisRuleConfiguration, IEnumerable<IAFAttribute>>), getTriggeringInputsMethod) as Func<AFTimeRule, AFAnalysisRuleConfiguration, IEnumerable<IAFAttribute>>;
                }

                // The flag reflects whether a delegate is available after the attempt, and that
                // result is cached.
                _isGetTriggeringInputsMethodLoaded = _getTriggeringInputs != null;
            }

            return _isGetTriggeringInputsMethodLoaded.Value;
        }

        /// <summary>
        /// Try to check which attributes have other analyses/analysis templates using them as outputs.
        /// Outputs: The key will be the attribute used on other analysis and the value the analysis/analysis template that is using that attribute.
        /// Note: if you need to know all the outputs of another analysis, just check its configuration and all the outputs.
        /// </summary>
        private static bool TryGetAttributesUsedByOtherAnalyses(AFObject analysisOrTemplate, AFObject target, out Dictionary<IAFAttribute, IAFNamedObject> outputToOtherAnalysisOrTemplate)
        {
            // Returns true only when another analysis or template produced at least one output; in
            // every other case the dictionary stays null and the result is false.
            outputToOtherAnalysisOrTemplate = null;
            // The same test as UsedAsInstance, so instance mode compares element attributes and
            // template mode compares attribute templates.
            if (analysisOrTemplate is AFAnalysis || (analysisOrTemplate is AFAnalysisTemplate && target is AFElement))
            {
                AFElement targetElement = target as AFElement;

                if (targetElement == null || !targetElement.HasAnalyses)
                {
                    return false;
                }

                IEnumerable<AFAnalysis> analyses;
                if (analysisOrTemplate is AFAnalysis)
                {
                    // Another analysis counts only when it is enabled and is not this analysis
                    // itself.
                    analyses = targetElement.Analyses.Where(an => ReferenceEquals(an, analysisOrTemplate) == false && an.Status == AFStatus.Enabled);
                }
                else
                {
                    // For a template checked against an element, analyses created from this same
                    // template are excluded, so its own instance is not reported as a conflict;
                    // only enabled analyses count.
                    analyses = targetElement.Analyses.Where(an => ReferenceEquals(an.Template, analysisOrTemplate) == false && an.Status == AFStatus.Enabled);
                }

                AFKeyedResults<AFAttribute, AFAnalysis> outputsForOtherAnalyses = AFAnalysisRule.GetOutputsForAnalyses(analyses);
                if (outputsForOtherAnalyses.Count > 0)
                {
                    outputToOtherAnalysisOrTemplate = new Dictionary<IAFAttribute, IAFNamedObject>();
                }
                foreach (var kvp in outputsForOtherAnalyses.Results)
                {
                    outputToOtherAnalysisOrTemplate.Add(kvp.Key, kvp.Value);
                }
            }
            else if (analysisOrTemplate is AFAnalysisTemplate)
            {
                AFElementTemplate targetTemplate = target as AFElementTemplate;
                if (targetTemplate == null || !targetTemplate.HasAnalyses)
                {
                    return false;
                }

                // Template mode compares against every other analysis template of the element
                // template, without any status filter.
                AFKeyedResults<AFAttributeTemplate, AFAnalysisTemplate> outputsForOtherAnalyses = AFAnalysisRule.GetOutputsForAnalysisTemplates(targetTemplate.GetAllAnalysisTemplates()
                                                                                                                                         .Where(at => ReferenceEquals(at, analysisOrTemplate) == false));
                if (outputsForOtherAnalyses.Count > 0)
                {
                    outputToOtherAnalysisOrTemplate = new Dictionary<IAFAttribute, IAFNamedObject>();
                }
                foreach (var kvp in outputsForOtherAnalyses.Results)
                {
                    outputToOtherAnalysisOrTemplate.Add(kvp.Key, kvp.Value);
                }
            }

            return outputToOtherAnalysisOrTemplate != null;
        }

        /// <summary>
        /// Outputs are incompatible when one of them uses the Analysis data reference and the
        /// rule's plug-in is neither Performance Equation nor SQC; for example, an Analysis data
        /// reference output under any other rule type returns true, and without such an output the
        /// result is always false.
        /// </summary>
        private bool HasIncompatibleOutputs(bool hasAnalysisDR)
        {
            if (hasAnalysisDR && AnalysisRule != null &&
                AnalysisRule.PlugIn.ID != AnalysisRuleIDs.PerformanceEquation && // Perf Eq does not have this constraints
                AnalysisRule.PlugIn.ID != AnalysisRuleIDs.AnalysisSQC)// SQC
            {
                return true;
            }

            return false;
        }
        #endregion Private Functions
    }
}
