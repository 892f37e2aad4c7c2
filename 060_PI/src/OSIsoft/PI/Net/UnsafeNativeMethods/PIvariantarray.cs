/*
 * Binds the native calls that build and read ordered lists of native variants. A list handle comes
 * from Construct or ConstructFromDateTimeArray and takes one Add call per value. It is read back
 * by pairing GetLength with GetValue or with the typed GetValueAs readers, and it goes to Destruct
 * at the end. Every call takes the same IntPtr handle, and none of them ties the handle's lifetime
 * to a managed object. Element handles from GetValue feed the PIvariant getters.
 */
#pragma warning disable 1591

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    using PIHandle = System.IntPtr;

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal class PIvariantarray
    {
        #region variantarray
        /// <summary>
        /// GetValue writes both the element handle and an int type tag through out parameters and
        /// returns nothing, so an out-of-range index cannot be reported through a return value.
        /// Callers keep the index below GetLength. The index is a uint, so a negative int cast
        /// unchecked wraps; for example -1 becomes 4294967295.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_GetValue", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void GetValue(PIHandle variantArray, uint index, out PIHandle value, out int valueType);

        /// <summary>
        /// The length is a uint. C# promotes an int compared with a uint to long, so a loop such as
        /// for (int i = 0; i &lt; len; i++) needs no cast.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_GetLength", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern uint GetLength(PIHandle variantArray);

        /// <summary>
        /// The array handle is passed by value, so the caller's variable still holds the old
        /// address after Destruct returns.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_Destruct", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void Destruct(PIHandle variantArray);
        #endregion

        #region PIvariantarray_compatability
        /// <summary>
        /// Construct takes no arguments. The handle it returns is the pointer that the Add calls
        /// below expect.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_Construct", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle Construct();

        /// <summary>
        /// The typed readers return the value itself with no status. A failed read therefore cannot
        /// be told apart from a real value by the result alone.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_GetValueAsInt64", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern long GetValueAsInt64(PIHandle pointer, uint index);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_GetValueAsDouble", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern double GetValueAsDouble(PIHandle pointer, uint index);

        /// <summary>
        /// The timestamps array is pinned and passed as a pointer to its first element. count tells
        /// the native side how many longs it receives, so count must not exceed timestamps.Length.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_ConstructFromDateTimeArray", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromDateTimeArray(long[] timestamps, int count);

        /// <summary>
        /// Each Add call takes the array handle and one value passed by value. It returns an int
        /// that this layer does not inspect, so checking it falls to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddInt8", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddInt8(PIHandle pointer, sbyte value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddInt16", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddInt16(PIHandle pointer, short value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddInt32", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddInt32(PIHandle pointer, int value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddInt64", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddInt64(PIHandle pointer, long value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddUInt8", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddUInt8(PIHandle pointer, byte value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddUInt16", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddUInt16(PIHandle pointer, ushort value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddUInt32", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddUInt32(PIHandle pointer, uint value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddUInt64", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddUInt64(PIHandle pointer, ulong value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddSingle", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddSingle(PIHandle pointer, float value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddDouble", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddDouble(PIHandle pointer, double value);

        /// <summary>
        /// AddString and AddBytes pass a pinned byte array plus an explicit length. Text must
        /// already be encoded to bytes by the caller, and length must stay within value.Length.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddString", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddString(PIHandle pointer, byte[] value, int length);

        /// <summary>
        /// AddTimeTicks takes ticks as a plain long, the same form ConstructFromDateTimeArray uses
        /// for its entries.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddTimeTicks", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddTimeTicks(PIHandle pointer, long value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddBytes", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddBytes(PIHandle pointer, byte[] value, int length);

        /// <summary>
        /// AddVariant takes the handle of a variant that already exists, for example one from
        /// PIvariant.ConstructFromDouble, rather than a raw value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariantarray_AddVariant", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AddVariant(PIHandle pointer, PIHandle variant);
        #endregion
    }
}
