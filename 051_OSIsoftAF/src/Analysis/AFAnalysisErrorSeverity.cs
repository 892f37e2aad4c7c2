namespace OSIsoft.AF.Analysis;

/// <summary>
/// Error is 0, so a default-initialized severity reads as Error.
/// </summary>
public enum AFAnalysisErrorSeverity
{
    Error,
    Warning,
    Information,
    Suspension,
    /// <summary>The same value as <see cref="Error"/>.</summary>
    Severe = Error,
    Suspended = Suspension,
}
