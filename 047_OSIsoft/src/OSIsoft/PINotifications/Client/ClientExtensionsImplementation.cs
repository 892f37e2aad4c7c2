/*
 * Stores a credential on the service in two round trips: fetch a public key and nonce, then send
 * the password encrypted under them.
 */
using OSIsoft.PINotifications.WCF;
using System.Security;

namespace OSIsoft.PINotifications.Client
{
    class ClientExtensionsImplementation : IClientExtensionsImplementation
    {
        public SetCredentialResponse SetCredential(IClientToManagerWCFContract client, string key, string userName, string password)
        {
            PublicKeyResponse response = client.GetPublicKey();
            // On failure the server's error message is passed back and client.SetCredential is
            // never called.
            if (!response.Success)
            {
                return new SetCredentialResponse()
                {
                    Success = false,
                    ErrorMessage = response.ErrorMessage
                };
            }
            byte[] cypher = CryptoHelper.Encrypt(response, password);
            // The nonce sent must be the one fetched just above, since the cipher was built with
            // it. Only the password is encrypted; key and user name go as plain request fields.
            SetCredentialRequest request = new SetCredentialRequest()
            {
                Cypher = cypher,
                Key = key,
                Nonce = response.Nonce,
                UserName = userName
            };
            return client.SetCredential(request);
        }
    }
}
