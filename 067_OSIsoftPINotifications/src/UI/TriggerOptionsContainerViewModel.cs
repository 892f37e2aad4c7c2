/*
 * Keeps the context and rule for the trigger options part of the trigger window, and creates the
 * options view model from them only when it is first requested. Both constructor arguments are
 * required and are never replaced.
 */
using NotificationsTriggerOptionsUC;
using System;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// ViewModel for the user control selected by radio buttons in TriggerOptionsWindow.
    /// </summary>
    public class TriggerOptionsContainerViewModel
    {
        private INotificationRule _notification;
        private NotificationsTriggerOptionsViewModel _notificationsTriggerOptionsViewModel;
        private IPISystemExplorerContext _pseContext;

        public TriggerOptionsContainerViewModel(IPISystemExplorerContext pseContext, INotificationRule notification)
        {
            if (pseContext == null)
                throw new ArgumentNullException(nameof(pseContext));
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));
            _pseContext = pseContext;
            _notification = notification;
        }

        public NotificationsTriggerOptionsViewModel NotificationsTriggerOptionsViewModel
        {
            get
            {
                // Created on the first read and reused afterwards, so every binding gets the same
                // instance built from the same rule.
                if (this._notificationsTriggerOptionsViewModel == null)
                {
                    this._notificationsTriggerOptionsViewModel = new NotificationsTriggerOptionsViewModel(_pseContext, _notification);
                }
                return _notificationsTriggerOptionsViewModel;
            }
        }
    }
}
