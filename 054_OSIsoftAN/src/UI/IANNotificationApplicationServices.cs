/*
 * Notification counterpart of the analysis services bundle: a configuration store, a WCF client
 * and a service status, disposable as a whole.
 */
using System;
using OSIsoft.AN.Service;
using OSIsoft.PINotifications.WCF;

namespace OSIsoft.AN.UI
{
    internal interface IANNotificationApplicationServices : IDisposable
    {
        IPINotificationConfigurationStore GlobalConfiguration { get; }

        IANWCFClientToNotification Client { get; }

        IANNotificationServiceStatus ServiceStatus { get; }
    }
}
