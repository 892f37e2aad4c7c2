/*
 * A collection of AFObjects looked up by position or by Guid. ChangeIdKey re-keys an item whose ID
 * changes, TryGetItem can be told to include deleted items, and SyncRoot is the object to lock on.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.AF;

internal interface IAFIndexedCollection<T> : IEnumerable<T> where T : AFObject
{
    int Count { get; }
    void Clear();
    T this[int index] { get; }
    bool ContainsKey(Guid id);
    bool TryGetItem(Guid id, bool allowDeletedItems, out T value);
    void ChangeIdKey(T item, Guid oldId, Guid newId);
    object SyncRoot { get; }
    IList<T> AsReadOnly();
}
