/*
 * Declares PIInterop entry points for license queries and the tables they return. Each
 * Create...Query function returns an int and hands back a query handle through an out parameter;
 * two of them also take an input handle of application names or types. Get, GetReportFileInfo,
 * GetReportUsage and the Get...Details functions read a table handle into many positional out
 * fields. Text comes back as raw sbyte pointers, and most readers also return an unknowns handle.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurityAttribute()]
    internal class License
    {
        [DllImport("PIInterop", EntryPoint = "License_CreateReportQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int CreateReportQuery([Out] out nint query);

        /// <summary>
        /// The managed name Get binds to the export License_GetReport, and ExactSpelling stops any
        /// other spelling from being tried. IntPtr and nint are the same type, so all four out
        /// handles marshal identically.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "License_GetReport", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static void Get([In] nint table, [Out] out nint reportFileInfo, [Out] out nint reportUsage, [Out] out IntPtr reportIdHistory, [Out] out IntPtr unknowns);

        /// <summary>
        /// gracePct and pctMatch come back as char pointers, not numbers, whereas GetReportUsage
        /// returns currentPctMatch as a float. The fourteen arguments are positional, so their
        /// order and widths must match the native side.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "License_GetReportFileInfo", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal unsafe extern static void GetReportFileInfo([In] nint table, [Out] out int activationLimit, [Out] out sbyte* creator, [Out] out long expTime, [Out] out sbyte* fileType, [Out] out sbyte* fileUid,
                                                              [Out] out long genTime, [Out] out sbyte* gracePct, [Out] out int graceTime, [Out] out int graceTimeHA, [Out] out sbyte* installationId, [Out] out sbyte* pctMatch, [Out] out int version, [Out] out nint unknowns);

        [DllImport("PIInterop", EntryPoint = "License_GetReportUsage", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static void GetReportUsage([In] nint table, [Out] out long firstRun, [Out] out long activationCount, [Out] out nint licenseFileId, [Out] out int generation, [Out] out long gracePeriodStartTimeHa,
                                                    [Out] out float currentPctMatch, [Out] out long usageStorage, out nint unknowns);

        [DllImport("PIInterop", EntryPoint = "License_CreateEntryQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int CreateEntryQuery([Out] out nint query);

        /// <summary>
        /// startTime is a 64-bit value but endTime is a raw char pointer, so the two ends of the
        /// period need different handling.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "License_GetEntryDetails", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal unsafe extern static void GetEntryDetails([In] nint table, [Out] out int totalAmount, [Out] out sbyte* descriptor, [Out] out sbyte* licenseEntryType, [Out] out int amountUsed,
                                                            [Out] out int amountLeft, [Out] out long startTime, [Out] out sbyte* endTime, [Out] out int duration, [Out] out sbyte* enforcementLevel, [Out] out nint unknowns);

        [DllImport("PIInterop", EntryPoint = "License_CreateUserQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int CreateUserQuery([Out] out nint query);

        /// <summary>
        /// Unlike the other table readers, this one returns an int alongside its two out values.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "License_GetUserDetails", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int GetUserDetails([In] nint table, [Out] out int count, [Out] out long lastCommTime);

        /// <summary>
        /// appNames is a bare handle, so the names must already be held natively before this call.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "License_CreateCheckAllowedApplicationQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int CreateCheckAllowedApplicationQuery([Out] out nint query, [In] nint appNames);

        [DllImport("PIInterop", EntryPoint = "License_CreateGetAllowedApplicationQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int CreateGetAllowedApplicationQuery([Out] out nint query, [In] nint appTypes);

        [DllImport("PIInterop", EntryPoint = "License_GetAllowedApplications", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int GetAllowedApplications([In] nint table, out nint appResults);
    }
}
