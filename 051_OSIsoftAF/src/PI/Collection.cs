using System;
using System.Collections.Generic;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Represents a collection of objects ordered based on string name.
    /// </summary>
    internal class AFBaseNameCollection<T> : System.Collections.ObjectModel.KeyedCollection<string, T> where T : IAFNamedObject
    {
        /// <summary>
        /// Names compare with OrdinalIgnoreCase, so "Tag1" and "TAG1" are the same key. With
        /// threshold 10, the lookup dictionary is built only once the collection holds more than 10
        /// items.
        /// </summary>
        internal AFBaseNameCollection() : base(StringComparer.OrdinalIgnoreCase, 10) { }

        /// <summary>
        /// Gets the element with the specified name.
        /// </summary>
        /// <param name="key">
        /// The name of the element and must not be a null reference (<b>Nothing</b> in Visual Basic).
        /// </param>
        /// <param name="value">
        /// The value of the element with the specified key, or <b>null</b> if the operation failed
        /// or if the key was not found in the <see cref="T:System.Collections.ObjectModel.KeyedCollection`2" />.
        /// </param>
        /// <returns>
        /// <b>true</b> if the key was found in the <see cref="T:System.Collections.ObjectModel.KeyedCollection`2" />; 
        /// otherwise, <b>false</b>.
        /// </returns>
        public bool TryGetValue(string key, out T value)
        {
            // Dictionary stays null while the collection holds 10 or fewer items, so small
            // collections fall through to the linear scan below.
            if (Dictionary != null)
            {
                return Dictionary.TryGetValue(key, out value);
            }

            // When Dictionary == null, search the items using the collection's comparer.
            foreach (T item in Items)
            {
                // Comparer is the OrdinalIgnoreCase comparer given to the base constructor, so the
                // scan matches the same names a dictionary lookup would.
                if (Comparer.Equals(GetKeyForItem(item), key))
                {
                    value = item;
                    return true;
                }
            }

            // Reached on a miss or an empty collection. The out value is then default(T).
            value = default(T);
            return false;
        }

        /// <summary>
        /// Added because the default Add method does not replace an existing
        /// named object with one with an equivalent name.
        /// </summary>
        /// <param name="item">group to add</param>
        public void AddOrUpdate(T item)
        {
            // Removing and re-adding moves the item to the end of the list, so it does not keep
            // the replaced item's position.
            if (Contains(GetKeyForItem(item)))
                Remove(GetKeyForItem(item));

            base.Add(item);
        }

        /// <summary>
        /// Changes the name of an existing item in the collection
        /// </summary>
        /// <param name="item">The item whose name we want to change</param>
        /// <param name="oldKey">The old name of the item</param>
        /// <param name="newKey">The new name of the item</param>
        /// <returns>true if the item was found and the name successfully changed, false otherwise</returns>
        public bool ChangeKey(T item, string oldKey, string newKey)
        {
            T oldItem;
            // ChangeItemKey throws if the item is not in the collection. Checking first returns
            // false instead, including when another object holds oldKey. The item must not be
            // null, or Equals throws.
            if (TryGetValue(oldKey, out oldItem) && item.Equals(oldItem))
            {
                base.ChangeItemKey(item, newKey);
                return true;
            }

            return false;
        }

        public bool RemoveKey(string key)
        {
            return Remove(key);
        }

        /// <summary>
        /// Sorts elements of <see cref="T:System.Collection.ObjectModel.KeyedCollection`2"/> by using the default comparer. 
        /// </summary>
        public void Sort()
        {
            // Collection<T> keeps its items in a List<T> unless another IList was supplied.
            // Sorting in place needs the List<T> methods.
            List<T> list = Items as List<T>;
            if (list == null)
                throw new NotSupportedException();

            // The default comparer requires T to be comparable, or List.Sort throws
            // InvalidOperationException. Sorting changes only order, never keys, so the lookup
            // dictionary stays valid.
            list.Sort();
        }

        /// <summary>
        /// Sorts elements of <see cref="T:System.Collection.ObjectModel.KeyedCollection`2"/> 
        /// by using a specified comparer.
        /// </summary>
        /// <param name="comparer">The comparer to use.</param>
        public void Sort(IComparer<T> comparer)
        {
            List<T> list = Items as List<T>;
            if (list == null)
                throw new NotSupportedException();

            list.Sort(comparer);
        }

        /// <summary>
        /// Sorts elements of the <see cref="T:System.Collections.Generic.List`1"/> by using a specified comparer.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the first elements of range to sort.
        /// </param>
        /// <param name="count">The length of the range to sort.</param>
        /// <param name="comparer">The comparer to use.</param>
        public void Sort(int index, int count, IComparer<T> comparer)
        {
            List<T> list = Items as List<T>;
            if (list == null)
                throw new NotSupportedException();

            list.Sort(index, count, comparer);
        }

        /// <summary>
        /// Sorts the elements of the <see cref="T:System.Collection.ObjectModel.KeyedCollection`2"/> 
        /// using the specified <see cref="T:System.Collections.IComparer"/>. 
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the first elements of range to sort.
        /// </param>
        /// <param name="count">The length of the range to sort.</param>
        /// <param name="comparer">The comparer to use.</param>
        public void Sort(int index, int count, System.Collections.IComparer comparer)
        {
            List<T> list = Items as List<T>;
            if (list == null)
                throw new NotSupportedException();

            // List<T>.Sort has no overload that takes a non-generic IComparer, but Array.Sort
            // does. So the items are copied out, the range is sorted, and the list is refilled in
            // the new order. Items outside index..index+count keep their places.
            T[] arrayItems = list.ToArray();
            Array.Sort(arrayItems, index, count, comparer);
            list.Clear();
            list.AddRange(arrayItems);
        }

        /// <summary>Extracts the name from an element.</summary>
        /// <returns>The name for the specified element.</returns>
        /// <param name="item">The element from which to extract the name.</param>
        protected override string GetKeyForItem(T item)
        {
            // A null item is keyed by the empty string, so it collides with any item whose Name is
            // empty.
            if (item == null)
                return string.Empty;

            return item.Name;
        }
    }

    /// <summary>
    /// Represents an collection of objects ordered based on guid id.
    /// </summary>
    internal class AFBaseGuidCollection<T> : System.Collections.ObjectModel.KeyedCollection<Guid, T> where T : AFObject
    {
        /// <summary>
        /// A null comparer makes the base class use the default Guid equality comparer. Dictionary
        /// creation follows the same threshold of 10 as the name collection.
        /// </summary>
        internal AFBaseGuidCollection() : base(null, 10) { }

        /// <summary>
        /// Gets the element with the specified guid.
        /// </summary>
        /// <param name="key">
        /// The Guid of the element.
        /// </param>
        /// <param name="value">
        /// The value of the element with the specified key, or <b>null</b> if the operation failed
        /// or if the key was not found in the <see cref="T:System.Collections.ObjectModel.KeyedCollection`2" />.
        /// </param>
        /// <returns>
        /// <b>true</b> if the key was found in the <see cref="T:System.Collections.ObjectModel.KeyedCollection`2" />; 
        /// otherwise, <b>false</b>.
        /// </returns>
        public bool TryGetValue(Guid key, out T value)
        {
            // Dictionary is null until the collection holds more than 10 items. Until then a key
            // is found by scanning.
            if (Dictionary != null)
            {
                return Dictionary.TryGetValue(key, out value);
            }

            foreach (T item in Items)
            {
                if (Comparer.Equals(GetKeyForItem(item), key))
                {
                    value = item;
                    return true;
                }
            }

            value = default(T);
            return false;
        }

        /// <summary>
        /// Changes the id of an existing item in the collection
        /// </summary>
        /// <param name="item">The item whose ID we want to change</param>
        /// <param name="oldKey">The old ID of the item</param>
        /// <param name="newKey">The new ID of the item</param>
        /// <returns>true if the item was found and the name successfully changed, false otherwise</returns>
        public bool ChangeKey(T item, Guid oldKey, Guid newKey)
        {
            T oldItem;

            // The lookup guards ChangeItemKey, which throws for an item not in the collection. A
            // mismatch returns false.
            if (TryGetValue(oldKey, out oldItem) && item.Equals(oldItem))
            {
                base.ChangeItemKey(item, newKey);
                return true;
            }

            return false;
        }

        public bool RemoveKey(Guid key)
        {
            return Remove(key);
        }

        /// <summary>Extracts the ID from an element.</summary>
        /// <returns>The Guid ID for the specified element.</returns>
        /// <param name="item">The element from which to extract the ID.</param>
        protected override Guid GetKeyForItem(T item)
        {
            // A null item is keyed by Guid.Empty, so it collides with any item whose ID is
            // Guid.Empty.
            if (item == null)
                return Guid.Empty;

            return item.ID;       
        }
    }
}
