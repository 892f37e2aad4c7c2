namespace OSIsoft.AF.UI;

/// <summary>
/// Result of a request to apply pending changes
/// </summary>
public enum AFApplyChangesResult
{
	/// <summary>
	/// Apply changes was selected
	/// </summary>
	ApplyChanges = 0,
	/// <summary>
	/// Discard changes was selected
	/// </summary>
	DiscardChanges = 1,
	/// <summary>
	/// Cancel update was selected
	/// </summary>
	CancelRefresh = 2
}
