/*
 * A leaf auto-complete entry: the given name is both the text shown and the text inserted, and
 * ChildItems is null.
 */
using System.Collections.Generic;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public class SimpleTextAutoCompleteItem : IAutoCompleteItem
    {
        public SimpleTextAutoCompleteItem(string name)
        {
            DisplayName = name;
        }

        public string DisplayName { get; }

        public IEnumerable<IAutoCompleteItem> ChildItems => null;

        public string CompletionText => DisplayName;
    }
}
