using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using R = OSIsoft.AF.Properties.Resources;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// A collection of items that can be looked up by index and by ID
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal sealed class IndexedLookup<T> : IWritableIndexedLookup<T> where T : AFObject
    {
        /// <summary>
        /// Used when the requested capacity is below one or when the source items expose no count.
        /// </summary>
        private const int DefaultCollectionSize = 16;
        private static readonly AFGuidEqualityComparer EqualityComparer = AFGuidEqualityComparer.Instance;

        /// <summary>
        /// Bumped by every structural change; enumerators and write paths compare a captured value
        /// against it to detect concurrent modification.
        /// </summary>
        private volatile int _version;
        /// <summary>
        /// Highest node index that may hold a value; nodes above it are always empty, so Pack can
        /// skip work when it equals Count.
        /// </summary>
        private int _highWaterMark;

        // _idBuckets are indices into _nodes. Because we now pack our _nodes and the node index is now the public index
        // our zero index (if it exists) holds free slots.
        private Buckets<Guid> _idBuckets;
        /// <summary>
        /// Slot 0 never holds an item: its NextById field stores Count, and a NextById or bucket
        /// value of 0 means "no node". Public index i lives at node i + 1.
        /// </summary>
        private Node[] _nodes;

        #region Constructors

        /// <summary>
        /// Creates an instance of an indexed collection of type <typeparamref name="T"/>.
        /// </summary>
        /// <param name="capacity">
        /// The initial capacity of the indexed lookup.
        /// </param>
        public IndexedLookup(int capacity = DefaultCollectionSize)
        {
            // Capacity 0 or negative falls back to the default so the backing array always has at
            // least one usable slot after the reserved slot 0.
            if (capacity < 1)
                capacity = DefaultCollectionSize;
            _idBuckets = new Buckets<Guid>(DictionaryHelper.GetNumBuckets(capacity));
            // One extra slot for the reserved node 0, so capacity 16 allocates 17 nodes.
            _nodes = new Node[capacity + 1];
        }

        /// <summary>
        /// Creates an instance of an indexed collection of type <typeparamref name="T"/>.
        /// </summary>
        /// <param name="capacity">
        /// The initial capacity of the indexed lookup.
        /// </param>
        /// <param name="items">
        /// An enumeration of items to add to the lookup.
        /// </param>
        public IndexedLookup(int capacity, IEnumerable<T> items) : this(capacity)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    AddNode(item, true);
                }
            }
        }

        /// <summary>
        /// Creates an instance of an indexed collection of type <typeparamref name="T"/>.
        /// </summary>
        /// <param name="items">
        /// An enumeration of items to add to the lookup.
        /// </param>
        public IndexedLookup(IEnumerable<T> items)
            : this(GetInitialCapacityFromItems(items), items)
        {
        }

        #endregion

        #region Properties (read only)

        /// <summary>
        /// Returns the current number of items in the collection.
        /// </summary>
        public int Count
        {
            // Count is kept in node 0's NextById, which is why Clear (zeroing every node) also
            // resets Count to 0.
            get => _nodes[0].NextById;
            private set => _nodes[0].NextById = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears the collection and empties out all buckets.
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                _idBuckets.Clear();
                // Zeroing node 0 resets Count and clearing the array leaves HighWaterMark
                // unchanged; Pack then finds Count below it and compacts to an empty table.
                Array.Clear(_nodes, 0, _nodes.Length);
                ++_version;
            }
        }

        /// <summary>
        /// Gets the item at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero based index of the item to retrieve.
        /// </param>
        public T this[int index]
        {
            get
            {
                lock (this)
                {
                    index = ValidateAndGetNodeIndexFromPublicIndex(index);
                    // Packing after the range check makes public index i map to node i + 1 even
                    // when removals have left holes.
                    Pack();
                    return _nodes[index].Value;
                }
            }
        }

        /// <summary>
        /// Sets an item at the specified index. This operation is only allowed if the object has the same id and only if the ID hash is invalidated.
        /// This method allows the replacement of an item with its same unsaved counterpart and then a subsequent replacement with a saved copy.
        /// </summary>
        public void SetItem(int index, T item, bool permitDuplicateId)
        {
            // WARNING:
            //  It is very important that we follow the same path for this method that we follow for all others that update the lists.  We must call
            //  GetIdHash and compare it to what we currently know the ID hash is to be.  Currently it would be much easier to call RemoveAt and then
            //  Insert, but they have to call ID which would cause a fault.
            lock (this)
            {
                index = ValidateAndGetNodeIndexFromPublicIndex(index);
                // Packing first keeps the node index stable for the referencing lookup and the
                // rewrite below.
                Pack();
                ExpandIfNeeded();

                // We need to record the referencing node - but touching the IdBuckets would trigger a rebuild
                int referencingNodeIndex = GetReferencingNodeById(index);

                // Free the node (does version conflict check - don't add until after this)
                FreeNode(_version, index, referencingNodeIndex);

                // Now add it (bumps version providing conflict check)
                AddNodeAt(item, index, permitDuplicateId);
            }
        }

        /// <summary>
        /// Swaps the items at the specified indices.
        /// </summary>
        public void SwapItems(int firstIndex, int secondIndex)
        {
            lock (this)
            {
                firstIndex = ValidateAndGetNodeIndexFromPublicIndex(firstIndex);
                secondIndex = ValidateAndGetNodeIndexFromPublicIndex(secondIndex);
                Pack();

                // Predecessors are captured before any link changes, because the swap below
                // rewrites the very chains these lookups walk.
                int referencingNodeIdxForFirst = GetReferencingNodeById(firstIndex);
                int referencingNodeIdxForSecond = GetReferencingNodeById(secondIndex);

                // If one node directly follows the other in the same chain, its new successor must
                // be the other node rather than itself, or the chain would loop.
                int firstOriginalNext = _nodes[firstIndex].NextById;
                _nodes[firstIndex].NextById = firstIndex == _nodes[secondIndex].NextById ? secondIndex : _nodes[secondIndex].NextById;
                _nodes[secondIndex].NextById = secondIndex == firstOriginalNext ? firstIndex : firstOriginalNext;

                // A predecessor of 0 means the node heads its bucket, so the bucket itself must
                // point at the new location.
                if (referencingNodeIdxForFirst == 0)
                {
                    // The hash is still the first node's, since IdHash is swapped only below; the
                    // item moving to secondIndex keeps its bucket.
                    _idBuckets.SetBucketValue(_nodes[firstIndex].IdHash, secondIndex);
                }
                else if (referencingNodeIdxForFirst != secondIndex)
                {
                    // When the predecessor is the other swapped node, its link was already set by
                    // the adjacency handling above.
                    _nodes[referencingNodeIdxForFirst].NextById = secondIndex;
                }

                if (referencingNodeIdxForSecond == 0)
                {
                    _idBuckets.SetBucketValue(_nodes[secondIndex].IdHash, firstIndex);
                }
                else if (referencingNodeIdxForSecond != firstIndex)
                {
                    _nodes[referencingNodeIdxForSecond].NextById = firstIndex;
                }

                var origFirstIdHash = _nodes[firstIndex].IdHash;
                _nodes[firstIndex].IdHash = _nodes[secondIndex].IdHash;
                _nodes[secondIndex].IdHash = origFirstIdHash;

                var origFirstValue = _nodes[firstIndex].Value;
                _nodes[firstIndex].Value = _nodes[secondIndex].Value;
                _nodes[secondIndex].Value = origFirstValue;
            }
        }

        /// <summary>
        /// Initiates a sort on this collection based on an item comparer.
        /// </summary>
        /// <param name="index">
        /// The starting index of the collection on which to initiate the sort.
        /// </param>
        /// <param name="count">
        /// The number of elements to be sorted in the collection.
        /// </param>
        /// <param name="comparer">
        /// The item comparer to use.
        /// </param>
        public void Sort(int index, int count, IComparer<T> comparer)
        {
            // A null comparer falls back to Comparer<T>.Default for the items.
            var nodeComparer = (comparer == null) ? NodeComparer.DefaultNodeComparer : new NodeComparer(comparer);
            lock (this)
            {
                index = ValidateAndGetNodeIndexFromPublicIndex(index);
                Pack();
                // Count is clamped to the items from the start index to the last one.
                count = Math.Min(Count - index + 1, count);
                // Sorting moves nodes without updating their NextById links, so the bucket chains
                // become meaningless until rebuilt.
                Array.Sort(_nodes, index, count, nodeComparer);

                // We need to rebuild collision lists based on the new indices
                _idBuckets = new Buckets<Guid>();
            }
        }

        public int IndexOf(T item)
        {
            lock (this)
            {
                // Packing ensures the found node index maps to a valid public index.
                Pack();
                int index;
                if (TryGetLowestNodeIndex(item, out index))
                    return GetPublicIndexFromNodeIndex(index);
                return -1;
            }
        }

        public bool Remove(T item)
        {
            lock (this)
            {
                int index;
                // No Pack here; RemoveNodeAt works on the current node index and leaves any hole
                // for a later Pack.
                if (this.TryGetLowestNodeIndex(item, out index))
                {
                    RemoveNodeAt(index);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Removes an object from the collection at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero based index of the object to remove.
        /// </param>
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
        /// Inserts into the list at the specified index
        /// </summary>
        /// <param name="index">
        /// The zero based index of the object to insert before.
        /// </param>
        /// <param name="item">
        /// The item to insert.
        /// </param>
        public IWritableIndexedLookup<T> Insert(int index, T item, bool permitDuplicateId)
        {
            lock (this)
            {
                // Inserting at Count is an append and skips the shift below.
                if (index == Count)
                    return this.Add(item, permitDuplicateId);

                // convert the public index into the private node index being the first valid item is element 1 and zero contains free slots
                index = ValidateAndGetNodeIndexFromPublicIndex(index);

                HashCode<Guid> idHash;
                ValidateAdd(item, permitDuplicateId, out idHash);

                // Expand already compacts into the new array, so Pack is only needed when no
                // expansion happened.
                if (!ExpandIfNeeded())
                    Pack();

                // we have to make room in our storage for the new item
                // so we must create storage for it and including some free space
                // this is a linear operation but should not be executed often (compared to adding or removing items)
                int moveCount = Count + 1 - index;
                // Shifts every item from index onward up by one; after packing the last item is at
                // node Count, so Count + 1 - index nodes move.
                Array.Copy(_nodes, index, _nodes, index + 1, moveCount);
                Count += 1;
                // The shift grew the used range by one; Count is decremented again by FreeNode and
                // re-incremented by WriteNodeAt.
                HighWaterMark += 1;

                // Shifted nodes carry stale NextById links, so the buckets are invalidated and
                // rebuilt lazily on the next lookup.
                _idBuckets = new Buckets<Guid>(); // invalidate the buckets
                // With the buckets invalid, FreeNode only clears the duplicated slot and adjusts
                // Count and version; WriteNodeAt then requires an empty slot.
                FreeNode(_version, index, 0); // this clear's both the value and the bucket
                // The version captured here is the one FreeNode just bumped, which only passes
                // because both read _version at call time.
                WriteNodeAt(_version, index, item, idHash);
            }
            return this;
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="item">
        /// The item to add
        /// </param>
        public IWritableIndexedLookup<T> Add(T item, bool permitDuplicateId)
        {
            lock (this)
            {
                AddNode(item, permitDuplicateId);
            }
            return this;
        }

        /// <summary>
        /// Given an ID - tries to locate the item in the collection
        /// </summary>
        /// <param name="key">The ID to find</param>
        /// <param name="value">The item that was found (if any)</param>
        /// <returns>True, when an item was found matching the ID.</returns>
        public bool TryGetValue(Guid key, bool returnDeletedItems, out T value)
        {
            HashCode<Guid> idhash;
            return TryGetValue(key, returnDeletedItems, out idhash, out value);
        }

        /// <summary>
        /// Rebuild the hash code after an ID change
        /// </summary>
        /// <param name="item">The item we've updated</param>
        /// <param name="oldId">the old id</param>
        /// <param name="newId">the new id</param>
        public void ChangeIdKey(T item, Guid oldId, Guid newId)
        {
            // Pre-calculate the new ID hash
            HashCode<Guid> idHashNew = GetIdHash(newId);

            lock (this)
            {
                // Reading through IdBuckets rebuilds the chains first if they were invalidated.
                int index = IdBuckets.GetBucketValue(GetIdHash(oldId));
                int referencingIdx = 0;
                Node[] localNodes = _nodes;
                int count = 0;
                while (index != 0)
                {

                    // Matches by object equality, not by ID, because the item's ID may already
                    // hold the new value.
                    if (localNodes[index].Value.Equals(item))          // Two references, same underlying object
                    {
                        // Only relink the node when the buckets are valid and the ID hash actually changes
                        if (!_idBuckets.NeedsRebuild && idHashNew.Value != localNodes[index].IdHash.Value)
                        {
                            // Remove the node from where its currently stored
                            if (referencingIdx != 0) localNodes[referencingIdx].NextById = localNodes[index].NextById;          // Chain previous node to whatever node we're after
                            else _idBuckets.SetBucketValue(localNodes[index].IdHash, localNodes[index].NextById);               // Previous node not found, we were the head of the chain so we need to go against the bucket

                            // Bind to front of new ID hash node
                            localNodes[index].NextById = _idBuckets.GetBucketValue(idHashNew);                                  // Bind to the front of the new ID hash node
                            // With the buckets invalid, only IdHash is updated and the later
                            // rebuild places the node in its new bucket.
                            _idBuckets.SetBucketValue(idHashNew, index);                                                        // We are now the head node
                        }

                        // Update the ID hash
                        localNodes[index].IdHash = idHashNew;
                    }

                    // Move tracking to next node
                    referencingIdx = index;
                    index = localNodes[index].NextById;

                    ++count;
                    // More steps than there are nodes means the chain has a cycle, so the walk
                    // stops with an error instead of looping forever.
                    if (count > localNodes.Length)
                    {
                        throw new InvalidOperationException(R.ERR_CollectionInconsistent_LookupTerminated);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an enumerator for the collection
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            // ID changes can affect our enumerators, so store the current ID version and throw exceptions if we detect downlevel
            int localVersion = ReadVersion();
            // The array and the bound are captured once; an expansion swaps _nodes, but the
            // version check still detects it.
            Node[] localNodes = _nodes;
            int endBound = HighWaterMark + 1;
            // Slot 0 has no Value, so starting at 0 is harmless; nodes above HighWaterMark are
            // always empty.
            for (int node = 0; node < endBound; ++node)
            {
                var item = localNodes[node].Value;
                if (item != null)
                {
                    // Validate the version and then allow the enumeration of this item
                    ValidateVersion(localVersion);
                    // The version is checked before each item, so any change made between MoveNext
                    // calls surfaces as an exception on the next item.
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Returns an enumerator for the collection
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Reference manipulation (must be called under lock)

        private Buckets<Guid> IdBuckets
        {
            get
            {
                Buckets<Guid> returnValue = _idBuckets;
                // The double check under the lock lets readers that see valid buckets skip locking
                // entirely.
                if (returnValue.NeedsRebuild)
                    lock (this)
                    {
                        if (_idBuckets.NeedsRebuild)
                            RebuildAllBuckets();
                        returnValue = _idBuckets;
                    }

                return returnValue;
            }
        }
        #endregion

        #region helpers
        /// <summary>
        /// Reads the initial capacity from the items by attempting to access their count assuming they have one. If not, default value is returned.
        /// </summary>
        /// <param name="items">The items in question</param>
        /// <returns>The initial capacity based on the number of items if available, otherwise the DefaultCollectionSize const value.</returns>
        private static int GetInitialCapacityFromItems(IEnumerable<T> items)
        {
            // A null sequence matches none of these and gets the default capacity; the constructor
            // then adds nothing.
            if (items is ICollection<T> collection)
                return collection.Count;
            if (items is ICollection nonGenericCollection)
                return nonGenericCollection.Count;
            if (items is IReadOnlyCollection<T> readOnlyCollection)
                return readOnlyCollection.Count;

            return DefaultCollectionSize;
        }

        /// <summary>
        /// Maps a node index work value into a public index value.
        /// </summary>
        /// <param name="nodeIndex">The node index</param>
        /// <returns>the user index value</returns>
        private static int GetPublicIndexFromNodeIndex(int nodeIndex)
        {
            return nodeIndex - 1;
        }

        /// <summary>
        /// Validates a public index value and converts it into a node index for internal work.
        /// </summary>
        /// <param name="publicIndex">the public (user) index</param>
        /// <returns>the internal node index</returns>
        private int ValidateAndGetNodeIndexFromPublicIndex(int publicIndex)
        {
            // Always range check, even if the hashcode would be iterated
            if (publicIndex < 0 || publicIndex >= Count)
                throw new IndexOutOfRangeException();
            // Adds one because node 0 is reserved; public 0 maps to node 1.
            return publicIndex + 1;
        }

        /// <summary>
        /// Returns the HashCode for the given ID
        /// </summary>
        /// <param name="id">Node Id</param>
        /// <returns>A unique HashCode</returns>
        private static HashCode<Guid> GetIdHash(Guid id)
        {
            // HashCode folds negative values to non-negative so they can be used directly as a
            // bucket remainder.
            return new HashCode<Guid>(EqualityComparer.GetHashCode(id));
        }

        #endregion

        #region Expansion / packing helpers
        /// <summary>
        /// Ensures that the current allocated space is capable of handling a new add.  If not,
        /// then the array is expanded.
        /// </summary>
        /// <remarks>
        /// Done as an independent function to prevent leaving a table in an inconsistent state due to an exception.
        /// </remarks>
        private bool ExpandIfNeeded()
        {
            // The last usable slot is Length - 1 because node 0 is reserved.
            if (HighWaterMark == _nodes.Length - 1)
            {
                this.Expand();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Expands the size of the array backing the table.
        /// </summary>
        private void Expand()
        {
            // Double our previous size
            int upperNodeLimit = _nodes.Length * 2 - 2;                                 // Back off one as Length will grow one more.
            var newNodes = new Node[upperNodeLimit + 1];                               // Add one for Length so we have space for 0..upperNodeLimit
            var newIdBuckets = new Buckets<Guid>(DictionaryHelper.GetNumBuckets(upperNodeLimit));

            // Compress everything into the new node array
            int newHighWaterMark;
            // Compaction into the fresh array also drops holes, so the new HighWaterMark is Count.
            TryCompressNodes(_nodes, newNodes, out newHighWaterMark);

            // Rebuild the buckets (we don't need to wrap - RebuildBuckets does that)
            RebuildBuckets(newNodes, _nodes.Length, newIdBuckets);

            // Store the count
            int cachedCount = this.Count;
            _nodes = newNodes;
            _idBuckets = newIdBuckets;
            _highWaterMark = newHighWaterMark;
            Count = cachedCount;

            // Bump the version
            ++_version;
        }

        private static int GetIdBucketCapacity(int minSize)
        {
            return Math.Max(minSize, DictionaryHelper.GetNumBuckets(minSize));
        }

        private void Pack()
        {
            // Is there any work to do - if everything packed already just exit
            if (Count == HighWaterMark)
                return;

            // If the value of TryCompressNodes is true we changed some node and can't rely on the hashcode structure - else we don't change the buckets
            int newHighWaterMark;
            // In-place compaction moves nodes without fixing NextById, so any move invalidates the
            // bucket chains.
            var modified = TryCompressNodes(_nodes, _nodes, out newHighWaterMark);
            if (modified)
            {
                // Rebuild the buckets next time needed so they accurately represent the world
                _idBuckets = new Buckets<Guid>();
            }
            _highWaterMark = newHighWaterMark;
        }

        /// <summary>
        /// Try to compress the nodes in place - taking care to move whole blocks with Array.Copy wherever possible
        /// </summary>
        /// <param name="originalNodes"></param>
        /// <param name="targetNodes"></param>
        /// <returns></returns>
        private static bool TryCompressNodes(Node[] originalNodes, Node[] targetNodes, out int highestUsedIndex)
        {
            // set up the search
            bool modified = false;
            // Writing starts at 1 so node 0, which holds Count, is never overwritten or cleared.
            int writeIndex = 1;
            int inUseStartIndex = -1;
            for (int i = 1, ubound = originalNodes.Length; i < ubound; ++i)
            {
                // If we find a free slot - "compress" by Array.Copy the IBC the Nodes 
                if (originalNodes[i].Value == null)
                {
                    if (inUseStartIndex > 0)
                    {
                        // We've just encountered a free slot but we have a 'block' of used nodes in use - 
                        // copy this block to the compressed node array
                        int blockSize = i - inUseStartIndex;
                        // An unmoved block in the same array needs no copy; copying to a different
                        // array always has to happen.
                        if (writeIndex != inUseStartIndex || originalNodes != targetNodes)
                        {
                            Array.Copy(originalNodes, inUseStartIndex, targetNodes, writeIndex, blockSize); 
                            modified = true;
                        }
                        writeIndex += blockSize;
                        inUseStartIndex = -1;
                    }
                }
                else
                {
                    // If we've just switched from a number of free nodes to an in-use node, start Array.Copying
                    if (inUseStartIndex == -1)
                    {
                        inUseStartIndex = i;
                    }
                }
            }
            // Be clean and copy the last block (if any)
            if (inUseStartIndex > 0)
            {
                // If we run out of empty nodes before the end we need to finish off compressing in bulk at the end
                int blockSize = originalNodes.Length - inUseStartIndex;
                if (writeIndex != inUseStartIndex || originalNodes != targetNodes)
                {
                    Array.Copy(originalNodes, inUseStartIndex, targetNodes, writeIndex, blockSize);
                    modified = true;
                }
                writeIndex += blockSize;
            }

            // Clear the garbage if needed.
            if (originalNodes == targetNodes && writeIndex != originalNodes.Length)
            {
                Array.Clear(targetNodes, writeIndex, originalNodes.Length - writeIndex);
            }

            highestUsedIndex = writeIndex - 1;
            return modified;
        }

        /// <summary>
        /// Rebuilds the buckets using the current HighWaterMark
        /// </summary>
        private void RebuildAllBuckets()
        {
            // Clear out the buckets
            var replacementBuckets = this._idBuckets;
            // Readers see an invalid set during the rebuild; _idBuckets is published only once the
            // chains are complete.
            _idBuckets = new Buckets<Guid>();
            if (replacementBuckets.NeedsRebuild)
                replacementBuckets = new Buckets<Guid>(DictionaryHelper.GetNumBuckets(_nodes.Length - 1));
            else
                replacementBuckets.Clear();

            RebuildBuckets(_nodes, _nodes.Length, replacementBuckets);

            // Publish the new buckets when we're done
            this._idBuckets = replacementBuckets;
        }

        /// <summary>
        /// Each node is pushed on the front of its chain, so a later node precedes earlier ones in
        /// the same bucket.
        /// </summary>
        private static void RebuildBuckets(Node[] nodes, int upperNodeBound, Buckets<Guid> idBuckets)
        {
            // Add every node
            for (int node = 1; node < upperNodeBound; ++node)
            {
                // Only process used nodes
                if (nodes[node].Value != null)
                {
                    // Push the node in the front of the bucket
                    nodes[node].NextById = idBuckets.GetBucketValue(nodes[node].IdHash);
                    idBuckets.SetBucketValue(nodes[node].IdHash, node);
                }
            }
        }

        private int HighWaterMark
        {
            get => _highWaterMark;
            set => _highWaterMark = value;
        }
        #endregion

        #region Version / Sentinel helpers

        private int ReadVersion()
        {
            return _version;
        }

        /// <summary>
        /// Callers capture the version before locating a node; a mismatch means the located index
        /// may be stale.
        /// </summary>
        private void ValidateVersionBeforeComittingChange(int version)
        {
            // This is here because we have to validate the version between the locate and set / remove items operations
            if (version != _version)
            {
                throw new InvalidOperationException(R.ERR_CollectionChanged_Write);
            }
        }

        private void ValidateVersion(int version)
        {
            if (version != ReadVersion())
            {
                throw new InvalidOperationException(R.ERR_CollectionChanged_Read);
            }
        }
        #endregion

        #region Remove / Insert / Clean helpers
        /// <summary>
        /// Finds the previous linked list node pointing at a given index (if any)
        /// </summary>
        /// <param name="nodeIndex">The current node to examine</param>
        /// <returns>The previous node index or zero for none.</returns>
        private int GetReferencingNodeById(int nodeIndex)
        {
            // If the buckets need a rebuild then just return zero meaning there's no reference node
            // the buckets will be rebuilt on next read (and should not be modified in between)
            if (_idBuckets.NeedsRebuild)
                return 0;
            
            // First node we'll check in the bucket linked list - will be the same as nodeIndex if we're the head of 
            // the hash node linked list (cannot have a previous hashcode node pointing at the current node)
            var checkNode = _idBuckets.GetBucketValue(_nodes[nodeIndex].IdHash);
            // The node is the head of its chain, which the caller signals to FreeNode with 0.
            if (checkNode == nodeIndex)
                return 0;

            // Node wasn't at the head or bucket nodes - traverse all until we get our node
            // NOTE: should we take the version number before starting the linked list traversal?  The list of nodes should be consistent but if the bucket
            // gets rebuilt (and it's Id hash changes) the result may not be correct - this is a very unlikely scenario so I don't think it's a problem.
            // Besides - the loop checks it's not going to iterate longer than the total size of nodes.
            int count = 0;
            while (true)
            {
                var nextItem = _nodes[checkNode].NextById;
                // Reaching the end without meeting the node means the node is missing from its own
                // bucket chain.
                if (nextItem == 0)
                {
                    // Fell off the end - this should not be as we should have found the node by now.
                    throw new InvalidOperationException(R.ERR_CollectionInconsistent_NodeNotReferenced);
                }
                if (nextItem == nodeIndex)
                {
                    return checkNode;
                }
                checkNode = nextItem;

                ++count;
                if (count > _nodes.Length)
                {
                    throw new InvalidOperationException(R.ERR_CollectionInconsistent_LookupTerminated);
                }
            }
        }

        private bool TryGetNode(int version, Guid key, HashCode<Guid> idhash, out int referencingNode, out int nodeIndex, out T value)
        {
            // Search the bucket for the given ID
            nodeIndex = IdBuckets.GetBucketValue(idhash);
            var nodes = _nodes;
            int count = 0;
            referencingNode = 0;
            while (nodeIndex != 0)
            {
                // Only IDs with the same hashcode can match
                if (nodes[nodeIndex].IdHash.Value == idhash.Value)
                {
                    // If our IDs match, we found the object
                    T item = nodes[nodeIndex].Value;
                    if (key.Equals(item.ID))
                    {
                        value = item;
                        return true;
                    }
                }

                // Store the current node as the referencing node if we continue on
                referencingNode = nodeIndex;
                nodeIndex = nodes[nodeIndex].NextById;

                ++count;
                if (count > nodes.Length)
                {
                    // The version is checked first so a concurrent change is reported as such
                    // rather than as a corrupted chain.
                    ValidateVersion(version);
                    throw new InvalidOperationException(R.ERR_CollectionInconsistent_LookupTerminated);
                }
            }

            value = default(T);
            return false;
        }

        private bool TryGetValue(Guid key, bool returnDeletedItems, out HashCode<Guid> idHash, out T value)
        {
            idHash = GetIdHash(key);
            var localIndexNode = IdBuckets.GetBucketValue(idHash);

            int count = 0;
            var localIndex = _nodes;                    // Consity to minimize field access.
            while (localIndexNode != 0)
            {
                if (localIndex[localIndexNode].IdHash.Value == idHash.Value)
                {
                    value = localIndex[localIndexNode].Value;
                    if (key.Equals(value.ID))
                    {
                        // Deleted items match only when asked for, so an add can reuse the ID of a
                        // deleted item.
                        if (returnDeletedItems || !value.IsDeleted)
                            return true;
                    }
                }

                localIndexNode = localIndex[localIndexNode].NextById;
                ++count;
                if (count > localIndex.Length)
                {
                    throw new InvalidOperationException(R.ERR_CollectionInconsistent_LookupTerminated);
                }
            }

            value = default(T);
            return false;
        }

        private void AddNode(T newValue, bool permitDuplicateId)
        {
            // Appends after the highest used node, which can leave earlier holes until the next
            // Pack.
            AddNodeAt(newValue, HighWaterMark + 1, permitDuplicateId);
        }

        private void AddNodeAt(T newValue, int nodeIndex, bool permitDuplicateId)
        {
            // Expanding before reading the version matters because Expand bumps it.
            ExpandIfNeeded();
            var version = ReadVersion();

            HashCode<Guid> idHash;
            ValidateAdd(newValue, permitDuplicateId, out idHash);
            WriteNodeAt(version, nodeIndex, newValue, idHash);
        }

        private void ValidateAdd(T newValue, bool permitDuplicateId, out HashCode<Guid> idHash)
        {
            if (!permitDuplicateId)
            {
                T cacheValue;
                // On this path the hash is computed by the lookup; it is recomputed below anyway.
                if (TryGetValue(newValue.ID, false, out idHash, out cacheValue))
                {
                    throw new InvalidOperationException(AFSupport.FormatString(R.ERR_KEY_ALREADY_EXISTS,
                                                                      newValue.FriendlyName(true, false),
                                                                      newValue.ID));
                }
            }
            idHash = GetIdHash(newValue.ID);
        }

        private void WriteNodeAt(int version, int nodeIndex, T newValue, HashCode<Guid> idHash)
        {
            ValidateVersionBeforeComittingChange(version);

            // During 'normal' operation we should only find free nodes we are going to commit here
            // However, SetItem allows settings the item in an occupied node - the resulting FreeNode call should clear the value and we shouldn't break any invariants
            // Can assert that cache value is null or has ID removed - or just add a contributional path for code here.
            if (_nodes[nodeIndex].Value != null)
            {
                throw new InvalidOperationException("Attempt to add a node at an index where an item already exists.");
            }

            // Store the buckets node index in the NextById node.
            var existingReferenceById = _idBuckets.NeedsRebuild ? 0 : _idBuckets.GetBucketValue(idHash);

            // The new node is now the front of the node list in this bucket
            _nodes[nodeIndex].IdHash = idHash;
            _nodes[nodeIndex].NextById = existingReferenceById;
            _nodes[nodeIndex].Value = newValue;
            _idBuckets.SetBucketValue(idHash, nodeIndex);

            // Keep track of the last used node.
            if (HighWaterMark < nodeIndex)
                HighWaterMark = nodeIndex;

            // Update our version and count
            Count += 1;
            ++_version;
        }

        private bool TryGetLowestNodeIndex(T item, out int nodeIndex)
        {
            // If the buckets are not valid, perform a direct node by node comparison
            if (_idBuckets.NeedsRebuild)
            {
                // With invalid chains a linear scan from node 1 finds the lowest match directly.
                for (int i = 1; i <= HighWaterMark; ++i)
                    if (_nodes[i].Value != null && item.Equals(_nodes[i].Value))
                    {
                        nodeIndex = i;
                        return true;
                    }

                nodeIndex = -1;
                return false;
            }

            // Find the lowest node index and use that
            nodeIndex = IdBuckets.GetBucketValue(GetIdHash(item.ID));
            int lowestIndex = -1;
            int count = 0;
            var nodes = _nodes;                     // Optimize access in loop
            while (nodeIndex != 0)
            {
                // Only the lowest of several equal entries is kept, because the chain runs newest
                // first, not in index order.
                if (nodes[nodeIndex].Value.Equals(item))
                {
                    if (lowestIndex == -1 || nodeIndex < lowestIndex)
                    {
                        lowestIndex = nodeIndex;
                    }
                }
                nodeIndex = nodes[nodeIndex].NextById;
                ++count;
                if (count > nodes.Length)
                {
                    throw new InvalidOperationException(R.ERR_CollectionInconsistent_LookupTerminated);
                }
            }

            nodeIndex = lowestIndex;
            return nodeIndex != -1;

        }

        private void RemoveNodeAt(int nodeIndex)
        {
            // Touching the buckets here triggers a rebuild if needed - we should never have a highwater mark > 0 but a dirty bucket,
            // if packing happens after modification the buckets should rebuild as it Clears them.
            FreeNode(_version, nodeIndex, GetReferencingNodeById(nodeIndex));
        }

        private bool TryRemoveNode(Guid key, out T removedValue)
        {
            int version = ReadVersion();
            HashCode<Guid> idhash = GetIdHash(key);
            int referencingNode;
            int nodeIndex;
            if (!TryGetNode(version, key, idhash, out referencingNode, out nodeIndex, out removedValue))
            {
                return false;
            }

            FreeNode(version, nodeIndex, referencingNode);
            return true;
        }

        private void FreeNode(int version, int nodeIndex, int referencingNodeById)
        {
            ValidateVersionBeforeComittingChange(version);
            if (!_idBuckets.NeedsRebuild)
            {
                // Chain the previous node to the next node, but only if the buckets aren't dirty
                if (referencingNodeById != 0)
                    _nodes[referencingNodeById].NextById = _nodes[nodeIndex].NextById;          // Chain previous node to whatever node we're after
                else
                    _idBuckets.SetBucketValue(_nodes[nodeIndex].IdHash, _nodes[nodeIndex].NextById);               // Previous node not found, we were the head of the chain so we need to go against the bucket
            }

            // Clear the node and update our counter
            _nodes[nodeIndex].Value = null;
            // Count lives in node 0, so it changes whether or not the chains are valid.
            --Count;

            // If we are the last node, rewind the highwater market to the previous used node
            // (if any)
            if (nodeIndex == HighWaterMark)
            {
                // Walks down to the highest node still in use, or 0 when the table is empty.
                for (; nodeIndex > 0; --nodeIndex)
                    if (_nodes[nodeIndex].Value != null)
                        break;

                HighWaterMark = nodeIndex;
            }

            // Do this after all other operations so Version is valid until this point
            ++_version;
        }

        #endregion

        #region Helpers
        private sealed class NodeComparer : Comparer<Node>
        {
            public static readonly NodeComparer DefaultNodeComparer = new NodeComparer(null);

            private readonly IComparer<T> _itemComparer;
            public NodeComparer(IComparer<T> itemComparer)
            {
                // A null comparer falls back to the default comparer for T.
                _itemComparer = itemComparer ?? Comparer<T>.Default;
            }
            public override int Compare(Node x, Node y)
            {
                return _itemComparer.Compare(x.Value, y.Value);
            }
        }

        #endregion

        #region Types
        [DebuggerDisplay("{Value} [{NextById}]")]
        private struct Node
        {
            /// <summary>
            /// The stored hash lets chains be relinked and rebuilt without reading the item's ID
            /// again.
            /// </summary>
            public HashCode<Guid> IdHash;
            public int NextById;
            public T Value;
        }
        #endregion
    }
}
