/*
 * Combines a Dictionary for key lookups with two parallel lists, keys and values, that hold the
 * entries in insertion order, so an entry can be reached either by key or by position. Every
 * mutating member changes the dictionary and both lists together, while writing through the lists
 * returned by Keys and Values bypasses the dictionary. Only the lists and the comparer are
 * serialized; the dictionary is rebuilt from them in OnDeserialization. IndexOf, Remove and the
 * key setter scan the key list, so they take time in proportion to Count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace System.Collections.Generic
{
   /// <summary>
   /// Offers a keyed set that accessible order indexes instead of just keys. Indexes also act
   /// as a key with the same method signatures as keys.
   /// </summary>
   [Serializable]
   public class OrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IEnumerable<TValue>, IDeserializationCallback
   {
      /// <summary>
      /// Not serialized; OnDeserialization rebuilds it from _keys and _values using _comparer.
      /// </summary>
      [NonSerialized]
      private Dictionary<TKey, TValue> dictionary;
      /// <summary>
      /// _keys[i] and _values[i] always describe the same entry; both lists must change together to
      /// keep this.
      /// </summary>
      private List<TKey> _keys;
      private List<TValue> _values;
      /// <summary>
      /// Stored so the rebuilt dictionary after deserialization uses the same key equality as the
      /// original.
      /// </summary>
      private IEqualityComparer<TKey> _comparer;

      /// <summary>
      /// Constructs an OrderedDictionary.
      /// </summary>
      [ExcludeFromCodeCoverage]
      public OrderedDictionary()
      {
         dictionary = new Dictionary<TKey, TValue>();
         _keys = new List<TKey>();
         _values = new List<TValue>();
         _comparer = dictionary.Comparer;
      }

      /// <summary>
      /// Constructs an OrderedDictionary populated by the given dictionary (unordered).
      /// </summary>
      /// <param name="dictionary">The input dictionary.</param>
      public OrderedDictionary(IDictionary<TKey, TValue> dictionary)
      {
         // The source's own enumeration order becomes the position order; the new dictionary gets
         // the default comparer.
         this.dictionary = new Dictionary<TKey, TValue>(dictionary);
         _keys = new List<TKey>(dictionary.Keys);
         _values = new List<TValue>(dictionary.Values);
         _comparer = this.dictionary.Comparer;
      }

      /// <summary>
      /// Constructs an OrderedDictionay with the given EqualityComparer.
      /// </summary>
      public OrderedDictionary(IEqualityComparer<TKey> comparer)
      {
         dictionary = new Dictionary<TKey, TValue>(comparer);
         _keys = new List<TKey>();
         _values = new List<TValue>();
         _comparer = comparer;
      }

      /// <summary>
      /// Constructs an OrderedDictionary with the given capacity.
      /// </summary>
      [ExcludeFromCodeCoverage]
      public OrderedDictionary(int capacity)
      {
         dictionary = new Dictionary<TKey, TValue>(capacity);
         _keys = new List<TKey>(capacity);
         _values = new List<TValue>(capacity);
         _comparer = dictionary.Comparer;
      }

      /// <summary>
      /// Constructs an OrderedDictionary populated by the initial dictionary with the given EqualityComparer.
      /// </summary>
      public OrderedDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
      {
         // If two source keys are equal under the given comparer, for example "A" and "a" with a
         // case-insensitive one, this throws before the lists are built.
         this.dictionary = new Dictionary<TKey, TValue>(dictionary, comparer);
         _keys = new List<TKey>(dictionary.Keys);
         _values = new List<TValue>(dictionary.Values);
         _comparer = comparer;
      }

      /// <summary>
      /// Constructs an OrderedDictionary with the given capacity and comparer.
      /// </summary>
      public OrderedDictionary(int capacity, IEqualityComparer<TKey> comparer)
      {
         dictionary = new Dictionary<TKey, TValue>(capacity, comparer);
         _keys = new List<TKey>(capacity);
         _values = new List<TValue>(capacity);
         _comparer = comparer;
      }
      public virtual new IEqualityComparer<TKey> Comparer
      {
         get { return dictionary.Comparer; }
      }

      public virtual bool ContainsValue(TValue value)
      {
         return dictionary.ContainsValue(value);
      }

      /// <summary>
      /// The dictionary is updated first so a duplicate key throws ArgumentException before either
      /// list changes.
      /// </summary>
      public virtual void Add(TKey key, TValue value)
      {
         dictionary.Add(key, value);
         _keys.Add(key);
         _values.Add(value);
      }

      public virtual bool ContainsKey(TKey key)
      {
         return dictionary.ContainsKey(key);
      }

      /// <summary>
      /// Index may equal Count, which appends; for Count 3, Insert(1, k, v) moves the old entries
      /// at 1 and 2 to 2 and 3.
      /// </summary>
      public void Insert(int index, TKey key, TValue value)
      {
         // A bad index throws before the dictionary changes, as the lists would throw on it.
         if (index < 0 || index > _keys.Count)
         {
            throw new ArgumentOutOfRangeException("index");
         }
         // Adding to the dictionary first makes a duplicate key throw while the lists are still
         // unchanged.
         dictionary.Add(key, value);
         _keys.Insert(index, key);
         _values.Insert(index, value);
      }

      public virtual bool Contains(TKey key)
      {
         return ContainsKey(key);
      }

      /// <summary>
      /// Returns the internal list itself, not a copy, so changes made through it do not reach the
      /// dictionary.
      /// </summary>
      public virtual IList<TKey> Keys
      {
         get { return _keys; }
      }

      [ExcludeFromCodeCoverage]
      ICollection<TKey> IDictionary<TKey, TValue>.Keys
      {
         get { return Keys; }
      }

      /// <summary>
      /// A linear search of the key list using TKey's default equality, not the dictionary's
      /// comparer; returns -1 when absent.
      /// </summary>
      public int IndexOf(TKey key)
      {
         return _keys.IndexOf(key);
      }

      /// <summary>
      /// Returns the first position holding an equal value, or -1, after a linear scan.
      /// </summary>
      public int IndexOf(TValue value)
      {
         return _values.IndexOf(value);
      }

      /// <summary>
      /// Returns the dictionary's result; when the key is absent the search below yields -1 and the
      /// lists stay untouched.
      /// </summary>
      public virtual bool Remove(TKey key)
      {
         bool wasRemoved = dictionary.Remove(key);

         // Matches with the dictionary's comparer so the list position found agrees with how the
         // dictionary matched the key.
         int index = _keys.FindIndex(k => dictionary.Comparer.Equals(k, key));
         if (index >= 0)
         {
            _keys.RemoveAt(index);
            _values.RemoveAt(index);
         }

         return wasRemoved;
      }

      /// <summary>
      /// An out-of-range index throws when reading the key, before any of the three stores changes.
      /// </summary>
      public void RemoveAt(int index)
      {
         TKey key = _keys[index];

         _keys.RemoveAt(index);
         _values.RemoveAt(index);
         dictionary.Remove(key);
      }

      public virtual bool TryGetValue(TKey key, out TValue value)
      {
         bool containsKey = dictionary.TryGetValue(key, out value);
         return containsKey;
      }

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
      /// Unlike Dictionary, reading a missing key returns default(TValue), for example 0 for int
      /// values, instead of throwing.
      /// </summary>
      public virtual TValue this[TKey key]
      {
         get
         {
            if (dictionary.ContainsKey(key))
            {
               return dictionary[key];
            }
            else { return default(TValue); }
         }
         set
         {
            if (dictionary.ContainsKey(key))
            {
               dictionary[key] = value;
               // Finds the entry's position with the dictionary's comparer so the parallel value
               // slot is updated too.
               int index = _keys.FindIndex(k => dictionary.Comparer.Equals(k, key));
               _values[index] = value;
            }
            else
            {
               // A missing key is appended at the end, so setting by key never throws for a new
               // key.
               Add(key, value);
            }
         }
      }

      /// <summary>
      /// When TKey is int, C# prefers this non-generic indexer, so a plain int argument reads by
      /// position rather than by key.
      /// </summary>
      public virtual TValue this[int index]
      {
         get
         {
            return _values[index];
         }
         set
         {
            // Reading the key first makes an out-of-range index throw before the dictionary is
            // changed; the key itself stays the same.
            TKey key = _keys[index];
            dictionary[key] = value;
            _values[index] = value;
         }
      }

      /// <summary>
      /// Copies in insertion order.
      /// </summary>
      public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
      {
         // There is no length check; a too-small array throws partway through, after earlier slots
         // have been written.
         for (int i = 0; i < _keys.Count; i++)
         {
            array[arrayIndex + i] = new KeyValuePair<TKey, TValue>(_keys[i], _values[i]);
         }
      }

      [ExcludeFromCodeCoverage]
      void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> keyValuePair)
      {
         Add(keyValuePair.Key, keyValuePair.Value);
      }

      public virtual new void Clear()
      {
         dictionary.Clear();
         _values.Clear();
         _keys.Clear();
      }

      [ExcludeFromCodeCoverage]
      bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
      {
         // Matches only when the key exists and its stored value equals the pair's value.
         return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item);
      }

      [ExcludeFromCodeCoverage]
      public virtual int Count
      {
         get { return _keys.Count; }
      }

      /// <summary>
      /// Removes the key only when both key and value match the stored entry.
      /// </summary>
      bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
      {
         if (((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(item))
         {
            return Remove(item.Key);
         }
         else { return false; }
      }

      [ExcludeFromCodeCoverage]
      bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
      {
         get { return false; }
      }

      /// <summary>
      /// Pairs and values are both enumerated in insertion order.
      /// </summary>
      [ExcludeFromCodeCoverage]
      IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
      {
         // Yields pairs by walking the parallel lists by position, giving insertion order.
         for (int i = 0; i < _keys.Count; i++)
         {
            yield return new KeyValuePair<TKey, TValue>(_keys[i], _values[i]);
         }
      }

      [ExcludeFromCodeCoverage]
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
         return ((IEnumerable<KeyValuePair<TKey, TValue>>)this).GetEnumerator();
      }

      [ExcludeFromCodeCoverage]
      IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
      {
         return _values.GetEnumerator();
      }

      /// <summary>
      /// Rebuilds the lookup from the serialized lists; duplicate keys under _comparer would make
      /// Add throw here.
      /// </summary>
      public void OnDeserialization(object sender)
      {
         dictionary = new Dictionary<TKey, TValue>(_comparer);
         for (int i = 0; i < _keys.Count; i++)
         {
            dictionary.Add(_keys[i], _values[i]);
         }
      }
   }
}
