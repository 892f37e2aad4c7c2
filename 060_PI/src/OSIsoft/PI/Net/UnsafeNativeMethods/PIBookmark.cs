/*
 * Declares native calls for a bookmark handle: Construct creates it, Reset and Continue act on it,
 * and Delete takes it back.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    #region PIbookmark class functions

    [SuppressUnmanagedCodeSecurity()]
    internal class PIbookmark
    {
        [DllImport("PIInterop", EntryPoint = "PIbookmark_Construct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr Construct();
        [DllImport("PIInterop", EntryPoint = "PIbookmark_Reset", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static void Reset(IntPtr value);
        /// <summary>
        /// The bool return uses default P/Invoke marshaling, a 4-byte Win32 BOOL, so any non-zero
        /// native result reads as true.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIbookmark_Continue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static bool Continue(IntPtr value);
        [DllImport("PIInterop", EntryPoint = "PIbookmark_Delete", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static void Delete(IntPtr value);
    }

    #endregion
}
