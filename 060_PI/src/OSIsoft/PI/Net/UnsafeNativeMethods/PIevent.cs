using System;
using System.Runtime.InteropServices;
using System.Security;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    #region PIevent class functions

    /// <summary>
    /// Every query handle built here is owned by the caller and must go to the Destruct call that
    /// matches its query kind.
    /// </summary>
    [SuppressUnmanagedCodeSecurity()]
    internal class PIevent
    {
        #region Query creation functions


        /// <summary>
        /// stream id is an identifier assigned by the Archive Manager or the caller.  It must never be changed by the Event Manager
        /// or the Archive Manager.  In other words, it is owned by its assigner, and cooperative users (DEE, PE, etc...) must treat
        /// it as a read-only variable
        /// User is responsible for destructing tis query
        /// </summary>
        /// <param name="streamId"></param>
        /// <param name="maxCount"></param>
        /// <param name="callMode"></param>
        /// <param name="startTimeTicks"></param>
        /// <param name="endTimeTicks"></param>
        /// <param name="filter"></param>
        /// <param name="filterLength"></param>
        /// <returns></returns>
        [DllImport("PIInterop", EntryPoint = "PIevent_ConstructArchiveEventQueryWithTimeRange", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructArchiveEventQueryWithTimeRange(int streamId, int maxCount, int callMode, long startTimeTicks, long endTimeTicks, byte[] filter, int filterLength);

        /// <summary>
        /// This one takes array of ticks 
        /// </summary>
        /// <param name="streamId"></param>
        /// <param name="callMode"></param>
        /// <param name="ticks"></param>
        /// <param name="ticksLength"></param>
        /// <param name="filter"></param>
        /// <param name="filterLength"></param>
        /// <returns></returns>
        [DllImport("PIInterop", EntryPoint = "PIevent_ConstructArchiveEventQueryWithTimestamps", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConsturctArchiveEventQueryWithTimestamps(int streamId, int callMode, long[] ticks, int ticksLength, byte[] filter, int filterLength);

        /// <summary>
        /// The length is unsigned while GetArchiveEventQueryResultAt takes an int index, so a loop
        /// over the results has to convert between the two.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetArchiveEventQueryResultLength", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetArchiveEventQueryResultLength(IntPtr pointer);

        /// <summary>
        /// The value handle and its type byte together pick which typed Get*Event call may read the
        /// event.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetArchiveEventQueryResultAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetArchiveEventQueryResultAt(IntPtr pointer, int index, out IntPtr value, out byte valueType);

        /// <summary>
        /// This call must come after the results, including
        /// GetArchiveEventQueryLastResultTimestamp, have been read, because value handles come from
        /// the query.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_DestructArchiveEventQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructArchiveEventQuery(IntPtr pointer);


        /// <summary>
        /// Multiple stream single event queries
        /// </summary>
        /// <param name="pointer"></param>
        /// <returns></returns>
        [DllImport("PIInterop", EntryPoint = "PIevent_ConstructMultipleStreamSingleEventSnapshotQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructMultipleStreamSingleEventSnapshotQuery(IntPtr pointer);

        /// <summary>
        /// The snapshot and archive forms build the same multiple-stream query type and share one
        /// result getter and one destructor.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_ConstructMultipleStreamSingleEventArchiveQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructMultipleStreamSingleEventArchiveQuery(IntPtr pointer, long timestamp, int callMode);

        /// <summary>
        /// Reaching an index past the end is reported through the int return rather than an
        /// exception, so the return has to be checked before streamID or value is used.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_TryGetMultipleStreamSingleEventQueryResultAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TryGetMultipleStreamSingleEventQueryResultAt(IntPtr pointer, int index, out int streamID, out IntPtr value, out byte valueType);

        /// <summary>
        /// Only queries from the two multiple-stream constructors may be passed here.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_DestructMultipleStreamSingleEventQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructMultipleStreamSingleEventQuery(IntPtr pointer);

        /// <summary>
        /// Legacy snapshot queries dont take Filter. InstanceName has to be Nil.
        /// </summary>
        /// <param name="streamId"></param>
        /// <returns></returns>
        [DllImport("PIInterop", EntryPoint = "PIevent_ConstructLegacySnapshotQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructLegacySnapshotQuery(int streamId);

        /// <summary>
        /// Legacy archive queries dont take Filter. InstanceName has to be Nil.
        /// </summary>
        /// <param name="streamId"></param>
        /// <param name="timestamp"></param>
        /// <param name="callMode"></param>
        /// <returns></returns>
        [DllImport("PIInterop", EntryPoint = "PIevent_ConstructLegacyArchiveQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructLegacyArchiveQuery(int streamId, long timestamp, int callMode);

        /// <summary>
        /// A legacy query has a single result, so no index is taken.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetLegacyEventQueryResult", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetLegacyEventQueryResult(IntPtr pointer, out IntPtr value, out byte valueType);

        /// <summary>
        /// Only queries from ConstructLegacySnapshotQuery or ConstructLegacyArchiveQuery may be
        /// passed here.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_DestructLegacyQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructLegacyQuery(IntPtr pointer);

        /// <summary>
        /// Both timestamp-based and range-based archive queries can supply the last result
        /// timestamp, which lets a caller resume a read that was capped by maxCount.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetArchiveEventQueryLastResultTimestamp", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long GetArchiveEventQueryLastResultTimestamp(IntPtr pointer);


        #endregion

        #region Query result functions

        /// <summary>
        /// user is responsible for copying the value into its local string.
        /// </summary>
        /// <param name="pointer"></param>
        /// <param name="value"></param>
        /// <param name="timestamp"></param>
        /// <param name="stateSet"></param>
        /// <param name="state"></param>
        /// <param name="annotated"></param>
        /// <param name="questionable"></param>
        /// <param name="substituted"></param>
        /// <param name="annotation"></param>
        /// <param name="annotationType"></param>
        /// <param name="annotationHandle"></param>
        /// <returns></returns>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetInt16Event", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetInt16Event(IntPtr pointer, out short value, out long timestamp, 
                                            out uint stateSet, out uint state, 
                                            out int annotated, out int questionable, out int substituted, 
                                            out IntPtr annotation, out byte annotationType, out uint annotationHandle);

        /// <summary>
        /// This has the same out layout as GetInt16Event, so the annotation handling and flag
        /// conversion stay the same across all typed getters.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetInt32Event", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetInt32Event(IntPtr pointer, out int value, out long timestamp, 
                                            out uint stateSet, out uint state,
                                            out int annotated, out int questionable, out int substituted,
                                            out IntPtr annotation, out byte annotationType, out uint annotationHandle);
        /// <summary>
        /// The annotated, questionable and substituted flags come back as int and need converting
        /// to bool by the caller.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetFloat32Event", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetFloat32Event(IntPtr pointer, out float value, out long timestamp, 
                                            out uint stateSet, out uint state, 
                                            out int annotated, out int questionable, out int substituted, 
                                            out IntPtr annotation, out byte annotationType, out uint annotationHandle);
        /// <summary>
        /// The event pointer must have the matching value type byte; calling the wrong typed getter
        /// gives undefined native behaviour.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetFloat64Event", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetFloat64Event(IntPtr pointer, out double value, out long timestamp,
                                            out uint stateSet, out uint state,
                                            out int annotated, out int questionable, out int substituted,
                                            out IntPtr annotation, out byte annotationType, out uint annotationHandle);

        /// <summary>
        /// The returned string pointer points into native memory owned by the event and has to be
        /// copied before the event is destructed.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetStringEvent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int GetStringEvent(IntPtr pointer, out sbyte* value, out long timestamp, 
                                            out uint stateSet, out uint state, 
                                            out int annotated, out int questionable, out int substituted, 
                                            out IntPtr annotation, out byte annotationType, out uint annotationHandle);

        /// <summary>
        /// pointer gets copied by the consumer in his own temp-buffer  so its "dependent" on the buffer and pointer until its finishes coping
        /// PIEventBLOB object will use
        /// </summary>
        /// <param name="pointer"></param>
        /// <param name="value"></param>
        /// <param name="length"></param>
        /// <param name="timestamp"></param>
        /// <param name="stateSet"></param>
        /// <param name="state"></param>
        /// <param name="annotated"></param>
        /// <param name="questionable"></param>
        /// <param name="substituted"></param>
        /// <param name="annotation"></param>
        /// <param name="annotationType"></param>
        /// <param name="annotationHandle"></param>
        /// <returns></returns>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetBlobEvent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetBlobEvent(IntPtr pointer, out IntPtr value, out uint length,
                                            out long timestamp, out uint stateSet, out uint state, 
                                            out int annotated, out int questionable, out int substituted, 
                                            out IntPtr annotation, out byte annotationType, out uint annotationHandle);
                   
        /// <summary>
        /// The value is a tick count, separate from the event's own timestamp.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetTimestampEvent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetTimestampEvent(IntPtr pointer, out long value, out long timestamp, 
                                            out uint stateSet, out uint state, 
                                            out int annotated, out int questionable, out int substituted, 
                                            out IntPtr annotation, out byte annotationType, out uint annotationHandle);

        /// <summary>
        /// A digital event has no value beyond its state set and state, so no value parameter is
        /// given.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetDigitalEvent", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDigitalEvent(IntPtr pointer, out long timestamp, 
                                            out uint stateSet, out uint state, 
                                            out int annotated, out int questionable, out int substituted, 
                                            out IntPtr annotation, out byte annotationType, out uint annotationHandle);

        /// <summary>
        /// Only the timestamp is read; this skips the value and annotation outputs of the typed
        /// getters.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetTimestamp", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long GetTimestamp(IntPtr pointer);
        #endregion

        #region Query annotation

        /// <summary>
        /// An annotation query is built empty, filled with AddEventToAnnotationQuery, and must be
        /// released with DestructAnnotationQuery.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_ConstructAnnotationQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructAnnotationQuery();

        [DllImport("PIInterop", EntryPoint = "PIevent_DestructAnnotationQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructAnnotationQuery(IntPtr query);

        /// <summary>
        /// The value handle has to stay valid until the query has been processed.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_AddEventToAnnotationQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AddEventToAnnotationQuery(IntPtr query, long timestamp, IntPtr value);


        /// <summary>
        /// The index is zero-based and follows the order in which events were added.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetAnnotationAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetAnnotationAt(IntPtr query, int index, out byte annotationType);

        #endregion

        #region IntuitionUtils
        /// <summary>
        /// This releases a single event; arrays of events go to DestructArray.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Destruct(IntPtr eventPtr);

        /// <summary>
        /// Event handles taken from GetEventFromArray belong to the array and must not be passed to
        /// Destruct after this call.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_DestructArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructArray(IntPtr group);

        /// <summary>
        /// The type byte selects which typed getter may read eventPointer.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetEventFromArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetEventFromArray(IntPtr pointer, int index, out IntPtr eventPointer, out byte valueType);


        /// <summary>
        /// The returned event is owned by the caller and released with Destruct.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_ConstructFromTimestampAndValue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructFromTimestampAndValue(long timestamp, IntPtr value);

        /// <summary>
        /// This returns the native mode constant used as callMode for current-value reads, so it is
        /// read from the native side rather than hard-coded.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetCurrentValueMode", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetCurrentValueMode();


        /// <summary>
        /// start/endTime parameters are [out] because we likely to hit some boundary conditions where commonly 
        /// used timestams like DateTime.MinValue/MaxValue are just out of range g't encompass archive/trend startTime/endTimeet, tun off of the query
        /// and when this event is returned by the query, no way of telling what were that query boundaries.
        /// Lets keep the interface consistent by returning times back and let the used decide what to do next.
        /// </summary>
        /// <param name="eventPtr"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetRangeDelete", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetRangeDelete(IntPtr eventPtr, out long startTime, out long endTime);


          
        
        /// <summary>
        /// This returns the native mode constant that marks a range-delete event, which the caller
        /// compares against before calling GetRangeDelete.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIevent_GetRangeDeleteMode", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetRangeDeleteMode();
 
        #endregion
    }

    #endregion
}
