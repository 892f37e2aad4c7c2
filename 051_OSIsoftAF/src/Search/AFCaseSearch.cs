namespace OSIsoft.AF.Search
{
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.EventFrame;
    using OSIsoft.AF.Service;
    using OSIsoft.AF.Support;
    using OSIsoft.AF.Time;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using static OSIsoft.AF.Search.AFSearch;

    /// <summary>
    /// AFCaseSearch defines criteria to search <see cref="AFCase"/> in an <see cref="AFDatabase"/>.
    /// </summary>
    /// <remarks>
    /// <para><see cref="AFSearch{T}"/> is the base class used for searching other <see cref="AFObject"/> classes in PI AF.</para>
    /// <para><see cref="AFCaseSearch"/> is a sealed class, allowing for efficient server-side searching of <see cref="AFCase"/> objects.</para>
    /// </remarks>
    /// <example>
    /// <para>Use <see cref="AFCaseSearch(AFDatabase, string, AFSearchMode, AFTime, AFTime, string)"/> to search for the <see cref="AFCase"/> by time range:</para>
    /// <code source="..\..\Tests\UnitTest\Search\AFCaseSearchTest.cs" region="AFCaseSearchByTimeExample" />
    /// <para>Use <see cref="AFCaseSearch(AFDatabase, string, string)"/> to search for the <see cref="AFCase"/> by query string as follows:</para>
    /// <code source="..\..\Tests\UnitTest\Search\AFCaseSearchTest.cs" region="AFCaseSearchByQueryExample" />
    /// <para>Use <see cref="AFCaseSearch(AFDatabase, string, AFSearchMode, AFTime, AFTime, string)"/> to search both the time range and the query string as follows</para>
    /// <code source="..\..\Tests\UnitTest\Search\AFCaseSearchTest.cs" region="AFCaseSearchByTimeAndQueryExample" />
    /// </example>
    public sealed class AFCaseSearch : AFSearch<AFCase>
    {
        #region "Private Fields"

        /// <summary>
        /// Each filter is paired with the minimum server version number that supports it.
        /// GetValidFilters uses these pairs to decide which filters a given PISystem can accept.
        /// </summary>
        private static readonly List<AFValidSearchFilterItem> ValidFilters = new List<AFValidSearchFilterItem>
        {
            new AFValidSearchFilterItem(AFSearchFilter.Analysis,            2800050),
            new AFValidSearchFilterItem(AFSearchFilter.Category,            2800050),
            new AFValidSearchFilterItem(AFSearchFilter.CategoryName,        2800050),
            new AFValidSearchFilterItem(AFSearchFilter.CreationDate,        2900000),
            new AFValidSearchFilterItem(AFSearchFilter.Description,         2800050),
            new AFValidSearchFilterItem(AFSearchFilter.End,                 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.ID,                  210000000),
            new AFValidSearchFilterItem(AFSearchFilter.InProgress,          2800050),
            new AFValidSearchFilterItem(AFSearchFilter.IsAnnotated,         2800050),
            new AFValidSearchFilterItem(AFSearchFilter.ModifyDate,          2900000),
            new AFValidSearchFilterItem(AFSearchFilter.Name,                2800050),
            new AFValidSearchFilterItem(AFSearchFilter.OwnerName,           210000050),
            new AFValidSearchFilterItem(AFSearchFilter.Sandbox,             2800050),
            new AFValidSearchFilterItem(AFSearchFilter.Start,               2800050),
            new AFValidSearchFilterItem(AFSearchFilter.SortField,           2800050),
            new AFValidSearchFilterItem(AFSearchFilter.SortOrder,           2800050),
            new AFValidSearchFilterItem(AFSearchFilter.Template,            2800050),
            new AFValidSearchFilterItem(AFSearchFilter.TemplateName,        2800050),
        };

        /// <summary>
        /// These are the object fields available to GetFilteredObjectFieldValues, each with the
        /// minimum server version that supports it. OwnerName and the security fields need newer
        /// servers than the rest.
        /// </summary>
        private static readonly List<AFValidObjectFieldItem> ValidObjectFields = new List<AFValidObjectFieldItem>
        {
            new AFValidObjectFieldItem(AFObjectField.Analysis,                    2900000),
            new AFValidObjectFieldItem(AFObjectField.AnalysisID,                  2900000),
            new AFValidObjectFieldItem(AFObjectField.Categories,                  2900000),
            new AFValidObjectFieldItem(AFObjectField.CreationDate,                2900000),
            new AFValidObjectFieldItem(AFObjectField.Description,                 2900000),
            new AFValidObjectFieldItem(AFObjectField.Duration,                    2900000),
            new AFValidObjectFieldItem(AFObjectField.EndTime,                     2900000),
            new AFValidObjectFieldItem(AFObjectField.ID,                          2900000),
            new AFValidObjectFieldItem(AFObjectField.IsAnnotated,                 2900000),
            new AFValidObjectFieldItem(AFObjectField.ModifyDate,                  2900000),
            new AFValidObjectFieldItem(AFObjectField.Name,                        2900000),
            new AFValidObjectFieldItem(AFObjectField.OwnerName,                   210000050),
            new AFValidObjectFieldItem(AFObjectField.SecurityString,              210000000),
            new AFValidObjectFieldItem(AFObjectField.SecurityToken,               210000000),
            new AFValidObjectFieldItem(AFObjectField.StartTime,                   2900000),
            new AFValidObjectFieldItem(AFObjectField.Template,                    2900000),
            new AFValidObjectFieldItem(AFObjectField.TemplateID,                  2900000),
        };

        /// <summary>
        /// Per-key caches of the computed filter and field lists, shared by all instances of this
        /// class.
        /// </summary>
        private static readonly IDictionary<int, ICollection<AFSearchFilter>> ValidFiltersCache = new Dictionary<int, ICollection<AFSearchFilter>>();
        private static readonly IDictionary<int, ICollection<string>> ValidObjectFieldsCache = new Dictionary<int, ICollection<string>>();

        #endregion

        /// <summary>
        /// Used by the framework to retrieve the object fields valid for the target server.
        /// </summary>
        private protected override ICollection<string> GetObjectFieldsInternal(PISystem system = null)
        {
            return GetObjectFields(system);
        }

        /// <summary>
        /// Used by the framework to retrieve the filters valid for the target server.
        /// </summary>
        private protected override ICollection<AFSearchFilter> GetFiltersInternal()
        {
            return GetFilters();
        }

        /// <summary>
        /// Used by the framework to retrieve the filters valid for the target server.
        /// </summary>
        private protected override ICollection<AFSearchFilter> GetFiltersInternal(PISystem system)
        {
            return GetFilters(system);
        }

        /// <summary>
        /// Returns the list of valid filters this class supports for search queries.
        /// </summary>
        public static ICollection<AFSearchFilter> GetFilters()
        {
            return GetFilters(null);
        }

        /// <summary>
        /// Returns the list of valid filters this class supports for search queries against the specified PISystem.
        /// </summary>
        public static ICollection<AFSearchFilter> GetFilters(PISystem system)
        {
            return GetValidFilters(system, ValidFilters, ValidFiltersCache);
        }

        /// <summary>
        /// Returns the list of valid fields this class supports for search queries using the GetFilteredObjectFieldValues method.
        /// </summary>
        public static ICollection<string> GetObjectFields(PISystem system = null)
        {
            // The value 2900000 is the version floor passed for object field values as a whole.
            return GetValidObjectFields(system, ValidObjectFields, ValidObjectFieldsCache, 2900000);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFCaseSearch"/> class, 
        /// which will run a query against the specified database with a corresponding query string.
        /// </summary>
        public AFCaseSearch(AFDatabase database, string name, string query)
            : base(database, name, query)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFCaseSearch"/> class, 
        /// which will run a query against the specified database with a corresponding search mode and time range.
        /// </summary>
        /// <remarks>
        /// If the specified searchMode parameter is a mode against a time range (Overlapped, In Range, For Duration), the startTime and endTime parameters must be set accordingly.
        /// This is used to specify the time window for the searchMode against.
        /// If the specified searchMode parameter is not a search mode against a time range (Backward, Forward, None), these parameters are not used and may be null.
        /// </remarks>
        /// <example>
        /// See the 'AFCaseSearch' class example above.
        /// </example>
        public AFCaseSearch(AFDatabase database, string name, AFSearchMode searchMode, AFTime startTime, AFTime endTime, string query = null)
            : this(database, name, GetSearchModeTokens(searchMode, startTime, endTime, ParseQueryString(query)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFCaseSearch"/> class, 
        /// which will run a query against the specified database with a corresponding search mode and time range.
        /// </summary>
        /// <remarks>
        /// If the specified searchMode parameter is a mode against a time range (Overlapped, In Range, For Duration), the startTime and endTime parameters must be set accordingly.
        /// This is used to specify the time window for the searchMode against.
        /// If the specified searchMode parameter is not a search mode against a time range (Backward, Forward, None), these parameters are not used and may be null.
        /// </remarks>
        public AFCaseSearch(AFDatabase database, string name, AFSearchMode searchMode, AFTime startTime, AFTime endTime, IList<AFSearchTokenBase> tokens)
            : this(database, name, GetSearchModeTokens(searchMode, startTime, endTime, tokens))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFCaseSearch"/> class, 
        /// which will run a query against the specified database with a corresponding search mode, start time and query.
        /// </summary>
        /// <remarks>
        /// Use this constructor when using a searchMode that is against a specific point in time.
        /// i.e., Latest, Earliest, Closest, Exact-Time
        /// </remarks>
        public AFCaseSearch(AFDatabase database, string name, AFEventFrameSearchMode searchMode, AFTime startTime, string query = null)
            : this(database, name, GetEventFrameSearchModeTokens(searchMode, startTime, ParseQueryString(query)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFCaseSearch"/> class, 
        /// which will run a query against the specified database with a corresponding search mode, start time and query.
        /// </summary>
        /// <remarks>
        /// Use this constructor when using a searchMode that is against a specific point in time.
        /// i.e., Latest, Earliest, Closest, Exact-Time
        /// </remarks>
        public AFCaseSearch(AFDatabase database, string name, AFEventFrameSearchMode searchMode, AFTime startTime, IList<AFSearchTokenBase> tokens)
            : this(database, name, GetEventFrameSearchModeTokens(searchMode, startTime, tokens))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFCaseSearch"/> class, 
        /// which will run a query against the specified database with a collection of query tokens.
        /// </summary>
        public AFCaseSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens)
            : base(database, name, tokens)
        {
        }

        /// <summary>
        /// Gets the PISystem features required for this search instance.
        /// </summary>
        protected override PISystemFeatures QueryFeature
        {
            get
            {
                return PISystemFeatures.QuerySearchAnalysis;
            }
        }

        /// <summary>
        /// Gets the default field used for sorting in this search instance.
        /// </summary>
        internal override AFSortField DefaultSortField => AFSortField.StartTime;

        #region "Internal Methods"

        /// <summary>
        /// Used by the framework to fully load items of this type.
        /// </summary>
        private protected override void FullyLoadItems(IList<AFCase> items)
        {
            AFCase.LoadCases(items);
        }

        /// <summary>
        /// Used by the framework to fully load items of this type.
        /// </summary>
        private protected override AFCollection<AFCase> FullyLoadItems(IList<Guid> ids, object queryDate)
        {
            return AFCase.LoadCases(PISystem, ids.ToArray(), queryDate);
        }

        /// <summary>
        /// Used by the framework to create a collection of objects with the specified headers.
        /// </summary>
        private protected override AFCollection<AFCase> LoadHeaders(IdcObjectHeader[] headers)
        {
            // Headers are wrapped in a named collection that does not auto-check out items, bound
            // to this database.
            return new AFNamedCollectionList<AFCase>(AFIdentity.Case, AFCollectionType.NoAutoCheckOutUserDefined, Database, headers);
        }

        /// <summary>
        /// Used by the framework to get a page of results using the server proxy.
        /// </summary>
        private protected override IdcObjectHeader[] GetSearchPageHeadersProxy(AFSerialProxy proxy, ResolvedSearchParameters resolvedParameters, int currentIndex, out bool isLastPage)
        {
            var headers = proxy.SearchCases(
                resolvedParameters.SearchKey,
                Database,
                CacheInterval,
                CacheTimeout,
                resolvedParameters.SearchTokens,
                currentIndex,
                resolvedParameters.PageSize,
                out isLastPage);

            return headers;
        }

        /// <summary>
        /// Category tokens are converted here because their form depends on the server version. All
        /// other tokens are converted by the base class.
        /// </summary>
        private protected override object ConvertTokenValue(out Guid objectId, AFSearchFilterToken token, AFTime referenceTime, AFAttributeTemplate template, bool oldServer)
        {
            if (token.Filter == AFSearchFilter.Category)
            {
                var category = ResolveObjectPath<AFCategory>(AFIdentity.CategoriesElement, token);

                objectId = Guid.Empty;

                // Older servers get the resolved AFCategory object itself, and an empty string
                // when the token value is empty. Newer servers get the category's UniqueID
                // instead, and an empty string if the category could not be resolved. objectId is
                // always Guid.Empty for category tokens.
                if (oldServer)
                {
                    return string.IsNullOrEmpty(token.Value) ? string.Empty : (object)category;
                }
                else
                {
                    return category?.UniqueID ?? string.Empty;
                }
            }

            return base.ConvertTokenValue(out objectId, token, referenceTime, template, oldServer);
        }

        /// <summary>
        /// Used by the framework to perform client-side evaluation of a filter-token.
        /// </summary>
        private protected override bool IsMatchToken(AFSearchFilterToken token, AFCase item, object timeContext, bool throwOnError, ref Dictionary<int, object> matchVariables, in AFAttributeValueLookup valueLookup = null)
        {
            var isMatch = true;

            // Filters not listed here, such as Sandbox and the sort settings, do not exclude an
            // item, because isMatch starts as true.
            switch (token.Filter)
            {
                case AFSearchFilter.Name:
                    // Name, Description and TemplateName comparisons ignore case and allow
                    // wildcards. A case with no template passes a null name to the comparison.
                    if (!EvaluateString(false, token.Operator, item.Name, token.Value, true))
                        isMatch = false;
                    break;

                case AFSearchFilter.Description:
                    if (!EvaluateString(false, token.Operator, item.Description, token.Value, true))
                        isMatch = false;
                    break;

                case AFSearchFilter.IsAnnotated:
                    if (!EvaluateBool(token, item.IsAnnotated))
                        isMatch = false;
                    break;

                case AFSearchFilter.Start:
                    if (!EvaluateTime(token, item.StartTime, Database.QueryDate))
                        isMatch = false;
                    break;

                case AFSearchFilter.End:
                    if (!EvaluateTime(token, item.EndTime, Database.QueryDate))
                        isMatch = false;
                    break;

                case AFSearchFilter.InProgress:
                    if (!EvaluateInProgress(token, item.EndTime))
                        isMatch = false;
                    break;

                case AFSearchFilter.Analysis:
                    if (!EvaluateObject(token, item.Analysis))
                        isMatch = false;
                    break;

                case AFSearchFilter.Category:
                    if (!EvaluateCategory(token, AFIdentity.CategoryElement, item.CategoriesString))
                        isMatch = false;
                    break;

                case AFSearchFilter.Template:
                    // A template matches when the case's template is the requested template or
                    // derives from it, through IsTypeOf.
                    if (!EvaluateObject(token, item.Template, (l, r) => l.IsTypeOf(r)))
                        isMatch = false;
                    break;

                case AFSearchFilter.CategoryName:
                    if (!EvaluateCategoryName(token, item.CategoriesString))
                        isMatch = false;
                    break;

                case AFSearchFilter.TemplateName:
                    if (!EvaluateString(false, token.Operator, item.Template?.Name, token.Value, true))
                        isMatch = false;
                    break;

                case AFSearchFilter.ID:
                    if (!EvaluateMatch(token, item.ID))
                        isMatch = false;
                    break;

                case AFSearchFilter.OwnerName:
                    if (!EvaluateUser(token, item.AFSecurity.OwnerName))
                        isMatch = false;
                    break;

                case AFSearchFilter.CreationDate:
                    if (!EvaluateTime(token, item.AFTransactable.CreationDate, Database.QueryDate))
                        isMatch = false;
                    break;

                case AFSearchFilter.ModifyDate:
                    if (!EvaluateTime(token, item.AFTransactable.ModifyDate, Database.QueryDate))
                        isMatch = false;
                    break;

            }

            return isMatch;
        }

        /// <summary>
        /// Used by the class to perform client-side evaluation of the search and return a list of header objects.
        /// </summary>
        private protected override IdcObjectHeader[] ClientGetSearchPageHeaders(ResolvedClientSearchParameters resolvedParameters, int currentIndex, int pageSize, bool returnTotalCount, out bool isPaged, out int totalCount)
        {
            // Although AFCase client-side evaluation allows paging (lazy-loading feature) the pageSize is overwritten 
            // by the maximum value since the underlying client query does not support lazy-loading.
            pageSize = Int32.MaxValue;

            // This method invokes the server query and uses the number of headers returned
            // to calculate the totalCount and isPaged value.
            object parameter;
            AFAnalysis analysis = null;

            dcCaseHeader[] headers = null;

            // Results are sorted by StartTime in ascending order unless SortField or SortOrder
            // parameters override this.
            AFSortField sortField = DefaultSortField;
            AFSortOrder sortOrder = AFSortOrder.Ascending;

            // Sortfield and sortorder are applicable regardless of search query mode.
            if (resolvedParameters.TryGetParameter(AFSearchFilter.SortField, out parameter))
            {
                sortField = (AFSortField)parameter;
            }

            if (resolvedParameters.TryGetParameter(AFSearchFilter.SortOrder, out parameter))
            {
                sortOrder = (AFSortOrder)parameter;
            }

            if (resolvedParameters.TryGetParameter(AFSearchFilter.Analysis, out parameter))
            {
                analysis = parameter as AFAnalysis;
            }

            // Client-side queries need an analysis. This check rejects a search that has no
            // Analysis filter, or whose Analysis value did not resolve to an AFAnalysis, before
            // any query reaches the server.
            AFObject.CheckNullOrDeleted("Analysis", analysis);

            // With no time mode, the client query searches by one text field. Otherwise it
            // searches by time range together with name, category and template IDs.
            if (resolvedParameters.SearchMode == AFSearchMode.None)
            {
                ValidateClientQueryParameters(resolvedParameters.Parameters, AFSearchFilter.Analysis, AFSearchFilter.Name, AFSearchFilter.Description, AFSearchFilter.Category, AFSearchFilter.CategoryName, AFSearchFilter.Template, AFSearchFilter.TemplateName, AFSearchFilter.Sandbox, AFSearchFilter.SortField, AFSearchFilter.SortOrder);

                // Parse the query parameter, which is not the time range.
                AFSearchFilter filterType = AFSearchFilter.None;
                AFSearchField field = AFSearchField.Name;
                string value = null;

                // Only one query filter is mapped into the client query, in this order of
                // priority: Name, Description, Category, CategoryName, Template, TemplateName. If
                // none of them is present, filterType stays None and value stays null, so the
                // server query is filtered by analysis alone.
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Name, out parameter))
                {
                    filterType = AFSearchFilter.Name;
                    field = AFSearchField.Name;
                    value = parameter as string;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.Description, out parameter))
                {
                    filterType = AFSearchFilter.Description;
                    field = AFSearchField.Description;
                    value = parameter as string;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.Category, out parameter))
                {
                    filterType = AFSearchFilter.Category;
                    field = AFSearchField.Categories;

                    if (parameter is AFCategory category)
                    {
                        value = category.Name;
                    }
                    else
                    {
                        value = parameter as string;
                    }
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.CategoryName, out parameter))
                {
                    filterType = AFSearchFilter.CategoryName;
                    field = AFSearchField.Categories;
                    value = parameter as string;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.Template, out parameter))
                {
                    filterType = AFSearchFilter.Template;
                    field = AFSearchField.Template;

                    if (parameter is AFElementTemplate template)
                    {
                        value = template.Name;
                    }
                    else
                    {
                        value = parameter as string;
                    }
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.TemplateName, out parameter))
                {
                    filterType = AFSearchFilter.TemplateName;
                    field = AFSearchField.Template;
                    value = parameter as string;
                }

                // At this point, all the allowed filters have been validated
                // so any remaining filters are not allowed since they are not part of the query.
                foreach (AFSearchFilter filter in resolvedParameters.Parameters.Keys)
                {
                    // Analysis, Sandbox, SortField, SortOrder and the one filter chosen above are
                    // the only filters the client query can carry. Any other filter makes the
                    // whole search throw NotSupportedException instead of being silently ignored.
                    // If two of the query filters are given, for example Name and Description,
                    // only the first one in the if/else chain is picked, so the other fails here.
                    if (filter == AFSearchFilter.Analysis || filter == AFSearchFilter.Sandbox ||
                        (filter == AFSearchFilter.SortField || filter == AFSearchFilter.SortOrder) ||
                        filter == filterType)
                    {
                        continue;
                    }

                    throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_TOO_COMPLEX_FILTER, new object[] { filter }));
                }

                using (var proxy = Database.GetProxy())
                {
                    headers = proxy.FindCases(analysis, value, field, sortField, sortOrder, pageSize);
                }
            }
            else
            {
                // In time-based modes, only these filters are accepted. Description, CategoryName,
                // TemplateName, InProgress-style names and owner or date filters cannot be
                // evaluated by the client query here.
                ValidateClientQueryParameters(resolvedParameters.Parameters, AFSearchFilter.Start, AFSearchFilter.End, AFSearchFilter.InProgress, AFSearchFilter.Analysis, AFSearchFilter.Category, AFSearchFilter.Name, AFSearchFilter.Template, AFSearchFilter.Sandbox, AFSearchFilter.SortField, AFSearchFilter.SortOrder);

                // Parse the named parameters.
                string name = null;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Name, out parameter))
                {
                    name = parameter as string;
                }

                // A missing Start or End widens the time window to AFTime.MinValue or
                // AFTime.MaxValue. Both bounds are then passed to the server as UTC.
                AFTime startTime = AFTime.MinValue;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Start, out parameter))
                {
                    startTime = (AFTime)parameter;
                }

                AFTime endTime = AFTime.MaxValue;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.End, out parameter))
                {
                    endTime = (AFTime)parameter;
                }

                // Guid.Empty means no category restriction in the time-based query. A Category
                // parameter that is not an AFCategory, for example a plain string, also leaves it
                // as Guid.Empty, so that filter is effectively dropped. The same holds for
                // templateID below when the parameter is not an AFElementTemplate.
                Guid categoryID = Guid.Empty;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Category, out parameter))
                {
                    if (parameter is AFCategory category)
                    {
                        categoryID = category.ID;
                    }
                }

                Guid templateID = Guid.Empty;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Template, out parameter))
                {
                    if (parameter is AFElementTemplate template)
                    {
                        templateID = template.ID;
                    }
                }

                // Execute the query against the server.
                AFSearchMode searchMode = resolvedParameters.SearchMode;
                // The search mode is checked against the PISystem before the time-based query is
                // sent to the server.
                AFObject.CheckSearchMode(PISystem, searchMode);

                using (var proxy = Database.GetProxy())
                {
                    headers = proxy.FindCasesByTime(
                        analysis,
                        searchMode,
                        startTime.UtcTime,
                        endTime.UtcTime,
                        name,
                        categoryID,
                        templateID,
                        sortField,
                        sortOrder,
                        pageSize);
                }
            }

            totalCount = 0;
            isPaged = false;

            if (returnTotalCount)
            {
                // totalCount is the full number of headers the server returned, counted before
                // currentIndex is skipped. For example, 120 headers with currentIndex 100 give
                // totalCount 120 and a page of 20 items. When returnTotalCount is false,
                // totalCount stays 0.
                totalCount = headers.Length;
            }

            // The proxy query always runs with pageSize set to Int32.MaxValue, so all matching
            // headers come back in one array and paging is done here by skipping currentIndex
            // items. When currentIndex is past the end, the result is an empty array rather than
            // an error. isPaged stays false because nothing is left on the server to fetch.
            var results = headers.Skip(currentIndex).ToArray();

            return results;
        }

        private protected override object ClientMapFieldTokenToValue(IdcObjectHeader header, dcObjectFieldToken token)
        {
            // A header that is not a dcCaseHeader, or a null token, gives null, the same result as
            // a field that is not supported.
            if (!(header is dcCaseHeader result) || token == null)
                return null;

            switch (token.AFObjectField)
            {
                case AFObjectField.Analysis:
                    return AFObject.NonNullString(AFAnalysis.FindAnalysis(PISystem, result.AnalysisID, QueryDate)?.Name);
                case AFObjectField.AnalysisID:
                    return result.AnalysisID;
                case AFObjectField.Categories:
                    // The template is looked up so that BuildCategoryString can combine the
                    // template's categories with the header's CategoriesString.
                    return AFSupport.BuildCategoryString(AFElementTemplate.FindElementTemplate(PISystem, result.PrimaryTemplateID, QueryDate), result.CategoriesString);
                case AFObjectField.CreationDate:
                    // Case headers carry no creation date, so this field always reports
                    // AFTime.MinValue.
                    return AFTime.MinValue;
                case AFObjectField.Description:
                    return AFObject.NonNullString(result.Description);
                case AFObjectField.Duration:
                    // Duration is computed from the header's two times. For example, a start of
                    // 10:00 and an end of 12:30 give 2.5 hours.
                    return new AFTimeSpan(result.EndTime - result.StartTime);
                case AFObjectField.EndTime:
                    return new AFTime(result.EndTime);
                case AFObjectField.ID:
                    return result.ID;
                case AFObjectField.IsAnnotated:
                    return result.IsAnnotated;
                case AFObjectField.ModifyDate:
                    return new AFTime(result.ModifiedDate);
                case AFObjectField.Name:
                    return AFObject.NonNullString(result.Name);
                case AFObjectField.StartTime:
                    return new AFTime(result.StartTime);
                case AFObjectField.Template:
                    return AFObject.NonNullString(AFElementTemplate.FindElementTemplate(PISystem, result.PrimaryTemplateID, QueryDate)?.Name);
                case AFObjectField.TemplateID:
                    return result.PrimaryTemplateID;
                default:
                    return null;
            }
        }

        #endregion

        #region "Backwards Compatibility"

        [Obsolete("Use AFCaseSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens) constructor instead.")]
        public AFCaseSearch(AFDatabase database, string name, IList<AFSearchToken> tokens)
            : base(database, name, tokens)
        {
        }

        /// <summary>
        /// Returns an IEnumerable of references to AFCases that satisfy the AFCaseSearch criteria.
        /// </summary>
        [Obsolete("This method has been replaced by FindObjects.")]
        [Browsable(false)]
        public IEnumerable<AFCase> FindCases(int startIndex = 0, bool fullLoad = false, int pageSize = 0)
        {
            return FindObjects(startIndex, fullLoad, pageSize);
        }
        #endregion
    }
}
