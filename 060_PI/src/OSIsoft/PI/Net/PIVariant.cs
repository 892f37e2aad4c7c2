/*
 * Converts between managed values and native PI variants. FromObject and the constructors pick a
 * native constructor from the managed type and record the variant type alongside the pointer.
 * AsObject goes the other way: it switches on the recorded type to one typed reader, which calls
 * the native getter and throws on a bad status. The static readers read a pointer they do not own,
 * while an instance destroys its own variant on disposal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A native variant. The static readers convert a variant pointer that a table, an array or
    /// an event hands out (and keeps owning) into a managed value; an instance owns its variant.
    /// </summary>
    internal sealed class PIVariant : NativeHandle
    {
        /// <summary>
        /// The caller must pass the type that matches the pointer, because AsObject trusts it and
        /// calls only that type's getter.
        /// </summary>
        public PIVariant(IntPtr pointer, PIVariantType type)
            : base(pointer)
        {
            Type = type;
        }

        /// <summary>
        /// A variant holding an array of the given values.
        /// </summary>
        public PIVariant(IEnumerable<object> values)
            : base(IntPtr.Zero)
        {
            using (var array = new VariantArray())
            {
                foreach (var value in values)
                {
                    array.Add(value);
                }
                Pointer = PIvariant.ConstructFromVariantArray(array.Pointer);
            }
            Type = PIVariantType.VariantArray;
        }

        /// <summary>
        /// A variant holding a copy of the table.
        /// </summary>
        public PIVariant(VariantTable table)
            : base(PIvariant.ConstructFromVariantTable(table.Pointer))
        {
            Type = PIVariantType.VT;
        }

        public PIVariantType Type { get; }

        /// <summary>
        /// The variant's value as a managed object.
        /// </summary>
        public object AsObject() => AsObject(Pointer, Type);

        /// <summary>
        /// A variant holding a single value, such as an annotation.
        /// </summary>
        public static PIVariant FromObject(object value)
        {
            // Cases are tried in order on the runtime type, so FromObject(5) builds an Int32
            // variant and FromObject(5L) an Int64; a byte[] takes the byte-array case, an object[]
            // becomes an array variant, and a List<int> or a bool has no case and throws.
            switch (value)
            {
                case byte x: return new PIVariant(PIvariant.ConstructFromUInt8(x), PIVariantType.UInt8);
                case sbyte x: return new PIVariant(PIvariant.ConstructFromInt8(x), PIVariantType.Int8);
                case short x: return new PIVariant(PIvariant.ConstructFromInt16(x), PIVariantType.Int16);
                case int x: return new PIVariant(PIvariant.ConstructFromInt32(x), PIVariantType.Int32);
                case long x: return new PIVariant(PIvariant.ConstructFromInt64(x), PIVariantType.Int64);
                case ushort x: return new PIVariant(PIvariant.ConstructFromUInt16(x), PIVariantType.UInt16);
                case uint x: return new PIVariant(PIvariant.ConstructFromUInt32(x), PIVariantType.UInt32);
                case ulong x: return new PIVariant(PIvariant.ConstructFromUInt64(x), PIVariantType.UInt64);
                case float x: return new PIVariant(PIvariant.ConstructFromSingle(x), PIVariantType.Single);
                case double x: return new PIVariant(PIvariant.ConstructFromDouble(x), PIVariantType.Double);
                // Timestamps go through ToValidPITicks, and AsDateTime reads them back as UTC
                // ticks.
                case DateTime x: return new PIVariant(PIvariant.ConstructFromTimeTicks(x.ToValidPITicks()), PIVariantType.Timestamp);
                case string x:
                {
                    var bytes = x.ToByteArray();
                    return new PIVariant(PIvariant.ConstructFromString(bytes, bytes.Length), PIVariantType.String);
                }
                case byte[] x: return new PIVariant(PIvariant.ConstructFromBytes(x, x.Length), PIVariantType.ByteArray);
                case Guid x: return FromGuid(x);
                case EventState x: return new PIVariant(PIvariant.ConstructFromEventState(x.StateSet, x.State), PIVariantType.EventState);
                // The table is copied into the new variant, so the caller still owns the table and
                // disposes it.
                case VariantTable x: return new PIVariant(x);
                case IEnumerable<object> x: return new PIVariant(x);
                default:
                    // A null value lands here too, and the message then has an empty type name.
                    throw new ArgumentException($"{value?.GetType().Name} is not supported", nameof(value));
            }
        }

        /// <summary>
        /// A variant holding a Guid, as update consumers and buffers are identified.
        /// </summary>
        public static PIVariant FromGuid(Guid guid)
        {
            // The Guid's 16 bytes are passed in Guid.ToByteArray order with their length, and
            // AsGuid reads 16 bytes back in that same order.
            var bytes = guid.ToByteArray();
            PIvariant.ConstructFromGuid(bytes, bytes.Length, out IntPtr variant);
            return new PIVariant(variant, PIVariantType.GUID);
        }

        /// <summary>
        /// A variant holding the placeholder Guid the server takes for "no identifier".
        /// </summary>
        public static PIVariant FromDummyGuid()
        {
            PIvariant.ConstructFromDummyGuid(out IntPtr variant);
            return new PIVariant(variant, PIVariantType.GUID);
        }

        /// <summary>
        /// For example, a Status variant becomes a PIStatus, a Timestamp a UTC DateTime, and a VT
        /// an IVariantTable over the same native memory.
        /// </summary>
        public static object AsObject(IntPtr pointer, PIVariantType type)
        {
            switch (type)
            {
                case PIVariantType.Null: return null;
                case PIVariantType.Bool: return AsBoolean(pointer);
                case PIVariantType.Int8: return AsSByte(pointer);
                case PIVariantType.UInt8: return AsByte(pointer);
                case PIVariantType.Int16: return AsInt16(pointer);
                case PIVariantType.UInt16: return AsUInt16(pointer);
                case PIVariantType.Int32: return AsInt32(pointer);
                case PIVariantType.UInt32: return AsUInt32(pointer);
                case PIVariantType.Int64: return AsInt64(pointer);
                case PIVariantType.UInt64: return AsUInt64(pointer);
                case PIVariantType.Single: return AsSingle(pointer);
                case PIVariantType.Double: return AsDouble(pointer);
                case PIVariantType.String: return AsString(pointer);
                case PIVariantType.Timestamp: return AsDateTime(pointer);
                case PIVariantType.ByteArray: return AsByteArray(pointer);
                case PIVariantType.GUID: return AsGuid(pointer);
                case PIVariantType.VariantArray: return AsEnumerable(pointer);
                case PIVariantType.VT: return AsVariantTable(pointer);
                case PIVariantType.VTT: return AsVariantTableTable(pointer);
                case PIVariantType.EventState: return AsEventState(pointer);
                case PIVariantType.Status: return AsStatus(pointer);
                case PIVariantType.Version: return AsVersion(pointer);
                case PIVariantType.Query:
                    // A Query variant is returned as the raw native pointer, unwrapped, so nothing
                    // in this class frees it.
                    PIStatus.ThrowIfBad(PIvariant.GetQuery(pointer, out IntPtr query));
                    return query;
                default:
                    // An unknown type throws NotSupportedException with the type in a localized
                    // message, so a new PIVariantType member needs a case here.
                    throw new NotSupportedException(string.Format(Resources.Localizable.UnknownValueType, type));
            }
        }

        /// <summary>
        /// Each reader checks the native status first, so a bad status surfaces as an exception
        /// rather than a default value; a bool is any non-zero int.
        /// </summary>
        public static bool AsBoolean(IntPtr pointer) { PIStatus.ThrowIfBad(PIvariant.GetBool(pointer, out int v)); return v != 0; }
        public static byte AsByte(IntPtr pointer) { PIStatus.ThrowIfBad(PIvariant.GetByte(pointer, out byte v)); return v; }
        public static sbyte AsSByte(IntPtr pointer) { PIStatus.ThrowIfBad(PIvariant.GetSByte(pointer, out sbyte v)); return v; }
        public static short AsInt16(IntPtr pointer) { PIStatus.ThrowIfBad(PIvariant.GetInt16(pointer, out short v)); return v; }
        public static ushort AsUInt16(IntPtr pointer) { PIStatus.ThrowIfBad(PIvariant.GetUInt16(pointer, out ushort v)); return v; }
        public static int AsInt32(IntPtr pointer) { PIStatus.ThrowIfBad(PIvariant.GetInt32(pointer, out int v)); return v; }
        public static uint AsUInt32(IntPtr pointer) { PIStatus.ThrowIfBad(PIvariant.GetUInt32(pointer, out uint v)); return v; }
        public static long AsInt64(IntPtr pointer) { PIStatus.ThrowIfBad(PIvariant.GetInt64(pointer, out long v)); return v; }
        public static ulong AsUInt64(IntPtr pointer) { PIStatus.ThrowIfBad(PIvariant.GetUInt64(pointer, out ulong v)); return v; }
        public static float AsSingle(IntPtr pointer) { PIStatus.ThrowIfBad(PIvariant.GetSingle(pointer, out float v)); return v; }
        public static double AsDouble(IntPtr pointer) { PIStatus.ThrowIfBad(PIvariant.GetDouble(pointer, out double v)); return v; }

        public static unsafe string AsString(IntPtr pointer)
        {
            // The text is copied into a managed string before returning, so nothing points into
            // the variant afterwards.
            PIStatus.ThrowIfBad(PIvariant.GetStringPointer(pointer, out sbyte* v));
            return PIString.FromSBytePointer(v);
        }

        /// <summary>
        /// A timestamp, as UTC.
        /// </summary>
        public static DateTime AsDateTime(IntPtr pointer)
        {
            PIStatus.ThrowIfBad(PIvariant.GetTicks(pointer, out long ticks));
            return new DateTime(ticks, DateTimeKind.Utc);
        }

        public static byte[] AsByteArray(IntPtr pointer)
        {
            // When length is 0 no copy is made and an empty array is returned.
            PIStatus.ThrowIfBad(PIvariant.GetByteArray(pointer, out IntPtr bytes, out uint length));
            var result = new byte[length];
            if (length > 0)
            {
                Marshal.Copy(bytes, result, 0, (int)length);
            }
            return result;
        }

        public static Guid AsGuid(IntPtr pointer)
        {
            PIStatus.ThrowIfBad(PIvariant.GetGuid(pointer, out IntPtr guid));
            // A Guid is always read as exactly 16 bytes from the native pointer.
            var bytes = new byte[16];
            Marshal.Copy(guid, bytes, 0, bytes.Length);
            return new Guid(bytes);
        }

        /// <summary>
        /// The items of an array variant, read into managed values.
        /// </summary>
        public static IEnumerable<object> AsEnumerable(IntPtr pointer)
        {
            // The items are read eagerly into a list sized to the array's count, so iterating the
            // result later makes no native calls.
            PIStatus.ThrowIfBad(PIvariant.GetVariantArrayPointer(pointer, out IntPtr content));
            var array = new VariantArray(content);
            var items = new List<object>(array.Count);
            for (int i = 0; i < array.Count; i++)
            {
                items.Add(array[i]);
            }
            return items;
        }

        /// <summary>
        /// The table a variant holds; it stays owned by the variant.
        /// </summary>
        public static IVariantTable AsVariantTable(IntPtr pointer)
        {
            // The returned table wraps the variant's memory, so it is usable only while the
            // variant lives.
            PIStatus.ThrowIfBad(PIvariant.GetVariantTablePointer(pointer, out IntPtr content));
            return new VariantTable(content);
        }

        /// <summary>
        /// The table of tables a variant holds; it stays owned by the variant.
        /// </summary>
        public static IVariantTableTable AsVariantTableTable(IntPtr pointer)
        {
            PIStatus.ThrowIfBad(PIvariant.GetVariantTableTablePointer(pointer, out IntPtr content));
            // As with AsVariantTable, any use of the result must end before the variant is
            // destroyed.
            return new VariantTableTable(content, false);
        }

        public static EventState AsEventState(IntPtr pointer)
        {
            PIStatus.ThrowIfBad(PIvariant.GetDigital(pointer, out uint stateSet, out uint state));
            // The native set and state are unsigned; the unchecked casts keep the bit pattern, so
            // a value above int.MaxValue turns negative instead of throwing, and 4294967295
            // becomes -1.
            return new EventState(unchecked((int)stateSet), unchecked((int)state));
        }

        public static PIStatus AsStatus(IntPtr pointer)
        {
            PIStatus.ThrowIfBad(PIvariant.GetStatusCode(pointer, out int code));
            // Only the numeric code is read, and the PIStatus is built from it on the managed
            // side.
            return new PIStatus(code);
        }

        public static Version AsVersion(IntPtr pointer)
        {
            PIStatus.ThrowIfBad(PIvariant.GetVersion(pointer, out int major, out int minor, out int build, out int revision));
            // All four parts are read, so the Version always has build and revision set; a
            // negative part makes the Version constructor throw.
            return new Version(major, minor, build, revision);
        }

        /// <summary>
        /// Destroys only variants that instances own; the static readers never create instances, so
        /// the pointers they read are never freed through here.
        /// </summary>
        protected override void Destruct(IntPtr pointer) => PIvariant.Destruct(pointer);
    }
}
