using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// A list of items that can be looked up by position and by ID.
    /// </summary>
    internal interface IIndexedLookup<T> : IEnumerable<T> where T : AFObject
    {
        int Count { get; }
        T this[int index] { get; }
        void Clear();
        int IndexOf(T item);
        bool Remove(T item);
        void RemoveAt(int index);
        void Sort(int index, int count, IComparer<T> comparer);
        void SwapItems(int firstIndex, int secondIndex);
        bool TryGetValue(Guid id, bool returnDeletedItems, out T value);
        void ChangeIdKey(T item, Guid oldId, Guid newId);
    }

    /// <summary>
    /// An indexed lookup that can grow. Add and Insert return the lookup to use from then on,
    /// which may be a new, larger storage.
    /// </summary>
    internal interface IWritableIndexedLookup<T> : IIndexedLookup<T> where T : AFObject
    {
        IWritableIndexedLookup<T> Add(T item, bool permitDuplicateId);
        IWritableIndexedLookup<T> Insert(int index, T item, bool permitDuplicateId);
        void SetItem(int index, T item, bool permitDuplicateId);
    }

    /// <summary>
    /// An indexed lookup that can also find items by their case-insensitive name.
    /// </summary>
    internal interface INameIndexedLookup<T> : IIndexedLookup<T> where T : AFObject
    {
        bool TryGetValue(string name, bool returnDeletedItems, out T value);
        bool UpdateNameIndex();
        void InvalidateNameIndex();
        void UpdateNameKey(T item);
        void SetNameKey(T item, string newKey);
    }

    /// <summary>
    /// A name-indexed lookup that can grow. Add and Insert return the lookup to use from then on.
    /// </summary>
    internal interface IWritableNameIndexedLookup<T> : INameIndexedLookup<T> where T : AFObject, IAFNamedObject
    {
        IWritableNameIndexedLookup<T> Add(T item, bool permitDuplicateId, bool permitDuplicateName);
        IWritableNameIndexedLookup<T> Insert(int index, T item, bool permitDuplicateId, bool permitDuplicateName);
        void SetItem(int index, T item, bool permitDuplicateId, bool permitDuplicateName);
    }
}
