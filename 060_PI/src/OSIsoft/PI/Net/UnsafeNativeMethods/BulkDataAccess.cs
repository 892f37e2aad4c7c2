/*
 * Declares the PIInterop entry points for bulk data queries, built around two kinds of opaque
 * handle. One kind holds query arguments: a construct/destruct pair surrounds setters for chunking
 * mode, time limit and keep-alive, and Add calls for request types, event lists, filters, plot
 * lists and summaries, several of which take length-paired byte, long or int arrays. The other
 * kind holds query results, read by index for counts, stream IDs, status codes, events, value
 * arrays and summaries. GetQueryParameters and GetQueryContinuationParameters take handles of both
 * kinds and return a combined handle.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{

    /// <summary>
    /// On runtimes that enforce code access security, this attribute removes the per-call stack
    /// walk for unmanaged-code permission on every declaration in the class; on runtimes without
    /// code access security it has no effect.
    /// </summary>
    [SuppressUnmanagedCodeSecurityAttribute()]
    internal sealed class BulkDataAccess
    {
        /// <summary>
        /// Returns an opaque handle with no separate status. The Set, Add and Get...Args functions
        /// below take a handle of this type as their first argument, and so does
        /// DestructQueryArguments.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_ConstructQueryArguments", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern nint ConstructQueryArguments();

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_SetTagCountMode", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetTagCountMode([In] nint pointer, [In] int chunkSize);

        /// <summary>
        /// continueChunking, like showFiltered and reverse further down, is declared as int rather
        /// than bool, so it crosses the boundary as a plain 32-bit value and no bool marshaling
        /// rule applies.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_SetEventCountTagMode", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetEventCountTagMode([In] nint pointer, [In] int chunkSize, [In] int continueChunking);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_SetEventCountTotalMode", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetEventCountTotalMode([In] nint pointer, [In] int chunkSize, [In] int continueChunking);

        /// <summary>
        /// No range check is made on this side; percentOperationTimeout reaches native code exactly
        /// as given.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_SetTimeLimitPercent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetTimeLimitPercent([In] nint pointer, [In] int percentOperationTimeout, [In] int continueChunking);

        /// <summary>
        /// GetChunkArgs hands out a chunk-arguments handle through its out parameter, and
        /// SetChunkArgs takes one back in. Both carry it as a bare nint, so the marshaler does
        /// nothing to what it points at.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetChunkArgs", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetChunkArgs([In] nint pointer, [Out] out nint args);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_SetChunkArgs", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetChunkArgs([In] nint pointer, [In] nint args);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetChunkStatus", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetChunkStatus([In] nint pointer);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetChunkReason", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetChunkReason([In] nint pointer);

        /// <summary>
        /// Returns void, so the call gives the caller no status.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_Abort", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Abort([In] nint pointer);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddSingleEventRequest", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddSingleEventRequest([In] nint pointer, [In] int mode);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddMultipleEventsRequest", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddMultipleEventsRequest([In] nint pointer, [In] int mode);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddEventListInclusive", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddEventListInclusive([In] nint pointer, [In] int maxEvents);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddEventListCompressed", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddEventListCompressed([In] nint pointer, [In] int maxEvents);

        /// <summary>
        /// The filter array is parameter 2 and its length parameter 3. Native code sees only the
        /// pointer, so filterLength is its sole bound; a 12-byte filter is passed with filterLength
        /// 12. AddExpFilterCompressed and AddExpFilterInterpolated use the same layout.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddExpFilterInclusive", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddExpFilterInclusive([In] nint pointer, [In] int maxEvents, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] filter, [In] int filterLength, [In] int showFiltered);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddExpFilterCompressed", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddExpFilterCompressed([In] nint pointer, [In] int maxEvents, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] filter, [In] int filterLength, [In] int showFiltered);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddEventListInterpolated", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddEventListInterpolated([In] nint pointer, [In] int eventCount);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddExpFilterInterpolated", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddExpFilterInterpolated([In] nint pointer, [In] int eventCount, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] filter, [In] int filterLength, [In] int showFiltered);

        /// <summary>
        /// Timestamps are 64-bit values counted by parameter 2; an array of three times is passed
        /// with timestampCount 3.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddEventListTimed", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddEventListTimed([In] nint pointer, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] long[] timestamps, [In] int timestampCount);

        /// <summary>
        /// Each array's length comes from its paired count argument, at parameter positions 3 and
        /// 5. If a parameter is inserted, both SizeParamIndex values must move with it.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddExpFilterTimed", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddExpFilterTimed([In] nint pointer, [In] int maxCount, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] filter, [In] int filterLength, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5)] long[] timestamps, [In] int timestampCount, [In] int showFiltered);

        /// <summary>
        /// Both limits are plain ints with no array attached, so nothing is marshaled beyond the
        /// handle and two values.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddPlotList", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddPlotList([In] nint pointer, [In] int maxEvents, [In] int intervalCount);

        /// <summary>
        /// Two independent arrays: timestamps at parameter 2, counted by parameter 3, and intervals
        /// at parameter 4, counted by parameter 5. The counts are separate, so nothing in this
        /// declaration requires the two arrays to have the same length.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddSummaries", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddSummaries([In] nint pointer, [In] int summaryType, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] long[] timestamps, [In] int timestampCount, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5)] int[] intervals, [In] int intervalCount, [In] int reverse, [In] int calculationBasis);

        /// <summary>
        /// Five arrays, each with its own count at parameter positions 3, 5, 9, 12 and 14. Any
        /// reordering of these parameters has to update every SizeParamIndex to match.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_AddFilteredSummaries", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddFilteredSummaries([In] nint pointer, [In] int summaryType, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] long[] timestamps, [In] int timestampCount, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5)] int[] intervals,
                                                      [In] int intervalCount, [In] int reverse, [In] int calculationBasis, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 9)] byte[] filter, [In] int filterLength, [In] int sampleType,
                                                      [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 12)] long[] filterTimestamps, [In] int filterTimestampCount, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 14)] int[] filterIntervals, [In] int filterIntervalCount);

        /// <summary>
        /// The function-arguments handle is returned only through the out parameter, apart from the
        /// int result.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetFunctionArgs", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetFunctionArgs([In] nint pointer, [Out] out nint args);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_SetKeepAliveTime", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetKeepAliveTime([In] nint pointer, [In] int seconds);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetChunkNumber", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetChunkNumber([In] nint pointer);

        /// <summary>
        /// Takes no handle, so its result does not depend on any query-arguments object.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetDefaultBulkChunkTimePercent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDefaultBulkChunkTimePercent();

        /// <summary>
        /// Returns nothing, so a failure inside the native call cannot be reported to the caller.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_DestructQueryArguments", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructQueryArguments([In] nint pointer);



        /// <summary>
        /// Like ConstructQueryArguments, returns a bare handle with no separate status;
        /// DestructQueryResults takes the same handle type.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_ConstructQueryResults", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern nint ConstructQueryResults();

        /// <summary>
        /// The bool return has no MarshalAs, so it is marshaled as a 4-byte Win32 BOOL: any
        /// non-zero 32-bit value becomes true. summaries and count arrive only through out
        /// parameters.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_TryGetSummaryResults", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool TryGetSummaryResults([In] nint pointer, [In] int streamId, [In] int summaryType, [In] int queryType, out nint summaries, out uint count);

        /// <summary>
        /// events is a raw native address and eventCount its element count. Nothing is copied into
        /// managed memory, so the caller may read at most eventCount entries from that address.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetEventsAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetEventsAt([In] nint pointer, [In] int index, out nint events, out uint eventCount);

        /// <summary>
        /// Four unsigned counts arrive in one call, while the index parameters of the readers here
        /// are signed int, except GetValueArrayAt's. A count above int.MaxValue therefore cannot be
        /// passed as an index to them.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetResultCounts", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetResultCounts([In] nint pointer, out uint streamCount, out uint functionCount, out uint statusCount, out uint eventArraysCount);

        /// <summary>
        /// Uses the same 4-byte BOOL marshaling for its return as TryGetSummaryResults.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_IsError", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsError([In] nint pointer, [In] int index, out int status);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_DestructQueryResults", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructQueryResults([In] nint pointer);

        /// <summary>
        /// value and percentGood come back as doubles, and time1 and time2 as 64-bit values.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetSummaryAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetSummaryAt([In] nint pointer, [In] int index, out double value, out double percentGood, out long time1, out long time2);

        /// <summary>
        /// Same 4-byte BOOL return marshaling as IsError; statusCode arrives through the out
        /// parameter.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_IsSummaryErrorAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsSummaryErrorAt([In] nint pointer, [In] int index, out int statusCode);

        /// <summary>
        /// Takes a summary-results handle of the kind TryGetSummaryResults returns, not a
        /// query-results handle.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_DestructSummaryResults", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructSummaryResults([In] nint pointer);

        /// <summary>
        /// Returns an int and three out values: the stream ID, a raw event address and a one-byte
        /// value type.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetEventFromMultipleStreamSingleEventQueryResults", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetEventFromMultipleStreamSingleEventQueryResults([In] nint pointer, [In] int index, out int streamId, out nint eventPointer, out byte valueType);

        /// <summary>
        /// The count is unsigned, matching the uint index that GetValueArrayAt takes.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetValueArrayCount", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetValueArrayCount([In] nint pointer);

        /// <summary>
        /// Unlike the other indexed readers, the index here is uint. The return is a raw address,
        /// and count gives its element count through the out parameter.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetValueArrayAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern nint GetValueArrayAt([In] nint pointer, [In] uint index, out uint count);

        /// <summary>
        /// All six arguments are bare handles, including streamIDs, startTimes and endTimes, so
        /// those values must already exist on the native side. The combined result comes back as a
        /// handle, not as a status.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetQueryParameters", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern nint GetQueryParameters([In] nint streamIDs, [In] nint startTimes, [In] nint endTimes, [In] nint functionArgs, [In] nint chunkArgs, [In] nint results);

        /// <summary>
        /// Takes only the chunk-arguments and results handles, with no stream IDs, times or
        /// function arguments.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetQueryContinuationParameters", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern nint GetQueryContinuationParameters([In] nint chunkArgs, [In] nint results);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetStreamIDAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetStreamIDAt([In] nint pointer, [In] int index);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetStatusCodeAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetStatusCodeAt([In] nint pointer, [In] int index);

        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetEventFromArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetEventFromArray([In] nint pointer, [In] int index, out nint eventPointer, out byte valueType);

        /// <summary>
        /// Returns a 64-bit unsigned value, wider than the int status codes that GetStatusCodeAt
        /// returns.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetFunctionCodeAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong GetFunctionCodeAt([In] nint pointer, [In] int index);

        /// <summary>
        /// Both ends of the range come back as 64-bit values through out parameters.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BulkDataAccess_GetSummaryTimeRangeAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetSummaryTimeRangeAt([In] nint pointer, [In] int index, out long startTime, out long endTime);
    }
}
