/*
 * Declares the P/Invoke entry points into the native PIInterop library for archive reprocessing.
 * Create* functions build native command or query objects and return them as opaque IntPtr
 * handles. Get* functions take a native table pointer and unpack its fields into out parameters.
 * Nested results, such as file info, statistics and unknown entries, come back as further IntPtr
 * values that nothing here dereferences, so the managed side can only hand them on to other native
 * calls. Strings arrive as sbyte* pointers to native characters, which is why those methods are
 * marked unsafe. The class holds no state, and every member is a static extern.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    /// <summary>
    /// SuppressUnmanagedCodeSecurity skips the runtime stack walk for unmanaged code permission on
    /// each call. Cdecl leaves argument cleanup to the caller, and ExactSpelling means each
    /// EntryPoint string must match the exported name exactly, with no A or W suffix tried.
    /// Arguments are marshaled by position and width, so an out long must stay an 8-byte slot and
    /// an out byte a single byte. For example, CreateHistoryQuery takes its count as a byte, so it
    /// carries only 0 to 255, and an unchecked cast of 300 arrives as 44. The flags
    /// autoDeleteInputArchives and registerOutput are plain ints, so the caller picks the number
    /// instead of relying on bool marshaling.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal class ArchiveReprocess
    {
         //###########################################
         //# The argument types in the PInvoke calls #
         //# must match the types in the header file #
         //# exactly, as that is how the data will   #
         //# be marshaled.  Adapters will need to be #
         //# built in instances where the correct    #
         //# PInvoke types do not match the native   #
         //# ones.                                   #
         //###########################################
         // [API-84] 1921
         [DllImport("PIInterop", EntryPoint = "ArchiveReprocess_GetReport", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
         public static extern void GetReport(IntPtr variantTable, out IntPtr arcFileInfo, out IntPtr statistics, out IntPtr unknownEntries);

         // [API-85] 1922
         [DllImport("PIInterop", EntryPoint = "ArchiveReprocess_GetStatistics", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
         public static unsafe extern void GetStatistics(IntPtr variantTable, out int status, out sbyte* errorMsg, out long startTime, out long endTime, out sbyte* inputArcNewName, out int inputArcDeleted, out int registerOutput, out ulong outputEventCount, out ulong inputIndexAndEmptyRecCount, out ulong inputUsedRecCount, out ulong inputBadRecCount, out ulong inputOutOfTimeRangeRecordCount, out ulong inputDuplicateRecCount, out ulong pointNotFoundCount, out ulong failedToWriteRecCount, out ulong failedAnnEventCount, out ulong failedToWriteEventCount, out IntPtr unknownEntries);
         
         // [API-86] 1923
         [DllImport("PIInterop", EntryPoint = "ArchiveReprocess_GetFileInfo", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
         public static extern void GetFileInfo(IntPtr variantTable, out long startTime, out long endTime, out ushort archiveSet, out IntPtr unknownEntries);

         // [API-87] 1925
         [DllImport("PIInterop", EntryPoint = "ArchiveReprocess_CreateHistoryQuery", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
         public static extern IntPtr CreateHistoryQuery(byte count, long startTime, long endTime);

         // [API-88] 1926
         [DllImport("PIInterop", EntryPoint = "ArchiveReprocess_CreateCommand", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
         public static extern IntPtr CreateCommand(IntPtr archiveNames, int autoDeleteInputArchives, int registerOutput);

         // [API-89] 1928
         [DllImport("PIInterop", EntryPoint = "ArchiveReprocess_CreateCancelCommand", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
         public static extern IntPtr CreateCancelCommand(IntPtr archiveNames);

         // [API-90] 1929
         [DllImport("PIInterop", EntryPoint = "ArchiveReprocess_CreateReprocessArchiveQueueQuery", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
         public static extern IntPtr CreateReprocessArchiveQueueQuery();

         // [API-91] 1930
         [DllImport("PIInterop", EntryPoint = "ArchiveReprocess_GetArchiveReprocessTask", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
         public static extern void GetArchiveReprocessTask(IntPtr variantTable, out IntPtr arcFileInfo, out IntPtr statistics, out IntPtr unknownEntries);

         // [API-92] 1931
         [DllImport("PIInterop", EntryPoint = "ArchiveReprocess_GetTaskStatistics", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
         public static extern IntPtr GetTaskStatistics(IntPtr variantTable, out byte stage, out long startTime, out byte percentCurrentStage, out int pauseStatus, out IntPtr unknownEntries);

         // [API-93] 1932
         [DllImport("PIInterop", EntryPoint = "ArchiveReprocess_GetQueuedTaskAt", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
         public static unsafe extern int GetQueuedTaskAt(IntPtr variantTable, uint index, out sbyte* name, out IntPtr task);

         // [API-94] 1933
         [DllImport("PIInterop", EntryPoint = "ArchiveReprocess_CreateTotalReprocessedArchiveQuery", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
         public static extern IntPtr CreateTotalReprocessedArchiveQuery();

         // [API-95] 1934
         [DllImport("PIInterop", EntryPoint = "ArchiveReprocess_GetTotalReprocessedArchiveCount", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
         public static extern uint GetTotalReprocessedArchiveCount(IntPtr result);
    }
}
