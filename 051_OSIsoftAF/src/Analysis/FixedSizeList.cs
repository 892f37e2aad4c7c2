using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// A list with a number of slots fixed when it is built: slots can be read and replaced, but
    /// none can be added or removed. Derived lists may check or redirect the indexer.
    /// </summary>
    internal class FixedSizeList<T> : IList<T>
    {
        private readonly T[] _items;

        /// <summary>
        /// A list with no slots.
        /// </summary>
        public static IList<T> Empty { get; } = new FixedSizeList<T>(0);

        protected FixedSizeList(int size)
        {
            _items = new T[size];
        }

        public virtual T this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        public int Count => _items.Length;

        public bool IsReadOnly => false;

        /// <summary>
        /// Empties every slot.
        /// </summary>
        internal void ClearData()
        {
            Array.Clear(_items, 0, _items.Length);
        }

        public int IndexOf(T item)
        {
            for (int i = 0; i < Count; i++)
            {
                if (EqualityComparer<T>.Default.Equals(this[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        public bool Contains(T item) => IndexOf(item) >= 0;

        public void CopyTo(T[] array, int arrayIndex)
        {
            for (int i = 0; i < Count; i++)
            {
                array[arrayIndex + i] = this[i];
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Add(T item) => throw new NotSupportedException();

        public void Insert(int index, T item) => throw new NotSupportedException();

        public bool Remove(T item) => throw new NotSupportedException();

        public void RemoveAt(int index) => throw new NotSupportedException();

        public void Clear() => throw new NotSupportedException();
    }
}
