namespace OSIsoft.AN.Service
{
    using System;
    using OSIsoft.PINotifications.WCF;

    /// <summary>
    /// Polls the notifications service for its status and the runtime status of the
    /// notification rules its listeners observe.
    /// </summary>
    internal interface IANNotificationServiceStatus : IANServiceStatus<RuntimeStatus>
    {
        /// <summary>
        /// The address of the notifications service.
        /// </summary>
        Uri ServiceUri { get; }
    }
}
