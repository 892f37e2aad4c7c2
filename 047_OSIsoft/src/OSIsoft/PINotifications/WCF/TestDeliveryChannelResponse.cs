/*
 * Outcome of a delivery channel test: a success flag and error text.
 */
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class TestDeliveryChannelResponse
    {
        [DataMember]
        public bool IsSuccessful { get; set; }

        [DataMember]
        public string Error { get; set; }
    }
}
