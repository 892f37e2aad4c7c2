/*
 * Keeps searches in a read-only observable collection, with add, delete, a per-database clear
 * whose clearFromStored flag defaults to false, and an asynchronous per-database load.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF;

namespace OSIsoft.AN.Management.Searching
{
    internal interface IANSearches
    {
        ReadOnlyObservableCollection<ANSearch> Searches { get; }

        void AddSearch(ANSearch search);

        void DeleteSearch(ANSearch search);

        void ClearAllSearches(Guid dbID, bool clearFromStored = false);

        Task LoadSearchesAsync(AFDatabase db, CancellationToken cancellationToken);
    }
}
