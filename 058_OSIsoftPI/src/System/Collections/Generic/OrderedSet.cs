/*
 * Keeps values in a list by position and pairs two dictionaries, key to position and position to
 * key, so lookups by key and by position are both direct. _index holds the highest position in
 * use, Count - 1, or -1 when empty. Add, Insert and Remove shift positions in both maps and move
 * _index so positions stay 0 to Count - 1 without gaps. Insert and Remove renumber every key after
 * the changed spot, so they cost time in proportion to the entries after it. Values returns the
 * live list, while Keys builds a new list on each call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Diagnostics.CodeAnalysis;

namespace System.Collections.Generic
{
   /// <summary>
   /// Offers a keyed set that accessible order indexes instead of just keys. Indexes also act
   /// as a key with the same method signatures as keys.
   /// </summary>
   [Serializable]
   public class OrderedSet<TKey, TValue> : IDictionary<TKey, TValue>, IEnumerable<TValue>, IDeserializationCallback
   {
      /// <summary>
      /// Values by position; _values[p] belongs to the key _indexToKeyMap[p].
      /// </summary>
      private List<TValue> _values;
      private IEqualityComparer<TKey> _comparer;

      /// <summary>
      /// This map and _indexToKeyMap are inverses of each other, covering positions 0 to _index.
      /// </summary>
      private Dictionary<TKey, int> _keyToIndexMap;
      private Dictionary<int, TKey> _indexToKeyMap;
      /// <summary>
      /// Highest position in use; Add takes _index + 1, so the first entry gets 0.
      /// </summary>
      private int _index = -1;

      /// <summary>
      /// Constructs an OrderedSet.
      /// </summary>
      [ExcludeFromCodeCoverage]
      public OrderedSet()
      {
         Initialize();
         _keyToIndexMap = new Dictionary<TKey, int>();
         _comparer = _keyToIndexMap.Comparer;
      }
      private void Initialize()
      {
         _values = new List<TValue>();
         _indexToKeyMap = new Dictionary<int, TKey>();
         _index = -1; // first insert will increment to 0
      }

      /// <summary>
      /// Constructs an OrderedSet with the given dictionary populated.
      /// </summary>
      public OrderedSet(IDictionary<TKey, TValue> dictionary)
         : this(dictionary, null)
      {
      }

      /// <summary>
      /// Constructs an OrderSet with the given comparer.
      /// </summary>
      public OrderedSet(IEqualityComparer<TKey> comparer)
      {
         Initialize();
         _keyToIndexMap = new Dictionary<TKey, int>(comparer);
         _comparer = comparer;
      }

      /// <summary>
      /// Constructs an OrderedSet with the given capaciry.
      /// </summary>
      [ExcludeFromCodeCoverage]
      public OrderedSet(int capacity)
         : this()
      {
         // Only the value list is presized; the maps grow on demand.
         _values.Capacity = capacity;
      }

      /// <summary>
      /// Constructs an OrderedSet with the given dictionary populated with the given comparer.
      /// </summary>
      public OrderedSet(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
      {
         // Pairing keys with values relies on the source enumerating Keys and Values in the same
         // order.
         _values = new List<TValue>(dictionary.Values);
         _index = -1; // first insert will increment to 0
         // This local shadows the field; each key gets the next position in enumeration order, so
         // keys a, b, c map to 0, 1, 2.
         Dictionary<TKey, int> _keyToIndexMap = dictionary.Keys.ToDictionary(item => item, value => Interlocked.Increment(ref _index));
         // Recopies under the given comparer; a null comparer gives the default, and keys that
         // collide under it throw ArgumentException.
         this._keyToIndexMap = new Dictionary<TKey, int>(_keyToIndexMap, comparer);
         _indexToKeyMap = this._keyToIndexMap.ToDictionary(item => item.Value, item => item.Key);
         // After n increments _index already equals n - 1; this sets that value directly, -1 for
         // an empty source.
         _index = dictionary.Keys.Count - 1;
         _comparer = this._keyToIndexMap.Comparer;
      }

      /// <summary>
      /// Constructs an OrderedSet with the given capacity and comparer.
      /// </summary>
      public OrderedSet(int capacity, IEqualityComparer<TKey> comparer)
         : this(comparer)
      {
         _values.Capacity = capacity;
      }
      public virtual new IEqualityComparer<TKey> Comparer
      {
         get { return _keyToIndexMap.Comparer; }
      }

      public virtual bool ContainsValue(TValue value)
      {
         return _values.Contains(value);
      }

      /// <summary>
      /// A new key takes position _index + 1; with three entries (_index 2) it lands at 3. A
      /// duplicate throws before anything changes.
      /// </summary>
      public virtual void Add(TKey key, TValue value)
      {
         if (!_keyToIndexMap.ContainsKey(key))
         {
            _keyToIndexMap.Add(key, Interlocked.Increment(ref _index));
            _indexToKeyMap.Add(_index, key);
            _values.Add(value);
         }
         else { throw new ArgumentException("An element with the same key already exists."); }
      }

      public virtual bool ContainsKey(TKey key)
      {
         return _keyToIndexMap.ContainsKey(key);
      }

      public void Insert(int index, TKey key, TValue value)
      {
         // Unlike Add, index must be below Count, so appending at Count throws and any index
         // throws on an empty set.
         if (index < 0 || index >= Count)
         {
            throw new ArgumentOutOfRangeException("index");
         }

         if (!_keyToIndexMap.ContainsKey(key))
         {
            // ToList takes a snapshot so the loop below does not change the dictionary it is
            // enumerating.
            List<KeyValuePair<TKey, int>> indexesToBecomeOffset = _keyToIndexMap
               .Where(item => item.Value >= index)
               .ToList();

            foreach (KeyValuePair<TKey, int> item in indexesToBecomeOffset)
            {
               _keyToIndexMap[item.Key] = item.Value + 1;

               // Only the entry at the old last position moves into a slot the reverse map lacks,
               // so it must be added, not assigned.
               if ((item.Value + 1) > _index)
               {
                  _indexToKeyMap.Add(item.Value + 1, item.Key);
               }
               else
               {
                  _indexToKeyMap[item.Value + 1] = item.Key;
               }
            }

            // With a:0, b:1, c:2, Insert(1, x) has moved b to 2 and c to 3, and now puts x at 1;
            // order becomes a, x, b, c with _index 3.
            _keyToIndexMap.Add(key, index);
            _indexToKeyMap[index] = key;
            _values.Insert(index, value);
            _index++;
         }
         else
         {
            throw new ArgumentException("An element with the same key or index already exists.");
         }
      }

      public virtual bool Contains(TKey key)
      {
         return ContainsKey(key);
      }

      /// <summary>
      /// Builds a new list on each call, so edits to the returned list do not reach the set.
      /// </summary>
      public virtual IList<TKey> Keys
      {
         get
         {
            return _indexToKeyMap.Values.ToList();
         }
      }

      [ExcludeFromCodeCoverage]
      ICollection<TKey> IDictionary<TKey, TValue>.Keys
      {
         get { return Keys; }
      }

      /// <summary>
      /// A direct map lookup using the set's comparer; -1 when the key is absent.
      /// </summary>
      public int IndexOf(TKey key)
      {
         int index;
         if (!_keyToIndexMap.TryGetValue(key, out index))
         {
            return -1;
         }
         return index;
      }

      public int IndexOf(TValue value)
      {
         return _values.IndexOf(value);
      }

      /// <summary>
      /// With a:0, b:1, c:2, removing a shifts b to 0 and c to 1, drops the now-duplicate top slot
      /// 2, and lowers _index to 1.
      /// </summary>
      public virtual bool Remove(TKey key)
      {
         bool wasRemoved = _keyToIndexMap.ContainsKey(key);

         int index = IndexOf(key);
         if (index >= 0)
         {
            _keyToIndexMap.Remove(key);

            List<KeyValuePair<TKey, int>> indexesToBecomeOffset = _keyToIndexMap
                                                                     .Where(item => item.Value > index)
                                                                     .ToList();

            foreach (KeyValuePair<TKey, int> item in indexesToBecomeOffset)
            {
               _keyToIndexMap[item.Key] = item.Value - 1;
               _indexToKeyMap[item.Value - 1] = item.Key;
            }

            // After the shift the highest slot repeats the key moved below it, or holds the
            // removed key when it was last, so it is dropped.
            _indexToKeyMap.Remove(_index);
            _values.RemoveAt(index);
            _index--;
         }

         return wasRemoved;
      }

      public void RemoveAt(int index)
      {
         if (index < 0 || index >= Count)
         {
            throw new ArgumentOutOfRangeException("index");
         }

         // The range check above makes a bad index throw ArgumentOutOfRangeException rather than a
         // missing-key error.
         Remove(_indexToKeyMap[index]);
      }

      /// <summary>
      /// A missing key yields default(TValue) and false.
      /// </summary>
      public virtual bool TryGetValue(TKey key, out TValue value)
      {
         if (_keyToIndexMap.ContainsKey(key))
         {
            value = _values[IndexOf(key)];
            return true;
         }
         value = default(TValue);
         return false;
      }

      /// <summary>
      /// The live list: replacing an element changes that key's value, but inserting or removing
      /// through it leaves the maps out of step.
      /// </summary>
      public virtual IList<TValue> Values
      {
         get { return _values; }
      }

      [ExcludeFromCodeCoverage]
      ICollection<TValue> IDictionary<TKey, TValue>.Values
      {
         get { return Values; }
      }

      /// <summary>
      /// There is no positional indexer here, so with an int TKey this always looks up by key;
      /// GetAtIndex and SetAtIndex handle positions.
      /// </summary>
      public virtual TValue this[TKey key]
      {
         get
         {
            // A missing key returns default(TValue) rather than throwing.
            TValue result;
            TryGetValue(key, out result);
            return result;
         }
         set
         {
            if (_keyToIndexMap.ContainsKey(key))
            {
               int index = IndexOf(key);
               _values[index] = value;
            }
            else
            {
               // A missing key is appended at the next position.
               Add(key, value);
            }
         }
      }

      public virtual TValue GetAtIndex(int index)
      {
         return _values[index];
      }

      /// <summary>
      /// Replaces only the value; the key at that position stays, and an out-of-range index throws
      /// from the list.
      /// </summary>
      public virtual void SetAtIndex(int index, TValue value)
      {
         _values[index] = value;
      }

      public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
      {
         // With arrayIndex 2 and three entries, the array needs length at least 5; the check runs
         // before any slot is written.
         int finalIndex = arrayIndex + _keyToIndexMap.Keys.Count;
         if (array.Length < finalIndex)
         {
            throw new ArgumentException("Target array too small");
         }

         for (int i = arrayIndex, j = 0; i < finalIndex; i++, j++)
         {
            array[i] = new KeyValuePair<TKey, TValue>(_indexToKeyMap[j], _values[j]);
         }
      }

      [ExcludeFromCodeCoverage]
      void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> keyValuePair)
      {
         Add(keyValuePair.Key, keyValuePair.Value);
      }

      public virtual new void Clear()
      {
         _indexToKeyMap.Clear();
         _values.Clear();
         _keyToIndexMap.Clear();
         // Resetting to -1 makes the next Add use position 0 again; the maps keep their comparer.
         _index = -1;
      }

      bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
      {
         if (ContainsKey(item.Key))
         {
            // Values are compared with TValue's default equality.
            return EqualityComparer<TValue>.Default.Equals(this[item.Key], item.Value);
         }
         return false;
      }

      public virtual int Count
      {
         get { return _keyToIndexMap.Count; }
      }

      bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
      {
         if (ContainsKey(item.Key))
         {
            if (EqualityComparer<TValue>.Default.Equals(this[item.Key], item.Value))
            {
               return Remove(item.Key);
            }
         }
         return false;
      }

      [ExcludeFromCodeCoverage]
      bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
      {
         get { return false; }
      }
      public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
      {
         // Looks up each position 0 to Count - 1 in the reverse map, so it depends on positions
         // having no gaps.
         for (int i = 0; i < _keyToIndexMap.Count; i++)
         {
            yield return new KeyValuePair<TKey, TValue>(_indexToKeyMap[i], _values[i]);
         }
      }

      [ExcludeFromCodeCoverage]
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      [ExcludeFromCodeCoverage]
      IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
      {
         return _values.GetEnumerator();
      }

      /// <summary>
      /// Does nothing; no field here is marked NonSerialized, unlike the lookup in
      /// OrderedDictionary, so there is nothing to rebuild.
      /// </summary>
      public void OnDeserialization(object sender)
      {
      }
   }
}
