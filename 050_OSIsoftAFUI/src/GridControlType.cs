using System;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.UI;

/// <summary>
/// Describes the types of controls that can be contained within <see cref="T:OSIsoft.AF.UI.GridControl" />.
/// </summary>
[Serializable]
[ComVisible(true)]
public enum GridControlType
{
	/// <summary>
	/// Unknown
	/// </summary>
	Unknown,
	/// <summary>
	/// Text
	/// </summary>
	Text,
	/// <summary>
	/// Date
	/// </summary>
	Date,
	/// <summary>
	/// ComboBox
	/// </summary>
	ComboBox,
	/// <summary>
	/// TextWithDialogButton
	/// </summary>
	TextWithDialogButton,
	/// <summary>
	/// CategoryDialogButton
	/// </summary>
	CategoriesDialogButton,
	/// <summary>
	/// TemplateDialogButton
	/// </summary>
	ElementTypeDialogButton,
	/// <summary>
	/// ValueTyped
	/// </summary>
	ValueTyped,
	/// <summary>
	/// Bitmap
	/// </summary>
	Bitmap,
	/// <summary>
	/// NumericIntegerUpDown
	/// </summary>
	NumericUpDown,
	/// <summary>
	/// UOMDropDown
	/// </summary>
	UOMDropDown,
	/// <summary>
	/// TypesDropDown
	/// </summary>
	TypesDropDown,
	/// <summary>
	/// Element find control
	/// </summary>
	ElementFind,
	/// <summary>
	/// Gantt control
	/// </summary>
	Gantt,
	/// <summary>
	/// AFCheckBox control
	/// </summary>
	AFCheckBox
}
