using System;

namespace OSIsoft.AF.UI;

[Serializable]
internal enum DiagramCellTextLocation
{
	/// <summary>
	/// Marked Serializable, so a stored value depends on this order; Center is 0 and the default.
	/// </summary>
	Center,
	Right,
	Left,
	/// <summary>
	/// No text box of its own: the text is drawn in the cell's rectangle (the main element).
	/// </summary>
	None
}
