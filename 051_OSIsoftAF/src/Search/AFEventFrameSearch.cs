using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Search
{
    /// <summary>
    /// Defines a search for event frames
    /// to obtain a collection of event frames in a certain context that meet the specified criteria.
    /// </summary>
    /// <remarks>
    /// For AFEventFrameSearch, only the following fields are valid in ObjectFields filter and can be retrieved in the returned search results:
    /// 
    /// AnalysisName
    /// CreationDate
    /// Description
    /// Duration
    /// EndTime
    /// ID
    /// IsAcknowledged
    /// IsAnnotated
    /// ModifyDate
    /// OwnerName
    /// Parent
    /// ParentID
    /// Severity
    /// StartTime
    /// TemplateID
    /// Value
    /// CategoriesString
    /// ElementName
    /// ElementID
    /// Name
    /// TemplateName
    /// SecurityOwnerName
    /// SecurityOwnerSid
    /// SecurityAccessControlList
    /// </remarks>
    /// <example>
    /// <code source="..\Sources\AFSearchExamples.cs" region="CreateAFEventFrameSearch" lang="CS" />
    /// </example>
    /// <threadsafety static="false" instance="false" />
    public sealed partial class AFEventFrameSearch : AFSearch<AFEventFrame>
    {
        /// <summary>
        /// Cache keyed by an integer, filled by GetValidFilters. Dictionary is not thread-safe,
        /// which matches the non-thread-safe note on the class.
        /// </summary>
        private static readonly IDictionary<int, ICollection<AFSearchFilter>> ValidFiltersCache = new Dictionary<int, ICollection<AFSearchFilter>>();

        /// <summary>
        /// Each filter is valid only from the given server version onward. Entries not listed are
        /// never valid for this search.
        /// </summary>
        private static readonly List<AFValidSearchFilterItem> ValidFilters = new List<AFValidSearchFilterItem>
        {
            new AFValidSearchFilterItem(AFSearchFilter.AllDescendants, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Analysis, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.AnalysisName, AFServerVersion.Version2800050),
            new AFValidSearchFilterItem(AFSearchFilter.CanBeAcknowledged, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Category, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.CategoryName, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.CreationDate, AFServerVersion.Version2900000),
            new AFValidSearchFilterItem(AFSearchFilter.Description, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Duration, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Element, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.ElementName, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.ElementReferenceTemplate, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.End, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.ID, AFServerVersion.Version210000000),
            new AFValidSearchFilterItem(AFSearchFilter.InProgress, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.IsAcknowledged, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.IsAnnotated, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.ModifyDate, AFServerVersion.Version2900000),
            new AFValidSearchFilterItem(AFSearchFilter.Name, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.OwnerName, AFServerVersion.Version210000050),
            new AFValidSearchFilterItem(AFSearchFilter.Parent, AFServerVersion.Version2900050),
            new AFValidSearchFilterItem(AFSearchFilter.Root, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Sandbox, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Severity, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.SortField, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.SortOrder, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Start, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Template, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.TemplateName, AFServerVersion.Version2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Value, AFServerVersion.Version2800000),
        };

        private protected override ICollection<string> GetObjectFieldsInternal(PISystem system = null)
        {
            return GetObjectFields(system);
        }

        private protected override ICollection<AFSearchFilter> GetFiltersInternal()
        {
            return GetFilters();
        }

        private protected override ICollection<AFSearchFilter> GetFiltersInternal(PISystem system)
        {
            return GetFilters(system);
        }

        /// <summary>
        /// Gets all valid AFEventFrameSearch filters for the current AFSDK client version.
        /// </summary>
        /// <returns>The AFSearchFilters that are valid for the current client version.</returns>
        public static ICollection<AFSearchFilter> GetFilters()
        {
            return GetFilters(null);
        }

        /// <summary>
        /// Gets all valid AFEventFrameSearch filters for the specified PI System connection.
        /// </summary>
        /// <param name="system">The PISystem used to determine the validation criteria.  If not specified the server will be determined based on calling context; see <see cref="AFSearch.AFSearch(AFDatabase, string, IList{AFSearchTokenBase})" />.</param>
        /// <returns>The AFSearchFilters that are valid for the AFSDK client version against the specified PI System connection.</returns>
        public static ICollection<AFSearchFilter> GetFilters(
            PISystem system)
        {
            return GetValidFilters(
                system,
                ValidFilters,
                ValidFiltersCache
            );
        }

        /// <summary>
        /// Same caching pattern as ValidFiltersCache, for object fields.
        /// </summary>
        private static readonly IDictionary<int, ICollection<string>> ValidObjectFieldsCache = new Dictionary<int, ICollection<string>>();

        /// <summary>
        /// Most fields require Version2900000, which is also the base version passed in
        /// GetObjectFields. OwnerName and the security fields need later versions.
        /// </summary>
        private static readonly List<AFValidObjectFieldItem> ValidObjectFields = new List<AFValidObjectFieldItem>
        {
            new AFValidObjectFieldItem(AFObjectField.Analysis, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.AnalysisID, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.Categories, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.CreationDate, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.Description, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.Duration, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.Element, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.ElementID, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.EndTime, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.ID, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.IsAcknowledged, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.IsAnnotated, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.ModifyDate, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.Name, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.OwnerName, AFServerVersion.Version210000050),
            new AFValidObjectFieldItem(AFObjectField.Parent, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.ParentID, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.SecurityString, AFServerVersion.Version210000000),
            new AFValidObjectFieldItem(AFObjectField.SecurityToken, AFServerVersion.Version210000000),
            new AFValidObjectFieldItem(AFObjectField.Severity, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.StartTime, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.Template, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.TemplateID, AFServerVersion.Version2900000),
            new AFValidObjectFieldItem(AFObjectField.Value, AFServerVersion.Version2900000),
        };

        /// <summary>
        /// Gets all valid <see cref="AFEventFrame" /> object fields for the specified PI System connection.
        /// These fields can be used in the <see cref="AFSearchFilter.ObjectFields" /> filter.
        /// </summary>
        /// <param name="system">The PISystem used to determine the validation criteria.  If not specified the server will be determined based on calling context; see <see cref="AFSearch.AFSearch(AFDatabase, string, IList{AFSearchTokenBase})" />.</param>
        /// <remarks>
        /// It is strongly recommended to use corresponding data object fields when feasible.
        /// Refer to <see cref="AFSearch.GetValidObjectFields(PISystem)" /> for additional notes.
        /// </remarks>
        /// <returns>The object fields that are valid for the server version.</returns>
        public static ICollection<string> GetObjectFields(PISystem system = null)
        {
            // Version2900000 is passed as the base version, matching the minimum version of most
            // fields listed above.
            return GetValidObjectFields(
                system,
                ValidObjectFields,
                ValidObjectFieldsCache,
                AFServerVersion.Version2900000
            );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFEventFrameSearch" /> class.
        /// </summary>
        /// <param name="database">The <see cref="AFDatabase" /> in which to search.</param>
        /// <param name="name">The search name.</param>
        /// <param name="query">
        /// A string representation of the search query.
        /// The string can include tokens not registered with the search object.
        /// </param>
        /// <exception cref="System.NotSupportedException">
        /// The string contains invalid search tokens or if the <see cref="AFSearchFilter" /> value
        /// does not correspond with the current query.
        /// </exception>
        public AFEventFrameSearch(AFDatabase database, string name, string query)
           : base(database, name, query)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFEventFrameSearch" /> class.
        /// </summary>
        /// <param name="database">The <see cref="AFDatabase" /> in which to search.</param>
        /// <param name="name">The search name.</param>
        /// <param name="searchMode">The <see cref="AFSearchMode" /> to use.</param>
        /// <param name="startTime">The start time filter.</param>
        /// <param name="endTime">The end time filter.</param>
        /// <param name="query">
        /// A string representation of the search query. The string can include tokens not registered
        /// with the search object. Use the same query string passed to
        /// <see cref="AFElement.FindElementsByAttribute">AFElement.FindElementsByAttribute</see> to
        /// get comparable results.
        /// </param>
        /// <exception cref="System.NotSupportedException">
        /// The string contains invalid search tokens or if the <see cref="AFSearchFilter" /> value
        /// does not correspond with the current query.
        /// </exception>
        public AFEventFrameSearch(AFDatabase database, string name, AFSearchMode searchMode, AFTime startTime, AFTime endTime, string query = null)
            : this(database, name, GetSearchModeTokens(searchMode, startTime, endTime, ParseQueryString(query)))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFEventFrameSearch" /> class.
        /// </summary>
        /// <param name="database">The <see cref="AFDatabase" /> in which to search.</param>
        /// <param name="name">The search name.</param>
        /// <param name="searchMode">The <see cref="AFSearchMode" /> to use.</param>
        /// <param name="startTime">The start time filter.</param>
        /// <param name="endTime">The end time filter.</param>
        /// <param name="tokens">
        /// A list of tokens that constitute the search query not already registered with the search object.
        /// </param>
        /// <seealso cref="AFSearch.AFSearch(AFDatabase, string, AFSearchMode, AFTime, AFTime, string)" />
        /// <exception cref="System.NotSupportedException">
        /// The <paramref name="tokens" /> contain invalid search tokens or if the
        /// <see cref="AFSearchFilter" /> value does not correspond with the current query.
        /// </exception>
        public AFEventFrameSearch(AFDatabase database, string name, AFSearchMode searchMode, AFTime startTime, AFTime endTime, IList<AFSearchTokenBase> tokens)
            : this(database, name, GetSearchModeTokens(searchMode, startTime, endTime, tokens))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFEventFrameSearch" /> class.
        /// </summary>
        /// <param name="database">The <see cref="AFDatabase" /> in which to search.</param>
        /// <param name="name">The search name.</param>
        /// <param name="searchMode">The <see cref="AFEventFrameSearchMode" /> to use.</param>
        /// <param name="startTime">The start time filter.</param>
        /// <param name="query">
        /// A string representation of the search query. The string can include tokens not registered
        /// with the search object. Use the same query string passed to
        /// <see cref="AFEventFrame.FindEventFramesByAttribute">AFEventFrame.FindEventFramesByAttribute</see>
        /// to get comparable results.
        /// </param>
        /// <exception cref="System.NotSupportedException">
        /// The string contains invalid search tokens or if the <see cref="AFSearchFilter" /> value
        /// does not correspond with the current query.
        /// </exception>
        public AFEventFrameSearch(AFDatabase database, string name, AFEventFrameSearchMode searchMode, AFTime startTime, string query = null)
            : this(database, name, GetEventFrameSearchModeTokens(searchMode, startTime, ParseQueryString(query)))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFEventFrameSearch" /> class.
        /// </summary>
        /// <param name="database">The <see cref="AFDatabase" /> in which to search.</param>
        /// <param name="name">The search name.</param>
        /// <param name="searchMode">The <see cref="AFEventFrameSearchMode" /> to use.</param>
        /// <param name="startTime">The start time filter.</param>
        /// <param name="tokens">
        /// A list of tokens that constitute the search query not already registered with the search object.
        /// </param>
        /// <seealso cref="AFEventFrameSearch.AFEventFrameSearch(AFDatabase, string, AFEventFrameSearchMode, AFTime, string)" />
        /// <exception cref="System.NotSupportedException">
        /// The <paramref name="tokens" /> contain invalid search tokens or if the
        /// <see cref="AFSearchFilter" /> value does not correspond with the current query.
        /// </exception>
        public AFEventFrameSearch(AFDatabase database, string name, AFEventFrameSearchMode searchMode, AFTime startTime, IList<AFSearchTokenBase> tokens)
            : this(database, name, GetEventFrameSearchModeTokens(searchMode, startTime, tokens))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFEventFrameSearch" /> class.
        /// </summary>
        /// <param name="database">The <see cref="AFDatabase" /> in which to search.</param>
        /// <param name="name">The search name.</param>
        /// <param name="tokens">
        /// A list of tokens that constitute the search query not already registered with the search object.
        /// </param>
        /// <exception cref="System.NotSupportedException">
        /// The <paramref name="tokens" /> contain invalid search tokens or if the
        /// <see cref="AFSearchFilter" /> value does not correspond with the current query.
        /// </exception>
        public AFEventFrameSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens)
            : base(database, name, tokens)
        { }

        /// <summary>
        /// A search that only evaluates <paramref name="valueQueries"/> against event frames loaded
        /// by the caller.
        /// </summary>
        internal AFEventFrameSearch(in AFDatabase database, in IList<AFAttributeValueQuery> valueQueries)
            : base(database?.PISystem, database, valueQueries)
        { }

        //internal methods are needed in order to pass in PISystem and Database
        internal AFEventFrameSearch(in PISystem system, in AFDatabase database, in IList<AFSearchTokenBase> tokens, ref Dictionary<Guid, AFSearch> searches)
            : base(in system, in database, in tokens, ref searches)
        { }

        #region Internal Properties

        /// <summary>
        /// Returns the query feature flag for this search type.
        /// </summary>
        protected override PISystemFeatures QueryFeature => PISystemFeatures.QuerySearch;

        // Specific to this search type; as a general rule it is safe to override a property with one that returns a hard-coded value.
        internal override bool IgnoreClientSandboxFilter => true;

        /// <summary>
        /// Used as the sort field when no SortField parameter is given, including in
        /// ClientGetSearchPageHeaders.
        /// </summary>
        internal override AFSortField DefaultSortField => AFSortField.StartTime;

        private protected override bool SupportsAttributeValueQueries => true;

        #endregion

        #region Private Methods

        /// <summary>
        /// Fully loads the given PI System objects.
        /// </summary>
        /// <param name="items">A list of items to fully load.</param>
        private protected override void FullyLoadItems(IList<AFEventFrame> items)
        {
            AFEventFrame.LoadEventFrames(items);
        }

        /// <summary>
        /// IDs are copied to an array for the loader. queryDate is passed unchanged, so null and a
        /// specific date are both forwarded as given.
        /// </summary>
        private protected override AFCollection<AFEventFrame> FullyLoadItems(IList<Guid> ids, object queryDate)
        {
            return AFEventFrame.LoadEventFrames(PISystem, ids.ToArray(), queryDate);
        }

        /// <summary>
        /// Builds a fully populated, server or client-side sorted, named collection from the supplied
        /// object headers.
        /// </summary>
        /// <param name="headers">An array of event frame header objects to convert.</param>
        /// <returns>The AFCollection of AFEventFrames</returns>
        private protected override AFCollection<AFEventFrame> LoadHeaders(IdcObjectHeader[] headers)
        {
            // The collection type NoAutoCheckOutUserDefined is fixed here for all header-based
            // results of this search.
            return new AFNamedCollectionList<AFEventFrame>(
                AFIdentity.EventFrame,
                AFCollectionType.NoAutoCheckOutUserDefined,
                Database,
                headers
            );
        }

        private protected override IdcObjectHeader[] GetSearchPageHeadersProxy(AFSerialProxy proxy, ResolvedSearchParameters resolvedParameters, int currentIndex, out bool isLastPage)
        {
            bool lastPage = false;
            // The out value goes through a local before being copied to isLastPage, so isLastPage
            // is assigned only after the proxy call returns. If the call throws, the out parameter
            // is not set.
            var headers = proxy.SearchEventFrames(resolvedParameters.SearchKey, Database, CacheInterval, CacheTimeout, resolvedParameters.SearchTokens, currentIndex, resolvedParameters.PageSize, out lastPage);
            isLastPage = lastPage;
            return headers;
        }

        /// <summary>
        /// Indicates whether the item should be considered for inclusion in the
        /// <see cref="AFSearchFilter.ObjectsNeedingEvaluation" /> list.
        /// </summary>
        /// <param name="item">The item to check</param>
        /// <returns>true if the object should be considered; otherwise false.</returns>
        private protected override bool CheckItemNeedsEvaluated(AFEventFrame item)
        {
            // Null items give null, which is not equal to false, so they are never considered.
            // Only loaded items whose values are not captured are considered.
            return item?.AreValuesCaptured == false;
        }

        private protected override Guid[][] GetNeedsEvaluated(IdcObjectHeader[] headers)
        {
            var needsEvaluated = new List<Guid>(headers.Length);

            // The cast in the foreach throws InvalidCastException if any header is not a
            // dcEventFrameHeader, so this override expects only event frame headers.
            foreach (dcEventFrameHeader efHeader in headers)
            {
                // A header is queued for client evaluation when it has a data reference, or, on
                // servers older than Version210000000, when its values are not captured. On newer
                // servers, uncaptured values without a data reference are not queued.
                bool canBeEvaluated = efHeader.HasDataReference || (PISystem.ServerCompatibilityNumber < OSIsoft.AF.AFServerVersion.Version210000000 && !efHeader.AreValuesCaptured);
                if (canBeEvaluated)
                    needsEvaluated.Add(efHeader.ID);
            }

            // All IDs go into a single inner array, so callers always get exactly one group, which
            // may be empty. A header array of length zero yields one empty group, not an empty
            // outer array.
            return new[] {needsEvaluated.ToArray()};
        }

        /// <summary>
        /// Only Parent and Root are converted here. Every other filter falls through to the base
        /// conversion, and only that path assigns objectId from the token.
        /// </summary>
        private protected override object ConvertTokenValue(out Guid objectId, AFSearchFilterToken token, AFTime referenceTime, AFAttributeTemplate template = null, bool oldServer = false)
        {
            // We don't re-resolve token values for event frames.
            // For the ones that support it we only support "escalation".
            // The value is set if the current token has a valid setting.
            // Otherwise the value is the initial filter criteria as specified
            // in the ResolvedSearchParameters instance.
            switch (token.Filter)
            {
                case AFSearchFilter.Parent:
                    {
                        var parent = ResolveObjectPath<AFEventFrame>(AFIdentity.EventFrame, token);

                        objectId = Guid.Empty;
                        // An unresolved parent becomes an empty string rather than null, so the
                        // server receives a blank ID instead of a missing parameter.
                        return parent?.UniqueID ?? string.Empty; // we don't support NestedValueString
                    }
                case AFSearchFilter.Root:
                    {
                        var root = ResolveObjectPath<AFEventFrame>(AFIdentity.EventFrame, token);

                        objectId = Guid.Empty;
                        // Older servers receive the resolved event frame object itself, which may
                        // be null. Newer servers receive its unique ID, or an empty string when
                        // the path did not resolve.
                        if (oldServer)
                            return root; // set 2.8.0, 2.8.1, 2.8.2
                        else
                            return root?.UniqueID ?? string.Empty; // we don't support NestedValueString
                    }
                default:
                    return base.ConvertTokenValue(out objectId, token, referenceTime, template, oldServer);
            }
        }

        // Evaluates individual tokens on the data object for client-side search.
        private protected override bool IsMatchToken(AFSearchFilterToken token, AFEventFrame item, object timeContext, bool throwOnError, ref Dictionary<int, object> matchVariables, in AFAttributeValueLookup valueLookup = null)
        {
            // Filters without a case here, such as Sandbox, SortField or AllDescendants, leave the
            // item matching.
            bool isMatch = true;

            switch (token.Filter)
            {
                // The path is only checked for whether it resolves; the item is never compared
                // against the root. An unresolved path fails the match only when the token carries
                // a value, so an empty Root value matches every item.
                case AFSearchFilter.Root:
                    // Because EventFrame is self-referential, we don't technically 'find' an EF by path
                    // because you can get stuck in a loop. So instead, we see if we can resolve the path.
                    // If we can't, and the user didn't supply members to match, that is a match.
                    if (ResolveObjectPath<AFEventFrame>(AFIdentity.EventFrame, token, null, ThrowOnError, false) == null &&
                        !string.IsNullOrEmpty(token.Value))
                        isMatch = false;
                    break;

                case AFSearchFilter.Analysis:
                    if (!EvaluateObject(token, item.Analysis))
                        isMatch = false;
                    break;

                case AFSearchFilter.AnalysisName:
                    if (!EvaluateString(false, token.Operator, item.Analysis?.Name, token.Value))
                        isMatch = false;
                    break;

                case AFSearchFilter.CanBeAcknowledged:
                    if (!EvaluateBool(token, item.CanBeAcknowledged))
                        isMatch = false;
                    break;

                case AFSearchFilter.Category:
                    if (!EvaluateCategory(token, AFIdentity.CategoryElement, item.CategoriesString))
                        isMatch = false;
                    break;

                case AFSearchFilter.CategoryName:
                    if (!EvaluateCategoryName(token, item.CategoriesString))
                        isMatch = false;
                    break;

                case AFSearchFilter.CreationDate:
                    // Time filters compare against Database.QueryDate as the reference time, so
                    // relative times in tokens resolve against the database's query date.
                    if (!EvaluateTime(token, item.AFTransactable.CreationDate, Database.QueryDate))
                        isMatch = false;
                    break;

                case AFSearchFilter.Description:
                    if (!EvaluateString(false, token.Operator, item.Description, token.Value))
                        isMatch = false;
                    break;

                case AFSearchFilter.Duration:
                    if (!EvaluateDuration(token, item.TimeRange.Span))
                        isMatch = false;
                    break;

                case AFSearchFilter.Element:
                    if (!EvaluateNested(token, item.PrimaryReferencedElement, item.ReferencedElements, true))
                        isMatch = false;
                    break;

                case AFSearchFilter.ElementName:
                    if (!EvaluateObjectNames(token, item.ReferencedElements, i => i))
                        isMatch = false;
                    break;

                case AFSearchFilter.ElementReferenceTemplate:
                    // An element whose template is missing makes the comparer's null-conditional
                    // chain yield null. That element then counts as a match only when the token
                    // value is empty, so an empty template filter accepts referenced elements that
                    // have no template.
                    if (!EvaluateObjects<AFElement, AFElementTemplate>(token, AFIdentity.ElementTemplate, item.ReferencedElements, (l, r) =>
                    {
                        // this code doesn't consider PreferEarlyVersions DB setting, so will use latest version of templates only
                        return r?.Template?.IsTypeOf(l) is bool b ? b : string.IsNullOrEmpty(token.Value);
                    }
                    ))
                        isMatch = false;
                    break;

                case AFSearchFilter.End:
                    if (!EvaluateTime(token, item.EndTime, Database.QueryDate))
                        isMatch = false;
                    break;

                case AFSearchFilter.ID:
                    if (!EvaluateMatch(token, item.ID))
                        isMatch = false;
                    break;

                case AFSearchFilter.IsAcknowledged:
                    if (!EvaluateBool(token, item.IsAcknowledged))
                        isMatch = false;
                    break;

                case AFSearchFilter.IsAnnotated:
                    if (!EvaluateBool(token, item.IsAnnotated))
                        isMatch = false;
                    break;

                case AFSearchFilter.InProgress:
                    if (!EvaluateInProgress(token, item.EndTime))
                        isMatch = false;
                    break;

                case AFSearchFilter.ModifyDate:
                    if (!EvaluateTime(token, item.AFTransactable.ModifyDate, Database.QueryDate))
                        isMatch = false;
                    break;

                case AFSearchFilter.Name:
                    if (!EvaluateString(false, token.Operator, item.Name, token.Value))
                        isMatch = false;
                    break;

                case AFSearchFilter.OwnerName:
                    if (!EvaluateUser(token, item.AFSecurity.OwnerName))
                        isMatch = false;
                    break;

                case AFSearchFilter.Parent:
                    if (!EvaluateNested(token, item.Parent))
                        isMatch = false;
                    break;

                case AFSearchFilter.Severity:
                    if (!EvaluateSeverity(token, item.Severity))
                        isMatch = false;
                    break;

                case AFSearchFilter.Start:
                    if (!EvaluateTime(token, item.StartTime, Database.QueryDate))
                        isMatch = false;
                    break;

                case AFSearchFilter.Template:
                    if (!EvaluateObject(token, item.Template, (l, r) => l.IsTypeOf(r)))
                        isMatch = false;
                    break;

                case AFSearchFilter.TemplateName:
                    if (!EvaluateString(false, token.Operator, item.Template?.Name, token.Value))
                        isMatch = false;
                    break;

                case AFSearchFilter.Value:
                    // The cast assumes every Value token is an AFSearchValueToken. Any other token
                    // type carrying this filter throws InvalidCastException.
                    if (!EvaluateAttrValue(item, (AFSearchValueToken)token, throwOnError, timeContext, valueLookup))
                        isMatch = false;
                    break;
            }
            return isMatch;
        }

        private protected override IdcObjectHeader[] ClientGetSearchPageHeaders(ResolvedClientSearchParameters resolvedParameters, int currentIndex, int pageSize, bool returnTotalCount, out bool isPaged, out int totalCount)
        {
            object v;

            dcEventFrameHeader[] headers = null;
            AFAttributeValueQuery[] drValueQuery = null;
            AFDurationQuery[] durationQuery = null;
            AFAnalysis analysis = null;

            AFSortField sortField = DefaultSortField;
            AFSortOrder sortOrder = AFSortOrder.Ascending;

            if (resolvedParameters.TryGetParameter(AFSearchFilter.Value, out v))
                drValueQuery = v as AFAttributeValueQuery[];

            if (resolvedParameters.TryGetParameter(AFSearchFilter.Duration, out v))
                durationQuery = v as AFDurationQuery[];

            if (resolvedParameters.TryGetParameter(AFSearchFilter.Analysis, out v))
                analysis = v as AFAnalysis;

            if (resolvedParameters.TryGetParameter(AFSearchFilter.SortField, out v))
                sortField = (AFSortField)v;

            if (resolvedParameters.TryGetParameter(AFSearchFilter.SortOrder, out v))
                sortOrder = (AFSortOrder)v;

            // Any search mode, Analysis, Value or Duration parameter sends the query to the
            // time-based or attribute-value proxy calls. Without any of them, it falls back to the
            // field search at the bottom, which accepts only one match field.
            if (resolvedParameters.SearchMode != AFSearchMode.None || analysis != null || drValueQuery != null || durationQuery != null)
            {
                // All of these parameters are supported by at least one of the event frame attribute query methods
                if (analysis != null)
                {
                    ValidateClientQueryParameters(resolvedParameters.Parameters,
                    new[] {AFSearchFilter.Analysis, AFSearchFilter.AllDescendants,
                        AFSearchFilter.Start, AFSearchFilter.End, AFSearchFilter.InProgress, AFSearchFilter.Name,
                        AFSearchFilter.ElementName, AFSearchFilter.ElementReferenceTemplate,
                        AFSearchFilter.Sandbox, AFSearchFilter.SortField, AFSearchFilter.SortOrder});
                }
                else if (drValueQuery != null)
                {
                    ValidateClientQueryParameters(resolvedParameters.Parameters,
                    new[] {AFSearchFilter.Root, AFSearchFilter.AllDescendants,
                        AFSearchFilter.Start, AFSearchFilter.End, AFSearchFilter.InProgress, AFSearchFilter.Name,
                        AFSearchFilter.ElementName, AFSearchFilter.Template, AFSearchFilter.Duration, AFSearchFilter.Value,
                        AFSearchFilter.Sandbox, AFSearchFilter.SortField, AFSearchFilter.SortOrder});
                }
                else
                {
                    ValidateClientQueryParameters(resolvedParameters.Parameters,
                    new[] {AFSearchFilter.Root, AFSearchFilter.AllDescendants,
                        AFSearchFilter.Start, AFSearchFilter.End, AFSearchFilter.InProgress, AFSearchFilter.Name,
                        AFSearchFilter.ElementName, AFSearchFilter.ElementReferenceTemplate,
                        AFSearchFilter.Category, AFSearchFilter.Template, AFSearchFilter.Duration, AFSearchFilter.Sandbox,
                        AFSearchFilter.SortField, AFSearchFilter.SortOrder});
                }

                // Root starts as the analysis, so an Analysis filter scopes FindEventFramesByTime.
                // A Root parameter replaces it, and because of the "as" cast, a Root value that is
                // not an event frame sets root to null.
                AFObject root = analysis;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Root, out v))
                    root = v as AFEventFrame;

                // AllDescendants defaults to true when the parameter is absent. The same default
                // is used in the field-search branch below.
                bool allDescendants = true;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.AllDescendants, out v))
                    allDescendants = (bool)v;

                // An absent Start or End leaves AFTime.MinValue or AFTime.MaxValue, which makes
                // that side of the time range unbounded.
                AFTime startTime = AFTime.MinValue;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Start, out v))
                    startTime = (AFTime)v;

                AFTime endTime = AFTime.MaxValue;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.End, out v))
                    endTime = (AFTime)v;

                string eventFrameName = null;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Name, out v))
                    eventFrameName = v as string;

                string elementName = null;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.ElementName, out v))
                    elementName = v as string;

                // Guid.Empty here and for categoryId and templateId stands for "no filter" in the
                // proxy calls.
                Guid eventFrameElementRefTemplateID = Guid.Empty;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.ElementReferenceTemplate, out v))
                {
                    var templateparam = v as AFElementTemplate;
                    // A reference template that did not resolve to a single AFElementTemplate
                    // cannot be expressed to the server, so the query is rejected as too complex.
                    // The Template filter below follows the same rule.
                    if (templateparam == null)
                        throw new NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_TOO_COMPLEX_FILTER, AFSearchFilter.ElementReferenceTemplate));

                    // The reference-template filter is refused on servers older than
                    // Version2600000 before any proxy call is made.
                    if (PISystem.ServerCompatibilityNumber < OSIsoft.AF.AFServerVersion.Version2600000)
                        throw new NotSupportedException(OSIsoft.AF.Properties.Resources.ERR_REFTEMPLATE_FILTER_NOT_SUPPORTED);

                    eventFrameElementRefTemplateID = templateparam.ID;
                }

                Guid categoryId = Guid.Empty;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Category, out v))
                {
                    var category = v as AFCategory;
                    // A Category value that is not an AFCategory is ignored in this branch and
                    // leaves categoryId empty, unlike Template, which throws.
                    if (category != null)
                        categoryId = category.ID;
                }

                Guid templateId = Guid.Empty;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Template, out v))
                {
                    var template = v as AFElementTemplate;
                    if (template == null)
                        throw new NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_TOO_COMPLEX_FILTER, AFSearchFilter.Template));
                    templateId = template.ID;
                }

                AFSearchMode searchMode = resolvedParameters.SearchMode;
                // The search mode is checked against the server's capabilities only when one is
                // set.
                if (searchMode != AFSearchMode.None)
                    AFObject.CheckSearchMode(PISystem, searchMode);

                // Value queries take precedence over the time-based call. The
                // FindEventFramesByAttributeValue call takes no category, template or
                // reference-template IDs, which matches the Value whitelist above.
                if (drValueQuery != null)
                {
                    using (var proxy = Database.GetProxy())
                    {
                        List<AFAttributeValueQuery> invalidDrValueQuery;

                        // Root is passed with "as AFEventFrame", so an analysis root, used when
                        // only Analysis is set, would be dropped here. The Value whitelist does
                        // not permit Analysis, so that combination never reaches this call.
                        headers = proxy.FindEventFramesByAttributeValue(Database, root as AFEventFrame, searchMode, startTime.UtcTime, endTime.UtcTime, eventFrameName, elementName, allDescendants, durationQuery, drValueQuery, currentIndex, sortField, sortOrder, pageSize, out invalidDrValueQuery);
                    }
                }
                else
                {
                    using (var proxy = Database.GetProxy())
                    {
                        headers = proxy.FindEventFramesByTime(Database, root, allDescendants, searchMode, startTime.UtcTime, endTime.UtcTime, eventFrameName, elementName, categoryId, templateId, eventFrameElementRefTemplateID, durationQuery, currentIndex, sortField, sortOrder, pageSize);
                    }
                }
            }
            else
            {
                ValidateClientQueryParameters(resolvedParameters.Parameters,
                new[] {AFSearchFilter.Root, AFSearchFilter.AllDescendants,
                    AFSearchFilter.Name, AFSearchFilter.Description,
                    AFSearchFilter.Category, AFSearchFilter.CategoryName,
                    AFSearchFilter.Template, AFSearchFilter.TemplateName,
                    AFSearchFilter.Sandbox, AFSearchFilter.SortField, AFSearchFilter.SortOrder});

                AFEventFrame root = null;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Root, out v))
                    root = v as AFEventFrame;

                bool allDescendants = true;
                if (resolvedParameters.TryGetParameter(AFSearchFilter.AllDescendants, out v))
                    allDescendants = (bool)v;

                AFSearchFilter searchFilter = AFSearchFilter.None;
                AFSearchField searchField = AFSearchField.Name;
                string searchValue = null;

                // Only the first matching field in this order is used: Name, Description,
                // Category, CategoryName, Template, TemplateName. Any second field parameter is
                // then rejected by the loop below.
                if (resolvedParameters.TryGetParameter(AFSearchFilter.Name, out v))
                {
                    searchFilter = AFSearchFilter.Name;
                    searchField = AFSearchField.Name;
                    searchValue = v as string;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.Description, out v))
                {
                    searchFilter = AFSearchFilter.Description;
                    searchField = AFSearchField.Description;
                    searchValue = v as string;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.Category, out v))
                {
                    searchFilter = AFSearchFilter.Category;
                    searchField = AFSearchField.Categories;
                    var categoryparam = v as AFCategory;
                    // Category and Template accept either a resolved object, in which case its
                    // name is sent, or a raw string value.
                    if (categoryparam == null)
                        searchValue = v as string;
                    else
                        searchValue = categoryparam.Name;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.CategoryName, out v))
                {
                    searchFilter = AFSearchFilter.CategoryName;
                    searchField = AFSearchField.Categories;
                    searchValue = v as string;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.Template, out v))
                {
                    searchFilter = AFSearchFilter.Template;
                    searchField = AFSearchField.Template;
                    var templateparam = v as AFElementTemplate;
                    if (templateparam == null)
                        searchValue = v as string;
                    else
                        searchValue = templateparam.Name;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.TemplateName, out v))
                {
                    searchFilter = AFSearchFilter.TemplateName;
                    searchField = AFSearchField.Template;
                    searchValue = v as string;
                }

                // Apart from scope and sort parameters, only the single field chosen above may be
                // present. For example, Name plus Description throws with Description named as the
                // unsupported filter.
                foreach (var filter in resolvedParameters.Parameters.Keys)
                {
                    if (filter == AFSearchFilter.AllDescendants || filter == AFSearchFilter.Root ||
                        filter == AFSearchFilter.Sandbox || filter == AFSearchFilter.SortField || filter == AFSearchFilter.SortOrder ||
                        filter == searchFilter)
                        continue;

                    throw new NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_TOO_COMPLEX_FILTER, filter));
                }

                using (var proxy = Database.GetProxy())
                {
                    headers = proxy.FindEventFrames(Database, root, searchValue, searchField, allDescendants, currentIndex, sortField, sortOrder, pageSize);
                }
            }

            // The result is always reported as paged. The total count is only the length of this
            // page, not the full result count, and it is left at 0 unless requested.
            totalCount = 0;
            isPaged = true;

            // headers is assigned in every branch that does not throw, so it is non-null here
            // unless a proxy call itself returns null.
            if (returnTotalCount)
                totalCount = headers.Length;

            return headers;
        }

        private protected override object ClientMapFieldTokenToValue(IdcObjectHeader header, dcObjectFieldToken token)
        {
            var header2 = header as dcEventFrameHeader;

            // A header of another type, or a missing token, gives null rather than throwing.
            if (header2 == null || token == null)
                return null;

            object val = null;
            switch (token.AFObjectField)
            {
                case AFObjectField.Analysis:
                    // Name lookups by ID return an empty string, never null, when the referenced
                    // object cannot be found at QueryDate. The same holds for Element, Parent and
                    // Template.
                    val = AFObject.NonNullString(AFAnalysis.FindAnalysis(PISystem, header2.AnalysisID, QueryDate)?.Name);
                    break;
                case AFObjectField.AnalysisID:
                    val = header2.AnalysisID;
                    break;
                case AFObjectField.Categories:
                    // Categories are built from the primary template together with the header's
                    // own category string, so template categories are included.
                    val = AFSupport.BuildCategoryString(AFElementTemplate.FindElementTemplate(PISystem, header2.PrimaryTemplateID, QueryDate), header2.CategoriesString);
                    break;
                case AFObjectField.CreationDate:
                    val = AFTime.MinValue;
                    break;
                case AFObjectField.Description:
                    val = AFObject.NonNullString(header2.Description);
                    break;
                case AFObjectField.Duration:
                    // Duration is computed from the raw header times. For example, a start of
                    // 10:00 and an end of 10:30 give 30 minutes.
                    val = new AFTimeSpan(header2.EndTime - header2.StartTime);
                    break;
                case AFObjectField.Element:
                    val = AFObject.NonNullString(AFElement.FindElement(PISystem, header2.PrimaryReferencedElement, QueryDate)?.Name);
                    break;
                case AFObjectField.ElementID:
                    val = header2.PrimaryReferencedElement;
                    break;
                case AFObjectField.EndTime:
                    val = new AFTime(header2.EndTime);
                    break;
                case AFObjectField.ID:
                    val = header2.ID;
                    break;
                case AFObjectField.IsAcknowledged:
                    // A header is reported as acknowledged when any AcknowledgedBy name is
                    // recorded.
                    val = !String.IsNullOrEmpty(header2.AcknowledgedBy);
                    break;
                case AFObjectField.IsAnnotated:
                    val = header2.IsAnnotated;
                    break;
                case AFObjectField.ModifyDate:
                    val = new AFTime(header2.ModifiedDate);
                    break;
                case AFObjectField.Name:
                    val = AFObject.NonNullString(header2.Name);
                    break;
                case AFObjectField.Parent:
                    val = AFObject.NonNullString(AFEventFrame.FindEventFrame(PISystem, header2.ParentID, QueryDate)?.Name);
                    break;
                case AFObjectField.ParentID:
                    val = header2.ParentID;
                    break;
                case AFObjectField.Severity:
                    val = header2.AFSeverity;
                    break;
                case AFObjectField.StartTime:
                    val = new AFTime(header2.StartTime);
                    break;
                case AFObjectField.Template:
                    val = AFObject.NonNullString(AFElementTemplate.FindElementTemplate(PISystem, header2.PrimaryTemplateID, QueryDate)?.Name);
                    break;
                case AFObjectField.TemplateID:
                    val = header2.PrimaryTemplateID;
                    break;
            }

            return val;
        }

        private protected override object ClientMapFieldTokenToValue(AFEventFrame item, dcObjectFieldToken token)
        {
            object val = null;
            switch (token.AFObjectField)
            {
                case AFObjectField.Analysis:
                    // Missing referenced objects map to an empty string or Guid.Empty, which
                    // matches the header-based mapping for the same fields.
                    val = item.Analysis?.Name ?? string.Empty;
                    break;
                case AFObjectField.AnalysisID:
                    val = item.Analysis?.ID ?? Guid.Empty;
                    break;
                case AFObjectField.Categories:
                    val = item.CategoriesString;
                    break;
                case AFObjectField.CreationDate:
                    val = item.AFTransactable.CreationDate;
                    break;
                case AFObjectField.Description:
                    val = item.Description;
                    break;
                case AFObjectField.Duration:
                    val = item.Duration;
                    break;
                case AFObjectField.Element:
                    val = item.PrimaryReferencedElement?.Name ?? string.Empty;
                    break;
                case AFObjectField.ElementID:
                    val = item.PrimaryReferencedElement?.ID ?? Guid.Empty;
                    break;
                case AFObjectField.EndTime:
                    val = item.EndTime;
                    break;
                case AFObjectField.ID:
                    val = item.ID;
                    break;
                case AFObjectField.IsAcknowledged:
                    val = item.IsAcknowledged;
                    break;
                case AFObjectField.IsAnnotated:
                    val = item.IsAnnotated;
                    break;
                case AFObjectField.ModifyDate:
                    val = item.AFTransactable.ModifyDate;
                    break;
                case AFObjectField.Name:
                    val = item.Name;
                    break;
                case AFObjectField.Parent:
                    val = item.Parent?.Name ?? string.Empty;
                    break;
                case AFObjectField.ParentID:
                    val = item.Parent?.ID ?? Guid.Empty;
                    break;
                case AFObjectField.Severity:
                    val = item.Severity;
                    break;
                case AFObjectField.StartTime:
                    val = item.StartTime;
                    break;
                case AFObjectField.Template:
                    val = item.Template?.Name ?? string.Empty;
                    break;
                case AFObjectField.TemplateID:
                    val = item.Template?.ID ?? Guid.Empty;
                    break;
                case AFObjectField.Value:
                    // A Value field is read through the attribute path in the token. A missing
                    // attribute yields null.
                    val = AFAttribute.FindAttribute(token.FieldPath, item)?.GetValue();
                    break;
            }

            return val;
        }

        /// <summary>
        /// Removes item from the search results which cannot be evaluated against the current DB time.
        /// </summary>
        /// <param name="database">The <see cref="AFDatabase">AFDatabase</see> where the AFSearch instance exists</param>
        /// <param name="drValueQuery">The evaluated value queries.</param>
        /// <param name="items">The search results to adjust.</param>
        internal static void ClientRemoveInvalidEvaluatedResults(in AFDatabase database, in IList<AFAttributeValueQuery> drValueQuery, ref AFNamedCollectionList<AFEventFrame> items)
        {
            // Nothing is done when there are no value queries or no items. Either list may be
            // null.
            if ((drValueQuery?.Count ?? 0) == 0 || (items?.Count ?? 0) == 0)
                return;

            // A query date at or beyond AFTime.MaxValue means the current time and is passed as
            // null. Any other date is passed through as the point in time to evaluate against.
            object queryTime = database.QueryDate >= AFTime.MaxValue ? (object)null : database.QueryDate;
            IList<Guid> invalid;
            // A temporary search built from the value queries evaluates the items. Items are fully
            // loaded first, so their attribute values are available when checked.
            using (var search = new AFEventFrameSearch(in database, in drValueQuery))
            {
                search.FullyLoadItems(items);
                invalid = search.GetInvalidEvaluatedItemIds(in queryTime, items);
            }

            // Removal is by ID after the search is disposed, so the collection is not changed
            // while it is being evaluated.
            foreach (Guid g in invalid)
                items.Remove(g);
        }

        #endregion

        #region Old Docstrings

        /// <summary>
        /// Initializes a new instance of the <see cref="AFEventFrameSearch" /> class.
        /// </summary>
        /// <param name="database">The <see cref="AFDatabase" /> in which to search.</param>
        /// <param name="name">The search name.</param>
        /// <param name="tokens">
        /// A list of tokens that constitute the search query not already registered with the search object.
        /// </param>
        /// <exception cref="System.NotSupportedException">
        /// The <paramref name="tokens" /> contain invalid search tokens or if the
        /// <see cref="AFSearchFilter" /> value does not correspond with the current query.
        /// </exception>
        [Obsolete("Use AFEventFrameSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens) constructor instead.")]
        public AFEventFrameSearch(AFDatabase database, string name, IList<AFSearchToken> tokens)
            : base(database, name, tokens)
        { }

        /// <summary>
        /// Searches for <see cref="AFEventFrame">AFEventFrames</see> that fall within the specified time range.
        /// </summary>
        /// <param name="startIndex">
        /// The 0-based index of the first object to return. Use this value to assist in paging the
        /// search results.
        /// </param>
        /// <param name="fullLoad">
        /// Specify <c>true</c> to load all attributes; otherwise, set to <c>false</c> to load just
        /// the member attributes, consistent with load method behavior.
        /// </param>
        /// <param name="pageSize">
        /// Used to limit the number of objects returned. 0 means no limit.
        /// </param>
        /// <exception cref="System.NotSupportedException">
        /// The PI system version is not compatible with
        /// this method (PI Asset Framework Server 2.7.5 or later
        /// is required).  This version of Search was added to the server to facilitate
        /// paging of results and conforms to the mechanics expected in Web APIs (PI Web API
        /// version 1.2 or later).
        /// </exception>
        /// <returns>A collection of <see cref="AFEventFrame">AFEventFrames</see>.</returns>
        /// <seealso cref="FindObjects(int, bool, int)"/>
        /// <seealso cref="AFDataReferenceSearch.FindObjects(int, bool, int)"/>
        /// <seealso cref="AFElementSearch.FindObjects(int, bool, int)"/>
        [Browsable(false)]
        [Obsolete("This method has been replaced by FindObjects.", false)]
        public IEnumerable<AFEventFrame> FindEventFrames(int startIndex = 0, bool fullLoad = false, int pageSize = 0)
        {
            return FindObjects(startIndex, fullLoad, pageSize);
        }

        #endregion
    }
}
