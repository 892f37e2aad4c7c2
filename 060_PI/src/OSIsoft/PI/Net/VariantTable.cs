/*
 * Wraps a handle to a native name/value table and translates between .NET values and the native
 * variant types. The parameterless constructor creates a table that this object owns. The other
 * constructors wrap an existing handle and own it only when asked to. Add picks a typed native add
 * call from the value's runtime type. Reads by name or index get a native value pointer plus type
 * code and convert it through PIVariant. Count is cached in _count, which the add, remove and
 * clear paths adjust. Every native call goes through Pointer, which throws once an owned handle
 * has been released by Dispose or the finalizer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Net.UnsafeNativeMethods;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents a collection of name/value pairs.
    /// </summary>
    /// <remarks>This is used primarily as an input parameter
    /// for any method that takes a collection of name/value pairs.</remarks>
    internal sealed class VariantTable : IVariantTable
    {
        /// <summary>
        /// Decides whether ReleaseUnmanagedResource destroys the native table; true only for the
        /// parameterless constructor, otherwise chosen by the caller.
        /// </summary>
        private readonly bool _owner;
        /// <summary>
        /// Cached entry count. Successful adds raise it by one, Clear sets it to zero, and Remove
        /// reloads it from the native table. A cached zero is treated as "unknown" and re-queried
        /// by Count.
        /// </summary>
        private int _count;
        /// <summary>
        /// Native table handle. It is set to zero after an owned release, which Pointer then
        /// reports as ObjectDisposedException.
        /// </summary>
        private IntPtr _pointer;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariantTable"/> class.
        /// </summary>
        public VariantTable()
        {
            // The table created here belongs to this instance and is destroyed on Dispose or
            // finalization.
            _pointer = PIvarianttable.Construct();
            _owner = true;
            _count = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariantTable"/> class.
        /// </summary>
        /// <param name="table">The table.</param>
        public VariantTable(IntPtr table) : this(table, false)
        {
            //does not own
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariantTable"/> class.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="assumeOwnership">if set to <c>true</c> [take as owner].</param>
        public VariantTable(IntPtr table, bool assumeOwnership)
        {
            _pointer = table;
            _owner = assumeOwnership;
            // The native count is read only for a nonzero handle, because Pointer would throw on
            // zero.
            _count = table == IntPtr.Zero ? 0 : PIvarianttable.Count(Pointer);
        }

        /// <summary>
        /// Single gate for native access; throws ObjectDisposedException when the handle is zero,
        /// either after an owned release or when a zero handle was wrapped.
        /// </summary>
        public IntPtr Pointer
        {
            get
            {
                if (_pointer == IntPtr.Zero)
                {
                    throw new ObjectDisposedException(nameof(VariantTable));
                }

                return _pointer;
            }
        }

        /// <summary>
        /// Releases the native table only when owned; a wrapped, non-owned handle stays valid after
        /// Dispose. Suppressing finalization keeps the finalizer from running the release a second
        /// time.
        /// </summary>
        public void Dispose()
        {
            ReleaseUnmanagedResource();
            GC.SuppressFinalize(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Lazily yields entries by index, with the count captured before the first item; removing
        /// entries mid-enumeration makes a later index fail the range check and throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            var count = Count;
            for (var i = 0; i < count; i++)
            {
                GetItemAtIndex(i, out var item);
                yield return item;
            }
        }

        /// <summary>
        /// Same index walk as the enumerator, passing key and value straight to the action without
        /// building a KeyValuePair.
        /// </summary>
        public void ForEach(Action<string, object> action)
        {
            var count = Count;
            for (var i = 0; i < count; i++)
            {
                var key = GetKeyByIndex(i);
                var val = GetObjectAtIndex(i);
                action.Invoke(key, val);
            }
        }

        /// <summary>
        /// A nonzero cached count is returned without a native call, while a cached zero asks the
        /// native table each time, so an empty table is queried on every read; a zero handle resets
        /// the cache to 0.
        /// </summary>
        public int Count
        {
            get
            {
                if (_pointer != IntPtr.Zero)
                {
                    if (_count == 0)
                    {
                        _count = PIvarianttable.Count(Pointer);
                    }
                }
                else
                {
                    _count = 0;
                }

                return _count;
            }
        }

        public object this[string key]
        {
            get
            {
                // The key is copied into a PIString for the native lookup and released when the
                // getter returns.
                using (var s = new PIString(key))
                {
                    var status = PIvarianttable.GetValueByName(Pointer, s.Pointer, out var valuePtr, out var t);
                    // A bad lookup status becomes an exception here rather than a null result;
                    // TryGetValue is the non-throwing route.
                    PIStatus.ThrowIfBad(status);
                    return PIVariant.AsObject(valuePtr, (PIVariantType)t);
                }
            }
            // Setting goes through Add, so it uses the same type dispatch and raises the cached
            // count.
            set => Add(key, value);
        }

        /// <summary>
        /// Reads by position with the same range check and conversion as GetObjectAtIndex.
        /// </summary>
        public object this[int index] => GetObjectAtIndex(index);

        /// <summary>
        /// Turns this VariantTable into a .NET Dictionary.
        /// </summary>
        /// <typeparam name="TValue">The type of the t value.</typeparam>
        /// <param name="valueFactory">The value factory.</param>
        /// <returns>.NET dictionary containing the items within this VariantTable</returns>
        public Dictionary<string, TValue> ToDictionary<TValue>(Func<object, TValue> valueFactory)
        {
            // Keys compare case-insensitively, so two entries whose keys differ only in case make
            // Dictionary.Add throw ArgumentException.
            var result = new Dictionary<string, TValue>(StringComparer.InvariantCultureIgnoreCase);
            var count = Count;
            for (var i = 0; i < count; i++)
            {
                var key = GetKeyByIndex(i);
                var val = GetObjectAtIndex(i);
                // Each stored value is first converted to an object by its native type, then
                // mapped by valueFactory.
                result.Add(key, valueFactory(val));
            }

            return result;
        }

        /// <summary>
        /// A null value stores the key alone through the native AddKey call; the temporary PIString
        /// is disposed after the add.
        /// </summary>
        public void Add(string key, object value = null)
        {
            using (var pString = new PIString(key))
            {
                Add(pString, value);
            }
        }

        /// <summary>
        /// Case order matters: VariantTable implements IEnumerable, and string and byte[] are
        /// enumerable too, so all of them must be matched before the IEnumerable case. Otherwise a
        /// string would become an array of chars and a byte[] an array of bytes.
        /// </summary>
        private void Add(PIString key, object value)
        {
            int status;
            if (value != null)
            {
                switch (value)
                {
                    case bool b:
                        // The native call takes the flag as an integer, 1 for true and 0 for
                        // false.
                        status = PIvarianttable.AddBool(Pointer, key.Pointer, Convert.ToInt32(b));
                        break;
                    case VariantTable t:
                        // Nested tables, table-tables and variant arrays are passed by their
                        // native handles.
                        status = PIvarianttable.AddVT(Pointer, key.Pointer, t.Pointer);
                        break;
                    case VariantTableTable variantTableTable:
                        status = PIvarianttable.AddVTT(Pointer, key.Pointer, variantTableTable.Pointer);
                        break;
                    case VariantArray variantArray:
                        status = PIvarianttable.AddVariantArray(Pointer, key.Pointer, variantArray.Pointer);
                        break;
                    case string s:
                    {
                        // The string is turned into bytes and sent with an explicit length.
                        var b = s.ToByteArray();
                        status = PIvarianttable.AddString(Pointer, key.Pointer, b, b.Length);
                        break;
                    }
                    case byte[] buffer:
                        status = PIvarianttable.AddByteArray(Pointer, key.Pointer, buffer, buffer.Length);
                        break;
                    case IEnumerable enumerable:
                    {
                        // Any other sequence is copied element by element into a temporary
                        // VariantArray, which is disposed once the native add has used its handle.
                        using (var va = new VariantArray())
                        {
                            foreach (var obj in enumerable)
                            {
                                va.Add(obj);
                            }

                            status = PIvarianttable.AddVariantArray(Pointer, key.Pointer, va.Pointer);
                        }

                        break;
                    }
                    case EventState eventState:
                        status = PIvarianttable.AddEventState(Pointer, key.Pointer, eventState.StateSet,
                            eventState.State);
                        break;
                    case PointType pointType:
                        // The PointType value is stored as its byte value.
                        status = PIvarianttable.AddByte(Pointer, key.Pointer, (byte)pointType);
                        break;
                    case byte b:
                        status = PIvarianttable.AddByte(Pointer, key.Pointer, b);
                        break;
                    case sbyte b:
                        status = PIvarianttable.AddSByte(Pointer, key.Pointer, b);
                        break;
                    case short i:
                        status = PIvarianttable.AddInt16(Pointer, key.Pointer, i);
                        break;
                    case ushort i:
                        status = PIvarianttable.AddUInt16(Pointer, key.Pointer, i);
                        break;
                    case int i:
                        status = PIvarianttable.AddInt32(Pointer, key.Pointer, i);
                        break;
                    case uint i:
                        status = PIvarianttable.AddUInt32(Pointer, key.Pointer, i);
                        break;
                    case long l:
                        status = PIvarianttable.AddInt64(Pointer, key.Pointer, l);
                        break;
                    case ulong i:
                        status = PIvarianttable.AddUInt64(Pointer, key.Pointer, i);
                        break;
                    case float f:
                        status = PIvarianttable.AddSingle(Pointer, key.Pointer, f);
                        break;
                    case double d:
                        status = PIvarianttable.AddDouble(Pointer, key.Pointer, d);
                        break;
                    case DateTime dateTime:
                    {
                        // Out-of-range dates throw before conversion, then the date is turned into
                        // PI ticks for the native timestamp.
                        dateTime.ThrowIfOutOfRange(nameof(value));
                        var ticks = dateTime.ToValidPITicks();
                        status = PIvarianttable.AddTimestamp(Pointer, key.Pointer, ticks);
                        break;
                    }
                    default:
                        // Types not listed above throw NotSupportedException naming the value's
                        // runtime type.
                        throw new NotSupportedException(
                            string.Format(Localizable.VariantTable_Add_Value_type_is_not_supported, value.GetType()));
                }
            }
            else
            {
                status = PIvarianttable.AddKey(Pointer, key.Pointer);
            }

            // A bad status throws before the count changes, so _count rises only after a good add.
            PIStatus.ThrowIfBad(status);
            _count++;
        }

        /// <summary>
        /// Reads one entry for the enumerator; key and value come from separate native calls at the
        /// same index.
        /// </summary>
        private void GetItemAtIndex(int position, out KeyValuePair<string, object> item)
        {
            var key = GetKeyByIndex(position);
            var value = GetObjectAtIndex(position);
            item = new KeyValuePair<string, object>(key, value);
        }


        private void ReleaseUnmanagedResource()
        {
            // Only an owner destroys the table; zeroing the handle makes a second Dispose or the
            // finalizer a no-op.
            if (_owner && _pointer != IntPtr.Zero)
            {
                PIvarianttable.Destruct(_pointer);
                _pointer = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Fallback release when Dispose was never called; it still only destroys owned tables.
        /// </summary>
        ~VariantTable()
        {
            ReleaseUnmanagedResource();
        }


        public void Remove(string key)
        {
            // The key is sent as bytes with a length; the native status is not checked.
            var name = key.ToByteArray();
            PIvarianttable.RemoveEntry(Pointer, name, name.Length);
            // The count is reloaded from the native table, so it is right whether or not the key
            // existed.
            _count = PIvarianttable.Count(Pointer);
        }
        
        /// <summary>
        /// Wraps the value and operator in a PIQuery that lives only for the native call, then
        /// counts one more entry.
        /// </summary>
        public void AddAttributeQuery(PIString attributeName, object value,
            PIRelationalOperator comparisonType)
        {
            using (var piquery = new PIQuery(value, comparisonType))
            {
                PIvarianttable.AddPIquery(Pointer, attributeName.Pointer, piquery.Pointer);

                _count++;
            }
        }

        public void AddPIGTFilterQuery(string filterName, object filter,
            PIRelationalOperator comparisonType)
        {
            using (var piquery = new PIQuery(filter, comparisonType))
            {
                // The filter name goes as bytes with a length, unlike the attribute query which
                // takes a PIString.
                var b = filterName.ToByteArray();
                PIvarianttable.AddBulkPIGTFilter(Pointer, b, b.Length, piquery.Pointer);
                _count++;
            }
        }

        /// <summary>
        /// Adds the attribute's native name as a key with no value and reports the status as a bool
        /// instead of throwing; _count is not changed here.
        /// </summary>
        public bool TryAddStreamAttribute(StreamAttributeIdentifier attribute)
        {
            var status = PIvarianttable.AddKey(Pointer, attribute.NativeName.Pointer);
            return PIStatus.IsGood(status);
        }

        /// <summary>
        /// Same type dispatch as Add, keyed by the attribute's native name; a null value stores the
        /// key alone.
        /// </summary>
        public void AddStreamSearch(StreamAttributeIdentifier attribute, object value = null)
        {
            Add(attribute.NativeName, value);
        }

        /// <summary>
        /// Removes all the key/value entries in the <see cref="IVariantTable"/> instance.
        /// </summary>
        public void Clear()
        {
            // A bad status throws and leaves the cached count as it was.
            var status = PIvarianttable.Clear(Pointer);
            PIStatus.ThrowIfBad(status);
            _count = 0;
        }

        public override string ToString()
        {
            return $"{base.ToString()}: Count: {Count}";
        }

        /// <summary>
        /// Returns false with default(T) in two cases: the name lookup fails, or the stored type
        /// differs from expectedType. No conversion is tried, so an Int16 entry read through the
        /// int overload gives false and 0.
        /// </summary>
        private bool TryGetValue<T>(PIString key, PIVariantType expectedType, Func<IntPtr, T> mapping, out T value)
        {
            var succeeded = PIvarianttable.GetValueByName(Pointer, key.Pointer, out var p, out var t);
            if (!PIStatus.IsGood(succeeded))
            {
                value = default(T);
                return false;
            }

            var actualType = (PIVariantType)t;
            if (expectedType != actualType)
            {
                value = default(T);
                return false;
            }

            value = mapping(p);
            return true;
        }

        public bool TryGetValue(PIString key, out uint value)
        {
            // The byte, sbyte and uint PIString overloads are the typed cores; their string-key
            // overloads below only wrap the key and delegate.
            return TryGetValue(key, PIVariantType.UInt32, PIVariant.AsUInt32, out value);
        }

        public bool TryGetValue(PIString key, out byte value)
        {
            return TryGetValue(key, PIVariantType.UInt8, PIVariant.AsByte, out value);
        }

        public bool TryGetValue(PIString key, out sbyte value)
        {
            return TryGetValue(key, PIVariantType.Int8, PIVariant.AsSByte, out value);
        }

        public bool TryGetValue(string key, out bool value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, PIVariantType.Bool, PIVariant.AsBoolean, out value);
            }
        }

        public bool TryGetValue(string key, out int value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, PIVariantType.Int32, PIVariant.AsInt32, out value);
            }
        }

        public bool TryGetValue(string key, out long value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, PIVariantType.Int64, PIVariant.AsInt64, out value);
            }
        }

        public bool TryGetValue(string key, out short value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, PIVariantType.Int16, PIVariant.AsInt16, out value);
            }
        }

        public bool TryGetValue(string key, out byte value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, out value);
            }
        }

        public bool TryGetValue(string key, out sbyte value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, out value);
            }
        }


        public bool TryGetValue(string key, out string value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, PIVariantType.String, PIVariant.AsString, out value);
            }
        }

        public bool TryGetValue(string key, out DateTime value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, PIVariantType.Timestamp, PIVariant.AsDateTime, out value);
            }
        }

        public bool TryGetValue(string key, out IVariantTable value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue<IVariantTable>(s, PIVariantType.VT, PIVariant.AsVariantTable, out value);
            }
        }

        public bool TryGetValue(string key, out IVariantTableTable value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue<IVariantTableTable>(s, PIVariantType.VTT, PIVariant.AsVariantTableTable,
                    out value);
            }
        }

        public bool TryGetValue(string key, out ulong value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, PIVariantType.UInt64, PIVariant.AsUInt64, out value);
            }
        }

        public bool TryGetValue(string key, out uint value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, out value);
            }
        }

        public bool TryGetValue(string key, out ushort value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, PIVariantType.UInt16, PIVariant.AsUInt16, out value);
            }
        }

        public bool TryGetValue(string key, out float value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, PIVariantType.Single, PIVariant.AsSingle, out value);
            }
        }

        public bool TryGetValue(string key, out double value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, PIVariantType.Double, PIVariant.AsDouble, out value);
            }
        }

        public bool TryGetValue(string key, out byte[] value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, PIVariantType.ByteArray, PIVariant.AsByteArray, out value);
            }
        }

        public bool TryGetValue(string key, out IEnumerable<object> value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, PIVariantType.VariantArray, PIVariant.AsEnumerable, out value);
            }
        }

        public bool TryGetValue(string key, out Guid? value)
        {
            using (var s = new PIString(key))
            {
                var succeeded = TryGetValue(s, PIVariantType.GUID, PIVariant.AsGuid, out var g);
                // A stored default Guid is reported as null while the method still returns true,
                // so only the return value tells a found empty GUID from a missing key.
                value = g != default(Guid) ? g : (Guid?)null;
                return succeeded;
            }
        }

        public bool TryGetValue(string key, out object value)
        {
            using (var s = new PIString(key))
            {
                return TryGetValue(s, out value);
            }
        }

        /// <summary>
        /// Accepts any stored type and converts it with AsObject; only a failed lookup returns
        /// false.
        /// </summary>
        public bool TryGetValue(PIString key, out object value)
        {
            var succeeded = PIvarianttable.GetValueByName(Pointer, key.Pointer, out var p, out var t);
            if (!PIStatus.IsGood(succeeded))
            {
                value = null;
                return false;
            }

            value = PIVariant.AsObject(p, (PIVariantType)t);
            return true;
        }

        /// <summary>
        /// The unsafe context is needed because the native call returns a raw pointer to the key's
        /// characters, which FromSBytePointer copies into a managed string.
        /// </summary>
        public unsafe string GetKeyByIndex(int index)
        {
            // Indexes are checked against Count first, which may itself query the native table
            // when the cache is zero.
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            var buffer = PIvarianttable.GetKeyByIndex(Pointer, index, out var status);
            PIStatus.ThrowIfBad(status);
            return PIString.FromSBytePointer(buffer);
        }

        public int GetInt32AtIndex(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            // The returned type code is ignored, so the value is read as Int32 whatever type is
            // stored.
            var p = PIvarianttable.GetValueAtIndex(Pointer, index, out var t);
            return PIVariant.AsInt32(p);
        }

        public void GetStreamAttributeByIndex(int index, out int attributeId, out object attributeValue)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            // The attribute id comes from a dedicated native key call, while the value goes
            // through the int indexer and is range-checked a second time there.
            attributeId = PIvarianttable.GetStreamAttributeKeyByIndex(Pointer, index);
            attributeValue = this[index];
        }

        public object GetObjectAtIndex(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            // The native type code chooses the managed conversion in AsObject.
            var p = PIvarianttable.GetValueAtIndex(Pointer, index, out var t);
            var variantType = (PIVariantType)t;

            return PIVariant.AsObject(p, variantType);
        }
    }
}
