/*
 * Supplies paged items for settable search criteria from a set of registered page loaders; Reload
 * starts a load, and two events are named for a load starting and completing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management
{
    internal interface IANPagedItemsProvider : INotifyPropertyChanged
    {
        event EventHandler LoadItemsStarted;

        event EventHandler LoadItemsCompleted;

        ANSearchCriteria SearchCriteria { get; set; }

        IANPagedItems PagedItems { get; }

        IEnumerable<IANPageLoader> RegisteredPageLoaders { get; }

        void Reload();
    }
}
