using System.Collections.Generic;

namespace OSIsoft.AN.UI
{
	/// <summary>
	/// Enumeration Item
	/// </summary>
	public class ANEnumerationItem
	{
		/// <summary>
		/// List of Object to fill the list.
		/// </summary>
		public object ListObject { get; set; }

		/// <summary>
		/// To be displayed in list obtained from ListObject
		/// </summary>
		public string DisplayName { get; set; }

		/// <summary>
		/// Will this item be selectable.
		/// </summary>
		public bool IsSelectable { get; set; }

		/// <summary>
		/// Tooltip Display
		/// </summary>
		public string ToolTipDisplay { get; set; }

		/// <summary>
		/// ToolTipDisplay Status - Shows or hide tooltip.
		/// </summary>
		public bool ToolTipStatus { get; set; }

	}
}
