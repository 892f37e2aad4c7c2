/*
 * Converts managed byte buffers into native 8-bit string handles, reads handles back as raw
 * character pointers, and releases handles through Delete.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class PIstring
    {
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstring_Empty", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Empty();

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstring_Null", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Null();

        /// <summary>
        /// A byte[] reaches native code as a bare pointer, so stringSize must carry the number of
        /// bytes to read.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "marshal_as_PIstring", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr marshal_as_PIstring(
            byte[] value,
            int stringSize);

        /// <summary>
        /// The SByte* return gets no marshalling, so the caller reads or copies the characters
        /// itself.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "marshal_as_string", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe SByte* marshal_as_string(IntPtr value);

        /// <summary>
        /// Both inputs are native string handles; a further handle comes back through encrypted
        /// besides the Int32 result.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstring_EncryptPassword", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 EncryptPassword(
            IntPtr userName,
            IntPtr password,
            out IntPtr encrypted);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstring_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Delete(IntPtr value);
    }
}
