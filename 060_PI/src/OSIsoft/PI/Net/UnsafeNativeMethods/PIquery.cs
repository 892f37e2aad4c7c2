/*
 * Declares native constructors for single-value query conditions, one for each value type. Each
 * takes the value and a PIRelationalOperator and returns a native query handle. TryGet reads a
 * query back as an untyped value pointer plus byte-sized type and operator codes, and Destruct
 * takes the handle back. A separate entry point for each type lets the exact width and signedness
 * reach native code without any boxing.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    #region PIquery class functions

    /// <summary>
    /// Stack-walk checks are suppressed for these calls, so only the internal modifier limits
    /// access.
    /// </summary>
    [SuppressUnmanagedCodeSecurity()]
    internal class PIquery
    {
        /// <summary>
        /// sbyte and byte each pass as a single byte, and the operator enum passes as its
        /// underlying integral type.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_SByteValue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_SByteValue(sbyte value, PIRelationalOperator relationalOperator);
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_ByteValue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_ByteValue(byte value, PIRelationalOperator relationalOperator);
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_Int16Value", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_Int16Value(short value, PIRelationalOperator relationalOperator);
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_UInt16Value", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_UInt16Value(UInt16 value, PIRelationalOperator relationalOperator);
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_Int32Value", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_Int32Value(Int32 value, PIRelationalOperator relationalOperator);
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_UInt32Value", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_UInt32Value(UInt32 value, PIRelationalOperator relationalOperator);
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_Int64Value", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_Int64Value(Int64 value, PIRelationalOperator relationalOperator);
        /// <summary>
        /// Unsigned 64-bit values pass their full bit pattern, so values above long.MaxValue arrive
        /// intact.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_UInt64Value", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_UInt64Value(UInt64 value, PIRelationalOperator relationalOperator);
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_SingleValue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_SingleValue(Single value, PIRelationalOperator relationalOperator);
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_DoubleValue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_DoubleValue(Double value, PIRelationalOperator relationalOperator);
        /// <summary>
        /// The string is an encoded byte array with its byte count, so length counts bytes, not
        /// characters; for example, a 3-character text that encodes to 6 bytes passes length 6.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_StringValue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_StringValue(byte[] value, int length, PIRelationalOperator relationalOperator);
        /// <summary>
        /// The bool is marshaled as a 4-byte Win32 BOOL, so true arrives as 1 and false as 0.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_BooleanValue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_BooleanValue(bool value, PIRelationalOperator relationalOperator);
        /// <summary>
        /// Time is a 64-bit tick count passed as a long, so it reaches native code as an integer,
        /// unlike the Single and Double overloads, which carry floating-point bits.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIquery_CreateQuery_TimeTicksValue", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr CreateQuery_TimeTicksValue(long value, PIRelationalOperator relationalOperator);

        /// <summary>
        /// The int result is the native status. value is an untyped pointer whose meaning depends
        /// on valueType, and the operator comes back as a raw byte rather than as
        /// PIRelationalOperator.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIquery_TryGet", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int TryGet(IntPtr query, out IntPtr value, out byte valueType, out byte relationalOperator);
        /// <summary>
        /// Takes back a handle returned by any of the CreateQuery functions.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIquery_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static void Destruct(IntPtr query);
    }

    #endregion
}
