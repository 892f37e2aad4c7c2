/*
 * Implements the client-to-manager contract by passing each operation, unchanged, as a lambda to
 * the base class's ProxyCallWithRetry. Callers can therefore use this class as the contract
 * itself, while proxy handling stays in the base class.
 */
using OSIsoft.AN.WCF;
using OSIsoft.PINotifications.WCF;
using System;

namespace OSIsoft.PINotifications.WCF
{
	class ANClientToNotificationWCFClient : ANWCFClientBase<IClientToManagerWCFContract>, IClientToManagerWCFContract
	{
		public ANClientToNotificationWCFClient(IANWCFClientConfigurator<IClientToManagerWCFContract> wcfConfigurator)
			: base(wcfConfigurator)
		{ }


		public ServiceStatus GetServiceStatus()
		{
			return this.ProxyCallWithRetry(proxy => proxy.GetServiceStatus());
		}

		public NotificationRuntimeStatusResponse GetNotificationRuntimeStatusByID(NotificationRuntimeStatusGuids stateRequestList)
		{
			return this.ProxyCallWithRetry(proxy => proxy.GetNotificationRuntimeStatusByID(stateRequestList));
		}

		/// <summary>
		/// Page, page size and status filter go to the service exactly as given; no range or null
		/// checks are made here.
		/// </summary>
		public PagedResult<RuntimeStatus> GetNotificationsRuntimeStatusByDatabase(Guid databaseId, int page, int pageSize, string notificationStatus)
		{
			return this.ProxyCallWithRetry(proxy => proxy.GetNotificationsRuntimeStatusByDatabase(databaseId, page, pageSize, notificationStatus));
		}
	}
}
