/*
 * Couples a filter criteria provider with a paged items provider. When the filter's search
 * criteria change, the selection is cleared and the criteria are pushed to the paged provider,
 * which reloads. When a new page arrives, every item is attached to the shared selection manager
 * and the item and count notifications are raised again. The selection is either the checked items
 * or, with the search-criteria flag set, every item the filter finds, which is fetched in the
 * background. Enable and disable run asynchronously and send progress to OperationStatuses. The
 * recalculation view models are created lazily around this instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.Library;
using OSIsoft.AN.Service;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;
using OSIsoft.PINotifications.WCF;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// The Management navigator's screen: the items (analyses or notification rules) that the
    /// chosen filter finds, page by page, the user's selection of them (or all items matching the
    /// filter), the focused item, and the bulk operations on the selection (enable, disable,
    /// automatic recalculation, backfill and recalculation) with their progress.
    /// </summary>
    internal class ANAnalysesManagementViewModel : ANNotifyPropertyChanged
    {
        /// <summary>
        /// One object serves as the store of the selection (SelectedItems), as every item's
        /// SelectionTracker, and as the source of SelectionChanged.
        /// </summary>
        private readonly SelectionManager _selectionManager = new SelectionManager();
        private IANPagedItemsProvider _pagedItemsProvider;
        private IANFilterCriteriaProvider _filterCriteriaProvider;
        /// <summary>
        /// The current filter criteria; its PropertyChanged is subscribed only while it is current,
        /// swapped in SetFilterCriteria.
        /// </summary>
        private IANFilterCriteria _filterCriteria;
        private AFObject _focusedObject;
        private bool _isSearchCriteriaSelectionUsed;
        /// <summary>
        /// The number of enable or disable runs in flight, changed with Interlocked so overlapping
        /// runs count correctly.
        /// </summary>
        private int _statusUpdateOperationsPending;
        private ANAutomaticRecalculationViewModel _automaticRecalculation;
        private ANMultipleRecalculationConfigurationViewModel _recalculation;
        private ICommand _enableCommand;
        private ICommand _disableCommand;

        public ANAnalysesManagementViewModel(ANOperationStatusesViewModel operationStatuses, IANAnalysisServiceStatus serviceStatus, IANClientToManagerWCFContract client)
        {
            ServiceStatus = serviceStatus;
            Client = client;
            // Without a supplied statuses view model, a new one with its own progress aggregator
            // is built from the same service status and client.
            OperationStatuses = operationStatuses ?? new ANOperationStatusesViewModel(new ANProgressAggregator(), serviceStatus, client);
            // Every selection change re-raises SelectedCount and SelectedAnalysesChanged.
            _selectionManager.SelectionChanged += SelectionManager_SelectionChanged;
        }

        /// <summary>Raised when the filter's search criteria change (a new search runs).</summary>
        public event EventHandler SearchCriteriaChanged;

        /// <summary>Raised when the selected items change.</summary>
        public event EventHandler SelectedAnalysesChanged;

        /// <summary>Raised when an enable or disable of the selection has finished.</summary>
        public event EventHandler EnableOrDisableOperationStatusChanged;

        public IANAnalysisServiceStatus ServiceStatus { get; }

        public IANClientToManagerWCFContract Client { get; }

        public ANOperationStatusesViewModel OperationStatuses { get; }

        public IANAnalysisConfigurationNavigator ConfigurationNavigator { get; set; }

        public IClientToManagerWCFContract NotificationClient { get; set; }

        public IANNotificationServiceStatus NotificationServiceStatus { get; set; }

        public string CurrentUserName { get; set; }

        public IANPagedItemsProvider PagedItemsProvider
        {
            get
            {
                return _pagedItemsProvider;
            }
            set
            {
                // The old provider is unsubscribed first, so a replaced provider no longer
                // refreshes this screen and reassigning the same provider leaves a single handler.
                if (_pagedItemsProvider != null)
                {
                    _pagedItemsProvider.PropertyChanged -= PagedItemsProvider_PropertyChanged;
                }
                _pagedItemsProvider = value;
                if (_pagedItemsProvider != null)
                {
                    _pagedItemsProvider.PropertyChanged += PagedItemsProvider_PropertyChanged;
                }
                OnPropertyChanged(nameof(PagedItemsProvider));
                // Refreshes at once even for null, which yields no items and zero counts.
                RefreshItems();
            }
        }

        public IANFilterCriteriaProvider FilterCriteriaProvider
        {
            get
            {
                return _filterCriteriaProvider;
            }
            set
            {
                if (_filterCriteriaProvider != null)
                {
                    _filterCriteriaProvider.PropertyChanged -= FilterCriteriaProvider_PropertyChanged;
                }
                _filterCriteriaProvider = value;
                if (_filterCriteriaProvider != null)
                {
                    _filterCriteriaProvider.PropertyChanged += FilterCriteriaProvider_PropertyChanged;
                }
                // Assigning a provider reapplies its criteria immediately, which also resets the
                // selection; a null provider gives null criteria.
                SetFilterCriteria(_filterCriteriaProvider?.FilterCriteria);
            }
        }

        public ANSearchItemType ItemType
        {
            // Analysis is the default when no provider is set.
            get { return _filterCriteriaProvider?.ItemType ?? ANSearchItemType.Analysis; }
        }

        /// <summary>The item of a single selection in the grid, else null.</summary>
        public AFObject FocusedObject
        {
            get
            {
                return _focusedObject;
            }
            set
            {
                // Notifies only on an actual change.
                if (_focusedObject != value)
                {
                    _focusedObject = value;
                    OnPropertyChanged(nameof(FocusedObject));
                }
            }
        }

        public IEnumerable<IANSelectable> Items
        {
            // Empty rather than null when no provider or page is loaded.
            get { return _pagedItemsProvider?.PagedItems?.Items ?? Enumerable.Empty<IANSelectable>(); }
        }

        public ANCountInformation ItemsCount
        {
            // Zero counts, not approximate, when no page is loaded.
            get { return _pagedItemsProvider?.PagedItems?.ItemsCount ?? new ANCountInformation(0, 0, false); }
        }

        public IEnumerable<IANSelectable> SelectedItems
        {
            get { return _selectionManager; }
        }

        public IANSelectionTracker SelectionTracker
        {
            get { return _selectionManager; }
        }

        /// <summary>
        /// The number of selected items; with the "all matching the filter" choice, the filter's total.
        /// </summary>
        public ANCountInformation SelectedCount
        {
            get
            {
                // Example: with 40 items found and 3 checked, the flag set gives 40 of 40 with the
                // total's approximation flag; the flag unset gives 3 of 40, never approximate.
                return IsSearchCriteriaSelectionUsed
                    ? new ANCountInformation(ItemsCount.TotalCount, ItemsCount.TotalCount, ItemsCount.IsTotalCountApproximate)
                    : new ANCountInformation(_selectionManager.Count, ItemsCount.TotalCount, false);
            }
        }

        /// <summary>
        /// The criteria of the current filter: the operations run on all items matching them when
        /// IsSearchCriteriaSelectionUsed is set.
        /// </summary>
        public ANSearchCriteria SearchCriteriaSelection
        {
            get { return _filterCriteria?.SearchCriteria; }
        }

        public bool IsSearchCriteriaSelectionUsed
        {
            get
            {
                return _isSearchCriteriaSelectionUsed;
            }
            set
            {
                if (_isSearchCriteriaSelectionUsed != value)
                {
                    _isSearchCriteriaSelectionUsed = value;
                    OnPropertyChanged(nameof(IsSearchCriteriaSelectionUsed));
                    OnPropertyChanged(nameof(SelectedCount));
                    // Toggling the flag counts as a selection change for listeners.
                    SelectedAnalysesChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool StatusUpdateOperationsPending
        {
            get { return _statusUpdateOperationsPending > 0; }
        }

        public ANAutomaticRecalculationViewModel AutomaticRecalculation
        {
            // Created on the first read and then kept.
            get { return _automaticRecalculation ?? (_automaticRecalculation = new ANAutomaticRecalculationViewModel(this, OperationStatuses)); }
        }

        /// <summary>
        /// Backfill and recalculation of the selection; only with an analysis service.
        /// </summary>
        public ANMultipleRecalculationConfigurationViewModel Recalculation
        {
            get
            {
                // Stays null while Client or ServiceStatus is null, and creation is tried again on
                // each read.
                if (_recalculation == null && Client != null && ServiceStatus != null)
                {
                    _recalculation = new ANMultipleRecalculationConfigurationViewModel(this, Client, ServiceStatus, OperationStatuses);
                }
                return _recalculation;
            }
        }

        public ICommand EnableCommand
        {
            // Built once on the first read; the command can run only while CanSetStatus holds.
            get { return _enableCommand ?? (_enableCommand = new ANCommand(UI.LocalizedResources.N_EnableAnalysis, unused => SetStatusOfSelection(AFStatus.Enabled), (Func<object, bool>)(unused => CanSetStatus()))); }
        }

        public ICommand DisableCommand
        {
            get { return _disableCommand ?? (_disableCommand = new ANCommand(UI.LocalizedResources.N_DisableAnalysis, unused => SetStatusOfSelection(AFStatus.Disabled), (Func<object, bool>)(unused => CanSetStatus()))); }
        }

        /// <summary>
        /// Forgets the selection (a new database or search).
        /// </summary>
        public void ResetSelectionManager()
        {
            // The selection is cleared, the flag is turned off and the focus is dropped, each
            // raising its own notifications.
            _selectionManager.Clear();
            IsSearchCriteriaSelectionUsed = false;
            FocusedObject = null;
        }

        /// <summary>
        /// The operations' availability is asked again (the operations menu is opening).
        /// </summary>
        public void ResetValidations()
        {
            // Makes WPF ask every command's CanExecute again, so Enable and Disable re-evaluate
            // CanSetStatus.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// All items of type T that the current filter finds, not only the loaded page.
        /// </summary>
        public Task<IEnumerable<AFObject>> GetItemsToBeUpdatedImpl<T>() where T : AFObject, IAFNamedObject
        {
            // The criteria and database are read before Task.Run, so the background search uses
            // values read on the caller's thread.
            ANSearchCriteria criteria = SearchCriteriaSelection;
            // The database comes from the first loaded item.
            AFDatabase database = FindDatabase();
            // Returns an empty result when either value is missing; otherwise the finder runs
            // without cancellation and its items are materialized into a list.
            return Task.Run(() => database == null || criteria == null
                ? Enumerable.Empty<AFObject>()
                : ANUniversalFinder.FindItems<T>(criteria, CancellationToken.None, database).Items.Cast<AFObject>().ToList());
        }

        /// <summary>
        /// All analyses that the current filter finds, as view models of this screen.
        /// </summary>
        public async Task<IEnumerable<IANAnalysisViewable>> GetAllAnalysesPerSelectedSeachCriteria()
        {
            // The database view model comes from the first loaded analysis view; with none loaded,
            // no search runs.
            ANDatabase database = Items.OfType<ANAnalysisViewable>().FirstOrDefault()?.Database;
            if (database == null)
            {
                return Enumerable.Empty<IANAnalysisViewable>();
            }
            var analyses = await GetItemsToBeUpdatedImpl<AFAnalysis>();
            // Each found analysis is wrapped in a new view model that shares that database.
            return analyses.OfType<AFAnalysis>().Select(a => new ANAnalysisViewable(database, a)).ToList();
        }

        private bool CanSetStatus()
        {
            // Only for analyses, and only when something is checked or the whole filter is chosen.
            return ItemType == ANSearchItemType.Analysis && (IsSearchCriteriaSelectionUsed || _selectionManager.Count > 0);
        }

        /// <summary>
        /// Enables or disables the selected analyses (or all matching the filter) in the
        /// background, reports the progress and refreshes their status.
        /// </summary>
        private async void SetStatusOfSelection(AFStatus status)
        {
            // With the flag set, only the loaded page's views are refreshed afterwards, while the
            // status change goes to every analysis the filter finds.
            var viewables = IsSearchCriteriaSelectionUsed
                ? Items.OfType<ANAnalysisViewable>().ToList()
                : _selectionManager.OfType<ANAnalysisViewable>().ToList();
            // An explicit selection uses the views' own AF objects, without a search.
            IList<AFAnalysis> analyses = IsSearchCriteriaSelectionUsed
                ? (await GetItemsToBeUpdatedImpl<AFAnalysis>()).OfType<AFAnalysis>().ToList()
                : viewables.Select(v => v.AFObject).ToList();

            // The operation's name is the same text as the command's label.
            string operation = status == AFStatus.Enabled ? UI.LocalizedResources.N_EnableAnalysis : UI.LocalizedResources.N_DisableAnalysis;
            // Each run gets a new Guid and its start time, so its reports can be told apart in
            // OperationStatuses.
            var reportTemplate = new ANProgressReportTemplate(operation, Guid.NewGuid(), DateTime.Now, CurrentUserName);
            // Progress<T> calls OperationStatuses.Update on the synchronization context captured
            // here.
            var progress = new Progress<ANProgressReport>(OperationStatuses.Update);

            // Incremented before the await and decremented in finally, so the count drops again
            // even if the background call throws.
            Interlocked.Increment(ref _statusUpdateOperationsPending);
            try
            {
                ICollection<AFAnalysis> updated = await ANAnalysisViewable.SetStatusInBackground(analyses, status, reportTemplate, progress);
                // The views are refreshed using the set of analyses that the background call
                // reports as updated.
                ANAnalysisViewable.UpdateStatusinBulk(viewables, true, updated);
            }
            finally
            {
                Interlocked.Decrement(ref _statusUpdateOperationsPending);
                // Raised whether the run succeeded or threw.
                EnableOrDisableOperationStatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private AFDatabase FindDatabase()
        {
            // The database of the first loaded item that is an IANObject.
            return OSIsoft.AF.UI.AFHelper.GetDatabase(Items.OfType<IANObject>().FirstOrDefault()?.AFObject);
        }

        private void SetFilterCriteria(IANFilterCriteria filterCriteria)
        {
            if (_filterCriteria != null)
            {
                _filterCriteria.PropertyChanged -= FilterCriteria_PropertyChanged;
            }
            _filterCriteria = filterCriteria;
            if (_filterCriteria != null)
            {
                _filterCriteria.PropertyChanged += FilterCriteria_PropertyChanged;
            }
            // The criteria are applied even when null, which still resets the selection and raises
            // the notifications.
            ApplySearchCriteria();
        }

        /// <summary>
        /// The filter's criteria become the paged items' search; the selection starts afresh.
        /// </summary>
        private void ApplySearchCriteria()
        {
            ResetSelectionManager();
            // Without a provider or criteria nothing reloads, but the selection is still reset.
            if (_pagedItemsProvider != null && SearchCriteriaSelection != null)
            {
                _pagedItemsProvider.SearchCriteria = SearchCriteriaSelection;
                _pagedItemsProvider.Reload();
            }
            OnPropertyChanged(nameof(ItemType));
            OnPropertyChanged(nameof(SearchCriteriaSelection));
            SearchCriteriaChanged?.Invoke(this, EventArgs.Empty);
        }

        private void RefreshItems()
        {
            foreach (var item in Items)
            {
                // Every item gets the shared manager as its tracker, so checking an item in the
                // grid updates the selection.
                item.SelectionTracker = _selectionManager;
            }
            // The manager is handed the new page's items after they are attached.
            _selectionManager.UpdateSelections(Items);
            OnPropertyChanged(nameof(Items));
            OnPropertyChanged(nameof(ItemsCount));
            OnPropertyChanged(nameof(SelectedCount));
        }

        private void PagedItemsProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null property name means all properties changed, by the INotifyPropertyChanged
            // convention.
            if (e.PropertyName == null || e.PropertyName == nameof(IANPagedItemsProvider.PagedItems))
            {
                RefreshItems();
            }
        }

        private void FilterCriteriaProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of item type also re-reads the criteria, since ItemType and the criteria
            // come from the same provider.
            if (e.PropertyName == null || e.PropertyName == nameof(IANFilterCriteriaProvider.FilterCriteria) || e.PropertyName == nameof(IANFilterCriteriaProvider.ItemType))
            {
                SetFilterCriteria(_filterCriteriaProvider.FilterCriteria);
            }
        }

        private void FilterCriteria_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the search criteria triggers a new search; other criteria
            // properties are ignored.
            if (e.PropertyName == null || e.PropertyName == nameof(IANFilterCriteria.SearchCriteria))
            {
                ApplySearchCriteria();
            }
        }

        private void SelectionManager_SelectionChanged(object sender, EventArgs e)
        {
            // SelectedCount depends on the manager's count, so it is raised with every selection
            // change.
            OnPropertyChanged(nameof(SelectedCount));
            SelectedAnalysesChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
