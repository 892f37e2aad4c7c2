using System;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// A list of items that allows duplicate IDs and names.
    /// Preserves an I'th ordering.
    /// Fast append and lookup by index and name index.
    /// </summary>
    internal abstract class SmallStorage<T> : System.Collections.Generic.List<T> where T : AFObject
    {
        /// <summary>
        /// The growth limit and the initial capacity share this value, so the list never has to
        /// reallocate before it is replaced.
        /// </summary>
        protected const int SmallItemSize = 10;

        protected SmallStorage() : base(SmallItemSize) { }

        /// <summary>
        /// Swap two items in the list.
        /// </summary>
        /// <param name="firstIndex">Index of item to swap.</param>
        /// <param name="secondIndex">Index of item to swap with.</param>
        public void SwapItems(int firstIndex, int secondIndex)
        {
            // The first item is held in a local so it is not lost when its slot is overwritten.
            T tempItem = this[firstIndex];
            var secondItem = this[secondIndex];
            this[firstIndex] = secondItem;
            this[secondIndex] = tempItem;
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
            // A linear search is obviously very slow, but it should be rare for a collection to be very large.
            for (int i = 0; i < Count; i++)
            {
                // Null entries are skipped rather than dereferenced.
                if (this[i] != null)
                {
                    if (this[i].ID == id)
                    {
                        // A deleted match is skipped unless deleted items are requested, and the
                        // search continues, so a later item with the same ID can still be found.
                        if (returnDeletedItems || !this[i].IsDeleted)
                        {
                            value = this[i];
                            return true;
                        }
                    }
                }
            }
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
        public void ChangeIdKey(T item, Guid oldId, Guid newId)
        {
            // For a conventional string list - no extra work to change IDs.
        }

        /// <summary>
        /// Update stale name index if needed.
        /// </summary>
        /// <returns>True if an update was necessary. False if index already up to date.</returns>
        public bool UpdateNameIndex()
        {
            // For a conventional string list - no extra work to update names.
            return false;
        }

        /// <summary>
        /// Forces a name-index update on the next lookup.
        /// </summary>
        public void InvalidateNameIndex()
        {
            // For a conventional string list - no extra work to update names.
        }

        /// <summary>
        /// Change an item's name key in any required name index.
        /// Assumes item was already entered into both the main collection and the name index if it has a non-null name.
        /// </summary>
        /// <param name="item">The item whose name key is being updated.</param>
        public void UpdateNameKey(T item)
        {
            // For a conventional string list - no extra work to update names.
        }

        /// <summary>
        /// This is used to change than an object's name key.
        /// Called from T.Name property set; this is the last step when changing the name.
        /// </summary>
        /// <param name="item">The item being indexed.</param>
        /// <param name="newKey">The new key.</param>
        public void SetNameKey(T item, string newKey)
        {
            // For a conventional string list - no extra work to update names.
        }
    }

    /// <summary>
    /// A list of items that allows duplicate Ids and Names. Preserves an I'th ordering. Fast addition and lookup by index and name index.
    /// Suitable for when objects do not serialize their own Ids.
    /// </summary>
    internal class SmallStorageIdIndexed<T> : SmallStorage<T>, IWritableIndexedLookup<T> where T : AFObject
    {
        /// <summary>
        /// The duplicate flag is ignored; small storage allows duplicate IDs.
        /// </summary>
        public void SetItem(int index, T item, bool permitDuplicateId)
        {
            this[index] = item;
        }

        IWritableIndexedLookup<T> IWritableIndexedLookup<T>.Add(T item, bool permitDuplicateId)
        {
            // At 10 items this storage is replaced: its items are copied into an IndexedLookup,
            // and the new item goes into that lookup. The caller must keep the returned lookup,
            // because this instance is not changed.
            if (this.Count == SmallItemSize)
            {
                return ((IWritableIndexedLookup<T>)new IndexedLookup<T>((System.Collections.Generic.IEnumerable<T>)this)).Add(item, permitDuplicateId);
            }
            base.Add(item);
            return this;
        }

        IWritableIndexedLookup<T> IWritableIndexedLookup<T>.Insert(int index, T item, bool permitDuplicateId)
        {
            // Uses the same limit as Add, so an insert into a full small storage also moves every
            // item to the indexed lookup.
            if (this.Count == SmallItemSize)
            {
                return ((IWritableIndexedLookup<T>)new IndexedLookup<T>((System.Collections.Generic.IEnumerable<T>)this)).Insert(index, item, permitDuplicateId);
            }
            base.Insert(index, item);
            return this;
        }

        void IIndexedLookup<T>.Sort(int index, int count, System.Collections.Generic.IComparer<T> comparer)
        {
            base.Sort(index, count, comparer);
        }
    }

    /// <summary>
    /// A list of items that allows duplicate Ids and Names. Preserves an I'th ordering. Fast addition and lookup by index and name index.
    /// Suitable for when objects serialize their own Ids.
    /// </summary>
    internal class SmallStorageIdAndNameIndexed<T> : SmallStorage<T>, IWritableNameIndexedLookup<T> where T : AFObject, IAFNamedObject
    {
        /// <summary>
        /// Find an item with the given  case insensitive name.
        /// </summary>
        /// <param name="name">The name to search for.</param>
        /// <param name="returnDeletedItems">True to return deleted items.</param>
        /// <param name="value">The found item. Null if not found.</param>
        /// <returns>True if the item was found.</returns>
        public bool TryGetValue(string name, bool returnDeletedItems, out T value)
        {
            // A linear search is obviously very slow, but it should be rare for a collection to be very large.
            for (int i = 0; i < Count; i++)
            {
                if (this[i] != null)
                {
                    // Names are matched without regard to case. As with IDs, deleted items are
                    // skipped unless they are requested.
                    if (AFSupport.StringCompare(this[i].Name, name, true))
                    {
                        if (returnDeletedItems || !this[i].IsDeleted)
                        {
                            value = this[i];
                            return true;
                        }
                    }
                }
            }
            value = null;
            return false;
        }

        public void SetItem(int index, T item, bool permitDuplicateId, bool permitDuplicateName)
        {
            // Both duplicate flags are ignored; duplicate IDs and names are both allowed here.
            this[index] = item;
        }

        IWritableNameIndexedLookup<T> IWritableNameIndexedLookup<T>.Add(T item, bool permitDuplicateId, bool permitDuplicateName)
        {
            // At 10 items the contents move to a NameIndexedLookup, and the caller must use the
            // returned instance from then on.
            if (this.Count == SmallItemSize)
            {
                return ((IWritableNameIndexedLookup<T>)new NameIndexedLookup<T>((System.Collections.Generic.IEnumerable<T>)this)).Add(item, permitDuplicateId, permitDuplicateName);
            }
            base.Add(item);
            return this;
        }

        IWritableNameIndexedLookup<T> IWritableNameIndexedLookup<T>.Insert(int index, T item, bool permitDuplicateId, bool permitDuplicateName)
        {
            // Inserting past the limit promotes this storage the same way Add does.
            if (this.Count == SmallItemSize)
            {
                return ((IWritableNameIndexedLookup<T>)new NameIndexedLookup<T>((System.Collections.Generic.IEnumerable<T>)this)).Insert(index, item, permitDuplicateId, permitDuplicateName);
            }
            base.Insert(index, item);
            return this;
        }

        void IIndexedLookup<T>.Sort(int index, int count, System.Collections.Generic.IComparer<T> comparer)
        {
            base.Sort(index, count, comparer);
        }
    }
}
