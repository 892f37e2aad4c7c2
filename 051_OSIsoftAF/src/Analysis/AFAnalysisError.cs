namespace OSIsoft.AF.Analysis;

/// <summary>
/// Error kinds numbered from zero in declared order; adding a member in the middle renumbers later
/// members.
/// </summary>
public enum AFAnalysisError
{
    Unknown,
    GeneralException,
    RequiresStatePassingSupport,
    FailedToResolveRequiredInputVariable,
    VariableResolvedToIncompatibleType,
    IncompatibleAttribute,
    DuplicateOutputAttribute,
    FailedToLoadDataReference,
    FailedToLoadInputDataReferences,
    FailedToLoadAnalysisRule,
    InputIsExcluded,
    /// <summary>An input that must trigger the analysis does not support the data pipe.</summary>
    InputNotDataPipe,
    /// <summary>An input that must trigger the analysis is one of its outputs.</summary>
    InputIsOutput,

    /// <summary>A required input is not resolved.</summary>
    ResolutionRequired = FailedToResolveRequiredInputVariable,
    /// <summary>An input or output resolved to an attribute whose data reference could not be loaded.</summary>
    ResolutionFailedOnDataReference = FailedToLoadDataReference,
    /// <summary>Further inputs' data references could not be loaded.</summary>
    ResolutionFailedOnAdditionalDataReference = FailedToLoadInputDataReferences,
    /// <summary>An output resolved to an attribute that cannot take its values.</summary>
    OutputNotCompatible = IncompatibleAttribute,
}
