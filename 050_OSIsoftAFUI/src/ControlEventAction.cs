namespace OSIsoft.AF.UI;

/// <summary>
/// Specifies values used to describe the kind of action that triggered the ControlEvent
/// method from the View.
/// </summary>
public enum ControlEventAction
{
	/// <summary>
	/// Triggers a refresh event in the view.
	/// </summary>
	Refresh = 0
}
