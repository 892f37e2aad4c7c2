/*
 * Encrypts a string for the service with its RSA public key, after putting the server nonce in
 * front of the string's UTF-8 bytes.
 */
using OSIsoft.PINotifications.WCF;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace OSIsoft.PINotifications.Client
{
    internal static class CryptoHelper
    {
        public static byte[] Encrypt(PublicKeyResponse response, string plaintext)
        {
            byte[] unsalted = UTF8Encoding.UTF8.GetBytes(plaintext);
            return Encrypt(response.PublicKey, response.Nonce, unsalted);
        }

        internal static byte[] Encrypt(byte[] publicKey, byte[] salt, byte[] plaintext)
        {
            // Example: a 16-byte nonce and the password abc give a 19-byte buffer, with the nonce
            // in bytes 0 to 15 and the text in bytes 16 to 18.
            byte[] combined = new byte[salt.Length + plaintext.Length];
            Array.Copy(salt, combined, salt.Length);
            Array.Copy(plaintext, 0, combined, salt.Length, plaintext.Length);

            using (RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider())
            {
                rsaProvider.ImportCspBlob(publicKey);
                // true selects OAEP padding, which caps nonce plus text at the key size in bytes
                // minus 42. That is 214 bytes for a 2048-bit key, and longer input throws
                // CryptographicException.
                return rsaProvider.Encrypt(combined, true);
            }
        }
    }
}
