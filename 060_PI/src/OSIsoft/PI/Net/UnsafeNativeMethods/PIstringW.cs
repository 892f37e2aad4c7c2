/*
 * Manages native wide-string handles: Create builds one from a managed string, GetCharArray reads
 * its characters and length back, and Delete releases the handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class PIstringW
    {
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstringW_Empty", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Empty();

        /// <summary>
        /// CharSet.Unicode sends the string as a null-terminated UTF-16 pointer that is valid only
        /// for the duration of the call.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstringW_Create", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl,
           CharSet = CharSet.Unicode)]
        public static extern IntPtr Create(string value);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstringW_Delete", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Delete(IntPtr ptr);

        /// <summary>
        /// arraySize reports how many characters the returned pointer covers.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstringW_GetCharArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe Char* GetCharArray(
            IntPtr piStringPtr,
            out Int32 arraySize);
    }
}
