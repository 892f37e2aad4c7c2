namespace OSIsoft.AF.Analysis;

public enum AFAnalysisRuleStatus
{
    /// <summary>
    /// Status codes sit in the 0x1000 to 0x4000 bits.
    /// </summary>
    Normal = 0x0000,
    RuntimeWarning = 0x1000,
    RuntimeFailure = 0x2000,
    ConfigurationError = 0x4000,
    /// <summary>
    /// The rule ran and gave no result.
    /// </summary>
    NoResult = 0x0001,
    /// <summary>
    /// The rule failed because some inputs could not be read for a while.
    /// </summary>
    ErrorIntermittentInputIssues = RuntimeFailure | 0x0001,
}
