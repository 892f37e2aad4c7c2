using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Context menu of the text editor: spelling suggestions for the word at the caret, the
    /// editor's own items, then cut, copy and paste.
    /// </summary>
    internal class EditorContextMenu : ContextMenu
    {
        private readonly List<Control> _spellingItems = new List<Control>();
        private int _customItemCount;

        public EditorContextMenu()
        {
            Items.Add(new MenuItem { Command = ApplicationCommands.Cut });
            Items.Add(new MenuItem { Command = ApplicationCommands.Copy });
            Items.Add(new MenuItem { Command = ApplicationCommands.Paste });
        }

        /// <summary>
        /// Custom items go before the edit commands, in the order they are inserted.
        /// </summary>
        public void InsertCustomMenuItem(MenuItem menuItem)
        {
            Items.Insert(_spellingItems.Count + _customItemCount, menuItem);
            _customItemCount++;
        }

        /// <summary>
        /// Replaces the suggestions shown for the previous word; no error removes them.
        /// </summary>
        public void UpdateSpellingSuggestion(SpellingError error)
        {
            foreach (var item in _spellingItems)
                Items.Remove(item);
            _spellingItems.Clear();
            if (error == null)
                return;

            foreach (string suggestion in error.Suggestions)
            {
                var item = new MenuItem
                {
                    Header = suggestion,
                    FontWeight = System.Windows.FontWeights.Bold,
                    Command = EditingCommands.CorrectSpellingError,
                    CommandParameter = suggestion,
                    CommandTarget = PlacementTarget
                };
                Items.Insert(_spellingItems.Count, item);
                _spellingItems.Add(item);
            }
            var ignore = new MenuItem { Header = "Ignore All", Command = EditingCommands.IgnoreSpellingError, CommandTarget = PlacementTarget };
            Items.Insert(_spellingItems.Count, ignore);
            _spellingItems.Add(ignore);
            var separator = new Separator();
            Items.Insert(_spellingItems.Count, separator);
            _spellingItems.Add(separator);
        }
    }
}
