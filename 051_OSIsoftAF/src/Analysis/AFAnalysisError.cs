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
}
