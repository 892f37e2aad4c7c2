using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Collection class using lazily-recreated hash tables that point to
    /// lists of nodes, to support multiple keys per object with quick lookup.
    /// Iteration order is based on initial insert.
    /// Operations that only access objects by index require no rebuilding.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal sealed partial class NameIndexedLookup<T> : IWritableNameIndexedLookup<T> where T : AFObject, IAFNamedObject
    {
        /// <summary>
        /// Also the fallback when a capacity below one is requested or an enumerable's size cannot
        /// be read.
        /// </summary>
        private const int DefaultCollectionSize = 16;

        /// <summary>
        /// Bumped by every mutation that invalidates enumerators; volatile so an enumerator on
        /// another thread sees the latest value without taking the lock.
        /// </summary>
        private volatile int _version;
        private Buckets<Guid> _idBuckets;
        private Buckets<string> _nameBuckets;
        /// <summary>
        /// Slot 0 is reserved as a header: its NextById holds Count and its NextByName holds
        /// HighWaterMark, so real items live at indexes 1 through HighWaterMark and a link value of
        /// 0 always means "end of chain".
        /// </summary>
        private Node[] _nodes;

        /// <summary>
        /// Initializes a new instance of the <see cref="NameIndexedLookup&lt;T&gt;"/> class
        /// with the specified initial capacity.
        /// </summary>
        /// <param name="capacity">The initial capacity.</param>
        public NameIndexedLookup(int capacity = DefaultCollectionSize)
        {
            // Zero or negative capacity is treated as a request for the default rather than
            // rejected.
            if (capacity < 1) { capacity = DefaultCollectionSize; }

            this._idBuckets = new Buckets<Guid>(DictionaryHelper.GetNumBuckets(capacity)); // initialize new hashtable
            this._nameBuckets = new Buckets<string>(DictionaryHelper.GetNumBuckets(capacity)); // initialize new hashtable
            // One extra slot because index 0 is the header node; a capacity of 16 gives an array
            // of 17.
            this._nodes = new Node[capacity + 1]; // initialize the node storage
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NameIndexedLookup&lt;T&gt;"/> class
        /// with the specified initial capacity and items.
        /// </summary>
        /// <param name="capacity">The initial capacity. If 0, no exception will be thrown.</param>
        /// <param name="items">The collection whose elements are targeted to be copied to the new lookup.</param>
        public NameIndexedLookup(int capacity, IEnumerable<T> items) : this(capacity)
        {
            if (items != null)
            {
                // items can legitimately contain duplicates
                foreach (T item in items)
                {
                    // Both duplicate checks are disabled because the source may legitimately
                    // repeat IDs or names.
                    this.AddNode(item, true, true);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NameIndexedLookup&lt;T&gt;"/> class
        /// with the specified items.
        /// </summary>
        /// <param name="items">The collection whose elements are targeted to be copied to the new lookup.</param>
        public NameIndexedLookup(IEnumerable<T> items) 
            : this(GetInitialCapacityFromItems(items), items)
        {}

        /// <summary>
        /// Number of valid nodes stored in the collection. Excludes deleted items.
        /// </summary>
        public int Count
        {
            // Count is stored in the header node so that Array.Clear in Clear() resets it to zero
            // with the rest of the storage.
            get { return _nodes[0].NextById; }
            private set { _nodes[0].NextById = value; }
        }

        /// <summary>
        /// Remove all elements from the collection and reset the capacity to its initial state.
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                _idBuckets.Clear();     // release the list referenced by each bucket
                _nameBuckets.Clear();   // release the list referenced by each bucket

                // Also zeroes the header, resetting Count and HighWaterMark to 0; the array length
                // is kept.
                Array.Clear(_nodes, 0, this._nodes.Length);  // clear out the array

                ++this._version; // invalidate the iterator if any were previously handed out
            }
        }

        /// <summary>
        /// Gets the item at the specified index. Index refers to the public index,
        /// (e.g. not including deleted items and without gaps)
        /// </summary>        
        public T this[int index]
        {
            get
            {
                lock (this)
                {
                    // Public index is zero-based without gaps; node index is public index plus
                    // one. Validation happens before Pack so an out-of-range index throws without
                    // moving nodes.
                    index = ValidateAndGetNodeIndexFromPublicIndex(index);

                    // Packing removes gaps left by freed nodes, so after it node index = public
                    // index + 1 holds exactly.
                    Pack();

                    return this._nodes[index].Value;
                }
            }
        }

        /// <summary>
        /// Sets the item at the specified index.
        /// If item is null, throws an exception.
        /// </summary>
        /// <param name="index">The index of the item to change, zero-relative</param>
        /// <param name="item">The object to store at the specified spot</param>
        /// <param name="permitDuplicateId">If true, allow adding an item
        /// with a duplicate ID to an existing item in the collection.
        /// If false, throw an exception.</param>
        /// <param name="permitDuplicateName">If true, allow adding an item
        /// with a duplicate Name to an existing item in the collection.
        /// If false, throw an exception.</param>
        public void SetItem(int index, T item, bool permitDuplicateId, bool permitDuplicateName)
        {
            lock (this)
            {
                index = ValidateAndGetNodeIndexFromPublicIndex(index);

                Pack();

                // Expanding before the slot is emptied keeps a later expansion from compacting
                // other nodes into it.
                ExpandIfNeeded();

                // The referencing nodes are looked up before the slot is emptied, because FreeNode
                // needs the predecessor in each chain to unlink this node.
                FreeNode(this._version, index, GetReferencingNodeById(index), GetReferencingNodeByName(index));

                // AddNodeAt runs its own duplicate checks after the old item is gone, so replacing
                // an item with one sharing its ID or name does not conflict with itself.
                AddNodeAt(item, index, permitDuplicateId, permitDuplicateName);
            }
        }

        /// <summary>
        /// Swaps the two nodes, preserving all links so relative indexes and other relationships are not changed.
        /// </summary>
        /// <param name="firstIndex">The index of the first item to swap, not including deleted items</param>
        /// <param name="secondIndex">The index of the second item to swap, not including deleted items</param>
        public void SwapItems(int firstIndex, int secondIndex)
        {
            lock (this)
            {
                firstIndex = ValidateAndGetNodeIndexFromPublicIndex(firstIndex);
                secondIndex = ValidateAndGetNodeIndexFromPublicIndex(secondIndex);

                // Pack can invalidate the buckets; the GetReferencingNode helpers then return 0
                // and the relinking below only writes into buckets that are themselves awaiting
                // rebuild.
                Pack();     // avoid swapping a deleted node

                // All four predecessors must be read before any link changes, since the walks
                // below depend on the current chains.
                int refByIdFirstIndex = GetReferencingNodeById(firstIndex);
                int refByNameFirstIndex = GetReferencingNodeByName(firstIndex);
                int refByIdSecondIndex = GetReferencingNodeById(secondIndex);
                int refByNameSecondIndex = GetReferencingNodeByName(secondIndex);

                // Update the next pointers for the id-sorted and name-sorted buckets
                int tempNext = this._nodes[firstIndex].NextById;
                // If the two nodes are adjacent in a chain, copying the other's next pointer would
                // make a node point at itself; the conditional points it at its former neighbour
                // instead.
                this._nodes[firstIndex].NextById = (firstIndex == this._nodes[secondIndex].NextById) ? secondIndex : this._nodes[secondIndex].NextById;
                this._nodes[secondIndex].NextById = (secondIndex == tempNext) ? firstIndex : tempNext;
                tempNext = this._nodes[firstIndex].NextByName;
                this._nodes[firstIndex].NextByName = (firstIndex == this._nodes[secondIndex].NextByName) ? secondIndex : this._nodes[secondIndex].NextByName;
                this._nodes[secondIndex].NextByName = (secondIndex == tempNext) ? firstIndex : tempNext;

                // Point first and second at each other since they are swapping places
                if (refByIdFirstIndex == 0)
                {
                    _idBuckets.SetBucketValue(this._nodes[firstIndex].IdHash, secondIndex);
                }
                else if (refByIdFirstIndex != secondIndex)
                {
                    this._nodes[refByIdFirstIndex].NextById = secondIndex;
                }

                if (refByNameFirstIndex == 0)
                {
                    _nameBuckets.SetBucketValue(this._nodes[firstIndex].NameHash, secondIndex);
                }
                else if (refByNameFirstIndex != secondIndex)
                {
                    this._nodes[refByNameFirstIndex].NextByName = secondIndex;
                }
                if (refByIdSecondIndex == 0)
                {
                    _idBuckets.SetBucketValue(this._nodes[secondIndex].IdHash, firstIndex);
                }
                else if (refByIdSecondIndex != firstIndex)
                {
                    this._nodes[refByIdSecondIndex].NextById = firstIndex;
                }

                if (refByNameSecondIndex == 0)
                {
                    _nameBuckets.SetBucketValue(this._nodes[secondIndex].NameHash, firstIndex);
                }
                else if (refByNameSecondIndex != firstIndex)
                {
                    this._nodes[refByNameSecondIndex].NextByName = firstIndex;
                }

                // Swap all the data
                HashCode<Guid> tempIdHash = this._nodes[firstIndex].IdHash;
                HashCode<string> tempNameHash = this._nodes[firstIndex].NameHash;
                this._nodes[firstIndex].IdHash = this._nodes[secondIndex].IdHash;
                this._nodes[firstIndex].NameHash = this._nodes[secondIndex].NameHash;
                this._nodes[secondIndex].IdHash = tempIdHash;
                this._nodes[secondIndex].NameHash = tempNameHash;
                T tempNodeValue = this._nodes[firstIndex].Value;
                this._nodes[firstIndex].Value = this._nodes[secondIndex].Value;
                this._nodes[secondIndex].Value = tempNodeValue;
            }
        }

        /// <summary>
        /// Note: This sorting routine must reorganize the node data without rebuilding the collection
        ///       to maintain other links that target those node indices. To avoid unnecessary rebuilds,
        ///       the references are not updated anywhere else (buckets/id-sorted/name-sorted) and they
        ///       will continue to point to the same nodes they did pre-sort.
        /// </summary>
        /// <param name="index">The index of the first node to consider for sorting, not including deleted items</param>
        /// <param name="count">Number of nodes to sort after starting index</param>
        /// <param name="comparer">Comparer used to validate sorting.</param>
        public void Sort(int index, int count, IComparer<T> comparer)
        {
            // A null comparer falls back to Comparer<T>.Default through the shared NodeComparer.
            NodeComparer nodeComparer = (comparer == null)
                ? NodeComparer.DefaultNodeComparer
                : new NodeComparer(comparer);

            lock (this)
            {
                // Only the start index is validated; count is clamped below rather than checked.
                index = ValidateAndGetNodeIndexFromPublicIndex(index);
                Pack();     // avoid sorting or referencing deleted nodes

                // Clamps to the items from the start index to the last one.
                count = Math.Min(Count - index + 1, count);

                // Whole Node structs move, so their NextById/NextByName fields now point at the
                // wrong slots until the buckets are rebuilt.
                Array.Sort(this._nodes, index, count, nodeComparer);

                // nodes were reordered; references to indices in buckets, etc, must be rebuilt
                _idBuckets = new Buckets<Guid>();
                _nameBuckets = new Buckets<string>();
            }
        }

        /// <summary>
        /// Searches for the specified object (or one Equal to it) and returns the index of the first occurrence.
        /// </summary>
        /// <param name="item">The object to locate in the Vector&lt;T&gt;.</param>
        /// <returns>the index of the first occurrence of item in the entire Vector&lt;T&gt;, if found; otherwise, -1.</returns>
        public int IndexOf(T item)
        {
            lock (this)
            {
                // After packing, GetPublicIndexFromNodeIndex is a plain subtraction of one.
                Pack(); // We're not changing the collection, but it's most efficient to pack the indices

                int nodeIndex;
                if (TryGetLowestNodeIndex(item, out nodeIndex))
                {
                    return GetPublicIndexFromNodeIndex(nodeIndex);
                }
                return -1;
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the collection.
        /// </summary>
        /// <param name="item">The object to remove from the collection.</param>
        /// <returns>true if item was successfully removed from the collection; otherwise, false. This method also returns false if item is not found in the collection.</returns>
        public bool Remove(T item)
        {
            lock (this)
            {
                int nodeIndex;
                // The match is the lowest node index holding an equal item, which after a Pack is
                // the first occurrence in public order.
                if (TryGetLowestNodeIndex(item, out nodeIndex))
                {
                    // No Pack here: freeing leaves a gap that later index-based operations
                    // compress.
                    RemoveNodeAt(nodeIndex);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Removes the object at the specified index.
        /// </summary>
        public void RemoveAt(int index)
        {
            lock (this)
            {
                index = ValidateAndGetNodeIndexFromPublicIndex(index);

                Pack();

                RemoveNodeAt(index);
            }
        }

        /// <summary>
        /// Insert the specified object into the collection at the specified index.
        /// </summary>
        /// <param name="index">index within the collection to insert the object.</param>
        /// <param name="item">The object to add to the collection.</param>
        /// <param name="permitDuplicateId">If true, allow adding an item
        /// with a duplicate ID to an existing item in the collection.
        /// If false, throw an exception.</param>
        /// <param name="permitDuplicateName">If true, allow adding an item
        /// with a duplicate Name to an existing item in the collection.
        /// If false, throw an exception.</param>
        /// <returns>the collection itself (to allow method chaining)</returns> 
        /// <remarks>
        /// This overload allows the caller to validate the result if desired,
        /// and to chain calls such as lookup.Insert(0, item, perm, perm).AddNode(otherItem, perm, perm);
        /// </remarks>
        public IWritableNameIndexedLookup<T> Insert(int index, T item, bool permitDuplicateId, bool permitDuplicateName)
        {
            lock (this)
            {
                // Inserting at Count appends, which avoids shifting and keeps the buckets valid.
                if (index == this.Count)
                    return Add(item, permitDuplicateId, permitDuplicateName);

                index = ValidateAndGetNodeIndexFromPublicIndex(index);

                // validate insert before doing any work
                HashCode<Guid> idHash;
                HashCode<string> nameHash;
                // Duplicate checks run before any node moves, so a rejected insert leaves the
                // collection unchanged.
                ValidateAdd(item, permitDuplicateId, permitDuplicateName, out idHash, out nameHash);

                // Expand already compacts into a larger array, so Pack is only needed when no
                // expansion happened.
                if (!ExpandIfNeeded())
                {
                    Pack(); // not expanding, but still need to pack to move the move the nodes for an insert
                }

                // Shifts the nodes from index through the last used slot up by one. For Count 3
                // and index 2 this is 3 + 1 - 2 = 2 nodes, slots 2..3 moving to 3..4.
                int nodesToShift = Count + 1 - index;  // Count has not been updated yet, so we need to add one to it
                Array.Copy(this._nodes, index, this._nodes, index + 1, nodesToShift);

                // Count is raised here and again by WriteNodeAt; FreeNode in between lowers it
                // once, giving a net gain of one.
                ++Count;

                // NameIndexedLookup<T> is naturally sorted by object index, and this insert uses the host collection's object
                // index, which means that bucketed references for higher nodes are now off by one.
                ++HighWaterMark;

                // invalidate id and name buckets, but leave the node refs so we can reference them when we rebuild
                _idBuckets = new Buckets<Guid>();
                _nameBuckets = new Buckets<string>();

                // The target slot still holds a copy of the node that moved up; FreeNode clears
                // it, and with the buckets awaiting rebuild it does not touch any chain.
                FreeNode(this._version, index, 0, 0);
                // Uses the current version because FreeNode just bumped it.
                WriteNodeAt(this._version, index, item, idHash, nameHash);
            }

            return this; // to allow method chaining
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="item">The object to add.</param>
        /// <param name="permitDuplicateId">If true, allow adding an item
        /// with a duplicate ID to an existing item in the collection.
        /// If false, throw an exception.</param>
        /// <param name="permitDuplicateName">If true, allow adding an item
        /// with a duplicate Name to an existing item in the collection.
        /// If false, throw an exception.</param>
        /// <returns>the collection itself (to allow method chaining)</returns>
        /// <remarks>
        /// This overload allows the caller chain method calls such as lookup.Add(item, perm, perm).Add(otherItem, perm, perm);
        /// </remarks>
        public IWritableNameIndexedLookup<T> Add(T item, bool permitDuplicateId, bool permitDuplicateName)
        {
            lock (this)
            {
                AddNode(item, permitDuplicateId, permitDuplicateName);
            }

            return this; // to allow method chaining
        }

        /// <summary>
        /// Updates the name bucket to ensure that all item name lookups succeed
        /// </summary>
        /// <returns>true, if the name index was invalid</returns>
        /// <remarks>Should only be used by AFObject.UpdateInternalCollections. 
        /// Required callers hold a lock on the owning AFNamedCollectionList </remarks>
        public bool UpdateNameIndex()
        {
            lock (this)
            {
                bool invalidated = false;
                // update all the NameHashes for the items in the tree
                for (int i = 1; i <= this.HighWaterMark; i++)
                {
                    if (_nodes[i].Value != null)
                    {
                        // Uses the same case-insensitive comparer as lookups, so a change only in
                        // letter case yields the same hash and no invalidation.
                        int nameHash = NameEqualityComparer.GetHashCode(_nodes[i].Value.Name);
                        if (nameHash != _nodes[i].NameHash.Value)
                        {
                            invalidated = true;
                            this._nodes[i].NameHash = new HashCode<string>(nameHash);
                        }
                    }
                }
                if (invalidated)
                {
                    // Chains are not patched node by node; the whole name index is rebuilt on next
                    // use.
                    InvalidateNameIndex();
                }
                return invalidated;
            }
        }

        /// <summary>
        /// Invalidates the name index, forcing rebuild next time
        /// </summary>
        public void InvalidateNameIndex()
        {
            lock (this)
            {
                _nameBuckets = new Buckets<string>();
            }
        }

        #region Public Lookups

        /// <summary>
        /// Update the item's key for lookups
        /// </summary>
        /// <param name="item">The item being updated</param>
        public void UpdateNameKey(T item)
        {
            // Recomputes from the item's current Name; the item must already be in the collection,
            // since it is found through its ID.
            HashCode<string> newNameHash = GetNameHash(item.Name);

            SetNameKey(item, newNameHash);
        }

        /// <summary>
        /// Sets the key value for an item.
        /// </summary>
        /// <param name="item">The item being updated</param>
        /// <param name="newKey">The new key value</param>
        public void SetNameKey(T item, string newKey)
        {
            HashCode<string> newNameHash = GetNameHash(newKey);

            SetNameKey(item, newNameHash);
        }

        /// <summary>
        /// Check if ID exists and return object matching ID
        /// </summary>
        /// <param name="key">ID of item desired</param>
        /// <param name="returnDeletedItems">If true, include deleted items in the search,
        /// otherwise they are ignored</param>
        /// <param name="value">Matching value, or default(T)</param>
        /// <returns>True if a non-deleted item was found</returns>
        public bool TryGetValue(Guid key, bool returnDeletedItems, out T value)
        {
            HashCode<Guid> idHash;
            return TryGetValue(key, returnDeletedItems, out idHash, out value);
        }

        /// <summary>
        /// Check if Name exists and return object matching Name
        /// </summary>
        /// <param name="key">Name of item desired</param>
        /// <param name="returnDeletedItems">If true, include deleted items in the search,
        /// otherwise they are ignored</param>
        /// <param name="value">Matching value, or default(T)</param>
        /// <returns>True if a non-deleted item was found</returns>
        public bool TryGetValue(string key, bool returnDeletedItems, out T value)
        {
            HashCode<string> nameHash;
            return TryGetValue(key, returnDeletedItems, out nameHash, out value);
        }

        /// <summary>
        /// Call this if your IAFNamedObject type has a key that can change to update internal references.
        /// 
        /// Checks if the hash value changed and if so just updates the affected references.
        /// </summary>
        public void ChangeIdKey(T item, Guid oldId, Guid newId)
        {
            // Start get new Id hash
            var newIdHash = GetIdHash(newId);

            lock (this)
            {
                // The chain is found from the old ID's hash, so this must be called with the ID
                // the item was stored under.
                int nodeIndex = IdBuckets.GetBucketValue(GetIdHash(oldId));
                int lastNodeIndex = 0;
                Node[] nodes = this._nodes;
                int numberOfNodes = 0;

                while (nodeIndex != 0)
                {
                    // Every node in the chain holding this item is updated, so duplicates of the
                    // same item are all moved.
                    if (nodes[nodeIndex].Value.Equals(item))
                    {
                        // This is the index of the item in the collection that we need to deal with
                        if (!this._idBuckets.NeedsRebuild && (newIdHash.Value != this._nodes[nodeIndex].IdHash.Value))
                        {
                            // Do NOT rebuild just because the hash changed! Update just the linked lists (without doing a rebuild).
                            if (lastNodeIndex != 0)
                            {
                                // Unlinks the node from the old chain, then pushes it at the head
                                // of the new chain.
                                this._nodes[lastNodeIndex].NextById = this._nodes[nodeIndex].NextById;
                            }
                            else
                            {
                                _idBuckets.SetBucketValue(this._nodes[nodeIndex].IdHash, this._nodes[nodeIndex].NextById);
                            }

                            this._nodes[nodeIndex].NextById = _idBuckets.GetBucketValue(newIdHash);
                            _idBuckets.SetBucketValue(newIdHash, nodeIndex);
                        }

                        // Regardless of rebuild, update the object's reference to its (new) hashvalue
                        this._nodes[nodeIndex].IdHash = newIdHash;
                    }

                    // only the node index and the hash are currently being rebuilt. the next item is the next item in the hash list, *not* the next node index
                    lastNodeIndex = nodeIndex;
                    // After a move this follows the node's new link, so the walk continues into
                    // the new chain.
                    nodeIndex = nodes[nodeIndex].NextById;

                    // check if we are running more iterations than there are possible hash entries
                    ++numberOfNodes;
                    // More steps than there are slots means the chain loops, so the walk stops
                    // with an error instead of spinning forever.
                    if (numberOfNodes > nodes.Length)
                    {
                        throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_LookupTerminated);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves an enumerator to iterate over the collection.
        /// </summary>
        /// <returns>An enumerator to iterate over the collection and return values.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Version is captured once; any later mutation makes the next yield throw.
            var version = ReadVersion();
            // The array reference is captured so an Expand during enumeration does not swap
            // storage under the loop.
            Node[] nodes = this._nodes;
            int endBound = this.HighWaterMark + 1;
            // Starts at 0, but the header slot has no Value, so it is never yielded.
            for (int i = 0; i < endBound; ++i)
            {
                T value = nodes[i].Value;
                if (null != value)
                {
                    // Checked before each yield, so a change between items is reported on the next
                    // MoveNext.
                    ValidateVersion(version);
                    yield return value;
                }
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Retrieves an enumerator to iterate over the collection.
        /// </summary>
        /// <returns>An enumerator to iterate over the collection and return values.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion       

        #region Private Helpers

        private Buckets<Guid> IdBuckets
        {
            get
            {
                // don't duplicate lazy creation work by locking on creation operation
                var bucketRef = this._idBuckets;
                // Double-checked: the unlocked read serves the common case, and the recheck under
                // the lock stops two threads from both rebuilding.
                if (bucketRef.NeedsRebuild)
                {
                    lock (this)
                    {
                        if (this._idBuckets.NeedsRebuild)
                        {
                            // Rebuilds both indexes together, since the chains of each are
                            // recomputed from the same scan.
                            this.RebuildAllBuckets();
                        }

                        bucketRef = this._idBuckets;
                    }
                }

                return bucketRef;
            }
        }

        private Buckets<string> NameBuckets
        {
            get
            {
                // don't duplicate lazy creation work by locking on creation operation
                var bucketRef = this._nameBuckets;
                if (bucketRef.NeedsRebuild)
                {
                    lock (this)
                    {
                        if (this._nameBuckets.NeedsRebuild)
                        {
                            this.RebuildAllBuckets();
                        }

                        bucketRef = this._nameBuckets;
                    }
                }

                return bucketRef;
            }
        }

        /// <summary>
        /// Used as the starting capacity so loading a known-size collection avoids repeated
        /// expansion; a null or unsized source falls back to the default.
        /// </summary>
        private static int GetInitialCapacityFromItems(IEnumerable<T> items)
        {
            var itemsGeneric = items as ICollection<T>;
            if (itemsGeneric != null)
            {
                return itemsGeneric.Count;
            }

            var itemsNotGeneric = items as System.Collections.ICollection;
            if (itemsNotGeneric != null)
            {
                return itemsNotGeneric.Count;
            }

            var itemsReadOnly = items as IReadOnlyCollection<T>;
            if (itemsReadOnly != null)
            {
                return itemsReadOnly.Count;
            }

            return DefaultCollectionSize;
        }

        private static int GetPublicIndexFromNodeIndex(int nodeIndex)
        {
            return nodeIndex - 1;
        }

        /// <summary>
        /// Throws for any index outside 0..Count-1, including every index when the collection is
        /// empty.
        /// </summary>
        private int ValidateAndGetNodeIndexFromPublicIndex(int publicIndex)
        {
            if (publicIndex < 0 || publicIndex >= Count)
            {
                throw new IndexOutOfRangeException();                
            }

            return publicIndex + 1;
        }

        private static HashCode<Guid> GetIdHash(Guid id)
        {
            return new HashCode<Guid>(EqualityComparer.GetHashCode(id));
        }

        private static HashCode<string> GetNameHash(string name)
        {
            return new HashCode<string>(NameEqualityComparer.GetHashCode(name));
        }

        private void SetNameKey(T item, HashCode<string> newNameHash)
        {
            lock (this)
            {
                // The item is located through its ID chain, so its ID must match the ID it was
                // stored under.
                int nodeIndex = this.IdBuckets.GetBucketValue(GetIdHash(item.ID));
                int numberOfNodes = 0;
                Node[] nodes = this._nodes;

                while (nodeIndex != 0)
                {
                    if (nodes[nodeIndex].Value.Equals(item))
                    {
                        // This is the index of the item in the collection that we need to deal with
                        if (!this._nameBuckets.NeedsRebuild && (newNameHash.Value != this._nodes[nodeIndex].NameHash.Value))
                        {
                            // Predecessor must be found before NextByName is overwritten below.
                            int refByName = GetReferencingNodeByName(nodeIndex);

                            // Do not rebuild just because the hash value changed! Update just the linked lists without doing a rebuild.
                            if (refByName != 0)
                            {
                                this._nodes[refByName].NextByName = this._nodes[nodeIndex].NextByName;
                            }
                            else
                            {
                                this._nameBuckets.SetBucketValue(this._nodes[nodeIndex].NameHash, this._nodes[nodeIndex].NextByName);
                            }

                            this._nodes[nodeIndex].NextByName = this._nameBuckets.GetBucketValue(newNameHash);
                            this._nameBuckets.SetBucketValue(newNameHash, nodeIndex);
                        }

                        // Regardless of rebuild, update the object's reference to its (new) hashvalue
                        this._nodes[nodeIndex].NameHash = newNameHash;
                    }

                    // only the node index and the hash are currently being rebuilt. the next item is the next item in the hash list, *not* the next node index
                    nodeIndex = nodes[nodeIndex].NextById;

                    // check if we are running more iterations than there are possible hash entries
                    ++numberOfNodes;
                    if (numberOfNodes > nodes.Length)
                    {
                        throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_LookupTerminated);
                    }
                }
            }
        }

        private bool ExpandIfNeeded()
        {
            // Full when the highest used slot is the last one, even if gaps below could be reused.
            if (this.HighWaterMark == this._nodes.Length - 1)
            {
                this.Expand();
                return true;
            }

            return false;
        }

        private void Expand()
        {
            // Roughly doubles the usable capacity: an array of 17 (16 usable) becomes 32 usable
            // slots in an array of 33.
            int targetColSize = (_nodes.Length * 2) - 2;

            Node[] newNodes = new Node[targetColSize + 1]; // reserve index 0
            Buckets<Guid> idBuckets = new Buckets<Guid>(DictionaryHelper.GetNumBuckets(targetColSize));   // allow some wiggle room in size
            Buckets<string> nameBuckets = new Buckets<string>(DictionaryHelper.GetNumBuckets(targetColSize));   // allow some wiggle room in size

            int newHighWaterMark;
            // Copies only live nodes, closing gaps, so the returned high water mark equals the
            // number of items.
            TryCompressNodes(_nodes, newNodes, out newHighWaterMark);

            // The bound is the old array length, which covers every slot the compressed nodes can
            // occupy.
            RebuildBuckets(newNodes, this._nodes.Length, idBuckets, nameBuckets);

            // Count is read before the swap because it lives in the old array's header, which was
            // not copied.
            int previousCount = this.Count;

            this._nodes = newNodes;
            this._idBuckets = idBuckets;
            this._nameBuckets = nameBuckets;
            this.HighWaterMark = newHighWaterMark;  // ensure the high water mark is updated
            this.Count = previousCount;             // restore the previous count

            // The storage array changed, so outstanding enumerators are invalidated.
            ++this._version;
        }

        private static int GetIdBucketCapacity(int minSize)
        {
            return Math.Max(minSize, DictionaryHelper.GetNumBuckets(minSize));
        }

        private static int GetNameBucketCapacity(int minSize)
        {
            return Math.Max(minSize, DictionaryHelper.GetNumBuckets(minSize));
        }

        private void Pack()
        {
            // if there are no gaps to compress, then we have nothing to do
            if (this.Count == this.HighWaterMark)
            {
                return;
            }

            int newHighWaterMark;
            // In-place compaction is valid because nodes only move to lower indexes, which
            // Array.Copy handles even with overlapping ranges.
            if (TryCompressNodes(_nodes, _nodes, out newHighWaterMark))
            {
                // Moved nodes break every chain link, so both indexes must be rebuilt.
                _idBuckets = new Buckets<Guid>();     // invalidate buckets
                _nameBuckets = new Buckets<string>(); // invalidate buckets
            }
            // ensure the high water mark is updated
            this.HighWaterMark = newHighWaterMark;  
        }

        /// <summary>
        /// Moves each run of live nodes down to close gaps, preserving order. For slots 1..5
        /// holding A,_,B,C,_ the result is A,B,C in 1..3 with highest index 3. Returns true only
        /// when something was copied.
        /// </summary>
        private static bool TryCompressNodes(Node[] originalNodes, Node[] targetNodes, out int highestUsedIndex)
        {
            bool compressed = false;
            int newNodeIndex = 1;

            // Use an incrementing, non-negative integer to track the starting index of a block
            int blockStart = -1;

            for (int i = 1; i < originalNodes.Length; i++)
            {
                if (originalNodes[i].Value == null)
                {
                    // if we have a value block to process, do it now
                    if (blockStart > 0)
                    {
                        int blockLength = i - blockStart;
                        // A run already at its final place needs no copy when compacting in place;
                        // into a new array every run is copied.
                        if (newNodeIndex != blockStart || originalNodes != targetNodes)
                        {
                            compressed = true;
                            Array.Copy(originalNodes, blockStart, targetNodes, newNodeIndex, blockLength);
                        }

                        newNodeIndex += blockLength;
                        blockStart = -1;
                    }
                }
                else if (blockStart == -1)
                {
                    // we found a new block of active nodes, so mark the start and keep going
                    blockStart = i;
                }
            }

            // Finally, copy whatever is left in the original collection (if there is anything left)
            if (blockStart > 0)
            {
                // The trailing run extends to the array end.
                int numNodes = originalNodes.Length - blockStart;
                if (newNodeIndex != blockStart || originalNodes != targetNodes)
                {
                    compressed = true;
                    Array.Copy(originalNodes, blockStart, targetNodes, newNodeIndex, numNodes);
                }
                newNodeIndex += numNodes;
            }

            // if we're compressing in place and there are empty nodes at the end, let's clean up this array
            if (originalNodes == targetNodes && newNodeIndex != originalNodes.Length)
            {
                Array.Clear(targetNodes, newNodeIndex, originalNodes.Length - newNodeIndex);
            }

            // the new array is one element longer that needed, since we finish the loop before checking again
            highestUsedIndex = newNodeIndex - 1;

            return compressed;
        }

        private void RebuildAllBuckets()
        {
            Buckets<Guid> idBuckets = _idBuckets;
            Buckets<string> nameBuckets = _nameBuckets;
            // The fields are set to invalid buckets during the rebuild, so a reader racing in sees
            // NeedsRebuild rather than a half-filled table.
            this._idBuckets = new Buckets<Guid>();     // just return a new, invalidated bucket in case this wasn't an an initial creation
            this._nameBuckets = new Buckets<string>(); // just return a new, invalidated bucket in case this wasn't an an initial creation

            // Determine the bucket size required and create the buckets
            if (idBuckets.NeedsRebuild)
            {
                // Hashtable not created. Create the bucket list.
                idBuckets = new Buckets<Guid>(DictionaryHelper.GetNumBuckets(this._nodes.Length - 1));
            }
            else
            {
                // Hash Table already created. Clear hash keys--prepare to rebuild properly.
                idBuckets.Clear();
            }

            if (nameBuckets.NeedsRebuild)
            {
                // Hashtable not created. Create the bucket list.
                nameBuckets = new Buckets<string>(DictionaryHelper.GetNumBuckets(this._nodes.Length - 1));
            }
            else
            {
                // Hash Table already created. Clear hash keys--prepare to rebuild properly.
                nameBuckets.Clear();
            }

            // Each node is pushed at the head of its chain, so after the scan chains list nodes
            // from highest index to lowest.
            RebuildBuckets(this._nodes, this._nodes.Length, idBuckets, nameBuckets);

            // Signal that the buckets are ready to use
            this._idBuckets = idBuckets;
            this._nameBuckets = nameBuckets;
        }

        /// <summary>
        /// Assumes every chain starts empty, since each node's next link is overwritten with the
        /// current head of its bucket.
        /// </summary>
        private static void RebuildBuckets(Node[] nodes, int upperNodeBound, Buckets<Guid> idBuckets, Buckets<string> nameBuckets)
        {
            // We cannot have any deleted items. So just start at the beginning and scan the list
            // sequentially. Since we do not have any gaps, the work should be relatively short.
            for (int nodeIndex = 1; nodeIndex < upperNodeBound; nodeIndex++)
            {
                if (nodes[nodeIndex].Value != null)
                {
                    nodes[nodeIndex].NextById = idBuckets.GetBucketValue(nodes[nodeIndex].IdHash);
                    idBuckets.SetBucketValue(nodes[nodeIndex].IdHash, nodeIndex);

                    nodes[nodeIndex].NextByName = nameBuckets.GetBucketValue(nodes[nodeIndex].NameHash);
                    nameBuckets.SetBucketValue(nodes[nodeIndex].NameHash, nodeIndex);
                }
            }
        }

        private int HighWaterMark
        {
            // High water mark is the highest slot ever filled that is still occupied; it sits in
            // the header so Clear resets it too.
            get { return _nodes[0].NextByName; }
            set { this._nodes[0].NextByName = value; }
        }

        private int ReadVersion()
        {
            return this._version;
        }

        /// <summary>
        /// Guards writes against a version change since the caller read it.
        /// </summary>
        private void ValidateVersionBeforeComittingChange(int version)
        {
            if (version != this._version)
            {
                throw new InvalidOperationException(Properties.Resources.ERR_CollectionChanged_Write);
            }
        }

        private void ValidateVersion(int version)
        {
            if (version != ReadVersion())
            {
                throw new InvalidOperationException(Properties.Resources.ERR_CollectionChanged_Read);
            }
        }

        /// <summary>
        /// Returns the node before this one in its ID chain, or 0 when the node is the chain head
        /// or the ID index is awaiting rebuild.
        /// </summary>
        private int GetReferencingNodeById(int nodeIndex)
        {
            // id references will already be validated. if the buckets need to be rebuilt, just treat it as
            // though the node doesn't have a referencing count
            if (_idBuckets.NeedsRebuild)
                return 0;

            int referenceIndex = _idBuckets.GetBucketValue(_nodes[nodeIndex].IdHash);
            if (referenceIndex == nodeIndex)
            {
                return 0;
            }
            else
            {
                int safeCount = 0;
                while (true)
                {
                    int nextReferenceIndex = this._nodes[referenceIndex].NextById;
                    if (nextReferenceIndex == 0)
                    {
                        // Reaching the end of the chain without finding the node means the links
                        // and buckets disagree.
                        throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_NodeNotReferenced);
                    }

                    if (nextReferenceIndex == nodeIndex)
                    {
                        return referenceIndex;
                    }

                    referenceIndex = nextReferenceIndex;

                    // check if we are running more iterations than there are possible nodes
                    ++safeCount;
                    // A chain cannot be longer than the array, so exceeding it means a cycle.
                    if (safeCount > this._nodes.Length)
                    {
                        throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_LookupTerminated);
                    }
                }
            }
        }

        /// <summary>
        /// Name-index counterpart of GetReferencingNodeById, with the same return rules.
        /// </summary>
        private int GetReferencingNodeByName(int nodeIndex)
        {
            // name references will already be validated. if the buckets need to be rebuilt, just treat it as
            // though the node doesn't have a referencing count
            if (_nameBuckets.NeedsRebuild)
                return 0;

            int referenceIndex = _nameBuckets.GetBucketValue(_nodes[nodeIndex].NameHash);
            if (referenceIndex == nodeIndex)
            {
                return 0;
            }
            else
            {
                int safeCount = 0;
                while (true)
                {
                    int nextReferenceIndex = this._nodes[referenceIndex].NextByName;
                    if (nextReferenceIndex == 0)
                    {
                        throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_NodeNotReferenced);
                    }

                    if (nextReferenceIndex == nodeIndex)
                    {
                        return referenceIndex;
                    }

                    referenceIndex = nextReferenceIndex;

                    // check if we are running more iterations than there are possible nodes
                    ++safeCount;
                    if (safeCount > this._nodes.Length)
                    {
                        throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_LookupTerminated);
                    }
                }
            }
        }

        /// <summary>
        /// Reports the chain predecessor so a removal can unlink the node without a second walk.
        /// </summary>
        private bool TryGetNode(int version, Guid key, HashCode<Guid> idhash, out int referencingNode, out int nodeIndex, out T value)
        {
            // Start get initial index
            nodeIndex = IdBuckets.GetBucketValue(idhash);

            Node[] nodes = this._nodes;
            int numberOfNodes = 0;
            referencingNode = 0;

            while (nodeIndex != 0)
            {
                // Comparing the stored hash first skips the key comparison for bucket collisions
                // between different hashes.
                if (nodes[nodeIndex].IdHash.Value == idhash.Value)
                {
                    T candidateValue = nodes[nodeIndex].Value;
                    if (key.Equals(candidateValue.ID))
                    {
                        value = candidateValue;
                        return true;
                    }
                }

                referencingNode = nodeIndex;
                nodeIndex = nodes[nodeIndex].NextById;
                ++numberOfNodes;
                if (numberOfNodes > nodes.Length)
                {
                    // A version change explains a bad chain as concurrent modification and throws
                    // that error instead.
                    ValidateVersion(version);

                    throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_LookupTerminated);
                }
            }

            value = default(T);
            return false;
        }

        private bool TryGetNode(int version, string key, HashCode<string> nameHash, out int referencingNode, out int nodeIndex, out T value)
        {
            // Start get initial index
            nodeIndex = NameBuckets.GetBucketValue(nameHash);

            Node[] nodes = this._nodes;
            int numberOfNodes = 0;
            referencingNode = 0;

            while (nodeIndex != 0)
            {
                if (nodes[nodeIndex].NameHash.Value == nameHash.Value)
                {
                    T candidateValue = nodes[nodeIndex].Value;
                    if (NameEqualityComparer.Equals(key, candidateValue.Name))
                    {
                        value = candidateValue;
                        return true;
                    }
                }

                referencingNode = nodeIndex;
                nodeIndex = nodes[nodeIndex].NextByName;
                ++numberOfNodes;
                if (numberOfNodes > nodes.Length)
                {
                    ValidateVersion(version);

                    throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_LookupTerminated);
                }
            }

            value = default(T);
            return false;
        }

        private bool TryGetValue(Guid key, bool returnDeletedItems, out HashCode<Guid> idHash, out T value)
        {
            // The hash is returned so callers such as ValidateAdd can reuse it.
            idHash = GetIdHash(key);    // send out idHash and cache-this calculation
            int nodeIndex = IdBuckets.GetBucketValue(idHash);
            int numberOfNodes = 0;

            Node[] nodes = this._nodes;

            while (nodeIndex != 0)
            {
                if (nodes[nodeIndex].IdHash.Value == idHash.Value)
                {
                    value = nodes[nodeIndex].Value;

                    // check the possibilities quickly, fall through to collect the next value if we miss any
                    if (key.Equals(value.ID) && (returnDeletedItems || !value.IsDeleted))
                    {
                        return true;
                    }
                }

                nodeIndex = nodes[nodeIndex].NextById;

                // check if we are running more iterations than there are possible hash entries
                ++numberOfNodes;
                if (numberOfNodes > nodes.Length)
                {
                    throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_LookupTerminated);
                }
            }

            value = default(T);
            return false;

        }

        private bool TryGetValue(string key, bool returnDeletedItems, out HashCode<string> nameHash, out T value)
        {
            // Name hashing is case-insensitive, so "Pump" and "PUMP" land in the same chain and
            // compare equal.
            nameHash = GetNameHash(key);    // send out idHash and cache-this calculation
            int nodeIndex = NameBuckets.GetBucketValue(nameHash);
            int numberOfNodes = 0;

            Node[] nodes = this._nodes;

            while (nodeIndex != 0)
            {
                if (nodes[nodeIndex].NameHash.Value == nameHash.Value)
                {
                    value = nodes[nodeIndex].Value;

                    // check the possibilities quickly, fall through to collect the next value if we miss any
                    if (NameEqualityComparer.Equals(key, value.Name) && (returnDeletedItems || !value.IsDeleted))
                    {
                        return true;
                    }
                }

                nodeIndex = nodes[nodeIndex].NextByName;

                // check if we are running more iterations than there are possible hash entries
                ++numberOfNodes;
                if (numberOfNodes > nodes.Length)
                {
                    throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_LookupTerminated);
                }
            }

            value = default(T);
            return false;
        }

        private void AddNode(T newValue, bool permitDuplicateId, bool permitDuplicateName)
        {
            // Appends after the highest used slot, so gaps below it are not reused until a Pack.
            AddNodeAt(newValue, this.HighWaterMark + 1, permitDuplicateId, permitDuplicateName);
        }

        private void AddNodeAt(T newValue, int nodeIndex, bool permitDuplicateId, bool permitDuplicateName)
        {
            // Expanding first keeps nodeIndex within the array; with HighWaterMark at the last
            // slot, HighWaterMark + 1 would overflow it.
            ExpandIfNeeded();

            // The version is read after any expansion, since Expand bumps it.
            int version = ReadVersion();
            HashCode<Guid> idHash;
            HashCode<string> nameHash;
            ValidateAdd(newValue, permitDuplicateId, permitDuplicateName, out idHash, out nameHash);

            WriteNodeAt(version, nodeIndex, newValue, idHash, nameHash);
        }


        private void ValidateAdd(T newValue, bool permitDuplicateId, bool permitDuplicateName, out HashCode<Guid> idHash, out HashCode<string> nameHash)
        {
            T temp;

            // Only non-deleted items count as duplicates; a deleted item with the same ID does not
            // block the add.
            if (!permitDuplicateId &&
                TryGetValue(newValue.ID, false, out idHash, out temp))
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_KEY_ALREADY_EXISTS, new object[] { newValue.FriendlyName(true, false), newValue.ID }));
            }
            // Recomputed because the out value is only set when the check above runs.
            idHash = GetIdHash(newValue.ID);

            if (!permitDuplicateName &&
                TryGetValue(newValue.Name, false, out nameHash, out temp))
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_KEY_ALREADY_EXISTS, new object[] { newValue.FriendlyName(true, false), newValue.Name }));
            }
            nameHash = GetNameHash(newValue.Name);
        }

        private void WriteNodeAt(int version, int nodeIndex, T newValue, HashCode<Guid> idHash, HashCode<string> nameHash)
        {
            ValidateVersionBeforeComittingChange(version);

            // Refuses to overwrite a live slot; callers must free it first.
            if (this._nodes[nodeIndex].Value != null)
            {
                throw new InvalidOperationException(Properties.Resources.ERR_CollectionItemExists);
            }

            // If the hash tables are invalidated, simply assign the index and values.
            // Don't bother rebuilding the buckets, since the rebuild procedure is pretty quick anyway.
            int idBucketValue = this._idBuckets.NeedsRebuild ? 0 : this._idBuckets.GetBucketValue(idHash);
            int nameBucketValue = this._nameBuckets.NeedsRebuild ? 0 : this._nameBuckets.GetBucketValue(nameHash);

            this._nodes[nodeIndex].IdHash = idHash;
            this._nodes[nodeIndex].NextById = idBucketValue;
            this._nodes[nodeIndex].NameHash = nameHash;
            this._nodes[nodeIndex].NextByName = nameBucketValue;
            this._nodes[nodeIndex].Value = newValue;

            // The new node becomes the head of both chains.
            this._idBuckets.SetBucketValue(idHash, nodeIndex);
            this._nameBuckets.SetBucketValue(nameHash, nodeIndex);
            // Writing below the high water mark, as in SetItem or Insert, leaves it unchanged.
            if (HighWaterMark < nodeIndex)
            {
                HighWaterMark = nodeIndex;
            }

            ++this.Count;
            ++this._version;
        }

        private bool TryGetLowestNodeIndex(T item, out int nodeIndex)
        {
            Node[] nodes = this._nodes;

            // If the buckets are invalidated, anything they found would no longer be valid.
            // Just check each filled node to see if it's a match
            if (this._idBuckets.NeedsRebuild)
            {
                // A linear scan in index order, so the first hit is already the lowest index.
                for (int n = 1; n <= HighWaterMark; ++n)
                {
                    if (nodes[n].Value != null && item.Equals(nodes[n].Value))
                    {
                        nodeIndex = n;
                        return true;
                    }
                }
                nodeIndex = -1;
                return false;
            }
            else
            {
                nodeIndex = IdBuckets.GetBucketValue(GetIdHash(item.ID));
                int lowestNode = -1;
                int numberOfNodes = 0;

                while (nodeIndex != 0)
                {
                    if (nodes[nodeIndex].Value.Equals(item))
                    {
                        // Chains run from higher to lower indexes after a rebuild but not after
                        // incremental adds, so the whole chain is scanned for the minimum.
                        if (lowestNode == -1 || nodeIndex < lowestNode)
                        {
                            lowestNode = nodeIndex;
                        }
                    }

                    nodeIndex = nodes[nodeIndex].NextById;
                    ++numberOfNodes;
                    if (numberOfNodes > nodes.Length)
                    {
                        throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_LookupTerminated);
                    }
                }

                nodeIndex = lowestNode;
                return nodeIndex != -1;
            }
        }

        private void RemoveNodeAt(int nodeIndex)
        {
            // Predecessors are found before the slot is emptied, as FreeNode needs them to unlink.
            FreeNode(this._version, nodeIndex, GetReferencingNodeById(nodeIndex), GetReferencingNodeByName(nodeIndex));
        }

        private bool TryRemoveNode(Guid key, out T removedValue)
        {
            int version = ReadVersion();
            HashCode<Guid> idHash = GetIdHash(key);

            int referencingNodeById;
            int nodeIndex;

            if (!TryGetNode(version, key, idHash, out referencingNodeById, out nodeIndex, out removedValue))
            {
                return false;
            }

            // duplicated work validating inside FreeNode, but less confusing to do all looking before any writing
            HashCode<string> nameHash = GetNameHash(removedValue.Name);

            int referencingNodeByName;
            int nodeIndexByName;
            // Looks the same node up through the name index to confirm both indexes agree before
            // anything is written.
            if (!TryGetNode(version, removedValue.Name, nameHash, out referencingNodeByName, out nodeIndexByName, out removedValue))
            {
                throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_SecondIndexLookupFailed);
            }

            // Both lookups must land on the same slot; otherwise duplicates or stale links would
            // free the wrong node.
            if (nodeIndex != nodeIndexByName)
            {
                throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_SecondIndexLookupConflicts);
            }

            FreeNode(version, nodeIndex, referencingNodeById, referencingNodeByName);

            return true;
        }

        private bool TryRemoveNode(string key, out T removedValue)
        {
            int version = ReadVersion();
            HashCode<string> nameHash = GetNameHash(key);

            int referencingNodeByName;
            int nodeIndex;

            if (!TryGetNode(version, key, nameHash, out referencingNodeByName, out nodeIndex, out removedValue))
            {
                return false;
            }

            // duplicated work validating inside FreeNode, but less confusing to do all looking before any writing
            HashCode<Guid> idHash = GetIdHash(removedValue.ID);

            int referencingNodeById;
            int nodeIndexById;
            // Mirror of the ID-keyed removal: the second index must find the same slot.
            if (!TryGetNode(version, removedValue.ID, idHash, out referencingNodeById, out nodeIndexById, out removedValue))
            {
                throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_SecondIndexLookupFailed);
            }

            if (nodeIndex != nodeIndexById)
            {
                throw new InvalidOperationException(Properties.Resources.ERR_CollectionInconsistent_SecondIndexLookupConflicts);
            }

            FreeNode(version, nodeIndex, referencingNodeById, referencingNodeByName);

            return true;
        }

        private void FreeNode(int version, int nodeIndex, int referencingNodeById, int referencingNodeByName)
        {
            ValidateVersionBeforeComittingChange(version);

            // With the ID index awaiting rebuild its links are ignored, so no unlinking is needed.
            if (!_idBuckets.NeedsRebuild)
            {
                // Adjust linked-list/bucket referencing nextId value
                if (referencingNodeById != 0)
                {
                    // Bypasses the node; with no predecessor the bucket head moves to the node's
                    // successor.
                    this._nodes[referencingNodeById].NextById = this._nodes[nodeIndex].NextById;
                }
                else
                {
                    this._idBuckets.SetBucketValue(this._nodes[nodeIndex].IdHash, this._nodes[nodeIndex].NextById);
                }
            }

            if (!_nameBuckets.NeedsRebuild)
            {
                if (referencingNodeByName != 0)
                {
                    this._nodes[referencingNodeByName].NextByName = this._nodes[nodeIndex].NextByName;
                }
                else
                {
                    this._nameBuckets.SetBucketValue(this._nodes[nodeIndex].NameHash, this._nodes[nodeIndex].NextByName);
                }
            }

            // Cannot adjust next pointer without the reference anyway,
            // so just depend on the bucket update above.
            this._nodes[nodeIndex].Value = null;

            --this.Count;

            // we need to update the high watermark if the high node goes null
            // Walk backward through high nodes to find the new high watermark
            if (nodeIndex == HighWaterMark)
            {
                for (; nodeIndex > 0; nodeIndex--)
                {
                    if (this._nodes[nodeIndex].Value != null)
                        break;
                }
                HighWaterMark = nodeIndex;
            }

            // Prevent the iterator()'s work from continuing
            ++this._version; 
        }

        #endregion

    }
}
