/*
 * Builds a native timestamp array from managed ticks in one call and releases it with Destruct.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class PItimestampArray
    {
        /// <summary>
        /// timestampsLength tells the native side how many Int64 entries to read from the pinned
        /// array.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestampArray_ConstructFromTicksArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructFromTicksArray(
            Int64[] timestamps,
            Int32 timestampsLength);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestampArray_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Destruct(IntPtr pointer);
    }
}
