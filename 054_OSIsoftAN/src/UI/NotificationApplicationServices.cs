/*
 * Builds the notification services for the UI from one configuration store. The store comes from a
 * PISystem or is passed in directly. The WCF client is built on that store, and the service status
 * object is built on the client. Dispose releases them in reverse order, the status object before
 * the client it depends on.
 */
using OSIsoft.AF;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;
using OSIsoft.PINotifications.WCF;

namespace OSIsoft.AN.UI
{
    internal class NotificationApplicationServices : IANNotificationApplicationServices
    {
        private readonly ANWCFClientToNotification _client;
        private readonly ANNotificationServiceStatus _serviceStatus;

        public NotificationApplicationServices(PISystem system)
            : this(new PINotificationsConfigurationStore(system))
        {
        }

        public NotificationApplicationServices(PINotificationsConfigurationStore store)
        {
            GlobalConfiguration = store;
            // The client must be created before the status object, because the status object is
            // built on it through the Client property.
            _client = new ANWCFClientToNotification(GlobalConfiguration);
            _serviceStatus = new ANNotificationServiceStatus(Client);
        }

        public IPINotificationConfigurationStore GlobalConfiguration { get; private set; }

        public IANWCFClientToNotification Client
        {
            get { return _client; }
        }

        public IANNotificationServiceStatus ServiceStatus
        {
            get { return _serviceStatus; }
        }

        public void Dispose()
        {
            // The status object is disposed first, while the client it wraps is still usable.
            _serviceStatus.Dispose();
            _client.Dispose();
        }
    }
}
