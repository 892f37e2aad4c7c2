using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// ViewModel containing the Management list of operations in progress and recently completed operations
    /// </summary>
    internal class ANOperationStatusesViewModel : ANNotifyPropertyChanged
    {
        private readonly IANProgressAggregator _aggregator;

        /// <summary>
        /// IDs of operations the user removed, so later reports for them do not add them back.
        /// Nothing shown here ever clears this set.
        /// </summary>
        private readonly HashSet<Guid> _removedOperations = new HashSet<Guid>();

        private readonly IANAnalysisServiceStatus _serviceStatus;

        /// <summary>
        /// Client for canceling bulk recalculation jobs.
        /// </summary>
        private readonly IANClientToManagerWCFContract _client;

        private ANObservableCollection<ANOperationStatusViewModel> _pendingOperations;

        /// <summary>
        /// Constructor of ANOperationStatusesViewModel
        /// </summary>
        /// <param name="aggregator">Object used for tracking non-MED operations</param>
        /// <param name="serviceStatus">Interface for checking analysis service connection status.</param>
        /// <param name="client">Client for canceling bulk recalculation jobs.</param>
        public ANOperationStatusesViewModel(IANProgressAggregator aggregator, IANAnalysisServiceStatus serviceStatus, IANClientToManagerWCFContract client)
        {
            _aggregator = aggregator;
            // The aggregator must not be null, because both handlers are attached here.
            _aggregator.UpdateReceived += Aggregator_UpdateReceived;
            _aggregator.ResponsesReceived += Aggregator_ResponsesReceived;

            if (serviceStatus != null)
            {
                _serviceStatus = serviceStatus;
                _serviceStatus.ServiceConnectionStatusUpdated += OnServiceConnectionStatusUpdated;
            }

            _client = client;
        }

        internal ANOperationStatusesViewModel(IANProgressAggregator aggregator) : this(aggregator, null, null)
        {
        }

        /// <summary>
        /// To determine whether cancellation is possible or not
        /// </summary>
        private ValidationResult CanCancel()
        {
            if (_serviceStatus != null)
            {
                if (!_serviceStatus.ServiceConnectionStatus.IsConnected)
                {
                    return new ValidationResult(false, LocalizedResources.CannotConnectAnalysisService);
                }

                // An unknown (null) version is treated like one older than v8.
                if (_serviceStatus.ServiceVersion == null || _serviceStatus.ServiceVersion < ANServiceVersion.Analysis2018)
                {
                    return new ValidationResult(false, LocalizedResources.InvalidAnalysisServiceVersionForBulkRecalculationCancellation);
                }

                return ValidationResult.ValidResult;
            }
            // Without a service status, as with the internal constructor, cancellation is always
            // refused and no message is given.
            return new ValidationResult(false, null);
        }

        /// <summary>
        /// Collection of operations in progress
        /// </summary>
        public ANObservableCollection<ANOperationStatusViewModel> PendingOperations
        {
            get
            {
                // The collection is created on first access. Assigning a new one replaces it and
                // raises PropertyChanged.
                if (_pendingOperations == null)
                {
                    _pendingOperations = new ANObservableCollection<ANOperationStatusViewModel>();
                }

                return _pendingOperations;
            }

            set
            {
                _pendingOperations = value;
                OnPropertyChanged("PendingOperations");
            }
        }

        /// <summary>
        /// Updates a the mapped operation status view model with a new ANProgressReport
        /// </summary>
        /// <param name="report">The report containing progress updates</param>
        public void Update(ANProgressReport report)
        {
            // if this is an update for cancellation, and the jobId isn't the jobId of the current
            // report, then the operation has been cancelled. In this case, we need the current
            // operation to reflect the cancelled status
            if (report.IsCancellationByJobId)
            {
                //Get the operations whose job status ID(operation ID) is equal to the job ID of the report
                var operationStatusVM = PendingOperations.FirstOrDefault(a => a.OperationID == report.CancellationStatus?.QueuedJobId);

                //Set the status of the operation to cancelled
                if (operationStatusVM != null)
                {
                    operationStatusVM.OnOperationCancelled();
                }
            }

            // This runs even after the cancellation branch, so a cancellation report updates both
            // the cancelled job's row and its own row, if one exists.
            var model = PendingOperations.FirstOrDefault(a => a.OperationID == report.OperationID);

            if (model != null)
            {
                model.Update(report);
            }
            else if (!_removedOperations.Contains(report.OperationID) && report.IsCancellationByJobId == false)
            {
                // A report for an unknown operation creates a row only if the user has not removed
                // it and it is not a cancellation-by-job report. A cancellation for a job with no
                // row is therefore dropped.
                PendingOperations.Add(new ANOperationStatusViewModel(report, CanCancel, id => Cancel(id)));
            }
        }
     
        /// <summary>
        /// Adds a warning to operations that are no longer on the server. Can happen with
        /// bulk recalcs that are canceled after AN restart
        /// </summary>
        public void CheckForOrphanedOperations(IEnumerable<Guid> responseIds)
        {
            // Operations that the server reported on count as alive. Of the rest, only cancellable
            // or cancellation operations still without a result get the stale warning.
            var completeOperations = PendingOperations.Where(res => responseIds.Contains(res.OperationID));
            var pausedOperations = PendingOperations
                .Except(completeOperations)
                .Where(a => a.SupportsCancellation || a.IsCancellationOperation);
            // ToList takes a snapshot of the filtered rows before the loop sets warnings on them.
            foreach (var operation in pausedOperations.ToList())
            {
                if (operation.Status == OperationStatus.Unknown)
                {
                    operation.Warning = LocalizedResources.StaleOperationWarning;
                }
            }
        }

        /// <summary>
        /// Remove an operation status from the collection and track that its been removed
        /// </summary>
        public void RemoveOperation(ANOperationStatusViewModel viewModel)
        {
            _removedOperations.Add(viewModel.OperationID);
            PendingOperations.Remove(viewModel);
        }

        private void OnServiceConnectionStatusUpdated(object sender, ANServiceConnectionStatusUpdatedEventArgs e)
        {
            // Each cancellable row rechecks CanCancel so that its state follows connection
            // changes.
            ANOperationHelper.ForEach(PendingOperations.Where(op => op.SupportsCancellation), op => op.UpdateCanCancel());
        }

        private void Aggregator_UpdateReceived(object sender, ANProgressReport e)
        {
            if (e != null)
            {
                Update(e);
            }
        }

        private void Aggregator_ResponsesReceived(object sender, IEnumerable<Guid> e)
        {
            if (e != null)
            {
                CheckForOrphanedOperations(e);
            }
        }

        private void Cancel(object param)
        {
            // Only a boxed Guid leads to a call. Any other argument type is ignored.
            if (param.GetType() == typeof(Guid))
            {
                // With no client, as with the internal constructor, the request is silently not
                // sent.
                _client?.CancelRecalculationForJob((Guid) param);
            }
        }
    }
}
