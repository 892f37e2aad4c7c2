/*
 * Produces SHA-256 digests as uppercase hexadecimal strings with no separators. One overload
 * hashes the C# source a CodeDOM provider generates for a compile unit, the other a plain string.
 * Both encode text as UTF-16 through Encoding.Unicode.
 */
using Microsoft.CSharp;
using System;
using System.CodeDom;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace OSIsoft.PINotifications.WebService
{
    internal class HashHelper
    {
        /// <summary>
        /// Computes the hash from a code dom cu.
        /// </summary>
        /// <param name="codeCompileUnit">The code dom compile unit.</param>
        public static string ComputeHash(CSharpCodeProvider provider, CodeCompileUnit codeCompileUnit)
        {
            using (HashAlgorithm hashAlgorithm = SHA256.Create())
            {
                // Writing into a CryptoStream over Stream.Null passes every generated byte through
                // the hash and throws the output away, so the source is never held as one string.
                using (CryptoStream stream = new CryptoStream(Stream.Null, hashAlgorithm, CryptoStreamMode.Write))
                {
                    using (StreamWriter writer = new StreamWriter(stream, Encoding.Unicode))
                    {
                        provider.GenerateCodeFromCompileUnit(codeCompileUnit, writer, null);
                    }
                }

                // Hash is read only after the CryptoStream has been disposed, because disposing it
                // finishes the final block. The 32 hash bytes become "AB-01-…", and removing the
                // dashes leaves 64 hex characters.
                return BitConverter.ToString(hashAlgorithm.Hash).Replace("-", string.Empty);
            }
        }

        public static string ComputeHash(string input)
        {
            byte[] inputBytes = Encoding.Unicode.GetBytes(input);
            using (HashAlgorithm hashAlgorithm = SHA256.Create())
            {
                byte[] hash = hashAlgorithm.ComputeHash(inputBytes);
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}
