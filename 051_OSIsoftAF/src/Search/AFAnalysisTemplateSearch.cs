namespace OSIsoft.AF.Search
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Support;
    using OSIsoft.AF.Time;

    /// <summary>
    /// Provides methods to initialize a new search and find <see cref="AFAnalysisTemplate" /> results.
    /// </summary>
    public sealed partial class AFAnalysisTemplateSearch : AFSearch<AFAnalysisTemplate>
    {
        /// <summary>
        /// Returns the search fields valid for this <see cref="AFAnalysisTemplateSearch" /> object.
        /// </summary>
        /// <param name="system">
        /// Unused.
        /// </param>
        private protected override ICollection<string> GetObjectFieldsInternal(PISystem system = null)
        {
            // Instance access goes through the static list so an instance and a caller without one
            // see the same fields.
            return GetObjectFields(system);
        }

        /// <summary>
        /// Returns the search filters valid for this <see cref="AFAnalysisTemplateSearch" /> object.
        /// </summary>
        private protected override ICollection<AFSearchFilter> GetFiltersInternal()
        {
            // Delegates to the static overload with no system, so the result does not depend on a
            // connected server.
            return GetFilters();
        }

        /// <summary>
        /// Returns the search filters valid for this <see cref="AFAnalysisTemplateSearch" /> object.
        /// </summary>
        /// <param name="system">
        /// Primarily unused.
        /// <para />
        /// In PI System Explorer 2.8.5 and earlier, this parameter was used to determine the validity of
        /// the <see cref="AFSearchFilter.Parent" /> filter. This filter has been deprecated and is no longer
        /// supported.
        /// </param>
        private protected override ICollection<AFSearchFilter> GetFiltersInternal(PISystem system)
        {
            return GetFilters(system);
        }

        /// <summary>
        /// Returns the search filters valid for this <see cref="AFAnalysisTemplateSearch" /> object.
        /// </summary>
        public static ICollection<AFSearchFilter> GetFilters()
        {
            return GetFilters(null);
        }

        /// <summary>
        /// Returns the search filters valid for this <see cref="AFAnalysisTemplateSearch" /> object.
        /// </summary>
        /// <param name="system">
        /// Primarily unused.
        /// <para />
        /// In PI System Explorer 2.8.5 and earlier, this parameter was used to determine the validity of
        /// the <see cref="AFSearchFilter.Parent" /> filter. This filter has been deprecated and is no longer
        /// supported.
        /// </param>
        public static ICollection<AFSearchFilter> GetFilters(PISystem system)
        {
            // Filters are picked from ValidFilters by the server version of the given system, and
            // each result is kept in ValidFiltersCache keyed by an int.
            return GetValidFilters(system, ValidFilters, ValidFiltersCache);
        }

        /// <summary>
        /// Returns the search fields valid for this <see cref="AFAnalysisTemplateSearch" /> object.
        /// </summary>
        /// <param name="system">
        /// Unused.
        /// </param>
        public static ICollection<string> GetObjectFields(PISystem system = null)
        {
            // The minimum server version for the field list is 2900000; the same threshold appears
            // in the ValidObjectFields entries, so fields are reported only for servers at or
            // above it.
            return GetValidObjectFields(system, ValidObjectFields, ValidObjectFieldsCache, 2900000);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFAnalysisTemplateSearch" /> class.
        /// The initial search filters are parsed from the query.
        /// </summary>
        /// <param name="database">
        /// The database.
        /// </param>
        /// <param name="name">
        /// Name of the search. If <c>null</c>, the name will be equal to the query string.
        /// </param>
        /// <param name="query">
        /// The query string.
        /// </param>
        public AFAnalysisTemplateSearch(AFDatabase database, string name, string query)
            : base(database, name, query)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFAnalysisTemplateSearch" /> class.
        /// The initial search filters are specified by the input parameter.
        /// </summary>
        /// <param name="database">
        /// The database.
        /// </param>
        /// <param name="name">
        /// Name of the search. If <c>null</c>, the name will be equal to the query string.
        /// </param>
        /// <param name="tokens">
        /// The query tokens.
        /// </param>
        public AFAnalysisTemplateSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens)
            : base(database, name, tokens)
        {
        }

        /// <summary>
        /// <para />
        /// Required for any search operations.
        /// </summary>
        protected override PISystemFeatures QueryFeature
        {
            get
            {
                return PISystemFeatures.QuerySearchAnalysis;
            }
        }

        /// <summary>
        /// Perform server-side call to possibly load all items.
        /// </summary>
        /// <param name="items">A list of items to fully load.</param>
        private protected override void FullyLoadItems(IList<AFAnalysisTemplate> items)
        {
            AFAnalysisTemplate.LoadAnalysisTemplates(items);
        }

        /// <summary>
        /// Perform server-side call to possibly load all items.
        /// </summary>
        /// <param name="ids">A collection of ids of items to fully load.</param>
        private protected override AFCollection<AFAnalysisTemplate> FullyLoadItems(IList<Guid> ids, object queryDate)
        {
            // The ids are copied into an array for the load call; queryDate carries the time
            // context the items are loaded at.
            return AFAnalysisTemplate.LoadAnalysisTemplates(this.PISystem, ids.ToArray(), queryDate);
        }

        /// <summary>
        /// Load headers into AFNamedCollectionList or other collection list.
        /// </summary>
        private protected override AFCollection<AFAnalysisTemplate> LoadHeaders(Service.IdcObjectHeader[] headers)
        {
            // Headers are wrapped in a named collection of the analysis template identity with no
            // automatic check-out, so reading results never checks objects out.
            return new AFNamedCollectionList<AFAnalysisTemplate>(AFIdentity.AnalysisTemplate, AFCollectionType.NoAutoCheckOutUserDefined, Database, headers);
        }

        /// <summary>
        /// Perform server-side call to retrieve a page of search results.
        /// </summary>
        /// <param name="proxy">Retrieve result from this server.</param>
        /// <param name="resolvedParameters">The resolved parameters for the search operation.</param>
        /// <param name="currentIndex">Starting point.</param>
        /// <param name="isLastPage">Whether this is the last page of search results.</param>
        private protected override Service.IdcObjectHeader[] GetSearchPageHeadersProxy(AFSerialProxy proxy, ResolvedSearchParameters resolvedParameters, int currentIndex, out bool isLastPage)
        {
            // Paging is driven by the server: currentIndex is the start offset, PageSize the page
            // length, and isLastPage is set by the server to end the loop.
            var searchAnalysisTemplatesResults = proxy.SearchAnalysisTemplates(
                resolvedParameters.SearchKey,
                Database,
                CacheInterval,
                CacheTimeout,
                resolvedParameters.SearchTokens,
                currentIndex,
                resolvedParameters.PageSize,
                out isLastPage);
            return searchAnalysisTemplatesResults;
        }

        /// <summary>
        /// Convert a token value to the server recognized type.
        /// Provides processing for AnalysisTemplate-specific filters.
        /// </summary>
        /// <param name="objectId">May return an ID value rather than a path string conversion for this particular search filter.</param>
        /// <param name="token">The input token to convert.</param>
        /// <param name="referenceTime">Reference time to use for time-based conversions.</param>
        /// <param name="template">N/A.</param>
        /// <param name="oldServer">May return object rather than string value for the path conversion for particular filters to prevent logic issues.</param>
        private protected override object ConvertTokenValue(out Guid objectId, AFSearchFilterToken token, AFTime referenceTime, AFAttributeTemplate? template = null, bool oldServer = false)
        {
            switch (token.Filter)
            {
                case AFSearchFilter.Category:
                    {
                        // An unresolved category yields null here, which becomes an empty string
                        // below rather than an exception.
                        AFCategory category = ResolveObjectPath<AFCategory>(AFIdentity.CategoryAnalysis, token);
                        objectId = Guid.Empty;
                        // Older servers get the category object itself, or an empty string when
                        // the token value is empty, instead of a unique id.
                        if (oldServer)
                        {
                            if (!string.IsNullOrEmpty(token.Value))
                            {
                                return category;
                            }

                            return string.Empty;
                        }

                        return category?.UniqueID ?? string.Empty;
                    }

                case AFSearchFilter.GroupID:
                    {
                        objectId = Guid.Empty;
                        // Group IDs must fit a short, so a value such as 40000 or text fails with
                        // a FormatException naming the value and filter.
                        if (!short.TryParse(token.Value, out var groupID))
                        {
                            throw new FormatException(
                                AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, token.Value, token.Filter));
                        }

                        return groupID;
                    }

                case AFSearchFilter.PlugIn:
                    {
                        // Analysis rule plug-ins are tried first, so a name that matches both
                        // kinds resolves to the analysis rule plug-in.
                        AFPlugIn plugIn =
                            ResolveObjectPath<AFPlugIn>(AFIdentity.PlugInsAnalysisRule, token, null, false, true) ??
                            ResolveObjectPath<AFPlugIn>(AFIdentity.PlugInsTimeRule, token, null, true, true);

                        objectId = Guid.Empty;
                        if (plugIn != null)
                        {
                            // The prefix tells the server which plug-in kind the id belongs to,
                            // e.g. "T:" followed by the id for a time rule.
                            if (plugIn.Identity == AFIdentity.PlugInTimeRule)
                            {
                                return "T:" + plugIn.UniqueID;
                            }
                            else
                            {
                                return "A:" + plugIn.UniqueID;
                            }
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }

                case AFSearchFilter.Target:
                    {
                        AFElementTemplate elementTemplate = ResolveObjectPath<AFElementTemplate>(AFIdentity.ElementTemplate, token);
                        objectId = Guid.Empty;
                        // As with Category, older servers receive the resolved object, which may
                        // be null, rather than an id string.
                        if (oldServer)
                        {
                            return elementTemplate;
                        }

                        return elementTemplate?.UniqueID ?? string.Empty;
                    }

                default:
                    return base.ConvertTokenValue(out objectId, token, referenceTime, template, oldServer);
            }
        }

        /// <summary>
        /// Perform filter evaluation on the item, using data on the client to do the match.
        /// </summary>
        /// <returns>True if match, False if not match.</returns>
        /// <param name="token">Filter token.</param>
        /// <param name="item">AF object to compare to.</param>
        /// <param name="timeContext">Used as a reference time for some filter comparisons.</param>
        /// <param name="throwOnError">Throw exception on unsupported filter evaluation.</param>
        /// <param name="matchVariables">Used for template variable evaluation.</param>
        /// <param name="valueLookup">Optional value lookup.</param>
        private protected override bool IsMatchToken(AFSearchFilterToken token, AFAnalysisTemplate item, object timeContext, bool throwOnError, ref Dictionary<int, object>? matchVariables, in AFAttributeValueLookup? valueLookup = null)
        {
            // Filters not listed below leave result true, so unhandled filters never exclude an
            // item.
            bool result = true;

            switch (token.Filter)
            {
                case AFSearchFilter.Category:
                    if (!EvaluateCategory(token, AFIdentity.CategoryAnalysis, item.CategoriesString))
                    {
                        result = false;
                    }

                    break;

                case AFSearchFilter.CategoryName:
                    if (!EvaluateCategoryName(token, item.CategoriesString))
                    {
                        result = false;
                    }

                    break;

                case AFSearchFilter.CreationDate:
                    // Dates are compared with the database query date as the reference for
                    // relative times.
                    if (!EvaluateTime(token, item.AFTransactable.CreationDate, Database.QueryDate))
                    {
                        result = false;
                    }

                    break;

                case AFSearchFilter.Description:
                    if (!EvaluateString(false, token.Operator, item.Description, token.Value, true))
                    {
                        result = false;
                    }

                    break;

                case AFSearchFilter.GroupID:
                    if (!EvaluateShort(token, item.GroupID))
                    {
                        result = false;
                    }

                    break;

                case AFSearchFilter.ID:
                    if (!EvaluateMatch(token, item.ID))
                    {
                        result = false;
                    }

                    break;

                case AFSearchFilter.ModifyDate:
                    if (!EvaluateTime(token, item.AFTransactable.ModifyDate, Database.QueryDate))
                    {
                        result = false;
                    }

                    break;

                case AFSearchFilter.Name:
                    if (!EvaluateString(false, token.Operator, item.Name, token.Value, true))
                    {
                        result = false;
                    }

                    break;

                case AFSearchFilter.OwnerName:
                    if (!EvaluateUser(token, item.AFSecurity.OwnerName))
                    {
                        result = false;
                    }

                    break;

                case AFSearchFilter.PlugIn:
                    // A template may have neither, one or both plug-ins; the filter matches if any
                    // present plug-in equals the token's object.
                    List<AFPlugIn> plugIns = new List<AFPlugIn>(2);
                    if (item.AnalysisRulePlugIn != null)
                    {
                        plugIns.Add(item.AnalysisRulePlugIn);
                    }

                    if (item.TimeRulePlugIn != null)
                    {
                        plugIns.Add(item.TimeRulePlugIn);
                    }

                    if (!EvaluateObjects<AFPlugIn, AFPlugIn>(token, new AFIdentity[] { AFIdentity.PlugInsAnalysisRule, AFIdentity.PlugInsTimeRule }, plugIns, (l, r) => l.Equals(r), false, true))
                    {
                        result = false;
                    }

                    break;

                case AFSearchFilter.PlugInName:
                    // The name matches if either plug-in name matches; a missing plug-in is
                    // compared as an empty string.
                    if (!EvaluateString(true, token.Operator, item.AnalysisRulePlugIn?.Name ?? string.Empty, token.Value, true) &&
                        !EvaluateString(true, token.Operator, item.TimeRulePlugIn?.Name ?? string.Empty, token.Value, true))
                    {
                        result = false;
                    }

                    break;

                case AFSearchFilter.Target:
                    if (!EvaluateObject(token, item.Target))
                    {
                        result = false;
                    }

                    break;

                case AFSearchFilter.TargetName:
                    // A template with no target passes a null name to the comparison.
                    if (!EvaluateString(false, token.Operator, item.Target?.Name, token.Value, true))
                    {
                        result = false;
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// Client-side search.
        /// </summary>
        private protected override Service.IdcObjectHeader[] ClientGetSearchPageHeaders(ResolvedClientSearchParameters resolvedParameters, int currentIndex, int pageSize, bool returnTotalCount, out bool isPaged, out int totalCount)
        {
            Service.dcAnalysisTemplateHeader[] headers = null;

            AFSortField sortField = DefaultSortField;
            AFSortOrder sortOrder = AFSortOrder.Ascending;
            // Defaults are DefaultSortField ascending when the query gives no sort parameters.
            if (resolvedParameters.TryGetParameter(AFSearchFilter.SortField, out object? current))
            {
                sortField = (AFSortField)current;
            }

            if (resolvedParameters.TryGetParameter(AFSearchFilter.SortOrder, out current))
            {
                sortOrder = (AFSortOrder)current;
            }

            // Only name, description, category and sort filters can be answered by the older
            // client path.
            ValidateClientQueryParameters(resolvedParameters.Parameters, AFSearchFilter.Name, AFSearchFilter.Description, AFSearchFilter.Category, AFSearchFilter.CategoryName, AFSearchFilter.Sandbox, AFSearchFilter.SortField, AFSearchFilter.SortOrder);

            AFSearchFilter searchFilter = AFSearchFilter.None;
            AFSearchField searchField = AFSearchField.Name;
            string? filterValue = null;
            // Only the first of these filters present is used, in this order of priority; the loop
            // below rejects any second one.
            if (resolvedParameters.TryGetParameter(AFSearchFilter.Name, out current))
            {
                searchFilter = AFSearchFilter.Name;
                searchField = AFSearchField.Name;
                filterValue = (string)current;
            }
            else if (resolvedParameters.TryGetParameter(AFSearchFilter.Description, out current))
            {
                searchFilter = AFSearchFilter.Description;
                searchField = AFSearchField.Description;
                filterValue = (string)current;
            }
            else if (resolvedParameters.TryGetParameter(AFSearchFilter.Category, out current))
            {
                searchFilter = AFSearchFilter.Category;
                searchField = AFSearchField.Categories;
                // A resolved category is matched by its name; otherwise the raw string value is
                // used.
                if (current is AFCategory category)
                {
                    filterValue = category.Name;
                }
                else
                {
                    filterValue = (string)current;
                }
            }
            else if (resolvedParameters.TryGetParameter(AFSearchFilter.CategoryName, out current))
            {
                searchFilter = AFSearchFilter.CategoryName;
                searchField = AFSearchField.Categories;
                filterValue = (string)current;
            }

            // Any parameter other than sandbox, sort and the one chosen filter makes the query too
            // complex and throws NotSupportedException.
            foreach (AFSearchFilter parameter in resolvedParameters.Parameters.Keys)
            {
                if (parameter != AFSearchFilter.Sandbox
                    && parameter != AFSearchFilter.SortField
                    && parameter != AFSearchFilter.SortOrder
                    && parameter != searchFilter)
                {
                    throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_TOO_COMPLEX_FILTER, parameter));
                }
            }

            using (AFSerialProxy proxy = Database.GetProxy())
            {
                // All matches are fetched in one call with Int32.MaxValue as the limit, and paging
                // is done locally afterwards.
                headers = proxy.FindAnalysisTemplates(Database, filterValue, searchField, sortField, sortOrder, Int32.MaxValue);
            }

            totalCount = 0;
            // isPaged is false because the whole result set was returned at once.
            isPaged = false;

            if (returnTotalCount)
            {
                totalCount = headers.Length;
            }

            // Only the start offset is applied; pageSize is not used to trim, so everything from
            // currentIndex on is returned. For 10 headers and currentIndex 4 this gives 6.
            var retHeaders = headers.Skip(currentIndex).ToArray();
            return retHeaders;
        }

        /// <summary>
        /// Processing to support field propagation between server-side and client-side.
        /// </summary>
        /// <param name="header">The header being converted into a value based on a field token.</param>
        /// <param name="token">The field token which declares the field of the header.</param>
        private protected override object? ClientMapFieldTokenToValue(Service.IdcObjectHeader header, Service.dcObjectFieldToken token)
        {
            // Only analysis template headers carry these fields; other headers or a missing token
            // map to null.
            if (header is not Service.dcAnalysisTemplateHeader atHeader || token == null)
            {
                return null;
            }

            switch (token.AFObjectField)
            {
                case AFObjectField.Categories:
                    return AFObject.NonNullString(atHeader.CategoriesString);
                case AFObjectField.CreationDate:
                    // The header has no creation date, so AFTime.MinValue stands in.
                    return AFTime.MinValue;
                case AFObjectField.Description:
                    return AFObject.NonNullString(atHeader.Description);
                case AFObjectField.ID:
                    return atHeader.ID;
                case AFObjectField.ModifyDate:
                    return new AFTime(atHeader.ModifiedDate);
                case AFObjectField.Name:
                    return AFObject.NonNullString(atHeader.Name);
                case AFObjectField.Target:
                    // The target name is looked up on the client from the header's TargetID, at
                    // this search's query date; an unknown id gives an empty string.
                    return AFObject.NonNullString(AFElementTemplate.FindElementTemplate(PISystem, atHeader.TargetID, QueryDate)?.Name);
                case AFObjectField.TargetID:
                    return atHeader.TargetID;
            }

            return null;
        }
    }
}
#pragma warning disable SA1201 // Elements must appear in the correct order
namespace OSIsoft.AF.Search
#pragma warning restore SA1201
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using OSIsoft.AF.Analysis;

    public partial class AFAnalysisTemplateSearch
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AFAnalysisTemplateSearch" /> class.
        /// The initial search filters are specified by the input parameter.
        /// </summary>
        [Obsolete("Use AFAnalysisTemplateSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens) constructor instead.")]
        public AFAnalysisTemplateSearch(AFDatabase database, string name, IList<AFSearchToken> tokens)
            : base(database, name, tokens)
        {
        }

        /// <summary>
        /// Finds AFAnalysisTemplate objects matching the query filters.
        /// </summary>
        /// <param name="startIndex">The starting index of the collection to be returned.</param>
        /// <param name="fullLoad">Indicates if objects are fully loaded.</param>
        /// <param name="pageSize">Number of objects to retrieve. Use 0 for all objects.</param>
        [Browsable(false)]
        [Obsolete("This method has been replaced by FindObjects.")]
        public IEnumerable<AFAnalysisTemplate> FindAnalysisTemplates(int startIndex = 0, bool fullLoad = false, int pageSize = 0)
        {
            return this.FindObjects(startIndex, fullLoad, pageSize);
        }
    }
}
