/*
 * Wraps a native array of UInt32 values: Construct creates it, AddValue appends, SetValueAt
 * overwrites by index, GetCount and GetValue read it back, and Destruct releases it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class PIuint32array
    {
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIuint32array_Construct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Construct();

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIuint32array_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Destruct(IntPtr pointer);

        /// <summary>
        /// GetValue returns the element directly with no status, unlike the add and set calls,
        /// which return Int32.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIuint32array_GetValue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 GetValue(
            IntPtr pointer,
            int index);

        /// <summary>
        /// ExactSpelling stops the runtime from trying name variants, so this entry-point string
        /// must match the native export character for character.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIunint32Array_SetValueAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 SetValueAt(
            IntPtr pointer,
            int index,
            UInt32 item);

        /// <summary>
        /// The count comes back as UInt32 while GetValue and SetValueAt take an int index, so a
        /// cast is needed between them.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIuint32array_GetCount", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 GetCount(IntPtr pointer);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIuint32array_AddValue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AddValue(
            IntPtr pointer,
            UInt32 item);
    }
}
