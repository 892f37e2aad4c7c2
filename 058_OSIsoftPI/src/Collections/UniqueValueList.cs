namespace OSIsoft.PI.Collections
{
    using OSIsoft.PI.Resources;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    /// <summary>
    /// Represents a strongly typed list of objects that can be accessed by index. 
    /// Contains uniqueness validation where duplicate entries are not allowed.
    /// </summary>
    /// <typeparam name="T">The type of elements in the collection.</typeparam>
    [Serializable]
    public class UniqueValueList<T> : IList<T>
    {
        /// <summary>
        /// _list keeps the order, and _set mirrors its membership for fast duplicate checks under
        /// the chosen comparer. Every change must keep both holding the same items.
        /// </summary>
        private List<T> _list;
        private HashSet<T> _set;

        private void ThrowIfExist(T item)
        {
            // The check goes through the set, so the comparer decides what counts as a duplicate.
            // It throws ArgumentException before anything changes.
            if (Contains(item))
                throw new ArgumentException(Localizable.ItemFound, Nonlocalizable.Item);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="UniqueValueList{T}"/> class with a custom comparer for duplicate entry detection.
        /// </summary>
        /// <param name="comparer">The <see cref="IEqualityComparer{T}"/> implementation to use when performing equality comparisons on items in this collection, 
        /// or null to use the default equality comparer for the type of the value.</param>
        public UniqueValueList(IEqualityComparer<T> comparer = null)
        {
            _list = new List<T>();
            // A null comparer falls back to the default equality comparer of T.
            _set = new HashSet<T>(comparer ?? EqualityComparer<T>.Default);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="UniqueValueList{T}"/> class with items copied from another collection and a custom comparer for duplicate entry detection.
        /// </summary>
        /// <param name="items">The <see cref="IEnumerable{T}"/>  whose elements are copied to the new <see cref="UniqueValueList{T}"/>.</param>
        /// <param name="comparer">The <see cref="IEqualityComparer{T}"/> implementation to use when performing equality comparisons on items in this collection, 
        /// or null to use the default equality comparer for the type of the value.</param>
        public UniqueValueList(IEnumerable<T> items, IEqualityComparer<T> comparer = null)
        {
            if (items == null)
                throw new ArgumentNullException(Nonlocalizable.Items);

            comparer = comparer ?? EqualityComparer<T>.Default;

            // A UniqueValueList source with the same comparer is copied in bulk, without a check per item.
            if (items is UniqueValueList<T> && ((UniqueValueList<T>)items)._set.Comparer.Equals(comparer))
            {
                _list = new List<T>((UniqueValueList<T>)items);
                _set = new HashSet<T>((UniqueValueList<T>)items, comparer);
            }
            else
            {
                _list = new List<T>();
                _set = new HashSet<T>(comparer);
                // Any other source goes through Add, so its first duplicate throws
                // ArgumentException.
                foreach (var item in items)
                {
                    Add(item);
                }
            }
        }

        #region IList<T> Members

        /// <summary>
        /// Returns the index of a specific item in the <see cref="UniqueValueList{T}"/>.
        /// </summary>
        /// <param name="item">The <see cref="UniqueValueList{T}"/> in the collection to locate.</param>
        /// <returns>
        /// The index of <paramref name="item"/> if found in the list; otherwise, -1.
        /// </returns>
        public int IndexOf(T item)
        {
            // Uses the list's default equality for T, not the set comparer.
            return _list.IndexOf(item);
        }

        /// <summary>
        /// Inserts an element into the <see cref="UniqueValueList{T}"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The <see cref="UniqueValueList{T}"/> to add to the list.</param>
        public void Insert(int index, T item)
        {
            // Checked first, so a rejected item leaves both collections unchanged. The index may
            // range from 0 to Count.
            ThrowIfExist(item);
            _list.Insert(index, item);
            _set.Add(item);
        }

        /// <summary>
        /// Removes the element at the specified index of the <see cref="UniqueValueList{T}"/>.
        /// </summary>
        /// <param name="index">he zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            // The item is read before removal so that it can also be taken out of the set.
            var item = _list[index];
            _list.RemoveAt(index);
            _set.Remove(item);
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <value>
        /// The element at the specified index.
        /// </value>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        public T this[int index]
        {
            get
            {
                return _list[index];
            }
            set
            {
                // Any value already present is rejected, including the value currently in this
                // slot.
                ThrowIfExist(value);

                var item = _list[index];
                _list[index] = value;
                // The old item leaves the set only after the list slot has been overwritten.
                _set.Remove(item);
                _set.Add(value);
            }
        }

        #endregion

        #region ICollection<T> Members

        /// <summary>
        /// Adds an item to the <see cref="UniqueValueList{T}"/>.
        /// </summary>
        /// <param name="item">The object to add to the <see cref="UniqueValueList{T}"/>.</param>
        public void Add(T item)
        {
            ThrowIfExist(item);
            _list.Add(item);
            _set.Add(item);
        }

        /// <summary>
        /// Removes all items from the <see cref="UniqueValueList{T}"/>.
        /// </summary>
        public void Clear()
        {
            _list.Clear();
            _set.Clear();
        }

        /// <summary>
        /// Determines whether the <see cref="UniqueValueList{T}"/> contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="UniqueValueList{T}"/>.</param>
        /// <returns>
        ///     <strong> true</strong> if <paramref name="item"/> is found in the <see cref="UniqueValueList{T}"/>; otherwise, <strong>false</strong>.
        /// </returns>
        public bool Contains(T item)
        {
            // A constant-time check through the set that honours the comparer.
            return _set.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the <see cref="UniqueValueList{T}"/> to an Array, starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from <see cref="UniqueValueList{T}"/>. 
        /// The Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="UniqueValueList{T}"/>.
        /// </summary>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }


        /// <summary>
        /// Gets a value indicating whether the <see cref="UniqueValueList{T}"/> is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Always false, because the wrapped List is never read-only.
                return ((ICollection<T>)_list).IsReadOnly;
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="UniqueValueList{T}"/>.
        /// </summary>
        /// <param name="item">The object to remove from the <see cref="UniqueValueList{T}"/>.</param>
        /// <returns>
        ///     <strong>True</strong>, if <paramref name="item"/> was successfully removed from the <see cref="UniqueValueList{T}"/>; 
        ///            otherwise, <strong>false</strong>. This method also returns <strong>false</strong> if item is not found 
        ///            in the original <see cref="UniqueValueList{T}"/>.
        /// </returns>
        public bool Remove(T item)
        {
            // The set is checked first, so an absent item returns false without scanning the list.
            return _set.Remove(item) && _list.RemoveAll(x => _set.Comparer.Equals(x, item)) > 0;
        }
        #endregion

        #region IEnumerable<TValue> Members

        /// <summary>
        /// Enumerates in list order, the order in which items were added or inserted.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Tries to add an item to the <see cref="UniqueValueList{T}"/>.
        /// </summary>
        /// <param name="item">The object to add to the <see cref="UniqueValueList{T}"/>.</param>
        /// <returns>
        ///     <strong>True</strong>, if <paramref name="item"/> was successfully added to the <see cref="UniqueValueList{T}"/>; 
        ///     otherwise, <strong>false</strong>. This method also returns <strong>false</strong> if item is already present in 
        ///     the original <see cref="UniqueValueList{T}"/>.
        /// </returns>
        public bool TryAdd(T item)
        {
            // HashSet.Add pretty much works like we need, preventing duplicates before something is added
            // if the item is in there, return false; otherwise it will return true if it is added
            if (_set.Add(item))
            {
                // The list grows only when the set accepted the item as new.
                _list.Add(item);
                return true;
            }
            return false;
        }

    }
}
