using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using System.Windows.Media;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Backs the panel the notification rules page shows while its target has no rules (or may get none): the count
    /// and resource texts of the rules (or rule templates), the New command and whether creation is allowed.
    /// </summary>
    public class ANOverlayViewModel : ViewModelBase
    {
        private readonly ObservableCollection<INotificationRule> _notificationRules;
        private readonly INotificationUIResources _resources;
        private bool _isCreationSupported = true;
        private string _noCreationReason;

        internal ANOverlayViewModel(ObservableCollection<INotificationRule> notificationRules, INotificationUIResources resources)
        {
            _notificationRules = notificationRules;
            _resources = resources;
            // Any change of the list changes the count text.
            _notificationRules.CollectionChanged += NotificationRules_CollectionChanged;
        }

        public ICommand CreateNotificationCommand { get; set; }

        /// <summary>Whether new rules (or rule templates) may be created.</summary>
        public bool IsCreationSupported
        {
            get { return _isCreationSupported; }
            set { SetAndRaise(ref _isCreationSupported, value); }
        }

        /// <summary>Why none may be created (shown beside the disabled New command).</summary>
        public string NoCreationReason
        {
            get { return _noCreationReason; }
            set { SetAndRaise(ref _noCreationReason, value); }
        }

        public int Count => _notificationRules.Count;

        public string CreatedNotificationsDetails => _resources.GetCountText(_notificationRules.Count);

        public string CreateNewNotificationOrTemplate => _resources.CreateNewNotificationOrTemplate;

        public string NoNotificationsOrTemplatesConfigured => _resources.NoNotificationsOrTemplatesConfigured;

        public ImageSource NewIconSource => _resources.NewIconSource;

        private void NotificationRules_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Count));
            OnPropertyChanged(nameof(CreatedNotificationsDetails));
        }
    }
}
