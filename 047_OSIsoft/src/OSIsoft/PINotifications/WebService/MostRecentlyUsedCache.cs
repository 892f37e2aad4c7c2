using System;
using System.Collections.Generic;

namespace OSIsoft.PINotifications.WebService
{
    /// <summary>
    /// A cache which limits the number of items.  When the number of items is exceeded, the least recently
    /// used item is removed.
    /// </summary>
    internal class MostRecentlyUsedCache<TKey, TValue>
    {
        /// <summary>
        /// One lock guards both the list and the dictionary, which must always hold the same keys.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// The most recently used entries are at the front, and eviction takes from the back.
        /// </summary>
        private readonly LinkedList<KeyValuePair<TKey, TValue>>
            _items = new LinkedList<KeyValuePair<TKey, TValue>>();

        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>
            _itemNodeMapping = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="capacity">The maximum capacity of this cache</param>
        public MostRecentlyUsedCache(int capacity)
        {
            if (capacity <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(capacity), "The capacity must be a positive integer.");
            }
            Capacity = capacity;
        }

        /// <summary>
        /// Gets the maximum capacity of the cache.
        /// </summary>
        public int Capacity { get; }

        /// <summary>
        /// Gets the current number of items in the cache.
        /// </summary>
        public int Count => _items.Count;

        /// <summary>
        /// returns true if the cache contains an entry for the specified key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(TKey key)
        {
            // This read is not under the lock, so it can race with GetOrAdd running at the same
            // time.
            return _itemNodeMapping.ContainsKey(key);
        }

        /// <summary>
        /// Returns a cache value, adding and returning it from a factory function if not already in the cache
        /// </summary>
        /// <param name="key"></param>
        /// <param name="factory"></param>
        /// <returns></returns>
        public TValue GetOrAdd(TKey key, Func<TKey, TValue> factory)
        {
            TValue newValue = default(TValue);
            lock (_lock)
            {
                if (TryGetValueAndBumpInternal(key, out var existingItem))
                {
                    return existingItem.Value.Value;
                }
            }
            // Call factory outside of lock, in case user code causes re-entrancy
            // It's possible a second caller could call the factory for the same value as well
            // results in an extraneous factory call, but ensures progress
            newValue = factory(key);
            lock (_lock)
            {
                // Checked a second time because another caller may have added the key while the
                // factory ran; that earlier value wins and newValue is dropped.
                if (TryGetValueAndBumpInternal(key, out var existingItem))
                {
                    return existingItem.Value.Value;
                }
                var newLinkedListNode = _items.AddFirst(new KeyValuePair<TKey, TValue>(key, newValue));
                _itemNodeMapping[key] = newLinkedListNode;
                // After one add this can go over Capacity by at most one entry, so the loop
                // removes a single node, the least recently used.
                TrimExcessNodesInternal();
                return newLinkedListNode.Value.Value;
            }
        }

        /// <summary>
        /// Empties the cache of all entries
        /// </summary>
        public void Clear()
        {
            lock (_lock)
            {
                _items.Clear();
                _itemNodeMapping.Clear();
            }
        }

        private bool TryGetValueAndBumpInternal(TKey key, out LinkedListNode<KeyValuePair<TKey, TValue>> node)
        {
            if (_itemNodeMapping.TryGetValue(key, out node))
            {
                _items.Remove(node);
                _items.AddFirst(node);
                return true;
            }
            node = null;
            return false;
        }

        private void TrimExcessNodesInternal()
        {
            while (Count > Capacity)
            {
                var node = _items.Last;
                _items.Remove(node);
                var key = node.Value.Key;
                _itemNodeMapping.Remove(key);
            }
        }
    }
}
