/*
 * Declares platform-invoke entry points into the native PIInterop library for buffer health
 * reports, buffer point errors and buffer registration, grouped as static extern classes in one
 * UnsafeNativeMethods namespace. No managed logic runs here, so every status check, string
 * conversion and handle use is left to the callers. Health data moves through opaque handles: a
 * query is created, GetHealth takes a pointer and yields a table handle, and Get plus the
 * per-record getters take table handles and give back values or further handles. The *Name getters
 * return native string pointers whose names match the counter and field values they sit beside.
 * The buffer manager calls share one handle from GetOrCreateInstance and carry the caller's thread
 * id.
 */
using System;
using System.Security;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net
{
    namespace UnsafeNativeMethods
    {
        //These are  native mehtods related to unmanaged code.  For security purposes we suppress
        //unmanaged code security checks.  We do NOT expose any of these functions outside of
        //this class, and so this does not create a potential attack vector into unmanaged code.
        [SuppressUnmanagedCodeSecurity]
        internal class BufferHealth
		{
		
		    /// <summary>
		    /// Builds a native health query for one logical and one physical server and returns its
		    /// handle through vt, with the int result handed back unchanged for the caller to
		    /// check. Each byte array is pinned and passed as a bare pointer, so the native side
		    /// learns its size only from the length argument that follows; each length must
		    /// therefore not exceed its array. localeId is passed straight through.
		    /// </summary>
		    [DllImport("PIInterop", 
		        EntryPoint = "BufferHealth_CreateQuery", 
		        ExactSpelling = true,
		        CallingConvention = CallingConvention.Cdecl)]
		    internal static extern int CreateQuery(
                [In,Out]byte[] logicalServer,
		        int logicalServerLength,
		        [In,Out]byte[] physicalServer,
		        int physicalServerLength,
		        int localeId,
		        out IntPtr vt);
            
            /// <summary>
            /// Works like CreateQuery but also passes an int array of issue ids, pinned as a block
            /// of 32-bit values with its length beside it, and takes no locale id. Although
            /// declared public, it is reachable only inside the assembly because its class is
            /// internal.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "BufferHealth_CreateBufferSilenceHealthIssuesQuery",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            public static extern int CreateBufferSilenceHealthIssuesQuery(
                [In]int[] issueIDs,
                int issueIDslength,
                [In,Out]byte[] logicalServer,
                int logicalServerLength,
                [In,Out]byte[] physicalServer,
                int physicalServerLength,
                out IntPtr query);



			/// <summary>
			/// Takes a native pointer as an opaque IntPtr and returns a health table handle through
			/// healthTable, plus an int result left for the caller to interpret.
			/// </summary>
			[DllImport("PIInterop", 
		        EntryPoint = "BufferHealth_GetHealth", 
		        ExactSpelling = true,
		        CallingConvention = CallingConvention.Cdecl)]
		    public static extern int GetHealth(IntPtr pointer, out IntPtr healthTable);

		    /// <summary>
		    /// Splits a table handle into four handles: global counters, buffered servers, issues,
		    /// and servers whose buffer failed to initialize. It returns void, so the call reports
		    /// no failure of its own; callers only have the handles it writes back.
		    /// </summary>
		    [DllImport("PIInterop",
		        EntryPoint = "BufferHealth_Get",
		        ExactSpelling = true,
		        CallingConvention = CallingConvention.Cdecl)]
			internal static extern void Get(IntPtr table, out IntPtr globalCounters, out IntPtr bufferedServers, out IntPtr issues, out IntPtr failedToInitializeBufferServers);

			/// <summary>
			/// Reads one issue record: id and severity as ints, the first-occurrence time as a
			/// 64-bit value in whatever form the native side uses, and the message as a raw pointer
			/// to a narrow string. The string(sbyte*) constructor reads such a pointer up to its
			/// first zero byte; nothing in this class frees the memory behind it.
			/// </summary>
			[DllImport("PIInterop",
		        EntryPoint = "BufferHealth_GetIssue",
		        ExactSpelling = true,
		        CallingConvention = CallingConvention.Cdecl)]
            internal static extern unsafe void GetIssue(IntPtr table, out int id, out int severity, out long firstOccurred, [Out] out sbyte* message);

			/// <summary>
			/// Reads one logical-server record: the collective id as a narrow string pointer, plus
			/// handles for the server's health, its members and its issues, which callers pass on
			/// to further native reads.
			/// </summary>
			[DllImport("PIInterop",
		        EntryPoint = "BufferHealth_GetLogicalServer",
		        ExactSpelling = true,
		        CallingConvention = CallingConvention.Cdecl)]
            internal static extern unsafe void GetLogicalServer(IntPtr table, out sbyte* collectiveId, out IntPtr logicalServerHealth, out IntPtr members, out IntPtr issues);

            /// <summary>
            /// Reads one physical-server record: the server id as a narrow string pointer, a
            /// counters handle, and an issues handle. The counters handle carries the same name as
            /// the first parameter of GetPhysicalServerCounters.
            /// </summary>
            [DllImport("PIInterop",
		        EntryPoint = "BufferHealth_GetPhysicalServer",
		        ExactSpelling = true,
		        CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPWStr)]
            internal static extern unsafe void GetPhysicalServer(IntPtr table, [Out] out sbyte* serverId, out IntPtr physicalServerCounters, out IntPtr issues);
			
			/// <summary>
			/// Reads the record of one server whose buffer could not be set up: last attempt time
			/// as a 64-bit value, attempt count and health status as ints, path and server id as
			/// narrow string pointers, and one more handle that is passed back untyped. The
			/// matching labels come from FailedServerBufferConfiguration.
			/// </summary>
			[DllImport("PIInterop",
		        EntryPoint = "BufferHealth_GetFailedServerBufferConfiguration",
		        ExactSpelling = true,
		        CallingConvention = CallingConvention.Cdecl)]
            internal static extern unsafe void GetFailedServerBufferConfiguration(IntPtr table, out long lastAttemptTime, out int numberOfAttempts, out int healthStatus, [Out] out sbyte* path, [Out] out sbyte* serverId, out IntPtr unknowns);

			/// <summary>
			/// Fills 23 long counters for a logical server in one call, then one trailing handle.
			/// The native side writes by position, so the order and types of these out parameters
			/// must match the export exactly; renaming one is harmless, but reordering or inserting
			/// one shifts every later value into the wrong variable. Labels for the logical-only
			/// counters come from LogicalServerCounters, and for the shared ones, such as
			/// queueCapacity, from ServerCounters.
			/// </summary>
			[DllImport("PIInterop",
		        EntryPoint = "BufferHealth_GetLogicalServerCounters",
		        ExactSpelling = true,
		        CallingConvention = CallingConvention.Cdecl)]
			internal static extern void GetLogicalServerCounters(IntPtr table, out long health, out long queueCapacity, out long queueWrites, 
				out long queueWritesExclusive, out long eventsSent,	out long snapshotPosts, out long queuedEvents, 
				out long pointsWithPostError, out long eventsReceived, out long outOfOrderEvents, out long compressedEvents, out long pointCount, 
				out long pointEdits, out long unresolvedCachePoints, out long apiBufferedEvents, out long queueWriteErrors, 
				out long queueFileCount, out long queueResetFolderCount, out long bufferSessionsActive, out long bufferSessionsOffline, 
				out long bufferSessionsTotal, out long eventsInError, out long eventsRejected, out IntPtr unknowns);

            /// <summary>
            /// Fills 34 long values for a physical server plus a trailing handle, again strictly by
            /// position. Flags such as isConnected and isStopped, and lastSuccessfulSendTime,
            /// arrive as long like the counters, so callers decide how to read them. Labels for the
            /// autotune, post, flag and send-time values come from PhysicalServerCounters; the
            /// health, queue and total counters and pointsWithPostError take theirs from
            /// ServerCounters.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "BufferHealth_GetPhysicalServerCounters",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            internal static extern void GetPhysicalServerCounters(IntPtr physicalServerCounters, 
                out long health,
                out long autotuneMode,
                out long autotuneTrialEventsPerSend,
                out long autotuneTrialEventsPerSecond,
                out long autotuneOptimizedEventsPerSend,
                out long autotuneOptimizationCheckTimer,
                out long autotuneLastOptimizedLowestEventsPending,
                out long autotuneLastOptimizedLowestQueueFileCount,
                out long autotuneSendErrorRecoveryMode,
                out long autotuneCountdownToRestart,
                out long autotuneOptimizationStep,
                out long autotuneEventsPerSendUpperLimit,
                out long postSendMode,
                out long postTimeToSend,
                out long postTimeToPeek,
                out long postTimeToSeek,
                out long postTimeToSeekSendPeek,
                out long postCurrentEventsPerSend,
                out long queueCapacity,
                out long queueWriteErrors,
                out long queueFileCount,
                out long queueResetFolderCount,
                out long pointsWithPostError,
                out long totalQueueWrites,
                out long totalQueueWritesExclusive,
                out long totalEventsSent,
                out long totalSnapshotPosts,
                out long totalQueueEvents,
                out long isConnected,
                out long isSendingOk,
                out long isSendingEnabled,
                out long isStopped,
                out long isQueuingEnabled,
                out long lastSuccessfulSendTime,
                out IntPtr unknowns);
		}
    }
	
    namespace UnsafeNativeMethods
    {
	
        //These are  native mehtods related to unmanaged code.  For security purposes we suppress
        //unmanaged code security checks.  We do NOT expose any of these functions outside of
        //this class, and so this does not create a potential attack vector into unmanaged code.
        [SuppressUnmanagedCodeSecurity]
        internal class ServerCounters
		{
            /// <summary>
            /// Returns a pointer to a narrow native string whose name marks it as the label of the
            /// health counter found in both GetLogicalServerCounters and GetPhysicalServerCounters.
            /// Reading the sbyte* needs an unsafe context and a copy into a managed string; nothing
            /// here frees it. Each getter in this class follows the same pattern for one counter
            /// shared by both server kinds.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "ServerCounters_GetHealthName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetHealthName();


            /// <summary>
            /// Pairs by name with pointsWithPostError, which appears in both the logical and the
            /// physical counter calls.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "ServerCounters_GetPointsWithPostErrorName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetPointsWithPostErrorName();

            /// <summary>
            /// Pairs by name with queueCapacity, present in both counter calls.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "ServerCounters_GetQueueCapacityName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetQueueCapacityName();

            /// <summary>
            /// Pairs by name with queueFileCount, present in both counter calls.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "ServerCounters_GetQueueFileCountName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetQueueFileCountName();

            /// <summary>
            /// Pairs by name with queueResetFolderCount, present in both counter calls.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "ServerCounters_GetQueueResetFolderCountName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetQueueResetFolderCountName();

            /// <summary>
            /// Pairs by name with queueWriteErrors, present in both counter calls.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "ServerCounters_GetQueueWriteErrorsName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetQueueWriteErrorsName();

            /// <summary>
            /// Matches totalEventsSent in the physical counters and, by the same stem, eventsSent
            /// in the logical ones.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "ServerCounters_GetTotalEventsSentName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetTotalEventsSentName();

            /// <summary>
            /// The export says TotalQueuedEvents while the physical out parameter is
            /// totalQueueEvents and the logical one is queuedEvents; the EntryPoint string must
            /// keep the export's own spelling.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "ServerCounters_GetTotalQueuedEventsName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetTotalQueuedEventsName();

            /// <summary>
            /// Matches totalQueueWrites in the physical counters and queueWrites in the logical
            /// ones.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "ServerCounters_GetTotalQueueWritesName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetTotalQueueWritesName();

            /// <summary>
            /// Matches totalQueueWritesExclusive in the physical counters and queueWritesExclusive
            /// in the logical ones.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "ServerCounters_GetTotalQueueWritesExclusiveName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetTotalQueueWritesExclusiveName();

            /// <summary>
            /// Matches totalSnapshotPosts in the physical counters and snapshotPosts in the logical
            /// ones.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "ServerCounters_GetTotalSnapshotPostsName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetTotalSnapshotPostsName();
		}
    }
	
	namespace UnsafeNativeMethods
	{
	        /// <summary>
	        /// Label getters for the fields read by
	        /// BufferHealth.GetFailedServerBufferConfiguration. Unlike the other label classes,
	        /// each returns IntPtr rather than sbyte* and carries a wide (UTF-16) string attribute,
	        /// so none of them needs an unsafe context.
	        /// </summary>
	        [SuppressUnmanagedCodeSecurity]
        internal class FailedServerBufferConfiguration
		{
            /// <summary>
            /// Label for the path field of a failed buffer configuration.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "FailedServerBufferConfiguration_GetPathName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPWStr)]
            internal static extern IntPtr GetPathName();

            /// <summary>
            /// Label for the serverId field of a failed buffer configuration.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "FailedServerBufferConfiguration_GetServerIdName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPWStr)]
            internal static extern IntPtr GetServerIdName();

            /// <summary>
            /// Label for lastAttemptTime, the 64-bit time value in the same record.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "FailedServerBufferConfiguration_GetLastAttemptTimeName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPWStr)]
            internal static extern IntPtr GetLastAttemptTimeName();

            /// <summary>
            /// Label for numberOfAttempts, the int attempt count in the same record.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "FailedServerBufferConfiguration_GetNumberOfAttemptsName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPWStr)]
            internal static extern IntPtr GetNumberOfAttemptsName();

            /// <summary>
            /// Export says Status while the matching out parameter is healthStatus; the EntryPoint
            /// string names the export, not the parameter.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "FailedServerBufferConfiguration_GetStatusName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPWStr)]
            internal static extern IntPtr GetStatusName();

        }
	}
	
	namespace UnsafeNativeMethods
	{
        //These are  native mehtods related to unmanaged code.  For security purposes we suppress
        //unmanaged code security checks.  We do NOT expose any of these functions outside of
        //this class, and so this does not create a potential attack vector into unmanaged code.
        [SuppressUnmanagedCodeSecurity]
        internal class LogicalServerCounters
		{
            /// <summary>
            /// Label for bufferSessionsActive. This class holds labels for exactly the twelve
            /// logical-only counters of GetLogicalServerCounters; counters shared with physical
            /// servers take their labels from ServerCounters.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "LogicalServerCounters_GetBufferSessionsActiveName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetBufferSessionsActiveName();

            /// <summary>
            /// The export ends in Off while the out parameter is bufferSessionsOffline;
            /// ExactSpelling makes the runtime look up this name character for character, so the
            /// string must stay as written.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "LogicalServerCounters_GetBufferSessionsOffName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetBufferSessionsOffName();

            /// <summary>
            /// Label for bufferSessionsTotal.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "LogicalServerCounters_GetBufferSessionsTotalName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetBufferSessionsTotalName();

            /// <summary>
            /// Label for compressedEvents.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "LogicalServerCounters_GetCompressedEventsName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetCompressedEventsName();

            /// <summary>
            /// Label for eventsInError.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "LogicalServerCounters_GetEventsInErrorName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetEventsInErrorName();

            /// <summary>
            /// Label for eventsReceived.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "LogicalServerCounters_GetEventsReceivedName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetEventsReceivedName();

            /// <summary>
            /// Label for eventsRejected, the last long before the trailing handle in
            /// GetLogicalServerCounters.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "LogicalServerCounters_GetEventsRejectedName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetEventsRejectedName();

            /// <summary>
            /// Label for outOfOrderEvents.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "LogicalServerCounters_GetOutOfOrderEventsName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetOutOfOrderEventsName();

            /// <summary>
            /// Label for pointCount.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "LogicalServerCounters_GetPointCountName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetPointCountName();

            /// <summary>
            /// Label for pointEdits.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "LogicalServerCounters_GetPointEditsName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetPointEditsName();

            /// <summary>
            /// The export name carries a Total prefix, while the out parameter it pairs with is
            /// apiBufferedEvents.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "LogicalServerCounters_GetTotalApiBufferedEventsName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetTotalApiBufferedEventsName();

            /// <summary>
            /// Label for unresolvedCachePoints.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "LogicalServerCounters_GetUnresolvedCachePointsName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetUnresolvedCachePointsName();
        }
    }

    namespace UnsafeNativeMethods
    {
        /// <summary>
        /// Label getters for the physical-only values of GetPhysicalServerCounters: the post
        /// timings, the autotune state, the status flags and the last successful send time. Every
        /// one returns a narrow string pointer that must be read in an unsafe context.
        /// </summary>
        [SuppressUnmanagedCodeSecurity]
        internal class PhysicalServerCounters
		{
            /// <summary>
            /// Label for lastSuccessfulSendTime, the final long in GetPhysicalServerCounters.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetLastSuccessfulSendTimeName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetLastSuccessfulSendTimeName();
            /// <summary>
            /// Label for postCurrentEventsPerSend.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetPostCurrentEventsPerSendName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetPostCurrentEventsPerSendName();
            /// <summary>
            /// Label for postSendMode.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetPostSendModeName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetPostSendModeName();
            /// <summary>
            /// Label for postTimeToSend.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetPostTimeToSendName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetPostTimeToSendName();
            /// <summary>
            /// Label for postTimeToPeek.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetPostTimeToPeekName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetPostTimeToPeekName();
            /// <summary>
            /// Label for postTimeToSeek.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetPostTimeToSeekName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetPostTimeToSeekName();
            /// <summary>
            /// Label for postTimeToSeekSendPeek.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetPostTimeToSeekSendPeekName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetPostTimeToSeekSendPeekName();
            /// <summary>
            /// Label for autotuneMode, the first value after health in GetPhysicalServerCounters.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetAutotuneModeName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetAutotuneModeName();
            /// <summary>
            /// Label for autotuneTrialEventsPerSend.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetAutotuneTrialEventsPerSendName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetAutotuneTrialEventsPerSendName();
            /// <summary>
            /// Label for autotuneTrialEventsPerSecond.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetAutotuneTrialEventsPerSecondName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetAutotuneTrialEventsPerSecondName();
            /// <summary>
            /// Label for autotuneOptimizedEventsPerSend.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetAutotuneOptimizedEventsPerSendName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetAutotuneOptimizedEventsPerSendName();
            /// <summary>
            /// Label for autotuneOptimizationCheckTimer.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetAutotuneOptimizationCheckTimerName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetAutotuneOptimizationCheckTimerName();
            /// <summary>
            /// Label for autotuneLastOptimizedLowestEventsPending.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetAutotuneLastOptimizedLowestEventsPendingName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetAutotuneLastOptimizedLowestEventsPendingName();
            /// <summary>
            /// Label for autotuneLastOptimizedLowestQueueFileCount.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetAutotuneLastOptimizedLowestQueueFileCountName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetAutotuneLastOptimizedLowestQueueFileCountName();
            /// <summary>
            /// Label for autotuneSendErrorRecoveryMode.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetAutotuneSendErrorRecoveryModeName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetAutotuneSendErrorRecoveryModeName();
            /// <summary>
            /// Label for autotuneCountdownToRestart.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetAutotuneCountdownToRestartName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetAutotuneCountdownToRestartName();
            /// <summary>
            /// Label for autotuneOptimizationStep.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetAutotuneOptimizationStepName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetAutotuneOptimizationStepName();
            /// <summary>
            /// The export is spelled EventsPerSeondUpperLimit while the out parameter is
            /// autotuneEventsPerSendUpperLimit; with ExactSpelling the lookup uses this string
            /// exactly, so it must keep matching the native symbol as it stands.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetAutotuneEventsPerSeondUpperLimitName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetAutotuneEventsPerSeondUpperLimitName();
            /// <summary>
            /// Label for the isConnected flag.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetIsConnectedName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetIsConnectedName();
            /// <summary>
            /// Label for the isSendingOk flag; the export spells it OK in capitals.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetIsSendingOKName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetIsSendingOKName();
            /// <summary>
            /// Label for the isSendingEnabled flag.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetIsSendingEnabledName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetIsSendingEnabledName();
            /// <summary>
            /// Label for the isStopped flag.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetIsStoppedName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetIsStoppedName();
            /// <summary>
            /// Label for the isQueuingEnabled flag.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "PhysicalServerCounters_GetIsQueuingEnabledName",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.LPStr)]
            internal static extern unsafe sbyte* GetIsQueuingEnabledName();
        }
        
    }
    namespace UnsafeNativeMethods
    {

        //This class wraps native buffer creation functions
        [SuppressUnmanagedCodeSecurity]
        internal class BufferManager
        {
            //Wrapper for native call to check whether a buffer can be created using passed parameters
            [DllImport("PIInterop",
                EntryPoint = "BufferManager_CanCreateBuffer",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            internal static extern int CanCreateBuffer(
                [In] IntPtr bufferSingleton,
                [In] byte[] serverUid,
                int serverUidLength,
                [In] byte[] serverPath,
                int serverPathLength,
                [In] byte[] version,
                int versionLength,
                int currentThreadManagedThreadId,
                out int statusCode,
                [Out] out IntPtr errorString);


            /// <summary>
            /// Returns the native manager handle that the other calls in this class take as
            /// bufferSingleton, passing the caller's thread id. Release takes the same kind of
            /// handle back.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "BufferManager_GetOrCreateInstance",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetOrCreateInstance(int threadId);

            /// <summary>
            /// Gives a bufferSingleton handle back along with an app domain id and a thread id. It
            /// returns void, so any failure in the release stays on the native side.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "BufferManager_Release",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Release(
                [In] IntPtr bufferSingleton,
                int appDomainId,
                int threadId);


            /// <summary>
            /// Looks up a buffer key for a native buffer id through the manager handle. statusCode
            /// and exceptionType come back as plain ints that callers must map to managed errors
            /// themselves.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "BufferManager_GetBufferKey",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetBufferKey(
                [In] IntPtr bufferSingleton,
                [In] IntPtr bufferId,
                int threadId,
                out int statusCode,
                out int exceptionType);


            /// <summary>
            /// Takes only the buffer id and a thread id, with no manager handle, and returns void.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "BufferManager_FinalizeBuffer",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            internal static extern void FinalizeBuffer([In] IntPtr bufferId, int threadId);


            /// <summary>
            /// Passes a status code in, rather than receiving one, along with the manager handle,
            /// buffer id and thread id, and returns an int result for the caller to check.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "BufferManager_InvalidateBuffer",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            internal static extern int InvalidateBuffer(
                [In] IntPtr bufferSingleton,
                [In] IntPtr bufferId,
                int statusCode,
                int threadId);


            /// <summary>
            /// Registers a buffer from six pinned byte arrays, each followed by its length: server
            /// uid, server path, version, principal name, identity name and app id. Then come type,
            /// mode and thread id ints and isReregister, which is marshaled by default as a 4-byte
            /// Win32 BOOL. Results return through the int value, bufferKey, errorString and
            /// exceptionType; errorString is a raw pointer the caller must read, and nothing here
            /// frees it.
            /// </summary>
            [DllImport("PIInterop",
                EntryPoint = "BufferManager_RegisterBuffer",
                ExactSpelling = true,
                CallingConvention = CallingConvention.Cdecl)]
            internal static extern int RegisterBuffer(
                [In] IntPtr bufferSingleton,
                [In] byte[] serverUid,
                int serverUidLength,
                [In] byte[] serverPath,
                int serverPathLength,
                [In] byte[] version,
                int versionLength,
                [In] byte[] principalName,
                int principalNameLength,
                [In] byte[] identityName,
                int identityLength,
                [In] byte[] appId,
                int appIdLength,
                [In] int type,
                [In] int mode,
                [In] int threadId,
                [In] bool isReregister,
                out IntPtr bufferKey,
                [Out] out IntPtr errorString,
                [Out] out int exceptionType);


        }
    }
    namespace UnsafeNativeMethods
    {
	//These are  native mehtods related to unmanaged code.  For security purposes we suppress
	//unmanaged code security checks.  We do NOT expose any of these functions outside of
	//this class, and so this does not create a potential attack vector into unmanaged code.
	[SuppressUnmanagedCodeSecurity]
	internal class BufferPointError
	{
		/// <summary>
		/// Reads a logical-server entry of a point error table: the collective id as a narrow
		/// string pointer and a members handle. Unlike BufferHealth.GetLogicalServer, it yields no
		/// health or issues handles.
		/// </summary>
		[DllImport("PIInterop",
	        EntryPoint = "BufferPointError_GetLogicalServer",
	        ExactSpelling = true,
	        CallingConvention = CallingConvention.Cdecl)]
		public static extern unsafe void GetLogicalServer(IntPtr table, out sbyte* collectiveId, out IntPtr members);

		/// <summary>
		/// Reads a physical-server entry of a point error table: the server id as a narrow string
		/// pointer and an errors handle.
		/// </summary>
		[DllImport("PIInterop",
	        EntryPoint = "BufferPointError_GetPhysicalServer",
	        ExactSpelling = true,
	        CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.LPWStr)]
		public static extern unsafe void GetPhysicalServer(IntPtr table, out sbyte* serverId, out IntPtr errors);
		
		/// <summary>
		/// Label for the status value written by GetPointErrorCollection.
		/// </summary>
		[DllImport("PIInterop",
	        EntryPoint = "BufferPointError_GetStatusName",
	        ExactSpelling = true,
	        CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.LPStr)]
		public static extern unsafe sbyte* GetStatusName();
		
		/// <summary>
		/// Label for the time value written by GetPointErrorCollection.
		/// </summary>
		[DllImport("PIInterop",
	        EntryPoint = "BufferPointError_GetTimeName",
	        ExactSpelling = true,
	        CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.LPStr)]
		public static extern unsafe sbyte* GetTimeName();
		
		/// <summary>
		/// Label for the count value written by GetPointErrorCollection.
		/// </summary>
		[DllImport("PIInterop",
	        EntryPoint = "BufferPointError_GetCountName",
	        ExactSpelling = true,
	        CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.LPStr)]
		public static extern unsafe sbyte* GetCountName();
		
		/// <summary>
		/// Reads one point error collection: status and count as ints, time as a 64-bit value in
		/// the native side's own form, plus a trailing handle. It returns void, so there is no
		/// status of its own to check.
		/// </summary>
		[DllImport("PIInterop",
	        EntryPoint = "BufferPointError_GetPointErrorCollection",
	        ExactSpelling = true,
	        CallingConvention = CallingConvention.Cdecl)]
		public static extern void GetPointErrorCollection(IntPtr table, out int status, out long time, out int count, out IntPtr unknowns);
		
		/// <summary>
		/// Builds a native request to clear errors for a list of point ids, given as a pinned uint
		/// array with its length, scoped by logical server, physical server and display user byte
		/// buffers, each with its length, plus a locale id. The request handle comes back through
		/// request and the int result is left to the caller.
		/// </summary>
		[DllImport("PIInterop",
	        EntryPoint = "BufferPointError_CreateClearRequest",
	        ExactSpelling = true,
	        CallingConvention = CallingConvention.Cdecl)]
		public static extern int CreateClearRequest([In]uint[] pointIds, int pointIdsLength, [In,Out]byte[] logicalServer, int logicalServerLength,
				[In,Out]byte[] physicalServer, int physicalServerLength, [In,Out]byte[] displayUser, int dispayUserLength, int localeId, out IntPtr request);
				
		/// <summary>
		/// Creates a point error query from a locale id alone; unlike BufferHealth.CreateQuery it
		/// takes no server buffers.
		/// </summary>
		[DllImport("PIInterop",
	        EntryPoint = "BufferPointError_CreateQuery",
	        ExactSpelling = true,
	        CallingConvention = CallingConvention.Cdecl)]
		public static extern int CreateQuery(int localeId, out IntPtr query);

		/// <summary>
		/// Takes a native pointer and writes back an errors handle; it returns void and reports no
		/// status of its own.
		/// </summary>
		[DllImport("PIInterop",
	        EntryPoint = "BufferPointError_GetErrors",
	        ExactSpelling = true,
	        CallingConvention = CallingConvention.Cdecl)]
		public static extern void GetErrors(IntPtr pointer, out IntPtr errors);
	}
}

}
