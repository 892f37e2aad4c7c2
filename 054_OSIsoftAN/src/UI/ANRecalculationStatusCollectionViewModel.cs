using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.ServiceModel.Security;
using NLog;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Provides a collection of recalculation statuses for an analysis.
    /// </summary>
    internal class ANRecalculationStatusCollectionViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Replaced as a whole through the Items setter, which also raises SubItems because that
        /// list is derived from this one.
        /// </summary>
        ObservableCollection<ANRecalculationStatusViewModel> _statusList;

        /// <summary>
        /// May be null, as the design-time constructor passes null; cancelling then stays disabled
        /// and CancelRecalculationRequests returns without doing anything.
        /// </summary>
        readonly IANClientToManagerWCFContract _client;
        bool _isConnectedToService;
        string _recalculationCancellationErrorMessage;
        string _title = string.Empty;

        ANCommand _cancelBackfillingCommand;

        /// <summary>
        /// Reaching this many completed items sets ExceededMaxCompletedRequests;
        /// MaxRecalculationStatusCountForToolTip caps SubItems.
        /// </summary>
        internal static readonly int MaxRecalculationStatusCount = 5;
        internal static readonly int MaxRecalculationStatusCountForToolTip = 3;
        static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        // Initially prepare a default status instance, but do not display it
        static readonly ANRecalculationStatusViewModel DefaultStatus = ANRecalculationStatusViewModel.Default;

        /// <summary>
        /// Used for design-time data only.
        /// </summary>
        /// <param name="analysis">The analysis being visualized.</param>
        public ANRecalculationStatusCollectionViewModel(IANAnalysisViewable analysis)
            : this(analysis, analysis.Name, new ObservableCollection<ANRecalculationStatusViewModel>(), null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANRecalculationStatusCollectionViewModel"/> class. 
        /// </summary>
        /// <param name="errorProvider">Provides error information.</param>
        /// <param name="statusList">The items to display.</param>
        /// <param name="client">The communication proxy to analysis manager.</param>
        public ANRecalculationStatusCollectionViewModel(IANErrorProvider errorProvider, string analysisName, ObservableCollection<ANRecalculationStatusViewModel> statusList, IANClientToManagerWCFContract client)
        {
             if (errorProvider == null)
            {
                throw new ArgumentNullException("errorProvider");
            }

            if (statusList == null)
            {
                throw new ArgumentNullException("statusList");
            }

            _client = client;
            _statusList = statusList;
            // The analysis name is formatted into the localized title using the current culture.
            _title = string.Format(CultureInfo.CurrentCulture, LocalizedResources.P_BackfillStatusForAnalysis, analysisName);
        }

        #region IMPLEMENTATION OF PUBLIC INTERFACE

        /// <summary>
        /// Subitem status tooltip
        /// </summary>
        public static string SubItemStatusText
        {
            get { return LocalizedResources.MSG_backfill_recalculate_status_tooltip; }
        }

        /// <summary>
        /// Gets a command that cancels running recalculation
        /// </summary>
        public ANCommand CancelBackfillingCommand
        {
            get
            {
                if (_cancelBackfillingCommand == null)
                {
                    // Built once and cached. The command re-queries
                    // CanExecuteCancelBackfillignCommand only when this object raises a change for
                    // that property name.
                    _cancelBackfillingCommand = new ANCommand(
                    LocalizedResources.CancelRecalculationRequests,
                    notUsed => CancelRecalculationRequests(),
                    notUsed => CanExecuteCancelBackfillignCommand,
                    this,            // Listen for changes to this object
                    "CanExecuteCancelBackfillignCommand"); // specifically the CanExecuteCancelBackfillignCommand property

                    // The traced wrapper replaces the cached command, so every binding gets the
                    // same traced instance.
                    _cancelBackfillingCommand = UITelemetry.WithTrace(_cancelBackfillingCommand, UITelemetry.Action.BackfillStatus_Cancel);
                }
                return _cancelBackfillingCommand;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the CancelBackfillingCommand can execute.
        /// </summary>
        public bool CanExecuteCancelBackfillignCommand
        {
            get
            {
                if (_client == null)
                {
                    return false;
                }

                // Selection changes on items are not observed here. Code that toggles
                // IsSelectedForCancellation must call UpdateCanExecuteCancelBackfillignCommand, or
                // the command stays stale.
                foreach (var run in Items)
                {
                    if (run.IsSelectedForCancellation)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets the items to visualize.
        /// </summary>
        public ObservableCollection<ANRecalculationStatusViewModel> Items
        {
            get
            {
                return _statusList;
            }
            set
            {
                _statusList = value;
                OnPropertyChanged("Items");
                OnPropertyChanged("SubItems");
            }
        }

        /// <summary>
        /// Subset of items to be shown in tool tip
        /// </summary>
        public ObservableCollection<ANRecalculationStatusViewModel> SubItems
        {
            get
            {
                List<ANRecalculationStatusViewModel> subItems = new List<ANRecalculationStatusViewModel>();

                // The newest item is always shown. Later items are added only when they are Error,
                // Cancelling or InProgress, up to three in total. For example, statuses
                // [Completed, Completed, Error, InProgress, Error] give items 0, 2 and 3.
                if (Items.Count > 0)
                {
                    //Always including first item irrespective of status
                    subItems.Add(Items[0]);
                }

                for (int i = 1; i < Items.Count; i++)
                {
                    if (Items[i].Status == ANRecalculationStatus.Error ||
                        Items[i].Status == ANRecalculationStatus.Cancelling ||
                        Items[i].Status == ANRecalculationStatus.InProgress)
                    {
                        subItems.Add(Items[i]);
                    }

                    if (subItems.Count == MaxRecalculationStatusCountForToolTip)
                    {
                        break;
                    }
                }

                // A new collection is built on every read, so edits to it never reach Items.
                return new ObservableCollection<ANRecalculationStatusViewModel>(subItems);
            }
        }

        /// <summary>
        /// Gets a value indicating whether there are more completed requests than what are displayed on the screen.
        /// </summary>
        public bool ExceededMaxCompletedRequests
        {
            get
            {
                // With the limit of 5, five completed items already return true, not six.
                return Items.Count(a => a.IsCompleted) >= MaxRecalculationStatusCount;
            }
        }

        /// <summary>
        /// Gets the flag indicating whether an invalid status item exists (see issue 168899)
        /// </summary>
        public bool InvalidStatusItemExists
        {
            get
            {
                // Returns false on an empty list and true if any title is null or empty.
                for (int i = 0; i < Items.Count; i++)
                {
                    if (string.IsNullOrEmpty(Items[i].StatusTitle))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the current status on this view model
        /// </summary>
        public ANRecalculationStatusViewModel CurrentStatus
        {
            get
            {
                // When the list is empty, the shared static DefaultStatus is returned, so bindings
                // never see null.
                if (Items.Count > 0)
                {
                    return Items[0];
                }
                else
                {
                    return DefaultStatus;
                }
            }
        }

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public int ItemCount
        {
            get
            {
                return Items.Count;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether we are connected to the service.
        /// </summary>
        public bool IsConnectedToService
        {
            get
            {
                return _isConnectedToService;
            }

            set
            {
                if (_isConnectedToService != value)
                {
                    _isConnectedToService = value;
                    OnPropertyChanged("IsConnectedToService");
                    // ShowDisconnectedFromService depends on this flag, so its change must be
                    // raised too.
                    OnPropertyChanged("ShowDisconnectedFromService");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the client has lost its connection to the service.
        /// </summary>
        public bool ShowDisconnectedFromService
        {
            get
            {
                // Only show this if we are actually showing some requests.
                if (!IsConnectedToService)
                {
                    // Returns false when no item is queued or in progress, even while
                    // disconnected.
                    return this.Items.Any(item => item.IsQueuedOrInProgress);
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets the error message obtained when cancelling recalculation (if any).
        /// </summary>
        public string RecalculationCancellationErrorMessage
        {
            get
            {
                return _recalculationCancellationErrorMessage;
            }

            set
            {
                _recalculationCancellationErrorMessage = value;
                OnPropertyChanged("RecalculationCancellationErrorMessage");
            }
        }

        /// <summary>
        /// Gets or sets the title of the recalculation requests.
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Updates the can execute command
        /// </summary>
        public void UpdateCanExecuteCancelBackfillignCommand()
        {
            // This is the only place the command is told to re-evaluate after a selection change.
            OnPropertyChanged("CanExecuteCancelBackfillignCommand");
        }

        /// <summary>
        /// Provide property change implementation
        /// </summary>
        /// <param name="propertyName">name of the property that is changed</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion


        #region Private helper methods

        /// <summary>
        /// Asks the service to cancel any selected recalculation requests.
        /// </summary>
        private void CancelRecalculationRequests()
        {
            if (_client == null)
            {
                return;
            }

            if (this.Items == null || this.Items.Count == 0)
            {
                return;
            }

            try
            {
                // Iterating a copy keeps the loop valid if Items is modified while property-change
                // handlers run.
                List<ANRecalculationStatusViewModel> itemList = this.Items.ToList();
                List<ANRecalculationCancelRequest> cancelItems = new List<ANRecalculationCancelRequest>();
                foreach (var item in itemList)
                {
                    // Selected items that are no longer queued or in progress are skipped and stay
                    // selected.
                    if (item.IsSelectedForCancellation && item.IsQueuedOrInProgress)
                    {
                        Guid id = item.RecalculationState.ID;
                        // Start and end times are converted to UTC before they are sent.
                        DateTime utcStartTime = item.RecalculationState.StartTime.ToUniversalTime();
                        DateTime utcEndtTime = item.RecalculationState.EndTime.ToUniversalTime();
                        ANRecalculationCancelRequest cancelItem = new ANRecalculationCancelRequest(id, utcStartTime, utcEndtTime);
                        cancelItems.Add(cancelItem);
                        // The item is deselected and marked as cancelled from the client before
                        // the service call. These flags are not restored if the call throws.
                        item.IsSelectedForCancellation = false;
                        UpdateCanExecuteCancelBackfillignCommand();
                        item.CancellationRequestedFromClient = true;
                    }
                }

                // This is sent even when no item qualified, in which case the list is empty.
                _client.CancelRecalculationRequests(new ANRecalculationCancelRequestList(cancelItems));
            }
            catch (SecurityAccessDeniedException ex)
            {
                // The more specific access-denied case must stay before the general catch, or it
                // would never be reached.
                _Logger.Error(ex);
                RecalculationCancellationErrorMessage = LocalizedResources.ERR_NOT_AUTHORIZED_TO_CANCEL_BACKFILL;
            }
            catch (Exception ex)
            {
                _Logger.Error(ex);
                // Other failures show the raw exception message instead of a localized one.
                RecalculationCancellationErrorMessage = ex.Message;
            }
        }
        #endregion
    }
}
