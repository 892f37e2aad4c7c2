using System;

namespace OSIsoft.AF.UI;

/// <summary>
/// Search sorting modes
/// </summary>
[Flags]
public enum AttributeSearchSortMode
{
	/// <summary>
	/// Do not sort search results
	/// </summary>
	NoSort = 0,
	/// <summary>
	/// Sort search results by element name
	/// </summary>
	SortByElement = 1,
	/// <summary>
	/// Sort search results by transfer name
	/// </summary>
	SortByTransfer = 1,
	/// <summary>
	/// Sort search results by attribute name
	/// </summary>
	SortByAttribute = 2,
	/// <summary>
	/// Sort search results by list index
	/// </summary>
	SortByList = 3
}
