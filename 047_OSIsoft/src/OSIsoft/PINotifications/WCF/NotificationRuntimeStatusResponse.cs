/*
 * Serializable response wrapping a list of RuntimeStatus entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class NotificationRuntimeStatusResponse
    {
        [DataMember]
        public List<RuntimeStatus> Status { get; set; }
    }
}
