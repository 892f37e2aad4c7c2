/*
 * Declares static extern bindings to operations exported by the native PIInterop library. Judging
 * by entry-point and parameter names, they cover archives, backups, caches, buffering, event reads
 * and writes, statistics and licensing, subsystem queries, the point and state-set databases,
 * users and groups, and update sign-ups. Each binding maps one managed method to an export named
 * OperationPackage_ plus the operation, using the Cdecl convention. Arguments cross either as
 * opaque IntPtr values or as raw typed pointers. Callers must therefore allocate, fill, pin and
 * release the memory behind them, since nothing here converts, copies or validates it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    /// <summary>
    /// On .NET Framework this attribute skips the runtime's per-call stack walk for unmanaged-code
    /// permission. Only the immediate caller is checked, at link time. Because the class is
    /// internal, only code in this assembly can reach these bindings.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class OperationPackage
    {
        #region Archive Management Operations

        /// <summary>
        /// ExactSpelling makes the runtime look up the EntryPoint string exactly as written, with
        /// no A or W suffix probing. No parameter here is a string, so any text must already sit in
        /// native memory behind an IntPtr.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetArchiveFileList", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetArchiveFileList(IntPtr archives, IntPtr nextShiftTime, IntPtr targetArchive);

        /// <summary>
        /// The int* argument is passed as a bare address with no copy-in or copy-back marshaling.
        /// The caller must hand over a stack local or a fixed field, and anything the native code
        /// writes there lands directly in that variable.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetArchiveFileListArcSet", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetArchiveFileListArcSet(int* archiveSet, IntPtr archivesPointer, IntPtr pointer, IntPtr targetArchivePointer);

        /// <summary>
        /// The file id goes by address like the other scalar arguments in this class. The query and
        /// result buffers are opaque pointers whose layout is fixed by the native export, not by
        /// this declaration.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetArchiveHeader", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetArchiveHeader(int* fileId, IntPtr queryPointer, IntPtr resultPointer);

        /// <summary>
        /// A C# bool occupies one byte, so this pointer exposes a single byte to native code. A
        /// bool passed by value would instead be marshaled as a four-byte Win32 BOOL. The
        /// EntryPoint string must stay identical to the native export name, character for
        /// character, or the call fails with EntryPointNotFoundException.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_UnregsiterArchive", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr UnregsiterArchive(IntPtr archivePathPointer, bool* deleteFile);

        /// <summary>
        /// Flag and time range travel as three separate arguments here. Start and end times are
        /// opaque pointers, so their encoding is whatever the native side expects.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_RegisterArchive", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr RegisterArchive(IntPtr archivePathPointer, int* flag, IntPtr startTimePointer, IntPtr endTimePointer);

        /// <summary>
        /// This is a separate export from RegisterArchive, not an overload resolved by the runtime.
        /// It replaces the flag and time arguments with a single attributes pointer, so callers
        /// choose the export by which argument shape they have.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_RegisterArchive2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr RegisterArchive2(IntPtr archivePathPointer, IntPtr archiveAttributesPointer);

        /// <summary>
        /// The archive count is passed by address rather than by value, so native code can read or
        /// overwrite the caller's int.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_StartArchiveBackup", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr StartArchiveBackup(int* numberOfArchives, IntPtr archivePathPointer);

        /// <summary>
        /// Takes no arguments, so any pairing with StartArchiveBackup is enforced neither here nor
        /// by the signature; ordering is left to callers and the native library.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_EndArchiveBackup", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr EndArchiveBackup();

        [DllImport("PIInterop", EntryPoint = "OperationPackage_ForceArchiveShift", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ForceArchiveShift();

        /// <summary>
        /// Parameters and results are both opaque pointers; the caller owns both buffers for the
        /// whole call.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_ArchiveReprocessing", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ArchiveReprocessing(IntPtr parametersPointer, IntPtr resultsPointer);
        #endregion
        #region BACKUP_COMMAND

        /// <summary>
        /// Same two-pointer shape as ArchiveReprocessing: one input block and one output block,
        /// both laid out by the caller.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_BackupCommand", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr BackupCommand(IntPtr parametersPointer, IntPtr resultsPointer);
        #endregion
        #region Point Cache Operations

        /// <summary>
        /// The flag is an unsigned 32-bit value passed by address, matching a native unsigned int
        /// rather than an int.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_PointCacheControl", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr PointCacheControl(IntPtr streamsPointer, uint* flag, IntPtr resultsPointer);
        #endregion
        #region Archive Cache Operations
        /// <summary>
        /// Needs no input; the returned IntPtr is the only information the caller gets back.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_FlushArchiveSets", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FlushArchiveSets();
        #endregion
        #region Buffering Operations

        /// <summary>
        /// Events, parameters and support parameters are three independent native blocks; each must
        /// stay valid until the call returns.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_BufferData", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr BufferData(IntPtr events, IntPtr parameters, IntPtr supportParameters);

        /// <summary>
        /// A single pointer serves as the only argument, so whatever the export reports must come
        /// back through that buffer or the return value.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_BufssCapabilities", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr BufssCapabilities(IntPtr capabilities);

        /// <summary>
        /// The mode is an int passed by address. vIn and vOut are separate input and output blocks,
        /// so the caller can pass distinct buffers for each.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_BufssConfig", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr BufssConfig(int* mode, IntPtr vIn, IntPtr vOut);

        /// <summary>
        /// Query and result are separate pointers, the same layout as the other statistics-style
        /// calls in this class.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetBufssStats", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetBufssStats(IntPtr query, IntPtr result);

        /// <summary>
        /// The process id is a 32-bit signed int passed by address, so it must be held in a pinned
        /// or stack variable during the call.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_BufferHeartBeat", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr BufferHeartBeat(int* processId, IntPtr supportParameters);
        #endregion
        #region EVENT_GET_DATA

        /// <summary>
        /// This call and the other single-argument getters in this region take one opaque query
        /// pointer and return an IntPtr. Any results must come back through the query block or the
        /// returned value, since there is no separate output parameter.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetPointEvents", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetPointEvents(IntPtr query);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetFilteredEvents", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetFilteredEvents(IntPtr query);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetPlotValues", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetPlotValues(IntPtr query);

        /// <summary>
        /// Same one-pointer shape as GetPointEvents. The export name alone decides which native
        /// operation runs, so swapping query blocks between these calls is not caught by the
        /// compiler.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetSnapshotEvents", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetSnapshotEvents(IntPtr query);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetEndOfStreamEvents", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetEndOfStreamEvents(IntPtr query);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetArchiveSummaries", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetArchiveSummaries(IntPtr query);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetFilteredSummaries", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetFilteredSummaries(IntPtr query);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetAnnotations", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetAnnotations(IntPtr query);

        /// <summary>
        /// Unlike GetExpressionTime, the expression and time bounds are not separate arguments
        /// here; everything sits in the one query block.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetExpressionCalculation", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetExpressionCalculation(IntPtr query);

        /// <summary>
        /// Takes five separate pointers, start, end, expression, result and percent good, instead
        /// of one query block. Each must be prepared individually, and the result and percent-good
        /// slots must point at writable memory.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetExpressionTime", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetExpressionTime(IntPtr startTime, IntPtr endTime, IntPtr expression, IntPtr result, IntPtr percentGood);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetExpressionSummaries", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetExpressionSummaries(IntPtr query);
        #endregion
        #region EVENT_GET_EVENT

        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetSnapshotEvent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetSnapshotEvent(IntPtr query);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetPointEvent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetPointEvent(IntPtr query);

        /// <summary>
        /// The bulk query takes per-point ids, start times and end times as three parallel
        /// pointers, plus function arguments, chunk arguments and a results block.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetArcBulkQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetArcBulkQuery(IntPtr ptIDs, IntPtr startTimes, IntPtr endTimes, IntPtr functionArgs, IntPtr chunkArgs, IntPtr results);

        /// <summary>
        /// Takes only the chunk arguments and results, none of the point ids, time ranges or
        /// function arguments that GetArcBulkQuery takes. Whatever state a later chunk needs must
        /// therefore live in the chunk arguments block or on the native side.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetArcBulkQueryChunk", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetArcBulkQueryChunk(IntPtr chunkArgs, IntPtr results);
        #endregion
        #region EVENT_REPLACE

        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetPointsEvent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetPointsEvent(IntPtr queryPointer);

        /// <summary>
        /// Stream id, mode and events are each passed as their own pointer, plus a statuses block
        /// sized by the caller to receive per-event outcomes.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_ReplaceSpecificEvent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ReplaceSpecificEvent(IntPtr argsStreamIdPointer, IntPtr argsModePointer, IntPtr argsEventsPointer, IntPtr statusesPointer);

        /// <summary>
        /// One input pointer and one statuses pointer, the same pairing of input and status blocks
        /// seen in ReplaceSpecificEvent.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_AddSnapshots", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr AddSnapshots(IntPtr pointer, IntPtr statusesPointer);
        #endregion
        #region High Availability
        #region Base Methods
        /// <summary>
        /// The registration id is a uint passed by address. It has the same width as the id
        /// PostBufferedEvents expects, so one uint variable fits both calls.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_BufferedSource", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr BufferedSource(IntPtr bufferIdPointer, IntPtr processNamePointer, uint* registerationId, IntPtr supportParametersPointer);
        #endregion
        #region Event Buffering
        /// <summary>
        /// Besides the registration id, this takes the events pointer, a statuses block, a
        /// parameters block and a results block. All must remain pinned or natively allocated until
        /// the call returns.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_PostBufferedEvents", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr PostBufferedEvents(uint* registrationId, IntPtr pointer, IntPtr statusesPointer, IntPtr parametersPointer, IntPtr resultsPointer);
        #endregion
        #region Health Incident
        /// <summary>
        /// Query and result are separate opaque blocks; the caller must size the result buffer for
        /// whatever the export writes.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_HealthIncidentQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr HealthIncidentQuery(IntPtr queryPointer, IntPtr resultPointer);
        #endregion
        #region Statistics
        /// <summary>
        /// Same query-and-result shape as HealthIncidentQuery.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetUpdateManagerStatistics", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetUpdateManagerStatistics(IntPtr queryPointer, IntPtr resultPointer);
        #endregion
        #endregion
        #region INFO_AccessLicense
        /// <summary>
        /// The trailing flag is a signed single byte (sbyte*), not an int. A wider variable's
        /// address would expose only its first byte to native code.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetArchiveStatistics", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetArchiveStatistics(IntPtr timestampPointer, IntPtr titlesPointer, IntPtr countersPointer, sbyte* flag);

        /// <summary>
        /// Identical shape to GetArchiveStatistics: timestamp, titles and counters blocks, then a
        /// one-byte flag by address.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetSnapshotStatistics", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetSnapshotStatistics(IntPtr timestampPointer, IntPtr titlesPointer, IntPtr countersPointer, sbyte* flag);

        /// <summary>
        /// Adds an archive-sets pointer in front of the same four arguments GetArchiveStatistics
        /// takes.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetArchiveSetSnapshotStatistics", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetArchiveSetSnapshotStatistics(IntPtr archiveSetsPointer, IntPtr timestampPointer, IntPtr titlesPointer, IntPtr countersPointer, sbyte* flag);

        /// <summary>
        /// The user id is an int passed by address alongside separate name, version, key and status
        /// pointers. RegisterUser, GetLicenseReport and UnregisterUser all take an int* id and a
        /// key pointer, so the same variables fit all three.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_RegisterUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr RegisterUser(IntPtr userNamePointer, IntPtr userVersionPointer, int* userId, IntPtr keyPointer, IntPtr statusPointer);

        /// <summary>
        /// Takes the same int* id and key pointer as RegisterUser, plus a specification block and a
        /// report block for the output.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetLicenseReport", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetLicenseReport(int* userId, IntPtr keyPointer, IntPtr specificationPointer, IntPtr reportPointer);

        /// <summary>
        /// Only the id and key are passed, with no output block, so the IntPtr return is the sole
        /// result.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_UnregisterUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr UnregisterUser(int* userId, IntPtr keyPointer);
        #endregion
        #region Internal Messages
        /// <summary>
        /// The bookmark is an opaque pointer and the count an int by address, so native code can
        /// read or change the caller's count directly.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetMessages", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetMessages(IntPtr query, IntPtr bookmark, int* count, IntPtr results);
        #endregion
        #region INTRO

        /// <summary>
        /// The only binding here that returns nothing, so a caller gets no status back from it. Its
        /// argument is named package, like the argument of the GetRPC calls below.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Destruct(IntPtr package);
        #endregion
        #region Real-Time Subsystem Operations
        /// <summary>
        /// The operation selector is an int passed by address; parameters and result are separate
        /// blocks.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetTimeoutTable", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetTimeoutTable(int* operation, IntPtr parameters, IntPtr result);
        #endregion
        #region SUBSYSTEM_OPERATIONS
        /// <summary>
        /// Query and result are separate pointers, the same shape as the other query-and-result
        /// calls in this class.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_DatabaseQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DatabaseQuery(IntPtr query, IntPtr result);

        /// <summary>
        /// The action is passed by address, unlike the subsystem argument of the calls below, which
        /// goes by value.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_AccessSystemDatabase", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr AccessSystemDatabase(int* action, IntPtr input, IntPtr result);

        /// <summary>
        /// The subsystem is a plain int copied by value onto the call stack, so it needs no
        /// pinning. This is a distinct export from SubsystemQuery even though both signatures match
        /// exactly.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_SubsystemQuery2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SubsystemQuery2(int subsystem, IntPtr result);

        /// <summary>
        /// Same signature as SubsystemQuery2; only the EntryPoint string tells the two apart.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_SubsystemQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SubsystemQuery(int subsystem, IntPtr result);

        /// <summary>
        /// Mixes argument styles: the subsystem goes by value, the options by int pointer, and the
        /// query and result by opaque pointer.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetSubsystemInfo", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetSubsystemInfo(int subsystem, int* options, IntPtr query, IntPtr result);

        /// <summary>
        /// The action is an int by address. The third argument is an opaque pointer the caller must
        /// still supply, since the signature has no overload without it.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetSubsystemThreadInfo", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetSubsystemThreadInfo(int subsystem, int* action, IntPtr dummy, IntPtr result);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetTime", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetTime(IntPtr query, IntPtr result);

        /// <summary>
        /// Takes the same package argument as Destruct and returns an IntPtr whose layout is
        /// defined by the native side.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetRPCTitle", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetRPCTitle(IntPtr package);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetRPCMethod", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetRPCMethod(IntPtr package);

        /// <summary>
        /// Returns a 16-bit unsigned value directly rather than through a pointer, so no buffer is
        /// needed to read it.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetRPCMajorVersion", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort GetRPCMajorVersion(IntPtr package);

        /// <summary>
        /// A mode int by address plus one opaque block; the caller supplies the single buffer named
        /// for both query and result.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_AccessRegistryParameters", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr AccessRegistryParameters(int* mode, IntPtr queryAndResult);
        #endregion
        #region Point Database Get Operation
        /// <summary>
        /// Every argument is an IntPtr, even block size and bookmark. Those values are passed by
        /// address, not by value, so they must sit in memory that stays valid during the call.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetPoints", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetPoints(IntPtr query, IntPtr attributes, IntPtr allAttributes, IntPtr results, IntPtr blockSize, IntPtr bookmark);
        #endregion
        #region Point Database Management Operations
        /// <summary>
        /// Point definitions and results are separate blocks; the results block must be writable.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_CreatePoints", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CreatePoints(IntPtr pointDefinitions, IntPtr results);

        /// <summary>
        /// The check-only switch here is a bool*, exposing one byte. EditPoints2's check-only
        /// switch is an int*, exposing four, so the two calls need differently sized variables.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_CreatePoints2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr CreatePoints2(IntPtr pointDefinitions, IntPtr results, bool* checkonly);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_EditPoints", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr EditPoints(IntPtr pointDefinitions, IntPtr resultsPointer);

        /// <summary>
        /// Here the check-only switch is an int* (four bytes), not the one-byte bool* that
        /// CreatePoints2 uses.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_EditPoints2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr EditPoints2(IntPtr pointDefinitions, IntPtr results, int* checkonly);

        /// <summary>
        /// Tags in, results out, both as opaque pointers.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_DeletePoints", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeletePoints(IntPtr tags, IntPtr results);

        /// <summary>
        /// Mask and results are opaque blocks; the flags int is passed by address between them.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetPointClasses", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetPointClasses(IntPtr mask, int* flags, IntPtr results);
        #endregion
        #region Point Database Source Operations

        /// <summary>
        /// Only an action by address and a query block are passed, with no separate result
        /// argument.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetPointSourceTable", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetPointSourceTable(int* action, IntPtr query);
        #endregion
        #region PointInit_Table_Operations_OC

        /// <summary>
        /// Both the table selector and the operation are separate int pointers, so each needs its
        /// own pinned or stack variable.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_AccessPIGTable", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr AccessPIGTable(int* table, int* operation, IntPtr input, IntPtr results);
        #endregion
        #region PointStateEdit_RUD

        /// <summary>
        /// The info-only switch is a one-byte bool* and comes last, after the results block.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetStateSets", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetStateSets(IntPtr mask, IntPtr results, bool* infoOnly);

        /// <summary>
        /// The edit switch is a one-byte bool* placed between the definitions and results blocks.
        /// One export handles both creating and editing, depending on that byte.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_CreateOrEditStateSets", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr CreateOrEditStateSets(IntPtr setDefinitions, bool* edit, IntPtr results);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_DeleteStateSet", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeleteStateSet(IntPtr setName);

        /// <summary>
        /// The new name is the first argument and the old name the second. RenameUser and
        /// RenameGroup take the existing name first, so the order here is reversed.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_RenameStateSet", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr RenameStateSet(IntPtr newSetName, IntPtr oldSetName);
        #endregion
        #region PointTemplate_RUD

        /// <summary>
        /// Mask and results are opaque pointers with an int flags value by address between them,
        /// the same shape as GetPointClasses.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetPointAttributeSets", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr GetPointAttributeSets(IntPtr maskPointer, int* flags, IntPtr resultsPointer);
        #endregion
        #region Security_TAM

        /// <summary>
        /// The set selector is an int by address, and the result is an opaque block.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_DatabaseSecurityTableAccess", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr DatabaseSecurityTableAccess(int* set, IntPtr result);
        #endregion
        #region Security_User_R

        /// <summary>
        /// Takes separate description, groups and context pointers in addition to the user pointer.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_ListUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ListUser(IntPtr user, IntPtr description, IntPtr groups, IntPtr context);

        /// <summary>
        /// A wildcard block in, a users block out.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_SearchUsers", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SearchUsers(IntPtr wildcard, IntPtr users);
        #endregion
        #region Security_User_CUD

        /// <summary>
        /// Same argument layout as EditUser with one extra pointer for the password, inserted after
        /// the description.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_AddUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr AddUser(IntPtr user, IntPtr description, IntPtr password, IntPtr groups, IntPtr context);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_EditUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr EditUser(IntPtr user, IntPtr description, IntPtr groups, IntPtr context);

        /// <summary>
        /// The existing name comes first and the new name second.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_RenameUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr RenameUser(IntPtr existingUser, IntPtr newUser);

        /// <summary>
        /// Takes the user plus the existing and new password pointers.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_ChangeUserPassword", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ChangeUserPassword(IntPtr user, IntPtr existingPassword, IntPtr newPassword);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_DeleteUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeleteUser(IntPtr user);
        #endregion
        #region Security_Group_User_R

        /// <summary>
        /// A group pointer plus description and users blocks.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_ListGroup", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ListGroup(IntPtr group, IntPtr description, IntPtr users);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_SearchGroups", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SearchGroups(IntPtr wildcard, IntPtr groups);
        #endregion
        #region Security_Group_User_CUD

        [DllImport("PIInterop", EntryPoint = "OperationPackage_AddGroup", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr AddGroup(IntPtr group, IntPtr description);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_EditGroup", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr EditGroup(IntPtr group, IntPtr description);

        /// <summary>
        /// The existing group name comes first and the new name second, matching RenameUser.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_RenameGroup", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr RenameGroup(IntPtr exisitingGroup, IntPtr newGroup);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_DeleteGroup", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DeleteGroup(IntPtr group);
        #endregion
        #region Update_Consumption_Operations

        /// <summary>
        /// The timeout is a 16-bit unsigned value passed by address.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_RegisterConsumer", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr RegisterConsumer(IntPtr registrationKey, ushort* timeout);

        /// <summary>
        /// Adds a ushort* flags argument after the same key and 16-bit timeout RegisterConsumer
        /// takes.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_RegisterConsumer2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr RegisterConsumer2(IntPtr registrationKey, ushort* timeout, ushort* flags);

        /// <summary>
        /// Unlike the other registrations, the timeout here is a 32-bit uint*, not a ushort*. The
        /// persist flag stays 16-bit.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_RegisterConsumerUid", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr RegisterConsumerUid(IntPtr registrationKey, uint* timeout, ushort* persistFlag);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_UnregisterConsumer", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr UnregisterConsumer(IntPtr registrationKey, ushort* type);

        /// <summary>
        /// Adds a 16-bit persist argument by address after the same key and type that
        /// UnregisterConsumer takes.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_UnregisterConsumer2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr UnregisterConsumer2(IntPtr registrationKey, ushort* type, ushort* persist);

        /// <summary>
        /// Takes no type argument, only the key and a 16-bit persist flag.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_UnregisterConsumerUid", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr UnregisterConsumerUid(IntPtr registrationKey, ushort* persistFlag);

        /// <summary>
        /// Every argument is an opaque pointer; compared with RequestUpdates2, it swaps the ushort*
        /// flag for separate options and data blocks.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_RequestUpdates3", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr RequestUpdates3(IntPtr producerPointer, IntPtr registrationKey, IntPtr qualifiersPointer, IntPtr databaseFlagsPointer, IntPtr optionsPointer, IntPtr errorsPointer, IntPtr dataPointer);

        /// <summary>
        /// Adds an errors block to RequestUpdates's arguments and keeps the trailing 16-bit flag by
        /// address.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_RequestUpdates2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr RequestUpdates2(IntPtr producerPointer, IntPtr registrationKey, IntPtr qualifiersPointer, IntPtr databaseFlagsPointer, IntPtr errorsPointer, ushort* flag);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_RequestUpdates", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr RequestUpdates(IntPtr producerPointer, IntPtr registrationKey, IntPtr qualifiersPointer, IntPtr databaseFlagsPointer, ushort* flag);

        /// <summary>
        /// The singular form takes one qualifier and one database flag as int pointers, where
        /// RequestUpdates takes opaque blocks of them.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_RequestUpdate", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr RequestUpdate(IntPtr producerPointer, IntPtr registrationKey, int* qualifier, int* databaseFlag, ushort* flag);

        /// <summary>
        /// Same four-pointer shape as CancelUpdates: producer, key, qualifiers and database flags.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_GetConsumerSignups", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetConsumerSignups(IntPtr producerPointer, IntPtr registrationKey, IntPtr qualifiersPointer, IntPtr databaseFlagsPointer);

        [DllImport("PIInterop", EntryPoint = "OperationPackage_CancelUpdates", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CancelUpdates(IntPtr producerPointer, IntPtr registrationKey, IntPtr qualifiersPointer, IntPtr databaseFlagsPointer);

        /// <summary>
        /// The singular form of CancelUpdates: one qualifier and one database flag by int pointer,
        /// with no trailing flag argument, unlike RequestUpdate.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "OperationPackage_CancelUpdate", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr CancelUpdate(IntPtr producerPointer, IntPtr registrationKey, int* qualifier, int* databaseFlag);
        #endregion
    }
}
