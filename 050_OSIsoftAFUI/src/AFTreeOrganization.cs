namespace OSIsoft.AF.UI;

/// <summary>
/// Values are implicit from ByName = 0, so inserting a member changes every later value.
/// </summary>
public enum AFTreeOrganization
{
	/// <summary>
	/// Represents grouping elements by name
	/// </summary>
	ByName,
	/// <summary>
	/// Represents grouping elements by category.
	/// </summary>
	ByCategory,
	/// <summary>
	/// Represents grouping elements by template
	/// </summary>
	ByTemplate,
	/// <summary>
	/// Represents grouping elements by template references
	/// </summary>
	ByTemplateReferences,
	/// <summary>
	/// Represents grouping elements by template inheritance hierarchy
	/// </summary>
	ByTemplateInheritance,
	/// <summary>
	/// ByStartTime
	/// </summary>
	ByStartTime,
	/// <summary>
	/// Represents grouping end frames by EndTime
	/// </summary>
	ByEndTime,
	/// <summary>
	/// Represents leaving items unsorted; its value is 7.
	/// </summary>
	ByUnsorted
}
