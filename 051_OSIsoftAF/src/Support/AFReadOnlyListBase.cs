/*
 * Provides a read-only IList<T>. The base class routes reads to abstract members (GetItem, Count,
 * IndexOf, CopyTo and GetEnumerator), and every mutating member throws NotSupportedException.
 * AFReadOnlyIndexedCollection supplies those reads by forwarding each one to the
 * AFIndexedCollectionBase it holds. It keeps a reference to that collection, so reads go through
 * to its current contents.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// The base class for a list with no ability to modify it. 
    /// </summary>
    /// <typeparam name="T">The type of objects, which can have instances.</typeparam>
    internal abstract class AFReadOnlyListBase<T> : System.Collections.Generic.IList<T>
    {
        protected abstract T GetItem(int index);
        public abstract int Count { get; }

        public T this[int index]
        {
            get { return GetItem(index); }
            // IList<T> requires a setter, so writes through the indexer compile but always fail at
            // run time.
            set { throw new NotSupportedException(); }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(T item)
        {
            // Any negative result from the derived IndexOf counts as absent, so Contains is
            // exactly as correct as that IndexOf.
            return IndexOf(item) >= 0;
        }

        public abstract void CopyTo(T[] array, int arrayIndex);

        public abstract IEnumerator<T> GetEnumerator();

        public abstract int IndexOf(T item);

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The non-generic enumerator reuses the generic one, so both walk the same sequence.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Provides read-only access to an AFIndexedCollectionBase.
    /// </summary>
    /// <typeparam name="T">The type of objects, which can have instances.</typeparam>
    internal class AFReadOnlyIndexedCollection<T> : AFReadOnlyListBase<T>
        where T : AFObject
    {
        public AFReadOnlyIndexedCollection(AFIndexedCollectionBase<T> collection)
        {
            // The null check happens at construction, so every later forwarded call can assume a
            // live collection.
            if (collection == null)
                throw new ArgumentNullException("collection");
            this._collection = collection;
        }

        public override int Count
        {
            get { return _collection.Count; }
        }

        public override void CopyTo(T[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            // When the array fills up, the copy stops quietly instead of throwing. For example,
            // with 5 items, an array of length 4 and arrayIndex 2, items 0 and 1 go to slots 2 and
            // 3, and the method returns.
            foreach (T item in _collection)
            {
                if (arrayIndex >= array.Length)
                    return;
                array[arrayIndex] = item;
                arrayIndex++;
            }
        }

        public override IEnumerator<T> GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        public override int IndexOf(T item)
        {
            return _collection.IndexOf(item);
        }

        protected override T GetItem(int index)
        {
            return _collection[index];
        }

        private readonly AFIndexedCollectionBase<T> _collection;
    }
}
