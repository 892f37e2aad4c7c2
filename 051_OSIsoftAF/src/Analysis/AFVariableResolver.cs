using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;

#pragma warning disable 1591

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// Analysis helper methods for resolving variables
	/// </summary>
	internal static class AFVariableResolver
    {
        #region Public Methods

        /// <summary>
        /// Target and EventFrame inputs are never mapped, yet a Target input can still be resolved
        /// because it is the rule's target itself, not a mapping.
        /// </summary>
        public static bool CanBeMapped(AFAnalysisInputType inputType)
		{
			switch (inputType)
			{
				case AFAnalysisInputType.None:
				case AFAnalysisInputType.Target:
				case AFAnalysisInputType.EventFrame:
                    // InputType cannot be mapped
					return false;
				default:
                    // InputType can be mapped
					return true;
				
			}
		}

		/// <summary>
		/// Resolvable differs from mappable only for Target: it is filled from the target, while
		/// None and EventFrame have nothing to resolve.
		/// </summary>
		public static bool CanBeResolved(AFAnalysisInputType inputType)
		{
			return (inputType != AFAnalysisInputType.None
                && inputType != AFAnalysisInputType.EventFrame);
		}

		public static bool CanBeMapped(AFAnalysisOutputType outputType)
        {
			// currently only single value outputs can be mapped and resolved
			return outputType == AFAnalysisOutputType.SingleValue;
		}

		public static bool CanBeResolved(AFAnalysisOutputType outputType)
        {
			return outputType == AFAnalysisOutputType.SingleValue;
		}

        /// <summary>
        /// Returns an IAFAttribute, a read-only attribute list, an AFObject target or null, and
        /// always sets resolutionType, so callers can tell an ID hit from a path fallback.
        /// </summary>
        public static object ResolveItem(AFAnalysisInputType inputType, AFVariableMappingData variableMapping, AFObject target, out AFVariableResolutionType resolutionType)
        {
            resolutionType = AFVariableResolutionType.Unknown;

            switch (inputType)
            {
                case AFAnalysisInputType.SingleValue:
                case AFAnalysisInputType.Attribute:
                case AFAnalysisInputType.Data:
                case AFAnalysisInputType.Value:
                    if (variableMapping == null) throw new ArgumentNullException(nameof(variableMapping));

                    // try to resolve by ID first
                    if (target is AFBaseElement || target is AFElementTemplate)
                    {
                        IAFAttribute attribute;
                        if ((attribute = FindAttributeOrTemplate(target, variableMapping.MappedID)) != null)
                        {
                            resolutionType = AFVariableResolutionType.VariableMappingByID;
                            return attribute;
                        }
                    }

                    // if not resolved by ID, try resolving by path (excluded attributes may be returned)
                    resolutionType = AFVariableResolutionType.VariableMappingByPath;

                    // The path lookup passes FindExcluded, so an input may resolve to an excluded
                    // attribute; the output overload uses the global setting instead.
                    return FindAttributeOrTemplate(variableMapping.MappedPath, target, AFExcludedOption.FindExcluded);
                case AFAnalysisInputType.Target:
                    resolutionType = AFVariableResolutionType.ExplicitlyProvidedItem;
                    // Target inputs ignore the mapping, so variableMapping may be null here.
                    return ValidateTarget(target);
                case AFAnalysisInputType.MultipleValues:
                    if (variableMapping == null) throw new ArgumentNullException(nameof(variableMapping));

                    resolutionType = AFVariableResolutionType.VariableMappingByPath;
                    // Multiple values are resolved only by path because the path may hold
                    // wildcards matching several attributes, which a single ID cannot express.
                    return FindMultipleAttributeOrTemplates(variableMapping.MappedPath, target); //multiple values are resolved always by path not ID

                case AFAnalysisInputType.None:
                default:
                    // no item
                    resolutionType = AFVariableResolutionType.Unknown;
                    return null;
            }
        }

        /// <summary>
        /// Only SingleValue outputs resolve; every other type gives null with resolutionType
        /// Unknown.
        /// </summary>
        public static object ResolveItem(AFAnalysisOutputType outputType, AFVariableMappingData variableMapping, AFObject target, out AFVariableResolutionType resolutionType)
        {
            // no need to validate the mapped item, it will be done by the constructor of AFAnalysisRuleResolvedOutput
            if (outputType == AFAnalysisOutputType.SingleValue)
            {
                if (variableMapping == null) throw new ArgumentNullException(nameof(variableMapping));

                // try to resolve by ID first
                if (target is AFBaseElement || target is AFElementTemplate)
                {
                    IAFAttribute attribute;
                    if ((attribute = FindAttributeOrTemplate(target, variableMapping.MappedID)) != null)
                    {
                        resolutionType = AFVariableResolutionType.VariableMappingByID;
                        return attribute;
                    }
                }

                // if not resolved by ID, try resolving by path (excluded attributes may be returned)
                resolutionType = AFVariableResolutionType.VariableMappingByPath;
                // Unlike inputs, excluded attributes follow the global setting here; an excluded
                // one that still comes back is later treated as failed by
                // AFAnalysisRuleResolvedOutput.
                return FindAttributeOrTemplate(variableMapping.MappedPath, target, AFExcludedOption.UseGlobalSetting);
            }

            resolutionType = AFVariableResolutionType.Unknown;
            return null;
        }

        /// <summary>
        /// Re-checks an item supplied from outside; a mismatched type yields null rather than
        /// throwing, which later shows up as ResolutionFailed.
        /// </summary>
        internal static object FixAndValidateMappedItem(AFAnalysisInputType inputType, object mappedItem)
        {
            switch (inputType)
            {
                case AFAnalysisInputType.SingleValue:
                case AFAnalysisInputType.Attribute:
                case AFAnalysisInputType.Data:
                case AFAnalysisInputType.Value:
                    return ValidateAttribute(mappedItem);
                case AFAnalysisInputType.MultipleValues:
                    // A non-enumerable item becomes null through the 'as' cast, and non-attribute
                    // entries are dropped.
                    return ConvertToReadOnlyAttributeOrTemplateList(mappedItem as IEnumerable);
                case AFAnalysisInputType.Target:
                    return ValidateTarget(mappedItem);
                case AFAnalysisInputType.None:
                default:
                    // no item
                    return null;
            }
        }
        #endregion Public Methods

        internal static IAFAttribute ResolveExplicitMapping(string mappedPath, AFObject target, AFExcludedOption excludedOption = AFExcludedOption.UseGlobalSetting)
        {
            return FindAttributeOrTemplate(mappedPath, target, excludedOption);
        }
        #region Finders

        /// <summary>
        /// Relative paths on an element template resolve to attribute templates; absolute paths and
        /// other targets go through attribute lookup, and an incompatible target gives null.
        /// </summary>
        internal static IAFAttribute FindAttributeOrTemplate(string path, AFObject target, AFExcludedOption excludedOption = AFExcludedOption.UseGlobalSetting)
        {
            // if the target is a template we want to automatically resolve to attribute template since this is the scenario
            // that's used for library and pdi generic templates
            if (target is AFElementTemplate && !IsAbsolutePath(path))
                return AFAttributeTemplate.FindAttributeTemplate(path, target);

            
            if (AFAnalysisRule.IsCompatibleTarget(target)) // it's untyped, it could be a non-AFBaseElement object
            {
                return AFAttribute.FindAttribute(path, target, excludedOption);
            }

            // IAFAttribute is a null
            return null;
        }

        /// <summary>
        /// On a template, every attribute template, nested ones included, is searched by ID; the
        /// first match wins.
        /// </summary>
        internal static IAFAttribute FindAttributeOrTemplate(AFObject target, Guid id)
        {
            AFElementTemplate template = target as AFElementTemplate;
            if (template != null)
            {
                return template.GetAllAttributeTemplates()
                               .FirstOrDefault(item => item.ID == id);
            }

            if (AFAnalysisRule.IsCompatibleTarget(target))
                return AFAttribute.FindAttribute(target as AFBaseElement, id);

            // IAFAttribute is a null
            return null;
        }
        #endregion

        #region Validation

        private static IAFAttribute ValidateAttribute(object mappedItem)
		{
            return mappedItem as IAFAttribute;
        }

		private static AFObject ValidateTarget(object mappedItem)
		{
			AFObject target = mappedItem as AFObject;

			if (AFAnalysisRule.IsCompatibleTarget(target))
				return target;

			// return null if the target isn't valid for use in a rule calculation
			return null;
		}

        #endregion Validation

        #region Multiple Values (Mappers and Finders)

        /// <summary>
        /// Returns null, not an empty list, when nothing matches or when a template path runs
        /// through elements, so callers treat no match as a failed resolution.
        /// </summary>
        private static IList<IAFAttribute> FindMultipleAttributeOrTemplates(string xPath, AFObject target)
        {
            if (xPath == null)
                throw new ArgumentNullException(nameof(xPath));

            if (target != null)
                AFObject.CheckNullOrDeleted(nameof(target), target);

            // The path is parsed relative to the target with attributes as the default identity,
            // so a bare name means an attribute.
            AFPath path = AFPath.Parse(xPath, target, null, false, true, AFIdentity.Attribute);

            // Template targets have no element instances to walk, so any element token makes the
            // path unresolvable.
            if ((target is AFElementTemplate) && path.HasTokens)
            {
                // Do not support any paths through elements
                if(path.GetTokens().Any(t => (t.Identity == AFIdentity.Elements || t.Identity == AFIdentity.Element)))
                    return null;
            }

            // perform the path search -- potentially searches all the child items that include the wild cards
            AFPath.FindObject(path, null, AFExcludedOption.UseGlobalSetting);

            IList<AFObject> items = path.FoundItems;

            if (items != null && items.Count > 0)
                return ConvertToReadOnlyAttributeOrTemplateList(items);

            // No items were found
            return null;
        }

        // convert the enumerable to a read-only list
        private static IList<IAFAttribute> ConvertToReadOnlyAttributeOrTemplateList(IEnumerable mappedItem)
        {
            if (mappedItem != null)
            {
                // ToList() is safe here since we know we have a pre-flighted list 
                // of attributes or attribute templates. We should not have an IEnumerable
                // that loses its enumeration state here. ToList() also makes a copy
                // of the list so a client cannot change the list after calling ToList()
                return mappedItem.OfType<IAFAttribute>()
                                 .ToList()
                                 .AsReadOnly();
            }

            return null;
        }
        #endregion Multiple Values (Finders and Validators)

        #region Utils

        /// <summary>
        /// Null or empty counts as relative. For example, a path starting with two backslashes is
        /// absolute, while a path starting with a single backslash is not.
        /// </summary>
        internal static bool IsAbsolutePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            // Assume that all paths that begin with two backslashes (\\) are absolute paths.
            return path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase);
        }
        #endregion Utils
    }
}
