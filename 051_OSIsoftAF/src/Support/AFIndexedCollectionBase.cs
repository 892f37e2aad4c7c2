/*
 * Exposes an AFObject collection that is looked up both by position and by Guid through the
 * abstract Items lookup. The base class turns every read and page operation into a call on Items.
 * Writes go through abstract members that subclasses implement. AFIndexedCollection keeps the
 * lookup in a volatile field. Add and Insert publish a replacement lookup with a compare-exchange
 * retry loop, while SetItems assigns a new lookup outright. The AllowDuplicateIDs flag, read once
 * at construction, relaxes validation on every write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Support
{
    internal abstract class AFIndexedCollectionBase<T> : IAFIndexedCollection<T>, IAFCollectionPage<T> where T : AFObject
    {
        #region Public Members

        public int Count
        {
            get { return Items.Count; }
        }

        public void Clear()
        {
            Items.Clear();
        }

        public T this[int index]
        {
            get
            {
                return Items[index];
            }
        }

        public bool ContainsKey(Guid id)
        {
            // Passing true means that items marked as deleted still count as present.
            T value; return Items.TryGetValue(id, true, out value);
        }

        public void ChangeIdKey(T item, Guid oldId, Guid newId)
        {
            Items.ChangeIdKey(item, oldId, newId);
        }

        public bool TryGetItem(Guid id, bool returnDeletedItems, out T value)
        {
            return Items.TryGetValue(id, returnDeletedItems, out value);
        }

        #endregion Public Members

        #region IAFCollection<T> Members

        public object SyncRoot
        {
            // Because the collection itself is the lock object, callers that lock SyncRoot lock
            // this instance.
            get { return this; }
        }

        public IList<T> AsReadOnly()
        {
            return new AFReadOnlyIndexedCollection<T>(this);
        }

        #endregion IAFCollection<T> Members

        #region IAFIndexedCollection<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }


        #endregion IAFIndexedCollection<T> Members

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion IEnumerable Members

        #region IAFCollectionPage<T> Members
        T[] IAFCollectionPage<T>.ToArray()
        {
            // Enumerates the current Items into a new array, so later writes do not change the
            // returned array.
            return Enumerable.ToArray<T>(Items);
        }
        /// <summary>
        /// The explicit page members forward the inLoad flag into the skipValidation parameter of
        /// the abstract writers.
        /// </summary>
        void IAFCollectionPage<T>.Add(T item, bool inLoad)
        {
            Add(item, inLoad);
        }

        void IAFCollectionPage<T>.SetItems(T[] collection)
        {
            SetItems(collection);
        }

        void IAFCollectionPage<T>.Insert(int index, T item, bool inLoad)
        {
            Insert(index, item, inLoad);
        }

        void IAFCollectionPage<T>.UpdateItem(int index, T item, bool inLoad)
        {
            Update(index, item, inLoad);
        }

        void IAFCollectionPage<T>.Sort(int index, int count, IComparer<T> comparer)
        {
            Items.Sort(index, count, comparer);
        }

        void IAFCollectionPage<T>.SwapItems(int firstIndex, int secondIndex)
        {
            Items.SwapItems(firstIndex, secondIndex);
        }

        bool IAFCollectionPage<T>.Remove(T item, bool inLoad)
        {
            // Remove and RemoveAt act on Items directly and do not forward inLoad.
            return Items.Remove(item);
        }

        void IAFCollectionPage<T>.RemoveAt(int index, bool inLoad)
        {
            Items.RemoveAt(index);
        }

        public int IndexOf(T item)
        {
            return Items.IndexOf(item);
        }

        void IAFCollectionPage<T>.CopyTo(T[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            if (array.Rank != 1)
                throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_MULTIDIM_ARRAY_NOTSUPPORTED, "array");
            if (array.GetLowerBound(0) != 0)
                throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_NONZERO_LOWERBOUND_NOTSUPPORTED, "array");
            if (arrayIndex < 0)
                throw new ArgumentOutOfRangeException("arrayIndex", arrayIndex, OSIsoft.AF.Properties.Resources.ERR_LESSTHAN_LOWERBOUND);
            // For example, with Length 10, arrayIndex 7 and Count 4, only 3 slots remain, so this
            // throws before anything is written.
            if (array.Length - arrayIndex < Count)
                throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_INDEX_PAST_END_OF_ARRAY);

            // Copies the items in enumeration order, starting at arrayIndex.
            foreach (T value in Items)
            {
                array[arrayIndex++] = value;
            }
        }
        #endregion

        /// <summary>
        /// Subclasses supply the storage and the write rules that the base members call.
        /// </summary>
        protected abstract IIndexedLookup<T> Items { get; }
        protected abstract void Add(T item, bool skipValidation);
        protected abstract void Insert(int index, T item, bool skipValidation);
        protected abstract void Update(int index, T item, bool skipValidation);
        protected abstract void SetItems(T[] items);
    }

    internal class AFIndexedCollection<T> : AFIndexedCollectionBase<T> where T : AFObject
    {
        public AFIndexedCollection(AFCollectionType collectionType)
        {
            // When set, every Add, Insert and Update skips validation no matter what the caller
            // passes.
            _allowDuplicateIds = collectionType.IsFlagSet(AFCollectionType.AllowDuplicateIDs);
        }


        protected override IIndexedLookup<T> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Takes a snapshot of _items and asks it for a lookup with the item added. If the same
        /// reference comes back, nothing changed and the method returns. Otherwise CompareExchange
        /// publishes the new lookup only when _items still holds the snapshot. If another thread
        /// swapped _items in the meantime, the loop retries against the fresh value, so that
        /// thread's change is kept.
        /// </summary>
        protected override void Add(T item, bool skipValidation)
        {
            IWritableIndexedLookup<T> currentItems;
            IWritableIndexedLookup<T> newItems;
            do
            {
                currentItems = _items;
                newItems = currentItems.Add(item, skipValidation || _allowDuplicateIds);
                if (newItems == currentItems) { return; } // The item already exists in the collection
            } while (currentItems != System.Threading.Interlocked.CompareExchange(ref _items, newItems, currentItems));

        }

        /// <summary>
        /// Uses the same snapshot, build and compare-exchange retry as Add, but places the item at
        /// index.
        /// </summary>
        protected override void Insert(int index, T item, bool skipValidation)
        {
            IWritableIndexedLookup<T> currentItems;
            IWritableIndexedLookup<T> newItems;
            do
            {
                currentItems = _items;
                newItems = currentItems.Insert(index, item, skipValidation || _allowDuplicateIds);
                if (newItems == currentItems) { return; }	// The item already exists in the collection
            } while (currentItems != System.Threading.Interlocked.CompareExchange(ref _items, newItems, currentItems));
        }

        protected override void Update(int index, T item, bool skipValidation)
        {
            // Writes through the current lookup's SetItem directly, without the compare-exchange
            // loop that Add and Insert use.
            _items.SetItem(index, item, skipValidation || _allowDuplicateIds);
        }

        protected override void SetItems(T[] items)
        {
            // Replaces the whole contents with a lookup built from the array, using a plain
            // assignment.
            _items = new IndexedLookup<T>(items);
        }


        /// <summary>
        /// Volatile so that each read sees the most recently published lookup. The field starts as
        /// the id-indexed empty instance from EmptyStorage.
        /// </summary>
        private volatile IWritableIndexedLookup<T> _items = EmptyStorage<T>.IdIndexedInstance;
        private readonly bool _allowDuplicateIds;
    }
}
