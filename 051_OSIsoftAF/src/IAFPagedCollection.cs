/*
 * Splits an AFObject collection into pages of PageSize items, drawn from the IAFPagedSource given
 * to SetSource. The key count is set or adjusted apart from the loaded pages, and page info
 * records each page's last name and its duplicate count. Pages can be allocated, copied, removed
 * or searched to remove an item, switched between strong and weak references, and dumped to an
 * AFETWTraceBuffer.
 */
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF;

internal interface IAFPagedCollection<T> where T : AFObject
{
    bool IsInitialized { get; }
    int PageSize { get; }
    int PageCount { get; }

    int Count { get; }
    void SetSource(IAFPagedSource<T> enumerable);
    void SetKeyCount(int keyCount);
    void AdjustKeyCount(int keyCountAdjustment);

    AFCollection<T>.AFPageInfo GetStartPageInfo(int page);
    bool TryGetPageInfo(int page, out AFCollection<T>.AFPageInfo pageInfo);

    IAFCollectionPage<T> AllocatePage(int page, bool isStrongReference);
    void UpdatePageInfo(int page, string lastName, int lastDuplicateCount);

    void CopyPage(IAFCollectionPage<T> copyFrom, IAFCollectionPage<T> copyTo);

    bool RemovePage(int page);
    bool FindInPagesAndRemoveItem(T item, bool inLoad);

    void ResetCollection();

    void ConvertToWeakReferences(bool cache);
    void ConvertToStrongReferences();

    void DumpAllPages(AFETWTraceBuffer buffer, bool detail);
}
