// Stand-in for the notifications service's credential store: hands out its RSA public key (CSP blob)
// with a one-time nonce, and keeps the credentials clients send encrypted with it (OAEP, nonce + UTF-8
// password) in memory, by key (a contact id, "email.primary", "email.backup").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using OSIsoft.PINotifications.WCF;

namespace NotificationsServiceStandIn
{
    public sealed class CredentialStore
    {
        private readonly RSACryptoServiceProvider _rsa = new RSACryptoServiceProvider(2048);
        private readonly HashSet<string> _issuedNonces = new HashSet<string>();
        private readonly Dictionary<string, NetworkCredential> _credentials = new Dictionary<string, NetworkCredential>(StringComparer.OrdinalIgnoreCase);

        public PublicKeyResponse GetPublicKey()
        {
            var nonce = new byte[16];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(nonce);
            lock (_issuedNonces)
                _issuedNonces.Add(Convert.ToBase64String(nonce));
            return new PublicKeyResponse { PublicKey = _rsa.ExportCspBlob(false), Nonce = nonce, Success = true };
        }

        public SetCredentialResponse SetCredential(SetCredentialRequest request)
        {
            if (request?.Nonce == null || request.Cypher == null || string.IsNullOrEmpty(request.Key))
                return Failure("The credential request is incomplete.");
            lock (_issuedNonces)
            {
                // A nonce is good for one credential only.
                if (!_issuedNonces.Remove(Convert.ToBase64String(request.Nonce)))
                    return Failure("The credential request does not use a key handed out by this service.");
            }

            byte[] plain;
            try
            {
                plain = _rsa.Decrypt(request.Cypher, true);
            }
            catch (CryptographicException)
            {
                return Failure("The credential could not be decrypted.");
            }
            if (plain.Length < request.Nonce.Length || !plain.Take(request.Nonce.Length).SequenceEqual(request.Nonce))
                return Failure("The credential was not encrypted with the nonce of the request.");

            string password = Encoding.UTF8.GetString(plain, request.Nonce.Length, plain.Length - request.Nonce.Length);
            lock (_credentials)
                _credentials[request.Key] = new NetworkCredential(request.UserName, password);
            return new SetCredentialResponse { Success = true };
        }

        public NetworkCredential Get(string key)
        {
            lock (_credentials)
                return _credentials.TryGetValue(key, out NetworkCredential credential) ? credential : null;
        }

        private static SetCredentialResponse Failure(string message)
        {
            return new SetCredentialResponse { Success = false, ErrorMessage = message };
        }
    }
}
