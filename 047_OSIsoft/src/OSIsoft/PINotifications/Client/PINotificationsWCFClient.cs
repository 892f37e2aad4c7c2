/*
 * Implements the client-to-manager contract by forwarding each operation to a proxy supplied by
 * the base class. Every method follows one pattern: a local result starts at null, a lambda handed
 * to ProxyCallWithRetry calls the same-named operation on the proxy and stores its return value in
 * that local, and the method then returns the local. Arguments pass through unchanged, and the
 * configurator given to the constructor goes straight to the base class.
 */
using OSIsoft.PINotifications.WCF;
using System;

namespace OSIsoft.PINotifications.Client
{
    internal class PINotificationsWCFClient :
        PINotificationsWCFClientBase<IClientToManagerWCFContract>, IClientToManagerWCFContract
    {
        public PINotificationsWCFClient(IWCFClientConfigurator<IClientToManagerWCFContract> wcfConfigurator) : base(wcfConfigurator)
        {
        }

        public TestDeliveryChannelResponse TestDeliveryChannel(string channelName, TestDeliveryChannelRequest request)
        {
            // The lambda below captures this local; if the proxy call never assigns it, the caller
            // gets null rather than an exception from this method.
            TestDeliveryChannelResponse result = null;
            // ProxyCallWithRetry may run the lambda more than once, so the result holds whatever
            // the last successful assignment stored.
            ProxyCallWithRetry((proxy) => result = proxy.TestDeliveryChannel(channelName, request));
            return result;
        }

        public ServiceStatus GetServiceStatus()
        {
            ServiceStatus result = null;
            ProxyCallWithRetry(proxy => result = proxy.GetServiceStatus());
            return result;
        }

        public ServiceDiagnostics GetServiceDiagnostics()
        {
            ServiceDiagnostics result = null;
            ProxyCallWithRetry(proxy => result = proxy.GetServiceDiagnostics());
            return result;
        }

        /// <summary>
        /// The page and page size are forwarded as given, with no range checks on this side.
        /// </summary>
        public PagedResult<RuntimeStatus> GetNotificationRuntimeStatusByElement(Guid elementId, int page, int pageSize)
        {
            PagedResult<RuntimeStatus> result = null;
            ProxyCallWithRetry(proxy => result = proxy.GetNotificationRuntimeStatusByElement(elementId, page, pageSize));
            return result;
        }

        public NotificationRuntimeStatusResponse GetNotificationRuntimeStatusByID(NotificationRuntimeStatusGuids guids)
        {
            NotificationRuntimeStatusResponse result = null;
            ProxyCallWithRetry(proxy => result = proxy.GetNotificationRuntimeStatusByID(guids));
            return result;
        }

        /// <summary>
        /// The status filter string is forwarded unchanged, including null.
        /// </summary>
        public PagedResult<RuntimeStatus> GetNotificationsRuntimeStatusByDatabase(Guid databaseId, int page, int pageSize, string status)
        {
            PagedResult<RuntimeStatus> result = null;
            ProxyCallWithRetry(proxy => result = proxy.GetNotificationsRuntimeStatusByDatabase(databaseId, page, pageSize, status));
            return result;
        }

        public TestDeliveryFormatResponse TestDeliveryFormat(string channelName, TestDeliveryFormatRequest request)
        {
            TestDeliveryFormatResponse result = null;
            ProxyCallWithRetry((proxy) => result = proxy.TestDeliveryFormat(channelName, request));
            return result;
        }

        public PublicKeyResponse GetPublicKey()
        {
            PublicKeyResponse result = null;
            ProxyCallWithRetry(proxy => result = proxy.GetPublicKey());
            return result;
        }

        /// <summary>
        /// The request is passed to the proxy as is, so any protection of the credential it carries
        /// happens elsewhere.
        /// </summary>
        public SetCredentialResponse SetCredential(SetCredentialRequest request)
        {
            SetCredentialResponse result = null;
            ProxyCallWithRetry(proxy => result = proxy.SetCredential(request));
            return result;
        }
    }
}
