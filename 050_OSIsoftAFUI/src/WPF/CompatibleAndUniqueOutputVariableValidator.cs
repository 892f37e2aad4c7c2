/*
 * Decides whether an attribute or attribute template may serve as an output variable of the
 * analysis rule being edited, returning a WPF ValidationResult with the reason when it may not.
 * Validate runs its checks in a fixed order: output compatibility, data reference kind, owning
 * element, use by other analyses on the same target, and use by another variable of this rule. The
 * last two checks read lookup tables that are built on first use from the view model passed in and
 * then cached in fields. Callers must call RefreshValidations whenever the target, rule or outputs
 * change, or stale tables are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.Properties;
using Resources = OSIsoft.AF.UI.Properties.Resources;

namespace OSIsoft.AF.UI.WPF
{
    internal class CompatibleAndUniqueOutputVariableValidator : IVariableValidator
    {
        /// <summary>
        /// Output attribute to the analyses or analysis templates on the target that already write
        /// it; null until first needed.
        /// </summary>
        private Dictionary<IAFAttribute, List<IAFNamedObject>> _attributeToOwners = null;
        /// <summary>
        /// Attribute to the first resolved output of the edited rule that uses it, searched parent
        /// configuration before children.
        /// </summary>
        private Dictionary<IAFAttribute, AFAnalysisRuleResolvedOutput> _attributesToFirstOutput;

        public ValidationResult Validate(VariableViewModel variableViewModel, IAFAttribute attribute)
        {
            if (variableViewModel == null)
                throw new ArgumentNullException(nameof(variableViewModel));
            string reasonInvalid;
            if (!IsCompatibleAsOutput(attribute, out reasonInvalid))
                return new ValidationResult(false, reasonInvalid);

            // An attribute using the analysis data reference is accepted only when the rule is the
            // performance equation plug-in; with no AnalysisRule this check is skipped.
            if (attribute.DataReferencePlugIn != null && attribute.DataReferencePlugIn.ID == VariableViewModelHelper.AnalysisDataReferencePluginGuid
                && variableViewModel.AnalysisRule != null && variableViewModel.AnalysisRule.PlugIn.ID != VariableViewModelHelper.AnalysisRulePerformanceEquationPluginGuid)
                return new ValidationResult(false, Resources.WARNING_OutputAttributeMustBePIPointDRORSetValueDR);
            if (attribute is AFAttribute)
            {
                var concreteAttribute = (AFAttribute)attribute;
                // Only concrete attributes are checked against Target, because a template is not
                // an AFAttribute and has no element.
                if (variableViewModel.Target != concreteAttribute.Element)
                {
                    var containingElementName = concreteAttribute.Element != null ? concreteAttribute.Element.Name : string.Empty;
                    return new ValidationResult(false, string.Format(Resources.MSG_AnalysisOutputNotFromTargetElement, variableViewModel.Name, containingElementName));
                }
            }
            // The edited rule is left out when the table is built, so its own outputs never count
            // as taken here.
            var owners = GetOwnersForAttribute(attribute, variableViewModel);
            if (owners != null && owners.Any())
            {
                // The wording depends only on whether a template or an attribute was chosen; every
                // owner name is joined with commas.
                if (attribute is AFAttributeTemplate)
                    reasonInvalid = string.Format(Resources.MSG_UsedInAnotherAnalysisTemplate, string.Join(", ", owners.Select(obj => obj.Name)));
                else
                    reasonInvalid = string.Format(Resources.MSG_UsedInAnotherAnalysis, string.Join(", ", owners.Select(obj => obj.Name)));
                return new ValidationResult(false, reasonInvalid);
            }
            var owningOutput = GetOwningOutput(attribute, variableViewModel);
            // Names are compared, so revalidating the variable that already holds the attribute
            // passes. Example: if variable A holds attribute X, validating variable B with X fails
            // and shows A's display name.
            if (owningOutput != null && !string.Equals(variableViewModel.Name, owningOutput.Name))
            {
                reasonInvalid = string.Format(Resources.MSG_UsedInAnotherVariable, owningOutput.DisplayName);
                return new ValidationResult(false, reasonInvalid);
            }
            return ValidationResult.ValidResult;
        }

        public void RefreshValidations()
        {
            // The tables are rebuilt on the next Validate from that call's Target and
            // AnalysisRule.
            _attributeToOwners = null;
            _attributesToFirstOutput = null;
        }

        /// <summary>
        /// Virtual so a subclass can replace the compatibility rule while the other checks stay
        /// unchanged.
        /// </summary>
        protected virtual bool IsCompatibleAsOutput(IAFAttribute attribute, out string reason)
        {
            return AFAnalysisRule.IsCompatibleAsOutput(attribute, out reason);
        }

        private IEnumerable<IAFNamedObject> GetOwnersForAttribute(IAFAttribute attributeOrTemplate, VariableViewModel variableViewModel)
        {
            // Built from the first view model seen; later calls reuse it even when passed a
            // different view model.
            if (_attributeToOwners == null)
                _attributeToOwners = GetOwnersForAttributes(variableViewModel.Target, variableViewModel.AnalysisRule);
            List<IAFNamedObject> owners;
            _attributeToOwners.TryGetValue(attributeOrTemplate, out owners);
            return owners;
        }

        private static Dictionary<IAFAttribute, List<IAFNamedObject>> GetOwnersForAttributes(AFObject targetWhoseAnalysisRulesShouldBeChecked, AFAnalysisRule rootAnalysisRuleToIgnore)
        {
            var attributeToAnalysisObjectDictionary = new Dictionary<IAFAttribute, List<IAFNamedObject>>();
            IEnumerable<Tuple<AFAnalysisRule, IAFNamedObject>> pareto;
            if (targetWhoseAnalysisRulesShouldBeChecked is AFElement)
            {
                // Only analyses that are not deleted, have no notification, are enabled, have a
                // rule other than the edited one, and whose rule supports asynchronous events
                // count as owners.
                pareto = (targetWhoseAnalysisRulesShouldBeChecked as AFElement).Analyses
                    .Where(a => !a.IsDeleted && !a.HasNotification && a.Status == AFStatus.Enabled && a.AnalysisRule != null && a.AnalysisRule != rootAnalysisRuleToIgnore && ((AFAnalysisRuleSupportedBehaviors)a.AnalysisRule.SupportedBehaviors & AFAnalysisRuleSupportedBehaviors.AsynchronousEvent) == AFAnalysisRuleSupportedBehaviors.AsynchronousEvent)
                    .Select(a => Tuple.Create(a.AnalysisRule, a as IAFNamedObject));
            }
            else if (targetWhoseAnalysisRulesShouldBeChecked is AFElementTemplate)
            {
                // Templates use the same filter, except that there is no enabled status to test.
                pareto = (targetWhoseAnalysisRulesShouldBeChecked as AFElementTemplate).AnalysisTemplates
                    .Where(a => !a.IsDeleted && !a.HasNotificationTemplate && a.AnalysisRule != null && a.AnalysisRule != rootAnalysisRuleToIgnore && ((AFAnalysisRuleSupportedBehaviors)a.AnalysisRule.SupportedBehaviors & AFAnalysisRuleSupportedBehaviors.AsynchronousEvent) == AFAnalysisRuleSupportedBehaviors.AsynchronousEvent)
                    .Select(a => Tuple.Create(a.AnalysisRule, a as IAFNamedObject));
            }
            else
            {
                // Any other kind of target yields an empty table, so no owner conflict is ever
                // reported.
                pareto = Enumerable.Empty<Tuple<AFAnalysisRule, IAFNamedObject>>();
            }

            foreach (var owningAnalysis in pareto)
            {
                var outputsForAnalysis = owningAnalysis.Item1.GetConfiguration().GetOutputs();
                foreach (var attribute in outputsForAnalysis)
                {
                    List<IAFNamedObject> analysisObjects;
                    // An attribute written by several analyses collects all of them, in
                    // enumeration order.
                    if (!attributeToAnalysisObjectDictionary.TryGetValue(attribute, out analysisObjects))
                    {
                        analysisObjects = new List<IAFNamedObject>();
                        attributeToAnalysisObjectDictionary[attribute] = analysisObjects;
                    }
                    analysisObjects.Add(owningAnalysis.Item2);
                }
            }
            return attributeToAnalysisObjectDictionary;
        }

        private AFAnalysisRuleResolvedOutput GetOwningOutput(IAFAttribute attributeOrTemplate, VariableViewModel variableViewModel)
        {
            // Unlike the owner table, this one is built from the rule's own configuration,
            // including its child rules.
            if (_attributesToFirstOutput == null)
                _attributesToFirstOutput = GetFirstOutputForAttributes(variableViewModel.AnalysisRule.GetConfiguration());
            AFAnalysisRuleResolvedOutput output;
            _attributesToFirstOutput.TryGetValue(attributeOrTemplate, out output);
            return output;
        }

        private static Dictionary<IAFAttribute, AFAnalysisRuleResolvedOutput> GetFirstOutputForAttributes(AFAnalysisRuleConfiguration configuration)
        {
            var attributesToFirstOutput = new Dictionary<IAFAttribute, AFAnalysisRuleResolvedOutput>();
            foreach (var output in GetResolvedOutputs(configuration))
            {
                // not all outputs of a nested variable will have a valid attribute --- public variables of child rules may not have been overriden 
                // in which case they will be null
                if (output.Attribute != null && !attributesToFirstOutput.ContainsKey(output.Attribute))
                {
                    // Keeping only the first output means that a parent's use of an attribute wins
                    // over a child's.
                    attributesToFirstOutput[output.Attribute] = output;
                }
            }
            return attributesToFirstOutput;
        }

        /// <summary>
        /// Enumerates depth-first: a configuration's own resolved outputs come first, then those of
        /// each child in turn, recursively and lazily.
        /// </summary>
        private static IEnumerable<AFAnalysisRuleResolvedOutput> GetResolvedOutputs(AFAnalysisRuleConfiguration configuration)
        {
            foreach (var output in configuration.ResolvedOutputs)
            {
                yield return output;
            }
            foreach (var child in configuration.ChildAnalysisRuleConfiguration)
            {
                foreach (var output in GetResolvedOutputs(child))
                {
                    yield return output;
                }
            }
        }
    }
}
