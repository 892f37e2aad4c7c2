using System;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// The subscriptions pane of a notification rule (INotificationRule.SubscriptionsAndContactsViewModel): the
    /// rule's subscriptions, built for the rule selected in the explorer context.
    /// </summary>
    public class SubscriptionsAndContactsViewModel
    {
        private readonly IPISystemExplorerContext _pseContext;
        private SubscriptionsViewModel _subscriptions;

        public SubscriptionsAndContactsViewModel(IPISystemExplorerContext pseContext)
        {
            if (pseContext == null)
                throw new ArgumentNullException(nameof(pseContext));
            _pseContext = pseContext;
        }

        public SubscriptionsViewModel SubscriptionsViewModel
        {
            get
            {
                if (_subscriptions == null)
                {
                    _subscriptions = new SubscriptionsViewModel(_pseContext);
                }
                return _subscriptions;
            }
        }
    }
}
