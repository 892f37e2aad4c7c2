using System;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.UI;

[Serializable]
[ComVisible(true)]
public enum AdvancedSearchControlType
{
	/// <summary>
	/// Unknown
	/// </summary>
	Unknown,
	/// <summary>
	/// Values run on implicitly from Unknown, so inserting a member here shifts every later value.
	/// </summary>
	Text,
	Date,
	Database,
	ComboBox,
	ElementSearch,
	ValueSearch,
	EventFrameSearch,
	DurationQuery,
	MultipleSelectionDropDown,
	PIPointAttributeSearch,
	/// <summary>
	/// Pinned to 13, leaving 11 and 12 unused; the members after it are 14, 15 and 16.
	/// </summary>
	SeverityQuery = 13,
	DateQuery,
	SingleDateQuery,
	ValueQuery,
	/// <summary>
	/// Criteria button that picks a security identity.
	/// </summary>
	SecurityIdentitySearch
}
