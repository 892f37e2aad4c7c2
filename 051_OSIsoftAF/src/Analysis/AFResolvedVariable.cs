using OSIsoft.AF.Asset;

#pragma warning disable 1591

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// Represents a resolved variable
	/// </summary>
	internal sealed class AFResolvedVariable
	{
		/// <summary>
		/// Shared sentinels carry no item, mapping or target; ResolutionSuppressed keeps an
		/// unresolved input from counting as failed.
		/// </summary>
		internal static readonly AFResolvedVariable ResolutionSuppressed =
			new AFResolvedVariable(AFVariableResolutionType.ResolutionSuppressed);

        internal static readonly AFResolvedVariable ExceptionEncountered =
			new AFResolvedVariable(AFVariableResolutionType.ExceptionEncountered);

        private readonly object _mappedItem;
		private readonly AFVariableResolutionType _resolutionType;
		private readonly AFVariableMappingData _variableMapping;
		private readonly AFObject _target;

		private AFResolvedVariable(AFVariableResolutionType resolutionType)
		{
			_resolutionType = resolutionType;
		}

		internal AFResolvedVariable(
			object validatedMappedItem,
			AFVariableResolutionType resolutionType,
			AFVariableMappingData variableMapping = null)
		{
			_mappedItem = validatedMappedItem;
			_resolutionType = resolutionType;
			_variableMapping = variableMapping;
		}

		internal AFResolvedVariable(
			object validatedMappedItem,
			AFVariableResolutionType resolutionType,
			AFObject target,
			AFVariableMappingData variableMapping = null)
		{
			_mappedItem = validatedMappedItem;
			_resolutionType = resolutionType;
			_target = target;
			_variableMapping = variableMapping;
		}

		/// <summary>
		/// Returned validated mapped item
		/// </summary>
		public object MappedItem => _mappedItem;

		/// <summary>
		/// Resolution Result
		/// </summary>
		public AFVariableResolutionType ResolutionType => _resolutionType;

		public string MappedPath => _variableMapping?.MappedPath;

		public string MappedResolvedPath
		{
			get
			{
				// For an ID hit the path is rebuilt from the found object, so it stays right even
				// if the stored mapped path has gone stale.
				if (_mappedItem != null && _resolutionType == AFVariableResolutionType.VariableMappingByID)
				{
					// The ID may be for a direct attribute instance, or an attribute in a element template. Therefore, getting the resolved path must be based on whether we are to use the paths of: the attribute on the element; or the attribute template on the element template.
					var attributeTemplate = _mappedItem as AFAttributeTemplate;
					// An attribute template owned by a different element template, such as a base
					// template, gets its path relative to its own owner, since it is not under
					// _target.
					if (attributeTemplate != null && attributeTemplate.ElementTemplate != _target)
					{
						return attributeTemplate.GetPath(attributeTemplate.ElementTemplate);
					}
					return (_mappedItem as AFObject).GetPath(_target);
				}

				// A path hit reports the stored mapping path unchanged; a null item reports no
				// resolved path, even when a mapping exists.
				if (_mappedItem != null && _resolutionType == AFVariableResolutionType.VariableMappingByPath)
				{
					// return the mapped path used to resolve the item
					return MappedPath;
				}
				
				// no resolved path
				return null;
			}
		}
	}
}
