/*
 * Wraps native calls that classify, describe and test integer status codes; each takes the code by
 * value except GetPIStatusType, which also takes an object type.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class PIstatus
    {
        /// <summary>
        /// Passing code by ref hands the native side its address, so it may rewrite the caller's
        /// variable besides returning a type.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstatus_GetPIStatusType", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 GetPIStatusType(ref int code, int objectType);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstatus_GetBufferExceptionType", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 GetBufferExceptionType(int code);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstatus_GetUpdateConsumerState", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 GetUpdateConsumerState(int code);

        /// <summary>
        /// The text arrives as an unmarshalled IntPtr, so turning it into a managed string is the
        /// caller's job.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstatus_GetDescription", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr GetDescription(int code);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PIstatus_IsBad", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool IsBad(int statusCode);
    }
}
