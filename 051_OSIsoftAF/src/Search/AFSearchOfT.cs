/*
 * Runs a typed search for AF objects of type T and pages the results, either from the server or
 * from a client-side search when the server lacks query support, returning them as objects, IDs,
 * field rows or a total count. Each public Find method resolves the query parameters once. It then
 * returns an iterator that calls a page helper over and over; that helper moves currentIndex
 * forward by ref and reports through out moreItems whether another page follows. Derived classes
 * supply header loading, the server header call and per-token matching, and they override hooks
 * for full loading and needs-evaluated tracking. When the query filters on attribute values, items
 * the server marks as needing evaluation are loaded and their values fetched. Each such item is
 * then checked again against the token tree through IsMatchInternal, and items that fail are
 * dropped from the page. The public IsMatch uses that same matching path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.Versioning;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Data;

using SDK = OSIsoft.AF;
using SDKASSET = OSIsoft.AF.Asset;
using SDKDATA = OSIsoft.AF.Data;
using SDKEF = OSIsoft.AF.EventFrame;
using SDKNT = OSIsoft.AF.Notification;
using SDKUOM = OSIsoft.AF.UnitsOfMeasure;
using SDKUTIL = OSIsoft.AF.Support;
using SVC = OSIsoft.AF.Service;

namespace OSIsoft.AF.Search
{
    public abstract partial class AFSearch<T> : AFSearch, IAFSearch<T> where T : AFObject
    {
        // These 2 abstract methods need to be implemented by all derived classes.
        private protected abstract AFCollection<T> LoadHeaders(SVC.IdcObjectHeader[] headers);
        /// <summary>
        /// Returns one page of headers from the server, starting at currentIndex, and sets
        /// isLastPage. It does not move the index; GetSearchPageHeaders adds the returned header
        /// count afterwards.
        /// </summary>
        private protected abstract SVC.IdcObjectHeader[] GetSearchPageHeadersProxy(AFSerialProxy proxy, ResolvedSearchParameters resolvedParameters, int currentIndex, out bool isLastPage);
        // This abstract method need to be implemented by all derived classes that support recursive and/or expression evalutation.
        private protected abstract bool IsMatchToken(AFSearchFilterToken token, T item, Object timeContext, bool throwOnError, ref Dictionary<int, Object> matchVariables, in AFAttributeValueLookup valueLookup = null);

        #region Constructors

        /// <summary>
        /// Parses the query string into a token list and passes it to the token-list constructor
        /// for a database-scoped search.
        /// </summary>
        private protected AFSearch(AFDatabase database, string name, string query)
            : this(database, name, AFSearchQueryInfo.ParseInternal(query))
        { }

        /// <summary>
        /// Parses the query string into a token list and passes it to the token-list constructor
        /// for a search scoped to the PI system.
        /// </summary>
        private protected AFSearch(PISystem system, string name, string query)
            : this(system, name, AFSearchQueryInfo.ParseInternal(query))
        { }

        /// <summary>
        /// Passes the search dictionary by ref straight to the base constructor, along with the
        /// identity derived from T.
        /// </summary>
        private protected AFSearch(in PISystem system, in AFDatabase database, in IList<AFSearchTokenBase> tokens, ref Dictionary<Guid, AFSearch> searches)
            : base(AFObject.TypeToIdentity(typeof(T)), system, database, tokens, ref searches)
        { }

        /// <summary>
        /// Takes the PISystem from the database through a null-conditional, so a null database
        /// gives a null system as well.
        /// </summary>
        private protected AFSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens)
            : base(AFObject.TypeToIdentity(typeof(T)), database?.PISystem, database, name, tokens)
        { }

        /// <summary>
        /// Builds a system-wide search: the base receives a null database, so matching and server
        /// calls are scoped to the PISystem only.
        /// </summary>
        private protected AFSearch(PISystem system, string name, IList<AFSearchTokenBase> tokens)
            : base(AFObject.TypeToIdentity(typeof(T)), system, null, name, tokens)
        { }

#pragma warning disable 618
        /// <summary>
        /// Builds the search from a list of attribute value queries rather than from search tokens.
        /// </summary>
        private protected AFSearch(in PISystem system, in AFDatabase database, in IList<AFAttributeValueQuery> valueQueries)
            : base(AFObject.TypeToIdentity(typeof(T)), system, database, valueQueries)
        { }

        /// <summary>
        /// Wraps the legacy token list in an AFSearchTokenCollection and forwards it to the
        /// database-scoped token constructor.
        /// </summary>
        [Obsolete("Use AFSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens) constructor instead.")]
        private protected AFSearch(AFDatabase database, string name, IList<AFSearchToken> tokens)
            : this (database, name, new AFSearchTokenCollection (tokens))
        { }

        /// <summary>
        /// Wraps the legacy token list in an AFSearchTokenCollection and forwards it to the
        /// system-scoped token constructor.
        /// </summary>
        [Obsolete("Use AFSearch(PISystem system, string name, IList<AFSearchTokenBase> tokens) constructor instead.")]
        private protected AFSearch(PISystem system, string name, IList<AFSearchToken> tokens)
           : this(system, name, new AFSearchTokenCollection(tokens))
        { }
#pragma warning restore 618

        #endregion

        #region Virtual Methods

        /// <summary>
        /// GetSearchPage takes the full-load branch only when the caller asks for fullLoad and this
        /// property is also true. A derived class returns false to make full-load requests use the
        /// header path instead.
        /// </summary>
        private protected virtual bool AllowFullLoadSearch
        {
            get { return true; }
        }

        /// <summary>
        /// The base version loads nothing and returns null. Derived types override it to return
        /// fully loaded objects for the given IDs as of queryDate.
        /// </summary>
        private protected virtual AFCollection<T> FullyLoadItems(IList<Guid> ids, object queryDate)
        {
            return null;
        }

        /// <summary>
        /// Loads only the first row of the jagged array, at this search's QueryDate. Any further
        /// rows are ignored by this default.
        /// </summary>
        private protected virtual AFCollection<T> FullyLoadItems(Guid[][] needEvalIds)
        {
            return this.FullyLoadItems(needEvalIds[0], this.QueryDate);
        }

        /// <summary>
        /// No-op hook that derived types override to fully load items already in the list.
        /// ClientSearchObjectFields and RemoveInvalidEvaluatedResults call it before reading
        /// attribute values.
        /// </summary>
        private protected virtual void FullyLoadItems(IList<T> items)
        {
        }

        #endregion

        #region AFSearchBase

        /// <summary>
        /// Query parameters are resolved here, at call time, while paging waits inside the
        /// iterator. No page is requested until the caller starts enumerating, and each later page
        /// is fetched only once the previous one is used up.
        /// </summary>
        public IEnumerable<T> FindObjects(int startIndex = 0, bool fullLoad = false, int pageSize = 0)
        {
            var resolvedParameters = ResolveQueryParameters(pageSize, null, true);

            return FindObjectsEnumerator(resolvedParameters, startIndex, fullLoad);
        }

        private IEnumerable<T> FindObjectsEnumerator(AFSearch.ResolvedSearchParameters resolvedParameters, int startIndex, bool fullLoad)
        {
            // A resolved search that cannot produce results ends the enumeration before any server
            // or client page request.
            if (resolvedParameters.ReturnNoResults)
                yield break;

            int currentIndex = startIndex;
            bool moreItems;
            // The helper moves currentIndex forward itself. For example, with startIndex 0 and 100
            // headers returned, the next request starts at 100.
            IList<T> list = GetSearchPage(resolvedParameters, fullLoad, ref currentIndex, out moreItems);

            while (true)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    yield return list[i];
                }

                // Paging stops as soon as a page reports no more items. An empty page always sets
                // moreItems to false, so the loop cannot spin on empty results.
                if (!moreItems)
                    break;

                list = GetSearchPage(resolvedParameters, fullLoad, ref currentIndex, out moreItems); ;
            }
        }

        public override IEnumerable<Guid> FindObjectIds(int startIndex = 0, int pageSize = 0)
        {
            // Caps the page size for older servers before resolving, because the resolved
            // parameters carry the page size into every page request.
            AdjustQueryPageSizeForOldServer(SupportsSearchObjectIds(), ref pageSize);
            // Requests the ID field alone, so when rows come back from an object-field search
            // their first column is the object ID.
            var resolvedParameters = ResolveQueryParameters(pageSize, AFObjectField.ID.ToString(), true);

            return FindObjectIdsEnumerator(resolvedParameters, startIndex);
        }

        private IEnumerable<Guid> FindObjectIdsEnumerator(ResolvedSearchParameters resolvedParameters, int startIndex)
        {
            if (resolvedParameters.ReturnNoResults)
                yield break;

            int currentIndex = startIndex;
            bool moreItems;

#pragma warning disable 618
            // Servers that support object-field search return IDs as single-column rows. Otherwise
            // the ID page path is used, which may fall back to a client-side search.
            if (SupportsSearchObjectFields())
            {
                IEnumerable<IList<object>> fields = GetObjectFieldPage(resolvedParameters, ref currentIndex, out moreItems);

                while (fields != null)
                {
                    foreach (var item in fields)
                    {
                        // The first column is the ID, because the parameters were resolved with
                        // only the ID field.
                        yield return (Guid)item[0];
                    }

                    if (!moreItems)
                        break;

                    fields = GetObjectFieldPage(resolvedParameters, ref currentIndex, out moreItems);
                }
            }
            else
#pragma warning restore 618
            {
                // fullLoad is false here, so GetObjectIdPage may still load and recheck flagged
                // items when the query contains a value filter.
                IEnumerable<Guid> guids = GetObjectIdPage(resolvedParameters, false, ref currentIndex, out moreItems);

                while (guids != null)
                {
                    foreach (var guid in guids)
                    {
                        yield return guid;
                    }

                    if (!moreItems)
                        break;

                    guids = GetObjectIdPage(resolvedParameters, false, ref currentIndex, out moreItems);
                }
            }
        }

        public override IEnumerable<IList<object>> FindObjectFields(string fields, int startIndex = 0, int pageSize = 0)
        {
            // An empty string is rejected the same way as null, with ArgumentNullException.
            if (string.IsNullOrEmpty(fields))
                throw new ArgumentNullException("fields");

            AdjustQueryPageSizeForOldServer(SupportsSearchObjectFields(), ref pageSize);
            var resolvedParameters = ResolveQueryParameters(pageSize, fields, true);

            return FindObjectFieldsEnumerator(resolvedParameters, startIndex);
        }

        /// <summary>
        /// Same as the untyped overload, except that each row is passed through the caller's
        /// factory as it is enumerated.
        /// </summary>
        public override IEnumerable<TObject> FindObjectFields<TObject>(string fields, Func<IList<object>, TObject> factory, int startIndex = 0, int pageSize = 0)
        {
            if (string.IsNullOrEmpty(fields))
                throw new ArgumentNullException("fields");

            AdjustQueryPageSizeForOldServer(SupportsSearchObjectFields(), ref pageSize);
            var resolvedParameters = ResolveQueryParameters(pageSize, fields, true);

            return FindObjectFieldsEnumerator<TObject>(resolvedParameters, factory, startIndex);
        }

        /// <summary>
        /// Each row is converted by the factory only when the caller moves to it, so pages are
        /// still fetched on demand.
        /// </summary>
        private IEnumerable<TObject> FindObjectFieldsEnumerator<TObject>(ResolvedSearchParameters resolvedParameters, Func<IList<object>, TObject> factory, int startIndex)
        {
            foreach (var item in FindObjectFieldsEnumerator(resolvedParameters, startIndex))
            {
                yield return factory(item);
            }
        }

        private IEnumerable<IList<object>> FindObjectFieldsEnumerator(ResolvedSearchParameters resolvedParameters, int startIndex)
        {
            // Having no field tokens is treated as an empty result. The flag is set on the
            // resolved parameters so the check below ends the enumeration.
            if ((resolvedParameters.FieldTokens?.Length ?? 0) == 0)
                resolvedParameters.ReturnNoResults = true;

            if (resolvedParameters.ReturnNoResults)
                yield break;

            int currentIndex = startIndex;
            bool moreItems;
            IEnumerable<IList<object>> list = GetObjectFieldPage(resolvedParameters, ref currentIndex, out moreItems);

            while (list != null)
            {
                foreach (var item in list)
                {
                    yield return item;
                }

                if (!moreItems)
                    break;

                list = GetObjectFieldPage(resolvedParameters, ref currentIndex, out moreItems);
            }
        }

        public override IEnumerable<TObject> FindObjectFields<TObject>(int startIndex = 0, int pageSize = 0)
        {
            // The factory works out the field list from TObject. If it yields no fields, the
            // search is marked as returning nothing instead of throwing.
            var factory = AFDelegateFactory<TObject>.CreateFactory(this);
            AdjustQueryPageSizeForOldServer(SupportsSearchObjectFields(), ref pageSize);
            var resolvedParameters = ResolveQueryParameters(pageSize, factory.Fields, true);

            if (string.IsNullOrEmpty(factory.Fields))
                resolvedParameters.ReturnNoResults = true;

            return FindObjectFieldsEnumerator<TObject>(resolvedParameters, factory, startIndex);
        }

        /// <summary>
        /// Converts each raw row with the delegate factory's CreateObject, one row per step of the
        /// enumeration.
        /// </summary>
        private IEnumerable<TObject> FindObjectFieldsEnumerator<TObject>(ResolvedSearchParameters resolvedParameters, AFDelegateFactory<TObject> factory, int startIndex) where TObject : class
        {
            foreach (var item in FindObjectFieldsEnumerator(resolvedParameters, startIndex))
            {
                yield return factory.CreateObject(item);
            }
        }

        /// <summary>
        /// Gets the total count of all objects matching the search conditions.
        /// </summary>
        /// <returns>The total count of all objects matching the search conditions.</returns>
        public override int GetTotalCount()
        {
            // Parameters are resolved with a page size of 1; the count comes from a dedicated
            // count call rather than from paging through results.
            int pageSize = 1;
            var resolvedParameters = ResolveQueryParameters(pageSize, null, true);

            if (resolvedParameters.ReturnNoResults)
                return 0;

            int total;

            // When the server supports query search it counts the matches; otherwise the
            // client-side count runs on the same parameters cast to the client parameter type.
            if (resolvedParameters.SupportsQuerySearch)
            {
                using (var proxy = GetProxy())
                    total = proxy.SearchTotalCount(resolvedParameters.SearchKey, Database, CacheInterval, CacheTimeout, Identity, resolvedParameters.SearchTokens);
            }
            else
            {
                return ClientSearchTotalCount(resolvedParameters as ResolvedClientSearchParameters);
            }

            return total;
        }

        /// <summary>
        /// Applies only when the server path is available and the server compatibility number is
        /// below the threshold. In that case a larger requested page size is reduced to
        /// MaxPageSizeAdjusted, and otherwise pageSize is left unchanged.
        /// </summary>
        private void AdjustQueryPageSizeForOldServer(bool supportsQuery, ref int pageSize)
        {
            if (supportsQuery && PISystem.ServerCompatibilityNumber < 2900050 && pageSize > MaxPageSizeAdjusted)
                pageSize = MaxPageSizeAdjusted;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Builds one page of typed objects. In the full-load path, IDs are fetched with fullLoad
        /// set and the objects are loaded completely; in the header path, headers are loaded into
        /// objects. Either way, RemoveInvalidEvaluatedResults then prunes items whose attribute
        /// values fail the query.
        /// </summary>
        private IList<T> GetSearchPage(ResolvedSearchParameters resolvedParameters, bool fullLoad, ref int currentIndex, out bool moreItems)
        {
            AFCollection<T> allItems;
            Guid[][] needsEvaluated;

            if (fullLoad && AllowFullLoadSearch)
            {
                // A null ID page becomes an empty array, so FullyLoadItems always receives a
                // non-null list.
                Guid[] ids = ((GetObjectIdPage(resolvedParameters, true, ref currentIndex, out moreItems, out needsEvaluated))?.ToArray()) ?? new Guid[0];
                allItems = FullyLoadItems(ids, this.QueryDate);

                // Recomputes the needs-evaluated set from the loaded objects themselves and keeps
                // each item that CheckItemNeedsEvaluated still flags. The value the server
                // reported is replaced only when at least one item is flagged.
                if (allItems?.Count > 0)
                {
                    // take all items out of that have not expired or not evaluated
                    var temp = new List<Guid>(allItems.Count);

                    foreach (var item in allItems)
                    {
                        if (CheckItemNeedsEvaluated(item))
                            temp.Add(item.ID);
                    }

                    if (temp.Count > 0)
                    {
                        // Only the first row is filled; the later code reads needsEvaluated[0]
                        // alone.
                        needsEvaluated = new Guid[2][];
                        needsEvaluated[0] = temp.ToArray();
                    }
                }
            }
            else
            {
                SVC.IdcObjectHeader[] headers = GetSearchPageHeaders(resolvedParameters, ref currentIndex, out bool isLastPage, out needsEvaluated);
                allItems = LoadHeaders(headers);

                // An empty header page always ends paging, whatever isLastPage says.
                moreItems = false;

                if ((headers?.Length ?? 0) > 0)
                    moreItems = !isLastPage;
            }

            // Passes fullLoad as alreadyLoaded, so objects that are already fully loaded are not
            // loaded a second time during pruning.
            RemoveInvalidEvaluatedResults(resolvedParameters.TimeContext, ref allItems, needsEvaluated, fullLoad);

            return allItems;
        }

        /// <summary>
        /// Convenience overload for callers that don't need the needs-evaluated IDs.
        /// </summary>
        private IEnumerable<Guid> GetObjectIdPage(ResolvedSearchParameters resolvedParameters, bool fullLoad, ref int currentIndex, out bool moreItems)
        {
            return GetObjectIdPage(resolvedParameters, fullLoad, ref currentIndex, out moreItems, out var needsEvaluated);
        }

        /// <summary>
        /// Returns one page of object IDs, from the server's ID search when available or else from
        /// the client header search. When a value query is present and the items are not fully
        /// loaded, flagged items are loaded and rechecked, and IDs that fail are removed from the
        /// page.
        /// </summary>
        private IEnumerable<Guid> GetObjectIdPage(ResolvedSearchParameters resolvedParameters, bool fullLoad, ref int currentIndex, out bool moreItems, out Guid[][] needsEvaluated)
        {
            moreItems = false;
            needsEvaluated = null;
            Guid[] objectIds;

            // On the server path the index moves forward by the number of IDs returned. An empty
            // result leaves both currentIndex and moreItems unchanged.
            if (SupportsSearchObjectIds())
            {
                using (var proxy = GetProxy())
                {
                    objectIds = proxy.SearchObjectIds(resolvedParameters.SearchKey, Database, CacheInterval, CacheTimeout, Identity,
                        resolvedParameters.SearchTokens, currentIndex, resolvedParameters.PageSize, fullLoad, out needsEvaluated,
                        out var isLastPage);

                    if ((objectIds?.Length ?? 0) > 0)
                    {
                        currentIndex += objectIds.Length;
                        moreItems = !isLastPage;
                    }
                }
            }
            else
            {
                // The client path fills moreItems and needsEvaluated through
                // ClientSearchObjectIds, and it also moves currentIndex forward.
                objectIds = ClientSearchObjectIds(resolvedParameters, ref currentIndex, out moreItems, out needsEvaluated, out var drValueQuery);
            }

            // Gives derived types a chance to rewrite needsEvaluated against the page's IDs,
            // passed in as a single-row jagged array.
            TranslateNeedsEvaluated(new Guid[][] { objectIds }, ref needsEvaluated);

            // Only flagged items are loaded here, in one FullyLoadItems call, instead of loading
            // the whole page.
            if (HasValueQuery && !fullLoad && needsEvaluated?[0]?.Length > 0)
            {
                AFCollection<T> allItems = FullyLoadItems(needsEvaluated);

                if (allItems?.Count > 0)
                {
                    // Remove all items that DO NOT NEED Evaluated or are Expired
                    for (int i = allItems.Count - 1; i >= 0; i--)
                    {
                        if (!CheckItemNeedsEvaluated(allItems[i]))
                            allItems.RemoveAt(i);
                    }

                    // Evaluates the remaining items with fresh attribute values and returns the
                    // IDs that no longer match the query.
                    IList<Guid> toRemove = GetInvalidEvaluatedItemIds(resolvedParameters.TimeContext, allItems);

                    if (toRemove != null)
                    {
                        // When every ID fails, the page becomes empty. For example, with 10 IDs
                        // and 3 to remove, a 7-slot array keeps the 7 survivors in their original
                        // order.
                        if (toRemove.Count == objectIds.Length)
                            objectIds = ArrayHelper<Guid>.Empty;
                        else
                        {
                            var tempList = new Guid[objectIds.Length - toRemove.Count];
                            int tempIndex = 0;

                            foreach (var id in objectIds)
                            {
                                if (!toRemove.Contains(id))
                                {
                                    // Stops writing once the result array is full.
                                    if (tempIndex < tempList.Length)
                                    {
                                        tempList[tempIndex] = id;
                                        tempIndex++;
                                    }
                                }
                            }

                            objectIds = tempList;
                        }
                    }
                }
            }

            return objectIds;
        }

        // used by both the reduced header search as well as hte reduced object id search.
        // both of these search have the exact same logic and signature so we can reuse this
        private Guid[] ClientSearchObjectIds(ResolvedSearchParameters resolvedParameters, ref int currentIndex, out bool moreItems, out Guid[][] needsEvaluated, out IList<AFAttributeValueQuery> drValueQuery)
        {
            // Fetches a page of headers and turns it into IDs. moreItems is set only for a
            // non-empty page. When ClientSearchLoadHeaders is set, the IDs come from the loaded
            // objects, whose count can differ from the header count.
            moreItems = false;
            drValueQuery = null;
            SVC.IdcObjectHeader[] headers = GetSearchPageHeaders(resolvedParameters, ref currentIndex, out bool isLastPage, out needsEvaluated);
            Guid[] objectIds = null;

            // With a value query, needsEvaluated is rebuilt from the headers through the
            // GetNeedsEvaluated hook.
            if (HasValueQuery)
            {
                // reset needs evaluated. currently we do NOT want to use the value results from the server.
                needsEvaluated = GetNeedsEvaluated(headers);
            }

            if ((headers?.Length ?? 0) > 0)
            {
                moreItems = !isLastPage;

                // Loading headers into objects takes the IDs from the loaded collection; otherwise
                // each header's UniqueID is copied directly.
                if (ClientSearchLoadHeaders)
                {
                    var searchCollection = LoadHeaders(headers);
                    objectIds = new Guid[searchCollection.Count];

                    for (int i = 0; i < objectIds.Length; i++)
                    {
                        objectIds[i] = searchCollection[i].ID;
                    }
                }
                else
                {
                    objectIds = new Guid[headers.Length];

                    for (int i = 0; i < objectIds.Length; i++)
                    {
                        objectIds[i] = headers[i].UniqueID;
                    }
                }
            }

            return objectIds;
        }

        /// <summary>
        /// No-op by default. Derived types override it to map needsEvaluated onto the IDs that the
        /// page actually returned.
        /// </summary>
        private protected virtual void TranslateNeedsEvaluated(in Guid[][] objectIds, ref Guid[][] needsEvaluated)
        {
        }

        /// <summary>
        /// Returns one page of field rows. On the server path each row becomes an object array with
        /// one entry per field token, in token order. Rows for flagged items that fail the value
        /// query are skipped. Value columns can be filled from freshly fetched attribute values
        /// when the server did not return them.
        /// </summary>
        private protected IEnumerable<IList<Object>> GetObjectFieldPage(ResolvedSearchParameters resolvedParameters, ref int currentIndex, out bool moreItems)
        {

            if (SupportsSearchObjectFields())
            {
                SVC.dcObjectFieldResults results;
                Guid[][] needsEvaluated;
                bool isLastPage;

                using (var proxy = GetProxy())
                {
                    // The search scope is the database when one is set, and the PISystem
                    // otherwise.
                    results = proxy.SearchObjectFields(resolvedParameters.SearchKey, (AFObject)Database ?? PISystem,
                        CacheInterval, CacheTimeout, Identity, resolvedParameters.SearchTokens, resolvedParameters.FieldTokens,
                        currentIndex, resolvedParameters.PageSize, out needsEvaluated, out isLastPage);
                }
 
                moreItems = false;

                // The index moves forward by the server's row count, before any rows are skipped,
                // so skipped rows still count toward the paging position.
                if ((results?.Count ?? 0) > 0)
                {
                    currentIndex += results.Count;
                    moreItems = !isLastPage;
                }

                IList<Guid> invalidEvalIds = null;
                Dictionary<Guid, AFValue> valueLookup = null;
                AFCollection<T> fullyLoadedItems = null;

                // Extra work happens only when the server flags items for evaluation: they are
                // loaded in full, checked against the value query, and used as the source of fresh
                // values for requested Value fields.
                if (needsEvaluated != null)
                {
                    // Uses the result's per-row ID arrays when present, and otherwise wraps
                    // ObjectIDs as a single row.
                    TranslateNeedsEvaluated((results.IDs ?? new Guid[][] { results.ObjectIDs }), ref needsEvaluated);
                    fullyLoadedItems = FullyLoadItems(needsEvaluated);

                    if (HasValueQuery)
                        invalidEvalIds = GetInvalidEvaluatedItemIds(resolvedParameters.TimeContext, fullyLoadedItems);

                    // check if the fields include value, so we can query and only work with latest data possible as opposed to lastknownvalue
                    if (HasValueField(resolvedParameters.FieldTokens))
                        valueLookup = GetEvaluatedAttributeLookup(fullyLoadedItems, resolvedParameters.FieldTokens);
                }
                                
                // Every row gets exactly as many slots as there are field tokens.
                int colCount = resolvedParameters.FieldTokens.Length;
                var fieldList = new List<IList<Object>>(results.Count);

                // Maps each Value field's attribute path to its index among the extra values
                // returned with each row.
                Dictionary<string, int> attrLookUp = resolvedParameters.GetValueFieldLookup();

                // Note: Stored Procedure Results from AF database
                // will sort the unique query request in the search 
                // of SPs (Children, Deferenced Atrributes and Tables)

                while (results.NextResult())
                {

                    // Compares the row's first ID against the invalid set, so rows for items that
                    // fail the value query are left out of the page.
                    if (invalidEvalIds != null && invalidEvalIds.Contains(results.GetID(0)))
                    {
                        continue;
                    }

                    Object[] fields = new Object[colCount];

                    for (int j = 0; j < colCount; j++)
                    {
                        var fieldToken = resolvedParameters.FieldTokens[j];

                        // Most field types take the next value from the current row through a
                        // GetNext call, so the tokens must be read in FieldTokens order to stay
                        // aligned with the row's columns.
                        fields[j] = GetFieldValue(in fieldToken, results, attrLookUp, fullyLoadedItems, valueLookup);
                    }

                    fieldList.Add(fields);
                }

                return fieldList;
            }
            else
            {
                // Falls back to the client-side search, which builds the rows from headers or from
                // loaded objects.
                return ClientSearchObjectFields(resolvedParameters, ref currentIndex, out moreItems);
            }
        }

        /// <summary>
        /// Returns one page of headers and derives needsEvaluated from it. The server path moves
        /// currentIndex forward by the header count. The client path hands the index over to
        /// ClientSetCurrentIndex.
        /// </summary>
        private protected SVC.IdcObjectHeader[] GetSearchPageHeaders(ResolvedSearchParameters resolvedParameters, ref int currentIndex, out bool isLastPage, out Guid[][] needsEvaluated)
        {
            SVC.IdcObjectHeader[] headers;

            if (resolvedParameters.SupportsQuerySearch)
            {
                using (var proxy = GetProxy())
                {
                    headers = GetSearchPageHeadersProxy(proxy, resolvedParameters, currentIndex, out isLastPage);
                }

                currentIndex += (headers?.Length ?? 0);
            }
            else
            {
                // client side 'query'
                var clientSearchParameters = resolvedParameters as ResolvedClientSearchParameters;

                // A client search flagged as returning nothing answers with null headers and a
                // finished page, without calling the client header hook.
                if (clientSearchParameters?.ReturnNoResults == true)
                {
                    needsEvaluated = null;
                    isLastPage = true;
                    return null;
                }

                headers = ClientGetSearchPageHeaders(clientSearchParameters, currentIndex, resolvedParameters.PageSize, false, out var isPaged, out var _);
                ClientSetCurrentIndex(ref currentIndex, (headers?.Length ?? 0), resolvedParameters.PageSize, isPaged, out isLastPage);
            }

            // needsEvaluated is computed only for a non-empty page and is null otherwise.
            needsEvaluated = ((headers?.Length ?? 0) > 0) ? GetNeedsEvaluated(headers) : null;
            return headers;
        }

        /// <summary>
        /// The long addition catches int overflow. With currentIndex 2147483600 and pageSize 100,
        /// next is 2147483700, which is above int.MaxValue, so the index stays put and the page is
        /// final. For a paged search the index moves by the full pageSize, and the last page is
        /// reached only when a page comes back empty. A non-paged search always finishes after one
        /// page.
        /// </summary>
        private protected virtual void ClientSetCurrentIndex(ref int currentIndex, int headerCount, int pageSize, bool isPaged, out bool isLastPage)
        {
            long next = (long)currentIndex + pageSize;

            if (isPaged && next < int.MaxValue)
            {
                currentIndex += pageSize;
                isLastPage = (headerCount == 0);
            }
            else
            {
                isLastPage = true;
            }
        }

        /// <summary>
        /// Works from a local copy of startIndex and throws away the page flags and needs-evaluated
        /// output. The as cast gives null when the returned array is not a U[].
        /// </summary>
        internal U[] GetSearchHeaders<U>(int startIndex = 0, int pageSize = 0) where U : SVC.IdcObjectHeader
        {
            ResolvedSearchParameters p = ResolveQueryParameters(pageSize, null, true);

            return GetSearchPageHeaders(p, ref startIndex, out var _, out var _) as U[];
        }

        /// <summary>
        /// Checks one item against the whole token collection, using this search's ThrowOnError
        /// setting and no value lookup.
        /// </summary>
        public bool IsMatch(T item)
        {
            return IsMatchInternal(item);
        }

        /// <summary>
        /// A field of None is never valid. A Value field is valid when its path passes
        /// IsValidObjectFieldPath. Any other field is valid when its name appears in
        /// GetObjectFieldsInternal, which receives null instead of the PISystem when server version
        /// checks are skipped. Whenever a field is invalid, the method throws NotSupportedException
        /// if ThrowOnError is set and returns false otherwise.
        /// </summary>
        internal override bool IsValidObjectField(AFObjectFieldToken fieldToken, bool ignoreServerVersion)
        {
            if (fieldToken.Field == AFObjectField.None)
            {
                if (ThrowOnError)
                    throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_INVALID_FIELD, fieldToken.FieldPath, Identity));

                return false;
            }

            if ((fieldToken.Field == AFObjectField.Value && IsValidObjectFieldPath(fieldToken)) ||
                GetObjectFieldsInternal(ignoreServerVersion ? null : PISystem).Contains(fieldToken.Field.ToString()))
            {
                return true;
            }

            if (ThrowOnError)
                throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_INVALID_FIELD, fieldToken, Identity));

            return false;
        }

        /// <summary>
        /// Uses the search's own tokens and ThrowOnError setting.
        /// </summary>
        private protected bool IsMatchInternal(T item)
        {
            return IsMatchInternal(TokenCollection, item, ThrowOnError, null);
        }

        /// <summary>
        /// Lets the caller override error handling and supply pre-fetched attribute values, while
        /// still using the search's own tokens.
        /// </summary>
        private protected bool IsMatchInternal(T item, bool throwOnError, in AFAttributeValueLookup valueLookup = null)
        {
            return IsMatchInternal(TokenCollection, item, throwOnError, valueLookup);
        }

#pragma warning disable 618
        /// <summary>
        /// Starts with no shared match variables and discards the validity output of the recursive
        /// overload.
        /// </summary>
        internal bool IsMatchInternal(IList<AFSearchTokenBase> tokens, T item, bool throwOnError, in AFAttributeValueLookup valueLookup = null)
        {
            Dictionary<int, Object> matchVariables = null;

            return IsMatchInternal(tokens, item, throwOnError, out var _, ref matchVariables, valueLookup);
        }

        /// <summary>
        /// Evaluates the token tree recursively. An item from another PISystem or database never
        /// matches, and an empty token list always matches. The result starts as true only for And
        /// and as false for any other operator. Tokens are then folded in one by one, using OR for
        /// Or and AND for everything else. For example, with Or over results false and true the
        /// answer is true; with And and throwOnError false, the first false returns false at once.
        /// </summary>
        private bool IsMatchInternal(IList<AFSearchTokenBase> tokens, T item, bool throwOnError, out bool isValid, ref Dictionary<int, object> matchVariables, in AFAttributeValueLookup valueLookup = null, in IAFSearchTokenWithTokens parentToken = null, AFSearchLogicalOperator logicalOper = AFSearchLogicalOperator.And)
        {
            isValid = true;

            if (item == null)
                return false;

            if (PISystem != item.PISystem || (AFObject)Database != (AFObject)item.MyDatabase)
                return false;

            if (tokens.Count == 0)
                return true;

            // Starts at true for And, so that AND-ing results can only clear it, and at false for
            // any other operator, so that OR-ing can set it.
            bool match = (logicalOper == AFSearchLogicalOperator.And);
            // With a value lookup under And-style logic, only Value filters are rechecked; other
            // filters are not evaluated on this pass.
            bool useValueLookup = (logicalOper != AFSearchLogicalOperator.Or) && (valueLookup != null);
            // The time context is resolved once and shared by every token at this level.
            Object timeContextForComparison = ResolveTimeContext();

            for (int i = 0; i < tokens.Count; i++)
            {
                bool itemMatch = true;

                // Token validation runs only when no value lookup is given. An invalid token makes
                // the whole match false and sets isValid to false.
                if (valueLookup == null && !IsValidToken(tokens[i], i, parentToken, true))
                {
                    isValid = false;
                    return false;
                }

                try
                {
                    switch (tokens[i].TokenType)
                    {
                        case AFSearchTokenType.Expression:
                            {
                                var exprToken = (AFSearchExpressionToken)tokens[i];
                                // A nested expression is evaluated with its own logical operator,
                                // and it can clear isValid for the caller.
                                itemMatch = IsMatchInternal(exprToken.TokenCollection, item, throwOnError, out isValid, ref matchVariables, valueLookup, exprToken, exprToken.LogicalOperator);
                            }
                            break;
                        case AFSearchTokenType.Query:
                            itemMatch = IsMatchToken((AFSearchFilterToken)tokens[i], item, timeContextForComparison, throwOnError, ref matchVariables, valueLookup);
                            break;
                        case AFSearchTokenType.Filter:
                            if (useValueLookup)
                            {
                                if (tokens[i].Filter != AFSearchFilter.Value)
                                {
                                    continue; // we only care about value only in case we do a use lastknownvalue optimization.
                                }

                                // Compares the item's attribute with the pre-fetched value from
                                // the lookup instead of reading the attribute again.
                                itemMatch = EvaluateAttrValue(item as AFBaseElement, (AFSearchValueToken)tokens[i], throwOnError, null, valueLookup, true);
                            }
                            else
                            {
                                itemMatch = IsMatchToken((AFSearchFilterToken)tokens[i], item, timeContextForComparison, throwOnError, ref matchVariables, valueLookup);
                            }
                            break;
                        default:
                            continue;
                    }
                }
                catch
                {
                    // Errors propagate only when throwOnError is set; otherwise a failing token
                    // counts as a non-match.
                    if (throwOnError)
                        throw;

                    itemMatch = false;
                }

                // Without throwing, any non-match under And-style logic ends the evaluation early,
                // and an invalid nested token always does.
                if (!isValid || (!throwOnError && logicalOper != AFSearchLogicalOperator.Or && !itemMatch))
                    return false;

                if (logicalOper == AFSearchLogicalOperator.Or)
                    match |= itemMatch;
                else
                    match &= itemMatch;
            }

            return match;
        }
#pragma warning restore 618

        /// <summary>
        /// Default returns null, which means no item is flagged for evaluation.
        /// </summary>
        private protected virtual Guid[][] GetNeedsEvaluated(SVC.IdcObjectHeader[] headers)
        {
            return null;
        }

        /// <summary>
        /// Default flags every item, so every candidate is rechecked whenever pruning runs.
        /// </summary>
        private protected virtual bool CheckItemNeedsEvaluated(T item)
        {
            return true;
        }

        private protected virtual void RemoveInvalidEvaluatedResults(in object timeContext, ref AFCollection<T> allItems, in Guid[][] needsEvaluated, bool alreadyLoaded)
        {
            // exit if server does not support anything other than AND logic
            // or if user did not specify a value in the query

            if (!SupportsAttributeValueQueries || !HasValueQuery)
                return;

            // exit if there are no items that need eval and we already loaded the items 
            // unless we are and/or/not supported, and we need to determine which items
            // were cut off at the very end, we evaluated that item and did not know and need
            // to check again now because we can possibly pulling back inaccurate results.

            if ((needsEvaluated?[0]?.Length ?? 0) == 0 && (!alreadyLoaded || SupportsOrAndExpressions))
                return;

            // in case there are no items in the loaded list
            if ((allItems?.Count ?? 0) == 0)
                return;

            // Under And-only logic with items already loaded, the candidates come from the loaded
            // items themselves. Otherwise they are the server-flagged IDs that are found in the
            // page.
            IList<T> toEvaluate;

            if (!SupportsOrAndExpressions && alreadyLoaded)
            {
                // we have already know what it needs evaluated, so it was added as third item to the returned object
                // and the only reason we end up here is because we only support and logic and were try to remove
                // the items that had the invalid lastknownvalue
                // for example:  search is Foo* and |CDT130 = -1
                // if we fetched 15, there is a chance there were 16th item in CDT158 that we do not know of, because we blocked that attribute
                // and when we get the object back we didn't get the value. So in order to determine if any items that we have fetched that 
                // needs to be stripped out of the array, we need to do a composite fetch

                toEvaluate = new List<T>(allItems.Count);

                foreach (T item in allItems)
                {
                    if (CheckItemNeedsEvaluated(item))
                        toEvaluate.Add(item);
                }
            }
            else
            {
                // The earlier returns mean needsEvaluated[0] is non-empty whenever this branch
                // runs.
                toEvaluate = new List<T>(needsEvaluated?[0]?.Length ?? allItems.Count);

                for (int i = 0; i < needsEvaluated[0].Length; i++)
                {
                    Guid id = needsEvaluated[0][i];
                    // Looks up the item by ID; flagged IDs that are not on this page give null and
                    // are skipped.
                    T item = allItems[id];

                    if (item != null && CheckItemNeedsEvaluated(item))
                    {
                        toEvaluate.Add(item);
                    }
                }
            }

            if (toEvaluate.Count > 0)
            {
                // Items from the header path are loaded in full before their attribute values are
                // read.
                if (!alreadyLoaded)
                {
                    // AF 2.9.1 stored query does not fetch all of the values for the expected attribute for older entries (unchanged ones. This does not seem to be a bug. 
                    // we will need to do a full item load in this case.

                    FullyLoadItems(toEvaluate);
                }

                // Removes every candidate whose fresh attribute values no longer satisfy the
                // query.
                foreach (Guid id in GetInvalidEvaluatedItemIds(timeContext, toEvaluate))
                {
                    allItems.Remove(id);
                }
            }
        }

        /// <summary>
        /// Returns null only for a null or empty item list; otherwise it returns a list, which is
        /// empty when every item matches. It gathers the attributes behind value filters, fetches
        /// them in a single call, and stores the results in a lookup. Each item is then matched
        /// again with errors suppressed.
        /// </summary>
        private protected IList<Guid> GetInvalidEvaluatedItemIds(in object timeContext, in IList<T> items)
        {
            if ((items?.Count ?? 0) == 0)
                return null;

            var elemAttrLookup = new AFAttributeList();
            var elemAttrListLookup = new List<AFAttributeValueLookupItem>();
            var valueLookup = new AFAttributeValueLookup();

            GetNeedsEvaluatedAttributeList(ref elemAttrLookup, ref elemAttrListLookup, ref valueLookup, items, TokenCollection, AFSearchLogicalOperator.And);

            if (elemAttrLookup.Count > 0)
            {
                AFValues results;
                // A null context reads current values; an AFTime reads at that time; anything else
                // is treated as an AFTimeRange.
                if (timeContext == null)
                    results = elemAttrLookup.GetValue();
                else if (timeContext is AFTime)
                    results = elemAttrLookup.GetValue((AFTime)timeContext);
                else
                    results = elemAttrLookup.GetValue((AFTimeRange)timeContext);

                // The attribute list and the lookup-item list were filled in the same order, so
                // the i-th result belongs to the i-th lookup item.
                for (int i = 0; i < elemAttrLookup.Count; i++)
                {
                    elemAttrListLookup[i].Value = results[i];
                }
            }

            // not strictly necessary to match on the same condition for full load scenario, but if we do it gives us IsXXXX behavior consistency
            // with or without the presence of the hanging lastknownvalue
            // ie programmically you have the same answer for IsMatch as you would through the query
            var badIds = new List<Guid>(items.Count);

            // Uses the same matcher as IsMatch, so an item dropped here would also fail IsMatch
            // given the same fresh values.
            foreach (T item in items)
            {
                if (!IsMatchInternal(item, false, valueLookup))
                    badIds.Add(item.ID);
            }

            return badIds;
        }

        /// <summary>
        /// Walks the token tree and, for each value filter and each item, records the attribute
        /// whose value must be fetched. Lookup entries are keyed by filter path and item ID. The
        /// DoLookup flag adds each entry to the fetch list at most once, even when several tokens
        /// share a path.
        /// </summary>
        private void GetNeedsEvaluatedAttributeList(ref AFAttributeList attrList, ref List<AFAttributeValueLookupItem> attrListLookup, ref AFAttributeValueLookup valueLookup, IList<T> items, IList<AFSearchTokenBase> tokens, AFSearchLogicalOperator logicalOper = AFSearchLogicalOperator.And)
        {
#pragma warning disable 618
            for (int i = 0; i < tokens.Count; i++)
            {
                switch (tokens[i].TokenType)
                {
                    case AFSearchTokenType.Filter:
                        {
                            if (tokens[i].Filter != AFSearchFilter.Value)
                                continue;

                            var filterToken = tokens[i] as AFSearchValueToken;
                            var valuePath = AFAttribute.PathSplit(filterToken.Path);

                            for (int j = 0; j < items.Count; j++)
                            {
                                AFAttribute attr = null;

                                // Attribute searches use the item itself as the attribute; other
                                // identities resolve the filter path on the element.
                                if (!valueLookup.TryGetValue(filterToken.Path, items[j].ID, out var lookupItem))
                                {
                                    if (Identity == AFIdentity.Attribute)
                                    {
                                        attr = items[j] as AFAttribute;
                                    }
                                    else
                                    {
                                        attr = AFAttribute.FindAttributeImpl(items[j] as AFBaseElement, valuePath);
                                    }

                                    lookupItem = valueLookup.AddItem(filterToken.Path, items[j].ID, attr);
                                }
                                else
                                {
                                    attr = lookupItem.Attribute;
                                }

                                // Missing attributes and excluded attributes are never fetched,
                                // because a null attribute makes the comparison with false fail.
                                if (!lookupItem.DoLookup && attr?.IsExcluded == false)
                                {
                                    // Under And-style logic, only attributes with a data reference
                                    // plug-in, whether their own or one from their template, are
                                    // queued. Other attributes are skipped.
                                    if (logicalOper != AFSearchLogicalOperator.Or)
                                    {
                                        // for AND logic, if the attribute DRs to a plugin, check the current attribute to see if it reaches out to plugin
                                        // if not, keep going up the chain and check the template to see if it is DRing to a plugin
                                        // if not continue with the next item
                                        if ((attr.DataReferencePlugIn ?? attr.Template?.DataReferencePlugIn) == null)
                                            continue;
                                    }

                                    // The two lists grow together, keeping the positional pairing
                                    // that GetInvalidEvaluatedItemIds relies on.
                                    attrList.Add(attr);
                                    attrListLookup.Add(lookupItem);

                                    lookupItem.DoLookup = true;
                                }
                            }
                        }
                        break;
                    case AFSearchTokenType.Expression:
                        {
                            var exprToken = (AFSearchExpressionToken)tokens[i];
                            // Nested expressions pass their own logical operator down, which
                            // decides the plug-in rule for their value filters.
                            GetNeedsEvaluatedAttributeList(ref attrList, ref attrListLookup, ref valueLookup, items, exprToken.TokenCollection, exprToken.LogicalOperator);
                        }
                        break;
                    case AFSearchTokenType.Query:
                        {
                            var queryToken = (AFSearchQueryToken)tokens[i];
                            // Query tokens recurse with the default And operator.
                            GetNeedsEvaluatedAttributeList(ref attrList, ref attrListLookup, ref valueLookup, items, queryToken.TokenCollection);
                        }
                        break;
                }
            }
#pragma warning restore 618
        }


        /// <summary>
        /// Builds a map from attribute ID to current value for the Value fields being requested.
        /// Only attributes backed by a data reference plug-in, taken from the attribute or its
        /// template, are included, each one once. Returns null when there are no loaded items or no
        /// such attributes.
        /// </summary>
        private Dictionary<Guid, AFValue> GetEvaluatedAttributeLookup(IList<T> loadedItems, IList<SVC.dcObjectFieldToken> fieldTokens)
        {
            if ((loadedItems?.Count ?? 0) == 0)
                return null;

            Dictionary<Guid, AFValue> valueLookup = null;

            var attrList = new AFAttributeList();

            foreach (var token in fieldTokens)
            {
                if (token.AFObjectField != AFObjectField.Value)
                    continue;

                string[] valuePath = AFAttribute.PathSplit(token.FieldPath);

                for (int j = 0; j < loadedItems.Count; j++)
                {
                    AFAttribute attr = null;

                    // Attribute searches use the loaded item itself; element-like items resolve
                    // the field path to an attribute.
                    if (Identity == AFIdentity.Attribute)
                    {
                        attr = loadedItems[j] as AFAttribute;
                    }
                    else
                    {
                        attr = AFAttribute.FindAttributeImpl(loadedItems[j] as AFBaseElement, valuePath);
                    }

                    if (attr != null && (attr.DataReferencePlugIn ?? attr.Template?.DataReferencePlugIn) != null && !attrList.Contains(attr))
                        attrList.Add(attr);
                }
            }

            if (attrList.Count > 0)
            {
                // do a special fast path for lastknownvalue

                valueLookup = new Dictionary<Guid, AFValue>(attrList.Count);
                // Fetches all values in one call; the results line up by position with attrList.
                AFValues values = attrList.GetValue();

                for (int i = 0; i < attrList.Count; i++)
                {
                    valueLookup.Add(attrList[i].ID, values[i]);
                }
            }

            return valueLookup;
        }

        /// <summary>
        /// Asks the client header hook for a total count only, with index and page size 0. A zero
        /// or negative count is reported as 0.
        /// </summary>
        internal int ClientSearchTotalCount(ResolvedClientSearchParameters resolvedParameters)
        {
            //we don't want to leave without checking this first
            if (resolvedParameters?.ReturnNoResults == true)
                return 0;

            ClientGetSearchPageHeaders(resolvedParameters, 0, 0, true, out var _, out int totalCount);

            if (totalCount <= 0)
                return 0;        

            return totalCount;
        }

        /// <summary>
        /// Default client search finds nothing and reports an unpaged, zero-count result, so a
        /// client page request ends after one empty page.
        /// </summary>
        private protected virtual SVC.IdcObjectHeader[] ClientGetSearchPageHeaders(ResolvedClientSearchParameters resolvedParameters, int currentIndex, int pageSize, bool returnTotalCount, out bool isPaged, out int totalCount)
        {
            totalCount = 0;
            isPaged = false;
            return null;
        }

        /// <summary>
        /// Client-side version of the field page. With a value query or a requested Value field,
        /// all headers are loaded in full, pruned against the query and mapped item by item.
        /// Otherwise rows come from loaded objects or straight from headers. Returns null for an
        /// empty page without value handling, which ends the callers' paging loops.
        /// </summary>
        internal IEnumerable<IList<object>> ClientSearchObjectFields(ResolvedSearchParameters resolvedParameters, ref int currentIndex, out bool moreItems)
        {
            var headers = GetSearchPageHeaders(resolvedParameters, ref currentIndex, out var isLastPage, out var needsEvaluated);

            moreItems = false;

            if ((headers?.Length ?? 0) > 0)
            {
                moreItems = !isLastPage;
            }

            List<IList<object>> fieldList = null;

            if (HasValueQuery || HasValueField(resolvedParameters.FieldTokens))
            {
                var allItems = LoadHeaders(headers);
                // Full loading comes first so the value checks and the mapping below read the
                // attribute data.
                FullyLoadItems(allItems);

                // determine if there are any invalid hits based on 
                RemoveInvalidEvaluatedResults(resolvedParameters.TimeContext, ref allItems, needsEvaluated, true);

                fieldList = new List<IList<object>>();

                foreach (T item in allItems)
                {
                    var list = new List<Object>(resolvedParameters.FieldTokens.Length);

                    foreach (var token in resolvedParameters.FieldTokens)
                    {
                        if (item != null && token != null)
                        {
                            list.Add(ClientMapFieldTokenToValue(item, token));
                        }
                        // All requested fields are loaded for each object regardless of whether or not the object
                        // actually meets the specified search conditions. If an item no longer exists by the time
                        // it is loaded, there will be a null value placed as the entry.
                        else
                        {
                            list.Add(null);
                        }
                    }

                    fieldList.Add(list);
                }
            }
            else if ((headers?.Length ?? 0) > 0)
            {
                // The same ClientSearchLoadHeaders switch as in the ID search picks between
                // mapping loaded objects and mapping raw headers.
                if (ClientSearchLoadHeaders)
                {
                    AFCollection<T> allItems = LoadHeaders(headers);

                    fieldList = new List<IList<object>>(allItems.Count);

                    foreach (T item in allItems)
                    {
                        var list = new List<object>(resolvedParameters.FieldTokens.Length);

                        foreach (var token in resolvedParameters.FieldTokens)
                        {
                            list.Add(ClientMapFieldTokenToValue(item, token));
                        }

                        fieldList.Add(list);
                    }
                }
                else
                {
                    fieldList = new List<IList<object>>(headers.Length);

                    foreach (var header in headers)
                    {
                        var list = new List<Object>(resolvedParameters.FieldTokens.Length);

                        foreach (var token in resolvedParameters.FieldTokens)
                        {
                            list.Add(ClientMapFieldTokenToValue(header, token));
                        }

                        fieldList.Add(list);
                    }
                }
            }

            return fieldList;
        }

        #region Custom To be Removed once Stored Query and SP Issues are resolved

        /// <summary>
        /// True when any requested field token is a Value field; a null token list counts as none.
        /// </summary>
        private static bool HasValueField(IList<SVC.dcObjectFieldToken> fieldTokens)
        {
            if (fieldTokens == null)
                return false;

            return fieldTokens.Any(ft => ft.AFObjectField == AFObjectField.Value);
        }

        /// <summary>
        /// Default mapping from a header gives null for every field; derived types supply the real
        /// values.
        /// </summary>
        private protected virtual object ClientMapFieldTokenToValue(SVC.IdcObjectHeader header, SVC.dcObjectFieldToken token)
        {
            return null;
        }

        /// <summary>
        /// Default mapping from a loaded item gives null for every field; derived types supply the
        /// real values.
        /// </summary>
        private protected virtual object ClientMapFieldTokenToValue(T item, SVC.dcObjectFieldToken token)
        {
            return null;
        }

        /// <summary>
        /// Reads one field of the current result row, converting the server's raw long, string or
        /// GUID into the matching AF type. Fields not listed give null without reading anything
        /// from the row.
        /// </summary>
        private protected object GetFieldValue(in SVC.dcObjectFieldToken fieldToken, SVC.dcObjectFieldResults results, in Dictionary<string, int> attrLookup, in AFCollection<T> loadedItems, in Dictionary<Guid, AFValue> valueLookup)
        {
            switch (fieldToken.AFObjectField)
            {
                case AFObjectField.DisplayDigits:
                    // Convert.ToInt32 throws OverflowException when the long does not fit into an
                    // int.
                    return Convert.ToInt32(results.GetNextLong());

                // Each of these fields is stored as text and returned as the next string in the
                // row.
                case AFObjectField.Name:
                case AFObjectField.Description:
                case AFObjectField.Template:
                case AFObjectField.Parent:
                case AFObjectField.Categories:
                case AFObjectField.Target:
                case AFObjectField.Analysis:
                case AFObjectField.Element:
                case AFObjectField.Source:
                case AFObjectField.Destination:
                case AFObjectField.Contact:
                case AFObjectField.ConfigString:
                case AFObjectField.PlugIn:
                    return results.GetNextString();

                case AFObjectField.Duration:
                    // The long is a tick count, wrapped as an AFTimeSpan.
                    return new AFTimeSpan(TimeSpan.FromTicks(results.GetNextLong()));

                // ID-type fields are read by GetFieldValueID, which derived types can override.
                case AFObjectField.ID:
                case AFObjectField.TemplateID:
                case AFObjectField.ParentID:
                case AFObjectField.TargetID:
                case AFObjectField.AnalysisID:
                case AFObjectField.ElementID:
                case AFObjectField.SourceID:
                case AFObjectField.DestinationID:
                case AFObjectField.ContactID:
                case AFObjectField.PlugInID:
                case AFObjectField.UOMID:
                    return GetFieldValueID(fieldToken, results);

                case AFObjectField.StartTime:
                case AFObjectField.EndTime:
                case AFObjectField.CreationDate:
                case AFObjectField.ModifyDate:
                    // Time fields come back as long values and are built into AFTime with the
                    // invariant culture.
                    return new AFTime(results.GetNextLong(), CultureInfo.InvariantCulture);

                case AFObjectField.IsAcknowledged:
                case AFObjectField.IsAnnotated:
                case AFObjectField.IsInternal:
                case AFObjectField.IsManualDataEntry:
                    // Any nonzero long becomes true.
                    return Convert.ToBoolean(results.GetNextLong());

                case AFObjectField.Value:
                    // Prefers the value the server returned in the row's extra values, found
                    // through the path index map. Next it tries the freshly fetched lookup, using
                    // the loaded item as the attribute or the element's attribute at that path. If
                    // neither has a value, the field is null.
                    if (results.GetOtherValue(attrLookup[fieldToken.FieldPath]) != null)
                    {
                        return AFValue.GetAFValueFromDCValue(Database, Database.QueryDate, null, null, results.GetOtherValue(attrLookup[fieldToken.FieldPath]));
                    }
                    else if (valueLookup != null)
                    {
                        // value not defined, need to do a lookup
                        if (loadedItems?.Count > 0 && loadedItems.TryGetLoadedItem(results.GetID(0), false, out var loadedItem))
                        {
                            var attr = loadedItem as AFAttribute;
                            if (attr == null)
                                attr = (loadedItem as AFBaseElement)?.Attributes[fieldToken.FieldPath];

                            if (attr != null && valueLookup.TryGetValue(attr.ID, out var value))
                                return value;
                        }
                    }

                    return null;

                case AFObjectField.Severity:
                    return Enum.ToObject(typeof(AFSeverity), results.GetNextLong());

                case AFObjectField.Status:
                    return Enum.ToObject(typeof(AFStatus), results.GetNextLong());

                case AFObjectField.Type:
                    return GetFieldValueType(results);

                case AFObjectField.OwnerName:
                    // The long is narrowed to an int user ID and resolved to a user name by the
                    // PISystem.
                    return PISystem.GetUserName(Convert.ToInt32(results.GetNextLong()));

                case AFObjectField.SecurityString:
                    // The long identifies an ACL on the PISystem, which is turned into its
                    // security string.
                    return AFSecurity.GetSecurityStringInternal(PISystem, PISystem.GetACL(results.GetNextLong()), false, false);

                case AFObjectField.SecurityToken:
                    return GetFieldValueSecurityRightsToken(results);

                case AFObjectField.Trait:
                    // The long is narrowed to a byte before being cast to the service trait type
                    // and looked up.
                    return AFAttributeTrait.FindTrait((SVC.dcAttributeTrait)(byte)results.GetNextLong());

                case AFObjectField.UOM:
                case AFObjectField.UOMAbbr:
                    return GetFieldValueUOM(fieldToken, results);

                default:
                    return null;
            }
        }
        /// <summary>
        /// The primary ID column is read with GetNextID(0); every other ID-type field is read as
        /// the next GUID.
        /// </summary>
        private protected virtual Guid GetFieldValueID(SVC.dcObjectFieldToken fieldToken, SVC.dcObjectFieldResults results)
        {
            // Removing - still have SPs with old diff implementations for searching on id's of attr template because stored procedures are repsonsible to pull back all values for a specific search
            if (fieldToken.AFObjectField == AFObjectField.ID)
                return results.GetNextID(0);
            
            return results.GetNextGuid();
        }

        /// <summary>
        /// How the Type field's long is decoded depends on the search identity: attributes map it
        /// through TypeCode to a Type, contact templates to AFNotificationContactType, and all
        /// others to AFElementType.
        /// </summary>
        private protected object GetFieldValueType(SVC.dcObjectFieldResults results)
        {
            switch (Identity)
            {
                case AFIdentity.Attribute: return AFSupport.TypeCodeToType((TypeCode)(int)results.GetNextLong());
                case AFIdentity.NotificationContactTemplate: return Enum.ToObject(typeof(AFNotificationContactType), results.GetNextLong());
                default: return Enum.ToObject(typeof(AFElementType), results.GetNextLong());
            }
        }
        /// <summary>
        /// Reads one GUID from the row and resolves it in the PISystem's UOM database, returning
        /// either the abbreviation or the name. If no UOM is found, the empty default is kept.
        /// </summary>
        private protected string GetFieldValueUOM(SVC.dcObjectFieldToken fieldToken, SVC.dcObjectFieldResults results)
        {
            Guid uomID = results.GetNextGuid();
            string value = string.Empty;

            if (uomID != Guid.Empty)
            {
                UOM uom = this.PISystem.UOMDatabase.UOMs[uomID];
                if (uom != null)
                {
                    value = fieldToken.Field == 39 ?
                        uom.Abbreviation : uom.Name;
                }
            }
            return value;
        }
        /// <summary>
        /// Expects a string with three parts separated by '|': an identity GUID, then rights, then
        /// denied, as integers. For example, a value with parts GUID, 5 and 0 gives rights 5 and
        /// denied 0. Any other shape, or a part that fails to parse, gives null.
        /// </summary>
        private protected object GetFieldValueSecurityRightsToken(SVC.dcObjectFieldResults results)
        {
            string value = results.GetNextString();
            var tokens = value.Split('|');

            if (tokens.Length == 3 &&
                AFSupport.GuidTryParse(tokens[0], out var identity) &&
                int.TryParse(tokens[1], out int rights) &&
                int.TryParse(tokens[2], out int denied))
            {
                return new AFSecurityRightsToken((Database?.ID ?? Guid.Empty), (long)rights, Identity, identity, denied, AFSecurityItem.Default, AFSecurityRights.None, AFSecurityRights.None);
            }

            return null;
        }
        #endregion

        #endregion
    }
}
