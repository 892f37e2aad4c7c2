/*
 * Declares native entry points for single blobs and blob arrays. Construct and ConstructArray
 * return new native handles as IntPtr, GetArraySize reads an array's element count as an unsigned
 * 32-bit value, and Delete and DestructArray take those handles back.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    #region PIblob class functions

    /// <summary>
    /// Stack-walk checks are suppressed for these calls, so only the internal modifier limits
    /// access.
    /// </summary>
    [SuppressUnmanagedCodeSecurity()]
    internal class PIBlob
    {
        [DllImport("PIInterop", EntryPoint = "PIblob_Construct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr Construct();
        [DllImport("PIInterop", EntryPoint = "PIblob_Delete", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static void Delete(IntPtr value);

        [DllImport("PIInterop", EntryPoint = "PIblob_ConstructArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructArray();

        [DllImport("PIInterop", EntryPoint = "PIblob_GetArraySize", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetArraySize(IntPtr arrayPtr);

        [DllImport("PIInterop", EntryPoint = "PIblob_DestructArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructArray(IntPtr arrayPtr);
    }

    #endregion
}
