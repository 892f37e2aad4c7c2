/*
 * One page of a paged AFObject collection, with indexed reads and with add, insert, update and
 * remove calls that each take an inLoad flag. It also supports swaps, range sorts and array
 * copies. Pages come from IAFPagedSource.GetItemsPage and IAFPagedCollection.AllocatePage, and
 * CopyPage copies between them.
 */
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.AF;

internal interface IAFCollectionPage<T> : IEnumerable<T> where T : AFObject
{
    int Count { get; }
    void Add(T item, bool inLoad);
    void SetItems(T[] reorderedItems);
    bool Remove(T item, bool inLoad);
    T this[int index] { get; }
    int IndexOf(T item);
    void Insert(int index, T item, bool inLoad);
    void UpdateItem(int index, T item, bool inLoad);
    void RemoveAt(int index, bool inLoad);
    void SwapItems(int firstIndex, int secondIndex);
    void Sort(int index, int count, IComparer<T> comparer);
    T[] ToArray();
    void CopyTo(T[] array, int arrayIndex);
}
