/*
 * Pairs an input definition with the variable resolved for it: name, display name, description,
 * input type and range come from the definition, while paths and the mapped item come from the
 * resolved variable. Attribute, AttributeList and Target each cast that one mapped item and yield
 * null when it is not of the expected kind. ResolutionFailed and IsSettable are derived from the
 * input type and the resolution type.
 */
using System;
using System.Collections.Generic;

using OSIsoft.AF;
using OSIsoft.AF.Asset;

#pragma warning disable 1591

namespace OSIsoft.AF.Analysis
{
	public sealed class AFAnalysisRuleResolvedInput : IAFNamedObject, IAFObjectDescription
	{
		private readonly AFAnalysisRuleInputDefinition _inputDefinition;
		private readonly AFResolvedVariable _resolvedVariable;

		/// <summary>
		/// Both arguments are required, so every property can dereference them without further
		/// checks.
		/// </summary>
		internal AFAnalysisRuleResolvedInput(AFAnalysisRuleInputDefinition inputDefinition, AFResolvedVariable resolvedVariable)
		{
			if (inputDefinition == null)
				throw new ArgumentNullException(nameof(inputDefinition));
			if (resolvedVariable == null)
				throw new ArgumentNullException(nameof(resolvedVariable));

			_inputDefinition = inputDefinition;
			_resolvedVariable = resolvedVariable;
		}

		public string Name => _inputDefinition.Name;
		public string DisplayName => _inputDefinition.DisplayName;
		public string Description => _inputDefinition.Description;
		public string MappedPath => _resolvedVariable.MappedPath;
        public string MappedResolvedPath => _resolvedVariable.MappedResolvedPath;

        public AFAnalysisInputType InputType => _inputDefinition.InputType;
		public AFAnalysisInputRange InputRange => _inputDefinition.InputRange;

		public bool ResolutionFailed
		{
			get
			{
				// A SingleValue input with no mapped item and path resolution counts as failed;
				// None or EventFrame inputs, or suppressed resolution, never do.
				return (_resolvedVariable.MappedItem == null
						&& AFVariableResolver.CanBeResolved(_inputDefinition.InputType)
						&& _resolvedVariable.ResolutionType != AFVariableResolutionType.ResolutionSuppressed);
			}
		}

		public IAFAttribute Attribute => _resolvedVariable.MappedItem as IAFAttribute;

        public IList<IAFAttribute> AttributeList => _resolvedVariable.MappedItem as IList<IAFAttribute>;

        /// <summary>
        /// Returns null for every other input type, even when the mapped item is an AFObject.
        /// </summary>
        public AFObject Target => _inputDefinition.InputType == AFAnalysisInputType.Target ? (_resolvedVariable.MappedItem as AFObject) : null;

		public bool IsSettable
		{
			get
			{
				// True for None and EventFrame inputs or suppressed resolution.
				return (!AFVariableResolver.CanBeResolved(_inputDefinition.InputType))
					|| (_resolvedVariable.ResolutionType == AFVariableResolutionType.ResolutionSuppressed);
			}
		}
	}
}
