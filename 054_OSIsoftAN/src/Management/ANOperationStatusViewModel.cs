/*
 * Holds the display state of one queued or cancel operation, built from a first ANProgressReport
 * and then refreshed by Update with later reports for the same operation. Progress, Error, Warning
 * and the cancel flags feed the derived IsComplete, IsEndState, Status and StatusText, so each
 * setter raises change notices for the derived names that depend on it. Update,
 * OnOperationCancelled and UpdateCanCancel route their changes through the SynchronizationContext
 * captured at construction. Cancellation goes through CancellationCommand: CanCancel asks the
 * supplied delegate, and CancelOperation marks the cancel in progress until OnOperationCancelled
 * reports it done.
 */
using OSIsoft.AN.UI;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace OSIsoft.AN.Management
{
    internal class ANOperationStatusViewModel : ANNotifyPropertyChanged
    {
        /// <summary>
        /// Taken from the constructing thread, or a plain default context when that thread has
        /// none.
        /// </summary>
        private readonly System.Threading.SynchronizationContext _syncContext;

        /// <summary>
        /// May be null; CanCancel then falls back to ValidationResult.ValidResult.
        /// </summary>
        private readonly Func<ValidationResult> _canCancelFunction;
        private readonly Action<object> _cancelOperationAction;

        private string _name;
        private double _progress;
        private string _requestedBy;
        private string _operationCompletedText;
        private bool _isCancellationInProgress = false;
        private bool _isCancelled = false;
        private string _error;
        private string _warning = String.Empty;

        public ANOperationStatusViewModel(ANProgressReport report, 
            Func<ValidationResult> canCancelFunction, 
            Action<object> cancelOperationAction)
        {
            // Capturing here ties every later SafePost to the thread that built the view model.
            _syncContext = System.Threading.SynchronizationContext.Current ?? new System.Threading.SynchronizationContext();
            OperationID = report.OperationID;
            AllowNameUpdate = report.AllowOperationNameUpdate;
            // A report without a submit time gets the local creation time instead; a given time is
            // converted to local time.
            SubmitTime = report.OperationSubmitTime == null ? DateTime.Now : report.OperationSubmitTime.Value.ToLocalTime();
            // Only queue reports can be cancelled; cancel reports themselves get no
            // CancellationCommand, so CancellationCommand stays null for them.
            SupportsCancellation = report.ReportType == ANProgressReport.Type.QueueRecalculationOrBackfilling;
            IsCancellationOperation = report.ReportType == ANProgressReport.Type.CancelRecalculationOrBackfilling;
            _name = report.OperationName;
            _progress = report.Progress;
            _operationCompletedText = report.OperationCompletedText;
            _requestedBy = report.RequestedBy;
            _error = report.Error;

            _canCancelFunction = canCancelFunction;
            _cancelOperationAction = cancelOperationAction;

            if(SupportsCancellation)
            {
                // The command passes this object and the name CanCancel, which is the name every
                // relevant setter below raises.
                CancellationCommand = new ANCommand(null, (_) => CancelOperation(OperationID), (_) => CanCancel(), this, new[] { nameof(CanCancel) });
            }
        }

        /// <summary>
        /// Leaves both delegates null, so CancelOperation does nothing for objects built this way.
        /// </summary>
        internal ANOperationStatusViewModel(ANProgressReport report) 
            : this(report, null, null) { }

        public Guid OperationID { get; private set; }
        public DateTime SubmitTime { get; }
        public string SubmitTimeText { get { return SubmitTime.ToString(); } }
        /// <summary>
        /// Only an exact 100.0 counts as complete; 99.9999 does not.
        /// </summary>
        public bool IsComplete { get { return Progress == 100.0; } }
        public bool IsEndState { get { return IsComplete || IsError || IsWarning; } }
        public bool AllowNameUpdate { get; internal set; }

        public ICommand CancellationCommand { get; private set; }
        public bool IsError { get { return !String.IsNullOrEmpty(_error); } }
        public bool IsWarning { get { return !String.IsNullOrEmpty(_warning); } }
        public bool SupportsCancellation { get; private set; }
        public bool IsCancellationOperation { get; private set; }
        public string Error
        {
            get { return _error; }
            set
            {
                _error = value;
                OnPropertyChanged(nameof(IsError));
                OnPropertyChanged(nameof(IsWarning));
                OnPropertyChanged(nameof(IsEndState));
                OnPropertyChanged(nameof(Status));
                OnPropertyChanged(nameof(StatusText));
                OnPropertyChanged(nameof(CanCancel));
            }
        }

        public string Warning
        {
            get { return _warning; }
            set
            {
                _warning = value;
                OnPropertyChanged(nameof(IsWarning));
                OnPropertyChanged(nameof(IsError));
                OnPropertyChanged(nameof(IsEndState));
                OnPropertyChanged(nameof(Status));
                OnPropertyChanged(nameof(StatusText));
                OnPropertyChanged(nameof(CanCancel));
            }
        }

        /// <summary>
        /// Error wins over everything; a finished but cancelled run shows Warning, e.g. Progress
        /// 100 with IsCancelled gives Warning, not Success.
        /// </summary>
        public OperationStatus Status {
            get {
                if(IsError)
                    return OperationStatus.Error;
                else if(IsComplete)
                    return IsCancelled ? OperationStatus.Warning : OperationStatus.Success;
                else
                    return IsWarning ? OperationStatus.Warning : OperationStatus.Unknown;
            }
        }

        /// <summary>
        /// Follows the same order as Status and gives null when the operation is neither failed,
        /// finished nor warned.
        /// </summary>
        public string StatusText
        {
            get { 
                return IsError 
                    ? String.Format(LocalizedResources.N_QueueForBackfillingError, Error)
                    : (IsComplete 
                        ? (IsCancelled ? LocalizedResources.P_OperationCancelled : OperationCompletedText)
                        : IsWarning 
                            ? String.Format(LocalizedResources.N_QueueForBackfillingWarning, Warning)
                            : null);
            }   
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // Ignored unless the latest report allowed renaming.
                if (AllowNameUpdate)
                {
                    _name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        public string RequestedBy
        {
            get { return _requestedBy; }
            set
            {
                _requestedBy = value;
                OnPropertyChanged(nameof(RequestedBy));
            }
        }

        public double Progress
        {
            get { return _progress; }
            set
            {
                // Notices go out only on a real change, so repeated polls with the same value stay
                // quiet.
                if(this._progress != value)
                {
                    _progress = value;
                    OnPropertyChanged(nameof(Progress));
                    OnPropertyChanged(nameof(IsComplete));
                    OnPropertyChanged(nameof(IsEndState));
                    OnPropertyChanged(nameof(CanCancel));
                    OnPropertyChanged(nameof(Status));
                }
            }
        }

        public string OperationCompletedText
        {
            get { return _operationCompletedText; }
            set
            {
                _operationCompletedText = value;
                OnPropertyChanged(nameof(OperationCompletedText));
                OnPropertyChanged(nameof(StatusText));
            }
        }

        /// <summary>
        /// While true, CanCancel refuses with the in-progress message.
        /// </summary>
        public bool IsCancellationInProgress {
            get { return _isCancellationInProgress; }
            private set
            {
                if (value != _isCancellationInProgress)
                {
                    _isCancellationInProgress = value;
                    OnPropertyChanged(nameof(CanCancel));
                }
            }
        }

        public bool IsCancelled {
            get { 
                return _isCancelled; 
            }
            private set
            {
                if (value != _isCancelled)
                {
                    _isCancelled = value;
                    OnPropertyChanged(nameof(IsCancelled));
                    OnPropertyChanged(nameof(CanCancel));
                    OnPropertyChanged(nameof(Status));
                    OnPropertyChanged(nameof(StatusText));
                }
            }
        }

        public void UpdateCanCancel()
        {
            // Raises only the notice, so the command re-asks CanCancel after outside state that
            // the cancel delegate reads has changed.
            _syncContext.SafePost(() =>
            {
                OnPropertyChanged(nameof(CanCancel));
            });
        }

        public void OnOperationCancelled()
        {
            _syncContext.SafePost(() =>
            {
                // Clearing the in-progress flag and setting IsCancelled together moves Status to
                // Warning once Progress reaches 100.
                IsCancellationInProgress = false;
                IsCancelled = true;
            });
        }

        public void Update(ANProgressReport report)
        {
            _syncContext.SafePost(() =>
            {
                // All fields are copied inside the posted delegate, so they change on the captured
                // context's thread.
                Progress = report.Progress;
                // Set before Name, because the Name setter reads AllowNameUpdate.
                AllowNameUpdate = report.AllowOperationNameUpdate;
                // A report with zero progress keeps the current name.
                if (report.Progress > 0)
                {
                    Name = report.OperationName;
                }
                // Uses a tolerance, so 99.9999999 still brings in the completed text here.
                if(Math.Abs(report.Progress - 100) < 0.000001)
                {
                    OperationCompletedText = report.OperationCompletedText;
                }
                // An empty error in a later report never clears an error already shown.
                if(!String.IsNullOrEmpty(report.Error))
                {
                    Error = report.Error;
                }
            });
        }

        private ValidationResult CanCancel()
        {
            if (IsCancellationInProgress)
            {
                return new ValidationResult(false, LocalizedResources.P_OperationCancellationInProgress);
            }

            // Finished, failed or warned operations can't be cancelled, and a null answer from the
            // delegate is treated as allowed.
            return this.IsEndState
                ? new ValidationResult(false, null)
                : _canCancelFunction() ?? ValidationResult.ValidResult;
        }

        private void CancelOperation(object id)
        {
            if (_cancelOperationAction != null)
            {
                // Set before calling the action so CanCancel refuses at once and a second click
                // can't send another cancel.
                IsCancellationInProgress = true;
                _cancelOperationAction(id);
            }
        }
    }
}
