using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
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
        private INotificationRule _selectedNotification;

        public NotificationRulesViewModel(IPISystemExplorerContext pseContext, INotificationRuleSearchCriteria search, INotificationRuleFactory factory)
        {
            if (pseContext == null)
                throw new ArgumentNullException(nameof(pseContext));
            if (search == null)
                throw new ArgumentNullException(nameof(search));
            _pseContext = pseContext;
            _search = search;
            _factory = factory;
            CreateNotificationCommand = new DelegateCommand(p => SelectedNotification = CreateNotificationRule(), p => _factory != null && CanCreateNotificationRule().HasPermission);
        }

        /// <summary>Makes a new rule (or rule template) on the target and selects it (the view's New button).</summary>
        public ICommand CreateNotificationCommand { get; }

        public INotificationRuleSearchCriteria SearchCriteria
        {
            get { return _search; }
        }

        /// <summary>The rule shown in the details of the view.</summary>
        public INotificationRule SelectedNotification
        {
            get { return _selectedNotification; }
            set { SetAndRaise(ref _selectedNotification, value); }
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

        /// <summary>Finds the rules again; the collection stays the same instance (the overlay counts it).</summary>
        public void Refresh()
        {
            if (_notificationRules == null)
                _notificationRules = new ObservableCollection<INotificationRule>(_search.FindNotificationRules());
            else
            {
                _notificationRules.Clear();
                foreach (INotificationRule rule in _search.FindNotificationRules())
                    _notificationRules.Add(rule);
            }
            OnPropertyChanged(nameof(NotificationRules));
        }

        /// <summary>
        /// Shows the target's rules again: found anew (with the server's changes) when <paramref name="getServerChanges"/>
        /// or not yet loaded, the selected rule staying selected while it exists; else each shown rule drops its
        /// lazily made panes.
        /// </summary>
        public void Reload(bool getServerChanges)
        {
            if (_notificationRules == null || getServerChanges)
            {
                Guid? selectedId = _selectedNotification?.ID;
                Refresh();
                SelectedNotification = selectedId.HasValue ? _notificationRules.FirstOrDefault(r => r.ID == selectedId.Value) : null;
            }
            else
            {
                foreach (INotificationRule rule in _notificationRules)
                    rule.Reload(false);
            }
        }

        /// <summary>Selects the rule with that ID (nothing when the target has none).</summary>
        public void SelectNotification(Guid id)
        {
            SelectedNotification = NotificationRules.FirstOrDefault(r => r.ID == id);
        }

        /// <summary>Writes the pending edits of the shown rules into AF (before the explorer's save).</summary>
        public void WriteChangesToAF()
        {
            if (_notificationRules == null)
                return;
            foreach (INotificationRule rule in _notificationRules)
                rule.WriteChangesToAF();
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
