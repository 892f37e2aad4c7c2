using OSIsoft.AN.Management;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;
using OSIsoft.AF.Analysis;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using OSIsoft.AF;
using OSIsoft.AN.Analysis;
using OSIsoft.AN.Library;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// View model behind the automatic recalculation controls; it reacts to selection changes on
    /// the management view model and turns enable or disable requests into background operations
    /// reported through the operation statuses.
    /// </summary>
    internal class ANAutomaticRecalculationViewModel : ANNotifyPropertyChanged
    {
        #region Private Members

        private bool _isTemplateWarningAck;
        private ANOperationStatusesViewModel _operationStatuses;
        private ANAnalysesManagementViewModel _managementViewModel;
        private ObservableCollection<string> _generalErrors = new ObservableCollection<string>();
        private ICommand _enableItemsCommand;
        private ICommand _disableItemsCommand;
        private IANConfigurationValidator _validator;

        #endregion

        #region Construction Methods

        public ANAutomaticRecalculationViewModel(ANAnalysesManagementViewModel managementViewModel, ANOperationStatusesViewModel operationStatuses)
        {
            Validate.NotNull<ANAnalysesManagementViewModel>(managementViewModel, "managementViewModel");
            Validate.NotNull<ANOperationStatusesViewModel>(operationStatuses, "operationStatuses");
            _managementViewModel = managementViewModel;
            // Subscribing here keeps warnings, errors and the acknowledgement in step with the
            // selection; nothing in this class removes the handler.
            _managementViewModel.SelectedAnalysesChanged += SelectionManager_SelectionChanged;
            _operationStatuses = operationStatuses;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Gets the operation name.
        /// </summary>
        /// <param name="enableAutoRec">if set to <c>true</c> [enable automatic rec].</param>
        /// <param name="count">The count.</param>
        /// <param name="itemTypeNamePlural">The item type name plural.</param>
        /// <returns></returns>
        private static string GetOperationName(bool enableAutoRec, int count, string itemTypeNamePlural)
        {
            // With a count above zero the items are already known, so the enabling or disabling
            // text is used; with zero the text says items are still being loaded.
            string operationName = string.Empty;
            if (enableAutoRec && count > 0)
            {
                operationName = LocalizedResources.P_EnablingAutoRecalcManagementItems;
            }
            else if (!enableAutoRec && count > 0)
            {
                operationName = LocalizedResources.P_DisablingAutoRecalcManagementItems;
            }
            else if (enableAutoRec)
            {
                operationName = string.Format(LocalizedResources.P_LoadingManagementItemsForEnablingAutoRecalc, itemTypeNamePlural);
            }
            else
            {
                operationName = string.Format(LocalizedResources.P_LoadingManagementItemsForDisablingAutoRecalc, itemTypeNamePlural);
            }
            return operationName;
        }

        private void OnWarningAcknowledgement()
        {
            // Any selection change clears the acknowledgement, so the user must acknowledge the
            // template warning again for the new selection.
            IsTemplateWarningAck = false;
        }

        /// <summary>
        /// Create the operations progress and get the items that needs automatic recalculation enabled/disabled.
        /// </summary>
        /// <typeparam name="T">AF Object being updated.</typeparam>
        /// <param name="enableAutoRec">if set to <c>true</c> [enable automatic rec].</param>
        /// <param name="id">The identifier.</param>
        /// <param name="submitTime">The submit time.</param>
        /// <returns>Items to be changed</returns>
        async private Task<IEnumerable<T>> CreateProgressAndGetItemsToBeUpdated<T>(bool enableAutoRec, Guid id, DateTime submitTime) where T : AFObject, IAFNamedObject
        {
            // Count is always zero here, so the select-all branch always reports the loading text
            // rather than the enabling or disabling text.
            int count = 0;

            IEnumerable<T> itemsToSetStatus = Enumerable.Empty<T>();

            if (IsSelectAllOptionEnabled)
            {
                string operation = GetOperationName(enableAutoRec, count, LocalizedResources.AnalysesLowerCase);
                ANProgressReportTemplate reportTemplate = new ANProgressReportTemplate(operation, id, submitTime, UserName);
                // The first report is shown before the possibly slow search-result load so the
                // user sees progress at 0 percent and can cancel.
                _operationStatuses.Update(new ANProgressReport(reportTemplate, 0.0));
                
                try
                {
                    var allItems = await ManagementViewModel.GetItemsToBeUpdatedImpl<T>();
                    // The cast with "as" yields null for any item that is not of type T; this
                    // sequence is lazy and is enumerated again by each caller.
                    itemsToSetStatus = allItems.Select((a) => a as T);
                    return itemsToSetStatus;
                }
                catch (Exception ex)
                {
                    // On failure the same operation id is reused, so the failure replaces the
                    // loading entry, and an empty sequence is returned so the caller updates
                    // nothing.
                    operation = LocalizedResources.FailedToLoadAnalyses;
                    _operationStatuses.Update(new ANProgressReport(operation, ex.Message, submitTime, UserName, id, true));
                    return itemsToSetStatus;
                }
            }
            else
            {
                // Analyses with event frame output are left out, which is why the event frame
                // information message is shown alongside.
                itemsToSetStatus = Analyses.Where(a => !a.AnalysisVerifier.HasEventFrameOutput).OfType<AFNamedObjectWrapper<T>>().ToList().Select((a) => a.AFObject);
            }

            return itemsToSetStatus;
        }
        #endregion

        #region Public Methods/Properties

        /// <summary>
        /// The warning message displayed to client
        /// </summary>
        /// <value>The warning message.</value>
        public static string WarningMessage
        {
            get
            {
                return LocalizedResources.P_TemplateWarningMessage;
            }
        }

        /// <summary>
        /// Gets the information message.
        /// </summary>
        /// <value>The information message.</value>
        public string InformationMessage
        {
            get
            {
                // With select-all the message covers the whole search result rather than only the
                // selected items.
                if (this.IsSelectAllOptionEnabled)
                {
                    return LocalizedResources.P_AutoRecAllEFWarningMessage;
                }
                else
                {
                    return LocalizedResources.P_AutoRecEFWarningMessage;
                }
            }
        }

        /// <summary>
        /// A command that sets recalculation to 'Enabled' for selected items.
        /// </summary>
        public ICommand EnableAutoRecalcCommand
        {
            get
            {
                if (_enableItemsCommand == null)
                {
                    // The can-execute delegate is tied to the CanEnableDisableAutoRecalculations
                    // property name, so the command re-queries when that property changes.
                    _enableItemsCommand = new ANCommand(null, async (_) => { await SetAutoRecalculationOfSelectedItemsInBackground(true); }, _ => CanEnableDisableAutoRecalculations, this, "CanEnableDisableAutoRecalculations");
                }
                return _enableItemsCommand;
            }
        }

        /// <summary>
        /// A command that sets recalculation to 'Disabled' for selected items.
        /// </summary>
        public ICommand DisableAutoRecalcCommand
        {
            get
            {
                if (_disableItemsCommand == null)
                {
                    _disableItemsCommand = new ANCommand(null, async (_) => { await SetAutoRecalculationOfSelectedItemsInBackground(false); }, _ => CanEnableDisableAutoRecalculations, this, "CanEnableDisableAutoRecalculations");
                }
                return _disableItemsCommand;
            }
        }

        /// <summary>
        /// The management view model.
        /// </summary>
        public ANAnalysesManagementViewModel ManagementViewModel
        {
            get
            {
                return _managementViewModel;
            }
        }

        /// <summary>
        /// Gets Analyses.
        /// </summary>
        public IEnumerable<IANAnalysisViewable> Analyses
        {
            get { return ManagementViewModel.SelectedItems.OfType<IANAnalysisViewable>(); }
        }

        /// <summary>
        /// Gets the name of the current user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user acknowledged the template warning.
        /// </summary>
        public bool IsTemplateWarningAck
        {
            get
            {
                return _isTemplateWarningAck;
            }
            set
            {
                // Change notifications are raised even when the value is unchanged, so bindings
                // refresh on every set.
                if (_isTemplateWarningAck != value)
                {
                    _isTemplateWarningAck = value;
                }
                OnPropertyChanged("IsTemplateWarningAck");
                OnPropertyChanged("CanEnableDisableAutoRecalculations");
            }
        }

        /// <summary>
        /// Gets a value indicating whether to display a warning.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show warning]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowWarning
        {
            get
            {
                // Errors take priority: while any general error exists, neither the warning nor
                // the information panel is shown.
                if (GeneralErrors.Count > 0)
                {
                    return false;
                }

                if (IsSelectAllOptionEnabled || ShowTemplateWarning)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to display an information.
        /// </summary>
        public bool ShowInfo
        {
            get
            {
                if (GeneralErrors.Count > 0)
                {
                    return false;
                }

                if (IsSelectAllOptionEnabled || IsEFItemsSelected)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether to display the template warning.
        /// This will only happen when one of the clients of the control does so.
        /// </summary>
        public bool ShowTemplateWarning
        {
            get
            {
                // Select-all always shows the template warning because the selected items are not
                // known individually.
                if (IsSelectAllOptionEnabled) return true;

                var analyses = Analyses.OfType<ANAnalysisViewable>();
                if (analyses != null)
                {
                    if (analyses.Any(a => a.Template != null))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a collection of general errors.
        /// </summary>
        public ObservableCollection<string> GeneralErrors
        {
            get { return _generalErrors; }
            set
            {
                // The whole collection is replaced rather than edited, so the dependent properties
                // are notified here by hand.
                _generalErrors = value;
                OnPropertyChanged("GeneralErrors");
                OnPropertyChanged("ShowWarning");
                OnPropertyChanged("ShowInfo");
                OnPropertyChanged("CanEnableDisableAutoRecalculations");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the enable/disable AutoRecalc commands are allowed.
        /// This will be true only when (1) there is at least one analysis selected
        /// and (2) the control is valid.
        /// </summary>
        public bool CanEnableDisableAutoRecalculations
        {
            get
            {
                // Requires a selection, then either no warning or an acknowledged warning, and
                // finally no general errors; all three must hold.
                if (ManagementViewModel.SelectedCount.Count > 0)
                {
                    if (!ShowWarning || IsTemplateWarningAck)
                    {
                        return GeneralErrors.Count == 0;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether analyses with event frame output are selected.
        /// </summary>
        internal bool IsEFItemsSelected
        {
            get
            {
                if (!IsSelectAllOptionEnabled)
                {
                    return Analyses?.OfType<ANAnalysisViewable>().Any(a => a.AnalysisVerifier.HasEventFrameOutput) == true;
                }

                // Under select-all this is always true, because the result may contain event frame
                // analyses.
                return IsSelectAllOptionEnabled;
            }
        }

        private bool IsSelectAllOptionEnabled 
        {
            get
            {
                // Select-all mode requires both the search-criteria flag and a non-null search
                // criteria.
                return ManagementViewModel != null && ManagementViewModel.IsSearchCriteriaSelectionUsed && ManagementViewModel.SearchCriteriaSelection != null;
            }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Handle the command button click event.
        /// Update the AutoRecalculation of all selected analysis.
        /// </summary>
        /// <param name="enableAutoRec">if set to <c>true</c> [enable automatic rec].</param>
        async Task SetAutoRecalculationOfSelectedItemsInBackground(bool enableAutoRec)
        {
            //print a message in local operation status viewer that we are starting to enable/disable.
            DateTime submittime = DateTime.Now;
            Guid id = Guid.NewGuid();

            //Get the analyses to update.
            var analysesToUpdate = await CreateProgressAndGetItemsToBeUpdated<AFAnalysis>(enableAutoRec, id, submittime);

            // The operation name is rebuilt with the real count so the status entry switches from
            // loading to enabling or disabling.
            ANProgressReportTemplate reportTemplate = new ANProgressReportTemplate(GetOperationName(enableAutoRec, analysesToUpdate.Count(), LocalizedResources.AnalysesLowerCase), id, submittime, UserName);
            var updateOperations = await ANAnalysisViewable.SetAutoRecalcStatusInBackground(analysesToUpdate.ToList(), enableAutoRec, reportTemplate, _operationStatuses);
            
            // The bulk update covers the same event-frame-free set that was sent to the service,
            // taken from all items under select-all or from the selection otherwise.
            ANAnalysisViewable.UpdateAutoRecalcStatusinBulk(IsSelectAllOptionEnabled ? ManagementViewModel.Items.OfType<ANAnalysisViewable>().Where(a => !a.AnalysisVerifier.HasEventFrameOutput) : Analyses.OfType<ANAnalysisViewable>().Where(a => !a.AnalysisVerifier.HasEventFrameOutput), updateOperations);
        }

        /// <summary>
        /// Raises the <see cref="E:SelectionChanged"/> event.
        /// </summary>
        void SelectionManager_SelectionChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("ShowWarning");
            OnPropertyChanged("WarningMessage");
            OnPropertyChanged("ShowInfo");
            OnPropertyChanged("InformationMessage");

            OnWarningAcknowledgement();
            UpdateGeneralErrors();
        }

        #endregion

        /// <summary>
        /// Rebuilds the error list from scratch on every selection change and assigns it in one
        /// step so the notifications fire once.
        /// </summary>
        private void UpdateGeneralErrors()
        {
            ObservableCollection<string> errors = new ObservableCollection<string>();

            // Errors also when the loaded items hold no analyses, even in select-all mode, because
            // the database is read from the first item below.
            if ((!IsSelectAllOptionEnabled && Analyses.Count() == 0) || ManagementViewModel.Items.OfType<ANAnalysisViewable>().Any() == false)
            {
                errors.Add(LocalizedResources.E_NoAnalysesSelected);
                this.GeneralErrors = errors;
                return;
            }

            // Only the first item's database is checked; this assumes all items share one
            // database.
            ANDatabase database = IsSelectAllOptionEnabled ? ManagementViewModel.Items.OfType<ANAnalysisViewable>().FirstOrDefault().Database : Analyses.OfType<ANAnalysisViewable>().FirstOrDefault().Database;
            _validator = database.ConfigurationValidator;
            var validity = _validator.SupportsAutoRecalculation(database);
            if (!validity.HasPermission)
            {
                errors.Add(validity.LocalizedReason);
            }
            else
            {
                if (!IsSelectAllOptionEnabled)
                {
                    // Errors only when every selected analysis has event frame output; a mixed
                    // selection passes, and those analyses are skipped later.
                    if (Analyses.OfType<ANAnalysisViewable>().All(a => a.AnalysisVerifier.HasEventFrameOutput))
                    {
                        errors.Add(LocalizedResources.P_AutoRecEFErrorMessage);
                    }
                }
            }

            if (!_validator.AnalysisServiceSupportsAutoRecaculation(database))
            {
                var version = database?.ServiceStatus?.ServiceVersion;
                // A version error is added only when the version is known and below ANv2_2; an
                // unknown version adds no error.
                if (version.HasValue && version < ANServiceVersion.Analysis2016R2)
                {
                    errors.Add(LocalizedResources.InvalidAnalysisServiceVersionForAutoRecalculation);
                }
            }

            this.GeneralErrors = errors;

            return;
        }
    }
}
