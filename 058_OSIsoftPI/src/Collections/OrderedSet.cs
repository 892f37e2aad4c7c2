namespace OSIsoft.PI.Collections
{
    using OSIsoft.PI.Resources;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Threading;

    /// <summary>
    /// A <em>generic</em> ordered collection of <strong>unique</strong> key value pairs.  Preserves ordering through non-removal operations.
    /// </summary>
    /// <typeparam name="TKey">Type of the keys in the dictionary</typeparam>
    /// <remarks>
    /// Designed to behave exactly as <see cref="Dictionary{TKey, TValue}"/> does, but there are some noticeable differences.
    /// <ul>
    /// <li>This type maintains new insertions by their order of addition.  This is contrary to 
    /// <see cref="Dictionary{TKey, TValue}"/> new values are typically added at the end and from that point on, not typically in an order
    /// that is logical to the user. </li>
    /// <li>This class maintains a list and two maps internally to provide ordered access to its contents and to provide a fast way to check for key in the 
    /// collection.</li>
    /// </ul>
    /// </remarks>
    [Serializable]
    public class OrderedSet<TKey, TValue> : IDictionary<TKey, TValue>, IEnumerable<TValue>, IDeserializationCallback
    {
        /// <summary>
        /// Initializes a new instance of the OrderedSet class 
        /// that is empty, has the default initial capacity, 
        /// and uses the default equality comparer for the key type.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public OrderedSet()
        {
            // Initialize sets up the value list, the reverse map and _index. The key map is
            // created per constructor so each one can choose its comparer.
            Initialize();
            _keyToIndexMap = new Dictionary<TKey, int>();
            // Records the comparer actually in use, which is the default one here.
            _comparer = _keyToIndexMap.Comparer;
        }
        /// <summary>
        /// Preforms initialization that is common to the constructors that start empty.
        /// </summary>
        private void Initialize()
        {
            _values = new List<TValue>();
            _indexToKeyMap = new Dictionary<int, TKey>();
            // -1 means empty. Add pre-increments the counter, so the first key gets position 0.
            _index = -1;
        }
        /// <summary>
        /// Initializes a new instance of the OrderedSet class that contains 
        /// elements copied from the specified Dictionary and 
        /// uses the default equality comparer for the key type.
        /// </summary>
        /// <param name="dictionary"> OrderedSet whose elements 
        /// are copied to the new ordered set.</param>
        public OrderedSet(IDictionary<TKey, TValue> dictionary)
            : this(dictionary, null)
        { }

        /// <summary>
        /// Initializes a new instance of the OrderedSet class that is empty, 
        /// has the default initial capacity, and uses the 
        /// specified equality comparer for the key type.
        /// </summary>
        /// <param name="comparer">The equality comparer to use when comparing keys, 
        /// or null to use the default equality comparer of the key type.</param>
        public OrderedSet(IEqualityComparer<TKey> comparer)
        {
            Initialize();
            _keyToIndexMap = new Dictionary<TKey, int>(comparer);
            _comparer = comparer;
        }

        /// <summary>
        /// Initializes a new instance of the OrderedSet class that is empty, 
        /// has the specified initial capacity, 
        /// and uses the default equality comparer for the key type.
        /// </summary>
        /// <param name="capacity">The initial number of elements that the OrderedSet can contain.</param>
        [ExcludeFromCodeCoverage]
        public OrderedSet(int capacity) : this() {
            // Only the value list is presized. The two maps grow on demand.
            _values.Capacity=capacity;
        }

        /// <summary>
        /// Initializes a new instance of the OrderedSet class that contains elements 
        /// copied from the specified OrderedSet and uses the 
        /// specified equality comparer for the key type.
        /// </summary>
        /// <param name="dictionary">OrderedSet whose elements are copied to 
        /// the new ordered set.</param>
        /// <param name="comparer">he equality comparer to use when comparing keys, 
        /// or null to use the default equality comparer of the key type.</param>
        public OrderedSet(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
        {
            // Positions follow the source's enumeration order. The counter starts at -1 and each
            // pair takes ++index, so three pairs get 0, 1 and 2, matching the order of
            // dictionary.Values.
            _values = new List<TValue>(dictionary.Values);
            int index = -1;
            Dictionary<TKey, int> dict = 
                dictionary.ToDictionary(item => item.Key, value => ++index);
            // Copying into a dictionary with the given comparer throws ArgumentException if two
            // source keys are equal under it.
            _keyToIndexMap = new Dictionary<TKey, int>(dict, comparer);
            // The reverse map is the key map with key and position swapped.
            _indexToKeyMap = _keyToIndexMap.ToDictionary(item => item.Value, 
                                                         item => item.Key);
            // The last occupied position: 3 entries give 2, and an empty source gives -1.
            _index = (dictionary.Keys.Count() - 1);
            // Reading the comparer back turns a null argument into the default comparer.
            _comparer = _keyToIndexMap.Comparer;
        }

        /// <summary>
        /// Initializes a new instance of the OrderedSet class that is 
        /// empty, has the specified initial capacity, and uses the specified equality 
        /// comparer for the key type.
        /// </summary>
        /// <param name="capacity"> The initial number of elements that the 
        /// OrderedSet can contain.</param>
        /// <param name="comparer">The equality comparer to use when comparing keys, 
        /// or null to use the default equality comparer of the key type.</param>
        public OrderedSet(int capacity, IEqualityComparer<TKey> comparer)
            : this(comparer)
        {
           _values.Capacity=capacity;
        }

        #region IDictionary<TKey,TValue> Members

        /// <summary>
        /// Gets an System.Collections.Generic.IEqualityComparer that is 
        /// used to determine equality of keys for the dictionary.
        /// </summary>
        public virtual IEqualityComparer<TKey> Comparer
        {
            get
            {
                return _keyToIndexMap.Comparer;
            }
        }

        /// <summary>
        /// Determines whether the OrderedSet contains a specific value.
        /// </summary>
        /// <param name="value">The value to locate in the OrderedDictionary. 
        /// The value can be null for reference types.</param>
        /// <returns>True if the value is found within the collection; otherwise false.</returns>
        public virtual bool ContainsValue(TValue value)
        {
            // A linear search using the default equality of TValue.
            return _values.Contains(value);
        }

        /// <summary>
        /// Adds an element to the OrderedSet with the specified key and value into the collection.
        /// </summary>
        /// <param name="key">The key for the element to add.</param>
        /// <param name="value">The value of the element to add. 
        /// The value can be null for reference types.</param>
        public virtual void Add(TKey key, TValue value)
        {
            // The explicit check throws with a localized message before any map or list changes.
            if (_keyToIndexMap.ContainsKey(key))
            {
                throw new ArgumentException(Localizable.DuplicatedKey, Nonlocalizable.Key);
            }
            // Interlocked.Increment returns the new value, so with 2 entries (_index 1) the new
            // key gets position 2. It covers only the counter; the map and list updates after it
            // are separate steps.
            _keyToIndexMap.Add(key, Interlocked.Increment(ref _index));
           _indexToKeyMap.Add(_index, key);
            _values.Add(value);
        }

        /// <summary>
        /// Determines whether the OrderedSet contains an element with the specified key.
        /// </summary>
        /// <param name="key"> The key to locate in the OrderedSet.</param>
        /// <returns>True if the key is found withing this collection; otherwise false.</returns>
        public virtual bool ContainsKey(TKey key)
        {
            return _keyToIndexMap.ContainsKey(key);
        }

        /// <summary>
        /// Inserts an element into the OrderedSet at the specified index and key 
        /// with the specified value.
        /// </summary>
        /// <param name="index">The zero-based index at which key should be inserted.</param>
        /// <param name="key">The key for the element to add.</param>
        /// <param name="value">The value of the element to add. 
        /// The value can be null for reference types.</param>
        /// <remarks>
        /// Uses the standard List's insert, which will operate in (O)n time.
        /// </remarks>
        public void Insert(int index, TKey key, TValue value)
        {
            // Only existing positions 0 to Count-1 are accepted, so Insert cannot append at Count;
            // use Add for that. On an empty set, every index throws.
            if(index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException("index");

            // Checked before any shifting, so a rejected key leaves every structure unchanged.
            if (_keyToIndexMap.ContainsKey(key))
                throw new ArgumentException(Localizable.DuplicatedKey,Nonlocalizable.Key);

            // Materialised with ToList because the loop below writes to _keyToIndexMap, which
            // would break a live enumeration of it.
            var lstKeyVals = (from item in _keyToIndexMap
                              where item.Value >= index
                              select item).ToList();

            // everything bigger than the index is moved over to make room for the new insertion
            foreach (var keyVal in lstKeyVals)
            {
               // Each key at or after index moves up one position. Position _index+1 has no
               // reverse entry yet, so it is added, while lower positions are overwritten. For
               // example, with _index 2 and an insert at 1, the keys at 1 and 2 move to 2 and 3,
               // and position 3 is the new entry.
               _keyToIndexMap[keyVal.Key] = keyVal.Value + 1;
               if (keyVal.Value + 1 > _index)
                  _indexToKeyMap.Add(keyVal.Value + 1, keyVal.Key);
               else 
                  _indexToKeyMap[keyVal.Value + 1] = keyVal.Key;
            }

            // create a new reference, putting it the end of the collection
            _keyToIndexMap.Add(key,index);

            //add it to its location
            _indexToKeyMap[index] = key;

            // still requires a full O(n) time insertion because of the shift that happens
            _values.Insert(index,value);
            // _index grows only after the shift, because the check above compares against the old
            // last position.
            _index++;
        }

        /// <summary>
        /// Determines whether the OrderedSet contains a specific value.
        /// </summary>
        /// <param name="key">The key to locate in the OrderedSet.</param>
        /// <returns>True if the key is found within the dictionary; otherwise false.</returns>
        public virtual bool Contains(TKey key)
        {
            return ContainsKey(key);
        }

        /// <summary>
        /// Gets an IList containing the keys of the OrderedDictionary.
        /// </summary>
        public virtual IList<TKey> Keys
        {
            get{
                // Builds a new list on every call, so changes to the returned list do not reach
                // the set.
                return _indexToKeyMap.Values.ToList();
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
        /// <returns>The zero-based index of the key to find; If key is not found -1 is returned.</returns>
        public int IndexOf(TKey key)
        {
            // A constant-time lookup through the key map. An absent key gives -1.
            int index;
            if (!_keyToIndexMap.TryGetValue(key, out index))
            {
                return -1;
            }
            return index;
        }

        /// <summary>
        /// Gets the index of the value specified.
        /// </summary>
        /// <param name="value">The value of the element.</param>
        /// <returns>The zero-based index of the key to find; If value is not found -1 is returned.</returns>
        public int IndexOf(TValue value)
        {
            // A linear search that returns the first matching position.
            return _values.IndexOf(value);
        }

        /// <summary>
        /// Removes the element with the specified key from the OrderedSet.
        /// </summary>
        /// <param name="key">The key of the element to remove.</param>
        /// <remarks>
        /// Performance of this method is constant in time if it is sequentially 
        /// called on all items.  Because the removal of the item essentially requires 
        /// recreating a lookup table, the look up is performance is (O)n.  
        /// However, under repeated use the lookup table would no longer be rebuilt, 
        /// and performance continues as normal.
        /// </remarks>
        /// <returns>True, if the key value pair was found and removed. Otherwise false.</returns>
        public virtual bool Remove(TKey key)
        {
            // The result only reports whether the key existed. Keys after the removed position
            // move down one, and the highest reverse entry is dropped. For example, removing
            // position 1 from positions 0 to 3 moves 2 and 3 down to 1 and 2, deletes reverse
            // entry 3, and sets _index to 2.
            bool removed = _keyToIndexMap.ContainsKey(key);
            int index = IndexOf(key);

            if (index >= 0)
            {
                _keyToIndexMap.Remove(key);
                // Materialised with ToList because the loop writes to _keyToIndexMap.
                var lstKeyVals = (from item in _keyToIndexMap
                                  where item.Value > index
                                  select item).ToList();
                //map all the keys that are greater than the index being removed
                //update their value to the new value
                foreach (var keyVal in lstKeyVals)
                {
                    _keyToIndexMap[keyVal.Key] = keyVal.Value - 1;
                    _indexToKeyMap[keyVal.Value - 1] = keyVal.Key;
                }
                //remove the highest index of the key value pair
                _indexToKeyMap.Remove(_index);
                // The value list shifts the same way as the maps did, which keeps positions
                // aligned.
                _values.RemoveAt(index);
                _index--;
            }
            return removed;
        }

        /// <summary>
        /// Removes the element at the specified index from the OrderedSet.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            // The range is checked against Count before the reverse map is read, so a bad index
            // throws ArgumentOutOfRangeException and not KeyNotFoundException.
            if(index < 0 ||index >= Count)
                throw new ArgumentOutOfRangeException(Nonlocalizable.Index);
           
            
            Remove(_indexToKeyMap[index]);
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key whose value to get.</param>
        /// <param name="value">
        /// When this method returns, the value associated with the specified key, 
        /// if the key is found; otherwise, the default value for the 
        /// type of the value parameter. This parameter is passed uninitialized.</param>
        /// <returns>True if the key was found; otherwise false.</returns>
        public virtual bool TryGetValue(TKey key, out TValue value)
        {
            // The key is looked up twice, once to test it and once to find its position.
            if (_keyToIndexMap.ContainsKey(key))
            {
                value = _values[IndexOf(key)];
                return true;
            }
            value = default(TValue);
            return false;
        }

        /// <summary>
        /// Gets an IList containing the values in the OrderedSet.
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
                // A missing key yields default(TValue) instead of throwing.
                TValue item;
                TryGetValue(key, out item);
                return item;
            }

            set
            {
                // An existing key keeps its position and only its value changes, so the maps are
                // untouched. An unknown key is appended at the end.
                if (_keyToIndexMap.ContainsKey(key))
                {
                    int index = IndexOf(key);
                    _values[index] = value;
                }
                else
                {
                    Add(key, value);
                }
            }
        }
        /// <summary>
        /// Gets the value of the tuple in the specified index.
        /// </summary>
        /// <param name="index">The index of the element to get.</param>
        /// <returns>Value of the tuple in the specified index.</returns>
        public virtual TValue GetAtIndex(int index)
        {
            // Position-based access. An index outside 0 to Count-1 throws
            // ArgumentOutOfRangeException from the list.
            return _values[index];
        }

        /// <summary>
        /// Sets the value of the tuple in the specified index.
        /// </summary>
        /// <param name="index">The index of the element to set.</param>
        /// <param name="value">Value of the tuple in the specified index.</param>
        public virtual void SetAtIndex(int index, TValue value)
        {
            // Replaces only the value. The key at this position stays the same.
            _values[index] = value;
        }

        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> Members

        /// <summary>
        /// Copies the elements of the ICollection to an Array, 
        /// starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination 
        /// of the elements copied from ICollection. The Array must have zero-based indexing.</param>
        /// <param name="arrayIndex"> The zero-based index in array at which copying begins.</param>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            // There must be room for every entry from arrayIndex on: 3 entries at arrayIndex 2
            // need a length of at least 5. Entries are copied in position order.
            int totalElements = arrayIndex + _keyToIndexMap.Keys.Count;
            if(array.Length < totalElements)
                throw new ArgumentException(Localizable.TargetArrayTooSmall);

            for (int i = arrayIndex,j=0; i < totalElements; i++, j++)
            {
                array[i]=new KeyValuePair<TKey, TValue>(_indexToKeyMap[j],_values[j]);
            }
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
            _indexToKeyMap.Clear();
            _values.Clear();
            _keyToIndexMap.Clear();
            _index = -1;
        }

        /// <summary>
        /// Determines whether the ICollection contains a specific key.
        /// </summary>
        /// <param name="item">The item to locate in the ICollection.</param>
        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            // Matches only when the key exists and its stored value Equals the given value.
            if (ContainsKey(item.Key))
            {
                return EqualityComparer<TValue>.Default.Equals(this[item.Key], item.Value);
            }
            return false;
        }

        /// <summary>
        /// Gets the number of value pairs contained in the ICollection. 
        /// </summary>
        public virtual int Count
        {
            get
            {
                // The key map is the count of record, and the other two structures hold the same
                // number of entries.
                return _keyToIndexMap.Count;
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the ICollection. 
        /// </summary>
        /// <param name="item">The key value pair to remove from the ICollection. </param>
        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes only on an exact key and value match. Otherwise it returns false and nothing
            // changes.
            if (ContainsKey(item.Key))
                if (EqualityComparer<TValue>.Default.Equals(this[item.Key], item.Value))
                    return Remove(item.Key);

            return  false;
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
        /// Returns an enumerator that iterates through the KeyvaluePair collection.
        /// </summary>
        public  IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Yields pairs lazily in position order. Count is re-read on each step, so changes
            // made during enumeration affect the remaining steps.
            for (int i = 0; i < _keyToIndexMap.Count; i++)
            {
                yield return new KeyValuePair<TKey, TValue>(_indexToKeyMap[i], _values[i]);
            }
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
            // Values are enumerated in position order.
            return _values.GetEnumerator();
        }


        #endregion
        #region IDeserializationCallback Members

        /// <summary>
        /// Called when deserialization of the <see cref="OrderedSet{TKey,TValue}"/> has completed;
        /// all state is restored from the serialized fields.
        /// </summary>
        public void OnDeserialization(object sender)
        {
        }

        #endregion

        private List<TValue> _values;
        private IEqualityComparer<TKey> _comparer;

        /// <summary>
        /// Maps each key to its position. It always holds the same positions as _indexToKeyMap in
        /// reverse.
        /// </summary>
        private Dictionary<TKey, int> _keyToIndexMap;
        /// <summary>
        /// Maps each position from 0 to _index back to its key.
        /// </summary>
        private Dictionary<int, TKey> _indexToKeyMap;

        /// <summary>
        /// The highest occupied position, which is Count-1, or -1 when empty.
        /// </summary>
        private int _index = -1;
    }
}
