/*
 * Extends the WCF client by exposing the base class's ServiceUri through an explicit
 * implementation of the manager interface.
 */
using OSIsoft.PINotifications.WCF;
using System;

namespace OSIsoft.PINotifications.Client
{
    internal class PINotificationsWCFClientManager : PINotificationsWCFClient, IPINotificationsWCFClientManager
    {
        public PINotificationsWCFClientManager(IWCFClientConfigurator<IClientToManagerWCFContract> wcfConfigurator) : base(wcfConfigurator)
        {
        }

        Uri IPINotificationsWCFClientManager.ServiceUri => ServiceUri;
    }
}
