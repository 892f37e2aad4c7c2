using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI;

/// <summary>
/// Represents the type of info when a hit test is performed (e.g. hit test is over a cell, header, etc.)
/// </summary>
public enum AFHitTestInfoType
{
	/// <summary>
	/// Hit test is over an unknown type
	/// </summary>
	Unknown = 0,
	/// <summary>
	/// Hit test is over a cell
	/// </summary>
	Cell = 1,
	/// <summary>
	/// Hit test is over a header
	/// </summary>
	Header = 2,
	/// <summary>
	/// Hit test is over the row/column header (e.g. row expansion drop-down toggle)
	/// </summary>
	RowColumnHeader = 3,
	/// <summary>
	/// Hit test is over a row
	/// </summary>
	Row = 4,
	/// <summary>
	/// Hit test is over a group row
	/// </summary>
	GroupRow = 5,
	/// <summary>
	/// Hit test is outside the grid
	/// </summary>
	Outside = 6,
	/// <summary>
	/// The name the grid's hit test uses for a group row.
	/// </summary>
	Group = GroupRow
}
