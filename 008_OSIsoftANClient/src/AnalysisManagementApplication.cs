/*
 * Holds the state behind the analysis and notification management views. This includes the filter
 * provider, the paged item provider, the view model and the service wrappers for one PI system.
 * Initialize rebuilds all of these when a different database is given, and reuses the service
 * wrappers while the PI system stays the same. One CancellationTokenSource is shared by all
 * background loads. CancelExistingTask replaces it and cancels the old one, and the page loaders
 * read the token through lambdas, so they always see the current one. The browser and viewer
 * controls are created lazily and bound to the current filter provider and view model.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.WCF;
using OSIsoft.AN.WCF;
using OSIsoft.AN.UI;
using OSIsoft.AN.Management;
using OSIsoft.AN.Service;
using OSIsoft.AN.Management.Notification;

namespace OSIsoft.AN.Client
{
    internal class AnalysisManagementApplication : IDisposable
    {
        /// <summary>
        /// Any lets ConfigureFilterProvider pick the provider type per database. GroupedFilterOnly
        /// fixes the grouped provider. MultiFilterOnly keeps the multi-criteria provider chosen in
        /// the constructor, because only Any switches it later.
        /// </summary>
        internal enum FilterType
        {
            Any,
            GroupedFilterOnly,
            MultiFilterOnly
        }

        private readonly Func<PISystem, IANAnalysisApplicationServices> _analysisServicesProvider;
        private readonly Func<PISystem, IANNotificationApplicationServices> _notificationServicesProvider;
        private readonly FilterType _filterTypeToUse;
        private ANFiltersProvider _filtersProvider;
        private ANPagedItemsProvider _pagedItemsProvider;
        private ANAnalysesManagementViewModel _analysesManagementViewModel;
        private IANAnalysisApplicationServices _analysisServices;
        private IANNotificationApplicationServices _notificationServices;
        private ANDatabase _database;
        private CancellationTokenSource _currentCancelTokenSrc;
        private ANFilterViewSelection _filterView;
        private ANAnalysesManagementView _managementView;
        private bool _supportsNewSearch;

        /// <summary>
        /// Notification services are created only when the PI system supports notification service
        /// status calls; otherwise the provider returns null, which is why the notification members
        /// are accessed with null checks.
        /// </summary>
        public AnalysisManagementApplication()
            : this(system => new AnalysisApplicationServices(system), 
                system => (!SupportsNotificationService(system) ? null : new NotificationApplicationServices(system)),
                FilterType.Any)
        {
        }

        internal AnalysisManagementApplication(
            Func<PISystem, IANAnalysisApplicationServices> analysisServicesProvider,
            Func<PISystem, IANNotificationApplicationServices> notificationServicesProvider,
            FilterType filterType = FilterType.Any)
        {
            _analysisServicesProvider = analysisServicesProvider;
            _notificationServicesProvider = notificationServicesProvider;
            _currentCancelTokenSrc = new CancellationTokenSource();
            _filterTypeToUse = filterType;

            if (_filterTypeToUse == FilterType.GroupedFilterOnly)
            {
                _filtersProvider = new ANGroupedFiltersProvider();
                // At construction no database is set, so SupportsNotifications evaluates to false
                // here; ConfigureFilterProvider recomputes it after Initialize.
                _filtersProvider.SupportsNotifications = SupportsNotifications;
                _filtersProvider.SupportsNewSearch = false;
                _supportsNewSearch = false;
            }
            else
            {
                _filtersProvider = new ANMultipleFilterCriteriaProvider(system => SupportsNotificationService(system));
                _filtersProvider.SupportsNotifications = SupportsNotifications;
                _filtersProvider.SupportsNewSearch = true;
                _supportsNewSearch = true;
            }

            // This placeholder view model has no service status or client; Initialize replaces it
            // once a database is known.
            _analysesManagementViewModel = new ANAnalysesManagementViewModel(null, null, null)
            {
                FilterCriteriaProvider = _filtersProvider
            };
            _analysesManagementViewModel.SearchCriteriaChanged += SearchCriteriaSelectionChangedHandle;
            _analysesManagementViewModel.PropertyChanged += PropertyChangedHandler;
        }

        public event EventHandler FocusedItemChanged;

        public ANAnalysesManagementViewModel ViewModel
        {
            get { return _analysesManagementViewModel; }
        }

        public Control BrowserControl
        {
            get
            {
                // Created on first access and bound to the filter provider current at that time;
                // ConfigureFilterProvider rebinds it if the provider is replaced later.
                if(_filterView == null)
                {
                    _filterView = new ANFilterViewSelection()
                    {
                        DataContext = _filtersProvider
                    };
                }

                return _filterView;
            }
        }

        public Control ViewerControl
        {
            get
            {
                if (_managementView == null)
                {
                    _managementView = new ANAnalysesManagementView()
                    {
                        DataContext = _analysesManagementViewModel
                    };
                }

                return _managementView;
            }
        }

        
        public IANAnalysisApplicationServices AnalysisApplicationServices
        {
            get { return _analysisServices; }
        }

        public IANNotificationApplicationServices NotificationApplicationServices
        {
            get { return _notificationServices; }
        }

        public IANAnalysisConfigurationNavigator Navigator
        {
            get; set;
        }

        public IANSearchItemTypeChanged FiltersProvider
        {
            get { return _filtersProvider; }
        }

        public bool IsMinimumAFServerForNotification
        {
            get
            {
                // Null propagation passes a null version when no database has been initialized.
                return ANNotificationHelper.IsMinimumAFServerForNotification(_database?.PISystem?.ServerVersion?.Version);
            }
        }

        private bool IsNotificationsFeatureSupported
        {
            get
            {
                if (_database == null || _database.AFObject == null || _database.AFObject.PISystem == null)
                {
                    return false;
                }

                return ANNotificationHelper.SupportsNotificationRules(_database.AFObject.PISystem);
            }
        }

        private bool SupportsNotifications
        {
            get
            {
                // Both the notification-rule feature of the PI system and a minimum AF server
                // version are required.
                return IsNotificationsFeatureSupported && IsMinimumAFServerForNotification;
            }
        }

        public void Initialize(AFDatabase database)
        {
            // Cancels loads started for the previous database before anything is rebuilt; a null
            // or unchanged database only gets this cancellation.
            CancelExistingTask();
            if (database != null)
            {
                if ((_database == null) || (_database.AFObject != database))
                {
                    // Services must exist first: the ANDatabase wrapper takes their status and
                    // client, ConfigureFilterProvider queries the wrapper's validator, and
                    // ReloadFilters passes the analysis services to analysis criteria.
                    InitializeAnalysisServices(database);
                    InitializeNotificationServices(database);
                    // The old wrapper's client and status belong to _analysisServices (kept for the
                    // same PI system), so only the configuration provider it made is released.
                    (_database?.ServiceConfigurationProvider as IDisposable)?.Dispose();
                    _database = new ANDatabase(database, _analysisServices.ServiceStatus, _analysisServices.Client);
                    ConfigureFilterProvider();
                    ReloadFilters(database);
                    SetupPagedItemsProviders();

                    // Handlers are detached from the old view model so it stops raising focus and
                    // search events after it is replaced.
                    _analysesManagementViewModel.SearchCriteriaChanged -= SearchCriteriaSelectionChangedHandle;
                    _analysesManagementViewModel.PropertyChanged -= PropertyChangedHandler;
                    _analysesManagementViewModel = new ANAnalysesManagementViewModel(null, _analysisServices.ServiceStatus, _analysisServices.Client)
                    {
                        PagedItemsProvider = _pagedItemsProvider,
                        FilterCriteriaProvider = _filtersProvider,
                        ConfigurationNavigator = Navigator,
                        NotificationClient = _notificationServices?.Client as IClientToManagerWCFContract,
                        NotificationServiceStatus = _notificationServices?.ServiceStatus,
                        CurrentUserName = database.PISystem.CurrentUserName
                    };
                    _analysesManagementViewModel.SearchCriteriaChanged += SearchCriteriaSelectionChangedHandle;
                    _analysesManagementViewModel.PropertyChanged += PropertyChangedHandler;
                    // Reading ViewerControl creates the view if needed, so the viewer is always
                    // bound to the newest view model.
                    ViewerControl.DataContext = _analysesManagementViewModel;
                }
            }
        }

        public void RefreshServiceInformation()
        {
            // The status requests below use the fresh token, so an earlier refresh still in
            // progress is cancelled rather than doubled.
            CancelExistingTask();
            // update analysis runtime status
            _analysisServices?.ServiceStatus.RequestUpdate(_currentCancelTokenSrc.Token);
            // update notification runtime status
            _notificationServices?.ServiceStatus.RequestUpdate(_currentCancelTokenSrc.Token);
            // reload any data in the management view
            _analysesManagementViewModel.ResetSelectionManager();
            // With no database yet, null is passed and ReloadFilters does nothing.
            ReloadFilters(_database?.AFObject);
        }

        public void DeferObjectStateUpdates()
        {
            // tell the analysis service that we are no longer concerned with object states
            _analysisServices?.ServiceStatus.DeferObjectStateUpdates(_currentCancelTokenSrc.Token);
            // also tell the notification service that we are no longer concerned with object states
            _notificationServices?.ServiceStatus.DeferObjectStateUpdates(_currentCancelTokenSrc.Token);
        }

        public void UpdateServiceInformation()
        {
            // Only cancels pending work; fresh data comes from the Initialize or
            // RefreshServiceInformation call that follows in OnSelected.
            CancelExistingTask();
        }

        #region IDisposable Members
        public void Dispose()
        {
            // Cancelling first lets in-flight loads observe cancellation before the objects they
            // use are disposed; the source itself is disposed last.
            if (_currentCancelTokenSrc != null)
            {
                _currentCancelTokenSrc.Cancel();
            }

            if (_database != null)
            {
                _database.Dispose();
                _database = null;
            }
             
            if (_analysisServices != null)
            {
                _analysisServices.Dispose();
                _analysisServices = null;
            }

            if (_notificationServices != null)
            {
                _notificationServices.Dispose();
                _notificationServices = null;
            }

            if (_currentCancelTokenSrc != null)
            {
                _currentCancelTokenSrc.Dispose();
                _currentCancelTokenSrc = null;
            }
        }
        #endregion

        private static bool SupportsNotificationService(PISystem piSystem)
        {
            return new ANConfigurationValidator()
                .SupportsNotificationServiceStatusCalls(new ANPISystem(piSystem));
        }

        private void SearchCriteriaSelectionChangedHandle(object sender, EventArgs e)
        {
            CancelExistingTask();
        }

        private void InitializeAnalysisServices(AFDatabase database)
        {
            // Existing services are reused when the PI system ID matches; otherwise they are
            // disposed and rebuilt through the provider function.
            if ((_analysisServices == null) 
                || (_analysisServices.GlobalConfiguration.PISystemID != database.PISystem.ID))
            {
                if (_analysisServices != null)
                {
                    _analysisServices.Dispose();
                }

                _analysisServices = _analysisServicesProvider(database.PISystem);
            }

            // Runs for reused services too, so listeners registered for the previous database are
            // dropped.
            _analysisServices.ServiceStatus.RemoveAllAnalysisStateListeners();
        }

        private void InitializeNotificationServices(AFDatabase database)
        {
            // If the global configuration or its PI system is null, the comparison is with null,
            // so it counts as different and the services are recreated.
            if (_notificationServices == null
                || _notificationServices.GlobalConfiguration?.PISystem?.ID != database.PISystem.ID)
            {
                if (_notificationServices != null)
                {
                    _notificationServices.Dispose();
                }

                _notificationServices = _notificationServicesProvider(database.PISystem);
            }
            // The provider may return null for systems without notification support, hence the
            // null checks.
            _notificationServices?.ServiceStatus?.RemoveAllStateListeners();
        }

        private void SetupPagedItemsProviders()
        {
            if (_analysesManagementViewModel != null)
            {
                // Page loaders of the outgoing provider are cleared, and the old view model's
                // references are nulled, so the stale view shows no items from the previous
                // database.
                if (_analysesManagementViewModel.PagedItemsProvider != null
                    && _analysesManagementViewModel.PagedItemsProvider.RegisteredPageLoaders != null)
                {
                    foreach (var pageLoader in _pagedItemsProvider.RegisteredPageLoaders)
                    {
                        pageLoader.ClearItems();
                    }
                }
                _analysesManagementViewModel.PagedItemsProvider = null;
                _analysesManagementViewModel.FilterCriteriaProvider = null;
            }

            // Lambdas read the fields when called, not when created, so later token swaps and
            // database changes reach the loaders without rebuilding them.
            _pagedItemsProvider = new ANPagedItemsProvider(() => _currentCancelTokenSrc.Token);


            // Two loaders are registered: one for analyses and one for notification rules; both
            // share the same token source and new-search flag.
            _pagedItemsProvider.AddPageLoader(new Management.Analysis.ANAnalysisPageLoader(
                () => _database,
                () => _analysisServices.Client as IANClientToManagerWCFContract,
                () => _currentCancelTokenSrc.Token,
                _supportsNewSearch));
            
            // Add the ANNotificationPageLoader
            _pagedItemsProvider.AddPageLoader(new Management.Notification.ANNotificationPageLoader(
                () => _database.AFObject,
                () => _notificationServices,
                () => _currentCancelTokenSrc.Token,
                _supportsNewSearch)
            );
        }

        private void ConfigureFilterProvider()
        {
            // Only Any mode adapts to the database. Example: the constructor set
            // _supportsNewSearch to true; if this database reports false, a grouped provider
            // replaces the multi-criteria one and the filter view is rebound to it.
            if (_filterTypeToUse == FilterType.Any)
            {
                //Check if the new saved search format is supported by this database
                bool searchSupported = _database.ConfigurationValidator.SupportsNewSearch(_database);

                if (_supportsNewSearch != searchSupported)
                {
                    _supportsNewSearch = searchSupported;
                    if (_supportsNewSearch)
                    {
                        _filtersProvider = new ANMultipleFilterCriteriaProvider(system => SupportsNotificationService(system));
                }
                    else
                    {
                        _filtersProvider = new ANGroupedFiltersProvider();
                    }

                    if (_filterView != null)
                    {
                        _filterView.DataContext = _filtersProvider;
                    }
                }

                // A provider created just above has not had its flags set, so they are all
                // assigned here after any switch.
                _filtersProvider.SupportsNewSearch = searchSupported;
            }

            _filtersProvider.SupportsNotifications = SupportsNotifications;
            if (_database != null)
            {
                _filtersProvider.IsConfigurationDB = _database.IsConfigDatabase;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private void ReloadFilters(AFDatabase database)
        {
            if (database != null && _filtersProvider != null)
            {
                // Analysis criteria get the analysis services as context; all other item types get
                // null.
                foreach (var filterCritera in _filtersProvider.RegisteredFilterCriteria)
                {
                    filterCritera.LoadFromContext(database,
                        filterCritera.ItemType == ANSearchItemType.Analysis ? _analysisServices as object : null,
                        _currentCancelTokenSrc.Token);
                }
            }
        }

        private void CancelExistingTask()
        {
            // The field is swapped before the old source is cancelled, so anything triggered by
            // the cancellation that reads the field gets the new, live token.
            CancellationTokenSource oldCancelTokenSrc = _currentCancelTokenSrc;
            _currentCancelTokenSrc = new CancellationTokenSource();
            if (oldCancelTokenSrc != null)
            {
                oldCancelTokenSrc.Cancel();
                oldCancelTokenSrc.Dispose();
            }
        }

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Only focus changes are relayed, as FocusedItemChanged for the hosting plug-in.
            if(e?.PropertyName == nameof(ANAnalysesManagementViewModel.FocusedObject))
            {
                FocusedItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
