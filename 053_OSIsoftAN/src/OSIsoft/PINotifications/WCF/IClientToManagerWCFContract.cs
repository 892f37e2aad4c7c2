namespace OSIsoft.PINotifications.WCF
{
    using OSIsoft.AN.WCF;
    using System;
    using System.ServiceModel;

    /// <summary>
    /// Service interface for clients (web, plug-in, etc.) to communicate with the notification service
    /// </summary>
    [ServiceContract(ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign)]
    internal interface IClientToManagerWCFContract 
    {
        // Status Methods
        /// <summary>
        /// Gets the status of the notification service.
        /// </summary>
        [OperationContract]
        ServiceStatus GetServiceStatus();

        /// <summary>
        /// Gets Runtime Status for the notification with the given identifier
        /// </summary>
        /// <param name="stateRequestList">Identifier for the notification.</param>
        [OperationContract]
        NotificationRuntimeStatusResponse GetNotificationRuntimeStatusByID(NotificationRuntimeStatusGuids stateRequestList); 
        
        /// <summary>
        /// Gets Runtime Status for the requested notifications
        /// in the selected database.
        /// </summary>
        /// <param name="databaseId">The database identifier.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="notificationStatus">The notification status filter.</param>
        [OperationContract]
        PagedResult<RuntimeStatus> GetNotificationsRuntimeStatusByDatabase(Guid databaseId, int page, int pageSize, string notificationStatus); 
    }
}
