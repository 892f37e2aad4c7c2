/*
 * Finds the analyses that match a search and turns them into paged, displayable items for the
 * management UI. LoadFromCriteriaAsync runs the search on a worker thread through
 * FindAnalysesFromSearchCriteria, which passes the criteria, the current database and an optional
 * service-backed finder to ANUniversalFinder. GetPagedItems then wraps each result in a cached
 * ANAnalysisViewable, bulk-loads targets and statuses, and returns either the items or an info
 * message. Failures come back as ANPagedItems with an Error string rather than as exceptions, and
 * cancellation returns null.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AN.Library;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management.Analysis
{
    internal class ANAnalysisPageLoader : ANPageLoaderBase, IANPageLoader
    {
        /// <summary>
        /// Called on every search, so each load uses whatever database is current at that moment.
        /// </summary>
        private readonly Func<ANDatabase> _getDatabase;
        private Func<CancellationToken> _getCancellationToken;
        /// <summary>
        /// Stays null when no client factory is given, and is then passed to the finder as null.
        /// </summary>
        private IANCustomFinder<AFAnalysis> _serviceAnalysisFinder;
        /// <summary>
        /// Keyed by analysis ID and kept across loads, so repeated searches reuse the same viewable
        /// objects until ClearItems empties it.
        /// </summary>
        private ItemsCache<ANAnalysisViewable> _cache;
        /// <summary>
        /// Only chooses which "nothing found" message is shown when a search returns no items.
        /// </summary>
        private bool _supportsNewSearch = true;

        /// <summary>
        /// RuntimeStatus is the single field handed to the service-backed finder.
        /// </summary>
        private static readonly HashSet<ANSearchCriterion.Field> ServiceFields = new HashSet<ANSearchCriterion.Field>
        {
            ANSearchCriterion.Field.RuntimeStatus
        };

        public ANAnalysisPageLoader(Func<ANDatabase> getDatabase, Func<IANClientToManagerWCFContract> getClient, Func<CancellationToken> getCancellationToken, bool supportsNewSearch = true)
        {
            _getDatabase = getDatabase;
            if (getClient != null)
            {
                _serviceAnalysisFinder = new ANServiceAnalysisFinder<IANClientToManagerWCFContract>(getClient, ServiceFields);
            }
            _cache = new ItemsCache<ANAnalysisViewable>();
            _getCancellationToken = getCancellationToken;
            this._supportsNewSearch = supportsNewSearch;
        }

        #region IANPageLoader implementations

        /// <summary>
        /// Get the item type of this page loader.
        /// </summary>
        public ANSearchItemType ItemType => ANSearchItemType.Analysis;

        /// <summary>
        /// Load the analyses from the given criteria.
        /// </summary>
        /// <param name="searchCriteria">the encoded search criteria</param>
        /// <returns>null if the operation was cancelled</returns>
        public async Task<IANPagedItems> LoadFromCriteriaAsync(ANSearchCriteria searchCriteria)
        {
            // With no token provider the load cannot be cancelled; an already cancelled token
            // returns null before any work starts.
            var token = _getCancellationToken != null ? _getCancellationToken() : CancellationToken.None;
            if (token.IsCancellationRequested)
            {
                return null;
            }
            // Passing the token to Task.Run means that a cancellation arriving before the task
            // starts makes the await throw OperationCanceledException instead of returning null.
            return await Task.Run(() =>
            {
                IANUniversalFinderResponse<AFAnalysis> queryResponse = null;
                ANDatabase db = null;
                try
                {
                    // Checked before the database is touched, so an unsupported filter produces an
                    // error page without running any search.
                    if (searchCriteria != null && searchCriteria.IsAllFilterNotSupported)
                    {
                        return new ANPagedItems() { Error = $"{LocalizedResources.Err_AF_Not_Supported}\n{LocalizedResources.Err_Supplement_UpgradeServer}" };
                    }
                    // Kept in a local variable so that paging uses the same database instance the
                    // search ran against.
                    db = _getDatabase();
                    queryResponse = FindAnalysesFromSearchCriteria(searchCriteria, token, db);
                }
                catch (Exception ex)
                {
                    return new ANPagedItems() { Error = string.Format(LocalizedResources.CouldNotLoadAnalyses, ex.Message) };
                }
                // Checked again after the search, so a cancellation during the query discards the
                // results.
                if (token.IsCancellationRequested)
                {
                    return null;
                }
                // Paging failures are caught separately but reported with the same
                // CouldNotLoadAnalyses message as search failures.
                try
                {
                    return GetPagedItems(queryResponse, db);
                }
                catch (Exception e)
                {
                    return new ANPagedItems() { Error = string.Format(LocalizedResources.CouldNotLoadAnalyses, e.Message) };
                }
            }, token);
        }

        /// <summary>
        /// Clear the current analysis list.
        /// </summary>
        public void ClearItems()
        {
            _cache.Clear();
        }

        public async Task<IEnumerable<AFObject>> LoadRawObjectsFromCriteriaAsync(ANSearchCriteria searchCriteria)
        {
            var token = _getCancellationToken != null ? _getCancellationToken() : CancellationToken.None;
            return await Task.Run(() =>
            {
                if (token.IsCancellationRequested)
                {
                    return null;
                }
                var response = FindAnalysesFromSearchCriteria(searchCriteria, token);
                // Select is deferred, so the cast to AFObject runs only when the caller enumerates
                // the result.
                return response.Items.Select(a => (AFObject)a);
            }, token);
        }

        #endregion IANPageLoader implementations

        #region Private methods

        private IANUniversalFinderResponse<AFAnalysis> FindAnalysesFromSearchCriteria(ANSearchCriteria searchCriteria, CancellationToken cancellationToken, ANDatabase db = null)
        {
            // Callers that already hold the database pass it in; otherwise it is fetched here.
            if (db == null)
            {
                db = _getDatabase();
            }

            // Search errors arrive as exceptions, which the callers turn into error pages.
            return ANUniversalFinder.FindItems(searchCriteria, cancellationToken, db?.AFObject, _serviceAnalysisFinder);
        }

        /// <summary>
        /// Get the paged items.
        /// </summary>
        /// <param name="queryResponse">the search response.</param>
        /// <param name="database">the database.</param>
        /// <returns>the paged items.</returns>
        private IANPagedItems GetPagedItems(IANUniversalFinderResponse<AFAnalysis> queryResponse, ANDatabase database)
        {
            // A missing response or item list yields null, which callers see the same way as a
            // cancellation.
            if (queryResponse == null || queryResponse.Items == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(queryResponse.Error))
            {
                return new ANPagedItems() { Error = string.Format(LocalizedResources.CouldNotLoadAnalyses, queryResponse.Error) };
            }
            var items = new List<ANAnalysisViewable>();
            foreach (var a in queryResponse.Items)
            {
                // The factory runs only when the ID is not cached yet; otherwise the earlier
                // viewable is returned.
                var analysis = _cache.GetOrAddToCache(a.ID, () => new ANAnalysisViewable(database, a));
                try
                {
                    // A viewable whose target was not resolved is reloaded and stored again under
                    // the same ID.
                    if (analysis.Target == null)
                    {
                        analysis.Reload(true);
                        _cache.AddToCache(a.ID, () => analysis);
                    }
                }
                catch (InvalidOperationException) // The target was removed from the database
                {
                    analysis.Reload(true);
                    _cache.AddToCache(a.ID, () => analysis);
                }
                items.Add(analysis);
            }
            // PERF: bulk load the AF objects
            AFAnalysis.LoadTargets(queryResponse.Items.ToList(), false);
            // Load the analysis status in bulk - need to set this before we cast to IANSelectable
            ANAnalysisViewable.UpdateStatusinBulk(items, false, null);

            // A missing count is treated as zero items, which leads to the "nothing found" message
            // below.
            var countInfo = queryResponse.CountInformation != null ? queryResponse.CountInformation : new ANCountInformation(0, 0, false);

            // A configuration database never lists items, whatever the count says.
            if (database.IsConfigDatabase)
            {
                return new ANPagedItems() { Info = LocalizedResources.NoAnalysesOrNotificationsForConfigDB, ItemsCount = countInfo };
            }
            else
            {
                if (countInfo.Count == 0)
                {
                    var countInfoStr = LocalizedResources.NoAnalysesToLoadForThisFilter;
                    // For example, with _supportsNewSearch true and a count of 0, the message is
                    // NoAnalysesToLoadForThisSearch.
                    if (_supportsNewSearch)
                    {
                        countInfoStr = LocalizedResources.NoAnalysesToLoadForThisSearch;
                    }
                    return new ANPagedItems() { Info = countInfoStr, ItemsCount = countInfo };
                }
                else
                {
                    // Cast is deferred as well, so items are exposed as IANSelectable only when
                    // the page is enumerated.
                    return new ANPagedItems() { Items = items.Cast<IANSelectable>(), ItemsCount = countInfo };
                }
            }
        }
        #endregion Private methods
    }
}
