using System;
using System.Collections.Generic;
using System.ComponentModel;
using OSIsoft.AF;
using OSIsoft.AN.Service;
using OSIsoft.AN.UI;
using OSIsoft.PINotifications.WCF;

namespace OSIsoft.AN.Management.Notification
{
    /// <summary>
    /// A ViewModel for SystemManager notification rule instances's Run Time tab. This class is not thread safe and must
    /// be accessed from a GUI thread.
    /// </summary>
    internal class ANNotificationRuntimeInformation : IANRuntimeInformation, INotifyPropertyChanged, System.Windows.IWeakEventListener
    {
        private readonly ANNotificationRuleViewable _notification;
        private readonly ANNotificationStateChangeListener _serviceStateChangeListener;
        /// <summary>
        /// Shared by every instance, so nothing may ever be added to it; only _errors receives
        /// entries.
        /// </summary>
        private static readonly ANObservableCollection<string> ErrorsEmpty = new ANObservableCollection<string>();

        private ANObservableCollection<string> _errors;

        #region constructors

        internal ANNotificationRuntimeInformation(ANNotificationRuleViewable notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException("notification");
            }

            // subscribe to notification change since the user would've just set the new value (i.e. the user's changes) 
            // just before the update.; this allows the user to see the new status, as AF value for DesiredRuntimeState could 
            // take weeks (Cache time).
            _notification = notification;
            // Registered weakly, so the AF object does not keep this view model alive.
            WeakEventManagerForAFChanges.AddListener(_notification.AFObject, this);

            _serviceStateChangeListener = new ANNotificationStateChangeListener(_notification);
            _serviceStateChangeListener.PropertyChanged += ServiceStateChangeListener_PropertyChanged;

            // Without a status provider, service state changes never reach the listener.
            notification.ServiceStatusProvider?.AddWeakStateChangedListener(_serviceStateChangeListener);
        }

        #endregion

        #region properties

        public ANEffectiveRuntimeStatus EffectiveRuntimeStatus => _serviceStateChangeListener.EffectiveRuntimeStatus;

        public string StatusInServiceText => ANRuntimeStatusLogic.GetEffectiveStatusText(ANRuntimeStatusLogic.ForNotificationStatusInService(_serviceStateChangeListener.StatusInService));

        /// <summary>
        /// Until errors are first loaded, this returns the shared empty collection; after that it
        /// always returns the same _errors instance, which is cleared and refilled rather than
        /// replaced.
        /// </summary>
        public ANObservableCollection<string> Errors => _errors ?? ErrorsEmpty;

        /// <summary>
        /// A missing provider or connection status counts as not connected.
        /// </summary>
        public bool IsConnected => _notification.ServiceStatusProvider?.ServiceConnectionStatus?.IsConnected == true;

        public bool IsSuspended => _serviceStateChangeListener.IsSuspended;

        #endregion

        #region public methods

        public void UpdateEffectiveStatus()
        {
            // By creating a runtime record update some of the desired properties on a rule are immediately reflected back
            // to the user regardless of whether the update has been processed yet on the node.
            _serviceStateChangeListener.UpdateEffectiveStatus(IsConnected, true);
        }

        public void SetSuspended(bool suspended)
        {
            _serviceStateChangeListener.IsSuspended = suspended;
        }

        #endregion


        #region IWeakEventListener Members

        bool System.Windows.IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            AFChangedEventArgs efChangedEvent;

            // changed event may fail to detect changes to descriptions
            // please see PI12567 for more info
            if ((efChangedEvent = e as AFChangedEventArgs) != null && efChangedEvent.Action != AFChangeAction.Delete)
            {
                // The status is recomputed from the desired state; when connected, a refresh is
                // also raised.
                UpdateEffectiveStatus();
                if (IsConnected)
                {
                    OnPropertyChanged(nameof(EffectiveRuntimeStatus));
                }
            }

            return true;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion //INotifyPropertyChanged Members 

        #region private methods

        private void LoadErrorsAndWarnings(RuntimeStatus stateFromService)
        {
            if (_errors == null)
            {
                _errors = new ANObservableCollection<string>();
            }
            else
            {
                _errors.Clear();
            }

            if (stateFromService != null)
            {
                IEnumerable<string> errors = null;
                // English reasons take precedence; the other reasons are used only when the
                // English list is null or empty, and if both are, no errors are listed.
                if (stateFromService.ErrorReasonEnglish?.Count > 0)
                {
                    errors = stateFromService.ErrorReasonEnglish;
                }
                else if (stateFromService.ErrorReason?.Count > 0)
                {
                    errors = stateFromService.ErrorReason;
                }

                if (errors != null)
                {
                    ANEffectiveRuntimeStatus status = EffectiveRuntimeStatus;

                    // Reported reasons are listed only while the effective status is Error or
                    // Warning; otherwise the list stays empty even if the service sent reasons.
                    if (status == ANEffectiveRuntimeStatus.Error || status == ANEffectiveRuntimeStatus.Warning)
                    {
                        foreach (string error in errors)
                        {
                            _errors.Add(error);
                        }
                    }
                }
            }
        }

        #endregion

        #region event handlers

        private void ServiceStateChangeListener_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If I fire StatusInService/EffectiveRuntimeStatus just based on StatusInService, the StatusInService value might
            // have already been updated and its listeners already sent notifications (before StatusInService's private 
            // member had the right value). At that time, EffectiveRuntmeStatus would give another notification.
            if (e.PropertyName == nameof(ANNotificationStateChangeListener.LastStateFromService))
            {
                // choose StatusInServiceText to force a refresh of errors and warnings
                if (_serviceStateChangeListener.LastStateFromService != null)
                {
                    // Errors are reloaded before StatusInServiceText is raised, so handlers of
                    // that notification see the refreshed list.
                    LoadErrorsAndWarnings(_serviceStateChangeListener.LastStateFromService);

                    OnPropertyChanged(nameof(StatusInServiceText));
                }
            }
            else if (e.PropertyName == nameof(EffectiveRuntimeStatus))
            {
                // The error filter depends on the effective status, so a status change reloads the
                // list; with no state from the service yet, the current list is left as is.
                if (_serviceStateChangeListener.LastStateFromService != null)
                {
                    LoadErrorsAndWarnings(_serviceStateChangeListener.LastStateFromService);
                }

                OnPropertyChanged(nameof(EffectiveRuntimeStatus));
            }
        }

        #endregion
    }
}
