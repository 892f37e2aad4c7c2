/*
 * Bridges managed tick counts and native timestamp objects. Single timestamps are built with
 * Construct or ConstructFromTicks, read with GetTicks or GetPITimeString, and released with
 * Destruct. Timestamp arrays are built with ConstructArray or ConstructArrayFromTicks, filled with
 * AddOneToArray or AddManyToArray, read with GetArraySize and GetTicksFromArray, and released with
 * DestructArray. Further calls need no handle: they convert ticks to and from other
 * representations and report the minimum and maximum tick values.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class PItimestamp
    {
        /// <summary>
        /// These two report the minimum and maximum timestamps as ticks, letting callers check a
        /// value before passing it to the native side.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_GetMinTimestampInTicks", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int64 GetMinTimestampInTicks();

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_GetMaxTimestampInTicks", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int64 GetMaxTimestampInTicks();

        /// <summary>
        /// Takes a double time value and returns it as Int64 ticks without creating a native
        /// object.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_GetTicksFromDouble", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int64 GetTicksFromDouble(Double time);

        /// <summary>
        /// Works on a tick count alone and returns the adjusted count, so no handle is needed.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_ConvertToLegacyPrecision", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int64 ConvertToLegacyPrecision(Int64 ticks);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_Construct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Construct();

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Destruct(IntPtr pointer);

        /// <summary>
        /// GetPITimeString reads from an existing handle while GetPITimeStringFromTicks needs none;
        /// both return an unmarshalled IntPtr that the caller must turn into text.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_GetPITimeString", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetPITimeString(IntPtr pointer);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_GetPITimeStringFromTicks", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetPITimeStringFromTicks(Int64 ticks);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_GetTicks", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int64 GetTicks(IntPtr pointer);

        /// <summary>
        /// These two are pure Int64 conversions in opposite directions, between ticks and a chrono
        /// count.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_ConvertTicksToChronoCount", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int64 ConvertTicksToChronoCount(Int64 ticks);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_ConvertChronoCountToTicks", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int64 ConvertChronoCountToTicks(Int64 chrono);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_ConstructFromTicks", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructFromTicks(Int64 ticks);

        /// <summary>
        /// The Int64[] is pinned and passed as a pointer, so length must state how many entries the
        /// native side reads.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_ConstructArrayFromTicks", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructArrayFromTicks(
            Int64[] ticks,
            Int32 length);

        /// <summary>
        /// Releases an array handle built by ConstructArray or ConstructArrayFromTicks, not a
        /// single timestamp from Construct.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_DestructArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DestructArray(IntPtr pointer);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_GetArraySize", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 GetArraySize(IntPtr pointer);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_GetTicksFromArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int64 GetTicksFromArray(IntPtr pointer, Int32 index);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_AddOneToArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AddOneToArray(IntPtr pointer, Int64 ticks);

        /// <summary>
        /// Appends length entries from ticks in one call, where AddOneToArray appends a single
        /// value; both give an Int32 result.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_AddManyToArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AddManyToArray(
            IntPtr pointer,
            Int64[] ticks,
            Int32 length);

        [DllImport(PIInterop.DLLPath, EntryPoint = "PItimestamp_ConstructArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ConstructArray();
    }
}
