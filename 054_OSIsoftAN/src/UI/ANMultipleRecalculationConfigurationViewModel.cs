/*
 * Backs a dialog that queues, and can cancel, recalculation or backfilling for several analyses at
 * once, chosen either as an explicit selection or through a search-criteria selection. It listens
 * to the management view model, the service connection status and an ANRecalculationServant. Each
 * time a setting or the selection changes, UpdateRecalculationItems runs: it rebuilds the time and
 * general error lists and, on older services or in ArchiveData mode, asks the servant to validate
 * the items. The servant reports every finished job through WorkCompleted, which fills
 * RecalculationItems, posts progress reports and clears the in-progress flags. The detected
 * service version decides which queue strategy, warning and limit applies.
 */
namespace OSIsoft.AN.UI
{
    using OSIsoft.AN.Library;
    using OSIsoft.AN.Management;
    using OSIsoft.AN.Service;
    using OSIsoft.AN.WCF;
    using OSIsoft.AF.Time;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.Windows.Input;

    internal class ANMultipleRecalculationConfigurationViewModel : ANNotifyPropertyChanged
    {
        /// <summary>
        /// Upper limit on the number of analyses in one request, checked only when
        /// IsClientSideValidationRequired is true. For example, 20001 selected analyses on such a
        /// service make IsValidNumberOfAnalysesSelected false, which blocks queueing and skips
        /// validation.
        /// </summary>
        internal const int MaximumMultipleBackfillCount = 20000;
        private readonly OSIsoft.AN.WCF.IANClientToManagerWCFContract _client;
        private readonly OSIsoft.AN.Service.IANAnalysisServiceStatus _serviceStatus;
        private readonly ANRecalculationServant _recalculationServant;
        private readonly OSIsoft.AN.Management.ANOperationStatusesViewModel _operationStatuses;
        private readonly ANLoadingCirclesViewModel _loadingCirclesViewModel = new ANLoadingCirclesViewModel();

        #region Private Data

        private string _informationText;
        private bool _isEFWarningAck;
        private bool _cancellationWarningAcknowledged;
        private RecalculationMode _replaceMode;
        private bool _connectedToService;
        private bool _serviceQueriesEnabled;
        private bool _isQueueInProgress;
        private bool _isCancelInProgress;
        private bool _isServiceWarningEnabled;
        private ValidatedTimeString _startTime = new ValidatedTimeString(ANBackFillTimeRange.InitialStartTime);
        private ValidatedTimeString _endTime = new ValidatedTimeString(ANBackFillTimeRange.InitialEndTime);
        private EndTimeOption _endTimeOption = EndTimeOption.Explicit;
        private ObservableCollection<ANRecalculationItemViewModel> _recalculationItems = new ObservableCollection<ANRecalculationItemViewModel>();
        private ObservableCollection<string> _startTimeErrors = new ObservableCollection<string>();
        private ObservableCollection<string> _endTimeErrors = new ObservableCollection<string>();
        private ObservableCollection<string> _generalErrors = new ObservableCollection<string>();
        /// <summary>
        /// Starts at the highest version the servant knows and stays there until
        /// UpdateServiceVersionAsync gets a non-null version. Until then every version-gated
        /// property acts as if the newest service were connected.
        /// </summary>
        private OSIsoft.AN.Service.ANServiceVersion _serviceVersion = ANRecalculationServant.MaxServiceVersion;
        /// <summary>
        /// The user's stored choice; RecalculateDependent hides it while CanRecalculateDependent is
        /// false.
        /// </summary>
        private bool _recalculateDependent;

        #endregion
        /// <summary>
        /// Throws through Validate.NotNull if any dependency is null. After wiring the selection,
        /// status and connection events and the servant's WorkCompleted event, it builds both
        /// commands. Each command is re-evaluated when the named property changes. InitialLoad is
        /// async void, so the constructor returns before the service version is known.
        /// </summary>
        public ANMultipleRecalculationConfigurationViewModel(OSIsoft.AN.Management.ANAnalysesManagementViewModel managementViewModel, OSIsoft.AN.WCF.IANClientToManagerWCFContract client, OSIsoft.AN.Service.IANAnalysisServiceStatus serviceStatus, OSIsoft.AN.Management.ANOperationStatusesViewModel operationStatuses)
        {
            Validate.NotNull(managementViewModel, nameof(managementViewModel));
            Validate.NotNull(client, nameof(client));
            Validate.NotNull(serviceStatus, nameof(serviceStatus));
            Validate.NotNull(operationStatuses, nameof(operationStatuses));

            ManagementViewModel = managementViewModel;
            ManagementViewModel.SelectedAnalysesChanged += SelectionManager_SelectionChanged;
            ManagementViewModel.EnableOrDisableOperationStatusChanged += ManagementViewModel_EnableOrDisableOperationStatusChanged;
            _operationStatuses = operationStatuses;
            _client = client;
            _serviceStatus = serviceStatus;
            _serviceStatus.ServiceConnectionStatusUpdated += ServiceStatus_ServiceConnectionStatusUpdated;
            // Reads the current state once, because the event only reports later changes.
            _connectedToService = _serviceStatus.ServiceConnectionStatus.IsConnected;

            _recalculationServant = new ANRecalculationServant(_client);
            _recalculationServant.WorkCompleted += RecalculationServant_WorkCompleted;

            QueueAnalysesCommand = new ANCommand("Queue",
                unused => QueueAnalysesForRecalculation(),
                unused => CanQueueRecalculations,
                this,
                new[] { nameof(CanQueueRecalculations) });

            CancelRecalculationCommand = new ANCommand("Cancel",
                _ => CancelAnalysesForRecalculation(),
                _ => CanCancelRecalculations(),
                this,
                new[] { nameof(CanCancelRecalculations) });

            InitialLoad();
        }

        /// <summary>
        /// Select-all mode gets the general wording, since the exact analyses are not loaded on the
        /// client.
        /// </summary>
        public string EFWarningMessage
        {
            get
            {
                if (IsSelectAllOptionEnabled)
                {
                    return LocalizedResources.P_GeneralEFWarningMessage;
                }

                return LocalizedResources.P_EFWarningMessage;
            }
        }
        public ANAnalysesManagementViewModel ManagementViewModel { get; private set; }

        /// <summary>
        /// Only the selected items that are analyses count; other selected item types are ignored.
        /// </summary>
        public IEnumerable<IANAnalysisViewable> Analyses => ManagementViewModel.SelectedItems.OfType<IANAnalysisViewable>();

        /// <summary>
        /// Setting a new value, even one equal to the old one, stops the spinner and rebuilds the
        /// items and errors, so an earlier validation result is discarded.
        /// </summary>
        public ValidatedTimeString StartTime
        {
            get { return _startTime; }
            set
            {
                _loadingCirclesViewModel.StopSpin();
                _startTime = value;
                OnPropertyChanged(nameof(StartTime));
                UpdateRecalculationItems();
            }
        }

        public EndTimeOption EndTimeOption
        {
            get { return _endTimeOption; }
            // Only a real change does anything. Switching to ArchiveData clears EndTime, and the
            // EndTime setter performs the rebuild, so both branches end in
            // UpdateRecalculationItems.
            set
            {
                if (_endTimeOption != value)
                {
                    _loadingCirclesViewModel.StopSpin();
                    _endTimeOption = value;

                    if (_endTimeOption == EndTimeOption.ArchiveData)
                    {
                        OnPropertyChanged(nameof(EndTimeOption));
                        EndTime = new ValidatedTimeString(string.Empty);
                    }
                    else
                    {
                        OnPropertyChanged(nameof(EndTimeOption));
                        UpdateRecalculationItems();
                    }
                }
            }
        }

        /// <summary>
        /// Unlike StartTime, this setter leaves the spinner running. It always rebuilds the items
        /// and errors, even when the value is unchanged.
        /// </summary>
        public ValidatedTimeString EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                OnPropertyChanged(nameof(EndTime));
                UpdateRecalculationItems();
            }
        }

        public RecalculationMode ReplaceMode
        {
            get { return _replaceMode; }
            // A changed mode refreshes the informational text and items through
            // OnReplaceModeChanged, then notifies the properties that depend on the mode. The EF
            // acknowledgement is recomputed even when the mode is unchanged.
            set
            {
                _loadingCirclesViewModel.StopSpin();
                if (_replaceMode != value)
                {
                    _replaceMode = value;
                    OnReplaceModeChanged();
                    OnPropertyChanged(nameof(ReplaceMode));
                    OnPropertyChanged(nameof(CanQueueRecalculations));
                    OnPropertyChanged(nameof(IsOldServiceWarningEnabled));
                    OnPropertyChanged(nameof(ShowWarningForEF));
                    OnPropertyChanged(nameof(RecalculateDependent));
                    OnPropertyChanged(nameof(CanRecalculateDependent));
                }

                OnWarningAcknowledgement();
            }  
        }

        /// <summary>
        /// Dependent recalculation needs Replace mode and a service at Analysis2017R2 or later.
        /// </summary>
        public bool CanRecalculateDependent => ReplaceMode == RecalculationMode.Replace && _serviceVersion >= ANServiceVersion.Analysis2017R2;

        public bool RecalculateDependent
        {
            get
            {
                // Masks the stored choice without erasing it. A user who ticks it and then
                // switches to backfill sees false; switching back to Replace shows true again.
                return _recalculateDependent && CanRecalculateDependent;
            }

            set
            {
                if (_recalculateDependent != value)
                {
                    _recalculateDependent = value;
                    OnPropertyChanged(nameof(RecalculateDependent));
                }
            }
        }

        /// <summary>
        /// Replacing the whole collection raises change notifications for the derived InvalidItems
        /// and IsEFItemsSelected as well.
        /// </summary>
        public ObservableCollection<ANRecalculationItemViewModel> RecalculationItems {
            get { return _recalculationItems; }
            set {
                _recalculationItems = value;
                OnPropertyChanged(nameof(RecalculationItems));
                OnPropertyChanged(nameof(InvalidItems));
                OnPropertyChanged(nameof(IsEFItemsSelected));
            }
        }

        /// <summary>
        /// Builds a new filtered copy on every read, so changes to it never reach
        /// RecalculationItems.
        /// </summary>
        public ObservableCollection<ANRecalculationItemViewModel> InvalidItems => new ObservableCollection<ANRecalculationItemViewModel>(RecalculationItems.Where(a => !a.IsValid));
        public ANLoadingCirclesViewModel LoadingCirclesViewModel { get { return _loadingCirclesViewModel; } }
        public ICommand QueueAnalysesCommand { get; private set; }
        public ICommand CancelRecalculationCommand { get; private set; }

        public bool ConnectedToService
        {
            get { return _connectedToService; }
            set
            {
                // The items are rebuilt before the notifications, because a lost connection makes
                // UpdateRecalculationItems skip every service query.
                if (_connectedToService != value)
                {
                    _connectedToService = value;
                    UpdateRecalculationItems();
                    OnPropertyChanged(nameof(ConnectedToService));
                    OnPropertyChanged(nameof(CanQueueRecalculations));
                    OnPropertyChanged(nameof(CanCancelRecalculations));
                }
            }
        }

        public string InformationalText
        {
            get { return _informationText; }
            set
            {
                if (_informationText!= value )
                {
                    _informationText = value;
                    OnPropertyChanged(nameof(InformationalText));
                }
            }
        }

        public bool ShowWarningForEF
        {
            // Shown only while connected, on Analysis2015R2 or later, in backfill mode, and when
            // event-frame items are involved, which is always assumed in select-all mode.
            get { return ConnectedToService && _serviceVersion >= ANServiceVersion.Analysis2015R2 && !IsRecalculateSelected && IsEFItemsSelected; }
        }

        public bool IsEFWarningAck
        {
            get { return _isEFWarningAck; }
            // Notifications are raised even when the value is unchanged, so the queue command is
            // re-evaluated on every write.
            set
            {
                if (_isEFWarningAck != value)
                {
                    _isEFWarningAck = value;
                }

                OnPropertyChanged(nameof(IsEFWarningAck));
                OnPropertyChanged(nameof(CanQueueRecalculations));
            }
        }

        public bool IsCancellationWarningAcknowledged
        {
            get { return _cancellationWarningAcknowledged; }
            set
            {
                // Only a change notifies, and it notifies CanCancelRecalculations, the cancel
                // command's trigger.
                if (_cancellationWarningAcknowledged != value)
                {
                    _cancellationWarningAcknowledged = value;
                    OnPropertyChanged(nameof(CanCancelRecalculations));
                }
            }
        }

        public bool IsValidNumberOfAnalysesSelected
        {
            get
            {
                // On services that validate server-side there is no client limit, so the answer is
                // always true there. In select-all mode the management view model's total count is
                // compared with the limit instead of the loaded selection.
                if (IsClientSideValidationRequired)
                {
                    if (IsSelectAllOptionEnabled)
                    {
                        return ManagementViewModel.ItemsCount.TotalCount <= MaximumMultipleBackfillCount;
                    }

                    return Analyses.Count() <= MaximumMultipleBackfillCount;
                }
                
                return true;
            }
        }

        public bool ServiceQueriesEnabled
        {
            get { return _serviceQueriesEnabled; }
            set
            {
                // Turning queries on, or writing the same value again, rebuilds the items; turning
                // them off still rebuilds the error lists but starts no validation.
                _loadingCirclesViewModel.StopSpin();
                _serviceQueriesEnabled = value;

                UpdateRecalculationItems();
                OnPropertyChanged(nameof(ServiceQueriesEnabled));
            }
        }
        public bool CanQueueRecalculations
        {
            get
            {
                // Every condition must hold. Any error message in the three lists, a missing
                // connection, too many analyses, an empty selection, the old-service warning or an
                // unacknowledged event-frame warning blocks queueing. For example, a start time in
                // the future puts one entry in StartTimeErrors and disables the Queue command.
                return !IsQueueInProgress
                && StartTimeErrors.Count == 0
                && EndTimeErrors.Count == 0
                && GeneralErrors.Count == 0
                && ConnectedToService
                && IsValidNumberOfAnalysesSelected
                && HasItemsSelected
                && !IsOldServiceWarningEnabled
                && IsEFWarningAck;
            }
        }

        /// <summary>
        /// The error lists are swapped for new collections rather than changed in place, so this
        /// setter is where CanQueueRecalculations gets notified.
        /// </summary>
        public ObservableCollection<string> StartTimeErrors
        {
            get { return _startTimeErrors; }
            set
            {
                _startTimeErrors = value;
                OnPropertyChanged(nameof(StartTimeErrors));
                OnPropertyChanged(nameof(CanQueueRecalculations));
            }
        }

        public ObservableCollection<string> EndTimeErrors
        {
            get { return _endTimeErrors; }
            set
            {
                _endTimeErrors = value;
                OnPropertyChanged(nameof(EndTimeErrors));
                OnPropertyChanged(nameof(CanQueueRecalculations));
            }
        }

        public ObservableCollection<string> GeneralErrors {
            get { return _generalErrors; }
            set {
                _generalErrors = value;
                OnPropertyChanged(nameof(GeneralErrors));
                OnPropertyChanged(nameof(CanQueueRecalculations));
            }
        }

        public bool IsOldServiceWarningEnabled
        {
            get { return _isServiceWarningEnabled; }
            set
            {
                // As with IsEFWarningAck, the notification is raised even when the value is
                // unchanged.
                if (value != _isServiceWarningEnabled)
                {
                    _isServiceWarningEnabled = value;
                }
                OnPropertyChanged(nameof(IsOldServiceWarningEnabled));
            }
        }

        public string UserName { get; set; }

        public bool ShowEndTimeOptions
        {
            get {
                // Only services at Analysis2014 or earlier show the end-time options.
                if (_serviceVersion <= ANServiceVersion.Analysis2014)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// In select-all mode this is true without checking, since the analyses are not loaded;
        /// otherwise the servant inspects the selection.
        /// </summary>
        internal bool IsEFItemsSelected => IsSelectAllOptionEnabled || ANRecalculationServant.AreEFItemsSelected(Analyses);
        internal ANServiceVersion ServiceVersion => _serviceVersion;

        /// <summary>
        /// Set when a queue request starts and cleared in WorkCompleted's QueueAnalyses case or in
        /// the bulk-loading failure path. While true it disables the Queue command.
        /// </summary>
        private bool IsQueueInProgress
        {
            get { return _isQueueInProgress; }
            set
            {
                if (_isQueueInProgress != value)
                {
                    _isQueueInProgress = value;
                    OnPropertyChanged(nameof(CanQueueRecalculations));
                }
            }
        }

        /// <summary>
        /// Set by CancelAnalysesForRecalculation and cleared only when the servant reports a
        /// CancelAnalyses result.
        /// </summary>
        private bool IsCancelInProgress
        {
            get { return _isCancelInProgress; }
            set
            {
                if (_isCancelInProgress != value)
                {
                    _isCancelInProgress = value;
                    OnPropertyChanged(nameof(CanCancelRecalculations));
                }
            }
        }

        private bool IsRecalculateSelected => ReplaceMode.Equals(RecalculationMode.Replace);

        /// <summary>
        /// On services that need client-side validation, only analyses that came back from
        /// validation count. Otherwise a non-empty selection, or select-all mode, is enough.
        /// </summary>
        private bool HasItemsSelected
        {
            get
            {
                if (IsClientSideValidationRequired)
                {
                    return RecalculationItems != null && RecalculationItems.Count > 0;
                }
                else
                {
                    return Analyses.Any() || IsSelectAllOptionEnabled;
                }
            }
        }

        private bool IsClientSideValidationRequired => _serviceVersion < ANServiceVersion.Analysis2014R2;
        private bool IsServiceBulkBackfillingSupported => _serviceVersion >= ANServiceVersion.Analysis2015;
        private bool IsServiceBulkRecalculationSupported => _serviceVersion >= ANServiceVersion.Analysis2015R2;
        private bool IsServiceBulkRecalculationCancellationSupported => _serviceVersion >= ANServiceVersion.Analysis2018;
        /// <summary>
        /// Select-all mode needs both the search-criteria flag and a non-null criteria object.
        /// </summary>
        private bool IsSelectAllOptionEnabled => ManagementViewModel.IsSearchCriteriaSelectionUsed && ManagementViewModel.SearchCriteriaSelection != null;

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads as backfill on Analysis2015 or later, or
        /// Replace on Analysis2015R2 or later.
        /// </summary>
        private bool IsServiceBulkOperationSupported
        {
            get
            {
                return
                    !IsRecalculateSelected && IsServiceBulkBackfillingSupported ||
                    IsRecalculateSelected && IsServiceBulkRecalculationSupported;
            }
        }

        /// <summary>
        /// The checks run in a fixed order, and the first failing one supplies the message. An
        /// unacknowledged warning fails with a null message, so nothing is shown until the user
        /// acknowledges. The other failures, in order, are no connection, a service older than
        /// Analysis2018, no selection and a cancel already running.
        /// </summary>
        internal ValidationResult CanCancelRecalculations()
        {
            if (!IsCancellationWarningAcknowledged)
            {
                return new ValidationResult(false, null);
            }

            if (!ConnectedToService)
            {
                return new ValidationResult(false, LocalizedResources.CannotConnectAnalysisService);
            }
            else if (!IsServiceBulkRecalculationCancellationSupported)
            {
                return new ValidationResult(false, LocalizedResources.InvalidAnalysisServiceVersionForBulkRecalculationCancellation);
            }
            else if (!HasItemsSelected)
            {
                return new ValidationResult(false, LocalizedResources.E_NoAnalysesSelected);
            }
            else if (IsCancelInProgress)
            {
                return new ValidationResult(false, LocalizedResources.N_CancellationInProgress);
            }

            return ValidationResult.ValidResult;
        }

        internal void CancelAnalysesForRecalculation()
        {
            // Checked again here because the method is internal and can be called without the
            // command.
            if (CanCancelRecalculations().IsValid)
            {
                // Set before the asynchronous call so a second click is refused until
                // WorkCompleted clears it.
                IsCancelInProgress = true;
                if (IsSelectAllOptionEnabled)
                {
                    _recalculationServant.CancelAnalysesForRecalculationAsync(ManagementViewModel.SearchCriteriaSelection);
                }
                else
                {
                    _recalculationServant.CancelAnalysesForRecalculationAsync(Analyses);
                }
            }
        }

        internal void QueueAnalysesForRecalculation()
        {
            // The method leaves silently when the command condition fails.
            if (CanQueueRecalculations)
            {
                // First case is for backfilling on older servers (3.4.8 or newer).
                if (IsClientSideValidationRequired)
                {
                    QueueRecalculation(QueueRecalculationStrategy.QueueRecalcWithValidation);
                }
                else
                {
                    // end-time is explicit
                    if (EndTimeOption == EndTimeOption.Explicit && StartTime.IsValid && EndTime.IsValid)
                    {
                        // 1. recalc, multiple, delete existing event frames, continue starting at end time, openEnded=no
                        // 2. backfill, multiple, delete existing event frames, continue starting at end time, openEnded=no
                        if (IsServiceBulkOperationSupported && IsSelectAllOptionEnabled)
                        {
                            // The service resolves the search criteria itself, so the analyses are
                            // not loaded on the client.
                            QueueRecalculation(QueueRecalculationStrategy.QueueRecalcBulkNoLoading);
                        }
                        else if (!IsServiceBulkOperationSupported && IsSelectAllOptionEnabled)
                        {
                            // The service cannot take criteria for this mode, so every matching
                            // analysis is loaded first and sent as a list.
                            QueueRecalculation(QueueRecalculationStrategy.QueueRecalcBulkWithLoading);
                        }
                        // 3. recalc, multiple, delete existing event frames, continue starting at end time, openEnded=no
                        // 4. backfill, multiple, delete existing event frames, continue starting at end time, openEnded=no
                        else
                        {
                            // Used for an explicit selection, whether or not the service handles
                            // bulk requests.
                            QueueRecalculation(QueueRecalculationStrategy.QueueRecalcNoValidation);
                        }
                    }
                    // end-time is none 
                    else
                    {
                        // Displaying error in status window as the (start-time or end-time) is not valid.
                        if (IsRecalculateSelected)
                        {
                            // No request is sent; a failed status with an unknown reason is posted
                            // instead.
                            _operationStatuses.Update(new ANProgressReport(LocalizedResources.N_FailedToQueueForRecalculation, LocalizedResources.Unknown, DateTime.Now, UserName, false) { ReportType = ANProgressReport.Type.QueueRecalculationOrBackfilling });
                        }
                        else
                        {
                            _operationStatuses.Update(new ANProgressReport(LocalizedResources.N_FailedToQueueForBackfilling, LocalizedResources.Unknown, DateTime.Now, UserName, false) { ReportType = ANProgressReport.Type.QueueRecalculationOrBackfilling });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The worker's own error takes precedence. Otherwise a tuple whose first item is false
        /// supplies its second item as the reason. A null result means no error.
        /// </summary>
        private static string InspectForErrors(RecalculationAsyncWorkerArguments args)
        {
            if (args.HasError)
            {
                return args.Error;
            }
            else if (args.RecalculationSetList != null && args.RecalculationSetList.ErrorWithReason != null && !args.RecalculationSetList.ErrorWithReason.Item1)
            {
               
                return args.RecalculationSetList.ErrorWithReason.Item2;
            }

            return null;
        }

        private static ANRecalculationItemViewModel CreateRecalculationItem(ANRecalculationItem item, IANAnalysisViewable anAnalysis, ANRecalculationMode mode)
        {
            string errorString = null;

            // An analysis that cannot be recalculated at all shows that reason, and its per-item
            // error list is then not consulted.
            if (!anAnalysis.RuntimeInformation.CanRecalculateAnalysis.IsValid)
            {
                errorString = anAnalysis.RuntimeInformation.CanRecalculateAnalysis.ErrorContent.ToString();
            }
            else if (item.ErrorList != null && item.ErrorList.Any())
            {
                errorString = ((IANErrorProvider)anAnalysis).GetErrorString(item.ErrorList);
            }

            // The validated time range comes back with both a universal and a local form; the item
            // shows the local one.
            return new ANRecalculationItemViewModel(anAnalysis)
            {
                StartTime = new ValidatedTimeString(item.TimeRange.StartTime.LocalTime),
                AnalysisErrorString = errorString,
                EndTime = new ValidatedTimeString(item.TimeRange.EndTime.LocalTime),
                Mode = mode
            };
        }

        private static ObservableCollection<ANRecalculationItemViewModel> CreateRecalculationItems(ANValidatedRecalculationSetList recalculationSetList, IEnumerable<IANAnalysisViewable> analyses)
        {
            ObservableCollection<ANRecalculationItemViewModel> retVal = new ObservableCollection<ANRecalculationItemViewModel>();

            // A null set list, null analyses or an empty analysis list gives an empty collection.
            if (recalculationSetList != null && analyses != null && analyses.Count() > 0)
            {
                Dictionary<Guid, IANAnalysisViewable> analysesById = new Dictionary<Guid, IANAnalysisViewable>();
                foreach (IANAnalysisViewable analysisItem in analyses)
                {
                    // Keyed by ID with the indexer, so a duplicate ID keeps the last analysis
                    // instead of throwing.
                    analysesById[analysisItem.ID] = analysisItem;
                }


                foreach (ANValidatedRecalculationSet validatedSet in recalculationSetList.Items)
                {
                    foreach (ANRecalculationItem recalculationItem in validatedSet.RecalculationItems)
                    {
                        IANAnalysisViewable analysis;
                        // Results whose ID matches no current analysis are dropped, and the output
                        // follows the set list's order, not the selection's.
                        if (analysesById.TryGetValue(recalculationItem.ID, out analysis))
                        {
                            retVal.Add(CreateRecalculationItem(recalculationItem, analysis, validatedSet.Mode));
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// The count picks the wording: 0 gives the plural text without a number, 1 the singular
        /// text, and any other value is formatted in. For example, 5 in Replace mode gives
        /// P_RecalculatingNAnalyses filled with 5; a negative count also reaches the default
        /// branch.
        /// </summary>
        private static string GetOperationName(int totalCount, RecalculationMode recalMode)
        {
            switch (totalCount)
            {
                case 0:
                    if (recalMode.Equals(RecalculationMode.Replace))
                    {
                        return LocalizedResources.N_RecalculatingAnalyses;
                    }
                    else
                    {
                        return LocalizedResources.N_BackfillingAnalyses;
                    }

                case 1:
                    if (recalMode.Equals(RecalculationMode.Replace))
                    {
                        return LocalizedResources.N_RecalculatingAnalysis;
                    }
                    else
                    {
                        return LocalizedResources.N_BackfillingAnalysis;
                    }

                default:
                    if (recalMode.Equals(RecalculationMode.Replace))
                    {
                        return string.Format(LocalizedResources.P_RecalculatingNAnalyses, totalCount);
                    }
                    else
                    {
                        return string.Format(LocalizedResources.P_BackfillingNAnalyses, totalCount);
                    }
            }
        }

        /// <summary>
        /// The acknowledgement is set first, with the default version, and the real version is then
        /// fetched without blocking the constructor.
        /// </summary>
        async private void InitialLoad()
        {
            OnWarningAcknowledgement();
            await UpdateServiceVersionAsync();
        }

        private void OnReplaceModeChanged()
        {
            // Cleared first, so any mode or version combination not matched below shows no text.
            InformationalText = null;
            if (IsRecalculateSelected)
            {
                if (_serviceVersion >= ANServiceVersion.Analysis2015R2)
                {
                    InformationalText = LocalizedResources.RecalculationDeleteMessage;
                }

                if (!IsServiceBulkRecalculationSupported)
                {
                    // The old-service warning is raised in Replace mode on services before
                    // Analysis2015R2, and it blocks queueing through CanQueueRecalculations.
                    IsOldServiceWarningEnabled = true;
                }
            }
            else
            {
                // Backfill never shows the old-service warning, so switching to backfill always
                // clears it.
                IsOldServiceWarningEnabled = false;
                if (_serviceVersion < ANServiceVersion.Analysis2014R2)
                {
                    InformationalText = LocalizedResources.BackfillGapsNotSupported;
                }
                else if (_serviceVersion >= ANServiceVersion.Analysis2014R2 && _serviceVersion < ANServiceVersion.Analysis2015R2)
                {
                    InformationalText = LocalizedResources.BackfillDeleteExistingEventFramesFor2015Version;
                }
            }

            UpdateRecalculationItems();
        }
        /// <summary>
        /// Replace mode needs no acknowledgement. In backfill mode the flag is true only when no
        /// event-frame warning is shown, so a visible warning must be ticked before the Queue
        /// command is enabled.
        /// </summary>
        private void OnWarningAcknowledgement()
        {
            if (IsRecalculateSelected)
            {
                IsEFWarningAck = true;
            }
            else
            {
                IsEFWarningAck = !ShowWarningForEF;
            }
        }

        private void QueueRecalculation(QueueRecalculationStrategy strategy)
        {
            switch (strategy)
            {
                case QueueRecalculationStrategy.QueueRecalcWithValidation:
                    // With nothing validated, no request is sent and IsQueueInProgress stays
                    // false.
                    if (RecalculationItems != null && RecalculationItems.Count > 0)
                    {
                        IsQueueInProgress = true;
                        _loadingCirclesViewModel.StartSpin();
                        // Sends the validated items with their own time ranges rather than the
                        // dialog's start and end times.
                        _recalculationServant.QueueValidatedAnalysesForRecalculationAsync(RecalculationItems, true, UserName);
                    }
                    break;

                case QueueRecalculationStrategy.QueueRecalcNoValidation:
                    // The spinner and the in-progress flag stay on until WorkCompleted reports the
                    // QueueAnalyses result.
                    IsQueueInProgress = true;
                    _loadingCirclesViewModel.StartSpin();
                    // Value is read without a check; the caller reaches this strategy only after
                    // StartTime.IsValid and EndTime.IsValid were true. Both times are sent as UTC.
                    _recalculationServant.QueueAnalysesForRecalculationAsync(
                        Analyses,
                        new AFTimeRange(StartTime.DateTime.Value.ToUniversalTime(), EndTime.DateTime.Value.ToUniversalTime()),
                        ReplaceMode, 
                        true, // delete existing event frames? true
                        UserName,
                        RecalculateDependent);
                    break;

                case QueueRecalculationStrategy.QueueRecalcBulkNoLoading:
                    IsQueueInProgress = true;
                    _loadingCirclesViewModel.StartSpin();
                    // The search criteria go to the service, which expands them into analyses.
                    _recalculationServant.QueueAnalysesForRecalculationAsync(
                        ManagementViewModel.SearchCriteriaSelection,
                        new AFTimeRange(StartTime.DateTime.Value.ToUniversalTime(), EndTime.DateTime.Value.ToUniversalTime()),
                        ReplaceMode,
                        true, // delete existing event frames? true
                        UserName,
                        RecalculateDependent);
                    break;

                case QueueRecalculationStrategy.QueueRecalcBulkWithLoading:
                    IsQueueInProgress = true;
                    _loadingCirclesViewModel.StartSpin();
                    // The analyses load on the thread pool. The continuation runs on the
                    // synchronization context of the calling thread, so this must be called from a
                    // thread that has one, such as the UI thread.
                    Task.Run(async () => { return (await ManagementViewModel.GetAllAnalysesPerSelectedSeachCriteria()).ToList(); })
                                .ContinueWith(t => 
                                {
                                    // On failure or cancellation no queue request is made, so the
                                    // flag and spinner must be reset here; WorkCompleted will not
                                    // run for this attempt.
                                    if (t.IsFaulted || t.IsCanceled)
                                    {
                                        IsQueueInProgress = false;
                                        _loadingCirclesViewModel.StopSpin();
                                        string failedName = IsRecalculateSelected ? LocalizedResources.N_FailedToQueueForRecalculation : LocalizedResources.N_FailedToQueueForBackfilling;
                                        string errorText = t.Exception != null ? t.Exception.GetBaseException().Message : LocalizedResources.Unknown;
                                        _operationStatuses.Update(new ANProgressReport(failedName, errorText, DateTime.Now, UserName, false) { ReportType = ANProgressReport.Type.QueueRecalculationOrBackfilling });
                                        return;
                                    }

                                    // Dependent recalculation is passed as false on this path,
                                    // whatever RecalculateDependent holds.
                                    _recalculationServant.QueueAnalysesForRecalculationAsync(
                                            t.Result,
                                            new AFTimeRange(StartTime.DateTime.Value.ToUniversalTime(), EndTime.DateTime.Value.ToUniversalTime()),
                                            ReplaceMode,
                                            true, // delete existing event frames? true
                                            UserName,
                                            false);
                                }, 
                                System.Threading.CancellationToken.None,
                                TaskContinuationOptions.HideScheduler, 
                                TaskScheduler.FromCurrentSynchronizationContext());
                    break;
            }
        }

        /// <summary>
        /// A null version, which can happen on a failed query, clears the informational text but
        /// keeps the previous version.
        /// </summary>
        async private Task UpdateServiceVersionAsync()
        {
            ANServiceVersion? serviceVersion = await _recalculationServant.GetVersionAsync();

            InformationalText = null;
            if (serviceVersion != null)
            {
                // The message is chosen from the new version and the current mode before
                // _serviceVersion is updated.
                if (serviceVersion < ANServiceVersion.Analysis2014)
                {
                    if (!IsRecalculateSelected)
                    {
                        InformationalText = LocalizedResources.BackfillGapsNotSupported;
                        OnPropertyChanged(nameof(ShowWarningForEF));
                    }
                }
                else if (serviceVersion == ANServiceVersion.Analysis2014)
                {
                    if (!IsRecalculateSelected)
                    {
                        InformationalText = LocalizedResources.BackfillGapsSupportedWillNotReplaceData;
                        OnPropertyChanged(nameof(ShowWarningForEF));
                    }
                }
                else if (serviceVersion >= ANServiceVersion.Analysis2014R2)
                {
                    if (!IsRecalculateSelected)
                    {
                        if (serviceVersion < ANServiceVersion.Analysis2015R2)
                        {
                            InformationalText = LocalizedResources.BackfillDeleteExistingEventFramesFor2015Version;
                        }
                    }
                    else
                    {
                        if (serviceVersion >= ANServiceVersion.Analysis2015R2)
                        {
                            InformationalText = LocalizedResources.RecalculationDeleteMessage;
                        }
                    }
                }


                // Stored only after the text is set; the notifications below make the
                // version-gated properties read the new value.
                _serviceVersion = serviceVersion.Value;
                OnPropertyChanged(nameof(ShowEndTimeOptions));
                OnPropertyChanged(nameof(IsValidNumberOfAnalysesSelected));
                OnPropertyChanged(nameof(EFWarningMessage));
                OnPropertyChanged(nameof(CanCancelRecalculations));
            }
        }

        /// <summary>
        /// A new selection can change the count limit, the event-frame warning and the cancel
        /// condition, so these are re-notified, the acknowledgement is recomputed and the items are
        /// rebuilt.
        /// </summary>
        private void SelectionManager_SelectionChanged(object sender, System.EventArgs e)
        {
            _loadingCirclesViewModel.StopSpin();
            OnPropertyChanged(nameof(IsValidNumberOfAnalysesSelected));
            OnPropertyChanged(nameof(IsOldServiceWarningEnabled));
            OnPropertyChanged(nameof(ShowWarningForEF));
            OnPropertyChanged(nameof(EFWarningMessage));
            OnPropertyChanged(nameof(CanCancelRecalculations));
            OnWarningAcknowledgement();
            UpdateRecalculationItems();
        }

        /// <summary>
        /// The management view model's status-update state feeds UpdateConfigurationErrors, so a
        /// change there rebuilds the errors.
        /// </summary>
        private void ManagementViewModel_EnableOrDisableOperationStatusChanged(object sender, System.EventArgs e)
        {
            UpdateRecalculationItems();
        }

        async private void ServiceStatus_ServiceConnectionStatusUpdated(object sender, System.EventArgs e)
        {
            // Setting this rebuilds the items before the version query, using the version known so
            // far.
            ConnectedToService = _serviceStatus.ServiceConnectionStatus.IsConnected;

            await UpdateServiceVersionAsync();

            // After a disconnect the servant may never report back, so the spinner is stopped
            // here.
            if (!ConnectedToService)
            {
                _loadingCirclesViewModel.StopSpin();
            }
        }

        /// <summary>
        /// Each list is rebuilt from scratch and assigned through its setter, so the Queue command
        /// is re-evaluated. Each time field reports at most one error, in order: empty, unparsable,
        /// then later than now. For example, a valid start time one hour ahead gives
        /// E_StartTimeAfterCurrentTime.
        /// </summary>
        private void UpdateConfigurationErrors()
        {
            ObservableCollection<string> startTimeErrors = new ObservableCollection<string>();

            if (string.IsNullOrEmpty(StartTime.TimeString))
            {
                startTimeErrors.Add(LocalizedResources.E_StartTimeMustBeSet);
            }
            else if (!StartTime.IsValid)
            {
                startTimeErrors.Add(LocalizedResources.E_InvalidStartTime);
            }
            else if (StartTime.DateTime > DateTime.Now)
            {
                startTimeErrors.Add(LocalizedResources.E_StartTimeAfterCurrentTime);
            }

            StartTimeErrors = startTimeErrors;

            ObservableCollection<string> endTimeErrors = new ObservableCollection<string>();
            // In ArchiveData mode the end time is empty on purpose, so it is not checked.
            if (EndTimeOption == EndTimeOption.Explicit)
            {
                if (string.IsNullOrEmpty(EndTime.TimeString))
                {
                    endTimeErrors.Add(LocalizedResources.E_EndTimeMustBeSet);
                }
                else if (!EndTime.IsValid)
                {
                    endTimeErrors.Add(LocalizedResources.E_InvalidEndTime);
                }
                else if (EndTime.DateTime > DateTime.Now)
                {
                    endTimeErrors.Add(LocalizedResources.E_EndTimeAfterCurrentTime);
                }
            }

            EndTimeErrors = endTimeErrors;

            ObservableCollection<string> generalErrors = new ObservableCollection<string>();
            if (!Analyses.Any() && !IsSelectAllOptionEnabled)
            {
                generalErrors.Add(LocalizedResources.E_NoAnalysesSelected);
            }

            // The order check runs only when both times parse. For example, a start of 10:00 and
            // an end of 09:00 adds E_StartTimeMustBeBeforeEndTime.
            if (StartTime.IsValid && EndTime.IsValid)
            {
                if (EndTime.DateTime < StartTime.DateTime)
                {
                    generalErrors.Add(LocalizedResources.E_StartTimeMustBeBeforeEndTime);
                }
            }

            // While statuses are being updated, queueing is blocked with a message matching the
            // current mode.
            if (ManagementViewModel.StatusUpdateOperationsPending)
            {
                if (IsRecalculateSelected)
                {
                    generalErrors.Add(LocalizedResources.E_UnableToRecalculateWhileStatusesAreBeingUpdated);
                }
                else
                {
                    generalErrors.Add(LocalizedResources.E_UnableToBackfillWhileStatusesAreBeingUpdated);
                }
            }

            GeneralErrors = generalErrors;
        }

        private void UpdateRecalculationItems()
        {
            // The old items are discarded before anything else, so a stale validation result never
            // remains after a setting changes.
            RecalculationItems = new ObservableCollection<ANRecalculationItemViewModel>();

            UpdateConfigurationErrors();

            // This event can get tied to quite a few methods. Don't get data if we can't get it.
            if (ServiceQueriesEnabled && ConnectedToService)
            {
                    // Make it contingent on AnalysisItems as it changes when service connection status changes
                if (Analyses.Any() || IsSelectAllOptionEnabled)
                {
                    if (IsValidNumberOfAnalysesSelected)
                    {
                        // A start time that did not parse leaves the list empty, and the error
                        // lists already explain why.
                        if (StartTime.DateTime != null)
                        {
                            // First case is for backfilling on older servers (3.4.8 or newer).
                            if (IsClientSideValidationRequired || EndTimeOption == EndTimeOption.ArchiveData)
                            {
                                IList<IANAnalysisViewable> analysesList = null;
                                if (IsSelectAllOptionEnabled)
                                {
                                    // In select-all mode the analyses are loaded on the thread
                                    // pool and validated on the calling thread's synchronization
                                    // context.
                                    _ = Task.Run(async () => { return await ManagementViewModel.GetAllAnalysesPerSelectedSeachCriteria(); })
                                                .ContinueWith(
                                                    t => { InitiateValidation(t.Result.ToList()); },
                                                    System.Threading.CancellationToken.None,
                                                    TaskContinuationOptions.HideScheduler,
                                                    TaskScheduler.FromCurrentSynchronizationContext());
                                }
                                else
                                {
                                    analysesList = Analyses.ToList();
                                    InitiateValidation(analysesList);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only starts a request; the result arrives in WorkCompleted as LoadAnalyses or
        /// VerifyTimeRange. An empty or null list does nothing, so the spinner is not started.
        /// </summary>
        private void InitiateValidation(IList<IANAnalysisViewable> analyses)
        {
            if (analyses != null && analyses.Count > 0)
            {
                DateTime startTime = StartTime.DateTime.Value.ToUniversalTime();
                if ( EndTimeOption == EndTimeOption.ArchiveData )
                {
                    _loadingCirclesViewModel.StartSpin();
                    // In ArchiveData mode the service works out each analysis's end time, so only
                    // the start time is sent.
                    _recalculationServant.GetRecalculationSetListWithValidationAsync(analyses, startTime);
                }
                else if (EndTimeOption == EndTimeOption.Explicit)
                {
                    // On newer services an explicit range is not checked here, matching
                    // UpdateRecalculationItems.
                    if (EndTime.DateTime.HasValue && IsClientSideValidationRequired)
                    {
                        _loadingCirclesViewModel.StartSpin();
                        _recalculationServant.ValidateTimeRangesAsync(analyses, startTime, EndTime.DateTime.Value.ToUniversalTime(), IsRecalculateSelected);
                    }
                }
            }
        }

        void RecalculationServant_WorkCompleted(object sender, RecalculationAsyncWorkerArguments e)
        {
            switch (e.TaskType)
            {
                case RecalculationAsyncWorkerTaskType.LoadAnalyses:
                case RecalculationAsyncWorkerTaskType.VerifyTimeRange:
                    // In select-all mode the analyses are reloaded to match the result IDs. If
                    // that load fails or is cancelled, the items stay empty, but the spinner still
                    // stops.
                    if (IsSelectAllOptionEnabled)
                    {
                        ManagementViewModel.GetAllAnalysesPerSelectedSeachCriteria().ContinueWith(t =>
                        {
                            if (!t.IsFaulted && !t.IsCanceled)
                            {
                                RecalculationItems = CreateRecalculationItems(e.RecalculationSetList, t.Result);
                                UpdateResponseErrors(e);
                            }
                            _loadingCirclesViewModel.StopSpin();
                        },
                        System.Threading.CancellationToken.None,
                        TaskContinuationOptions.HideScheduler,
                        TaskScheduler.FromCurrentSynchronizationContext());
                    }
                    else
                    {
                        // Matches the result against the current selection, which may have changed
                        // since the request was sent; IDs no longer selected are dropped.
                        RecalculationItems = CreateRecalculationItems(e.RecalculationSetList, Analyses);
                        UpdateResponseErrors(e);
                        _loadingCirclesViewModel.StopSpin();
                    }
                    break;

                case RecalculationAsyncWorkerTaskType.QueueAnalyses:
                    // A job ID means the request was accepted. A count of zero reports the job as
                    // already complete.
                    if (e.QueueResponse != null && e.QueueResponse.JobId != null)
                    {
                        Guid jobId = e.QueueResponse.JobId.Value;
                        int totalItemsQueued = e.QueueCount;
                        bool isComplete = (totalItemsQueued == 0);

                        // Uses the mode at the time of the reply, not necessarily the mode when
                        // the job was queued.
                        string operationName = GetOperationName(totalItemsQueued, ReplaceMode);
                        _operationStatuses.Update(new ANProgressReport(operationName, jobId, 0.0, DateTime.Now, UserName, isComplete) { ReportType = ANProgressReport.Type.QueueRecalculationOrBackfilling });
                    }
                    else if(e.HasError)
                    {
                        if (IsRecalculateSelected)
                        {
                            _operationStatuses.Update(new ANProgressReport(LocalizedResources.N_FailedToQueueForRecalculation, e.Error, DateTime.Now, UserName, false) { ReportType = ANProgressReport.Type.QueueRecalculationOrBackfilling });
                        }
                        else
                        {
                            _operationStatuses.Update(new ANProgressReport(LocalizedResources.N_FailedToQueueForBackfilling, e.Error, DateTime.Now, UserName, false) { ReportType = ANProgressReport.Type.QueueRecalculationOrBackfilling });
                        }
                    }

                    // Cleared for every queue reply, accepted or not, so the Queue command is
                    // enabled again.
                    IsQueueInProgress = false;
                    _loadingCirclesViewModel.StopSpin();
                    break;
                case RecalculationAsyncWorkerTaskType.CancelAnalyses:
                    // A status is posted only when the reply holds no queued job ID. A cancel job
                    // ID is reported as completed; otherwise an error becomes a failure report.
                    if (e.CancelResponse?.QueuedJobId == null)
                    {
                        if (e.CancelResponse?.CancelJobId != null)
                        {
                            Guid jobId = e.CancelResponse.CancelJobId.Value;
                            _operationStatuses.Update(new ANProgressReport(LocalizedResources.N_CancellingRecalculation, jobId, 0.0, DateTime.Now, UserName, true) { ReportType = ANProgressReport.Type.CancelRecalculationOrBackfilling });
                        }
                        else if(e.HasError)
                        {
                            _operationStatuses.Update(new ANProgressReport(LocalizedResources.N_FailedToCancelRecalculation, e.Error, DateTime.Now, UserName, false) { ReportType = ANProgressReport.Type.CancelRecalculationOrBackfilling});
                        }
                    }

                    // Cleared for every cancel reply, so the Cancel command can run again.
                    IsCancelInProgress = false;
                    break;
                default:
                    _loadingCirclesViewModel.StopSpin();
                    break;
            }
        }

        /// <summary>
        /// Replaces GeneralErrors, dropping the configuration errors built earlier, with the
        /// response error and a summary message. For example, three returned items that are all
        /// invalid add the "none can be recalculated" or "none can be backfilled" message; zero
        /// items add neither.
        /// </summary>
        private void UpdateResponseErrors(RecalculationAsyncWorkerArguments args)
        {
            ObservableCollection<string> generalErrors = new ObservableCollection<string>();
            string errString = InspectForErrors(args);
            if (!string.IsNullOrEmpty(errString))
            {
                generalErrors.Add(errString);
            }

            if (RecalculationItems.Count != 0 && RecalculationItems.Count == InvalidItems.Count)
            {
                if (IsRecalculateSelected)
                {
                    generalErrors.Add(LocalizedResources.E_NoneOfTheSelectedAnalysesCanBeRecalculated);
                }
                else
                {
                    generalErrors.Add(LocalizedResources.E_NoneOfTheSelectedAnalysesCanBeBackfilled);
                }
            }

            GeneralErrors = generalErrors;
        }

        /// <summary>
        /// How QueueRecalculation sends a request: validated items, an explicit list of analyses,
        /// analyses loaded from the search criteria first, or the criteria themselves.
        /// </summary>
        private enum QueueRecalculationStrategy
        {
            QueueRecalcWithValidation,
            QueueRecalcNoValidation,
            QueueRecalcBulkWithLoading,
            QueueRecalcBulkNoLoading
        }
    }
}
