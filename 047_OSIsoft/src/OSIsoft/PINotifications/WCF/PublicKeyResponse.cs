/*
 * Key material for SetCredential. PublicKey must be a CSP blob, and Nonce is put in front of the
 * plaintext and echoed back.
 */
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class PublicKeyResponse
    {
        [DataMember]
        public byte[] PublicKey { get; set; }

        [DataMember]
        public byte[] Nonce { get; set; }

        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
