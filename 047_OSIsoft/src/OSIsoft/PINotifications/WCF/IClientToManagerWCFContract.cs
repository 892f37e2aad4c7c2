using System;
using System.ServiceModel;

namespace OSIsoft.PINotifications.WCF
{
    /// <summary>
    /// Service interface for clients (plug-ins, editors) to the notification service: status,
    /// runtime status of notification rules, tests of delivery channels and formats, and stored
    /// credentials.
    /// </summary>
    [ServiceContract]
    public interface IClientToManagerWCFContract
    {
        [OperationContract]
        ServiceStatus GetServiceStatus();

        [OperationContract]
        ServiceDiagnostics GetServiceDiagnostics();

        [OperationContract]
        PagedResult<RuntimeStatus> GetNotificationRuntimeStatusByElement(Guid elementId, int page, int pageSize);

        [OperationContract]
        NotificationRuntimeStatusResponse GetNotificationRuntimeStatusByID(NotificationRuntimeStatusGuids guids);

        [OperationContract]
        PagedResult<RuntimeStatus> GetNotificationsRuntimeStatusByDatabase(Guid databaseId, int page, int pageSize, string status);

        /// <summary>
        /// Sends a test message through the named delivery channel configured by the request.
        /// </summary>
        [OperationContract]
        TestDeliveryChannelResponse TestDeliveryChannel(string channelName, TestDeliveryChannelRequest request);

        /// <summary>
        /// Sends a test message formatted by the request's format properties.
        /// </summary>
        [OperationContract]
        TestDeliveryFormatResponse TestDeliveryFormat(string channelName, TestDeliveryFormatRequest request);

        /// <summary>
        /// The key that credentials sent to SetCredential are encrypted with.
        /// </summary>
        [OperationContract]
        PublicKeyResponse GetPublicKey();

        [OperationContract]
        SetCredentialResponse SetCredential(SetCredentialRequest request);
    }
}
