/*
 * Decides whether an attribute may serve as an analysis output variable and returns a WPF
 * ValidationResult carrying the first failing message. Validate runs its checks in order: output
 * compatibility, then a ban on Analysis data references except for performance equation and SQC
 * rules, then same-element ownership, then ownership by other analyses and by other variables of
 * the same rule. Two lookup tables back the ownership checks: attribute to owning analyses, and
 * attribute to first resolved output. They are built lazily on first need and shared by later
 * calls until RefreshValidations clears them. Event frame output templates are mapped to the
 * target's same-named PI Point attribute before the ownership checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AN.Constants;

namespace OSIsoft.AN.UI
{
	internal class ANCompatibleAndUniqueOutputVariableValidator : IANVariableValidator
	{
		public ValidationResult Validate(ANVariableViewModel variableViewModel, IAFAttribute attribute, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config)
		{
			if (variableViewModel == null)
			{
				throw new ArgumentNullException("variableViewModel");
			}
			string message;
			ValidationResult validationResult;
			// A failed compatibility check stops here, its reason becomes the message, and none of
			// the later checks run.
			if (!this.IsCompatibleAsOutput(attribute, out message))
			{
				validationResult = new ValidationResult(false, message);
			}
			else
			{
				// Rejects an attribute already fed by an Analysis data reference unless the rule
				// is a performance equation or SQC rule; a null data reference or a null rule
				// skips this ban.
				bool isAnalysisDataReference = attribute.DataReferencePlugIn != null && attribute.DataReferencePlugIn.ID == DataReferenceIDs.Analysis && variableViewModel.AnalysisRule != null && variableViewModel.AnalysisRule.PlugIn.ID != AnalysisRuleIDs.PerformanceEquation && variableViewModel.AnalysisRule.PlugIn.ID != AnalysisRuleIDs.AnalysisSQC;
				if (isAnalysisDataReference)
				{
					validationResult = new ValidationResult(false, CommonResources.WARNING_OutputAttributeMustBePIPointDRORSetValueDR);
				}
				else
				{
					AFAttribute outputAttribute = attribute as AFAttribute;
					// Only concrete attributes are compared with the target, since templates give
					// null here and pass on. The comparison is by reference, so an attribute whose
					// element is not the target object fails.
					bool isFromOtherElement = outputAttribute != null && (object)variableViewModel.Target != (object)outputAttribute.Element;
					if (isFromOtherElement)
					{
						// An attribute with no element still gets a message, with an empty element
						// name.
						string elementName = (outputAttribute.Element != null) ? outputAttribute.Element.Name : string.Empty;
						validationResult = new ValidationResult(false, string.Format(CommonResources.MSG_AnalysisOutputNotFromTargetElement, variableViewModel.Name, elementName));
					}
					else
					{
						message = this.CheckIfAttributeIsOwned(variableViewModel, attribute, config);
						validationResult = ((message != null) ? new ValidationResult(false, message) : ValidationResult.ValidResult);
					}
				}
			}
			return validationResult;
		}

		/// <summary>
		/// Drops both cached tables so the next Validate rebuilds them; until this is called, later
		/// Validate calls keep using tables built from the first config, target and rule they saw,
		/// even if different ones are passed.
		/// </summary>
		public void RefreshValidations()
		{
			this._attributeToOwners = null;
			this._attributesToFirstOutput = null;
		}

		/// <summary>
		/// Virtual so a subclass can replace the compatibility rule; the base delegates to
		/// AFAnalysisRule.
		/// </summary>
		protected virtual bool IsCompatibleAsOutput(IAFAttribute attribute, out string reason)
		{
			return AFAnalysisRule.IsCompatibleAsOutput(attribute, out reason);
		}

		/// <summary>
		/// Inverts the configurations into a map from attribute to owners. An owner is added once
		/// per output occurrence, so a rule listing one attribute twice appears twice in that list.
		/// With config null, owners are collected from the target's analyses; an empty config gives
		/// an empty map.
		/// </summary>
		private static Dictionary<IAFAttribute, List<IAFNamedObject>> GetOwnersForAttributes(AFObject targetWhoseAnalysisRulesShouldBeChecked, AFAnalysisRule rootAnalysisRuleToIgnore, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config)
		{
			Dictionary<IAFAttribute, List<IAFNamedObject>> ownersByAttribute = new Dictionary<IAFAttribute, List<IAFNamedObject>>();
			if (config == null)
			{
				config = ANCompatibleAndUniqueOutputVariableValidator.BuildOwnersListForAttributes(targetWhoseAnalysisRulesShouldBeChecked, rootAnalysisRuleToIgnore);
			}
			foreach (Tuple<AFAnalysisRuleConfiguration, IAFNamedObject> tuple in config)
			{
				foreach (IAFAttribute output in tuple.Item1.GetOutputs())
				{
					List<IAFNamedObject> owners;
					if (!ownersByAttribute.TryGetValue(output, out owners))
					{
						owners = new List<IAFNamedObject>();
						ownersByAttribute[output] = owners;
					}
					owners.Add(tuple.Item2);
				}
			}
			return ownersByAttribute;
		}

		/// <summary>
		/// Collects the configuration of each analysis (for an element) or analysis template (for
		/// an element template) that could compete for outputs. It must be not deleted, have no
		/// notification, have a rule that is not the ignored one, and support asynchronous events;
		/// element analyses must also be enabled. Any other target yields nothing.
		/// </summary>
		private static IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> BuildOwnersListForAttributes(AFObject targetWhoseAnalysisRulesShouldBeChecked, AFAnalysisRule rootAnalysisRuleToIgnore)
		{
			List<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> list = new List<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>>();
			AFElement element = targetWhoseAnalysisRulesShouldBeChecked as AFElement;
			IEnumerable<Tuple<AFAnalysisRule, IAFNamedObject>> analysisRules;
			if (element == null)
			{
				AFElementTemplate elementTemplate = targetWhoseAnalysisRulesShouldBeChecked as AFElementTemplate;
				if (elementTemplate == null)
				{
					analysisRules = Enumerable.Empty<Tuple<AFAnalysisRule, IAFNamedObject>>();
				}
				else
				{
					analysisRules = from a in elementTemplate.AnalysisTemplates
						where !a.IsDeleted && !a.HasNotificationTemplate && a.AnalysisRule != null && a.AnalysisRule != rootAnalysisRuleToIgnore && ((AFAnalysisRuleSupportedBehaviors)a.AnalysisRule.SupportedBehaviors & AFAnalysisRuleSupportedBehaviors.AsynchronousEvent) == AFAnalysisRuleSupportedBehaviors.AsynchronousEvent
						select Tuple.Create<AFAnalysisRule, IAFNamedObject>(a.AnalysisRule, a);
				}
			}
			else
			{
				analysisRules = from a in element.Analyses
					where !a.IsDeleted && !a.HasNotification && a.Status == AFStatus.Enabled && a.AnalysisRule != null && a.AnalysisRule != rootAnalysisRuleToIgnore && ((AFAnalysisRuleSupportedBehaviors)a.AnalysisRule.SupportedBehaviors & AFAnalysisRuleSupportedBehaviors.AsynchronousEvent) == AFAnalysisRuleSupportedBehaviors.AsynchronousEvent
					select Tuple.Create<AFAnalysisRule, IAFNamedObject>(a.AnalysisRule, a);
			}
			// Materialising into a list calls GetConfiguration once per rule instead of on every
			// enumeration of the query.
			foreach (Tuple<AFAnalysisRule, IAFNamedObject> tuple in analysisRules)
			{
				AFAnalysisRuleConfiguration configuration = tuple.Item1.GetConfiguration();
				list.Add(new Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>(configuration, tuple.Item2));
			}
			return list.AsEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>>();
		}

		/// <summary>
		/// Keeps the first output per attribute in depth-first order, so when a parent and a child
		/// rule write the same attribute, the parent's output wins; outputs with no attribute are
		/// skipped.
		/// </summary>
		private static Dictionary<IAFAttribute, AFAnalysisRuleResolvedOutput> GetFirstOutputForAttributes(AFAnalysisRuleConfiguration configuration)
		{
			Dictionary<IAFAttribute, AFAnalysisRuleResolvedOutput> dictionary = new Dictionary<IAFAttribute, AFAnalysisRuleResolvedOutput>();
			foreach (AFAnalysisRuleResolvedOutput resolvedOutput in ANCompatibleAndUniqueOutputVariableValidator.GetResolvedOutputs(configuration))
			{
				if (resolvedOutput.Attribute != null && !dictionary.ContainsKey(resolvedOutput.Attribute))
				{
					dictionary[resolvedOutput.Attribute] = resolvedOutput;
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Yields a rule's own resolved outputs, then recurses into each child configuration in
		/// turn; e.g. parent [A, B], child1 [C] whose own child has [D], and child2 [E] yield A, B,
		/// C, D, E.
		/// </summary>
		private static IEnumerable<AFAnalysisRuleResolvedOutput> GetResolvedOutputs(AFAnalysisRuleConfiguration configuration)
		{
			foreach (AFAnalysisRuleResolvedOutput resolvedOutput in configuration.ResolvedOutputs)
			{
				yield return resolvedOutput;
			}
			foreach (AFAnalysisRuleConfiguration child in configuration.ChildAnalysisRuleConfiguration)
			{
				foreach (AFAnalysisRuleResolvedOutput childOutput in ANCompatibleAndUniqueOutputVariableValidator.GetResolvedOutputs(child))
				{
					yield return childOutput;
				}
			}
		}

		/// <summary>
		/// Returns null when an event frame output is acceptable, otherwise a warning. Only
		/// attribute templates pass. One with a PI Point data reference must map to a same-named PI
		/// Point attribute on the rule's target, which is returned through the out parameter. One
		/// with no data reference passes with that parameter left null. Any other data reference
		/// fails, and so does a non-template.
		/// </summary>
		private static string EFOutputValidation(IAFAttribute attributeOrTemplate, ANVariableViewModel variableViewModel, out IAFAttribute mappedAssetAttributeOrTemplate)
		{
			AFAttributeTemplate attributeTemplate = attributeOrTemplate as AFAttributeTemplate;
			mappedAssetAttributeOrTemplate = null;
			if (attributeTemplate != null)
			{
				if (attributeTemplate.DataReferencePlugIn != null && attributeTemplate.DataReferencePlugIn.ID != DataReferenceIDs.PIPoint)
				{
					return CommonResources.WARNING_OutputAttributeNotReferencedOnAsset;
				}
				if (attributeTemplate.DataReferencePlugIn != null)
				{
					mappedAssetAttributeOrTemplate = ANCompatibleAndUniqueOutputVariableValidator.GetAssetAttributeFromEFOutputAttributeTemplate(attributeTemplate, variableViewModel);
					if (mappedAssetAttributeOrTemplate == null)
					{
						return CommonResources.WARNING_OutputAttributeNotReferencedOnAsset;
					}
				}
			}
			else
			{
				return CommonResources.WARNING_OutputAttributeNotReferencedOnAsset;
			}
			return null;
		}

		/// <summary>
		/// Reads the referenced attribute path from the template's config string and returns the
		/// first target attribute with exactly that name and a PI Point data reference. Returns
		/// null if the path can't be read or nothing matches.
		/// </summary>
		private static IAFAttribute GetAssetAttributeFromEFOutputAttributeTemplate(IAFAttribute attributeOrTemplate, ANVariableViewModel variableViewModel)
		{
			string assetAttributeOrTemplateName;
			if (ANAttributeHelper.TryGetReferencedAttributePath(attributeOrTemplate.ConfigString, out assetAttributeOrTemplateName))
			{
				AttributeViewModel attributeViewModel = ANVariableViewModelHelper.WrapTargetAttributes(AFAnalysisRule.GetTarget(variableViewModel.AnalysisRule)).Where(delegate(AttributeViewModel a)
				{
					IAFAttribute attribute = a.Attribute;
					return attribute.Name == assetAttributeOrTemplateName && attribute.DataReferencePlugIn != null && attribute.DataReferencePlugIn.ID == DataReferenceIDs.PIPoint;
				}).FirstOrDefault<AttributeViewModel>();
				if (attributeViewModel != null)
				{
					return attributeViewModel.Attribute;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds the owner map on the first call only, from the target, ignored rule and config
		/// given then; later calls reuse it whatever their arguments. Returns null when no other
		/// analysis writes the attribute.
		/// </summary>
		private IEnumerable<IAFNamedObject> GetOwnersForAttribute(IAFAttribute attributeOrTemplate, AFObject target, AFAnalysisRule analysisRule, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config)
		{
			if (this._attributeToOwners == null)
			{
				this._attributeToOwners = ANCompatibleAndUniqueOutputVariableValidator.GetOwnersForAttributes(target, analysisRule, config);
			}
			List<IAFNamedObject> result;
			this._attributeToOwners.TryGetValue(attributeOrTemplate, out result);
			return result;
		}

		private AFAnalysisRuleResolvedOutput GetOwningOutput(IAFAttribute attributeOrTemplate, ANVariableViewModel variableViewModel)
		{
			if (this._attributesToFirstOutput == null)
			{
				// Built from this rule's own configuration, resolved against the view model's
				// target.
				this._attributesToFirstOutput = ANCompatibleAndUniqueOutputVariableValidator.GetFirstOutputForAttributes(variableViewModel.AnalysisRule.GetConfiguration(variableViewModel.Target));
			}
			// For event frame outputs, each output template that maps to an asset PI Point
			// attribute is also indexed under that asset attribute, so a lookup by the mapped
			// attribute finds it. The keys are copied first because the loop adds entries to the
			// dictionary it would otherwise be enumerating. This runs on every call and rewrites
			// the same entries.
			if (variableViewModel.IsEFOutputType)
			{
				foreach (IAFAttribute outputKey in new List<IAFAttribute>(this._attributesToFirstOutput.Keys))
				{
					IAFAttribute assetAttribute = ANCompatibleAndUniqueOutputVariableValidator.GetAssetAttributeFromEFOutputAttributeTemplate(this._attributesToFirstOutput[outputKey].Attribute, variableViewModel);
					if (assetAttribute != null)
					{
						this._attributesToFirstOutput[assetAttribute] = this._attributesToFirstOutput[outputKey];
					}
				}
			}
			AFAnalysisRuleResolvedOutput result;
			this._attributesToFirstOutput.TryGetValue(attributeOrTemplate, out result);
			return result;
		}

		private string CheckIfAttributeIsOwned(ANVariableViewModel variableViewModel, IAFAttribute attribute, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config)
		{
			string result;
			IEnumerable<IAFNamedObject> owners = null;
			AFObject target = null;
			IAFAttribute outputAttribute = null;
			// Event frame outputs are checked against the rule's target while ignoring the root
			// rule; a template with no data reference has no mapped attribute and skips the
			// other-analysis check.
			if (variableViewModel.IsEFOutputType)
			{
				IAFAttribute mappedAttribute;
				result = ANCompatibleAndUniqueOutputVariableValidator.EFOutputValidation(attribute, variableViewModel, out mappedAttribute);
				if (result != null)
				{
					return result;
				}
				if (mappedAttribute != null)
				{
					outputAttribute = mappedAttribute;
					target = AFAnalysisRule.GetTarget(variableViewModel.AnalysisRule);
					// The ignored rule comes from the analysis when there is one, otherwise from
					// the analysis template.
					AFAnalysisRule rootAnalysisRuleToIgnore = (variableViewModel.AnalysisRule.Analysis != null) ? variableViewModel.AnalysisRule.Analysis.AnalysisRule : variableViewModel.AnalysisRule.AnalysisTemplate.AnalysisRule;
					owners = this.GetOwnersForAttribute(outputAttribute, target, rootAnalysisRuleToIgnore, config);
				}
				else
				{
					outputAttribute = attribute;
				}
			}
			else
			{
				outputAttribute = attribute;
				target = variableViewModel.Target;
				AFAnalysisRule rootAnalysisRuleToIgnore = variableViewModel.AnalysisRule;
				owners = this.GetOwnersForAttribute(outputAttribute, target, rootAnalysisRuleToIgnore, config);
			}
			// Another analysis writing the attribute is reported before any clash within this
			// rule.
			if (owners != null && owners.Any<IAFNamedObject>())
			{
				// Template outputs report other analysis templates, except event frame outputs on
				// an element target, which report analyses.
				if (outputAttribute is AFAttributeTemplate)
				{
					result = string.Format(CommonResources.MSG_UsedInAnotherAnalysisTemplate, string.Join(", ", from obj in owners
						select obj.Name));
					if (variableViewModel.IsEFOutputType && target is AFElement)
					{
						result = string.Format(CommonResources.MSG_UsedInAnotherAnalysis, string.Join(", ", from obj in owners
							select obj.Name));
					}
				}
				else
				{
					result = string.Format(CommonResources.MSG_UsedInAnotherAnalysis, string.Join(", ", from obj in owners
						select obj.Name));
				}
				return result;
			}
			// Within this rule, the first output holding the attribute belongs to another variable
			// when its name differs (ordinal, case-sensitive) from this one; a matching name means
			// the attribute is already this variable's.
			AFAnalysisRuleResolvedOutput owningOutput = this.GetOwningOutput(outputAttribute, variableViewModel);
			if (owningOutput != null && !string.Equals(variableViewModel.Name, owningOutput.Name))
			{
				result = string.Format(CommonResources.MSG_UsedInAnotherVariable, owningOutput.DisplayName);
				return result;
			}
			return null;
		}

		/// <summary>
		/// Cached map from attribute to the analyses writing it; null until first needed and again
		/// after RefreshValidations.
		/// </summary>
		private Dictionary<IAFAttribute, List<IAFNamedObject>> _attributeToOwners;

		/// <summary>
		/// Cached map from attribute to this rule's first resolved output; same lifetime as the
		/// owner map.
		/// </summary>
		private Dictionary<IAFAttribute, AFAnalysisRuleResolvedOutput> _attributesToFirstOutput;
	}
}
