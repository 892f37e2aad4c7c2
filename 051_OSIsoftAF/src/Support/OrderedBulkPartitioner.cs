/*
 * Groups items by key the way BulkPartitioner does, and also records each item's position in the
 * caller's combined result. Each partition keeps its items and their positions in two lists that
 * grow together. Enumeration yields one BulkRequest per key. MapResult then copies that key's
 * results back into the combined list at the recorded positions, so per-key calls can be merged in
 * request order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// An ordered version of BulkPartitioner that maintains a list of indexes to support result alignment.
    /// </summary>
    internal class OrderedBulkPartitioner<TKey, TItem> : IEnumerable<OrderedBulkPartitioner<TKey, TItem>.BulkRequest>
    {
        private Dictionary<TKey, Tuple<List<TItem>, List<int>>> _partitions;

        /// <summary>
        /// With this constructor _partitions starts null. Until Add runs, enumeration falls back to
        /// an empty sequence.
        /// </summary>
        public OrderedBulkPartitioner()
        { }

        public OrderedBulkPartitioner(IEqualityComparer<TKey> equalityComparer)
        {
            _partitions = new Dictionary<TKey, Tuple<List<TItem>, List<int>>>(equalityComparer);
        }

        /// <summary>
        /// The index is the slot this item's result will fill in combinedResults. Duplicate indexes
        /// are not checked, so a later mapping overwrites an earlier one.
        /// </summary>
        public void Add(TKey key, TItem item, int index)
        {
            Tuple<List<TItem>, List<int>> items;
            if (LazyCollection.Get(ref _partitions).TryGetValue(key, out items) == false)
            {
                items = Tuple.Create(new List<TItem>(), new List<int>());
                _partitions[key] = items;
            }
            // Both lists are appended together, so position i in Item2 always holds the target
            // slot for item i in Item1.
            items.Item1.Add(item);
            items.Item2.Add(index);
        }

        private IEnumerable<BulkRequest> EnumerableResult
        {
            get
            {
                return _partitions?.Select(kv => new BulkRequest(kv.Key, kv.Value.Item1, kv.Value.Item2)) ??
                    Enumerable.Empty<BulkRequest>();
            }
        }

        public IEnumerator<BulkRequest> GetEnumerator()
        {
            return EnumerableResult.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal struct BulkRequest
        {
            public BulkRequest(TKey key, List<TItem> items, List<int> indexMapping)
            {
                Key = key;
                Items = items;
                _indexMapping = indexMapping;
            }
            public TKey Key { get; }
            public List<TItem> Items { get; }

            private readonly List<int> _indexMapping;

            /// <summary>
            /// Example: key A holds items with indexes 0 and 2, and key B holds index 1. A's
            /// results [a0, a2] go to combinedResults[0] and [2]. combinedResults must already be
            /// long enough for every index. A result count that differs from the item count throws
            /// before anything is written.
            /// </summary>
            public void MapResult<TResult>(IList<TResult> bulkPartitionedResult, IList<TResult> combinedResults)
            {
                if (bulkPartitionedResult.Count != Items.Count)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ResultCountNotEqualToRequestCount, Items.Count, bulkPartitionedResult.Count));
                }

                for (int i = 0; i < _indexMapping.Count; i++)
                {
                    combinedResults[_indexMapping[i]] = bulkPartitionedResult[i];
                }
            }
        }
    }
}
