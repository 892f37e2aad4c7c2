/*
 * Declares native bindings for fetching and decoding update notifications. A ConstructQuery
 * variant builds a query from producer and consumer pointers, GetResultCount reports how many
 * results it holds, and the …At methods read one result at a time by index until DestructQuery
 * releases it. A separate registration-key group, built by ConstructRegistrationKey, exposes a
 * consumer uid and id and is reset or destroyed through its own calls. Initial events are read
 * through a group count, a group accessor and a per-event accessor.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class Update
    {
        /// <summary>
        /// The name is written through a pointer supplied by the caller rather than returned as a
        /// string.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Update_GetProducerName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetProducerName(uint producerId, IntPtr name);
        /// <summary>
        /// ConstructQuery2 adds maxRemove to the first form, while ConstructQuery3 replaces
        /// maxCount with qualifier, databaseFlag and pending; all return the query pointer, which
        /// DestructQuery expects.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Update_ConstructQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructQuery(IntPtr producer, IntPtr consumer, int clear, int maxCount);
        [DllImport("PIInterop", EntryPoint = "Update_ConstructQuery2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructQuery2(IntPtr producer, IntPtr consumer, int clear, int maxCount, int maxRemove);
        [DllImport("PIInterop", EntryPoint = "Update_ConstructQuery3", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructQuery3(IntPtr producer, IntPtr consumer, int clear, int qualifier, int databaseFlag, int pending);
        [DllImport("PIInterop", EntryPoint = "Update_DestructQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructQuery(IntPtr query);
        /// <summary>
        /// Supplies the count that the index-based accessors below are used with.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Update_GetResultCount", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetResultCount(IntPtr query);
        [DllImport("PIInterop", EntryPoint = "Update_GetDatabaseFlagAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDatabaseFlagAt(IntPtr query, int index);
        /// <summary>
        /// These accessors return void and report no status, so the index must already be in range
        /// before the call.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Update_GetRangeDeleteEventAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetRangeDeleteEventAt(IntPtr query, int index, out int streamId, out long startTime, out long endTime);
        /// <summary>
        /// Carries both the old and the new event, each as a pointer paired with its own one-byte
        /// type tag.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Update_GetUpdateSpecifiedEventsAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetUpdateSpecifiedEventsAt(IntPtr query, int index, out int streamId, out IntPtr oldEventPtr, out byte oldEventType, out IntPtr newEventPtr, out byte newEventType);
        [DllImport("PIInterop", EntryPoint = "Update_GetEventAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetEventAt(IntPtr query, int index, out int streamId, out IntPtr eventPtr, out byte eventType);
        [DllImport("PIInterop", EntryPoint = "Update_GetStreamUpdateAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetStreamUpdateAt(IntPtr query, int index, out int streamId, out IntPtr namePtr, out int updateType);
        [DllImport("PIInterop", EntryPoint = "Update_GetDigitalUpdateAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetDigitalUpdateAt(IntPtr query, int index, out int setId, out IntPtr namePtr, out IntPtr oldNamePtr, out int updateType);
        /// <summary>
        /// updateType is unsigned here, unlike the int updateType of the stream and digital
        /// accessors.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Update_GetRawDataAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetRawDataAt(IntPtr query, int index, out int sourceId, out int databaseFlag, out IntPtr data, out uint updateType);
        [DllImport("PIInterop", EntryPoint = "Update_GetVariantTableAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetVariantTableAt(IntPtr query, int index, out int sourceId, out int databaseFlag, out IntPtr table);
        [DllImport("PIInterop", EntryPoint = "Update_GetInitialEventsGroupCount", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetInitialEventsGroupCount(IntPtr pointer);
        [DllImport("PIInterop", EntryPoint = "Update_GetInitialEventAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetInitialEventAt(IntPtr events, uint index, out IntPtr eventPtr, out byte valueType);
        /// <summary>
        /// Index and groupSize are unsigned; the returned event group pointer and its size are what
        /// GetInitialEventAt reads from, one uint index at a time.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Update_GetInitialEventsGroupAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetInitialEventsGroupAt(IntPtr streamIds, IntPtr errors, IntPtr initialEvents, uint index, out int streamId, out IntPtr eventGroupPtr, out uint groupSize);
        /// <summary>
        /// The name crosses as bytes plus length and the guid as a pointer; the resulting key
        /// pointer is what GetConsumerUid, GetConsumerId, ResetRegistrationKey and
        /// DestructRegistrationKey take.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Update_ConstructRegistrationKey", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructRegistrationKey(byte[] name, int nameLength, IntPtr guidPointer, uint id);
        [DllImport("PIInterop", EntryPoint = "Update_GetConsumerUid", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetConsumerUid(IntPtr pointer);
        [DllImport("PIInterop", EntryPoint = "Update_GetConsumerId", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetConsumerId(IntPtr pointer);
        [DllImport("PIInterop", EntryPoint = "Update_DestructRegistrationKey", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructRegistrationKey(IntPtr pointer);
        [DllImport("PIInterop", EntryPoint = "Update_GetOperationPackage", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetOperationPackage(IntPtr query);
        [DllImport("PIInterop", EntryPoint = "Update_ResetRegistrationKey", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ResetRegistrationKey(IntPtr pointer);
    }
}
