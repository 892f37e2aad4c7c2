using System;
using System.Collections.Generic;
using System.Globalization;
using OSIsoft.AF;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Helper methods for managing a collection of objects
    /// which are expected to be mostly 'one' collections.
    /// </summary>
    /// <remarks>
    /// Eliminates excessive memory allocations for small collections.
    /// </remarks>
    internal static class OneOrMany
    {
        /// <summary>
        /// Append an item to a collection
        /// </summary>
        /// <returns>True if the item was updated and a new result must be assigned</returns>
        public static bool AppendAndUpdate<T>(ref object itemOrItemList, T newItem)
        {
            // Storage is null when empty, a bare T when it holds one item, and a List<T> when it
            // holds two or more; a List<T> always has at least two items.
            List<T> itemList = itemOrItemList as List<T>;

            // Not a list, so the stored object is either empty (null) or the single item; an empty
            // slot takes the new item bare.
            if(itemList == null)
            {
                if (itemOrItemList == null)
                {
                    itemOrItemList = newItem;
                    return true;
                }
                // app passed either a List<T> of length != 1 or a single item
                T newList = (T)itemOrItemList;
                itemList = new List<T>();
                itemList.Add(newList);
                itemList.Add(newItem);
                // The caller's slot now holds a new list, so true tells the caller to store the
                // updated reference.
                itemOrItemList = itemList;
                return true;
            }
            else
            {
                itemList.Add(newItem);
                // The existing list was changed in place, so the caller's reference is still
                // valid.
                return false;
            }
        }

        /// <summary>
        /// Remove an item from a collection
        /// </summary>
        /// <returns>True if the item was updated and a new result must be assigned</returns>
        public static bool RemoveAtIndexAndUpdate<T>(ref object itemOrItemList, int indexToRemove)
        {
            var itemList = itemOrItemList as List<T>;

            if (itemList == null)
            {
                // Null fails this check, so an empty slot lands in the error branch below.
                if (itemOrItemList is T)
                {
                    // Caller passed either a List<T> of length != 1 or a single item
                    if (indexToRemove == 0)
                    {
                        // Removing the only item returns the slot to the empty (null) form.
                        itemOrItemList = null;
                        return true;
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format(
                            CultureInfo.InvariantCulture,
                            Resources.ERR_IndexOutOfRangeForSingleItem,
                            indexToRemove.ToString(CultureInfo.InvariantCulture)));
                    }
                }
                else
                {
                    throw new InvalidOperationException(Resources.ERR_CannotRemoveFromEmptyCollection);
                }
            }
            else
            {
                // Throws ArgumentOutOfRangeException when the index is outside the list.
                itemList.RemoveAt(indexToRemove);

                // We've removed an item and have a single item left
                if (itemList.Count == 1)
                {
                    // The list shrinks back to the bare-item form as soon as one item is left,
                    // which keeps the "list means two or more" rule.
                    itemOrItemList = itemList[0];
                    return true;
                }

                // We haven't removed enough items to switch storage mode
                return false;
            }
        }

        /// <summary>
        /// Determine if the collection is empty
        /// </summary>
        /// <param name="itemOrItemList">Object; may be a List{T} of T, or a single T</param>
        /// <returns>True if the item is empty</returns>
        public static bool IsEmpty(object itemOrItemList)
        {
            // Only null means empty, because one item is stored bare and a list always holds two
            // or more.
            return itemOrItemList == null;
        }

        /// <summary>
        /// Get an indexable version of a list
        /// </summary>
        public static Indexable<T> AsIndexable<T>(object itemOrItemList)
        {
            return new Indexable<T>(itemOrItemList);
        }

        /// <summary>
        /// Represents a collection that may contain one or more than one item.
        ///
        /// If a single item (count = 1) e.g. the param itemOrItemList is not an list.
        /// </summary>
        internal struct Indexable<T>
        {
            /// <summary>
            /// Initializes a new instance of the Indexable structure
            /// for the specified collection.
            /// </summary>
            /// <param name="itemOrItemList">The collection; may be a List{T} of T or a single T</param>
            public Indexable(object itemOrItemList)
            {
                if(itemOrItemList == null)
                {
                    _count = 0;
                    _list = null;
                    _singleItem = default(T);
                }
                else
                {
                    // Neither branch copies the list, so this view sees later in-place changes but
                    // keeps the count taken here.
                    _list = itemOrItemList as List<T>;

                    if (_list == null)
                    {
                        _singleItem = (T)itemOrItemList;
                        _count = 1;
                    }
                    else
                    {
                        _singleItem = default(T);
                        _count = _list.Count;
                    }
                }
            }

            /// <summary>
            /// Gets a count of the number of items in the collection.
            /// </summary>
            public int Count
            {
                get { return _count; }
            }

            /// <summary>
            /// Retrieve the item at the specified index
            /// </summary>
            /// <param name="index">The index to retrieve. Must be less than this.Count.</param>
            /// <returns>Item at index</returns>
            public T this[int index]
            {
                get
                {
                    // The single-item path is taken only for index 0 with a count of 1; any other
                    // index goes to the list, and on a single or empty view _list is null, so it
                    // throws.
                    return (index == 0 && _count == 1) ?
                        _singleItem : _list[index];
                }
            }

            /// <summary>
            /// Count of the number of items according to the type of
            /// _itemOrItemList.
            /// </summary>
            private int _count;

            /// <summary>
            /// Collection of items.
            /// </summary>
            private List<T> _list;

            /// <summary>
            /// Single item in a collection.
            /// </summary>
            private T _singleItem;
        }
    }
}
