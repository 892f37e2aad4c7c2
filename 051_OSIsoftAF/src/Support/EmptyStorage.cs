using System;
using System.Collections;
using System.Collections.Generic;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// An empty indexed lookup. Adding an item returns a small storage holding that item.
    /// Suitable for when objects do not serialize their own Ids.
    /// </summary>
    internal abstract class EmptyStorage<T> : INameIndexedLookup<T> where T : AFObject
    {
        /// <summary>
        /// This shared instance holds no state, so all users can share it. Its Add and Insert
        /// return new storage and never change the instance itself.
        /// </summary>
        public static readonly IWritableIndexedLookup<T> IdIndexedInstance = new EmptyIdIndex();

        protected EmptyStorage() {}

        /// <summary>
        /// Gets or sets the item at the specified index.
        /// </summary>
        /// <value>The item at the specified index.</value>
        public T this[int index] 
        {
            // The collection is always empty, so every index is out of range.
            get { throw new IndexOutOfRangeException(); }
            set { throw new IndexOutOfRangeException(); }
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count 
        {
            get { return 0; }
        }

        /// <summary>
        /// Clears the list.
        /// </summary>
        public void Clear() {}

        /// <summary>
        /// Gets an enumerator to walk the lists.
        /// </summary>
        /// <returns>Item enumerator</returns>
        public IEnumerator<T> GetEnumerator() {
            // An empty enumerator, produced without allocating any backing list.
            yield break;
        }

        /// <summary>
        /// Look to see if item in list.
        /// </summary>
        /// <param name="item">Item to find.</param>
        /// <returns>Always -1.</returns>
        public int IndexOf(T item) 
        {
            return -1;
        }
        /// <summary>
        /// Surgically removes an object based on a search for its identity.
        /// </summary>
        /// <returns>True if the object was found and removed.</returns>
        public bool Remove(T item)
        {
            return false;
        }

        /// <summary>
        /// Removes an item at a certain position.
        /// </summary>
        /// <param name="index">The 0-based array index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// There is no work to do for an empty list.
        /// </summary>
        /// <param name="index">Must be 0</param>
        /// <param name="count">Must be 0</param>
        /// <param name="comparer">Ignored for empty lists.</param>
        public void Sort(int index, int count, IComparer<T> comparer)
        {
            // Only the empty range starting at 0 is valid; any other value throws, the same way as
            // for a real list with no items.
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (count != 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
        }

        /// <summary>
        /// Swap two items in the list.
        /// </summary>
        /// <param name="firstIndex">Index of item to swap.</param>
        /// <param name="secondIndex">Index of item to swap with.</param>
        public void SwapItems(int firstIndex, int secondIndex)
        {
            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Find an item with the given unique ID.
        /// </summary>
        /// <param name="id">The ID to search for.</param>
        /// <param name="returnDeletedItems">True to return deleted items.</param>
        /// <param name="value">The found item. Null if not found.</param>
        /// <returns>True if the item was found.</returns>
        public bool TryGetValue(Guid id, bool returnDeletedItems, out T value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Find an item with the given  case insensitive name.
        /// </summary>
        /// <param name="name">The name to search for.</param>
        /// <param name="returnDeletedItems">True to return deleted items.</param>
        /// <param name="value">The found item. Null if not found.</param>
        /// <returns>True if the item was found.</returns>
        public bool TryGetValue(string name, bool returnDeletedItems, out T value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Change an item's ID key in any required indices. Assumed that item has already been added with oldId key.
        /// Used to set client assigned IDs.
        /// </summary>
        /// <param name="item">The item being indexed.</param>
        /// <param name="oldId">The old key.</param>
        /// <param name="newId">The new key.</param>
        /// <remarks>For Empty implementations - does nothing.</remarks>
        public void ChangeIdKey(T item, Guid oldId, Guid newId) {}

        /// <summary>
        /// Update stale name index if needed.
        /// </summary>
        /// <returns>True if an update was necessary. False if index already up to date.</returns>
        public bool UpdateNameIndex()
        {
            return false;
        }

        /// <summary>
        /// Forces a name-index update on the next lookup.
        /// </summary>
        public void InvalidateNameIndex() { }

        /// <summary>
        /// Change an item's name key in any required name index.
        /// Assumes item was already entered into both the main collection and the name index if it has a non-null name.
        /// Because we do not maintain name-indexes for our standard approach for empty storage - this has nothing to do.
        /// </summary>
        /// <param name="item">The item whose name key is being updated.</param>
        public void UpdateNameKey(T item) { }

        /// <summary>
        /// This is used to change than an object's name key.
        /// Called from T.Name property set; this is the last step when changing the name.
        /// </summary>
        /// <param name="item">The item being indexed.</param>
        /// <param name="newKey">The new key.</param>
        /// <remarks>Because we do not maintain name-indexes for our standard approach for empty storage - this has nothing to do.</remarks>
        public void SetNameKey(T item, string newKey) { }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// To add to an empty lookup, the caller uses the returned lookup from then on in place of
        /// this instance.
        /// </summary>
        private sealed class EmptyIdIndex : EmptyStorage<T>, IWritableIndexedLookup<T>
        {
            public IWritableIndexedLookup<T> Add(T item, bool permitDuplicateId)
            {
                // A new small storage holds the first item; this empty instance stays unchanged
                // and can still be shared.
                return ((IWritableIndexedLookup<T>)new SmallStorageIdIndexed<T>()).Add(item, permitDuplicateId);
            }

            public IWritableIndexedLookup<T> Insert(int index, T item, bool permitDuplicateId)
            {
                // Only index 0 can succeed here, since the new storage starts out empty.
                return ((IWritableIndexedLookup<T>)new SmallStorageIdIndexed<T>()).Insert(index, item, permitDuplicateId);
            }

            public void SetItem(int index, T item, bool permitDuplicateId)
            {
                // An empty lookup has no slot to replace.
                throw new IndexOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// An empty id and name indexed lookup. Adding an item returns a small storage holding that item.
    /// Suitable for when objects serialize their own Ids.
    /// </summary>
    internal sealed class EmptyIdAndNameIndex<T> : EmptyStorage<T>, IWritableNameIndexedLookup<T> where T : AFObject, IAFNamedObject
    {
        /// <summary>
        /// One shared empty instance exists per T; Add and Insert grow into small storage and do
        /// not change it.
        /// </summary>
        public static readonly IWritableNameIndexedLookup<T> Instance = new EmptyIdAndNameIndex<T>();

        private EmptyIdAndNameIndex() { }

        public IWritableNameIndexedLookup<T> Add(T item, bool permitDuplicateId, bool permitDuplicateName)
        {
            // The returned small storage takes the place of this empty instance for the caller.
            return ((IWritableNameIndexedLookup<T>)new SmallStorageIdAndNameIndexed<T>()).Add(item, permitDuplicateId, permitDuplicateName);
        }

        public IWritableNameIndexedLookup<T> Insert(int index, T item, bool permitDuplicateId, bool permitDuplicateName)
        {
            return ((IWritableNameIndexedLookup<T>)new SmallStorageIdAndNameIndexed<T>()).Insert(index, item, permitDuplicateId, permitDuplicateName);
        }

        public void SetItem(int index, T item, bool permitDuplicateId, bool permitDuplicateName)
        {
            throw new IndexOutOfRangeException();
        }
    }
}
