/*
 * Runs searches for analyses in one database in one of two ways. The first sends resolved query
 * tokens to the server page by page. The second is a client path that picks one narrower lookup:
 * by group ID, by target, or by a single text field. ConvertTokenValue turns each token into the
 * value the server receives, and LoadHeaders or FullyLoadItems turn the returned headers or IDs
 * into analysis objects. IsMatchToken checks analyses that are already loaded against each token
 * on the client. Allowed filters and object fields come from two static tables, filtered per
 * system and memoised in two static caches shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Search
{
    /// <summary>
    /// Supplies the analysis-specific parts of the generic search: allowed filters and fields,
    /// token conversion, local matching, and the client-side page fetch.
    /// </summary>
    public sealed class AFAnalysisSearch : AFSearch<AFAnalysis>
    {
        /// <summary>
        /// Memo of filter sets keyed by an int and filled through AFSearch.GetValidFilters; because
        /// it is static, every search instance in the process reads and writes this one dictionary.
        /// </summary>
        private static readonly IDictionary<int, ICollection<AFSearchFilter>> ValidFiltersCache = new Dictionary<int, ICollection<AFSearchFilter>>();

        /// <summary>
        /// Lists every filter an analysis search may use, each with a number that GetValidFilters
        /// receives along with the system. A filter added here without its own case in
        /// ConvertTokenValue falls to the base conversion. Without a case in IsMatchToken it never
        /// excludes an item locally.
        /// </summary>
        private static readonly List<AFValidSearchFilterItem> ValidFilters = new List<AFValidSearchFilterItem>()
        {
            new AFValidSearchFilterItem(AFSearchFilter.Category, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.CategoryName, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.CreationDate, 2900000),
            new AFValidSearchFilterItem(AFSearchFilter.Description, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.GroupID, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.ID, 210000000),
            new AFValidSearchFilterItem(AFSearchFilter.ModifyDate, 2900000),
            new AFValidSearchFilterItem(AFSearchFilter.Name, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.OwnerName, 210000050),
            new AFValidSearchFilterItem(AFSearchFilter.PlugIn, 2900050),
            new AFValidSearchFilterItem(AFSearchFilter.PlugInName, 2900050),
            new AFValidSearchFilterItem(AFSearchFilter.Sandbox, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.SortField, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.SortOrder, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.Status, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.Target, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.TargetName, 2900000),
            new AFValidSearchFilterItem(AFSearchFilter.Template, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.TemplateName, 2800050),
        };

        /// <summary>
        /// Same kind of memo as ValidFiltersCache, but for the object-field names returned by
        /// GetObjectFields.
        /// </summary>
        private static readonly IDictionary<int, ICollection<string>> ValidObjectFieldsCache = new Dictionary<int, ICollection<string>>();

        /// <summary>
        /// Fields that can be requested for analyses, each with a number read by
        /// GetValidObjectFields; on the client path ClientMapFieldTokenToValue is what fills these
        /// fields from headers.
        /// </summary>
        private static readonly List<AFValidObjectFieldItem> ValidObjectFields = new List<AFValidObjectFieldItem>()
        {
            new AFValidObjectFieldItem(AFObjectField.Categories, 2900000),
            new AFValidObjectFieldItem(AFObjectField.CreationDate, 2900000),
            new AFValidObjectFieldItem(AFObjectField.Description, 2900000),
            new AFValidObjectFieldItem(AFObjectField.ID, 2900000),
            new AFValidObjectFieldItem(AFObjectField.ModifyDate, 2900000),
            new AFValidObjectFieldItem(AFObjectField.Name, 2900000),
            new AFValidObjectFieldItem(AFObjectField.OwnerName, 210000050),
            new AFValidObjectFieldItem(AFObjectField.SecurityString, 210000000),
            new AFValidObjectFieldItem(AFObjectField.SecurityToken, 210000000),
            new AFValidObjectFieldItem(AFObjectField.Status, 2900000),
            new AFValidObjectFieldItem(AFObjectField.Target, 2900000),
            new AFValidObjectFieldItem(AFObjectField.TargetID, 2900000),
            new AFValidObjectFieldItem(AFObjectField.Template, 2900000),
            new AFValidObjectFieldItem(AFObjectField.TemplateID, 2900000),
        };

        /// <summary>
        /// The instance overrides only forward to the static methods, so both routes return the
        /// same sets for the same system.
        /// </summary>
        private protected override ICollection<string> GetObjectFieldsInternal(PISystem system = null)
        {
            return AFAnalysisSearch.GetObjectFields(system);
        }

        private protected override ICollection<AFSearchFilter> GetFiltersInternal()
        {
            return AFAnalysisSearch.GetFilters();
        }

        private protected override ICollection<AFSearchFilter> GetFiltersInternal(PISystem system)
        {
            return AFAnalysisSearch.GetFilters(system);
        }

        /// <summary>
        /// Passes a null system on, so what "no system" means is decided inside GetValidFilters.
        /// </summary>
        public static ICollection<AFSearchFilter> GetFilters()
        {
            return AFAnalysisSearch.GetFilters(null);
        }

        public static ICollection<AFSearchFilter> GetFilters(PISystem system)
        {
            return AFSearch.GetValidFilters(system, AFAnalysisSearch.ValidFilters, AFAnalysisSearch.ValidFiltersCache);
        }

        /// <summary>
        /// Besides the table and cache, passes 2900000 as an extra argument to
        /// GetValidObjectFields; the same value appears on most entries of the table.
        /// </summary>
        public static ICollection<string> GetObjectFields(PISystem system = null)
        {
            return AFSearch.GetValidObjectFields(system, AFAnalysisSearch.ValidObjectFields, AFAnalysisSearch.ValidObjectFieldsCache, 2900000);
        }

        public AFAnalysisSearch(AFDatabase database, string name, string query)
            : base(database, name, query)
        {
        }

        public AFAnalysisSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens)
            : base(database, name, tokens)
        {
        }

        protected override PISystemFeatures QueryFeature
        {
            get
            {
                return PISystemFeatures.QuerySearchAnalysis;
            }
        }

        /// <summary>
        /// Hands the whole list to AFAnalysis.LoadAnalyses in a single call.
        /// </summary>
        private protected override void FullyLoadItems(IList<AFAnalysis> items)
        {
            AFAnalysis.LoadAnalyses(items);
        }

        /// <summary>
        /// Looks up analyses by ID on this search's PISystem as of queryDate; the ID list is copied
        /// into an array for the call.
        /// </summary>
        private protected override AFCollection<AFAnalysis> FullyLoadItems(IList<Guid> ids, object queryDate)
        {
            return AFAnalysis.LoadAnalyses(this.PISystem, ids.ToArray<Guid>(), queryDate);
        }

        /// <summary>
        /// Wraps a page of headers in a named collection bound to this search's database, with the
        /// NoAutoCheckOutUserDefined collection type.
        /// </summary>
        private protected override AFCollection<AFAnalysis> LoadHeaders(IdcObjectHeader[] headers)
        {
            return new AFNamedCollectionList<AFAnalysis>(AFIdentity.Analysis, AFCollectionType.NoAutoCheckOutUserDefined, this.Database, headers);
        }

        /// <summary>
        /// Server-side paging: the search key, cache interval and timeout, resolved tokens, start
        /// index and page size go to SearchAnalyses, which reports through isLastPage whether more
        /// pages remain.
        /// </summary>
        private protected override IdcObjectHeader[] GetSearchPageHeadersProxy(AFSerialProxy proxy, AFSearch.ResolvedSearchParameters resolvedParameters, int currentIndex, out bool isLastPage)
        {
            return proxy.SearchAnalyses(resolvedParameters.SearchKey, this.Database, this.CacheInterval, this.CacheTimeout, resolvedParameters.SearchTokens, currentIndex, resolvedParameters.PageSize, out isLastPage);
        }

        /// <summary>
        /// Turns one filter token into the value sent to the server. For object filters the form
        /// depends on oldServer: old servers get the resolved object, newer ones get its UniqueID
        /// string, or an empty string when nothing resolved. Every case assigns objectId before
        /// returning, and among the cases here only Target can set it to something other than
        /// Guid.Empty.
        /// </summary>
        private protected override object ConvertTokenValue(out Guid objectId, AFSearchFilterToken token, AFTime referenceTime, AFAttributeTemplate template, bool oldServer)
        {
            switch (token.Filter)
            {
                case AFSearchFilter.Category:
                    AFCategory category = this.ResolveObjectPath<AFCategory>(AFIdentity.CategoryAnalysis, token, (string)null, true, false);
                    objectId = Guid.Empty;
                    // On an old server an empty token value yields an empty string instead of the
                    // resolved category, so a category object is sent only when the token carried
                    // a value.
                    if (oldServer)
                    {
                        if (!string.IsNullOrEmpty(token.Value))
                            return category;
                        else
                            return string.Empty;
                    }
                    return (category != null ? category.UniqueID : null) ?? string.Empty;
                case AFSearchFilter.GroupID:
                    objectId = Guid.Empty;
                    short groupId;
                    // GroupID must parse as a 16-bit signed integer. "12" gives 12, but "40000" is
                    // above short.MaxValue (32767) and "abc" is not a number, so both throw
                    // FormatException naming the value and the filter.
                    if (!short.TryParse(token.Value, out groupId))
                        throw new FormatException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, (object)token.Value, (object)token.Filter));
                    else
                        return groupId;
                case AFSearchFilter.PlugIn:
                    // Searches analysis-rule plug-ins first and time-rule plug-ins only when that
                    // lookup returns null; the two calls differ in their fourth argument.
                    AFPlugIn afPlugIn = this.ResolveObjectPath<AFPlugIn>(AFIdentity.PlugInsAnalysisRule, token, (string)null, false, true) ?? this.ResolveObjectPath<AFPlugIn>(AFIdentity.PlugInsTimeRule, token, (string)null, true, true);
                    objectId = Guid.Empty;
                    if (afPlugIn != null)
                        return afPlugIn.Identity == AFIdentity.PlugInTimeRule ? "T:" + afPlugIn.UniqueID : "A:" + afPlugIn.UniqueID;
                    else
                        return string.Empty;
                case AFSearchFilter.Target:
                    AFElement element = this.ResolveObjectPath<AFElement>(AFIdentity.Element, token, (string)null, true, false);
                    // objectId carries the element's version ID, and falls back to Guid.Empty when
                    // either the element or its version is null.
                    Guid? nullable = element?.Version?.VersionID;
                    objectId = nullable.HasValue ? nullable.GetValueOrDefault() : Guid.Empty;
                    // Unlike Category, the old-server branch returns the element even when the
                    // path did not resolve and it is null.
                    if (oldServer)
                        return element;
                    else
                        return (element != null ? element.UniqueID : null) ?? string.Empty;
                case AFSearchFilter.Template:
                    AFAnalysisTemplate analysisTemplate = this.ResolveObjectPath<AFAnalysisTemplate>(AFIdentity.AnalysisTemplate, token, (string)null, true, false);
                    objectId = Guid.Empty;
                    if (oldServer)
                        return analysisTemplate;
                    else
                        return (analysisTemplate != null ? analysisTemplate.UniqueID : null) ?? string.Empty;
                default:
                    return base.ConvertTokenValue(out objectId, token, referenceTime, template, oldServer);
            }
        }

        /// <summary>
        /// Checks one token against a loaded analysis: each case runs the matching Evaluate helper
        /// on one analysis property and clears isMatch when it fails.
        /// </summary>
        private protected override bool IsMatchToken(AFSearchFilterToken token, AFAnalysis item, object timeContext, bool throwOnError, ref Dictionary<int, object> matchVariables, in AFSearch.AFAttributeValueLookup valueLookup = null)
        {
            // An unrecognized filter leaves isMatch true, so filters not handled here never
            // exclude an item.
            bool isMatch = true;
            switch (token.Filter)
            {
                case AFSearchFilter.Category:
                    if (!EvaluateCategory(token, AFIdentity.CategoryAnalysis, item.CategoriesString))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.CategoryName:
                    if (!AFSearch.EvaluateCategoryName(token, item.CategoriesString))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.CreationDate:
                    // The database's QueryDate is passed as the time context for the comparison;
                    // ModifyDate below does the same.
                    if (!AFSearch.EvaluateTime(token, item.AFTransactable.CreationDate, this.Database.QueryDate))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.Description:
                    if (!AFSearch.EvaluateString(false, token.Operator, item.Description, token.Value, true))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.GroupID:
                    if (!EvaluateShort(token, item.GroupID))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.ID:
                    if (!this.EvaluateMatch<Guid>(token, item.ID))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.ModifyDate:
                    if (!AFSearch.EvaluateTime(token, item.AFTransactable.ModifyDate, this.Database.QueryDate))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.Name:
                    if (!AFSearch.EvaluateString(false, token.Operator, item.Name, token.Value, true))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.OwnerName:
                    if (!EvaluateUser(token, item.AFSecurity.OwnerName))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.PlugIn:
                    // Collects up to two plug-ins and skips nulls, so an analysis with neither
                    // plug-in passes an empty list. The match tries both plug-in identities and
                    // compares through AFObject.Equals.
                    List<AFPlugIn> plugins = new List<AFPlugIn>(2);
                    if (item.AnalysisRulePlugIn != null)
                        plugins.Add(item.AnalysisRulePlugIn);
                    if (item.TimeRulePlugIn != null)
                        plugins.Add(item.TimeRulePlugIn);
                    if (!this.EvaluateObjects<AFPlugIn, AFPlugIn>(token, new AFIdentity[2]
                    {
            AFIdentity.PlugInsAnalysisRule,
            AFIdentity.PlugInsTimeRule
                    }, (IList<AFPlugIn>)plugins, new AFSearch.IsMatchCompare<AFPlugIn, AFPlugIn>((l, r) => l.Equals((AFObject)r)), false, true))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.PlugInName:
                    // Matches when either plug-in name passes, and a missing plug-in is compared
                    // as an empty string rather than null. Example: with a rule plug-in named
                    // "Expression" and no time rule, the token is tested against "Expression",
                    // then against "".
                    if (!AFSearch.EvaluateString(true, token.Operator, item.AnalysisRulePlugIn?.Name ?? string.Empty, token.Value, true) && !AFSearch.EvaluateString(true, token.Operator, item.TimeRulePlugIn?.Name ?? string.Empty, token.Value, true))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.Status:
                    if (!this.EvaluateEnumValue<AFStatus>(token, item.Status))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.Target:
                    // A target that is not an AFObject becomes null before it is evaluated.
                    if (!this.EvaluateObject<AFObject>(token, item.Target as AFObject, false))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.TargetName:
                    // The name is read through IAFNamedObject, so a target without that interface,
                    // or no target at all, is compared as null.
                    if (!AFSearch.EvaluateString(false, token.Operator, (item.Target as IAFNamedObject)?.Name, token.Value, true))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.Template:
                    if (!this.EvaluateObject<AFAnalysisTemplate>(token, item.Template, false))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
                case AFSearchFilter.TemplateName:
                    // An analysis without a template is compared using a null name.
                    if (!AFSearch.EvaluateString(false, token.Operator, item.Template?.Name, token.Value, true))
                    {
                        isMatch = false;
                        break;
                    }
                    else
                        break;
            }
            return isMatch;
        }

        /// <summary>
        /// Client-side paging, used in place of the server query search. It takes the first path
        /// that applies: a GroupID other than -1, then a Target object, then one text filter. Each
        /// path validates its filter list before opening a proxy, and isPaged is set to true on
        /// every path.
        /// </summary>
        private protected override IdcObjectHeader[] ClientGetSearchPageHeaders(AFSearch.ResolvedClientSearchParameters resolvedParameters, int currentIndex, int pageSize, bool returnTotalCount, out bool isPaged, out int totalCount)
        {
            object obj;
            IdcObjectHeader[] objectHeaders = (IdcObjectHeader[])null;
            AFSortField sortField = this.DefaultSortField;
            AFSortOrder sortOrder = AFSortOrder.Ascending;
            // -1 means "no group filter", so a resolved GroupID of -1 is treated as absent and
            // falls through to the Target or text paths.
            short groupId = -1;
            AFElement afElement = (AFElement)null;
            AFObject afObject = (AFObject)null;
            // Root is used only when it is an AFElement; a value of any other type leaves
            // afElement null.
            if (resolvedParameters.TryGetParameter(AFSearchFilter.Root, out obj))
                afElement = obj as AFElement;
            if (resolvedParameters.TryGetParameter(AFSearchFilter.SortField, out obj))
                sortField = (AFSortField)obj;
            if (resolvedParameters.TryGetParameter(AFSearchFilter.SortOrder, out obj))
                sortOrder = (AFSortOrder)obj;
            if (resolvedParameters.TryGetParameter(AFSearchFilter.GroupID, out obj))
                groupId = (short)obj;
            if (resolvedParameters.TryGetParameter(AFSearchFilter.Target, out obj))
                afObject = obj as AFObject;
            if (groupId != -1)
            {
                // The group path checks that the system supports group IDs before it builds the
                // proxy call.
                AFAnalysis.CheckSupportsGroupID(this.Database.PISystem);
                AFSearch.ValidateClientQueryParameters(resolvedParameters.Parameters, AFSearchFilter.Root, AFSearchFilter.GroupID, AFSearchFilter.Sandbox, AFSearchFilter.SortField, AFSearchFilter.SortOrder);
                using (AFSerialProxy proxy = this.Database.GetProxy(false))
                {
                    // With no Root element the group search is scoped to the whole database.
                    AFObject parentObject = (AFObject)afElement;
                    if (afElement == null)
                        parentObject = (AFObject)this.Database;
                    objectHeaders = proxy.FindAnalysesByGroupID(parentObject, groupId, currentIndex, sortField, sortOrder, pageSize, returnTotalCount, out totalCount);
                }
            }
            else if (afObject != null)
            {
                // The target path lists only Target, Sandbox and the two sort filters for
                // validation.
                AFSearch.ValidateClientQueryParameters(resolvedParameters.Parameters, AFSearchFilter.Target, AFSearchFilter.Sandbox, AFSearchFilter.SortField, AFSearchFilter.SortOrder);
                using (AFSerialProxy proxy = this.Database.GetProxy(false))
                {
                    objectHeaders = proxy.FindAnalysesByTarget(afObject, currentIndex, sortField, sortOrder, pageSize, returnTotalCount, out totalCount);
                }
            }
            else
            {
                AFSearch.ValidateClientQueryParameters(resolvedParameters.Parameters, AFSearchFilter.Name, AFSearchFilter.Description, AFSearchFilter.Category, AFSearchFilter.CategoryName, AFSearchFilter.Template, AFSearchFilter.TemplateName, AFSearchFilter.Sandbox, AFSearchFilter.SortField, AFSearchFilter.SortOrder);
                // Picks one text filter in a fixed order: Name, Description, Category,
                // CategoryName, Template, TemplateName. If none is present, searchText stays null
                // and the field stays Name.
                AFSearchFilter searchFilter = AFSearchFilter.None;
                AFSearchField searchField = AFSearchField.Name;
                string searchText = (string)null;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Name, out obj))
                {
                    searchFilter = AFSearchFilter.Name;
                    searchField = AFSearchField.Name;
                    searchText = obj as string;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.Description, out obj))
                {
                    searchFilter = AFSearchFilter.Description;
                    searchField = AFSearchField.Description;
                    searchText = obj as string;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.Category, out obj))
                {
                    searchFilter = AFSearchFilter.Category;
                    searchField = AFSearchField.Categories;
                    // A resolved category object is searched by its name; otherwise the value is
                    // used only if it is a string, else searchText stays null.
                    AFCategory category = obj as AFCategory;
                    if (category == null)
                        searchText = obj as string;
                    else
                        searchText = category.Name;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.CategoryName, out obj))
                {
                    searchFilter = AFSearchFilter.CategoryName;
                    searchField = AFSearchField.Categories;
                    searchText = obj as string;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.Template, out obj))
                {
                    searchFilter = AFSearchFilter.Template;
                    searchField = AFSearchField.Template;
                    AFAnalysisTemplate analysisTemplate = obj as AFAnalysisTemplate;
                    // Same rule as Category: a template object contributes its name, a string is
                    // used as given.
                    if (analysisTemplate == null)
                        searchText = obj as string;
                    else
                        searchText = analysisTemplate.Name;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.TemplateName, out obj))
                {
                    searchFilter = AFSearchFilter.TemplateName;
                    searchField = AFSearchField.Template;
                    searchText = obj as string;
                }
                // Only one text filter may be combined with Sandbox and sorting. If Name and
                // Description are both present, Name is chosen above and the Description key then
                // throws NotSupportedException here.
                foreach (AFSearchFilter key in resolvedParameters.Parameters.Keys)
                {
                    if (key != AFSearchFilter.Sandbox && key != AFSearchFilter.SortField && key != AFSearchFilter.SortOrder && key != searchFilter)
                        throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_TOO_COMPLEX_FILTER, (object)key));
                }
                using (AFSerialProxy proxy = this.Database.GetProxy(false))
                    objectHeaders = proxy.FindAnalyses(this.Database, searchText, searchField, currentIndex, sortField, sortOrder, pageSize, returnTotalCount, out totalCount);
            }
            isPaged = true;
            return objectHeaders;
        }

        /// <summary>
        /// Moves the client page cursor forward and decides whether the page just read was the
        /// last.
        /// </summary>
        private protected override void ClientSetCurrentIndex(
          ref int currentIndex,
          int headerCount,
          int pageSize,
          bool isPaged,
          out bool isLastPage)
        {
            // The sum is computed in long so it cannot overflow. With currentIndex 2147483600 and
            // pageSize 100 the total passes int.MaxValue, so the index stays where it is instead
            // of wrapping to a negative number.
            if ((long)currentIndex + (long)pageSize < (long)int.MaxValue)
                currentIndex += pageSize;
            // A short page ends the search: with pageSize 50, a page of 37 headers is last, while
            // a full page of 50 is not marked last even if no rows remain.
            isLastPage = headerCount < pageSize;
        }

        /// <summary>
        /// Reads one requested field from a client-side header. A header that is not a
        /// dcAnalysisHeader, a null token, or a field without a case gives null.
        /// </summary>
        private protected override object ClientMapFieldTokenToValue(IdcObjectHeader header, dcObjectFieldToken token)
        {
            dcAnalysisHeader dcAnalysisHeader = header as dcAnalysisHeader;
            if (dcAnalysisHeader == null || token == null)
                return null;
            switch (token.AFObjectField)
            {
                case AFObjectField.ID:
                    return dcAnalysisHeader.ID;
                case AFObjectField.Name:
                    return AFObject.NonNullString(dcAnalysisHeader.Name);
                case AFObjectField.Description:
                    return AFObject.NonNullString(dcAnalysisHeader.Description);
                case AFObjectField.Template:
                    // The template name needs a lookup of TemplateID on the system at this
                    // search's QueryDate; a template that is not found gives NonNullString of a
                    // null name.
                    return AFObject.NonNullString(AFAnalysisTemplate.FindAnalysisTemplate(this.PISystem, dcAnalysisHeader.TemplateID, (object)this.QueryDate)?.Name);
                case AFObjectField.TemplateID:
                    return dcAnalysisHeader.TemplateID;
                case AFObjectField.Categories:
                    // For an analysis with a template, the categories come from that template, or
                    // are empty if the template is not found. Only analyses whose TemplateID is
                    // Guid.Empty use the header's own categories string.
                    return dcAnalysisHeader.TemplateID != Guid.Empty ? AFAnalysisTemplate.FindAnalysisTemplate(this.PISystem, dcAnalysisHeader.TemplateID, (object)this.QueryDate)?.CategoriesString ?? string.Empty : AFObject.NonNullString(dcAnalysisHeader.CategoriesString);
                case AFObjectField.Target:
                    // The target name needs an element lookup by TargetID and TargetVersionId at
                    // QueryDate; an element that is not found gives NonNullString of a null name.
                    return AFObject.NonNullString(AFElement.FindElement(this.PISystem, dcAnalysisHeader.TargetID, dcAnalysisHeader.TargetVersionId, this.QueryDate)?.Name);
                case AFObjectField.TargetID:
                    return dcAnalysisHeader.TargetID;
                case AFObjectField.Status:
                    return dcAnalysisHeader.AFStatus;
                case AFObjectField.CreationDate:
                    return AFTime.MinValue;
                case AFObjectField.ModifyDate:
                    // ModifyDate is built from the header's ModifiedDate; CreationDate above is
                    // fixed at AFTime.MinValue.
                    return new AFTime(dcAnalysisHeader.ModifiedDate);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Keeps callers that pass AFSearchToken lists working by handing the list straight to the
        /// base constructor.
        /// </summary>
        [Obsolete("Use AFAnalysisSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens) constructor instead.")]
        public AFAnalysisSearch(AFDatabase database, string name, IList<AFSearchToken> tokens)
          : base(database, name, tokens)
        {
        }

        /// <summary>
        /// Hidden from designers by Browsable(false); passes its parameters unchanged to
        /// FindObjects and returns its result.
        /// </summary>
        [Browsable(false)]
        [Obsolete("This method has been replaced by FindObjects.")]
        public IEnumerable<AFAnalysis> FindAnalyses(int startIndex = 0, bool fullLoad = false, int pageSize = 0)
        {
            return this.FindObjects(startIndex, fullLoad, pageSize);
        }
    }
}
