using System.Collections.Generic;

namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// This class represents a simple AutoCompleteItem, with a single string to represent
    /// Completion and display.
    /// </summary>
    public class SimpleTextAutoCompleteItem : IAutoCompleteItem
    {
        /// <summary>
        /// This constructor should be called to create a SimpleTextAutoCompleteItem
        /// </summary>
        /// <param name="name">The name to use to populate the item.</param>
        public SimpleTextAutoCompleteItem(string name)
        {
            // Display and completion share this one string.
            DisplayName = name;
        }
        /// <summary>
        /// Gets the displayed data.
        /// </summary>
        public string DisplayName { get; }
        /// <summary>
        /// This is always null and will never be populated.
        /// </summary>
        public IEnumerable<IAutoCompleteItem> ChildItems => null;
        /// <summary>
        /// Gets the data to be used for Completion.
        /// </summary>
        public string CompletionText => DisplayName;
    }
}
