/*
 * Turns a string, or the contents of a SecureString, into bytes using Encoding.Default. A null
 * string gives null.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using JetBrains.Annotations;

namespace OSIsoft.PI.Net
{
    internal static class StringExtensions
    {
        [CanBeNull]
        public static byte[] ToByteArray([CanBeNull]this string input)
        {
            return input != null ? Encoding.Default.GetBytes(input) : null;
        }

        [CanBeNull]
        public static byte[] ToByteArray([CanBeNull] this SecureString input)
        {
            var ptr = Marshal.SecureStringToBSTR(input);
            var converted = Marshal.PtrToStringBSTR(ptr);
            // The unmanaged BSTR copy is zeroed and freed before encoding, while converted stays a
            // managed string.
            Marshal.ZeroFreeBSTR(ptr);
            return converted.ToByteArray();
        }
    }
}
