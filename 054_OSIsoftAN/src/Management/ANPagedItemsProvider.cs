/*
 * Holds the current search criteria and the page of items loaded for it, choosing a page loader by
 * the criteria's item type. Setting new criteria, or calling Reload, starts an asynchronous load
 * that raises LoadItemsStarted and LoadItemsCompleted around the loader call, then swaps in the
 * new page and moves live updates from the old items to the new ones. The optional token source is
 * read at the start of each load; if that token is cancelled by the time the loader returns, the
 * result is discarded.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.AN.Management
{
    internal class ANPagedItemsProvider : ANNotifyPropertyChanged, IANPagedItemsProvider
    {
        /// <summary>
        /// One loader per item type; registering a second loader for the same type replaces the
        /// first.
        /// </summary>
        private Dictionary<WCF.ANSearchItemType, IANPageLoader> _pageLoaders = new Dictionary<WCF.ANSearchItemType, IANPageLoader>();

        private WCF.ANSearchCriteria _searchCriteria;
        private IANPagedItems _pagedItems;
        /// <summary>
        /// Called at the start of every load to get that load's token; when null, loads use
        /// CancellationToken.None and are never cancelled.
        /// </summary>
        private Func<CancellationToken> _getCancellationToken;

        public ANPagedItemsProvider(Func<CancellationToken> getCancellationToken = null)
        {
            _getCancellationToken = getCancellationToken;
        }

        public event EventHandler LoadItemsStarted;
        public event EventHandler LoadItemsCompleted;

        public WCF.ANSearchCriteria SearchCriteria
        {
            get { return _searchCriteria; }
            set
            {
                if (_searchCriteria != value)
                {
                    _searchCriteria = value;
                    OnPropertyChanged(nameof(SearchCriteria));
                    // The load is not awaited, so the setter returns at once and a fault in the
                    // load is not rethrown here.
                    LoadPage().ContinueWith(t => { }, TaskContinuationOptions.OnlyOnFaulted);
                }
            }
        }

        public IANPagedItems PagedItems
        {
            get { return _pagedItems; }
            private set
            {
                _pagedItems = value;
                OnPropertyChanged(nameof(PagedItems));
            }
        }

        public IEnumerable<IANPageLoader> RegisteredPageLoaders => _pageLoaders.Values;

        public void AddPageLoader(IANPageLoader pageLoader)
        {
            if (pageLoader == null)
                return;
            _pageLoaders[pageLoader.ItemType] = pageLoader;
        }

        /// <summary>
        /// Allows to forcibly reload the current page
        /// </summary>
        public void Reload()
        {
            LoadPage().ContinueWith(t => { }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private IANPageLoader GetPageLoader()
        {
            // Without criteria, or with no loader registered for its item type, LoadPage does
            // nothing and raises no events.
            if (SearchCriteria == null)
                return null;
            if (_pageLoaders.TryGetValue(SearchCriteria.ItemType, out IANPageLoader loader))
                return loader;
            return null;
        }

        private async Task LoadPage()
        {
            var cancellationToken = (_getCancellationToken != null) ? _getCancellationToken() : CancellationToken.None;

            var loader = GetPageLoader();

            if (loader != null)
            {
                // Handlers are captured once, so the completed handlers raised at the end are the
                // ones present when the load began.
                var handler = LoadItemsStarted;
                var completed = LoadItemsCompleted;

                if (handler != null)
                    handler.Raise(this);

                IANPagedItems loadedItems;
                try
                {
                    loadedItems = await loader.LoadFromCriteriaAsync(SearchCriteria);
                }
                catch
                {
                    // Completed is still raised when the loader throws, so listeners see the end
                    // of the load before the exception is rethrown into the task.
                    if (completed != null)
                        completed.Raise(this);
                    throw;
                }

                if (cancellationToken.IsCancellationRequested)
                    return;

                // Suspend live updates for old items
                if (PagedItems != null)
                {
                    foreach (var item in PagedItems.Items)
                    {
                        // Items are suspended and resumed only after the cancellation check, so a
                        // cancelled load leaves the items on screen live.
                        item.IsSuspended = true;
                    }
                }
                // Enable live updates for new items
                if (loadedItems != null)
                {
                    foreach (var item in loadedItems.Items)
                    {
                        item.IsSuspended = false;
                    }
                }

                // If the loader returned null, PagedItems becomes null.
                PagedItems = loadedItems;

                if (completed != null)
                    completed.Raise(this);
            }
        }
    }
}
