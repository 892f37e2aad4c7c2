using System;
using System.Linq;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Represents the definition of an input variable that will be requested by 
    /// an analysis rule.
    /// </summary>
    /// <remarks>
    /// This type is immutable.
    /// </remarks>
    public class AFAnalysisRuleInputDefinition : IAFNamedObject, IAFObjectDescription
    {
        readonly string _name;
        readonly string _displayName;
        readonly string _description;
        readonly AFAnalysisInputType _inputType;
        readonly bool _isOptional;
        readonly AFAnalysisInputRange _inputRange;

        /// <summary>
        /// Initializes an input analysis variable.
        /// </summary>
        /// <param name="name">
        /// The name of the input analysis variable. This name must be a valid C# identifier.
        /// </param>
        /// <param name="inputType">
        /// The type of AF object that input variable will be resolved to.
        /// </param>
        /// <param name="displayName">
        /// The display name of the input analysis variable. If a value is not provided,
        /// then the value of the name argument will be used.
        /// </param>
        /// <param name="description">
        /// A short free-form string that can be used to teach users about different
        /// input variable usages.
        /// </param>
        /// <param name="isOptional">
        /// Whether or not the variable is optional. If true, then the analysis can
        /// execute without this variable having a configuration, and a exception will
        /// not be thrown if resolution fails during evaluation.
        /// </param>
        public AFAnalysisRuleInputDefinition(
            string name,
            AFAnalysisInputType inputType = AFAnalysisInputType.SingleValue,
            string displayName = null,
            string description = null,
            bool isOptional = false)
        {
            _name = name;
            _displayName = displayName ?? name;
            _description = description;
            _inputType = inputType;
            _isOptional = isOptional;

            // For single/multiple value timestamps, return data at the trigger time
            if (inputType == AFAnalysisInputType.SingleValue || inputType == AFAnalysisInputType.MultipleValues)
            {
                _inputRange = AFAnalysisInputRange.TriggerTimeOnly;
            }
            else
            {
                _inputRange = AFAnalysisInputRange.Unspecified;
            }
        }

        /// <summary>
        /// Lets subclasses set an explicit range that does not depend on the input type.
        /// </summary>
        protected AFAnalysisRuleInputDefinition(
            string name,
            AFAnalysisInputType inputType,
            AFAnalysisInputRange inputRange,
            string displayName = null,
            string description = null,
            bool isOptional = false)
        {
            _name = name;
            _displayName = displayName ?? name;
            _description = description;
            _inputType = inputType;
            _isOptional = isOptional;

            _inputRange = inputRange;
        }

        /// <summary>
        /// Gets the name of the analysis rule input.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the display name of the analysis rule input.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>
        /// Gets the description of the analysis rule input.
        /// </summary>
        public string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Gets the type of AF object the analysis rule input is resolved to.
        /// </summary>
        public AFAnalysisInputType InputType
        {
            get { return _inputType; }
        }

        /// <summary>
        /// Gets whether or not the analysis rule input is optional. If true,
        /// then the analysis can execute without this variable having a configuration,
        /// and a exception will not be thrown if resolution fails during evaluation.
        /// </summary>
        public bool IsOptional
        {
            get { return _isOptional; }
        }

        /// <summary>
        /// Gets whether or not the input range for this analysis input defines
        /// itself entirely relative to a trigger.
        /// </summary>
        public AFAnalysisInputRange InputRange
        {
            get { return _inputRange; }
        }

        /// <summary>
        /// Gets whether or not the input variable itself is configurable via an explicit mapping.
        /// </summary>
        public virtual bool IsMappingConfigurable
        {
            get { return AFVariableResolver.CanBeMapped(_inputType); }
        }

        /// <summary>
        /// Creates an analysis rule input definition with a pre-supplied variable mapping.
        /// </summary>
        public static AFAnalysisRuleInputDefinition CreateInputWithMapping(
            AFVariableMappingData mapping,
            AFAnalysisInputType inputType = AFAnalysisInputType.SingleValue,
            string displayName = null,
            string description = null,
            bool isOptional = false)
        {
            if (mapping == null) throw new ArgumentNullException("mapping");
            // The mapping's text stands in for the missing display name, because the
            // supplied-mapping definition has a null name.
            return new AFAnalysisRuleInputDefinitionWithSuppliedMapping(mapping, inputType, displayName ?? mapping.ToString(), description, isOptional);
        }

        /// <summary>
        /// Creates an analysis rule input definition with a pre-supplied variable mapping
        /// and input range.
        /// </summary>
        public static AFAnalysisRuleInputDefinition CreateSingleInputWithMappingAndRanges
            (AFVariableMappingData mapping,
             AFInputRangeData[] inputRanges = null, AFInputCountData[] inputCounts = null,
             AFAnalysisInputType inputType = AFAnalysisInputType.Data,
             string displayName = null,
             string description = null,
             bool isOptional = false)
        {
            if (mapping == null) throw new ArgumentNullException("mapping");
            // Empty ranges and empty counts together give TriggerTimeOnly.
            AFAnalysisInputRange inputRange = AFAnalysisInputRange.Create(inputRanges, inputCounts);

            return new AFAnalysisRuleInputDefinitionWithSuppliedMapping(mapping, inputType, inputRange, displayName ?? mapping.ToString(), description, isOptional);
        }

        /// <summary>
        /// Creates an analysis rule input definition with a pre-supplied input object.
        /// </summary>
        public static AFAnalysisRuleInputDefinition CreateInput(
            Object input,
            AFAnalysisInputType inputType = AFAnalysisInputType.SingleValue,
            string displayName = null,
            string description = null,
            bool isOptional = false)
        {
            return new AFAnalysisRuleExplicitInputDefinition(input, inputType, displayName, description, isOptional);
        }

        /// <summary>
        /// Resolves a variable map to a concrete object of the type described by the input definition.
        /// </summary>
        /// <param name="variableMap">
        /// The map containing the variable mappings.
        /// </param>
        /// <param name="target">
        /// The target AF object for the analysis.
        /// </param>
        /// <returns>
        /// The resolved variable.
        /// </returns>
        public AFAnalysisRuleResolvedInput Resolve(AFVariableMap variableMap, AFObject target)
        {
            return new AFAnalysisRuleResolvedInput(this, ResolveVariable(variableMap, target));
        }

        /// <summary>
        /// Resolution problems are returned as a result code, never thrown; any exception is traced
        /// and turned into ExceptionEncountered.
        /// </summary>
        internal virtual AFResolvedVariable ResolveVariable(AFVariableMap variableMap, AFObject target)
        {
            // The strategy here is:
            // 1) If we are not configured for mapping on a specific input, the variable is not configurable. Ignore any
            //    other mapping.
            // 2) Look up the variable map.
            // 3) If the variable map is found, then return this value. Note: The value that is returned can be null.
            // 4) If not found or equals null, tell the user that we cannot find a mapping.
            try
            {
                AFVariableResolutionType resolutionResult = AFVariableResolutionType.Unknown;
                // Event frame inputs are never resolved, even when a mapping exists.
                if (InputType == AFAnalysisInputType.EventFrame)
                {
                    return new AFResolvedVariable(null, AFVariableResolutionType.ResolutionSuppressed);
                }

                // Don't even bother trying to resolve outside of the known types
                if (!AFVariableResolver.CanBeMapped(InputType))
                {
                    // Types that cannot be mapped are resolved from the target alone, with no
                    // mapping.
                    return new AFResolvedVariable(AFVariableResolver.ResolveItem(InputType, null, target, out resolutionResult), AFVariableResolutionType.MappingNotSupportedByVariableType);
                }

                AFVariableMappingData mapping;
                if (variableMap.TryGetMapping(_name, out mapping))
                {
                    object resolvedItem = AFVariableResolver.ResolveItem(InputType, mapping, target, out resolutionResult);
                    // For a match by ID the target is kept, because the mapping's text alone does
                    // not say which server or point it resolved to.
                    if (resolutionResult == AFVariableResolutionType.VariableMappingByID)
                    {
                        // VariableMappingData.ToString returns lossy data in the form of:
                        // 931072-575556\DP (E1.UnitOp_1 TIC A-100 Steam Flow PV)
                        // The user needs to know exactly which point (and which data server, by association) we connected to. For this scenario only, 
                        // we need to make sure to populate the target object of the AFResolvedVariable to allow the runtime to elaborate AFElement.GetPath.

                        // In the absence of AFDataPipe, we may start our analysis search on one server and mappings may resolve/point to a different server, with tags having the same name on both.
                        return new AFResolvedVariable(resolvedItem, resolutionResult, target, mapping);
                    }
                    else
                    {
                        return new AFResolvedVariable(resolvedItem, resolutionResult, mapping);
                    }

                }

                // Return the resolve var.
                return new AFResolvedVariable(null, AFVariableResolutionType.NoMappingConfigurationFound);
            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
                return AFResolvedVariable.ExceptionEncountered;
            }
        }

        /// <summary>
        /// Multiple-value inputs whose mapped path holds an Elements token ask for the target's
        /// children to be loaded as well; every other case, and any failure, loads the target only.
        /// </summary>
        internal AFAnalysisRuleTargetLoadMode GetTargetLoadMode(AFVariableMap variableMap)
        {
            try
            {
                AFVariableMappingData mapping = null;

                if (this.InputType == AFAnalysisInputType.MultipleValues
                    && variableMap != null && variableMap.TryGetMapping(this.Name, out mapping))
                {
                    AFPathToken elementsToken = AFPathToken.ParsePath(mapping.MappedPath, null, false, AFIdentity.Attribute)
                        .ToList()
                        .FirstOrDefault(item => item.Identity == AFIdentity.Elements);
                    // FirstOrDefault gives the default token when nothing matches, so comparing
                    // with the default tells whether the token was found.
                    if (!elementsToken.Equals(default(AFPathToken)))
                    {
                        return AFAnalysisRuleTargetLoadMode.Children;
                    }
                }
            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
            }

            return AFAnalysisRuleTargetLoadMode.TargetOnly;
        }
    }

    /// <summary>
    /// Always resolves against the mapping it was built with; the rule's variable map and the null
    /// name are ignored.
    /// </summary>
    internal sealed class AFAnalysisRuleInputDefinitionWithSuppliedMapping : AFAnalysisRuleInputDefinition
    {
        private readonly AFVariableMappingData _variableMapping;

        public AFAnalysisRuleInputDefinitionWithSuppliedMapping(AFVariableMappingData mapping, AFAnalysisInputType inputType, string displayName, string description, bool isOptional)
            : base(null, inputType, displayName, description, isOptional)
        {
            _variableMapping = mapping;
        }

        public AFAnalysisRuleInputDefinitionWithSuppliedMapping(AFVariableMappingData mapping, AFAnalysisInputType inputType, AFAnalysisInputRange inputRange, string displayName, string description, bool isOptional)
            : base(null, inputType, inputRange, displayName, description, isOptional)
        {
            _variableMapping = mapping;
        }

        public override bool IsMappingConfigurable
        {
            get { return false; }
        }

        internal override AFResolvedVariable ResolveVariable(AFVariableMap variableMap, AFObject target)
        {
            try
            {
                AFVariableResolutionType resolutionResult = AFVariableResolutionType.Unknown;
                object resolvedItem = AFVariableResolver.ResolveItem(InputType, _variableMapping, target, out resolutionResult);
                if (resolutionResult == AFVariableResolutionType.VariableMappingByID)
                {
                    return new AFResolvedVariable(resolvedItem, resolutionResult, target, _variableMapping);
                }
                return new AFResolvedVariable(resolvedItem, resolutionResult, _variableMapping);
            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
                return AFResolvedVariable.ExceptionEncountered;
            }
        }
    }

    internal sealed partial class AFAnalysisRuleExplicitInputDefinition : AFAnalysisRuleInputDefinition
    {
        /// <summary>
        /// The item given when the input was created; resolution returns it as it is.
        /// </summary>
        private readonly object _mappedItem;

        public AFAnalysisRuleExplicitInputDefinition(object input, AFAnalysisInputType inputType, string displayName, string description, bool isOptional)
            : base(null, inputType, displayName, description, isOptional)
        {
            _mappedItem = input;
        }

        public override bool IsMappingConfigurable
        {
            get { return false; }
        }

        internal override AFResolvedVariable ResolveVariable(AFVariableMap variableMap, AFObject target)
        {
            return new AFResolvedVariable(_mappedItem, AFVariableResolutionType.ExplicitlyProvidedItem);
        }
    }
}
