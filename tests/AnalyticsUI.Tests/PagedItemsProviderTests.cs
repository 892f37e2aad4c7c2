/*
 * Exercises ANPagedItemsProvider with a test page loader whose result comes from a delegate. The
 * cases are a loader that throws, a load cancelled while its loader runs, and a template criterion
 * whose choice is written back unchanged. Setting SearchCriteria or calling Reload starts a load,
 * and each assertion follows straight after, so the events and PagedItems must be settled by the
 * time those calls return. Page and Item are minimal members of the provider's interfaces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AN;
using OSIsoft.AN.Library;
using OSIsoft.AN.Management;
using OSIsoft.AN.Management.Searching;
using OSIsoft.AN.WCF;
using Xunit;

namespace AnalyticsUI.Tests
{
    /// <summary>
    /// The management screen's paged items: a load through the page loader of the criteria's item
    /// type replaces the items on screen and raises LoadItemsStarted, then LoadItemsCompleted.
    /// </summary>
    public sealed class PagedItemsProviderTests
    {
        [Fact]
        public void Load_WhenTheLoaderFails_StillRaisesCompleted()
        {
            var provider = new ANPagedItemsProvider();
            // The throw happens inside LoadFromCriteriaAsync, which turns it into a faulted task;
            // the provider must still raise Completed for that task.
            provider.AddPageLoader(new Loader(() => { throw new InvalidOperationException("service down"); }));
            int started = 0, completed = 0;
            provider.LoadItemsStarted += (s, e) => started++;
            provider.LoadItemsCompleted += (s, e) => completed++;

            provider.SearchCriteria = Criteria();

            // Exactly one of each event, so the failure neither skips Completed nor raises it
            // twice.
            Assert.Equal(1, started);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void Load_CancelledWhileLoading_LeavesTheItemsOnScreenLive()
        {
            var source = new CancellationTokenSource();
            // Every load takes its token from this one source, and once the source is cancelled
            // the token stays cancelled.
            var provider = new ANPagedItemsProvider(() => source.Token);
            var shown = new Item();
            var first = new Page(shown);
            provider.AddPageLoader(new Loader(() => first));
            provider.SearchCriteria = Criteria();
            Assert.Same(first, provider.PagedItems);

            // The user starts another search, which cancels this load while the loader runs.
            provider.AddPageLoader(new Loader(() => { source.Cancel(); return new Page(new Item()); }));
            // The newly added loader has the same item type as the first. It cancels the token
            // before returning its page, so that page must be discarded.
            provider.Reload();

            Assert.Same(first, provider.PagedItems);
            // The item already shown must not be left suspended by the abandoned load.
            Assert.False(shown.IsSuspended);
        }

        [Fact]
        public void TemplateCriterion_WithNoTemplateChosen_KeepsAnEmptyFilterWhenItsChoiceIsWrittenBack()
        {
            // The filter starts with an empty template name, as when no template has been chosen.
            var token = new TemplateSearchToken(new AFSearchFilterToken(AFSearchFilter.Template, string.Empty), ANSearchItemType.Analysis, null);

            // The template list shows the choice it reads, and writes it back when that choice is confirmed.
            token.SelectedTemplate = token.SelectedTemplate;

            // Writing back the unchanged choice must keep the empty string rather than turn it
            // into null or a template name.
            Assert.Equal(string.Empty, token.Value);
        }

        private static ANSearchCriteria Criteria()
        {
            // Empty ids and lists are enough here, because the test loaders ignore the criteria
            // and only the item type matters.
            return new ANSearchCriteria(ANSearchItemType.Analysis, Guid.Empty, Guid.Empty, new List<ANSearchCriterion>(), new List<AFSearchFilterToken>());
        }

        private sealed class Loader : IANPageLoader
        {
            private readonly Func<IANPagedItems> _load;

            public Loader(Func<IANPagedItems> load)
            {
                _load = load;
            }

            public ANSearchItemType ItemType => ANSearchItemType.Analysis;

            /// <summary>
            /// Returns a completed task holding the delegate's page; an exception from the delegate
            /// comes back as a faulted task rather than being thrown from this call.
            /// </summary>
            public Task<IANPagedItems> LoadFromCriteriaAsync(ANSearchCriteria searchCriteria)
            {
                try
                {
                    return Task.FromResult(_load());
                }
                catch (Exception ex)
                {
                    var failed = new TaskCompletionSource<IANPagedItems>();
                    failed.SetException(ex);
                    return failed.Task;
                }
            }

            public Task<IEnumerable<AFObject>> LoadRawObjectsFromCriteriaAsync(ANSearchCriteria searchCriteria)
            {
                return Task.FromResult<IEnumerable<AFObject>>(new AFObject[0]);
            }

            public void ClearItems()
            {
            }
        }

        private sealed class Page : IANPagedItems
        {
            public Page(params IANSelectable[] items)
            {
                Items = items;
            }

            /// <summary>
            /// Add and remove are empty: a page never changes, so no handler needs to be kept.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }

            public ANCountInformation ItemsCount => null;

            public IEnumerable<IANSelectable> Items { get; }

            public string Error => null;

            public bool IsError => false;

            public string Info => null;

            public bool IsInfo => false;
        }

        private sealed class Item : IANSelectable
        {
            public bool IsSelected { get; set; }

            public bool IsSuspended { get; set; }

            public IANSelectionTracker SelectionTracker { get; set; }

            public void OnSelectionChanged()
            {
            }
        }
    }
}
