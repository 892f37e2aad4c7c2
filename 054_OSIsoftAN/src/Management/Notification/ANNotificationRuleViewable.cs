using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AN.Service;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.Management.Notification
{
    /// <summary>
    /// A notification rule as the management grid lists it, beside the analyses: the rule, its
    /// target and its state in the notifications service (ANNotificationRuntimeInformation).
    /// </summary>
    internal class ANNotificationRuleViewable : AFNamedTransactableWrapper<AFNotificationRule>, IANSelectable
    {
        private IANTargetViewModel _target;

        private ANNotificationRuntimeInformation _runtimeInformation;

        public ANNotificationRuleViewable(AFNotificationRule notificationRule, IANNotificationServiceStatus serviceStatusProvider)
            : base(notificationRule)
        {
            ServiceStatusProvider = serviceStatusProvider;
        }

        /// <summary>
        /// The notifications service whose state the runtime information follows; null when no service is known.
        /// </summary>
        public IANNotificationServiceStatus ServiceStatusProvider { get; }

        /// <summary>
        /// Revision 0 means the rule has never been checked in.
        /// </summary>
        public bool HasNeverBeenCheckedIn => ((IAFTransactable)AFObject).RevisionNumber == 0;

        /// <summary>
        /// The element the rule is defined on; null when the rule has none.
        /// </summary>
        public IANTargetViewModel Target
        {
            get
            {
                AFElement target = AFObject.Target;
                if (target == null)
                {
                    _target = null;
                }
                else if (_target == null || ((IANObject)_target).AFObject != target)
                {
                    _target = new ANElementTargetViewModel(target);
                }

                return _target;
            }
        }

        /// <summary>
        /// Created on first access; it listens to the rule's changes and to the service's state.
        /// </summary>
        public ANNotificationRuntimeInformation RuntimeInformation => _runtimeInformation ?? (_runtimeInformation = new ANNotificationRuntimeInformation(this));

        public IANSelectionTracker SelectionTracker { get; set; }

        public bool IsSelected
        {
            get { return SelectionTracker != null && SelectionTracker.IsSelected(this); }
            set { SelectionTracker?.SetSelection(this, value); }
        }

        public bool IsSuspended
        {
            get { return _runtimeInformation != null && _runtimeInformation.IsSuspended; }
            set { _runtimeInformation?.SetSuspended(value); }
        }

        public void OnSelectionChanged()
        {
            OnPropertyChanged(nameof(IsSelected));
        }

        /// <summary>
        /// Reads the rule again from the server; with subscribeToUpdates a new runtime information
        /// follows the reloaded rule's changes and the service's state.
        /// </summary>
        public void Reload(bool subscribeToUpdates)
        {
            AFObject.Refresh();
            _target = null;
            if (subscribeToUpdates)
            {
                _runtimeInformation = new ANNotificationRuntimeInformation(this);
                OnPropertyChanged(nameof(RuntimeInformation));
            }

            OnPropertyChanged(nameof(Target));
            OnPropertyChanged(nameof(Name));
        }
    }
}
