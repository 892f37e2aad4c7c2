using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Represents the definition of an output variable that will be requested by 
    /// an analysis rule.
    /// </summary>
    /// <remarks>
    /// This type is immutable.
    /// </remarks>
    public sealed class AFAnalysisRuleOutputDefinition : IAFNamedObject, IAFObjectDescription
    {
        readonly string _name;
        readonly string _displayName;
        readonly string _description;
        readonly AFAnalysisOutputType _outputType;
        readonly AFVariableMappingData _variableMapping;

        /// <summary>
        /// Initializes an output analysis variable.
        /// </summary>
        /// <param name="name">
        /// The name of the output analysis variable. This name must be a valid C# identifier.
        /// </param>
        /// <param name="outputType">
        /// The type of AF object that the output variable will read the result from.
        /// </param>
        /// <param name="displayName">
        /// The display name of the output analysis variable. If a value is not provided,
        /// then the value of the name argument will be used.
        /// </param>
        /// <param name="description">
        /// A short free-form string that can be used to teach users about different
        /// output variable usages.
        /// </param>
        public AFAnalysisRuleOutputDefinition(
            string name,
            AFAnalysisOutputType outputType = AFAnalysisOutputType.SingleValue,
            string displayName = null,
            string description = null)
        {
            _name = name;
            _displayName = displayName ?? name;
            _description = description;
            _outputType = outputType;
        }

        /// <summary>
        /// Initializes an output analysis variable.
        /// </summary>
        /// <param name="mapping">
        /// A preset mapping that this output variable will use.
        /// </param>
        /// <param name="name">
        /// The name of the output analysis variable. This name must be a valid C# identifier.
        /// </param>
        /// <param name="outputType">
        /// The type of AF object that the output variable will read the result from.
        /// </param>
        /// <param name="displayName">
        /// The display name of the output analysis variable. If a value is not provided,
        /// then the value of the name argument will be used.
        /// </param>
        /// <param name="description">
        /// A short free-form string that can be used to teach users about different
        /// output variable usages.
        /// </param>
        public AFAnalysisRuleOutputDefinition(
            AFVariableMappingData mapping,
            string name,
            AFAnalysisOutputType outputType = AFAnalysisOutputType.SingleValue,
            string displayName = null,
            string description = null)
        {
            _name = name;
            _displayName = displayName ?? name;
            _description = description;
            _outputType = outputType;
            _variableMapping = mapping;
        }

        /// <summary>
        /// Gets the name of the analysis rule output.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the display name of the analysis rule output.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>
        /// Gets the description of the analysis rule output.
        /// </summary>
        public string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Gets the type of AF object the analysis rule output reads the result from.
        /// </summary>
        public AFAnalysisOutputType OutputType
        {
            get { return _outputType; }
        }

        /// <summary>
        /// Gets whether or not the output variable itself is configurable via an explicit mapping.
        /// </summary>
        public bool IsMappingConfigurable
        {
            // Depends only on the output type; a preset mapping does not make it non-configurable.
            get { return AFVariableResolver.CanBeMapped(_outputType); }
        }

        /// <summary>
        /// Resolves a variable map to a concrete object of the type described by the output definition.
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
        public AFAnalysisRuleResolvedOutput Resolve(AFVariableMap variableMap, AFObject target)
        {
            return new AFAnalysisRuleResolvedOutput(this, ResolveVariable(variableMap, target));
        }

        /// <summary>
        /// Mapping order: an entry in the variable map wins, then the preset mapping, then
        /// NoMappingConfigurationFound.
        /// </summary>
        internal AFResolvedVariable ResolveVariable(AFVariableMap variableMap, AFObject target)
        {
            // The strategy here is:
            // 1) If we are not configured for mapping on a specific input, the variable is not configurable. Ignore any
            //    other mapping.
            // 2) Look up the variable map.
            // 3) If the variable map is found, then return this value. Note: The value that is returned can be null.
            // 4) If not found or equals null, tell the user that we cannot find a mapping.

            AFVariableResolutionType resolutionResult = AFVariableResolutionType.Unknown;
            // Types that cannot be mapped are resolved from the target alone, ignoring both the
            // variable map and the preset.
            if (!AFVariableResolver.CanBeMapped(_outputType))
            {
                return new AFResolvedVariable(AFVariableResolver.ResolveItem(_outputType, null, target, out resolutionResult), AFVariableResolutionType.MappingNotSupportedByVariableType);
            }

            AFVariableMappingData mapping;
            // Unlike input resolution, there is no try/catch here, so a null variableMap or a
            // resolver failure reaches the caller.
            if (!variableMap.TryGetMapping(_name, out mapping))
            {
                // We didn't find a mapping. If we have a _variableMapping, let's try that out.
                mapping = _variableMapping;
            }

            // A mapping is guaranteed to be in here by now if one was supplied.
            if (mapping != null)
            {
                object resolvedItem = AFVariableResolver.ResolveItem(_outputType, mapping, target, out resolutionResult);
                // Keeps the target for a match by ID, as for inputs, so the point and its server
                // can be identified.
                if (resolutionResult == AFVariableResolutionType.VariableMappingByID)
                {
                    // VariableMappingData.ToString returns lossy data in the form of:
                    // 931072-575556\DP (E1.UnitOp_1 TIC A-100 Steam Flow PV)
                    // The user needs to know exactly which point (and which data server, by association) we connected to. For this scenario only, 
                    // we need to make sure to populate the target object of the AFResolvedVariable to allow the runtime to elaborate AFElement.GetPath.

                    // In the absence of AFDataPipe, we may start our analysis search on one server and mappings may resolve/point to a different server, with tags having the same name on both.
                    return new AFResolvedVariable(resolvedItem, resolutionResult, target, mapping);
                }

                return new AFResolvedVariable(resolvedItem, resolutionResult, mapping);
            }

            // Return the resolved var.
            return new AFResolvedVariable(null, AFVariableResolutionType.NoMappingConfigurationFound);
        }
    }
}
