/*
 * Status entry keyed by Id. Status is free text rather than an enum, so any value the service
 * sends deserializes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class RuntimeStatus
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Status { get; set; }
        
        [DataMember]
        public IList<string> ErrorReason { get; set; }

        [DataMember]
        public IList<string> ErrorReasonEnglish { get; set; }
    }
}
