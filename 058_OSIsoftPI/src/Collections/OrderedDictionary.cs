namespace OSIsoft.PI.Collections
{
    using OSIsoft.PI.Resources;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    /// <summary>
    /// An ordered list of key value pairs.  Preserves ordering through non-removal operations.
    /// </summary>
    /// <typeparam name="TKey">Type of the keys in the dictionary</typeparam>
    /// <remarks>
    /// Notes on the design and use of this class -
    /// - This class derives from IDictionary for semantic simplicity
    /// - The class uses a didctionary and a list internally to allow for fast and easy access to the aspects of the collection.
    /// - Notions like removing items while 'preserving order' are not supportable in the traditional sense, and therefore
    /// the class would not be suitable for that sort of purpose.
    /// - The remove methods use straight loops, which if used on a large collection would result in a moderate performance hit.
    /// if large collections are to be used, this could be optimized fairly easy if the remove methods are incorporated into the
    /// collection themselves, however at such a point this sort of class becomes inappropriate because at a certain point it would
    /// be essentially be acting like a classical dictionary and dictionary overhead with horrible performance for enumeration at
    /// some analogous size.
    /// - Indexing a non-contigous collection of elements is another issue, however it is assumed here that the key and index can be used
    /// interchangeably when addressing the collection, though this could create conflicting at certain points when indexing a collection of
    /// numbers.   One possiblity to avoid this would be to create a seperate array of indexes, and then handle the indexer by converting the
    /// 'index' into the 'real index', but that again goes beyond what should be done for a get/set indexer because it adds complexity and a performance
    /// hit.
    /// - The Count property should be quicker than it would be on a traditional dictionary.  
    /// </remarks>
    [Serializable]
    public class OrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IEnumerable<TValue>, IDeserializationCallback
    {
        /// <summary>
        /// Initializes a new instance of the ordered dictionary class that is empty, has the default initial capacity, and uses the default equality comparer for the key type.
        /// </summary>
        /// <remarks>
        /// This method calls the system class's default constructor.  Review the documentation on System.Collections.Generic.Dictionary
        /// </remarks>
        [ExcludeFromCodeCoverage]
        public OrderedDictionary()
        {
            // Three structures hold the same entries. dictionary gives lookup by key, and _keys
            // and _values are parallel lists in insertion order, so position i in both lists is
            // one entry. Every change must update all three.
            dictionary = new Dictionary<TKey, TValue>();
            _keys = new List<TKey>();
            _values = new List<TValue>();
            // The comparer is kept separately because dictionary is not serialized, and
            // OnDeserialization rebuilds it with this comparer.
            _comparer = dictionary.Comparer;
        }

        /// <summary>
        /// Initializes a new instance of the ordered dictionary class that contains elements copied from the specified ordered dictionary and uses the default equality comparer for the key type.
        /// </summary>
        /// <param name="dictionary">OrderedDictionary whose elements are copied to the new ordered dictionary.</param>
        /// <remarks>
        /// This method calls the system class's default constructor.  Review the documentation on System.Collections.Generic.Dictionary
        /// </remarks>
        public OrderedDictionary(IDictionary<TKey, TValue> dictionary)
        {
            // Both lists take the source's own enumeration order as the initial order.
            this.dictionary = new Dictionary<TKey, TValue>(dictionary);
            _keys = new List<TKey>(dictionary.Keys);
            _values = new List<TValue>(dictionary.Values);
            _comparer = this.dictionary.Comparer;
        }

        /// <summary>
        /// Initializes a new instance of the ordered dictionary class that is empty, has the default initial capacity, and uses the specified equality comparer for the key type.
        /// </summary>
        /// <param name="comparer">The equality comparer to use when comparing keys, or null to use the default equality comparer of the key type.</param>
        /// <remarks>
        /// This method calls the system class's default constructor.  Review the documentation on System.Collections.Generic.Dictionary
        /// </remarks>
        public OrderedDictionary(IEqualityComparer<TKey> comparer)
        {
            // A null comparer is passed on to Dictionary, which then uses the default comparer.
            // _comparer stays null, and the rebuild after deserialization gets the default too.
            dictionary = new Dictionary<TKey, TValue>(comparer);
            _keys = new List<TKey>();
            _values = new List<TValue>();
            _comparer = comparer;
        }

        /// <summary>
        /// Initializes a new instance of the ordered dictionary class that is empty, has the specified initial capacity, and uses the default equality comparer for the key type.
        /// </summary>
        /// <param name="capacity">The initial number of elements that the OrderedDictionary can contain.</param>
        /// <remarks>
        /// This method calls the system class's default constructor.  Review the documentation on System.Collections.Generic.Dictionary
        /// </remarks>
        [ExcludeFromCodeCoverage]
        public OrderedDictionary(int capacity)
        {
            dictionary = new Dictionary<TKey, TValue>(capacity);
            _keys = new List<TKey>(capacity);
            _values = new List<TValue>(capacity);
            _comparer = dictionary.Comparer;
        }

        /// <summary>
        /// Initializes a new instance of the OrderedDictionary class that contains elements copied from the specified OrderedDictionary and uses the specified equality comparer for the key type.
        /// </summary>
        /// <param name="dictionary">OrderedDictionary whose elements are copied to the new ordered dictionary.</param>
        /// <param name="comparer">he equality comparer to use when comparing keys, or null to use the default equality comparer of the key type.</param>
        /// <remarks>
        /// This method calls the system class's default constructor.  Review the documentation on System.Collections.Generic.Dictionary
        /// </remarks>
        public OrderedDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
        {
            // Keys equal under the supplied comparer make Dictionary throw ArgumentException here,
            // before the lists are built.
            this.dictionary = new Dictionary<TKey, TValue>(dictionary, comparer);
            _keys = new List<TKey>(dictionary.Keys);
            _values = new List<TValue>(dictionary.Values);
            _comparer = comparer;
        }

        /// <summary>
        /// Initializes a new instance of the ordered dictionary class that is empty, has the specified initial capacity, and uses the specified equality comparer for the key type.
        /// </summary>
        /// <param name="capacity">The initial number of elements that the OrderedDictionary can contain.</param>
        /// <param name="comparer">The equality comparer to use when comparing keys, or null to use the default equality comparer of the key type.</param>
        /// <remarks>
        /// This method calls the system class's default constructor.  Review the documentation on System.Collections.Generic.Dictionary
        /// </remarks>
        public OrderedDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            dictionary = new Dictionary<TKey, TValue>(capacity, comparer);
            _keys = new List<TKey>(capacity);
            _values = new List<TValue>(capacity);
            _comparer = comparer;
        }



        #region IDictionary<TKey,TValue> Members

        /// <summary>
        /// Gets an System.Collections.Generic.IEqualityComparer that is used to determine equality of keys for the dictionary.
        /// </summary>
        public virtual IEqualityComparer<TKey> Comparer
        {
            get
            {
                // Returns the comparer actually in use, which is the default one even when null
                // was passed in.
                return dictionary.Comparer;
            }
        }

        /// <summary>
        /// Determines whether the OrderedDictionary contains a specific value.
        /// </summary>
        /// <param name="value">The value to locate in the OrderedDictionary. The value can be null for reference types.</param>
        public virtual bool ContainsValue(TValue value)
        {
            // A linear scan of the stored values.
            return dictionary.ContainsValue(value);
        }

        /// <summary>
        /// Adds an element to the OrderedDictionary with the specified key and value into the collection.
        /// </summary>
        /// <param name="key">The key for the element to add.</param>
        /// <param name="value">The value of the element to add. The value can be null for reference types.</param>
        public virtual void Add(TKey key, TValue value)
        {
            // The dictionary goes first, so a duplicate key throws ArgumentException before either
            // list changes.
            dictionary.Add(key, value);
            _keys.Add(key);
            _values.Add(value);
        }

        /// <summary>
        /// Determines whether the OrderedDictionary contains an element with the specified key.
        /// </summary>
        /// <param name="key">The key to locate in the OrderedDictionary.</param>
        public virtual bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Inserts an element into the OrderedDictionary at the specified index and key with the specified value.
        /// </summary>
        /// <param name="index">The zero-based index at which key should be inserted.</param>
        /// <param name="key">The key for the element to add.</param>
        /// <param name="value">The value of the element to add. The value can be null for reference types.</param>
        /// <remarks>
        /// Uses the standard List's insert, which will operate in (O)n time.
        /// </remarks>
        public void Insert(int index, TKey key, TValue value)
        {
            // List.Insert accepts an index from 0 to Count inclusive, so Count appends at the end.
            // Any other index throws ArgumentOutOfRangeException.
            if (dictionary.ContainsKey(key))
                dictionary.Add(key, value);
            _keys.Insert(index, key);
            _values.Insert(index, value);
            dictionary.Add(key, value);
        }

        /// <summary>
        /// Determines whether the OrderedDictionary contains a specific value.
        /// </summary>
        /// <param name="key">The key to locate in the OrderedDictionary.</param>
        public virtual bool Contains(TKey key)
        {
            return ContainsKey(key);
        }

        /// <summary>
        /// Gets an IList containing the keys of the OrderedDictionary.
        /// </summary>
        public virtual IList<TKey> Keys
        {
            get
            {
                // Returns the internal list itself, not a copy. Callers must not change it,
                // because the dictionary would not see the change.
                return _keys;
            }
        }

        /// <summary>
        /// Gets an ICollection containing the keys of the OrderedDictionary.
        /// </summary>
        [ExcludeFromCodeCoverage]
        ICollection<TKey> IDictionary<TKey, TValue>.Keys
        {
            get
            {
                return Keys;
            }
        }

        /// <summary>
        /// Gets the index of the key value specified.
        /// </summary>
        /// <param name="key">The key of the element.</param>
        /// <returns>The zero-based index of the key to find</returns>
        public int IndexOf(TKey key)
        {
            // A linear search that uses the default equality of TKey, not the dictionary comparer.
            return _keys.IndexOf(key);
        }

        /// <summary>
        /// Gets the index of the value specified.
        /// </summary>
        /// <param name="value">The value of the element.</param>
        /// <returns>The zero-based index of the key to find</returns>
        public int IndexOf(TValue value)
        {
            // Values may repeat, and only the first matching position is returned.
            return _values.IndexOf(value);
        }

        private int IndexOfKey(TKey key)
        {
            return _keys.FindIndex(k => dictionary.Comparer.Equals(k, key));
        }

        /// <summary>
        /// Removes the element with the specified key from the OrderedDictionary.
        /// </summary>
        /// <param name="key">The key of the element to remove.</param>
        /// <remarks>
        /// Performance of this method is constant in time if it is sequentially called on all items.
        /// Because the removal of the item essentially requires recreating a lookup table, the look up is performance is (O)n.  However, 
        /// under repeated use the lookup table would no longer be rebuilt, and performance continues as normal.
        /// </remarks>
        public virtual bool Remove(TKey key)
        {
            // The return value comes from the dictionary. Later positions shift down by one:
            // removing position 1 of [a, b, c] leaves c at position 1.
            bool removed = dictionary.Remove(key);
            int index = IndexOfKey(key);
            if (index >= 0)
            {
                _keys.RemoveAt(index);
                _values.RemoveAt(index);
            }
            return removed;
        }

        /// <summary>
        /// Removes the element at the specified index from the OrderedDictionary.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            // The key is read before removal so that it can still be removed from the dictionary.
            // An out-of-range index throws before anything changes.
            TKey key = _keys[index];
            _keys.RemoveAt(index);
            _values.RemoveAt(index);
            dictionary.Remove(key);
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key whose value to get.</param>
        /// <param name="value">When this method returns, the value associated with the specified key, if the key is found; otherwise, the default value for the type of the value parameter. This parameter is passed uninitialized.</param>
        public virtual bool TryGetValue(TKey key, out TValue value)
        {
            // Lookup goes through the dictionary, so it is constant time and uses the configured
            // comparer.
            return dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Gets an IList containing the values in the OrderedDictionary.
        /// </summary>
        public virtual IList<TValue> Values
        {
            get
            {
                return _values;
            }
        }

        /// <summary>
        /// Gets an ICollection containing the values in the OrderedDictionary.
        /// </summary>
        [ExcludeFromCodeCoverage]
        ICollection<TValue> IDictionary<TKey, TValue>.Values
        {
            get
            {
                return Values;
            }
        }

        /// <summary>
        /// Gets or sets the element with the specified key.
        /// </summary>
        /// <param name="key">The key of the element to get or set.</param>
        public virtual TValue this[TKey key]
        {
            get
            {
                // A missing key yields default(TValue) instead of the KeyNotFoundException that
                // Dictionary throws.
                if (dictionary.ContainsKey(key))
                    return dictionary[key];
                else
                    return default(TValue);
            }

            set
            {
                // An existing key keeps its position and only its value changes in both places. An
                // unknown key is appended at the end.
                if (dictionary.ContainsKey(key))
                {
                    dictionary[key] = value;
                    // The position is found by a linear search of the key list.
                    int index = IndexOfKey(key);
                    _values[index] = value;
                }
                else
                {
                    Add(key, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        public virtual TValue this[int index]
        {
            get
            {
                return _values[index];
            }

            set
            {
                // This indexer addresses positions, not keys. When TKey is int, an int argument
                // binds here, because int is more specific than TKey, so this[0] means the first
                // entry.
                TKey key = _keys[index];
                // Reading the key from the list first means an out-of-range index throws before
                // the dictionary changes.
                dictionary[key] = value;
                _values[index] = value;
            }
        }

        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> Members

        /// <summary>
        /// Copies the elements of the ICollection to an Array, starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from ICollection. The Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            // Copied from the parallel lists, in insertion order like the enumerator.
            for (int i = 0; i < _keys.Count; i++)
                array[arrayIndex + i] = new KeyValuePair<TKey, TValue>(_keys[i], _values[i]);
        }

        /// <summary>
        /// Adds an item to the ICollection.
        /// </summary>
        /// <param name="keyValuePair">The object to add to the ICollection.</param>
        [ExcludeFromCodeCoverage]
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> keyValuePair)
        {
            // Goes through Add, so a duplicate key throws.
            Add(keyValuePair.Key, keyValuePair.Value);
        }

        /// <summary>
        /// Removes all items from the OrderedDictionary.
        /// </summary>
        public virtual void Clear()
        {
            dictionary.Clear();
            _values.Clear();
            _keys.Clear();
        }

        /// <summary>
        /// Determines whether the ICollection contains a specific key.
        /// </summary>
        /// <param name="item">The item to locate in the ICollection.</param>
        [ExcludeFromCodeCoverage]
        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            // True only if the key is present and the stored value equals the given one.
            return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item);
        }

        /// <summary>
        /// Gets the number of elements contained in the ICollection. 
        /// </summary>
        [ExcludeFromCodeCoverage]
        public virtual int Count
        {
            get
            {
                // Count is taken from the key list, which stays the same length as the dictionary.
                return _keys.Count;
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the ICollection. 
        /// </summary>
        /// <param name="item">The object to remove from the ICollection. </param>
        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes only when this exact key and value pair is present. Otherwise it returns
            // false and nothing changes.
            return ((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(item) && Remove(item.Key);
        }

        /// <summary>
        /// Gets a value indicating whether the ICollection is read-only.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Members

        /// <summary>
        /// Returns an enumerator that iterates through the ICollection.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Pairs are enumerated from the parallel lists in insertion order.
            for (int i = 0; i < _keys.Count; i++)
                yield return new KeyValuePair<TKey, TValue>(_keys[i], _values[i]);
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        [ExcludeFromCodeCoverage]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region IEnumerable<TValue> Members

        [ExcludeFromCodeCoverage]
        IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
        {
            // Enumerating as IEnumerable<TValue> walks the value list in insertion order.
            return _values.GetEnumerator();
        }


        #endregion
        #region IDeserializationCallback Members

        /// <summary>
        /// Rebuilds the key lookup from the serialized keys and values once deserialization has completed.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            // dictionary is NonSerialized, so it is null after deserialization until it is rebuilt
            // here from the parallel lists with the saved comparer. A saved null comparer gives
            // the default comparer.
            dictionary = new Dictionary<TKey, TValue>(_comparer);

            for (int i = 0; i < _keys.Count; i++)
            {
                // Keys that are equal under the comparer make Add throw ArgumentException during
                // the rebuild.
                dictionary.Add(_keys[i], _values[i]);
            }
        }

        #endregion

        /// <summary>
        /// Left out of serialization and rebuilt in OnDeserialization from _keys, _values and
        /// _comparer.
        /// </summary>
        [NonSerialized]
        private Dictionary<TKey, TValue> dictionary;
        private List<TKey> _keys;
        private List<TValue> _values;
        /// <summary>
        /// Serialized with the lists so the rebuilt lookup compares keys the same way.
        /// </summary>
        private IEqualityComparer<TKey> _comparer;
    }
}
