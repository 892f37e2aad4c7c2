/*
 * Serializable list of notification GUIDs; only DataMember properties cross the wire.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class NotificationRuntimeStatusGuids
    {
        [DataMember]
        public IList<Guid> NotificationGuids { get; set; }
    }
}
