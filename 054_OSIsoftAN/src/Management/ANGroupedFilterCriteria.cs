using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using OSIsoft.AF;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// Search criteria based on filter types and filter groups with counts
    /// </summary>
    internal class ANGroupedFilterCriteria : ANNotifyPropertyChanged, IANFilterCriteria, IANGroupedFilterCriteriaLegacyInfo
    {
        private readonly List<IANFilterTypeViewModel> _filterTypes;
        private IANFilterTypeViewModel _selectedFilter;
        private ANFilteredGroup _selectedFilterGroup;
        private ANSearchCriteria _searchCriteria;
        private AFDatabase _database;

        /// <summary>
        /// The first filter type, or null when the list is empty, starts out selected; no filter
        /// group is selected until one is assigned.
        /// </summary>
        public ANGroupedFilterCriteria(ANSearchItemType itemType, IEnumerable<IANFilterTypeViewModel> filterTypes)
        {
            ItemType = itemType;
            _filterTypes = filterTypes.ToList();
            _selectedFilter = _filterTypes.FirstOrDefault();
        }

        /// <summary>
        /// An enumerator to the filter types
        /// </summary>
        public IEnumerable<IANFilterTypeViewModel> FilterTypes => _filterTypes;
        
        /// <summary>
        /// A reference to the selected filter type
        /// </summary>
        public IANFilterTypeViewModel SelectedFilterType
        {
            get { return _selectedFilter; }
            set
            {
                if (_selectedFilter != value)
                {
                    _selectedFilter = value;

                    OnPropertyChanged(nameof(SelectedFilterType));
                    // FilterGroups is derived from the selected type, so bindings to it must
                    // refresh whenever the type changes.
                    OnPropertyChanged(nameof(FilterGroups));
                }
            }
        }

        /// <summary>
        /// An enumerator to the filter groups it allows
        /// </summary>
        public IEnumerable<ANFilteredGroup> FilterGroups
        {
            get
            {
                // With no type or a type without groups, a single "all" group without a count is
                // offered, so the group list is never empty.
                if (SelectedFilterType == null || !SelectedFilterType.Groups.Any())
                    return new[] { ANFilteredGroup.AllFilterWithoutCount() };
                return SelectedFilterType.Groups;
            }
        }
        /// <summary>
        /// A reference to the currently selected filter group.
        /// </summary>
        public ANFilteredGroup SelectedFilterGroup
        {
            get { return _selectedFilterGroup; }
            set
            {
                if (_selectedFilterGroup != value)
                {
                    _selectedFilterGroup = value;

                    OnPropertyChanged(nameof(SelectedFilterGroup));

                    // Clearing the selection keeps the last SearchCriteria instead of building one
                    // from a null group.
                    if (_selectedFilterGroup == null)
                        return;

                    // The flag is true only for a type displayed as "Status" whose sole group
                    // searches all fields and carries a count of Int32.MinValue.
                    bool isAfterStatusMonitor = false;
                    if (SelectedFilterType != null && SelectedFilterType.DisplayName.Equals("Status") && SelectedFilterType.Groups.Count() == 1 && SelectedFilterType.Groups.FirstOrDefault().SearchCriterion.SearchField == ANSearchCriterion.Field.All && SelectedFilterType.Groups.FirstOrDefault().Count == Int32.MinValue)
                    {
                        isAfterStatusMonitor = true;
                    }

                    // Before LoadFromContext has supplied a database, the criteria carry
                    // Guid.Empty for both the system and the database ID.
                    SearchCriteria = new ANSearchCriteria(ItemType, _database == null ? Guid.Empty : _database.PISystem.ID, _database == null ? Guid.Empty : _database.ID,
                        _selectedFilterGroup.SearchCriterion, isAfterStatusMonitor);
                }
            }
        }

        /// <summary>
        /// The the item type
        /// </summary>
        public ANSearchItemType ItemType { get; private set; }

        /// <summary>
        /// The search criteria
        /// </summary>
        public ANSearchCriteria SearchCriteria
        {
            get { return _searchCriteria; }
            private set
            {
                if (_searchCriteria != value)
                {
                    _searchCriteria = value;
                    OnPropertyChanged(nameof(SearchCriteria));
                }
            }
        }

        /// <summary>
        /// Is true if the selected group's count is coming from a PI AF server that is below version 2.7.
        /// </summary>
        public bool SelectedFilterGroupCountIsFromBelowAF27
        {
            get
            {
                if (SelectedFilterGroup != null)
                {
                    // A group with no version information reports false.
                    if (SelectedFilterGroup.IsCountFromBelowAF27.HasValue)
                    {
                        return SelectedFilterGroup.IsCountFromBelowAF27.Value;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Allows to forcibly raise the SearchCriteriaChanged event
        /// </summary>
        /// <remarks>
        /// This is useful for example when the Search criteria is built from the filter groups
        /// but the search is also capped by a combobox (like the Template engine menu). The
        /// combobox doesn't have any impact on the counts and hence the filter window isn't 
        /// aware of this.
        /// </remarks>
        public void RaiseSearchCriteriaChanged()
        {
            OnPropertyChanged(nameof(SearchCriteria));
        }
        
        /// <summary>
        /// Reloads this object after establishing connection to the AF database
        /// </summary>
        /// <remarks>
        /// Reload the filter groups with updated counts
        /// </remarks>
        public void LoadFromContext(AFDatabase database, object serviceContext, CancellationToken cancellationToken)
        {
            // The database must be stored before any reload completes, because reselecting a group
            // rebuilds SearchCriteria from it.
            _database = database;

            // Continuations run on the caller's synchronization context, so this must be called
            // from the UI thread for property change events to reach bindings there.
            var scheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
            // The selection is captured before the reloads start, so a group selected while they
            // run is replaced by the captured one.
            var currentSelectedGroup = SelectedFilterGroup;
            foreach (var type in FilterTypes)
            {
                type.ReloadAsync(database, serviceContext, cancellationToken).ContinueWith(t =>
                {
                    // Only the selected type's reload refreshes the groups; other types reload
                    // their counts quietly, and a cancelled load changes nothing.
                    if (type.Equals(SelectedFilterType) && !cancellationToken.IsCancellationRequested)
                    {
                        OnPropertyChanged(nameof(FilterGroups));

                        // The reloaded groups are new objects, so the previous selection is found
                        // again by equality and reassigned to take the updated count.
                        var selectedGroup = FilterGroups.FirstOrDefault(g => g != null && g.Equals(currentSelectedGroup));
                        if (selectedGroup != null)
                        {
                            SelectedFilterGroup = selectedGroup;
                        }
                        else if (FilterGroups.Any())
                        {
                            SelectedFilterGroup = FilterGroups.First();
                        }
                        // Raised even when the group is unchanged and the setter returns early, so
                        // listeners search again with the new counts.
                        OnPropertyChanged(nameof(SearchCriteria));
                    }
                }, cancellationToken, System.Threading.Tasks.TaskContinuationOptions.None, scheduler);
            }
        }
    }
}
