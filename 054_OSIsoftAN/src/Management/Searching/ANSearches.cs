using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;
using UserSettingsConstants = OSIsoft.AN.UI.UserSettingsConstants;

namespace OSIsoft.AN.Management.Searching
{
    /// <summary>
    /// Search manager, that contains a list of searches, and support for load/save
    /// </summary>
    internal class ANSearches : IANSearches
    {
        /// <summary>
        /// the list of searches
        /// </summary>
        private ObservableCollection<ANSearch> _searches;
        /// <summary>
        /// Decides which item type the default searches, the registry path and the loaded tokens
        /// belong to.
        /// </summary>
        private ANSearchItemType _searchType;

        /// <summary>
        /// the serializer for reading search tokens from strings.
        /// </summary>
        private static readonly ANDataIO.Serialization<ObservableCollection<ANSearchToken>> Serializer =
        ANDataIO.GetSerializer<ObservableCollection<ANSearchToken>>(ANDataIO.SerializerTypes.DataContract);

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes a new instance of the <see cref="ANSearches"/> class.
        /// </summary>
        /// <param name="type">The search type</param>
        public ANSearches(ANSearchItemType type)
        {
            _searchType = type;
            _searches = new ObservableCollection<ANSearch>();
        }

        /// <summary>
        /// Gets the searches
        /// </summary>
        public ReadOnlyObservableCollection<ANSearch> Searches
        {
            get
            {
                return new ReadOnlyObservableCollection<ANSearch>(_searches);
            }
        }

        internal ANSearchItemType SearchType
        {
            get
            {
                return _searchType;
            }
        }

        /// <summary>
        /// Return the registry persist name, according to the type of search
        /// </summary>
        /// <param name="type">The search type</param>
        /// <param name="dbId">The database id to which the searches belong</param>
        /// <returns>The persist name</returns>
        public static string GetPersistName(ANSearchItemType type, Guid dbId)
        {
            // Each item type and database gets its own registry subkey under the management UI
            // key, so saved searches never mix across databases.
            return UserSettingsConstants.UserSettingsRegistryKeys.ManagementUI + @"\" +
                   string.Format(UserSettingsConstants.UserSettingNames.Searches, type, dbId);
        }

        /// <summary>
        /// Add a new Search
        /// </summary>
        /// <param name="search">The search to add</param>
        public void AddSearch(ANSearch search)
        {
            if (search != null)
            {
                _searches.Add(search);
            }
        }

        /// <summary>
        /// Delete a search
        /// </summary>
        /// <param name="search">The search to delete</param>
        public void DeleteSearch(ANSearch search)
        {
            if (search != null)
            {
                _searches.Remove(search);
            }
        }

        /// <summary>
        /// Clear all searches
        /// </summary>
        /// <param name="dbID">The database id for which we want to clear all searches</param>
        /// <param name="clearFromStored">Whether we need to clear the registry or not</param>
        public void ClearAllSearches(Guid dbID, bool clearFromStored = false)
        {
            // Stored searches are deleted from the registry only when asked. By default only the
            // in-memory list is emptied.
            if (clearFromStored)
            {
                foreach (var s in _searches)
                {
                    s.DeletePersistedSearch(dbID);
                }
            }
            _searches.Clear();
        }

        /// <summary>
        /// Load Searches from registry
        /// </summary>
        /// <param name="db">The database object</param>
        /// <param name="cancellationToken">the cancellation token</param>
        public async Task LoadSearchesAsync(AFDatabase db, CancellationToken cancellationToken)
        {
            // With no database the empty GUID is used, and only the default searches load.
            Guid dbID = (db == null) ? Guid.Empty : db.ID;

            // Clears the list without touching the registry, then builds the defaults and reads
            // the registry in parallel.
            ClearAllSearches(dbID);
            var defaultSearchesTask = Task.Run(() => GetDefaultSearches());
            var storedSearchesTask = Task.Run<IEnumerable<ANSearch>>(() =>
            {
                try
                {
                    if (db == null)
                    {
                        return new ANSearch[] { };
                    }
                    // Sorting by display name gives stored searches in alphabetical order. A
                    // duplicate display name makes Add throw, and the catch below then drops all
                    // stored searches.
                    SortedDictionary<string, ANSearch> storedSearches = new SortedDictionary<string, ANSearch>();
                    string persistName = GetPersistName(_searchType, dbID);

                    // Checking first avoids creating an empty key, since CreateSubKey below would
                    // otherwise make one.
                    if (!UserSettings.RegistryKeyExists(persistName))
                    {
                        return new ANSearch[] { };
                    }

                    string registryKey = UserSettings.AFUICommonRegPath + @"\" + persistName;

                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(registryKey))
                    {
                        foreach (string valueName in key.GetValueNames())
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                return new ANSearch[] { };
                            }

                            string persistedSearchTokenString = key.GetValue(valueName) as string;

                            if (persistedSearchTokenString != null)
                            {
                                var serializationResult = Serializer.DeserializeFromString(persistedSearchTokenString);

                                // A value that fails to deserialize is skipped quietly, while the
                                // other saved searches still load.
                                if (serializationResult.IsGood)
                                {
                                    ANSearch savedSearch = new ANSearch(valueName, _searchType);

                                    foreach (var s in serializationResult.Deserialized)
                                    {
                                        // Tokens are stored without a database, so each one is
                                        // attached to the current one after reading.
                                        s.Database = db;
                                        savedSearch.AddSearchToken(s);
                                    }
                                    storedSearches.Add(savedSearch.DisplayName, savedSearch);
                                }
                            }
                        }
                        return storedSearches.Values;
                    }
                }
                catch (Exception e)
                {
                    _Logger.Error(e);
                }
                return new ANSearch[] { };
            });


            // Defaults are added before stored searches, so they always come first in the list.
            // Both are awaited back on the caller's context, which keeps changes to the observable
            // collection on that thread.
            var defaultSearches = await defaultSearchesTask;

            if (!cancellationToken.IsCancellationRequested && defaultSearches != null)
            {
                foreach (var search in defaultSearches)
                {
                    _searches.Add(search);
                }
            }

            var storedSearches = await storedSearchesTask;
            if (!cancellationToken.IsCancellationRequested && storedSearches != null)
            {
                foreach (var search in storedSearches)
                {
                    _searches.Add(search);
                }
            }
        }

        /// <summary>
        /// Get the default searches
        /// </summary>
        /// <returns>A list of default searches</returns>
        private IEnumerable<ANSearch> GetDefaultSearches()
        {
            // The "all" search is a name match with the wildcard "*".
            yield return new ANSearch(LocalizedResources.Search_All, _searchType, true)
                    .AddSearchToken(new NameSearchToken(new AFSearchFilterToken(AFSearchFilter.Name, @"*", AFSearchOperator.Equal), _searchType));
            yield return new ANSearch(LocalizedResources.Search_Enabled, _searchType, true)
                    .AddSearchToken(new EnabledDisabledSearchToken(new AFSearchFilterToken(AFSearchFilter.IsEnabled, AF.Analysis.AFStatus.Enabled.ToString(), AFSearchOperator.Equal), _searchType));
            yield return new ANSearch(LocalizedResources.Search_Disabled, _searchType, true)
                .AddSearchToken(new EnabledDisabledSearchToken(new AFSearchFilterToken(AFSearchFilter.IsEnabled, AF.Analysis.AFStatus.Disabled.ToString(), AFSearchOperator.Equal), _searchType));
        }
    }
}
