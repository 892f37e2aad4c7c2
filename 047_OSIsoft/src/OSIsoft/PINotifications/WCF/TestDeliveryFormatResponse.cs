/*
 * Outcome of a delivery format test: a success flag and error text.
 */
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class TestDeliveryFormatResponse
    {
        [DataMember]
        public bool IsSuccessful { get; set; }

        [DataMember]
        public string Error { get; set; }
    }
}
