/*
 * Declares read access to native key-value tables and to tables of such tables. Both expose their
 * native Pointer and are disposable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net
{
    internal interface IVariantTable : IDisposable, IEnumerable<KeyValuePair<String, Object>>
    {
        /// <summary>
        /// These overloads differ only in the out type, so the declared type of the caller's
        /// variable picks which one runs. The Object form returns the value untyped.
        /// </summary>
        Boolean TryGetValue(String key, out Boolean value);
        Boolean TryGetValue(String key, out Int16 value);
        Boolean TryGetValue(String key, out Int32 value);
        Boolean TryGetValue(String key, out Int64 value);
        Boolean TryGetValue(String key, out UInt16 value);
        Boolean TryGetValue(String key, out UInt32 value);
        Boolean TryGetValue(String key, out UInt64 value);
        Boolean TryGetValue(String key, out Byte value);
        Boolean TryGetValue(String key, out SByte value);
        Boolean TryGetValue(String key, out String value);
        Boolean TryGetValue(String key, out DateTime value);
        Boolean TryGetValue(String key, out Single value);
        Boolean TryGetValue(String key, out Double value);
        Boolean TryGetValue(String key, out IVariantTable value);
        Boolean TryGetValue(String key, out IVariantTableTable value);
        Boolean TryGetValue(String key, out Byte[] value);
        Boolean TryGetValue(String key, out IEnumerable<Object> value);
        Boolean TryGetValue(String key, out Object value);
        /// <summary>
        /// Three overloads take a PIString key instead of a String, and only for UInt32, Byte and
        /// SByte.
        /// </summary>
        Boolean TryGetValue(PIString key, out UInt32 value);
        Boolean TryGetValue(PIString key, out Byte value);
        Boolean TryGetValue(PIString key, out SByte value);
        Boolean TryGetValue(String key, out Guid? value);
        Dictionary<String, T> ToDictionary<T>(Func<Object, T> valueFactory);
        void ForEach(Action<String, Object> action);
        /// <summary>
        /// Positional readers sit beside the key-based ones, and Count gives the number of entries.
        /// </summary>
        void GetStreamAttributeByIndex(Int32 index, out Int32 attributeId, out Object attributeValue);
        Int32 GetInt32AtIndex(Int32 index);
        String GetKeyByIndex(Int32 index);
        Int32 Count { get; }
        IntPtr Pointer { get; }

        /// <summary>
        /// Takes any Object, the same call Events.ToTable makes on VariantTable to build each
        /// event's row.
        /// </summary>
        void Add(String key, Object value);
        Object this[Int32 index] { get; }
        Object this[String key] { get; }
    }

    /// <summary>
    /// Each entry is itself an IVariantTable, reached by key or by position.
    /// </summary>
    internal interface IVariantTableTable : IDisposable, IEnumerable<KeyValuePair<String, IVariantTable>>
    {
        Boolean TryGetValue(String key, out IVariantTable value);
        void ForEach(Action<String, IVariantTable> action);

        IVariantTable this[Int32 index] { get; }
        IVariantTable this[String key] { get; }

        String GetKeyByIndex(Int32 index);
        Int32 Count { get; }
        IntPtr Pointer { get; }
    }
}
