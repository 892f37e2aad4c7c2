namespace OSIsoft.AF.UI;

/// <summary>
/// Specifies which kinds of rules are listed.
/// </summary>
public enum AFUIRuleType
{
	/// <summary>
	/// All analysis rules
	/// </summary>
	AllAnalysisRules = 1,
	/// <summary>
	/// Only model analysis rules
	/// </summary>
	ModelAnalysisRulesOnly = 2,
	/// <summary>
	/// Only analysis rules that are not model analysis rules
	/// </summary>
	NotModelAnalysisRulesOnly = 3,
	/// <summary>
	/// All time rules
	/// </summary>
	AllTimeRules = 4
}
