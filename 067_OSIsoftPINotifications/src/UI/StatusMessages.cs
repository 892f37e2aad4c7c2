using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OSIsoft.PINotifications.WCF;

namespace OSIsoft.PINotifications.UI
{
    // What NotificationServiceStatus learns on each check, sent through the event aggregator.

    /// <summary>The notifications service's state as last checked.</summary>
    public class ServiceStatusInformation
    {
        /// <summary>The service's answer (null when it could not be reached).</summary>
        public ServiceStatus Status { get; set; }

        public ServiceConnectionStatus ConnectionStatus { get; set; }

        public Uri ClientUri { get; set; }

        /// <summary>Why the service could not be reached.</summary>
        public Exception Exception { get; set; }

        public DateTime LastChecked { get; set; }
    }

    /// <summary>The service status was checked again.</summary>
    public class UpdatedServiceStatusInfo
    {
        public ServiceStatusInformation Info { get; set; }
    }

    /// <summary>The AF status (enabled/disabled) of a notification rule was read again.</summary>
    public class UpdatedAFStatus
    {
        public object NotificationRule { get; set; }
    }

    /// <summary>The service's runtime status of one notification rule.</summary>
    public class RuntimeStatus
    {
        public string Status { get; set; }

        public ObservableCollection<string> ErrorReason { get; set; }
    }

    /// <summary>Runtime statuses of the current element's notification rules, by rule ID (one page of them).</summary>
    public class UpdatedRuntimeStatus
    {
        public UpdatedRuntimeStatus(IDictionary<Guid, RuntimeStatus> statuses)
        {
            Statuses = statuses;
        }

        public IDictionary<Guid, RuntimeStatus> Statuses { get; private set; }
    }
}
