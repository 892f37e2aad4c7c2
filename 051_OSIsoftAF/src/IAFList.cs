/*
 * A public non-generic IList of AFObjects that exposes its PI system, database and parent, and the
 * identities of the list and of its items. It also reports paging support, paging state and page
 * size, looks items up by Guid or name, and sorts with an optional comparer and range.
 */
using System.Collections;

namespace OSIsoft.AF;

public interface IAFList : IList
{
    PISystem PISystem { get; }
    AFDatabase Database { get; }
    AFObject Parent { get; }
    AFIdentity Identity { get; }
    AFIdentity ItemIdentity { get; }
    bool IsDeleted { get; }

    bool SupportsPaging { get; }
    bool IsPaging { get; }
    int PageSize { get; }

    AFObject this[System.Guid id] { get; }
    AFObject this[string name] { get; }
    bool Contains(System.Guid id);
    bool Contains(string name);

    void Sort();
    void Sort(IComparer comparer);
    void Sort(int index, int count, IComparer comparer);
}
