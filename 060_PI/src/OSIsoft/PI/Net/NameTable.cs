using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    ///     Сontainer of key/value pairs which can contain recursive structures
    /// </summary>
    /// <remarks>
    ///     Many PI PE annotations are represented as unstructured list of properties. A simple
    ///     <see cref="IDictionary{TKey,TValue}" /> cannot be used in that case because it's not a valid provider contract to
    ///     modify it.
    ///     Annotation properties are always represented as key/value pairs. The key types must always be a string.
    ///     Some Names are reserved. See <see cref="DataPipeDataReceivedEventArgs" /> for full list of supported names
    /// </remarks>
    public sealed class NameTable : IEnumerable<KeyValuePair<string, object>>, IEquatable<NameTable>, IDisposable
    {
        /// <summary>
        /// Native mirror of the cache. It is non-null only while this instance still owns it. Once
        /// Core hands it over, or Dispose runs, it is null and later writes go to _cache alone.
        /// </summary>
        private VariantTable _table;
        /// <summary>
        /// Keys compare case-insensitively, so "Tag" and "TAG" are the same field and adding both
        /// throws.
        /// </summary>
        private readonly Dictionary<string, object> _cache =
            new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

        private DateTimeComparer _dateTimeComparer;
        
        /// <summary>
        /// Keys pass through XmlConvert.EncodeName, so "a b" becomes the element name "a_x0020_b".
        /// A null value yields an empty element.
        /// </summary>
        private void WalkToXml(XElement parent)
        {
            foreach (var entry in _cache)
            {
                var childName = XmlConvert.EncodeName(entry.Key);
                var child = new XElement(childName);
                parent.Add(child);
                if (entry.Value == null) continue;
                
                var subDict = entry.Value as NameTable;
                if (subDict != null)
                {
                    subDict.WalkToXml(child);
                }
                else
                {
                    var list = entry.Value as IList<object>;
                    if (list != null)
                    {
                        foreach (var value in list)
                        {
                            // A NameTable inside a list writes its fields straight into the list's
                            // element, so the XML does not mark where one table ends and the next
                            // begins.
                            subDict = value as NameTable;
                            if (subDict != null)
                            {
                                subDict.WalkToXml(child);
                            }
                            else
                            {
                                // Any other list item becomes a "<key>Item" element whose text is
                                // the item's ToString().
                                var xmlNode = new XElement(childName + "Item") {Value = value.ToString()};
                                child.Add(xmlNode);
                            }
                        }
                    }
                    else
                        child.Value = entry.Value.ToString();
                }
            }
        }

        internal VariantTable Core
        {
            get
            {
                VariantTable copy;
                // Ownership of the existing native table passes to the caller. The field is
                // cleared so this instance never disposes or writes to it again.
                if (_table != null)
                {
                    copy = _table;
                    _table = null;
                }
                else
                {
                    // With no native table to hand over, a new one is built from the cache. Nested
                    // tables are converted recursively through their own Core.
                    copy = new VariantTable();
                    foreach (var entry in _cache)
                    {
                        var nestedTable = entry.Value as NameTable;
                        copy.Add(entry.Key, (nestedTable != null) ? nestedTable.Core : entry.Value);
                    }
                }
                return copy;
            }
        }

        internal void SetDateTimeComparer(DateTimeComparer comparer)
        {
            _dateTimeComparer = comparer;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NameTable"/> class.
        /// </summary>
        public NameTable()
        {
            _table = new VariantTable();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NameTable"/> class.
        /// </summary>
        /// <param name="table">The source table</param>
        [Obsolete("NameTable is now reusable. Use the original NameTable to write annotations to improve the performance")]
        public NameTable(NameTable table)
        {
            // The copy gets a native mirror only if the source still had one. Without a mirror,
            // AddField skips validation and fills only the cache.
            _table = (table._table != null)? new VariantTable() : null;
            foreach (var r in table)
            {
                AddField(r.Key, r.Value);
            }
        }

        internal NameTable(VariantTable table)
        {
            // Tables built from native data hold values only in the cache. Core later rebuilds a
            // native table from those values.
            _table = null;
            Trace.WriteLine(string.Format("{0}", table));
            foreach (var r in table)
            {
                var nested = r.Value as VariantTable;
                // Nested native tables are wrapped recursively so that lookups return NameTable
                // and never VariantTable.
                _cache.Add(r.Key, (nested != null) ? new NameTable(nested) : r.Value);
            }
        }

        /// <summary>
        ///     Gets or sets a value of the field by a key
        /// </summary>
        /// <param name="key">Key of the field</param>
        /// <remarks>
        ///     In current version, numeric values are stored as  <see cref="double" />.
        ///     Datetime values are stored as <see cref="DateTime" />.
        ///     Enums are stored as either <see cref="uint" />, <see cref="int" /> or as <see cref="string" />
        /// </remarks>
        public object this[string key]
        {
            get
            {
                object value;
                return _cache.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                // Unlike AddField, the setter overwrites existing keys and stores the value as
                // given, without string, enum or sequence conversion.
                _cache[key] = value;
                if (_table == null)
                    return;
                _table[key] = value;
            }
        }

        /// <summary>
        ///     Returns list of keys
        /// </summary>
        public IList<string> Keys
        {
            // Returns a snapshot copy, so changing the table afterwards does not affect the
            // returned list.
            get { return _cache.Keys.ToList(); }
        }

        /// <summary>
        ///     Returns list of values
        /// </summary>
        public IList<object> Values
        {
            get { return _cache.Values.ToList(); }
        }

        /// <summary>
        ///     Returns the number of properties in the table
        /// </summary>
        public int Count
        {
            get { return _cache.Count; }
        }
    
        /// <summary>
        ///     Attempts to retrieve a value by key. Automatically casts a value to the desired type.
        ///     Default value will be returned if a key doesn't exist or cast is not available
        /// </summary>
        /// <param name="key">key of the property to retrieve</param>
        /// <param name="value">the resulting value</param>
        /// <typeparam name="T">Type of the property. Use <see cref="object" /> if unknown</typeparam>
        /// <returns>
        ///     True if value is present and has the correct type.
        ///     <see langword="false" /> if value is absent or can't be converted to the desired type
        /// </returns>
        /// <remarks>
        ///     This method only performs runtime checks of cast availability.
        ///     If cast is forbidden at compile time, e.g., casting a <see langword="string" /> to <see cref="DateTime" />,
        ///     use only <see cref="NameTable.TryGetValue(string,out object)" />
        /// </remarks>
        public bool TryGetValue<T>(string key, out T value)
        {
            object obj;
            
            if (! _cache.TryGetValue(key, out obj))
            {
                value = default (T);
                return false;
            }
            // An exact type match is returned before any conversion is tried.
            if (obj is T)
            {
                value = (T)obj;
                return true;
            }

            try
            {
                // Falls back to IConvertible conversion. For example, a stored double 5.0 read as
                // int gives 5, while the string "abc" read as int throws FormatException and
                // yields false.
                value = (T) Convert.ChangeType(obj, typeof (T));
                return true;
            }
            catch (Exception e)
                when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                ExecutionTrace.TracePINetException(e);
                value = default (T);
                return false;
            }
        }

        /// <summary>
        ///     Attempts to retrieve a value by key. Automatically casts a value to the desired type.
        ///     Default value will be returned if a key doesn't exist or cast is not available
        /// </summary>
        /// <param name="key">key of the property to retrieve</param>
        /// <param name="value">the resulting value</param>
        /// <returns>
        ///     True if value is present and has the correct type. <see langword="false" /> if value is absent
        /// </returns>
        /// <remarks>
        ///     This method doesn't perform any casts of the value
        /// </remarks>
        public bool TryGetValue(string key, out object value)
        {
            return _cache.TryGetValue(key, out value);
        }

        /// <summary>
        ///     Returns <see langword="true" /> if there's a property with the given name
        /// </summary>
        /// <param name="key">Key of the field</param>
        /// <returns></returns>
        public bool ContainsKey(string key)
        {
            return _cache.ContainsKey(key);
        }

        private void AddField(string key, Enum value)
        {
            // The enum is stored as its underlying integer type. An enum based on byte with value
            // 3 is stored as byte 3.
            switch (value.GetTypeCode())
            {
                case TypeCode.Byte:
                    _table.Add(key, Convert.ToByte(value));
                    break;
                case TypeCode.SByte:
                    _table.Add(key, Convert.ToSByte(value));
                    break;
                case TypeCode.Int16:
                    _table.Add(key, Convert.ToInt16(value));
                    break;
                case TypeCode.Int32:
                    _table.Add(key, Convert.ToInt32(value));
                    break;
                case TypeCode.Int64:
                    _table.Add(key, Convert.ToInt64(value));
                    break;
                case TypeCode.UInt16:
                    _table.Add(key, Convert.ToUInt16(value));
                    break;
                case TypeCode.UInt32:
                    _table.Add(key, Convert.ToUInt32(value));
                    break;
                case TypeCode.UInt64:
                    _table.Add(key, Convert.ToUInt64(value));
                    break;
            }
        }

        /// <summary>
        ///     Adds a new field
        /// </summary>
        /// <param name="key">Key of the field</param>
        /// <param name="value">
        ///     Value of the field. Must be one of the supported types.
        ///     See the remarks section for an explanation of storage specifics
        /// </param>
        /// <remarks>
        ///     Field values can be one of:
        ///     <list type="bullet">
        ///         <item>
        ///             <term><see cref="NameTable" /></term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="string" />; <see langword="null" /> or empty value is allowed</term>
        ///         </item>
        ///         <item>
        ///             <term>
        ///                 <see cref="sbyte" />; no longer directly supported. For backwards compatability, stored as
        ///                 <see cref="double" />
        ///             </term>
        ///         </item>
        ///         <item>
        ///             <term>
        ///                 <see cref="byte" />; no longer directly supported. For backwards compatability, stored as
        ///                 <see cref="double" />
        ///             </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="Int16" />; Stored as <see cref="Int32" /> </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="UInt16" />; Stored as <see cref="UInt32" /> </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="Int32" />; Stored as <see cref="Int32" /> </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="UInt32" />; Stored as <see cref="UInt32" /> </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="Int64" />; Stored as <see cref="Int64" /> </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="UInt64" />; Stored as <see cref="UInt64" /> </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="Single" />; will be stored as <see langword="double" /> </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="DateTime" /> (will be converted to UTC); stored as <see cref="DateTime" /> </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="Byte" />[]; single dimension byte array; stored as binary data</term>
        ///         </item>
        ///     </list>
        /// </remarks>
        /// <remarks>
        ///     Values of the array can be one of:
        ///     <list type="bullet">
        ///         <item>
        ///             <term>
        ///                 <see cref="sbyte" />; no longer directly supported. For backwards compatability, can still be set.
        ///             </term>
        ///         </item>
        ///         <item>
        ///             <term>
        ///                 <see cref="byte" />; no longer directly supported. For backwards compatability, can still be set.
        ///             </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="Int16" />; Values will be cast as <see cref="Int32" /> </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="UInt16" />; Values will be cast as <see cref="UInt32" /> </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="Int32" /></term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="UInt32" /></term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="Int64" /></term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="UInt64" /></term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="Single" />; will be cast as <see langword="double" /> </term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="Double" /></term>
        ///         </item>
        ///         <item>
        ///             <term><see cref="DateTime" /> (will be assumed UTC)</term>
        ///         </item>
        ///     </list>
        /// </remarks>
        /// <exception cref="ArgumentNullException">If name or value are empty or not supported</exception>
        public void AddField(string key, object value)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            // Null keys give ArgumentNullException. Empty or whitespace keys give
            // ArgumentException.
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException(Localizable.EmptyString, "key");

            if (_table != null)
            {
                // Null values are rejected only while a native mirror exists. Without one, null
                // goes into the cache unchecked.
                if (value == null)
                    throw new ArgumentNullException("value");
                var stringValue = value as string;
                if (stringValue != null)
                {
                    // Only the native copy is normalised to an empty string. The cache keeps the
                    // original whitespace text.
                    if (string.IsNullOrWhiteSpace(stringValue))
                        stringValue = string.Empty;

                    _table.Add(key, stringValue);
                }
                else
                {
                    var tableValue = value as NameTable;
                    // The nested table gives up its native table here, so afterwards it keeps
                    // working from its cache only.
                    if (tableValue != null)
                        _table.Add(key, tableValue.Core);
                    else
                    {
                        // byte[] is tested before IEnumerable because an array is enumerable and
                        // would otherwise be stored as a list of items rather than as binary data.
                        var binaryValue = value as byte[];
                        if (binaryValue != null)
                            _table.Add(key, binaryValue);
                        else
                        {
                            // Strings are handled earlier for the same reason: they are
                            // IEnumerable of char.
                            var seqValue = value as IEnumerable;
                            if (seqValue != null)
                            {
                                using (var vArray = new VariantArray())
                                {
                                    foreach (var v in seqValue)
                                        vArray.Add(v);

                                    // The array is disposed when the using block ends, after it
                                    // has been added.
                                    _table.Add(key, vArray);
                                }
                            }
                            else
                            {
                                var enumValue = value as Enum;
                                if (enumValue != null)
                                    AddField(key, enumValue);
                                else
                                    _table.Add(key, value);
                            }
                        }
                    }
                }
            }

            // The cache is written last, after the native add has succeeded. A duplicate key
            // throws ArgumentException from Dictionary.Add.
            _cache.Add(key, value);
        }

        /// <summary>
        ///     Removes a name/value entry from the table
        /// </summary>
        /// <param name="key">Name of the field to remove</param>
        /// <returns>
        ///     True if the key element was successfully found and removed; otherwise false.This method returns false if
        ///     key isn't found in the NameTable
        /// </returns>
        public bool Remove(string key)
        {
            // Removal from the mirror happens only after the key was found in the cache.
            if (! _cache.Remove(key))
                return false;
            if (_table != null)
                _table.Remove(key);
            return true;
        }

        /// <summary>
        /// Converts the <see cref="NameTable"/> to <see cref="XElement"/>
        /// </summary>
        /// <returns></returns>
        [Obsolete("Please contact PI3ClientAccess team if you are using this method")]
        public XElement ToXml()
        {
            var result = new XElement("Root");
            WalkToXml(result);

            return result;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            // The enumeration reflects the cache, which always holds every field whether or not a
            // native mirror exists.
            return _cache.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the hash code of the instance
        /// </summary>
        /// <returns>The hash code of the instance</returns>
        public override int GetHashCode()
        {
            var hash = 0;
            foreach (var key in _cache.Keys)
                hash ^= StringComparer.InvariantCultureIgnoreCase.GetHashCode(key);
            return hash;
        }

        /// <summary>
        /// Indicates whether the current <see cref="NameTable"/> equals to another.
        /// The <see cref="NameTable"/> is equal to another if other NameTable has the equal keys and values
        /// </summary>
        /// <param name="obj">The other NameTable to compare.</param>
        /// <returns><see langword="true"/> if the current object is equal to the other parameter; otherwise, <see langword="false"/>.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (this == obj)
                return true;

            var table = obj as NameTable;
            return Equals(table);
        }

        /// <summary>
        /// Indicates whether the current <see cref="NameTable"/> equals to another.
        /// The <see cref="NameTable"/> is equal to another if other NameTable has the equal keys and values
        /// </summary>
        /// <param name="other">The other NameTable to compare.</param>
        /// <returns><see langword="true"/> if the current object is equal to the other parameter; otherwise, <see langword="false"/>.</returns>
        public bool Equals(NameTable other)
        {
            if (other == null) return false;
            if (this == other) return true;
            if (_cache.Count != other.Count) return false;

            // Only this table's keys are walked, and each key is looked up in the other table
            // case-insensitively.
            foreach (var r in _cache)
            {
                object otherValue;
                if (! other.TryGetValue(r.Key, out otherValue))
                    return false;
                var nested = r.Value as NameTable;
                if (nested != null)
                {
                    // The nested table's Equals(object) checks that otherValue is also a NameTable
                    // before comparing contents.
                    if (!(nested).Equals(otherValue))
                        return false;
                    continue;
                }

                // Strings are IEnumerable too, so they take the collection branch and are compared
                // character by character.
                var collection = r.Value as IEnumerable;
                // DateTime values are compared with the timestamp comparer set through
                // SetDateTimeComparer, or with exact equality when none is set.
                var comparer = new PIValueEqualityComparer( (_dateTimeComparer == null)? 
                    EqualityComparer<DateTime>.Default : _dateTimeComparer.TimestampEqualityComparer );
                if (collection != null)
                {
                    var otherCollection = otherValue as IEnumerable;
                    if (otherCollection == null)
                        return false;
                    // Collection items are compared with default equality, in order, so the same
                    // items in a different order are unequal.
                    if (!collection.Cast<object>().SequenceEqual(otherCollection.Cast<object>()))
                        return false;
                    continue;
                }
                if (! comparer.Equals(r.Value, otherValue))
                    return false;
            }

            return true;
        }

        public void Dispose()
        {
            // Setting the field to null makes repeated Dispose calls do nothing. Afterwards the
            // table keeps working from its cache only.
            if (_table != null)
            {
                _table.Dispose();
                _table = null;
            }
        }
    }
}
