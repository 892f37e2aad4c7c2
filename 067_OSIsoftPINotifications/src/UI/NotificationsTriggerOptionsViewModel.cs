/*
 * Exposes a notification rule's trigger options to a binding view. Each getter reads from the
 * rule, and each setter writes straight into the rule and then raises a change notification, so
 * the view model keeps no copy of its own. The constructor rejects a null context or rule, which
 * lets every accessor use the rule without checks.
 */
using System;
using OSIsoft.AF.Notification;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.UI;

namespace NotificationsTriggerOptionsUC
{
    /// <summary>
    /// The trigger options page of a notification rule (TriggerOptionsContainerViewModel): resend and
    /// non-repetition intervals and what happens when several event frames trigger.
    /// </summary>
    public class NotificationsTriggerOptionsViewModel : ViewModelBase
    {
        private readonly IPISystemExplorerContext _pseContext;
        private readonly INotificationRule _notification;

        public NotificationsTriggerOptionsViewModel(IPISystemExplorerContext pseContext, INotificationRule notification)
        {
            if (pseContext == null)
                throw new ArgumentNullException(nameof(pseContext));
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));
            _pseContext = pseContext;
            _notification = notification;
        }

        /// <summary>
        /// Read straight from the rule with no notification, so a binding sees a change in the
        /// rule's read-only state only when it reads the property again.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _notification.IsReadOnly; }
        }

        public TimeSpan ResendInterval
        {
            get { return _notification.ResendInterval; }
            // The rule is written first and the notification follows, so listeners that read the
            // property see the new value. Every set notifies, even when the value is unchanged.
            set { _notification.ResendInterval = value; OnPropertyChanged(); }
        }

        public TimeSpan NonrepetitionInterval
        {
            get { return _notification.NonrepetitionInterval; }
            set { _notification.NonrepetitionInterval = value; OnPropertyChanged(); }
        }

        public AFMultiTriggerEventOption MultiTriggerOption
        {
            get { return _notification.MultiTriggerOption; }
            set { _notification.MultiTriggerOption = value; OnPropertyChanged(); }
        }
    }
}
