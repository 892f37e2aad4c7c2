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
}
