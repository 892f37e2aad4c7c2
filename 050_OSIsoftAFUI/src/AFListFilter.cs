namespace OSIsoft.AF.UI;

/// <summary>
/// Specifies an enumeration options by which lists are filtered by
/// </summary>
public enum AFListFilter
{
	/// <summary>
	/// List filter is unkown
	/// </summary>
	Unknown,
	/// <summary>
	/// List filter will exclude collective attributes
	/// </summary>
	ExcludeCollectives
}
