/*
 * Request to test a delivery format: a configuration string, named string properties, and the
 * GUIDs of a notification rule or template and a contact template.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class TestDeliveryFormatRequest
    {
        [DataMember]
        public string ConfigString { get; set; }

        [DataMember]
        public IDictionary<string, string> Properties { get; set; }

        [DataMember]
        public Guid NotificationRuleOrTemplateId { get; set; }

        [DataMember]
        public Guid NotificationContactTemplateId { get; set; }
    }
}
