/*
 * Wraps a native array of 8-bit strings: Construct creates it, AddValue appends byte buffers,
 * GetCount and GetValue read it back, and Destruct releases it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class PIstringarray
    {
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstringarray_Construct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Construct();

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstringarray_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Destruct(IntPtr pointer);

        /// <summary>
        /// Returns an unmarshalled pointer to the characters at index, so the caller builds the
        /// managed string itself.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstringarray_GetValue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe SByte* GetValue(
            IntPtr pointer,
            Int32 index);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstringarray_GetCount", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 GetCount(IntPtr pointer);

        /// <summary>
        /// The byte count travels in length because the array itself arrives as a bare pointer; the
        /// Int32 result is the native call's outcome.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstringarray_AddValue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AddValue(
            IntPtr pointer,
            byte[] value,
            int length);
    }
}
