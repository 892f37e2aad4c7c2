/*
 * View model for the saved searches of one item type. It tracks the selected search and derives an
 * ANSearchCriteria from that search's tokens, drives a modal dialog for creating or editing
 * searches through commands, and reloads searches from an AF database. Selecting a search rebuilds
 * SearchCriteria, splitting the tokens into analytics criteria and AF tokens. ShowModalCommand
 * prepares the shared configuration view model with either a clone of the selection or a new
 * uniquely named search. OkModalCommand validates, then adds or replaces the search and persists
 * it under the current database ID. Until LoadFromContext supplies a database, the IDs used are
 * Guid.Empty.
 */
using OSIsoft.AF;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;
using OSIsoft.AN.Management.Searching;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// The criteria that is used when the user is querying both analysis and notification objects.
    /// </summary>
    class ANMultipleFilterCriteria: ANNotifyPropertyChanged, IANFilterCriteria
    {
        ANSearchCriteria _searchCriteria;
        ANSearchConfigurationViewModel _searchConfigurationViewModel;
        ANSearch _selectedSearch;
        /// <summary>
        /// The modal dialog starts closed; ShowModalCommand opens it.
        /// </summary>
        Visibility _modalVisibility = Visibility.Hidden;
        IANSearches _searchCollection;
        AFDatabase _database;
        private bool _isLoading;

        public ANMultipleFilterCriteria(ANSearchItemType itemType, IANSearches searches, ANSearchConfigurationViewModel searchViewModel)
        {
            ItemType = itemType;            
            _searchCollection = searches;
            _searchConfigurationViewModel = searchViewModel;
            // The first search is selected at construction time. _database is still null here, so
            // the SearchCriteria built for it carries Guid.Empty IDs until the search is selected
            // again.
            if (_searchCollection.Searches != null && _searchCollection.Searches.Count > 0)
            {
                SelectedSearch = _searchCollection.Searches[0];
            }
    
            // The command is always executable; DeleteSearch itself skips a missing or read-only
            // selection.
            DeleteSearchCommand = new ANCommand(
                null,
                commandParameter =>
                {
                    DeleteSearch();
                },
                commandParameter => true,
                this);
        }

        /// <summary>
        /// Static, and a new command is created on every read. It hides only a ModalOverlayControl
        /// passed as the parameter and ignores any other parameter.
        /// </summary>
        public static ANCommand CancelModalCommand
        {
            get
            {
                return new ANCommand(string.Empty,
                parameter =>
                {
                    if (parameter is ModalOverlayControl)
                    {
                        (parameter as ModalOverlayControl).Visibility = Visibility.Hidden;
                    }
                });
            }
        }

        public ANCommand ShowModalCommand
        {
            get
            {
                return new ANCommand(string.Empty,
                parameter =>
                {
                    // A non-null parameter means edit the selected search, and null means create a
                    // new one. For an edit, the selected name is left out of the names in use so
                    // that saving under its current name passes the "already exists" rule.
                    if (parameter != null)
                    {
                        // Set up the "Search Already Exists" validation rule to allow the selected 
                        // search name to keep its name w/o forcing the user to change it.
                        SearchConfigurationViewModel.SearchNamesInUse = this.Searches.Select(s => s.DisplayName).Except(
                                                                                            new[] { SelectedSearch.DisplayName }).ToList();
                        
                        // The dialog edits a clone, so closing without OK leaves the selected
                        // search unchanged.
                        SearchConfigurationViewModel.Search = SelectedSearch.Clone();
                        SearchConfigurationViewModel.IsNewSearch = false;
                    }
                    else
                    {
                        // Set up the "Search Already Exists" validation rule to make sure that the
                        // any new search name does not conflict with an already existing name...
                        SearchConfigurationViewModel.SearchNamesInUse = this.Searches.Select(s => s.DisplayName).ToList();
                        
                        // A new search starts with a name that no existing search uses, produced
                        // by GetSearchUniqueName.
                        ANSearch search = new ANSearch(GetSearchUniqueName(), ItemType);
                        SearchConfigurationViewModel.Search = search;
                        SearchConfigurationViewModel.IsNewSearch = true;
                    }

                    // Opening is done through the bound ModalVisibility property, but closing is
                    // done directly on the overlay control passed to the Cancel and OK commands.
                    ModalVisibility = Visibility.Visible;
                });
            }
        }

        public ANCommand OkModalCommand
        {
            get
            {
                return new ANCommand(string.Empty,
                parameter =>
                {
                    if (parameter is ModalOverlayControl)
                    {
                        (parameter as ModalOverlayControl).Visibility = Visibility.Hidden;
                    }

                    // A new search is selected first, which rebuilds SearchCriteria. It is then
                    // added to the collection and persisted under the current database ID.
                    if (SearchConfigurationViewModel.IsNewSearch)
                    {
                        SelectedSearch = SearchConfigurationViewModel.Search;
                        _searchCollection.AddSearch(SelectedSearch);
                        SelectedSearch.PersistSearch(DatabaseID);
                    }
                    else
                    {
                        // The stored copy is removed while SelectedSearch still holds its old
                        // values. The edited values are then copied into the same object and
                        // stored again. Reassigning SelectedSearch rebuilds SearchCriteria from
                        // the edited tokens.
                        SelectedSearch.DeletePersistedSearch(DatabaseID);
                        SelectedSearch = SearchConfigurationViewModel.Search.CopyTo(SelectedSearch);
                        SelectedSearch.PersistSearch(DatabaseID);
                        SelectedSearch.RefreshProperties();
                    }

                },
                commandParameter =>
                {
                    // The checks run in a fixed order: read-only default searches are rejected
                    // first, then any error reported by the configuration view model, then a
                    // search with no tokens. If there is no view model or no search, the result is
                    // valid.
                    if (SearchConfigurationViewModel != null && SearchConfigurationViewModel.Search != null)
                    {
                        ANSearch search = SearchConfigurationViewModel.Search;
                        if (search.IsReadOnly)
                        {
                            return new ValidationResult(false, OSIsoft.AN.UI.LocalizedResources.Search_CannotEditDefaultSearch);
                        }
                        else if (!string.IsNullOrEmpty(SearchConfigurationViewModel.ErrorString))
                        {
                            return new ValidationResult(false, SearchConfigurationViewModel.ErrorString);
                        }
                        else if (search.SearchTokens.Count < 1)
                        {
                            // we need at least one token to save a search
                            return new ValidationResult(false, OSIsoft.AN.UI.LocalizedResources.Search_AtLeastOneSearchTokenIsRequired);
                        }
                    }
                    return ValidationResult.ValidResult;
                },
                this);
            }
        }


        public ANCommand DeleteSearchCommand { get; set; }

        public ANSearchConfigurationViewModel SearchConfigurationViewModel
        {
            get
            {
                return _searchConfigurationViewModel;
            }
        }

        public ANSearch SelectedSearch
        {
            get
            {
                return _selectedSearch;
            }
            set
            {
                // There is no equality guard, so every assignment, even of the same object, raises
                // notifications and rebuilds the criteria. Assigning null keeps the previous
                // SearchCriteria.
                _selectedSearch = value;
                OnPropertyChanged("SelectedSearch");
                OnPropertyChanged("DisableDeleteButton");
                if (SelectedSearch == null)
                    return;
                // Tokens with IsAFSearchToken false contribute their ANSearchCriterion, and AF
                // tokens contribute their AFSearchToken. The PI system and database IDs are
                // Guid.Empty until a database is loaded.
                SearchCriteria = new ANSearchCriteria(ItemType,
                                                      _database == null ? Guid.Empty : _database.PISystem.ID, 
                                                      _database == null ? Guid.Empty :  _database.ID,
                                                      SelectedSearch.SearchTokens.Where(s => 
                                                                                s.IsAFSearchToken == false).Select(a => a.ANSearchCriterion).ToList(),
                                                      SelectedSearch.SearchTokens.Where(s => 
                                                                                s.IsAFSearchToken).Select(a => a.AFSearchToken).ToList());
            }
        }

        public ReadOnlyObservableCollection<ANSearch> Searches
        {
            get
            {
                return _searchCollection.Searches;
            }
        }

        public ANSearchItemType ItemType { get; private set; }
        
        /// <summary>
        /// Localized heading for the list of searches; it is empty for any item type other than
        /// Analysis or Notification.
        /// </summary>
        public string SearchTypeName
        {
            get
            {
                if(ItemType == ANSearchItemType.Analysis)
                {
                    return OSIsoft.AN.UI.LocalizedResources.Search_Analysis_Searches;
                }
                else if(ItemType == ANSearchItemType.Notification)
                {
                    return OSIsoft.AN.UI.LocalizedResources.Search_NotificationRule_Searches;
                }
                return string.Empty;
            }
        }

        public ANSearchCriteria SearchCriteria
        {
            get
            {
                return _searchCriteria;
            }
            private set
            {
                _searchCriteria = value;
                OnPropertyChanged("SearchCriteria");
            }
        }
        /// <summary>
        /// True when nothing is selected or the selection is read-only, which matches the cases
        /// where DeleteSearch does nothing.
        /// </summary>
        public bool DisableDeleteButton
        {
            get
            {
                if (SelectedSearch == null || SelectedSearch.IsReadOnly)
                {
                    return true;
                }

                return false;
            }
        }

        public Visibility ModalVisibility
        {
            get
            {
                return _modalVisibility;
            }
            set
            {
                if (_modalVisibility != value)
                {
                    _modalVisibility = value;
                    OnPropertyChanged("ModalVisibility");
                }
            }
        }

        /// <summary>
        /// Indicates whether the searches collection is still loading or not.
        /// Defaults to false.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            internal set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    OnPropertyChanged("IsLoading");
                }
            }
        }

        /// <summary>
        /// Key under which searches are persisted and deleted; it is Guid.Empty before
        /// LoadFromContext runs.
        /// </summary>
        private Guid DatabaseID
        {
            get
            {
                return _database != null ? _database.ID : Guid.Empty;
            }
        }

        /// <summary>
        /// ANFiltersProvider calls this when this criteria becomes the selected one, so bindings
        /// re-read SearchCriteria without it being rebuilt.
        /// </summary>
        public void RaiseSearchCriteriaChanged()
        {
            OnPropertyChanged("SearchCriteria");
        }

        /// <summary>
        /// Loads the searches persisted in an AF database and reselects the current search.
        /// </summary>
        /// <param name="database">AF database where the searches are persisted.</param>
        /// <param name="serviceContext">Service context to use when communicating with Service.</param>
        /// <param name="cancellationToken">Token used to cancel the loading.</param>
        public void LoadFromContext(AFDatabase database, object serviceContext, CancellationToken cancellationToken)
        {
            // The database is stored and shared with the configuration view model before loading
            // starts, so persistence and the dialog use the new database.
            _database = database;
            SearchConfigurationViewModel.Database = _database;

            // Closes any open dialog, since its search belongs to the previous context.
            ModalVisibility = Visibility.Hidden;
            // Captured before the reload so the same search can be reselected by name afterwards.
            ANSearch currentSelectedSearch = SelectedSearch;
            try
            {
                // Captured on the calling thread, so the continuation updates bound properties on
                // that thread. The catch below sees only exceptions raised while setting up, not
                // failures inside the loading task.
                TaskScheduler foreground = TaskScheduler.FromCurrentSynchronizationContext();
                IsLoading = true;

                // The continuation is registered with the cancellation token, so a cancelled load
                // does not reselect anything or clear IsLoading.
                _searchCollection.LoadSearchesAsync(database, cancellationToken).ContinueWith(
                    (t) =>
                    {
                        if (!cancellationToken.IsCancellationRequested)
                        {
                            OnPropertyChanged("Searches");
                            // Matching is by DisplayName because the reloaded objects may differ.
                            // If no match is found, the previous object stays selected. The first
                            // search is chosen only when nothing was selected before.
                            if (currentSelectedSearch != null)
                            {
                                // if there is currently a display selected search, try to find the same search
                                // from the refreshed list of default/user searches and select it.
                                // Note that objects will be different depite having the same search name.
                                // Most of the time this will be the same object as the refreshed results are populated
                                // to any UI binding to the collection

                                var search = Searches.FirstOrDefault(g => g != null && g.DisplayName.Equals(currentSelectedSearch.DisplayName));
                                if (search != null)
                                {
                                    SelectedSearch = search;
                                }
                            }
                            else if (Searches.Any())
                            {
                                SelectedSearch = Searches.First();
                            }

                            IsLoading = false;
                        }

                    }, cancellationToken, TaskContinuationOptions.None, foreground);
            }
            catch (Exception)
            {
                IsLoading = false;
            }
        }

        #region Private methods

        private void DeleteSearch()
        {
            // Read-only searches are never deleted. The persisted copy is removed before the entry
            // is taken out of the collection.
            if (SelectedSearch != null && !SelectedSearch.IsReadOnly)
            {
                SelectedSearch.DeletePersistedSearch(DatabaseID);
                _searchCollection.DeleteSearch(SelectedSearch);
            }
        }

        /// <summary>
        /// Returns the localized base name if no search uses it. Otherwise any trailing digits are
        /// stripped off the base name and become the starting number and the zero-padded width, and
        /// the number is increased until the name is unused. For example, if the base name were
        /// "Search" and both "Search" and "Search1" existed, the width would be 1 and the result
        /// "Search2". With a base name "Name09", the start would be 9 with width 2, so "Name10" is
        /// tried first.
        /// </summary>
        private string GetSearchUniqueName()
        {
            int newNumberID = 0;
            int baseMultiplier = 1;
            int currentDigit = 0;

            string prefix = LocalizedResources.Search_SearchBaseName;

            var listOfNames = Searches.Select(s => s.DisplayName);

            if (listOfNames != null && listOfNames.Contains(prefix))
            {
                // Digits are read from the right, so each one is weighted by the next power of
                // ten. At least one character is always kept as the prefix.
                while (prefix.Length > 1 && Char.IsDigit(prefix[prefix.Length - 1]) == true)
                {
                    newNumberID += (prefix[prefix.Length - 1] - '0') * baseMultiplier;
                    baseMultiplier *= 10;
                    currentDigit++;

                    prefix = prefix.Substring(0, prefix.Length - 1);
                }

                // A base name without trailing digits still gets a width of one digit.
                if (currentDigit == 0)
                {
                    currentDigit = 1;
                }

                // Builds a format string such as "{0}{1:D2}". The D specifier zero-pads up to the
                // width, and longer numbers print in full.
                string formatString = "{0}{1:D" + currentDigit.ToString(CultureInfo.InvariantCulture) + "}";

                newNumberID++;
                string uniqueName = String.Format(CultureInfo.InvariantCulture, formatString, prefix, newNumberID);
                // Ends because the set of existing names is finite.
                while (listOfNames.Contains(uniqueName))
                {
                    newNumberID++;
                    uniqueName = String.Format(CultureInfo.InvariantCulture, formatString, prefix, newNumberID);
                }

                return uniqueName;
            }
            else
            {
                return prefix;
            }
        }
        #endregion
    }
}
