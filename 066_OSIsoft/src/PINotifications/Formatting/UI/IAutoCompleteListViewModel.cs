/*
 * Declares what an auto-complete list view model offers: an observable set of root suggestions, a
 * way to add more suggestions, and a way to attach it to the TextBox it completes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public interface IAutoCompleteListViewModel
    {
        ObservableCollection<IAutoCompleteItem> RootSuggestions { get; }

        void AddSuggestions(IEnumerable<IAutoCompleteItem> autoCompleteItems);

        void SetTargetTextBox(TextBox textBox);
    }
}
