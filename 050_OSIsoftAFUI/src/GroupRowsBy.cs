/*
 * Row grouping choices; None, the zero value, is the default.
 */
namespace OSIsoft.AF.UI;

internal enum GroupRowsBy
{
	None,
	Category,
	Template,
	ReferenceType,
	Layers,
	IncludeInherited
}
