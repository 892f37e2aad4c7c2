/*
 * Pairs an output definition with the variable resolved for it. Name, display name, description
 * and output type come from the definition, while paths and the mapped attribute come from the
 * resolved variable. The constructor first swaps in an empty resolved variable when the mapped
 * attribute is excluded. As a result, such an output reports ResolutionFailed and returns a null
 * Attribute.
 */
using System;

using OSIsoft.AF;
using OSIsoft.AF.Asset;

#pragma warning disable 1591

namespace OSIsoft.AF.Analysis
{
	public sealed class AFAnalysisRuleResolvedOutput : IAFNamedObject, IAFObjectDescription
    {
		private readonly AFAnalysisRuleOutputDefinition _outputDefinition;
		private readonly AFResolvedVariable _resolvedVariable;

		internal AFAnalysisRuleResolvedOutput(AFAnalysisRuleOutputDefinition outputDefinition, AFResolvedVariable resolvedVariable)
		{
			if (outputDefinition == null)
				throw new ArgumentNullException(nameof(outputDefinition));
			if (resolvedVariable == null)
				throw new ArgumentNullException(nameof(resolvedVariable));

			_outputDefinition = outputDefinition;
            // The swap happens once, here; every property afterwards reads the substituted
            // variable.
            _resolvedVariable = GetUpdatedResolvedVariable(resolvedVariable);
        }

		public string Name => _outputDefinition.Name;
		public string DisplayName => _outputDefinition.DisplayName;
		public string Description => _outputDefinition.Description;
		public string MappedPath => _resolvedVariable.MappedPath;
        public string MappedResolvedPath => _resolvedVariable.MappedResolvedPath;

        public bool ResolutionFailed
        {
            get
            {
                // Only SingleValue outputs can be resolved, so other output types never report
                // failure.
                return (_resolvedVariable.MappedItem == null
                        && AFVariableResolver.CanBeResolved(_outputDefinition.OutputType) &&
                        _resolvedVariable.ResolutionType != AFVariableResolutionType.ResolutionSuppressed);
            }
        }

        public AFAnalysisOutputType OutputType => _outputDefinition.OutputType;

		public IAFAttribute Attribute => _resolvedVariable.MappedItem as IAFAttribute;

        private static AFResolvedVariable GetUpdatedResolvedVariable(AFResolvedVariable resolvedVariable)
        {
            // the resolved variable depends on whether the target would be excluded --> this will
            // ensure that excluded outputs are shown as failed
            AFResolvedVariable updatedResolvedVariable = resolvedVariable;

            IAFAttribute attribute = resolvedVariable.MappedItem as IAFAttribute;
            if (attribute != null && attribute.IsExcluded)
            {
                // Keeps the resolution type but drops the item and mapping data, so MappedPath and
                // MappedResolvedPath also become null; e.g. an excluded attribute found by path
                // now has a null item and type VariableMappingByPath, so a SingleValue output
                // reports ResolutionFailed.
                updatedResolvedVariable = new AFResolvedVariable(null, resolvedVariable.ResolutionType, (AFVariableMappingData)null);
            }

            return updatedResolvedVariable;
        }
    }
}
