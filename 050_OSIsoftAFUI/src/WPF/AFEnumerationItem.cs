using System;

namespace OSIsoft.AF.UI.WPF
{
	/// <summary>
	/// Encapsulates the details of an item displayed in UI of AFAttribute view model.
	/// </summary>
	public class AFEnumerationItem
	{
		/// <summary>
		/// Gets or sets object in list.
		/// </summary>
		public Object ListObject { get; set; }

		/// <summary>
		/// Gets or sets display name of the item.
		/// </summary>
		public string DisplayName { get; set; }

		/// <summary>
		/// Gets or sets whether the item is selectable.
		/// </summary>
		public bool IsSelectable { get; set; }

		/// <summary>
		/// Gets or sets tool tip of the item.
		/// </summary>
		public string ToolTipDisplay { get; set; }

		/// <summary>
		/// Gets or sets whether to display the tooltip or not.
		/// </summary>
		public bool ToolTipStatus { get; set; }
	}
}
