using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Conversions of native results and of certificates that the operations use.
    /// </summary>
    internal static class NativeExtensions
    {
        /// <summary>
        /// Reads a zero-terminated native string in the system code page; a null pointer gives null.
        /// </summary>
        public static string AsString(this IntPtr value)
        {
            return value == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(value);
        }

        /// <summary>
        /// Reads the 32-bit integer a native field pointer points at.
        /// </summary>
        public static int AsInt(this IntPtr value)
        {
            return Marshal.ReadInt32(value);
        }

        /// <summary>
        /// Copies the native array, so the copy outlives the array's disposal.
        /// </summary>
        public static IReadOnlyList<uint> ToReadOnlyList(this UInt32Array array)
        {
            return array.ToList().AsReadOnly();
        }

        /// <summary>
        /// The certificate's public part (DER), as the server stores a member's certificate.
        /// </summary>
        public static byte[] ToByteArray(this X509Certificate2 certificate)
        {
            return certificate.Export(X509ContentType.Cert);
        }

        public static X509Certificate2 ToPublicCertificate(this byte[] value)
        {
            return new X509Certificate2(value);
        }
    }
}
