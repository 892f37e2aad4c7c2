namespace OSIsoft.AN.Management.Notification
{
    using System;
    using System.ComponentModel;

    using AFAnalysis = OSIsoft.AF.Analysis;
    using AFNotification = OSIsoft.AF.Notification;
    using ANRuntimeStatusLogic = OSIsoft.AN.UI.ANRuntimeStatusLogic;
    using PINotifications = OSIsoft.PINotifications;
    using Service = OSIsoft.AN.Service;
    using Explicit = OSIsoft.AN.UI;

    /// <summary>
    /// This is a wrapper around the data from the ANService and the configuration information about
    /// the rule
    /// </summary>
    internal class ANNotificationStateChangeListener : Service.IANObjectStateChangeListener<PINotifications.WCF.RuntimeStatus>
    {
        private readonly ANNotificationRuleViewable _notificationRule;

        /// <summary>
        /// Occurs when change to the EffectiveStatus or <see cref="LastStateFromService"/> is detected
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // State of these properties will hold the lastest cached values
        private bool _isEffectiveStatusChanged;

        private Explicit.ANEffectiveRuntimeStatus _lastEffectiveStatus;

        private AFAnalysis.AFStatus _lastAFStatus;

        private string _lastStatusInService;

        private bool _isStateFromServiceUpdated;

        private PINotifications.WCF.RuntimeStatus _lastStateFromService;

        /// <summary>
        /// Set by InvalidateStatusInService. Cleared by the next service report or by a disconnect.
        /// </summary>
        private bool _currentServiceStatusInvalid;
        
        /// <summary>
        /// Creates a new instance of the <see cref="ANNotificationStateChangeListener"/> class
        /// </summary>
        /// <param name="notificationRule">Notification rule wrapper</param>
        public ANNotificationStateChangeListener(ANNotificationRuleViewable notificationRule)
        {
            _notificationRule = notificationRule;
            
            // A missing provider or connection status counts as disconnected. The initial status
            // is computed without raising events.
            bool isConnected = notificationRule?.ServiceStatusProvider?.ServiceConnectionStatus?.IsConnected == true;
            UpdateEffectiveStatus(isConnected, raiseEvents: false);
        }

        /// <summary>
        /// Gets the effective runtime status
        /// </summary>
        public Explicit.ANEffectiveRuntimeStatus EffectiveRuntimeStatus => _lastEffectiveStatus;

        /// <summary>
        /// Gets the status in service
        /// </summary>
        public string StatusInService => _lastStatusInService;

        /// <summary>
        /// Gets the last state from service
        /// </summary>
        public PINotifications.WCF.RuntimeStatus LastStateFromService => _lastStateFromService;

        /// <summary>
        /// Gets internal notification rule object
        /// </summary>
        public AFNotification.AFNotificationRule NotificationRule => _notificationRule.AFObject;

        /// <summary>
        /// Gets the ID of the observed notification rule
        /// </summary>
        Guid Service.IANObjectStateChangeListener<PINotifications.WCF.RuntimeStatus>.ID => _notificationRule.AFObject.ID;

        /// <summary>
        /// Gets value that indicates whether AnalysisRule deletion detected
        /// </summary>
        bool Service.IANObjectStateChangeListener<PINotifications.WCF.RuntimeStatus>.IsAlive => !_notificationRule.AFObject.IsDeleted;

        /// <summary>
        /// Gets or sets the control will suspend from updating service if set to true.
        /// </summary>
        public bool IsSuspended { get; set; }

        /// <summary>
        /// Update effective runtime status
        /// </summary>
        /// <param name="isConnectedToService">
        /// Indicates whether Analysis Service is connected.
        /// </param>
        public void UpdateState(bool isConnectedToService)
        {
            try
            {
                // Invalidation only applies while connected. After a disconnect, a later reconnect
                // falls back to the last cached report until a new one arrives.
                if (!isConnectedToService)
                {
                    // Reset the flag when disconnected from the service
                    _currentServiceStatusInvalid = false;
                }

                UpdateEffectiveStatus(isConnectedToService, raiseEvents: true);
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Invalidates status from the Analysis Service.
        /// </summary>
        public void InvalidateStatusInService()
        {
            _currentServiceStatusInvalid = true;
        }

        /// <summary>
        /// Calculate effective runtime status
        /// </summary>
        /// <param name="isConnectedToService">
        /// Indicates whether Analysis Service is connected.
        /// </param>
        /// <param name="raiseEvents">
        /// Indicates whether or not to raise events
        /// </param>
        public void UpdateEffectiveStatus(bool isConnectedToService, bool raiseEvents)
        {
            string statusInService;

            // While invalidated, the status is empty rather than null, so the view can tell an
            // invalidated status apart from having no report at all. Neither value parses, so the
            // effective status is computed with Unknown.
            if (_currentServiceStatusInvalid)
            {
                // We don't want to cache this as status from Analysis Service because:
                // (1) This property will be reset once the latest status is received from Analysis Service.
                // (2) The client has been disconnected, and the status will still be invalidated.
                statusInService = string.Empty;
            }
            else if (_lastStateFromService != null)
            {
                statusInService = _lastStateFromService.Status;
            }
            else
            {
                statusInService = null;
            }

            if (statusInService != _lastStatusInService)
            {
                _lastStatusInService = statusInService;
                _isStateFromServiceUpdated = true;
            }

            // Clear the service status when not connected to the service.
            if (!isConnectedToService && _lastStatusInService != null)
            {
                _lastStatusInService = null;
                _isStateFromServiceUpdated = true;
            }

            // Determine whether effective status is changed
            AFAnalysis.AFStatus status = _notificationRule.AFObject.Status;
            if (status != _lastAFStatus)
            {
                _lastAFStatus = status;
                _isEffectiveStatusChanged = true;
            }

            AnalysisStatusInService parsedStatus;
            // This parses the local value, not the cached field, so a disconnect does not affect
            // the parsed status. The connection state is passed in separately below.
            if (!Enum.TryParse(statusInService, true, out parsedStatus))
            {
                parsedStatus = AnalysisStatusInService.None;
            }

            Explicit.ANEffectiveRuntimeStatus newEffectiveStatus = ANRuntimeStatusLogic.GetEffectiveStatus(
                status,
                parsedStatus,
                isConnectedToService,
                _notificationRule.HasNeverBeenCheckedIn);

            if (newEffectiveStatus != _lastEffectiveStatus)
            {
                _lastEffectiveStatus = newEffectiveStatus;
                _isEffectiveStatusChanged = true;
            }

            if (raiseEvents)
            {
                this.RaisePropertyChanges();
            }
        }

        /// <summary> This method is called on the notification rule being observed each time its state is updated </summary>
        /// <param name="state">Notification rule state</param>
        /// <returns>true if the state from the service or the effective status changed</returns>
        bool Service.IANObjectStateChangeListener<PINotifications.WCF.RuntimeStatus>.ObserveState(PINotifications.WCF.RuntimeStatus state)
        {
            if (state == null)
            {
                throw new ArgumentNullException(nameof(state));
            }

            // The ID check keeps a report for another rule from overwriting this rule's cached
            // state.
            if (state.Id != _notificationRule.AFObject.ID)
            {
                throw new ArgumentException("Notification rule ID for update does not match the listener ID");
            }

            // A report equal to the cached one leaves the flag untouched, so a repeated report
            // alone does not count as a change.
            if (!state.Equals(_lastStateFromService))
            {
                _lastStateFromService = state;
                _isStateFromServiceUpdated = true;
            }

            // A fresh report ends any invalidation. Events are not raised here, so the change
            // flags stay set and the return value shows whether a change is waiting for the next
            // UpdateState.
            _currentServiceStatusInvalid = false;
            UpdateEffectiveStatus(true, false);
            // The flags can also hold changes from earlier calls that were never raised, so true
            // does not mean this report alone caused them.
            return _isEffectiveStatusChanged || _isStateFromServiceUpdated;
        }

        /// <summary>
        /// Attempts to raise the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Raised property</param>
        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Each flag is cleared before its event fires, so a handler that triggers another update
        /// starts from a clean flag. Each property is raised at most once per call, however many
        /// changes built up.
        /// </summary>
        private void RaisePropertyChanges()
        {
            if (_isEffectiveStatusChanged)
            {
                _isEffectiveStatusChanged = false;
                this.OnPropertyChanged("EffectiveRuntimeStatus");
            }

            if (_isStateFromServiceUpdated)
            {
                _isStateFromServiceUpdated = false;
                this.OnPropertyChanged("LastStateFromService");
            }
        }
    }
}
