using System;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.UI;

namespace NotificationsTriggerCriteriaUC
{
    /// <summary>
    /// The trigger criteria page of a notification rule (TriggerWindowViewModel): the criteria text being edited,
    /// handed to the rule when the page is hidden behind a modal overlay.
    /// </summary>
    public class TriggerCriteriaViewModel : ViewModelBase
    {
        private readonly IPISystemExplorerContext _pseContext;
        private readonly INotificationRule _notification;
        private string _triggerCriteria;

        public TriggerCriteriaViewModel(IPISystemExplorerContext pseContext, INotificationRule notification)
        {
            if (pseContext == null)
                throw new ArgumentNullException(nameof(pseContext));
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));
            _pseContext = pseContext;
            _notification = notification;
            _triggerCriteria = notification.TriggerCriteria;
        }

        public INotificationRule Notification
        {
            get { return _notification; }
        }

        public string TriggerCriteria
        {
            get { return _triggerCriteria; }
            set { SetAndRaise(ref _triggerCriteria, value); }
        }

        public void HandleHidingFromOverlay()
        {
            if (!_notification.IsReadOnly && _triggerCriteria != _notification.TriggerCriteria)
            {
                _notification.TriggerCriteria = _triggerCriteria;
            }
        }
    }
}
