using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Groups items into lists keyed by a supplied key. (Similiar to LINQ grouping,
    /// but it preserves the order of the items gathered in the list.)
    /// <para/>
    /// Example:
    /// 10, 20, 15, 25 -&gt; 10-&gt;10, 20, 25 / 15-&gt;15
    /// </summary>
    internal class BulkPartitioner<TKey, TItem> : IEnumerable<BulkPartitioner<TKey, TItem>.BulkRequest>
    {
        /// <summary>
        /// Created on first Add unless a comparer was supplied; it stays null while nothing has
        /// been added.
        /// </summary>
        private Dictionary<TKey, List<TItem>> _partitions;

        public BulkPartitioner()
        { }

        public BulkPartitioner(IEqualityComparer<TKey> equalityComparer)
        {
            _partitions = new Dictionary<TKey, List<TItem>>(equalityComparer);
        }

        /// <summary>
        /// False when nothing was added, including the case where the dictionary was never created.
        /// </summary>
        public bool HasPartitions => !LazyCollection.IsNullOrEmpty(_partitions);

        /// <summary>
        /// Adds an items to the appropriate partition, as specified by the key.
        /// </summary>
        public void Add(TKey key, TItem item)
        {
            List<TItem> items;
            // Items with the same key are appended in the order they arrive, so each list keeps
            // its input order.
            if (LazyCollection.Get(ref _partitions).TryGetValue(key, out items) == false)
            {
                items = new List<TItem>();
                _partitions[key] = items;
            }
            items.Add(item);
        }

        private IEnumerable<BulkRequest> EnumerableResult
        {
            get
            {
                // Enumerating a partitioner that has received no items yields no requests.
                return _partitions?.Select(kv => new BulkRequest(kv.Key, kv.Value)) ??
                    Enumerable.Empty<BulkRequest>();
            }
        }

        /// <summary>
        /// Each result produces a bulk request, which is sent to the server.
        /// </summary>
        public IEnumerator<BulkRequest> GetEnumerator()
        {
            return EnumerableResult.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The bulk request contains a key, the shared partition key, and a list of all items that need to be processed
        /// with that key.
        /// </summary>
        internal struct BulkRequest
        {
            public BulkRequest(TKey key, List<TItem> items)
            {
                Key = key;
                Items = items;
            }
            public TKey Key { get; }
            public List<TItem> Items { get; }
        }

    }
}
