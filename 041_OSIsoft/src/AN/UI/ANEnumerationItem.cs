namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Enumeration item used as Enumeration set in the Value Types
    /// </summary>
    public class ANEnumerationItem
    {
        /// <summary>
        /// Gets or sets the type of the underlying list data object (AFType or string in this case)
        /// </summary>
        public object ListObject { get; set; }

        /// <summary>
        /// Gets or sets the displayed name of the list item
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the item is selectable
        /// </summary>
        public bool IsSelectable { get; set; }

        /// <summary>
        /// Gets or sets the tooltip display string for the item (PI Data Archive name)
        /// </summary>
        public string ToolTipDisplay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the item is the default choice (for list boxes)
        /// </summary>
        public bool ToolTipStatus { get; set; }
    }
}
