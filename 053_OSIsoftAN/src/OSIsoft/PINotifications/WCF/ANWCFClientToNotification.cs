/*
 * Adds IANWCFClientToNotification to the forwarding client by exposing the base class's ServiceUri
 * through an explicit interface member.
 */
using OSIsoft.AN.WCF;
using System;

namespace OSIsoft.PINotifications.WCF
{
	class ANWCFClientToNotification : ANClientToNotificationWCFClient, IANWCFClientToNotification
	{
		public ANWCFClientToNotification(IANWCFClientConfigurator<IClientToManagerWCFContract> wcfConfigurator)
				: base(wcfConfigurator)
		{ }
		Uri IANWCFClientToNotification.ServiceUri
		{
			get
			{ return this.ServiceUri; }
		}
	}
}
