/*
 * Adapts a single analysis or an analysis template to the base verifier's hooks. The constructors
 * capture the analysis rule, the time rule, the target and whether a template was given, and every
 * override reads from those fields. Inputs and outputs come from resolved attributes for an
 * analysis, and from attribute templates (falling back to attributes) for a template. Triggering
 * inputs under a natural time rule come from a GetTriggeringInputs method found by reflection on
 * the time rule's runtime type, and that lookup's outcome is cached in static fields shared by all
 * instances.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace OSIsoft.AN
{
    /// <summary>
    /// Verifies whether an analysis is valid.
    /// </summary>
    internal class ANDefaultAnalysisVerifier : ANAnalysisVerifier
    {
        /// <summary>
        /// Chooses, in GetAnalysisRuleInputs and GetAnalysisRuleOutputs, between reading variable
        /// templates and reading the rule's resolved attributes.
        /// </summary>
        private readonly bool _isTemplate;
        private readonly AFObject _analysisOrTemplate;
        private readonly AFAnalysisRule _analysisRule;
        private readonly AFTimeRule _timeRule;
        private readonly AFObject _target;

        /// <summary>
        /// Null means the lookup has not run yet; true or false records whether a delegate was
        /// bound.
        /// </summary>
        private static bool? _isGetTriggeringInputsMethodLoaded = null;
        private static Func<AFTimeRule, AFObject, IEnumerable<IAFAttribute>, IEnumerable<IAFAttribute>, IEnumerable<IAFAttribute>> _getTriggeringInputs = null;

        /// <summary>
        /// Creates a new instance of <see cref="ANDefaultAnalysisVerifier"/> class with an analysis.
        /// </summary>
        /// <param name="analysis">Input analysis.</param>
        public ANDefaultAnalysisVerifier(AFAnalysis analysis)
        {
            Library.Validate.NotNull(analysis, "analysis");

            _isTemplate = false;
            _analysisOrTemplate = analysis;
            _analysisRule = analysis.AnalysisRule;
            _timeRule = analysis.TimeRule;
            // The `as` cast leaves the target null when it is not an AFObject, and
            // GetDirectlyReferencedObjects then skips adding it.
            _target = analysis.Target as AFObject;
        }

        /// <summary>
        /// Creates a new instance of <see cref="ANDefaultAnalysisVerifier"/> class with an analysis template.
        /// </summary>
        /// <param name="analysisTemplate">Input analysis template.</param>
        public ANDefaultAnalysisVerifier(AFAnalysisTemplate analysisTemplate)
        {
            Library.Validate.NotNull(analysisTemplate, "analysisTemplate");

            _isTemplate = true;
            _analysisOrTemplate = analysisTemplate;
            _analysisRule = analysisTemplate.AnalysisRule;
            _timeRule = analysisTemplate.TimeRule;
            _target = analysisTemplate.Target;
        }

        public override AFAnalysisRule AnalysisRule => _analysisRule;

        public override AFTimeRule TimeRule => _timeRule;

        public override string OutputTimeOverride => string.Empty;                // default analysis and analysis template don't have output time override.

        public override bool AreAnyOutputsUsedForOtherAnalyses(out ANExceptionWrapper error)
        {
            error = null;
            return false;
        }

        protected override IEnumerable<IAFAttribute> GetAnalysisRuleInputs()
        {
            // Returns null rather than an empty sequence when the configuration is invalid, so
            // callers must handle null.
            if (!IsAnalysisRuleConfigurationValid)
            {
                return null;
            }

            if (_isTemplate)
            {
                // For each input variable, the attribute template is used when set, otherwise the
                // attribute; the cast gives both operands of ?? the common type IAFAttribute.
                return AnalysisRule.GetAttributeVariables().GetInputs().Select(@var => (IAFAttribute)@var.AttributeTemplate ?? @var.Attribute);
            }
            else
            {
                return AnalysisRule.GetInputs();
            }
        }

        protected override IEnumerable<IAFAttribute> GetAnalysisRuleOutputs()
        {
            if (!IsAnalysisRuleConfigurationValid)
            {
                return null;
            }

            if (_isTemplate)
            {
                return AnalysisRule.GetAttributeVariables().GetOutputs().Select(@var => (IAFAttribute)@var.AttributeTemplate ?? @var.Attribute);
            }
            else
            {
                return AnalysisRule.GetOutputs();
            }
        }

        protected override bool CheckIsAnalysisRuleConfigurationValid()
        {
            if (!AnalysisRule.IsConfigured)
            {
                // Records the error so it is reported along with the false result.
                AddError(new ANExceptionWrapper(CalculationError.AnalysisRuleNotConfigured));
                return false;
            }

            return true;
        }

        protected override bool TryGetHasScalarOutput()
        {
            // True only when the rule has at least one output; zero outputs gives false.
            return AnalysisRule.GetOutputs().Count > 0;
        }

        protected override bool TryGetHasMappedScalarOutput()
        {
            // Here a mapped scalar output is assumed whenever any scalar output exists.
            return HasScalarOutput;
        }

        protected override bool TryGetAreScalarOutputsValid()
        {
            return true;             // cannot determine for default analysis or analysis template.
        }

        protected override bool TryGetHasEventFrameOutput()
        {
            return false;            // default analysis and analysis template
        }

        protected override IEnumerable<IAFAttribute> GetTriggeringInputsForNaturalTimeRule()
        {
            var timeRuleRuntimeType = TimeRule.GetType();

            if (!TryLoadNaturalTimeRuleMethods(timeRuleRuntimeType))
            {
                AddError(new ANExceptionWrapper(CalculationError.TriggeringInputsMethodNotSupported));
                return null;
            }

            try
            {
                // The time rule is passed as the first argument, matching the four-parameter
                // signature bound in TryLoadNaturalTimeRuleMethods.
                return _getTriggeringInputs(TimeRule, _target, GetInputs(), GetOutputs());
            }
            // This can happen if referenced object could not be resolved for any attributes
            catch (TargetInvocationException tIE)
            {
                // A wrapped AFAnalysisException is unwrapped and recorded without an error source;
                // any other wrapped exception is rethrown unchanged.
                if (tIE.InnerException is AFAnalysisException)
                {
                    AddError(new ANExceptionWrapper(tIE.InnerException as AFAnalysisException));
                    return null;
                }
                else
                {
                    throw;
                }
            }
            catch (AFAnalysisException afaE)
            {
                // A direct AFAnalysisException is attributed to the time rule.
                AddError(new ANExceptionWrapper(afaE, ANErrorSource.TimeRule));
                return null;
            }
        }

        protected override IEnumerable<IAFAttribute> GetTriggeringInputsForOtherTimeRule()
        {
            return AnalysisRule.GetInputs();
        }

        protected override IEnumerable<AFObject> GetDirectlyReferencedObjects()
        {
            // The set collapses owners shared by several attributes into one entry; the analysis
            // or template itself is always present.
            var directlyReferencedObjects = new HashSet<AFObject>();
            directlyReferencedObjects.Add(_analysisOrTemplate);

            if (_target != null)
            {
                directlyReferencedObjects.Add(_target);
            }

            foreach (var input in GetInputs())
            {
                // Owners equal to the target are skipped because the target was added above, and
                // attributes whose owner cannot be found are left out.
                if (TryGetOwnerForAttribute(input, out AFObject inputOwner) && inputOwner != _target)
                {
                    directlyReferencedObjects.Add(inputOwner);
                }
            }

            foreach (var input in GetOutputs())
            {
                if (TryGetOwnerForAttribute(input, out AFObject outputOwner) && outputOwner != _target)
                {
                    directlyReferencedObjects.Add(outputOwner);
                }
            }

            return directlyReferencedObjects;
        }

        protected override bool CheckIsDynamicOutputTimeOverrideValid()
        {
            // Returns false without recording an error when the rule is unconfigured, since
            // CheckIsAnalysisRuleConfigurationValid already reports that case.
            if (!AnalysisRule.IsConfigured)
            {
                return false;
            }

            // Only success matters here; the parsed expression itself is not used. On failure the
            // error carries the override text.
            if (!ANTimeContextParser.TryGetOutputTimeFromVariableOverride(OutputTimeOverride, out string timeRelativeExpression))
            {
                AddError(new ANExceptionWrapper(CalculationError.InvalidOutputTimeConfiguration, AFAnalysisErrorSeverity.Error, OutputTimeOverride));
                return false;
            }

            return true;
        }

        private static bool TryLoadNaturalTimeRuleMethods(Type naturalTimeRuleType)
        {
            // Only the first call performs the lookup; every later call returns the cached result,
            // whatever type it is passed.
            if (!_isGetTriggeringInputsMethodLoaded.HasValue)
            {
                // Looks for a public method named GetTriggeringInputs whose parameters exactly
                // match these four types; if none exists, the delegate stays null, false is
                // cached, and the caller records TriggeringInputsMethodNotSupported.
                var getTriggeringInputsMethod = naturalTimeRuleType.GetMethod("GetTriggeringInputs", new Type[]
                {
                    typeof(AFTimeRule),
                    typeof(AFObject),
                    typeof(IEnumerable<IAFAttribute>),
                    typeof(IEnumerable<IAFAttribute>)
                });

                if (getTriggeringInputsMethod != null)
                {
                    _getTriggeringInputs = Delegate.CreateDelegate(typeof(Func<AFTimeRule, AFObject, IEnumerable<IAFAttribute>, IEnumerable<IAFAttribute>, IEnumerable<IAFAttribute>>), getTriggeringInputsMethod) as Func<AFTimeRule, AFObject, IEnumerable<IAFAttribute>, IEnumerable<IAFAttribute>, IEnumerable<IAFAttribute>>;
                }

                // Sets the flag from whether binding produced a delegate, so a failed lookup is
                // not retried.
                _isGetTriggeringInputsMethodLoaded = _getTriggeringInputs != null;
            }

            return _isGetTriggeringInputsMethodLoaded.Value;
        }
    }
}
