/*
 * Loads native time-zone information from a table, a blob or a file and reads it back. Each loader
 * returns an Int32 result and passes the new handle out through piTZInfo. GetDetails gives the
 * zone names, offset and change-rule count, GetChangeRuleInfo reads one rule by index, and Delete
 * releases the handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class PItzinfo
    {
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItzinfo_GetFromVT", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetFromVT(
            IntPtr table,
            out IntPtr piTZInfo);

        /// <summary>
        /// The path is sent as a byte buffer with its length rather than as a marshalled string.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItzinfo_LoadFromFile", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 LoadFromFile(
            Byte[] path,
            Int32 pathLength,
            out IntPtr piTZInfo);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItzinfo_GetFromBlob", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetFromBlob(
            IntPtr table,
            out IntPtr piTZInfo);

        /// <summary>
        /// The three names come back as unmarshalled IntPtrs, and ruleCount gives the count that
        /// GetChangeRuleInfo's index refers to.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItzinfo_GetDetails", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetDetails(
            IntPtr tzInfo,
            [Out] out UInt16 ruleCount,
            [Out] out Int32 isJanStdTime,
            [Out] out IntPtr zoneName,
            [Out] out IntPtr stdTimeName,
            [Out] out IntPtr dstName,
            [Out] out Int32 timeZoneOffset);

        /// <summary>
        /// Every rule field comes back as Int16 through its own out parameter, while the Int32
        /// result reports the outcome of the lookup.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItzinfo_GetChangeRuleInfo", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetChangeRuleInfo(
            IntPtr tzInfo,
            UInt16 index,
            [Out] out Int16 startYear,
            [Out] out Int16 endYear,
            [Out] out Int16 month,
            [Out] out Int16 week,
            [Out] out Int16 day,
            [Out] out Int16 timeOfChangeInMins,
            [Out] out Int16 differenceFromStdTime);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItzinfo_Delete", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Delete(
            IntPtr tzInfo);
    }
}
