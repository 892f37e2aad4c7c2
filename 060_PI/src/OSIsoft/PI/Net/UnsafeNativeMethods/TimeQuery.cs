/*
 * Declares three native factories, each of which returns an int result and hands a query object
 * out through an IntPtr; that pointer is meaningful only when the result reports success.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class TimeQuery
    {
        [DllImport("PIInterop", EntryPoint = "TimeQuery_GetTimeQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetTimeQuery(out IntPtr query);
        [DllImport("PIInterop", EntryPoint = "TimeQuery_GetCoarseTimeQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetCoarseTimeQuery(out IntPtr query);
        [DllImport("PIInterop", EntryPoint = "TimeQuery_GetTimeZoneQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetTimeZoneQuery(out IntPtr query);
    }
}
