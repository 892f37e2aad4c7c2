using System;
using System.Collections.ObjectModel;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// The notification rules (or rule templates) of one target (IANDatabase.GetNotificationRulesForTarget): found
    /// by the search, new ones made by the factory.
    /// </summary>
    public class NotificationRulesViewModel : ViewModelBase
    {
        private readonly IPISystemExplorerContext _pseContext;
        private readonly INotificationRuleSearchCriteria _search;
        private readonly INotificationRuleFactory _factory;
        private ObservableCollection<INotificationRule> _notificationRules;

        public NotificationRulesViewModel(IPISystemExplorerContext pseContext, INotificationRuleSearchCriteria search, INotificationRuleFactory factory)
        {
            if (pseContext == null)
                throw new ArgumentNullException(nameof(pseContext));
            if (search == null)
                throw new ArgumentNullException(nameof(search));
            _pseContext = pseContext;
            _search = search;
            _factory = factory;
        }

        public object SearchContext
        {
            get { return _search.SearchContext; }
        }

        public ObservableCollection<INotificationRule> NotificationRules
        {
            get
            {
                if (_notificationRules == null)
                {
                    Refresh();
                }
                return _notificationRules;
            }
        }

        public void Refresh()
        {
            _notificationRules = new ObservableCollection<INotificationRule>(_search.FindNotificationRules());
            OnPropertyChanged(nameof(NotificationRules));
        }

        public ANValidationResult CanCreateNotificationRule()
        {
            return _factory.CanWriteAndNotificationRulesCollection();
        }

        public INotificationRule CreateNotificationRule()
        {
            INotificationRule rule = _factory.CreateNotificationRule();
            NotificationRules.Add(rule);
            return rule;
        }
    }
}
