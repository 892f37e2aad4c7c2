/*
 * Built by ClientExtensionsImplementation: Cypher is the RSA-OAEP encryption of Nonce followed by
 * the UTF-8 password.
 */
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class SetCredentialRequest
    {
        [DataMember]
        public byte[] Cypher { get; set; }
        [DataMember]
        public byte[] Nonce { get; set; }
        [DataMember]
        public string Key { get; set; }
        [DataMember]
        public string UserName { get; set; }
    }
}
