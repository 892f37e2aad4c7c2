/*
 * Wraps one recalculation state object for data binding, turning its fields into display strings
 * and visibility flags. The state comes in at construction and is replaced as a whole by Update,
 * which passes its status through the Status setter so the status-derived flags and the title
 * raise PropertyChanged. Most getters read the held state on each call rather than caching, so a
 * view re-reading after a notification sees the current object. StatusTitle combines the client
 * cancellation flag, the status, the error provider and a coarse time-remaining formatter.
 * Equality and hashing defer to the held state object.
 */
using System;
using System.ComponentModel;
using System.Linq;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    internal class ANRecalculationStatusViewModel : INotifyPropertyChanged, IEquatable<ANRecalculationStatusViewModel>
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// One shared instance built from ANAnalysisErrorProvider.Default and a freshly constructed
        /// state, so its status is whatever a new ANRecalculationState reports.
        /// </summary>
        public static readonly ANRecalculationStatusViewModel Default = new ANRecalculationStatusViewModel(ANAnalysisErrorProvider.Default);
        private readonly IANErrorProvider _errorProvider;

        private ANRecalculationState _recalculationState;
        private bool _isSelectedForCancellation;
        private ANRecalculationStatus _status;
        private bool _cancellationRequestedFromClient;

        /// <summary>
        /// Chains to the two-argument constructor with a new ANRecalculationState, so the initial
        /// Status comes from that new object.
        /// </summary>
        public ANRecalculationStatusViewModel(IANErrorProvider errorProvider)
            : this(errorProvider, new ANRecalculationState())
        {
        }

        public ANRecalculationStatusViewModel(IANErrorProvider errorProvider, ANRecalculationState recalculationState)
        {
            // Both arguments are required and a null throws ArgumentNullException, so
            // _recalculationState is non-null after construction.
            if (errorProvider == null)
            {
                throw new ArgumentNullException("errorProvider");
            }
            if (recalculationState == null)
            {
                throw new ArgumentNullException("recalculationState");
            }

            this._errorProvider = errorProvider;
            this._recalculationState = recalculationState;
            // Seeds _status from the state so Status agrees with the held object before any
            // Update; no change notification is raised here.
            this._status = RecalculationState.Status;
        }

        #region Properties

        public ANRecalculationStatus Status
        {
            get 
            { 
                return this._status; 
            }

            set
            {
                // Notifications fire on every set, even when the value is unchanged, so bound
                // views re-read the flags and the title.
                this._status = value;
                this.OnPropertyChanged("Status");
                this.OnPropertyChanged("IsQueuedOrInProgress");
                this.OnPropertyChanged("IsInProgress");
                this.OnPropertyChanged("IsQueued");
                this.OnPropertyChanged("IsInError");
                this.OnPropertyChanged("IsInWarning");
                this.OnPropertyChanged("IsCompleted");
                this.OnPropertyChanged("IsPendingCompletion");
                this.OnPropertyChanged("StatusTitle");
            }
        }

        public bool IsQueuedOrInProgress
        {
            get
            {
                // True for the Queued and InProgress statuses only.
                return IsInProgress || IsQueued;
            }
        }

        public bool IsInProgress
        {
            get
            {
                return Status == ANRecalculationStatus.InProgress;
            }
        }

        public bool IsQueued
        {
            get
            {
                return Status == ANRecalculationStatus.Queued;
            }
        }

        public bool IsInError
        {
            get
            {
                return Status == ANRecalculationStatus.Error;
            }
        }

        public bool IsInWarning
        {
            get
            {
                return Status == ANRecalculationStatus.Warning;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return Status == ANRecalculationStatus.Completed;
            }
        }

        public bool IsPendingCompletion
        {
            get
            {
                return Status == ANRecalculationStatus.PendingCompletion;
            }
        }

        public bool IsSelectedForCancellation
        {
            get
            {
                return this._isSelectedForCancellation;
            }
            set
            {
                this._isSelectedForCancellation = value;
                // Purely a view flag; neither Status nor Update reads or resets it.
                OnPropertyChanged("IsSelectedForCancellation");
            }
        }

        /// <summary>
        /// Flag to mark when the user has requested cancellation from the client
        /// </summary>
        public bool CancellationRequestedFromClient
        {
            get
            {
                return this._cancellationRequestedFromClient;
            }
            set
            {
                // StatusTitle is raised too because a true value overrides the status-based title.
                this._cancellationRequestedFromClient = value;
                OnPropertyChanged("CancellationRequestedFromClient");
                OnPropertyChanged("StatusTitle");
            }
        }

        public double ProgressValue
        {
            get
            {
                return _recalculationState.ProgressValue;
            }
        }

        /// <summary>
        /// Used for databinding to TextBlock in Progress Bar
        /// </summary>
        public string ProgressString
        {
            get
            {
                // Convert.ToInt32 on a double rounds to the nearest whole number with ties to
                // even, so 42.5 shows "42%" and 43.5 shows "44%".
                return string.Format("{0}%", Convert.ToInt32(_recalculationState.ProgressValue));  
            }
        }

        public bool ShowEventCount
        {
            get
            {
                // True for InProgress, Completed, PendingCompletion and Warning; Queued, Error and
                // any other status hide the count.
                return this.Status == ANRecalculationStatus.InProgress ||
                       this.Status == ANRecalculationStatus.Completed ||
                       this.Status == ANRecalculationStatus.PendingCompletion ||
                       this.Status == ANRecalculationStatus.Warning;
            }
        }

        public bool ShowLastEvaluation
        {
            get
            {
                // Hidden until at least one event has completed; a count of zero hides the last
                // evaluation time.
                return _recalculationState.CompletedEventCount > 0;
            }
        }

        public bool ShowRecalculationType
        {
            get
            {
                // The null check guards the Type read; an Unknown type hides the row.
                return _recalculationState != null && this._recalculationState.Type != OSIsoft.AN.WCF.ANRecalculationType.Unknown;
            }
        }

        public bool ShowRecalculationRequestedBy
        {
            get
            {
                // Only a null RequestedBy hides the row; an empty string still shows it.
                return RequestedBy != null;
            }
        }

        public bool ShowAuditDetail
        {
            get
            {
                // Depends on AuditDetail returning an empty string both for a null detail and for
                // one made only of blank segments.
                return !string.IsNullOrEmpty(this.AuditDetail);
            }
        }

        #endregion

        public string StatusTitle
        {
            get
            {
                // The cancellation flag takes precedence, so the title stays the fixed sent
                // message whatever Status becomes until the flag is cleared.
                if (this.CancellationRequestedFromClient)
                {
                    return "Cancellation Request Sent";
                }

                switch (this.Status)
                {
                    case ANRecalculationStatus.Queued:
                        return LocalizedResources.N_RecalculationQueued;
                    case ANRecalculationStatus.InProgress:
                        // The estimated seconds go through GetTimeRemainingString before being
                        // placed into the localized template.
                        return string.Format(LocalizedResources.N_RecalculationInProgress, GetTimeRemainingString(_recalculationState.EstimatedTimeRemainingInSeconds));
                    case ANRecalculationStatus.Completed:
                        return string.Format(LocalizedResources.N_RecalculationCompleted, _recalculationState.CompletionTime);
                    case ANRecalculationStatus.PendingCompletion:
                        return string.Format(LocalizedResources.Msg_ReconcilingEventFrame);
                    case ANRecalculationStatus.Error:
                    case ANRecalculationStatus.Warning:
                        // Error and Warning share one message, built by the error provider from
                        // the state's error list.
                        return _errorProvider.GetErrorString(this._recalculationState.ErrorList);
                    default:
                       // Any other status yields an empty title.
                       return string.Empty;
                }
            }
        }

        public string EventCount
        {
            get
            {
                // Plain integer text with no grouping, e.g. 1500 becomes "1500".
                return string.Format("{0}", this._recalculationState.CompletedEventCount);
            }
        }

        public string RecalculationType
        {
            get
            {
                return ANRecalculationHelper.ToTraceString(this._recalculationState.Type);
            }
        }

        public string RequestedBy
        {
            get
            {
                return this._recalculationState.RequestedBy;
            }
        }
        
        public string AuditDetail
        {
            get
            {
                if (this._recalculationState.AuditDetail == null)
                {
                    return string.Empty;
                }

                const Char delimiter = ';';
                // Splits on semicolons, drops segments that are empty or whitespace only, and
                // joins the rest with newlines; kept segments are not trimmed, so "a;;  ; b"
                // becomes "a" and " b" on two lines.
                return string.Join("\n", this._recalculationState.AuditDetail.Split(delimiter).Where(s => !String.IsNullOrEmpty(s.Trim())));
            }
        }

        public string LastEvaluationTime
        {
            get
            {
                // Uses the value's default ToString with no explicit format, as do StartTime and
                // EndTime.
                return this._recalculationState.LastTimeStampWritten.ToString();
            }
        }

        public string StartTime
        {
            get
            {
                return this._recalculationState.StartTime.ToString();
            }
        }

        public string EndTime
        {
            get
            {
                return this._recalculationState.EndTime.ToString();
            }
        }

        /// <summary>
        /// Exposes the held state inside the assembly; IsEquivalentRequest, Equals and GetHashCode
        /// all read through it.
        /// </summary>
        internal ANRecalculationState RecalculationState
        {
            get
            {
                return this._recalculationState;
            }
        }

        private static string GetTimeRemainingString(int timeRemainingInSeconds)
        {
            // int.MaxValue is treated as the marker for an unknown estimate.
            if (timeRemainingInSeconds == int.MaxValue)
            {
                return "Unknown";
            }

            // Up to 120 seconds shows seconds; negative values also land here.
            if (timeRemainingInSeconds <= 120)
            {
                return string.Format("{0} Seconds", timeRemainingInSeconds);
            }

            // Up to 7200 seconds shows whole minutes, truncated, so 150 gives "2 Minutes".
            if (timeRemainingInSeconds <= (2*60*60))
            {
                return string.Format("{0} Minutes", timeRemainingInSeconds/60);
            }

            // Up to 172800 seconds shows whole hours, so 7201 gives "2 Hours"; anything larger
            // shows whole days, so 200000 gives "2 Days".
            if (timeRemainingInSeconds <= (2*24*60*60))
            {
                return string.Format("{0} Hours", timeRemainingInSeconds/(60*60));
            }

            return string.Format("{0} Days", timeRemainingInSeconds/(24*60*60));
        }

        /// <summary>
        /// Determines if the <paramref name="other"/> is an equivalent recalculation request
        /// (based on ID, start-time and end-time)
        /// </summary>
        /// <param name="other">Other recalculation state view model.</param>
        public bool IsEquivalentRequest(ANRecalculationStatusViewModel other)
        {
            // Compares ID, start and end directly rather than using the state's own Equals, so two
            // objects can be equivalent requests without being Equal; other must not be null.
            return this.RecalculationState.ID == other.RecalculationState.ID
                   && this.RecalculationState.StartTime == other.RecalculationState.StartTime
                   && this.RecalculationState.EndTime == other.RecalculationState.EndTime;
        }

        /// <summary>
        /// Updates the state of the recalculation in the view model
        /// </summary>
        /// <param name="newState">new state of the recalculation</param>
        public void Update(ANRecalculationState newState)
        {
            // Replaces the held state object and refreshes Status through its setter; otherwise only
            // the properties named below are raised.
            this._recalculationState = newState;
            // Assigning through the property raises the status-derived notifications; newState
            // must be non-null, since its Status is read here.
            this.Status = newState.Status;
            this.OnPropertyChanged("ProgressValue");
            this.OnPropertyChanged("ProgressString");
            this.OnPropertyChanged("EventCount");
            this.OnPropertyChanged("LastEvaluationTime");
        }

        public override bool Equals(object obj)
        {
            // The as-cast yields null for any other type, which the typed Equals treats as
            // unequal.
            return Equals(obj as ANRecalculationStatusViewModel);
        }

        public override int GetHashCode()
        {
            // Hashes the held state to stay consistent with Equals; because Update replaces that
            // state, the hash can change, which matters for instances kept in hashed collections.
            return this.RecalculationState.GetHashCode();
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list even if a subscriber detaches in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool Equals(ANRecalculationStatusViewModel other)
        {
            // A null other is unequal; otherwise the result is whatever the held state's Equals
            // decides.
            if (other == null || !RecalculationState.Equals(other.RecalculationState))
                return false;
            return true;
        }
    }
}
