/*
 * Declares native bindings for a second-level table whose entries pair a key with a nested variant
 * table, reached as an IntPtr. It follows the same lifecycle as the single-level table: Construct
 * or Move, then calls taking the table pointer, then Destruct. Every key here crosses as a byte
 * array plus length, and entries are read back by index or by key.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class PIvarianttabletable
    {
        [DllImport("PIInterop", EntryPoint = "PIvarianttabletable_Construct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr Construct();
        [DllImport("PIInterop", EntryPoint = "PIvarianttabletable_Move", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr Move(IntPtr table);
        [DllImport("PIInterop", EntryPoint = "PIvarianttabletable_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Destruct(IntPtr table);
        [DllImport("PIInterop", EntryPoint = "PIvarianttabletable_Clear", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Clear(IntPtr table);
        [DllImport("PIInterop", EntryPoint = "PIvarianttabletable_Count", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Count(IntPtr table);
        /// <summary>
        /// Returns the key as an IntPtr, unlike the single-level table's signed-byte pointer, with
        /// success or failure reported in statusCode.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttabletable_GetKeyByIndex", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr GetKeyByIndex(IntPtr table, int index, out int statusCode);
        [DllImport("PIInterop", EntryPoint = "PIvarianttabletable_GetVTByIndex", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr GetVTByIndex(IntPtr table, int index, out int statusCode);
        /// <summary>
        /// The nested table comes back through the out pointer and is usable only when the int
        /// result reports success; keyLength must match the bytes intended from the key array.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttabletable_GetValueAsVT", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetValueAsVT(IntPtr table, byte[] key, int keyLength, out IntPtr value);
        [DllImport("PIInterop", EntryPoint = "PIvarianttabletable_AddUInt32", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddUInt32(IntPtr table, byte[] key, int keyLength, UInt32 value);
        [DllImport("PIInterop", EntryPoint = "PIvarianttabletable_AddVT", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddVT(IntPtr table, byte[] key, int keyLength, IntPtr vt);
    }
}
