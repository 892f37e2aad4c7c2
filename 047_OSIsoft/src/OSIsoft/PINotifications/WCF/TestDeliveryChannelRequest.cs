/*
 * Request carrying a delivery channel configuration string to test.
 */
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class TestDeliveryChannelRequest
    {
        [DataMember]
        public string ConfigString { get; set; }
    }
}
