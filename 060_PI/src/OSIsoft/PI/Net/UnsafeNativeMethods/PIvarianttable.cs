/*
 * Declares the native entry points of the PIInterop library for a keyed table of typed values that
 * lives in unmanaged memory; managed code holds it only as an IntPtr. Construct or Move yields the
 * table pointer, every other method takes that pointer as its first argument, and Destruct takes
 * it back at the end. Keys cross the boundary either as a ready-made IntPtr or as a byte array
 * with an explicit length, depending on the method. Values are written through one typed Add
 * method per kind and read back by index or by name, as a raw pointer plus a one-byte type tag.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    /// <summary>
    /// Skips the runtime's unmanaged-code permission stack walk on every call in this class, so the
    /// permission check happens wherever these internal bindings are reachable from, not at each
    /// call.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal class PIvarianttable
    {
        /// <summary>
        /// Construct and Move both hand back a table pointer; the marshaller never frees an IntPtr
        /// result, so whoever receives one must later pass it to Destruct exactly once.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_Construct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr Construct();
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_Move", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr Move(IntPtr table);
        /// <summary>
        /// Returns nothing, so a failed teardown cannot be reported back to managed code.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Destruct(IntPtr table);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_Clear", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Clear(IntPtr table);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_Count", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Count(IntPtr table);
        /// <summary>
        /// With no MarshalAs attribute the result is marshalled as a 4-byte Win32 BOOL, so any
        /// nonzero native value reads as true.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_ContainsKey", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool ContainsKey(IntPtr table, IntPtr key);
        /// <summary>
        /// Unlike the Add methods, this takes the key as a managed byte array, and the native side
        /// receives only a pointer to its first element; keyLength carries the size, so passing a
        /// length larger than the array reads past it.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_RemoveEntry", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void RemoveEntry(IntPtr table, byte[] key, int keyLength);
        /// <summary>
        /// The guid comes back as a pointer while success or failure arrives separately in
        /// statusCode, so the pointer should be trusted only after that code is checked.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_GetGuidByIndex", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetGuidByIndex(IntPtr table, int index, out int statusCode);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddVariantArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddVariantArray(IntPtr pointer, IntPtr key, IntPtr vtArrPointer);
        /// <summary>
        /// Returns a raw signed-byte pointer, so callers need an unsafe context to read it, and the
        /// marshaller neither converts it to a string nor frees it; the memory stays owned by the
        /// native table.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_GetKeyByIndex", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe SByte* GetKeyByIndex(IntPtr table, int index, out int statusCode);
        /// <summary>
        /// Reports no status, so an out-of-range index cannot be told apart from a real key value
        /// by this signature alone.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_GetStreamAttributeKeyByIndex", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 GetStreamAttributeKeyByIndex(IntPtr table, Int32 index);
        /// <summary>
        /// The returned pointer is untyped; the valueType byte is the only clue to how the memory
        /// behind it must be read.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_GetValueAtIndex", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr GetValueAtIndex(IntPtr table, int index, out byte valueType);
        /// <summary>
        /// The lookup result is the int return, while the value pointer and its type tag come
        /// through out parameters and are meaningful only when that result reports success.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_GetValueByName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetValueByName(IntPtr table, IntPtr key, out IntPtr value, out byte valueType);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddKey", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddKey(IntPtr table, IntPtr key);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddVT", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddVT(IntPtr table, IntPtr key, IntPtr nestedTable);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddVTT", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddVTT(IntPtr table, IntPtr key, IntPtr nestedTable);
        /// <summary>
        /// The flag crosses as a plain 32-bit int, avoiding bool marshalling entirely.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddBool", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddBool(IntPtr table, IntPtr key, int value);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddByte", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddByte(IntPtr table, IntPtr key, Byte value);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddSByte", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddSByte(IntPtr table, IntPtr key, SByte value);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddInt16", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddInt16(IntPtr table, IntPtr key, short value);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddUInt16", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddUInt16(IntPtr table, IntPtr key, UInt16 value);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddInt32", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddInt32(IntPtr table, IntPtr key, int value);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddUInt32", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddUInt32(IntPtr table, IntPtr key, UInt32 value);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddInt64", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddInt64(IntPtr table, IntPtr key, long value);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddUInt64", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddUInt64(IntPtr table, IntPtr key, UInt64 value);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddSingle", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddSingle(IntPtr table, IntPtr key, float value);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddDouble", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddDouble(IntPtr table, IntPtr key, double value);
        /// <summary>
        /// Has the same 64-bit signature as AddInt64; only the entry point differs, so picking the
        /// wrong method stores a number of the wrong kind without any error at compile time.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddTimestamp", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddTimestamp(IntPtr table, IntPtr key, long value);
        /// <summary>
        /// Strings arrive already encoded as bytes chosen by the caller, with valueLength giving
        /// the count, so the native side does not depend on a terminator; AddByteArray has the
        /// identical shape.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddString", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddString(IntPtr table, IntPtr key, byte[] value, int valueLength);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddByteArray", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddByteArray(IntPtr table, IntPtr key, byte[] value, int valueLength);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddEventState", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddEventState(IntPtr table, IntPtr key, int stateSet, int state);
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddPIquery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddPIquery(IntPtr table, IntPtr key, IntPtr query);
        /// <summary>
        /// Like RemoveEntry, this takes a byte-array key with a length instead of the IntPtr key
        /// the other Add methods use.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIvarianttable_AddBulkPIGTFilter", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AddBulkPIGTFilter(IntPtr table, byte[] key, int keyLength, IntPtr filter);
    }
}
