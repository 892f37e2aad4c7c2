using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using OSIsoft.AF;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// The last node of the contacts tree: a search box that finds contacts of the PI system by name.
    /// </summary>
    public class ContactsSearchViewModel : ViewModelBase, ITreeNodeViewModel
    {
        public ContactsSearchViewModel(PISystem piSystem)
        {
            SearchBoxViewModel = new ContactsSearchBoxViewModel(piSystem);
        }

        public string Name
        {
            get { return LocalizedResources.N_ContactsSearch; }
        }

        public ImageSource Icon
        {
            get { return null; }
        }

        public ContactsSearchBoxViewModel SearchBoxViewModel { get; private set; }
    }

    /// <summary>
    /// Search text, search command and the contacts found.
    /// </summary>
    public class ContactsSearchBoxViewModel : ViewModelBase
    {
        /// <summary>At most this many contacts are listed.</summary>
        public const int MaxResults = 1000;

        private readonly PISystem _piSystem;
        private string _searchText;
        private ObservableCollection<AFContactItemViewModelBase> _searchResults;

        public ContactsSearchBoxViewModel(PISystem piSystem)
        {
            _piSystem = piSystem;
            SearchCommand = new DelegateCommand(o => Search(), o => _piSystem != null);
        }

        /// <summary>A name or name pattern (* and ? wildcards); empty finds all contacts.</summary>
        public string SearchText
        {
            get { return _searchText; }
            set { SetAndRaise(ref _searchText, value); }
        }

        public ICommand SearchCommand { get; private set; }

        /// <summary>The contacts found by the last search (null before the first one).</summary>
        public ObservableCollection<AFContactItemViewModelBase> SearchResults
        {
            get { return _searchResults; }
            private set { SetAndRaise(ref _searchResults, value); }
        }

        public void Search()
        {
            string query = string.IsNullOrWhiteSpace(SearchText) ? "*" : SearchText.Trim();
            var results = new ObservableCollection<AFContactItemViewModelBase>();
            foreach (AFContact contact in AFContact.FindContacts(_piSystem, query, AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, MaxResults))
            {
                results.Add(new ContactSearchResultViewModel(contact));
            }
            SearchResults = results;
        }

        private sealed class ContactSearchResultViewModel : AFContactItemViewModelBase
        {
            public ContactSearchResultViewModel(AFContact contact) : base(contact)
            { }
        }
    }
}
