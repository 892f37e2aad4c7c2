using System;
using System.ComponentModel;
using System.Globalization;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// What the notification rules page of an element (or element template) shows: the target's rules, or the
    /// overlay while there are none or none may be made, and the notifications service's last status.
    /// </summary>
    public class NotificationsForTargetViewModel : ViewModelBase
    {
        private readonly IPISystemExplorerContext _pseContext;
        private ServiceStatusInformation _statusInfo;

        public NotificationsForTargetViewModel(IPISystemExplorerContext pseContext, NotificationRulesViewModel notificationsViewModel, ANOverlayViewModel overlayViewModel)
        {
            _pseContext = pseContext;
            NotificationsViewModel = notificationsViewModel;
            OverlayViewModel = overlayViewModel;
            OverlayViewModel.PropertyChanged += OverlayViewModel_PropertyChanged;

            _statusInfo = pseContext.LastStatusInfo;
            // NotificationServiceStatus reports each check through the context's aggregator.
            pseContext.EventAggregator.Subscribe<UpdatedServiceStatusInfo>(message => StatusInfo = message.Info, ThreadOption.UIThread, ReferenceStrength.Weak);
        }

        public NotificationRulesViewModel NotificationsViewModel { get; }

        public ANOverlayViewModel OverlayViewModel { get; }

        /// <summary>The rules list while creation is supported and there are rules; else the overlay.</summary>
        public object ContentViewModel
        {
            get
            {
                if (OverlayViewModel.IsCreationSupported && OverlayViewModel.Count != 0)
                    return NotificationsViewModel;
                return OverlayViewModel;
            }
        }

        public ServiceConnectionStatus ConnectionStatus => _statusInfo == null ? ServiceConnectionStatus.NoStatus : _statusInfo.ConnectionStatus;

        public string ConnectionDetailMessage
        {
            get
            {
                if (_statusInfo == null)
                    return string.Empty;
                string host = _statusInfo.ClientUri == null ? string.Empty : _statusInfo.ClientUri.Host;
                return string.Format(CultureInfo.CurrentCulture, LocalizedResources.P_StatusUpdatedAt, host, _statusInfo.LastChecked.ToLocalTime());
            }
        }

        private ServiceStatusInformation StatusInfo
        {
            set
            {
                _statusInfo = value;
                OnPropertyChanged(nameof(ConnectionStatus));
                OnPropertyChanged(nameof(ConnectionDetailMessage));
            }
        }

        private void OverlayViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ANOverlayViewModel.Count) || e.PropertyName == nameof(ANOverlayViewModel.IsCreationSupported))
                OnPropertyChanged(nameof(ContentViewModel));
        }
    }
}
