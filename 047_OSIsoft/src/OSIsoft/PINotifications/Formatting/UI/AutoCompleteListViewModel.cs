/*
 * Drives dotted-path auto-completion for a WPF TextBox. The text is split on periods, and each
 * segment before the caret is matched against a tree of IAutoCompleteItem entries that starts from
 * the root items supplied through AddSuggestions. The children of the deepest matched item become
 * the sorted, filtered candidates. SetTargetTextBox hooks the box's key and selection events, and
 * every selection change reruns ResetSuggestions, which recomputes the levels, rebuilds the
 * collection view and refreshes the filter. Key presses either move the current item or splice its
 * CompletionText into the text, and ShouldDisplayAutoCompleteList combines the resulting flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// This class represents the ViewModel of a a list of suggestions
    /// </summary>
    public class AutoCompleteListViewModel : ViewModelBase, IAutoCompleteListViewModel
    {
        #region Fields

        /// <summary>
        /// Wraps whichever level's items are current in _suggestions; InitializeCollectionView
        /// replaces it rather than reusing it, so bindings depend on the PropertyChanged raised
        /// there.
        /// </summary>
        private ListCollectionView _suggestionsCollectionView;

        private readonly ObservableCollection<IAutoCompleteItem> _rootSuggestions = new ObservableCollection<IAutoCompleteItem>();
        /// <summary>
        /// Items at the level the caret is in: the root items after AddSuggestions, or the children
        /// of the deepest matched segment after EvaluateSuggestionLevel.
        /// </summary>
        private ObservableCollection<IAutoCompleteItem> _suggestions;

        private TextBox _targetTextBox;

        private string _filterString;
        private bool _hasMatches = true;
        private bool _completionCompleted;
        /// <summary>
        /// _caretLevel counts the periods before the caret and _matchLevel counts the leading
        /// segments resolved to items; the list shows only when the two are equal.
        /// </summary>
        private int _caretLevel;
        private int _matchLevel;
        /// <summary>
        /// The level the caret will reach after the last typed period (caret level plus one);
        /// SetShouldShowSuggestions hides the list while the caret is on another level, and resets
        /// this to 0 when the text has no periods.
        /// </summary>
        private int _lastMatchLevel;
        private int _maxMatchLevel;

        private bool _showSuggestions;

        /// <summary>
        /// Written by Filter as a side effect while the view refreshes, then read by
        /// SetShouldShowSuggestions to hide the list once the token at the end of the text equals a
        /// suggestion.
        /// </summary>
        private bool _isExactMatch;
        #endregion

        #region Constructor
        public AutoCompleteListViewModel()
        {
            // Parameters that are not IAutoCompleteItem are ignored, so a null or unrelated
            // command parameter does nothing.
            CompleteSelectionCommand = new DelegateCommand(item =>
            {
                if (item is IAutoCompleteItem autoCompleteItem) CompleteItem(autoCompleteItem);
            });
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the CollectionView of received suggestions
        /// </summary>
        public ICollectionView SuggestionsCollectionView => _suggestionsCollectionView;
        /// <summary>
        /// Gets the ObservableCollection of all known suggestions
        /// </summary>
        public ObservableCollection<IAutoCompleteItem> RootSuggestions => _rootSuggestions;

        /// <summary>
        /// Gets or Sets the ICommand that completes the current selection.
        /// </summary>
        public ICommand CompleteSelectionCommand { get; set; }

        /// <summary>
        /// Gets or Sets a string to use when filtering the results
        /// </summary>
        public string FilterString
        {
            get => _filterString;
            set
            {
                // Refresh reruns Filter over every item, which also updates _isExactMatch; this
                // needs the collection view to exist already, which EvaluateSuggestionLevel
                // ensures by building it before assigning this property.
                if (SetAndRaise(ref _filterString, value))
                {
                    _suggestionsCollectionView.Refresh();

                    //We can't have matches if the collection is empty:
                    HasMatches = _suggestionsCollectionView.Count > 0;
                }
            }
        }

        /// <summary>
        /// Gets or Sets a bool value indicating if the items being viewed match
        /// the FilterString. Setting this to true means we have matches, and
        /// the results should be shown.
        /// </summary>
        public bool HasMatches
        {
            get => _hasMatches;
            private set
            {
                if (SetAndRaise(ref _hasMatches, value))
                {
                    OnPropertyChanged(nameof(ShouldDisplayAutoCompleteList));
                }
            }
        }

        /// <summary>
        /// Gets a value determining whether the AutoCompleteList
        /// should be displayed.
        /// </summary>
        public bool ShouldDisplayAutoCompleteList
        {
            // Takes a few examples to see: for "Obj.Pr" with "Obj" known, both levels are 1, so
            // the list can show; for "Xyz.Pr" with "Xyz" unknown, the caret level is 1 but the
            // match level is 0, so it stays hidden.
            get { return HasMatches && !CompletionCompleted && ShowSuggestions && _caretLevel == _matchLevel; }
        }

        /// <summary>
        /// Gets or Sets a value determining whether this filter should be displayed
        /// to the user.
        /// </summary>
        internal bool ShowSuggestions
        {
            get
            {
                return _showSuggestions;
            }
            private set
            {
                SetAndRaise(ref _showSuggestions, value);
                // Raised even when the value did not change, so the combined flag is re-read on
                // every assignment.
                OnPropertyChanged(nameof(ShouldDisplayAutoCompleteList));
            }
        }

        /// <summary>
        /// Gets or sets a value determining if completion has finished.
        /// If true the auto complete popup should not be displayed.
        /// </summary>
        internal bool CompletionCompleted
        {
            get => _completionCompleted;
            private set
            {
                SetAndRaise(ref _completionCompleted, value);
                OnPropertyChanged(nameof(ShouldDisplayAutoCompleteList));
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// This method adds the supplied suggestions to the displayed suggestion list.
        /// </summary>
        /// <param name="autoCompleteItems">The list of suggestions to add to the view.</param>
        public void AddSuggestions(IEnumerable<IAutoCompleteItem> autoCompleteItems)
        {
            // Duplicates are found by DisplayName with case-sensitive equality, against existing
            // items and against earlier items of the same call, since each is added before the
            // next is checked.
            foreach (var autoCompleteItem in autoCompleteItems)
                if (!_rootSuggestions.Any(s => s.DisplayName == autoCompleteItem.DisplayName))
                    _rootSuggestions.Add(autoCompleteItem);

            // The view goes back to the root level regardless of the caret; the next selection
            // change recomputes the level.
            _suggestions = new ObservableCollection<IAutoCompleteItem>(_rootSuggestions);
            InitializeCollectionView();
        }

        /// <summary>
        /// Sets the TextBox this view model has been chosen to provided auto complete information for.
        /// This call will cause an update of the UI, and the display of the auto complete list.
        /// </summary>
        /// <param name="textBox">The TextBox used to view suggestions.</param>
        public void SetTargetTextBox(TextBox textBox)
        {
            // Unhooking the previous box keeps its edits from driving this view model once another
            // box takes over.
            if (_targetTextBox != null)
            {
                _targetTextBox.PreviewKeyDown -= _targetTextBox_PreviewKeyDown;
                _targetTextBox.SelectionChanged -= _targetTextBox_SelectionChanged;
            }

            _targetTextBox = textBox;
            _targetTextBox.PreviewKeyDown += _targetTextBox_PreviewKeyDown;
            _targetTextBox.SelectionChanged += _targetTextBox_SelectionChanged;
            ResetSuggestions();
        }

        /// <summary>
        /// Gets the TypeName of the auto complete item.
        /// </summary>
        /// <param name="parameterName">The auto complete item being evaluated.</param>
        /// <returns>The TypeName of the auto complete item.</returns>
        public string GetTypeName(string parameterName)
        {
            // Walks the path one segment at a time, using the found item's children as the level
            // for the next segment, and returns the type name of the last segment. It returns null
            // if any segment is empty, unmatched, not an ITypedAutoCompleteItem, or reached after
            // a level with no children. For "Obj.Items[2]", the second segment is looked up as
            // "Items[]".
            var keys = parameterName.Split('.');
            string typeName = null;
            List<IAutoCompleteItem> suggestions = RootSuggestions.ToList();
            foreach (var key in keys)
            {
                string currentSection = NormalizeFilterString(key);
                if (string.IsNullOrEmpty(currentSection))
                    return null;

                // SingleOrDefault throws if two items at one level share the name; a DisplayName
                // match wins and yields TypeName, while a CompletionText match yields
                // CompletionTypeName.
                var autoCompleteItem = suggestions?.SingleOrDefault(s => string.Equals(s.DisplayName, currentSection, StringComparison.CurrentCultureIgnoreCase)) as ITypedAutoCompleteItem;
                var autoCompleteItemByCompletion = suggestions?.SingleOrDefault(s => string.Equals(s.CompletionText, currentSection, StringComparison.CurrentCultureIgnoreCase)) as ITypedAutoCompleteItem;
                if (autoCompleteItem != null)
                {
                    suggestions = autoCompleteItem.ChildItems?.ToList();
                    typeName = autoCompleteItem.TypeName;
                }
                else if (autoCompleteItemByCompletion != null)
                {
                    suggestions = autoCompleteItemByCompletion.ChildItems?.ToList();
                    typeName = autoCompleteItemByCompletion.CompletionTypeName;
                }
                else
                    return null;
            }

            return typeName;
        }
        #endregion
        #region Private Methods

        private void ResetSuggestions()
        {
            // Cleared first so a completion that just finished does not keep the list hidden after
            // the caret moves.
            CompletionCompleted = false;
            // Must run before SetShouldShowSuggestions, which reads the _caretLevel and
            // _isExactMatch values this step produces.
            EvaluateSuggestionLevel();
            SetShouldShowSuggestions();
            if (SuggestionsCollectionView.CurrentItem == null)
                SuggestionsCollectionView.MoveCurrentToFirst();
        }

        /// <summary>
        /// Updates view according to selection change
        /// </summary>
        private void _targetTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            ResetSuggestions();
        }

        private void _targetTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key press re-enables the list; CompleteItem below sets the flag again if a
            // completion is applied.
            CompletionCompleted = false;

            if (SuggestionsCollectionView.CurrentItem == null)
                SuggestionsCollectionView.MoveCurrentToFirst();

            var item = SuggestionsCollectionView.CurrentItem as IAutoCompleteItem;

            // Tab, Return and the period key complete the current item only while the list is
            // visible.
            if (e.Key == Key.Tab || e.Key == Key.Return || e.Key == Key.OemPeriod)
            {
                if (ShouldDisplayAutoCompleteList)
                {
                    CompleteItem(item);

                    // A period right after a completion ending in "]" is swallowed, because the
                    // caret now sits inside the brackets; any other period passes through and is
                    // typed after the completed text.
                    if (e.Key == Key.OemPeriod && item.CompletionText.EndsWith("]") && CompletionCompleted)
                    {
                        e.Handled = true;
                    }

                    // Tab and Return are consumed so the box neither moves focus nor inserts a
                    // line break.
                    if (e.Key != Key.OemPeriod)
                    {
                        e.Handled = true;
                    }
                }
            }


            // Up and Down cycle through the filtered items and wrap around at either end.
            if (e.Key == Key.Down && ShouldDisplayAutoCompleteList)
            {
                SuggestionsCollectionView.MoveCurrentToNext();
                if (SuggestionsCollectionView.CurrentItem == null)
                    SuggestionsCollectionView.MoveCurrentToFirst();

            }
            if (e.Key == Key.Up && ShouldDisplayAutoCompleteList)
            {
                SuggestionsCollectionView.MoveCurrentToPrevious();
                if (SuggestionsCollectionView.CurrentItem == null)
                    SuggestionsCollectionView.MoveCurrentToLast();
            }

            // The caret's level will be one higher once the period is inserted, and
            // SetShouldShowSuggestions compares against that value.
            if (e.Key == Key.OemPeriod)
            {
                ShowSuggestions = true;
                _lastMatchLevel = _caretLevel + 1;
            }
        }

        /// <summary>
        /// With a non-empty FilterString, the partial token is replaced, searching for it from the
        /// last period before the caret (0 if none); otherwise the completion is inserted at the
        /// caret. For "Obj.Pro" with the caret at 7 and completion "Props[]", the period is at 3
        /// and "Pro" is found at 4. The text becomes "Obj.Props[]" and the caret goes to 4 + 7 =
        /// 11, then back to 10, between the brackets.
        /// </summary>
        private void CompleteItem(IAutoCompleteItem item)
        {
            int currentCaretIndex = _targetTextBox.CaretIndex;
            var originalText = _targetTextBox.Text;
            string newCompletion = item.CompletionText;
            int newCaretIndex;
            if (!string.IsNullOrEmpty(FilterString))//Replace
            {
                //Find the index of the intermediate period for the token
                int token = FindIndices(originalText, '.').LastOrDefault(n => n < currentCaretIndex);
                int filterIndex = originalText.IndexOf(FilterString, token);

                originalText = originalText.Remove(filterIndex, FilterString.Length);
                _targetTextBox.Text = originalText.Insert(filterIndex, newCompletion);

                newCaretIndex = filterIndex + newCompletion.Length;
            }
            else   //Insert
            {
                _targetTextBox.Text = originalText.Insert(currentCaretIndex, newCompletion);
                newCaretIndex = currentCaretIndex + newCompletion.Length;
            }

            if (item.CompletionText.EndsWith("]"))
            {
                newCaretIndex -= 1;
            }
            _targetTextBox.CaretIndex = newCaretIndex;

            // Set after the text and caret edits, which can raise SelectionChanged and with it
            // ResetSuggestions, so the list ends up hidden after the completion.
            CompletionCompleted = true;
        }

        private void InitializeCollectionView()
        {
            // The default view of an ObservableCollection is a ListCollectionView, which the cast
            // and CustomSort rely on; sort and filter are reattached because the view is recreated
            // for every level.
            _suggestionsCollectionView =
                (ListCollectionView)CollectionViewSource.GetDefaultView(_suggestions);

            _suggestionsCollectionView.CustomSort = AutoCompleteItemSorter.Instance;
            _suggestionsCollectionView.Filter = Filter;
            _suggestionsCollectionView.MoveCurrentToFirst();

            OnPropertyChanged(nameof(SuggestionsCollectionView));
        }

        /// <summary>
        /// The checks run in order and each later one overrides earlier ones, so the
        /// unclosed-bracket test at the end has the last word.
        /// </summary>
        private void SetShouldShowSuggestions()
        {
            var text = _targetTextBox.Text;
            int currentCaretPosition = _targetTextBox.CaretIndex;

            var indicies = FindIndices(text, '.').ToList();

            if (indicies.Count == 0)
                _lastMatchLevel = 0;

            if (_caretLevel != _lastMatchLevel)
                ShowSuggestions = false;

            if (string.IsNullOrEmpty(text))
                ShowSuggestions = true;

            if ((indicies.Count == 0 && currentCaretPosition <= text.Length))
                ShowSuggestions = true;

            // At the end of the text, the list is shown unless the token already equals a
            // suggestion exactly; an exact match hides it, except after a trailing period, where
            // the earlier checks decide.
            if (currentCaretPosition == text.Length && !_isExactMatch)
            {
                ShowSuggestions = true;
            }
            else if (currentCaretPosition == text.Length && !string.IsNullOrEmpty(text) && text.Last() != '.' && _isExactMatch)
            {
                ShowSuggestions = false;
            }

            if (currentCaretPosition > 0)
            {
                FindIndices(_targetTextBox.Text, '.');
                // The caret counts as inside brackets when the last '[' before it has no later
                // ']'. For "Arr[2" with the caret at 5, '[' is at 3 and ']' gives -1, so the list
                // is hidden; text without '[' gives -1 on both sides and is left alone.
                string textBeforeCaret = _targetTextBox.Text.Substring(0, currentCaretPosition);

                int lastIndex = textBeforeCaret.LastIndexOf('[');

                if (textBeforeCaret.LastIndexOf(']') < lastIndex)
                {
                    ShowSuggestions = false;
                }
            }
        }

        /// <summary>
        /// Finds the caret's level from the periods before it and follows the tree through segments
        /// left of the caret while their CompletionText matches. It then filters the reached
        /// level's items by the next segment. For "Obj.Pr" with the caret at 6, the period is at 3
        /// and the caret level is 1; "Obj" matches a root item, so the match level is 1 and its
        /// children are filtered by "Pr".
        /// </summary>
        private void EvaluateSuggestionLevel()
        {
            var fullText = _targetTextBox.Text;
            int currentCaretPosition = _targetTextBox.CaretIndex;
            int startOfNextToken = 0;
            var indicies = FindIndices(fullText, '.').ToList();

            //Details are a 1-based view of where we are at.
            //eg: indicies -1, 8, 20, 32 (length 36)
            _caretLevel = 0;
            _matchLevel = 0;
            if (indicies.Count > 0)
            {
                // When no period precedes the caret, LastOrDefault yields 0 and FindLastIndex
                // yields -1, so the token starts at 0 and the caret level is 0.
                startOfNextToken = indicies.LastOrDefault(n => n < currentCaretPosition);
                _caretLevel = indicies.FindLastIndex(n => n < currentCaretPosition) + 1; //The caret level is 1 after the last period prior to the caret.
            }

            string[] keywords = fullText.Split('.'); //Splitting OPCItem1.Properties.PropertySearchCriteria.ProeprtyName with no caret = 0 while w/ [OPCItem1].Prope, caret=16 will have all strings.

            var suggestions = (IEnumerable<IAutoCompleteItem>)_rootSuggestions;

            string filterString = null; //caret at NAme: [OPCItem1].Properties.PropertySearchCriteria.[NAme]
            // Matching stops at the first unknown segment, leaving _matchLevel below _caretLevel;
            // segments are normalized so "Items[2]" is looked up as "Items[]".
            for (int i = 0; i < keywords.Length && i < _caretLevel; i++)
            {
                string section = keywords[i];

                section = NormalizeFilterString(section);

                var match = suggestions?.FirstOrDefault(s => string.Equals(s.CompletionText, section, StringComparison.InvariantCultureIgnoreCase));
                if (match == null)
                    break;

                suggestions = match.ChildItems;
                _matchLevel = i + 1; //For the match check
            }

            // The match level never exceeds the number of periods, so this index stays within the
            // split array; the segment is the whole text between its periods, including anything
            // after the caret.
            filterString = keywords[_matchLevel];

            if (_matchLevel > _maxMatchLevel)
                _maxMatchLevel = _matchLevel;

            if (suggestions != null)
                _suggestions = new ObservableCollection<IAutoCompleteItem>(suggestions);
            else
                _suggestions = new ObservableCollection<IAutoCompleteItem>();

            InitializeCollectionView();
            // Assigned after the new view exists, since the setter refreshes that view.
            FilterString = filterString;

            // If the whole segment finds nothing, only the text from the last period before the
            // caret up to the caret is used. For "Obj.Prx" with the caret at 6, the substring
            // ".Pr" is trimmed to "Pr".
            if (!HasMatches)
                FilterString = _targetTextBox.Text.Substring(startOfNextToken, currentCaretPosition - startOfNextToken).Trim('.');
        }

        /// <summary>
        /// Lazily yields every position of the character in order, for example 1 and 3 for "a.b.c";
        /// empty text yields nothing, and each enumeration rescans the string.
        /// </summary>
        private IEnumerable<int> FindIndices(string text, char value)
        {
            int currentIndex = -1;
            do
            {
                currentIndex = text.IndexOf(value, currentIndex + 1);
                if (currentIndex != -1)
                    yield return currentIndex;

            }
            while (currentIndex != -1);
        }

        /// <summary>
        /// An empty FilterString lets every item through; otherwise this is a case-insensitive
        /// prefix match of CompletionText against the normalized filter.
        /// </summary>
        private bool Filter(object item)
        {
            if (string.IsNullOrEmpty(FilterString))
                return true;

            var suggestion = item as IAutoCompleteItem;
            var result = suggestion.CompletionText.StartsWith(NormalizeFilterString(FilterString), StringComparison.InvariantCultureIgnoreCase);

            if (result)
            {
                // Each passing item overwrites the flag and failing items leave it unchanged, so
                // after a refresh it reflects whichever passing item was tested last.
                _isExactMatch = string.Equals(suggestion.CompletionText, NormalizeFilterString(FilterString), StringComparison.CurrentCultureIgnoreCase);
            }

            return result;
        }

        /// <summary>
        /// Turns an indexed segment into its generic form: "Items[2]" becomes "Items[]". Null,
        /// empty, text without '[', and text not ending in ']' are returned unchanged.
        /// </summary>
        private string NormalizeFilterString(string filterString)
        {
            string result = filterString;
            if (!string.IsNullOrEmpty(filterString) && filterString.Contains("[") && filterString.EndsWith("]"))
            {
                result = filterString.Substring(0, filterString.IndexOf("[")) + "[]";
            }

            return result;
        }

        #endregion

        #region Sorter
        /// <summary>
        /// Sorter for properties
        /// </summary>
        private class AutoCompleteItemSorter : IComparer
        {
            public static readonly AutoCompleteItemSorter Instance = new AutoCompleteItemSorter();
            /// <summary>
            /// Orders by DisplayName, ordinal and ignoring case, and places nulls and non-items
            /// after all items; two of those compare equal.
            /// </summary>
            public int Compare(object x, object y)
            {
                var propertyX = x as IAutoCompleteItem;
                var propertyY = y as IAutoCompleteItem;

                if (propertyX == null)
                {
                    return propertyY == null ? 0 : 1;
                }

                if (propertyY == null)
                {
                    return -1;
                }

                return string.Compare(propertyX.DisplayName, propertyY.DisplayName,
                    StringComparison.OrdinalIgnoreCase);
            }
        }
        #endregion
    }
}
