/*
 * Exposes the native PIInterop variant object to managed code as flat cdecl calls over an opaque
 * IntPtr handle. Getters take an existing handle, write the value through out parameters and
 * return an int that this layer never inspects, so each caller checks it before trusting the out
 * values. Constructors turn one managed value into a new native variant and return its handle.
 * That handle is a plain IntPtr with no finalizer, so only an explicit call such as Destruct
 * releases it. Arrays and tables enter and leave as further handles, which links this class with
 * PIvariantarray and PIvaluetable.
 */
#pragma warning disable 1591

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    using PIHandle = System.IntPtr;

    /// <summary>
    /// Skipping the unmanaged-code security stack walk makes each call cheaper. The class is
    /// internal, which keeps these calls out of the assembly's public surface.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal class PIvariant
    {
        #region Getters
        /// <summary>
        /// GetBool returns its flag as a raw int rather than as bool, so no BOOL marshaling
        /// conversion takes place. Mapping that int to true or false is left to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetBool", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetBool(PIHandle obj, out int value);

        /// <summary>
        /// Each fixed-width getter writes straight into the caller's variable because the out types
        /// are blittable. Nothing is converted, so the C# type must match the native width exactly:
        /// byte is 8 bits, short 16, int 32 and long 64.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetByte", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetByte(PIHandle obj, out byte value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetSByte", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetSByte(PIHandle obj, out sbyte value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetInt16", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetInt16(PIHandle obj, out short value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetInt32", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetInt32(PIHandle obj, out int value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetInt64", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetInt64(PIHandle obj, out long value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetUInt16", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetUInt16(PIHandle obj, out ushort value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetUInt32", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetUInt32(PIHandle obj, out uint value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetUInt64", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetUInt64(PIHandle obj, out ulong value);

        /// <summary>
        /// The out sbyte* is a raw pointer into native memory. The marshaler copies no characters
        /// and frees nothing, so the caller needs an unsafe context and handles both the decoding
        /// of the bytes and any release.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetStringPointer", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static unsafe extern int GetStringPointer(PIHandle obj, out sbyte* value);

        /// <summary>
        /// Ticks come back as a bare long with no DateTime conversion in this layer.
        /// ConstructFromTimeTicks accepts a long in the other direction.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetTicks", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetTicks(PIHandle obj, out long value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetStatusCode", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetStatusCode(PIHandle obj, out int value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetSingle", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetSingle(PIHandle obj, out float value);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetDouble", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetDouble(PIHandle obj, out double value);

        /// <summary>
        /// A digital value is written to two unsigned 32-bit out parameters, stateSet and state.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetDigital", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetDigital(PIHandle ptr, out uint stateSet, out uint state);

        /// <summary>
        /// The array, table and GetVariantTableTablePointer getters return only a further IntPtr
        /// handle. Reading the content takes more native calls; for an array these are
        /// PIvariantarray.GetLength and GetValue.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetVariantArrayPointer", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetVariantArrayPointer(PIHandle ptr, out PIHandle content);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetVariantTablePointer", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetVariantTablePointer(PIHandle ptr, out PIHandle content);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetVariantTableTablePointer", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetVariantTableTablePointer(PIHandle ptr, out PIHandle content);

        /// <summary>
        /// The four version parts arrive as separate out ints in major, minor, build, revision
        /// order. That is the argument order of the System.Version constructor.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetVersion", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetVersion(PIHandle ptr, out int major, out int minor, out int build, out int revision);

        /// <summary>
        /// The bytes come back as a pointer plus a uint length. Copying them with Marshal.Copy
        /// needs the length cast to int, which fits only up to int.MaxValue bytes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetByteArray", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetByteArray(PIHandle ptr, out PIHandle byteArray, out uint length);

        /// <summary>
        /// The GUID comes back as a handle to native memory, not as a System.Guid value, so turning
        /// it into a Guid takes a separate read from that address.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetGuid", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetGuid(PIHandle ptr, out PIHandle guid);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetQuery", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetQuery(PIHandle ptr, out PIHandle value);

        /// <summary>
        /// This static GetType takes a handle and returns its int directly, with no out value. It
        /// is an overload beside object.GetType(), so a parameterless GetType() call inside this
        /// class still binds to the instance method.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_GetType", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int GetType(PIHandle ptr);
        #endregion

        #region Construction
        /// <summary>
        /// Unlike the other constructors, the GUID constructors deliver the new handle through an
        /// out parameter and return nothing, so no failure can come back through a return value.
        /// The byte array is passed as a pointer to its first element, with strLength beside it
        /// because the native side gets no array length of its own.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromGuid", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void ConstructFromGuid(byte[] str, int strLength, out PIHandle variant);

        /// <summary>
        /// ConstructFromDummyGuid takes no input and uses the same out-parameter pattern.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromDummyGuid", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void ConstructFromDummyGuid(out PIHandle variant);

        /// <summary>
        /// The handle is passed by value, so the caller's IntPtr still holds the same address after
        /// Destruct returns. Clearing that variable is up to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_Destruct", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void Destruct(PIHandle pointer);

        /// <summary>
        /// Each ConstructFrom method is public on an internal class, so its effective accessibility
        /// is internal. The argument is passed by value and the new variant's handle is the return
        /// value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromUInt8", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromUInt8(byte item);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromInt8", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromInt8(sbyte item);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromInt16", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromInt16(short item);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromInt32", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromInt32(int item);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromInt64", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromInt64(long item);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromUInt16", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromUInt16(ushort item);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromUInt32", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromUInt32(uint item);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromUInt64", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromUInt64(ulong item);

        /// <summary>
        /// Strings cross as bytes plus a length, so the caller picks the encoding before the call,
        /// for example with Encoding.UTF8.GetBytes. The marshaler pins the array and passes only
        /// its address, so bytesLength must not exceed bytes.Length.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromString", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromString(byte[] bytes, int bytesLength);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromTimeTicks", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromTimeTicks(long itemTicks);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromSingle", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromSingle(float item);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromDouble", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromDouble(double item);

        /// <summary>
        /// ConstructFromBytes follows the same rule as ConstructFromString: the call receives only
        /// the array's address and the length given.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromBytes", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromBytes(byte[] item, int length);

        /// <summary>
        /// ConstructFromVariantArray and ConstructFromVariantTable take an existing native
        /// collection handle and return a new variant handle. A suitable input is a handle from
        /// PIvariantarray.Construct or from PIvaluetable.ToVariantTable.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromVariantArray", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromVariantArray(PIHandle varArrayPointer);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromVariantTable", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromVariantTable(PIHandle valuePointer);

        /// <summary>
        /// The state pair goes in as signed ints, while GetDigital writes uints. An unchecked cast
        /// changes the sign of values above int.MaxValue in this round trip; for example
        /// 4294967295u becomes -1.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvariant_ConstructFromEventState", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle ConstructFromEventState(int valueStateSet, int valueState);
        #endregion
    }
}
