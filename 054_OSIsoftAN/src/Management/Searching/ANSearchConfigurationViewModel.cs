using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using OSIsoft.AN.UI;
using System.Linq;
using OSIsoft.AN.WCF;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.Search;
namespace OSIsoft.AN.Management.Searching
{
    /// <summary>
    /// This class is a common model for searching using different serach tokens.
    /// </summary>
    partial class ANSearchConfigurationViewModel : ANNotifyPropertyChanged, IDataErrorInfo
    {
        #region Member fields

        ANSearch _search;
        IList<string> _searchNamesInUse;
        bool _isNewSearch;
        AFDatabase _database;
       

        #endregion

        #region Constructor



        public ANSearchConfigurationViewModel()
        {
            _searchNamesInUse = new List<string>();

            // A token can always be deleted. AddSearchCriteria gets its CanExecute rule from
            // CanAddSearchCriteria.
            DeleteSearchCriteriaCommand = new ANCommand(null, param => DeleteSearchCriteria(param), unused => true, this);
            AddSearchCriteriaCommand = new ANCommand(null, param => AddSearchCriteria(param), param => CanAddSearchCriteria(param as string), this);
        }

        #endregion

        #region Public Commands
        public ANCommand DeleteSearchCriteriaCommand { get; set; }
        public ANCommand AddSearchCriteriaCommand { get; set; }


        #endregion

        #region Properties
        public AFDatabase Database
        {
            get
            {
                return _database;
            }
            set
            {
                _database = value;

                // Setting the database reloads the criteria choices for its PI system. The PI
                // system passed is null when the database is null.
                RefreshCriteriaItems(_database?.PISystem);
            }
        }

        /// <summary>
        /// Search name which is what appears in the "load" dropdown and what appears twhen 
        /// we try to save an existing saved search
        /// Users can also type in a name, which would be set to "new" search name
        /// The search name must be unqiue but can only be specifed as a new name if IsNewSearch is true
        /// </summary>
        public string SearchName
        {
            get
            {
                return _search?.DisplayName;
            }
            set
            {
                // This setter assumes a Search has already been assigned, while the getter allows
                // a null one.
                if(_search.DisplayName!=value)
                {
                    _search.DisplayName = value;
                    OnPropertyChanged("SearchName");
                }
            }
        }

        //For save-as window and delete caption window
        public ANSearch Search
        {
            get
            {
                return _search;
            }
            set
            {
                // Every property derived from the search is raised here, so bindings update when
                // the whole search is swapped.
                _search = value;
                OnPropertyChanged("Search");
                OnPropertyChanged("SearchName");
                OnPropertyChanged("SearchTokens");
                OnPropertyChanged("AvailableSearchCriteriaToAdd");
                OnPropertyChanged("HasAvailableSearchCriteriaToAdd");
                OnPropertyChanged("HasAnySearchCriteriaAdded");
            }
        }


        /// <summary>
        /// true if the current serach is a new saved search
        /// false if the current serach is an existing
        /// </summary>
        public bool IsNewSearch
        {
            get
            {
                return _isNewSearch;
            }
            set
            {
                // This always raises the change event, even when the value is the same.
                _isNewSearch=value;
                OnPropertyChanged("IsNewSearch");
            }
        }

        /// <summary>
        /// Used to do validation for the search name
        /// </summary>
        public IList<string> SearchNamesInUse
        {
            get
            {
                return _searchNamesInUse;
            }           
            set
            {
                _searchNamesInUse = value;
                OnPropertyChanged("SearchNamesInUse");
            }
        }



        //For the tokens of the search that shows in the search explorer
        public ReadOnlyObservableCollection<ANSearchToken> SearchTokens
        {
            get
            {
                if (Search == null)
                {
                    return null;
                }

                return Search.SearchTokens;
            }
        }
        #endregion

        #region Public Read-Only Properties
        /// <summary>
        /// True if any "Search Criteria" choice can be added (if the user has already chosen all available choices,
        /// then the available property here would be false)
        /// </summary>
        public bool HasAvailableSearchCriteriaToAdd
        {
            get
            {
                
                    // Subclasses must set AvailableSearchCriteriaToAdd before this runs; otherwise
                    // it throws.
                    return AvailableSearchCriteriaToAdd.Count > 0;
                
            }
        }

    

        /// <summary>
        /// Indicates whether or not any search criteria has been added.  We can not save an empty search since an empty search returns
        /// all items and users could save that by accident.
        /// </summary>
        public bool HasAnySearchCriteriaAdded
        {
            get
            {
                if (SearchTokens != null)
                {
                    return SearchTokens.Count > 0;
                }
                return false;
            }
        }
        #endregion


        #region IDataErrorInfo Members

        string IDataErrorInfo.Error
        {
            get { return null; }
        }

        public string ErrorString { get; set; }


        string IDataErrorInfo.this[string propertyName]
        {
            get
            {
                // Only SearchName is validated. The name rule runs first, and then a
                // case-insensitive check against the names in use. ErrorString keeps the last
                // message, or null.
                if (propertyName == "SearchName")
                {
                    var nameRule = new NameRule(LocalizedResources.Search_SearchNameContainsInvalidCharacter, LocalizedResources.Search_SearchNameCannotBeEmpty);

                    ValidationResult result = nameRule.Validate(SearchName, CultureInfo.CurrentCulture);
                    if (!result.IsValid)
                    {
                        ErrorString = result.ErrorContent as string;
                        return ErrorString;
                    }

                    // Can't use a name that is already in use
                    if (SearchNamesInUse.Any(o => o.ToLowerInvariant() == SearchName.ToLowerInvariant()))
                    {

                        ErrorString = LocalizedResources.Search_SearchNameAlreadyExists;
                        return ErrorString;
                    }
                }


                ErrorString = null;
                return null;
            }
        }

        #endregion


        #region Protected Methods and Properties
        /// <summary>
        /// List of the  available search criteria choices that will show in the "search criteria choices dropdown"
        /// only includes choices that the user has not yet chosen (Thus, if user chose all available choices, the list would be empty)
        /// </summary>
        public virtual ObservableCollection<string> AvailableSearchCriteriaToAdd { get; set; }

        protected virtual void RefreshCriteriaItems(PISystem piSystem)
        {
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Method to remove a search criterion from search tokens list
        /// </summary>
        /// <param name="item"></param>
        void DeleteSearchCriteria(object item)
        {


            if (item is ANSearchToken)
            {
                // Changing the tokens changes which criteria are still available, so the dependent
                // properties are raised again.
                Search.RemoveSearchToken(item as ANSearchToken);
                OnPropertyChanged("AvailableSearchCriteriaToAdd");
                OnPropertyChanged("HasAvailableSearchCriteriaToAdd");
                OnPropertyChanged("HasAnySearchCriteriaAdded");
            }
        }
        /// <summary>
        /// Method to add a search criterion to search tokens list
        /// </summary>
        /// <param name="item"></param>
        void AddSearchCriteria(object item)
        {
            var searchString = item as String;
            if (!string.IsNullOrEmpty(searchString))
            {

                // The localized choice is turned into a token name. It is parsed first as an AF
                // search filter and then as an AN criterion field, and names that match neither
                // are ignored.
                var searchToken = ANSearchLocalizedStringHelper.ConvertLocalizedCriteriaToToken(searchString);

                ANSearchToken token = null;
                // Got a token to search for
                if (!string.IsNullOrEmpty(searchToken))
                {
                    AFSearchFilter f;
                    ANSearchCriterion.Field field;

                    if (Enum.TryParse(searchToken, out f))
                    {
                        token = CreateSearchToken(new AFSearchFilterToken(f, string.Empty, AFSearchOperator.Equal));

                    }
                    else if (Enum.TryParse(searchToken, out field))
                    {
                        token = CreateSearchToken(new ANSearchCriterion(field, string.Empty));
                    }


                    if (token != null)
                    {
                        Search.AddSearchToken(token);
                        OnPropertyChanged("AvailableSearchCriteriaToAdd");
                        OnPropertyChanged("HasAvailableSearchCriteriaToAdd");
                        OnPropertyChanged("HasAnySearchCriteriaAdded");
                    }
                }
            }
        }

        /// <summary>
        /// Checks if we can add the criteria the user chose
        /// e.g. The effective runtime status can only be added without other criterias
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        ValidationResult CanAddSearchCriteria(string criteria)
        {
            if (SearchTokens != null)
            {
            
                // The runtime status criterion must stand alone. It cannot be added once other
                // tokens exist, and once it is present nothing else can be added. When there is no
                // search, every choice is allowed.
                if (ANSearchLocalizedStringHelper.ConvertLocalizedCriteriaToToken(criteria) == ANSearchCriterion.Field.RuntimeStatus.ToString() && SearchTokens.Count > 0)
                {
                    //Can't combine this search attribute with other search attributes
                    return new ValidationResult(false, LocalizedResources.Search_CannotCombineOtherCriteriaWithStatus);
                }

                if (SearchTokens.FirstOrDefault(a => a.Name == LocalizedResources.Search_RuntimeStatusTokenName) != null)
                {
                    //Can't combine this search attribute with other search attributes
                    return new ValidationResult(false, LocalizedResources.Search_CannotCombineOtherCriteriaWithStatus);
                }
            }
            return ValidationResult.ValidResult;

        }
        #endregion
    }

}
