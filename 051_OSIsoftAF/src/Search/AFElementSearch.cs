using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Search
{
    public sealed partial class AFElementSearch : AFSearch<AFElement>
    {
        //
        //Filter definitions.
        private static readonly List<AFValidSearchFilterItem> ValidFilters = new List<AFValidSearchFilterItem>
        {
            new AFValidSearchFilterItem(AFSearchFilter.AllDescendants, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Category, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.CategoryName, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.CreationDate, 2900000),
            new AFValidSearchFilterItem(AFSearchFilter.Description, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.ID, 210000000),
            new AFValidSearchFilterItem(AFSearchFilter.IsAnnotated, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.ModifyDate, 2900000),
            new AFValidSearchFilterItem(AFSearchFilter.Name, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.OwnerName, 210000050),
            new AFValidSearchFilterItem(AFSearchFilter.Parent, 2900050),
            new AFValidSearchFilterItem(AFSearchFilter.ReferenceType, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Root, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Sandbox, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.SortField, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.SortOrder, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Template, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.TemplateName, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.TimeContext, 2900000),
            new AFValidSearchFilterItem(AFSearchFilter.TimeContextEnd, 2900000),
            new AFValidSearchFilterItem(AFSearchFilter.Type, 2800000),
            new AFValidSearchFilterItem(AFSearchFilter.Value, 2800000),
        };
        /// <summary>
        /// These caches are keyed by an int, and a collection is kept per key, so the validity
        /// lists are not rebuilt on every call.
        /// </summary>
        private static readonly IDictionary<int, ICollection<AFSearchFilter>> ValidFiltersCache = new Dictionary<int, ICollection<AFSearchFilter>>();

        private enum TokenMatchKeys
        {
            Root = 0, //Valid Element or null (only one)
            ReferenceType = 1, //ValidElement.GetReferenceTypes or database.GetDatabaseReferenceType(). 
        }

        //
        //Object field definitions.
        private static readonly List<AFValidObjectFieldItem> ValidObjectFields = new List<AFValidObjectFieldItem>
        {
            new AFValidObjectFieldItem(AFObjectField.Categories, 2900000),
            new AFValidObjectFieldItem(AFObjectField.CreationDate, 2900000),
            new AFValidObjectFieldItem(AFObjectField.Description, 2900000),
            new AFValidObjectFieldItem(AFObjectField.ID, 2900000),
            new AFValidObjectFieldItem(AFObjectField.IsAnnotated, 2900000),
            new AFValidObjectFieldItem(AFObjectField.ModifyDate, 2900000),
            new AFValidObjectFieldItem(AFObjectField.Name, 2900000),
            new AFValidObjectFieldItem(AFObjectField.OwnerName, 210000050),
            new AFValidObjectFieldItem(AFObjectField.Parent, 2900000),
            new AFValidObjectFieldItem(AFObjectField.ParentID, 2900000),
            new AFValidObjectFieldItem(AFObjectField.SecurityString, 210000000),
            new AFValidObjectFieldItem(AFObjectField.SecurityToken, 210000000),
            new AFValidObjectFieldItem(AFObjectField.Template, 2900000),
            new AFValidObjectFieldItem(AFObjectField.TemplateID, 2900000),
            new AFValidObjectFieldItem(AFObjectField.Type, 2900000),
            new AFValidObjectFieldItem(AFObjectField.Value, 2900000),
        };
        private static readonly IDictionary<int, ICollection<string>> ValidObjectFieldsCache = new Dictionary<int, ICollection<string>>();

        /// <summary>
        /// Retrieves the valid element object fields for a given PI system.
        /// </summary>
        private protected override ICollection<string> GetObjectFieldsInternal(PISystem system = null)
        {
            return AFElementSearch.GetObjectFields(system);
        }

        /// <summary>
        /// Retrieves all valid filters
        /// </summary>
        private protected override ICollection<AFSearchFilter> GetFiltersInternal()
        {
            return AFElementSearch.GetFilters();
        }

        /// <summary>
        /// Retrieves the valid element search filters for a given PI system.
        /// </summary>
        private protected override ICollection<AFSearchFilter> GetFiltersInternal(PISystem system)
        {
            return AFElementSearch.GetFilters(system);
        }

        /// <summary>
        /// Retrieves all valid filters
        /// </summary>
        public static ICollection<AFSearchFilter> GetFilters()
        {
            return AFElementSearch.GetFilters(null); //Use Default PISystem
        }

        /// <summary>
        /// Retrieves the valid element search filters for a given PI system.
        /// </summary>
        public static ICollection<AFSearchFilter> GetFilters(PISystem system)
        {
            return GetValidFilters(system, ValidFilters, ValidFiltersCache);
        }

        /// <summary>
        /// Retrieves the valid element object fields for a given PI system.
        /// </summary>
        public static ICollection<string> GetObjectFields(PISystem system = null)
        {
            // 2900000 is passed here as well as the per-field versions in ValidObjectFields.
            return GetValidObjectFields(system, ValidObjectFields, ValidObjectFieldsCache, 2900000);
        }

        /// <summary>
        /// Constructor for searching the database, or root element, for element search results.
        /// </summary>
        /// <param name="database">Required Database for the archives.</param>
        /// <param name="name">Optional name of the search, defaults to a GUID.</param>
        /// <param name="query">The Query String for the search, such as "Name:A*".</param>
        public AFElementSearch(AFDatabase database, string name, string query)
            : base(database, name, query)
        {
        }

        /// <summary>
        /// Constructor for searching the database, or root element, for element search results.
        /// </summary>
        /// <param name="database">Required Database for the archives.</param>
        /// <param name="name">Optional name of the search, defaults to a GUID.</param>
        /// <param name="tokens">The Tokenized Query for the search, such as "Name:A*".</param>
        /// <exception cref="AFInvalidTokenHierarchyException">Thrown when the token hierarchy is invalid because of a missing Parent or Adjacent token.</exception>
        /// <exception cref="AFInvalidSearchTokenTypeException">Thrown when a token is not of the specified type.</exception>
        public AFElementSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens)
            : base(database, name, tokens)
        {
        }

        /// <summary>
        /// A search that only evaluates <paramref name="valueQueries"/> against elements loaded by
        /// the caller.
        /// </summary>
        internal AFElementSearch(in AFDatabase database, in IList<AFAttributeValueQuery> valueQueries)
            : base(database?.PISystem, database, valueQueries)
        {
        }

        internal AFElementSearch(in PISystem system, in AFDatabase database, in IList<AFSearchTokenBase> tokens, ref Dictionary<Guid, AFSearch> searches)
            : base(in system, in database, in tokens, ref searches)
        {
        }

        //
        //abstract member definitions

        /// <summary>
        /// Abstract member used to query for a set of PI features
        /// </summary>
        protected override PISystemFeatures QueryFeature
        {
            get
            {
                return PISystemFeatures.QuerySearch;
            }
        }

        /// <summary>
        /// Norm is to query client security, but we want to get everything and then return
        /// what the user can access
        /// </summary>
        internal override bool IgnoreClientSandboxFilter
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Lets derived classes know that it supports value filters
        /// </summary>
        private protected override bool SupportsAttributeValueQueries
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Used by derived classes to force a full load of the objects so the proxy won't do 
        /// a lookup when not needed.
        /// </summary>
        /// <param name="items">Object to be fully loaded.</param>
        private protected override void FullyLoadItems(IList<AFElement> items)
        {
            AFElement.LoadElements(items);
        }

        /// <summary>
        /// Used by derived classes to force a full load of the objects so the proxy won't do 
        /// a lookup when not needed.
        /// </summary>
        /// <param name="ids">IDs of the objects to fully load</param>
        /// <param name="queryDate">The Query Date to retrieve historical, null/missing or zero loads as of now.</param>
        private protected override AFCollection<AFElement> FullyLoadItems(IList<Guid> ids, object queryDate)
        {
            return AFElement.LoadElements(this.PISystem, ids.ToArray(), queryDate);
        }

        /// <summary>
        /// Used by derived classes to convert the header objects to fully loaded objects, but
        /// not to actually fill them.  FullyLoadItem is used for that.
        /// </summary>
        /// <param name="headers">The headers to be converted.</param>
        /// <returns></returns>
        private protected override AFCollection<AFElement> LoadHeaders(IdcObjectHeader[] headers)
        {
            return new AFNamedCollectionList<AFElement>(AFIdentity.Element, AFCollectionType.NoAutoCheckOutUserDefined, Database, headers);
        }

        /// <summary>
        /// Abstract member implementing how classes are invoked off the proxy.
        /// </summary>
        private protected override IdcObjectHeader[] GetSearchPageHeadersProxy(AFSerialProxy proxy, ResolvedSearchParameters resolvedParameters, int currentIndex, out bool isLastPage)
        {
            var headers = proxy.SearchElements(resolvedParameters.SearchKey, this.Database, this.CacheInterval, this.CacheTimeout, resolvedParameters.SearchTokens,
                currentIndex, resolvedParameters.PageSize, out isLastPage);
            return headers;
        }

        private protected override Guid[][] GetNeedsEvaluated(IdcObjectHeader[] headers)
        {
            List<Guid> m_ItemsNeedingEvaluated = new List<Guid>(headers.Length);

            // Any header carrying a data reference, or any header from a server below 210000000,
            // is queued for local evaluation. A data-reference value only exists once it is
            // computed on the client, so the server's own match cannot be relied on for those
            // elements.
            foreach (dcElementHeader header in headers)
            {
                if (header.HasDataReference || PISystem.ServerCompatibilityNumber < 210000000) //Older servers had custom Attribute Filters
                    m_ItemsNeedingEvaluated.Add(header.ID);
            }

            // This always returns a single group. The group is an empty array when no header
            // qualifies, never null.
            return new Guid[][] { m_ItemsNeedingEvaluated.ToArray() };
        }

        /// <summary>
        /// Abstract member used to get the object ids that need to be evaluated when the object doesn't support these queries natively (older pi systems).
        /// </summary>
        /// <param name="objectIds">The list of object ids used to filter these to the ones we need to perform a server (db) evaluation.</param>
        /// <param name="needsEvaluated">The list of object ids that need evaluated</param>
        private protected override void TranslateNeedsEvaluated(in Guid[][] objectIds, ref Guid[][] needsEvaluated)
        {
            // This runs only when the base class left needsEvaluated null. A list it has already
            // built is kept. On a server below 2900050 every returned id is evaluated locally when
            // the query has a value filter.
            if (HasValueQuery && needsEvaluated == null && PISystem.ServerCompatibilityNumber < 2900050)
            {
                needsEvaluated = objectIds; //Value Queries are not supported on older servers, so all results must be evaluated.
            }
        }

        /// <summary>
        /// Used by most tokens as we go through them, but custom conversions can be handled in this callback.  By default, we call the base class token converter.  
        /// </summary>
        /// <param name="objectId">A guid of the object being processed (EventFrame or Analysis, for example), or Guid.Empty when there is not one during token processing.</param>
        /// <param name="token">The AFSearchTokenValue.</param>
        /// <param name="referenceTime">The reference time for the data we are looking at.</param>
        /// <param name="template">Optional Attribute template to reference when matching abbreviated names (CUS:Temp for Custom Data Reference for example)</param>
        /// <param name="oldServer">If True, the server is an older one which requires different formats for some queries.</param>
        /// <returns>An object representing the converted value.</returns>
        private protected override object ConvertTokenValue(out Guid objectId, AFSearchFilterToken token, AFTime referenceTime, AFAttributeTemplate template = null, bool oldServer = false)
        {
            switch (token.Filter)
            {
                case AFSearchFilter.Parent:
                    var parent = ResolveObjectPath<AFElement>(AFIdentity.Element, token, null, throwOnError: true);

                    //Set the Object Id to the passed in Object Id.
                    objectId = Guid.Empty;

                    //parent?.ID would represent null as Guid.Empty; we don't want that, we want Guid.Empty to skip this search because the object doesn't exist.
                    return parent?.UniqueID ?? string.Empty;
                case AFSearchFilter.Root:
                    AFElement root;
                    root = ResolveObjectPath<AFElement>(AFIdentity.Element, token, null, throwOnError: true);

                    //Set the Object Id to the passed in Object Id.
                    objectId = Guid.Empty;

                    // On an old server the caller gets the resolved AFElement itself, which may be
                    // null, and not its identifier. The client-side query paths below read Root
                    // back as an AFElement.
                    if (oldServer)
                        return root;

                    //root?.ID would represent null as Guid.Empty; we don't want that, we want Guid.Empty to skip this search because the object doesn't exist.
                    return root?.UniqueID ?? string.Empty;
                default:
                    return base.ConvertTokenValue(out objectId, token, referenceTime, template, oldServer);
            }
        }

        /// <summary>
        /// This method represents one Token whether it must base the results on the rootElement Element, n number of Custom Field Filters (older servers), and server sandboxes on older servers.
        /// </summary>
        /// <param name="token">The Token</param>
        /// <param name="item">The AFElement item.</param>
        /// <param name="timeContext">The Time Context, either AFTime or AFEnumerationValue or null.</param>
        /// <param name="throwOnError">Whether to raise exceptions or treat errors as non matches.</param>
        /// <param name="matchVariables">(Optional) storage for complex checks that need performed like effective permissions.</param>
        /// <param name="valueLookup">(Optional) Cache for looking up value tokens so we don't have to regularly load attributes to find them.</param>
        /// <returns></returns>
        private protected override bool IsMatchToken(AFSearchFilterToken token, AFElement item, object timeContext, bool throwOnError, ref Dictionary<int, object> matchVariables, in AFAttributeValueLookup valueLookup = null)
        {
            var result = true;

            switch (token.Filter)
            {
                case AFSearchFilter.Root:
                    var root = ResolveObjectPath<AFElement>(AFIdentity.Element, token, null, throwOnError);
                    
                    //ResolveObjectPath will return null only when string.IsNullOrEmpty or when error handling is false, so this case would fail match
                    if (root == null && !string.IsNullOrEmpty(token.Value))
                    {
                        result = false;
                    }
                    else if (PISystem.ServerCompatibilityNumber >= 210000060) //On older servers, server sandboxes were not evaluated for client side searches.
                    {
                        var roots = GetRootsFromMatchVariables(ref matchVariables, item);

                        if ((root == null && roots.Count > 0) || (root != null && !roots.ContainsKey(root.ID)))
                            result = false;
                    }
                    break;
                case AFSearchFilter.Category:
                    if (!EvaluateCategory(token, AFIdentity.CategoryElement, item.CategoriesString))
                        result = false;
                    break;
                case AFSearchFilter.CategoryName:
                    if (!EvaluateCategoryName(token, item.CategoriesString))
                        result = false;
                    break;
                case AFSearchFilter.CreationDate:
                    if (!EvaluateTime(token, item.AFTransactable.CreationDate, this.Database.QueryDate))
                        result = false;
                    break;
                case AFSearchFilter.Description:
                    //We need to truncate for offline which uses a different method of storage
                    var description = (item.Description.Length > 440 ? item.Description.Substring(0, 440) : item.Description);
                    if (!EvaluateString(false, token.Operator, description, token.Value))
                        result = false;
                    break;
                case AFSearchFilter.ID:
                    if (!EvaluateMatch(token, item.ID))
                        result = false;
                    break;
                case AFSearchFilter.IsAnnotated:
                    if (!EvaluateBool(token, item.IsAnnotated))
                        result = false;
                    break;
                case AFSearchFilter.ModifyDate:
                    if (!EvaluateTime(token, item.AFTransactable.ModifyDate, this.Database.QueryDate))
                        result = false;
                    break;
                case AFSearchFilter.Name:
                    if (!EvaluateString(false, token.Operator, item.Name, token.Value))
                        result = false;
                    break;
                case AFSearchFilter.OwnerName:
                    if (!EvaluateUser(token, item.AFSecurity.OwnerName))
                        result = false;
                    break;
                case AFSearchFilter.Parent:
                    if (!EvaluateNested(token, item.Parent, false))
                        result = false;
                    break;
                case AFSearchFilter.ReferenceType:
                    // Newer servers use reference types that are computed once per search and
                    // cached in matchVariables. Older servers resolve the Root token again for
                    // each item.
                    if (PISystem.ServerCompatibilityNumber >= 210000060)
                    {
                        var refs = GetReferenceTypesFromMatchVariables(ref matchVariables, item);
                        if (!EvaluateObjects(token, refs, false, false))
                            result = false;
                    }
                    else if (!EvaluateReferenceType(TokenCollection, item, token))
                        result = false;
                    break;
                case AFSearchFilter.Template:
                    if (!EvaluateObject(token, item.Template, (l, r) => l.IsTypeOf(r), false))
                        result = false;
                    break;
                case AFSearchFilter.TemplateName:
                    if (!EvaluateString(false, token.Operator, item.Template?.Name, token.Value))
                        result = false;
                    break;
                case AFSearchFilter.Type:
                    if (!EvaluateEnumValue(token, item.Type))
                        result = false;
                    break;
                case AFSearchFilter.Value:

                    //This has to be last because of dataReferencePlugIn currently.
                    if (!EvaluateAttrValue(item, (AFSearchValueToken)token, throwOnError, timeContext, valueLookup)) result = false;

                    break;
            }

            return result;
        }

        /// <summary>
        /// Evaluates the error for reference types based off the rules (essentially root first, and then database native, or just database native).
        /// </summary>
        /// <param name="tokens">The token collection for rootElement path and referenceType string.</param>
        /// <param name="item">The rootElement element.</param>
        /// <param name="token">The rootElement reference type token.</param>
        /// <returns></returns>
        private bool EvaluateReferenceType(AFSearchTokenCollection tokens, AFElement item, AFSearchFilterToken token)
        {
            AFSearchFilterToken rootToken;

            // If there is no Root token, or it is empty, the element's database-level reference
            // type is used.
            if (!tokens.TryFindSearchToken(AFSearchFilter.Root, out rootToken) || string.IsNullOrEmpty(rootToken.Value))
                return EvaluateObject(token, item.GetDatabaseReferenceType());

            var root = ResolveObjectPath<AFElement>(AFIdentity.Element, rootToken, null, ThrowOnError);

            // A Root path that does not resolve means no reference type can apply, so the element
            // does not match.
            if (root == null)
                return false;

            return EvaluateObjects(token, root.GetReferenceTypes(item));
        }

        /// <summary>
        /// Optimized way to loop through tokens and get the definition of what the security checks must be.  The root determines the start of where
        /// to look for allDescendants and Server Sandboxes.  The sandboxes will have elements that make them distinct as well as reference types 
        /// based off the Enterprise db.
        /// 
        /// Since these aren't checked directory during query, we want to return all elements that match, THEN pull back the element references as
        /// well as the enterprise and see what would be valid under the root search.
        /// </summary>
        /// <param name="matchVariables"></param>
        /// <param name="item"></param>
        /// <remarks> Note, we are calling GetReferenceTypes to make this only done once for the entire search.</remarks>
        private Dictionary<Guid, AFNamedCollection<AFReferenceType>> GetRootsFromMatchVariables(ref Dictionary<int, object> matchVariables, AFElement item)
        {
            // The result is cached under TokenMatchKeys.Root so the reference-type lookup runs
            // once per search. Every later item reuses the map built for the first item, which is
            // passed as the argument here.
            if (matchVariables == null)
                matchVariables = new Dictionary<int, object>();
            else if (matchVariables.ContainsKey((int)TokenMatchKeys.Root))
                return (Dictionary<Guid, AFNamedCollection<AFReferenceType>>)matchVariables[(int)TokenMatchKeys.Root];

            Dictionary<Guid, AFNamedCollection<AFReferenceType>> refs = null;

            bool allDescendants = true;
            bool sandboxes = false;
            AFSearchFilterToken allDescendantsToken;
            AFSearchFilterToken sandboxesToken;

            //Check AllDescendants and Sandboxes
            if (!TokenCollection.TryFindSearchToken(AFSearchFilter.AllDescendants, out allDescendantsToken) || !bool.TryParse(allDescendantsToken.Value, out allDescendants))
                allDescendants = true;

            if (!TokenCollection.TryFindSearchToken(AFSearchFilter.Sandbox, out sandboxesToken) || !bool.TryParse(sandboxesToken.Value, out sandboxes))
                sandboxes = false;

            IList<AFElement> roots = null;
            IList<AFSearchTokenBase> tokens;

            //Get the ones that need resolved first.
            if (TokenCollection.TryFindSearchTokensRecursive(AFSearchFilter.Root, out tokens))
            {
                roots = new List<AFElement>(tokens.Count);

                foreach (AFSearchFilterToken token in tokens)
                {
                    if (!string.IsNullOrEmpty(token.Value))
                    {
                        var root = ResolveObjectPath<AFElement>(AFIdentity.Element, token, null, throwOnError: true);

                        if (root != null)
                            roots.Add(root);
                    }
                    else roots.Add(null);
                }
            }
            

            if (roots != null && roots.Count > 0)
                refs = AFElement.GetReferenceTypes(Database, (DateTime)ResolveReferenceTime(), roots, item, allDescendants, sandboxes);
            else refs = new  Dictionary<Guid, AFNamedCollection<AFReferenceType>>();

            matchVariables[(int)TokenMatchKeys.Root] = refs;

            return refs;
        }

        /// <summary>
        /// Gets a distinct set of reference types from match variables
        /// </summary>
        /// <param name="matchVariables">Match Variables variable</param>
        /// <param name="item">The item we are looking at</param>
        /// <returns></returns>
        private AFNamedCollection<AFReferenceType> GetReferenceTypesFromMatchVariables(ref Dictionary<int, object> matchVariables, AFElement item)
        {
            // The merged reference types are cached under TokenMatchKeys.ReferenceType, separately
            // from the root map. The root map is filled first, if it is not already there.
            if (matchVariables == null)
                matchVariables = new Dictionary<int, object>();
            else if (matchVariables.ContainsKey((int)TokenMatchKeys.ReferenceType))
                return (AFNamedCollection<AFReferenceType>)matchVariables[(int)TokenMatchKeys.ReferenceType];

            var roots = GetRootsFromMatchVariables(ref matchVariables, item);

            AFNamedCollection<AFReferenceType> refTypes = new AFNamedCollectionList<AFReferenceType>();

            // The database-level reference type is included when there are no roots, or when one
            // root was the database, which shows up as the Guid.Empty key.
            if (roots.Count == 0 || roots.ContainsKey(Guid.Empty))
            {
                var dbRef = item.GetDatabaseReferenceType();
                if (dbRef != null)
                    refTypes.Add(dbRef);
            }

            foreach (var kvp in roots) //Append Refs from Root
            {
                if (kvp.Key != Guid.Empty)
                {
                    foreach (var @ref in kvp.Value)
                    {
                        // Reference types are added only once, even when several roots produce the
                        // same one.
                        if (!refTypes.Contains(@ref))
                            refTypes.Add(@ref);
                    }
                }
            }

            matchVariables[(int)TokenMatchKeys.ReferenceType] = refTypes;

            return refTypes;
        }

        /// <summary>
        /// Client members that are wrapped up in this callback are called when the object supports a query not supported on
        /// the server.
        /// </summary>
        /// <param name="resolvedParameters">The query string built as parameters were setup during resolution.</param>
        /// <param name="currentIndex">The zero based starting index, measured by page size, to start at.</param>
        /// <param name="pageSize">The number of results to return.  A needed bypass to always return all results if less than or equal to zero or indexed if greater than zero is implemented
        /// in a derived class AFMessageCollection</param>
        /// <param name="returnTotalCount">When True, we will return the total count of elements. When False, we will return only with the page of data
        /// the total possible objects that may be returned with additional calls to GetSearchPageHeaders()</param>
        /// <param name="isPaged">True if paging data is supported, otherwise all of the object is returned.</param>
        /// <param name="totalCount">The total number of elements that would be returned if the page size was to encompass the entire data.</param>
        /// <returns>Array of IdcObjectHeader objects.</returns>
        private protected override IdcObjectHeader[] ClientGetSearchPageHeaders(ResolvedClientSearchParameters resolvedParameters, int currentIndex, int pageSize,
            bool returnTotalCount, out bool isPaged, out int totalCount)
        {
            object value;

            dcElementHeader[] headers = null;
            AFAttributeValueQuery[] valueQuery = null;
            AFReferenceType nameReferenceType = null;
            AFSortField sortField = DefaultSortField;
            AFSortOrder sortOrder = AFSortOrder.Ascending;

            // The branches below are tried in a fixed priority order: value query first, then
            // reference type, then category or template name, then the general find. Each branch
            // accepts only its own set of filters and rejects any other.
            if (resolvedParameters.TryGetParameter(AFSearchFilter.Value, out value))
            {
                valueQuery = value as AFAttributeValueQuery[];
            }

            if (resolvedParameters.TryGetParameter(AFSearchFilter.ReferenceType, out value))
            {
                nameReferenceType = value as AFReferenceType;
            }

            if (resolvedParameters.TryGetParameter(AFSearchFilter.SortField, out value))
            {
                sortField = (AFSortField)value;
            }

            if (resolvedParameters.TryGetParameter(AFSearchFilter.SortOrder, out value))
            {
                sortOrder = (AFSortOrder)value;
            }

            if (valueQuery != null)
            {
                ValidateClientQueryParameters(resolvedParameters.Parameters,
                    AFSearchFilter.Root, AFSearchFilter.AllDescendants, AFSearchFilter.Name, AFSearchFilter.Description,
                    AFSearchFilter.Category, AFSearchFilter.Template, AFSearchFilter.Value, AFSearchFilter.Sandbox,
                    AFSearchFilter.SortField, AFSearchFilter.SortOrder);

                AFElement root = null;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.Root, out value))
                    root = value as AFElement;

                bool allDescendants = true;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.AllDescendants, out value))
                    allDescendants = (bool)value;

                string objectName = null;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.Name, out value))
                    objectName = value as string;

                string objectDescription = null;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.Description, out value))
                    objectDescription = value as string;

                Guid categoryId = Guid.Empty;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.Category, out value))
                {
                    AFCategory category = value as AFCategory;
                    if (category != null)
                        categoryId = category.ID;
                }

                using (AFSerialProxy proxy = Database.GetProxy())
                {
                    List<AFAttributeValueQuery> outAttributeValueQueries;
                    headers = proxy.FindElementsByAttributeValue(Database, root, objectName, objectDescription, categoryId, allDescendants, valueQuery, currentIndex,
                        sortField, sortOrder, pageSize, returnTotalCount, out totalCount, out outAttributeValueQueries);
                }
            }
            else if (nameReferenceType != null)
            {
                ValidateClientQueryParameters(resolvedParameters.Parameters,
                    AFSearchFilter.Root, AFSearchFilter.ReferenceType, AFSearchFilter.Sandbox, AFSearchFilter.SortField, AFSearchFilter.SortOrder);

                // Without a Root parameter the search runs over the whole database at the
                // database's QueryDate. A Root switches the search to that element and its
                // QueryDate.
                AFObject root = Database;
                AFTime queryDate = Database.QueryDate;
                dcElementCollections mode = dcElementCollections.DatabaseElementsByReferenceType;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.Root, out value) && value is AFElement)
                {
                    AFElement @in = value as AFElement;
                    root = @in;
                    // The Root parameter is used here only when it is an AFElement.
                    queryDate = @in.QueryDate;

                    mode = dcElementCollections.ElementsByReferenceType;
                }

                using (AFSerialProxy proxy = Database.GetProxy())
                {
                    bool dummy;
                    DateTime dummy2;
                    headers = proxy.GetElementList(mode, root, nameReferenceType, queryDate, DateTime.MinValue, null, currentIndex,
                        sortField, sortOrder, pageSize, returnTotalCount, out dummy, out dummy2, out totalCount);
                }
            }
            else if (resolvedParameters.ContainsParameter(AFSearchFilter.CategoryName) ||
                     resolvedParameters.ContainsParameter(AFSearchFilter.TemplateName))
            {
                ValidateClientQueryParameters(resolvedParameters.Parameters,
                    AFSearchFilter.Root, AFSearchFilter.AllDescendants, AFSearchFilter.CategoryName, AFSearchFilter.TemplateName, AFSearchFilter.Sandbox,
                    AFSearchFilter.SortField, AFSearchFilter.SortOrder);

                AFElement root = null;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.Root, out value))
                    root = value as AFElement;

                bool allDescendants = true;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.AllDescendants, out value))
                    allDescendants = (bool)value;

                AFSearchFilter queryFilter = AFSearchFilter.None;
                AFSearchField queryField = AFSearchField.Name;
                string queryValue = null;

                // When both CategoryName and TemplateName are present, CategoryName is used.
                // TemplateName then fails the loop below as an unsupported extra filter.
                if (resolvedParameters.TryGetParameter(AFSearchFilter.CategoryName, out value))
                {
                    queryFilter = AFSearchFilter.CategoryName;
                    queryField = AFSearchField.Categories;
                    queryValue = value as string;
                }
                else if (resolvedParameters.TryGetParameter(AFSearchFilter.TemplateName, out value))
                {
                    queryFilter = AFSearchFilter.TemplateName;
                    queryField = AFSearchField.Template;
                    queryValue = value as string;
                }

                // The proxy call searches a single name field. Every filter other than scope and
                // sort settings must be the one chosen above, or NotSupportedException is thrown.
                foreach (var filter in resolvedParameters.Parameters.Keys)
                {
                    switch (filter)
                    {
                        case AFSearchFilter.AllDescendants:
                        case AFSearchFilter.Root:
                        case AFSearchFilter.Sandbox:
                        case AFSearchFilter.SortField:
                        case AFSearchFilter.SortOrder:
                            break;
                        default:
                            if (filter != queryFilter)
                            {
                                throw new NotSupportedException(
                                    AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_TOO_COMPLEX_FILTER, filter));
                            }
                            break;
                    }
                }
               
                using (AFSerialProxy proxy = Database.GetProxy())
                {
                    headers = proxy.FindElements(Database, root, false, queryValue, queryField, allDescendants, currentIndex,
                        sortField, sortOrder, pageSize, returnTotalCount, out totalCount);
                }
            }
            else
            {
                ValidateClientQueryParameters(resolvedParameters.Parameters,
                    AFSearchFilter.Root, AFSearchFilter.AllDescendants, AFSearchFilter.Name, AFSearchFilter.Description,
                    AFSearchFilter.Category, AFSearchFilter.Template, AFSearchFilter.Type, AFSearchFilter.Sandbox,
                    AFSearchFilter.SortField, AFSearchFilter.SortOrder);

                Guid categoryId = Guid.Empty;
                Guid templateId = Guid.Empty;
                AFElementType elementType = AFElementType.Any;

                AFElement root = null;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.Root, out value))
                    root = value as AFElement;

                bool allDescendants = true;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.AllDescendants, out value))
                    allDescendants = (bool)value;

                string objectName = null;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.Name, out value))
                    objectName = value as string;

                string objectDescription = null;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.Description, out value))
                    objectDescription = value as string;

                if (resolvedParameters.TryGetParameter(AFSearchFilter.Category, out value))
                {
                    AFCategory category = value as AFCategory;
                    if (category != null)
                        categoryId = category.ID;
                }

                if (resolvedParameters.TryGetParameter(AFSearchFilter.Template, out value))
                {
                    AFElementTemplate template = value as AFElementTemplate;
                    if (template != null)
                        templateId = template.ID;
                }

                if (resolvedParameters.TryGetParameter(AFSearchFilter.Type, out value))
                {
                    elementType = (AFElementType)value;
                    // Only the listed element types are passed to the server. Any other cast
                    // value, for example an undefined enum number, causes an ArgumentException.
                    switch (elementType)
                    {
                        case AFElementType.Any:
                        case AFElementType.None:
                        case AFElementType.Other:
                        case AFElementType.Node:
                        case AFElementType.Measurement:
                        case AFElementType.Flow:
                        case AFElementType.Transfer:
                        case AFElementType.Boundary:
                        case AFElementType.PIPoint:
                            break;
                        default:
                            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_ELEMENTTYPE, elementType));
                    }
                    
                }

                using (AFSerialProxy proxy = Database.GetProxy())
                {
                    headers = proxy.AdvancedFindElements(Database, root, objectName, objectDescription, categoryId, templateId, elementType, allDescendants, currentIndex,
                        sortField, sortOrder, pageSize, returnTotalCount, out totalCount);
                }
            }

            // Every client path returns paged results.
            isPaged = true;
            return headers;
        }

        /// <summary>
        /// Used when there are client queries.  Maps a Field token to an object's field so that it can be sorted or filtered as any other value.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        private protected override object ClientMapFieldTokenToValue(IdcObjectHeader header, dcObjectFieldToken token)
        {

            dcElementHeader element = header as dcElementHeader;
            if (element == null || token == null)
                return null;

            object value = null;

            switch (token.AFObjectField)
            {
                case AFObjectField.Categories:
                    // The category string is built together with the element's template, so it can
                    // include categories inherited from the template.
                    value = AFSupport.BuildCategoryString(AFElementTemplate.FindElementTemplate(PISystem, element.PrimaryTemplateID, QueryDate), element.CategoriesString);
                    break;
                case AFObjectField.CreationDate:
                    value = new AFTime(element.CreationDate);
                    break;
                case AFObjectField.Description:
                    value = AFObject.NonNullString(element.Description);
                    break;
                case AFObjectField.ID:
                    value = element.ID;
                    break;
                case AFObjectField.IsAnnotated:
                    value = element.IsAnnotated;
                    break;
                case AFObjectField.ModifyDate:
                    value = new AFTime(element.ModifiedDate);
                    break;
                case AFObjectField.Name:
                    value = AFObject.NonNullString(element.Name);
                    break;
                case AFObjectField.Parent:
                    value = AFObject.NonNullString(AFElement.FindElement(PISystem, element.OwnerID, QueryDate)?.Name);
                    break;
                case AFObjectField.ParentID:
                    value = element.OwnerID;
                    break;
                case AFObjectField.Template:
                    value = AFObject.NonNullString(AFElementTemplate.FindElementTemplate(PISystem, element.PrimaryTemplateID, QueryDate)?.Name);
                    break;
                case AFObjectField.TemplateID:
                    value = element.PrimaryTemplateID;
                    break;
                case AFObjectField.Type:
                    // An element with a template reports its type from that template. If the
                    // template cannot be found, the type is None. Elements without a template use
                    // the type stored in the header.
                    if (element.PrimaryTemplateID != Guid.Empty)
                        value = AFElementTemplate.FindElementTemplate(PISystem, element.PrimaryTemplateID, QueryDate)?.Type ?? AFElementType.None;
                    else value = (AFElementType)element.TypeOfElement;
                    break;

            }

            return value;
        }

        /// <summary>
        /// Used when there are client queries.  Maps a Field token to an object's field so that it can be sorted or filtered as any other value.
        /// </summary>
        /// <param name="item">The AF Element.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        private protected override object ClientMapFieldTokenToValue(AFElement item, dcObjectFieldToken token)
        {

            object value = null;

            switch (token.AFObjectField)
            {
                case AFObjectField.Categories:
                    value = item.CategoriesString;
                    break;
                case AFObjectField.CreationDate:
                    value = item.AFVersion.CreationDate;
                    break;
                case AFObjectField.Description:
                    value = item.Description;
                    break;
                case AFObjectField.ID:
                    value = item.ID;
                    break;
                case AFObjectField.IsAnnotated:
                    value = item.IsAnnotated;
                    break;
                case AFObjectField.ModifyDate:
                    value = item.AFTransactable.ModifyDate;
                    break;
                case AFObjectField.Name:
                    value = item.Name;
                    break;
                case AFObjectField.Parent:
                    value = item.Parent?.Name ?? string.Empty;
                    break;
                case AFObjectField.ParentID:
                    value = item.Parent?.ID ?? Guid.Empty;
                    break;
                case AFObjectField.Template:
                    value = item.Template?.Name ?? string.Empty;
                    break;
                case AFObjectField.TemplateID:
                    value = item.Template?.ID ?? Guid.Empty;
                    break;
                case AFObjectField.Type:
                    value = item.Type;
                    break;
                case AFObjectField.Value:
                    // The value is null when the attribute path is not found on the item.
                    value = AFAttribute.FindAttribute(token.FieldPath, item)?.GetValue();
                    break;

            }

            return value;
        }

        /// <summary>
        /// Takes in a list of attribute value queries to re-evaluate against a list of items and then removes those items
        /// that fail and adjusts the result counts accordingly.
        /// </summary>
        /// <param name="database">AFDatabase to query against.</param>
        /// <param name="drValueQuery">An attribute value query list to evaluate against (dr.Attribute[Vector]).</param>
        /// <param name="items">The item list these are against.</param>
        /// <param name="totalCount">Result Total Count.</param>
        internal static void ClientRemoveInvalidEvaluatedResults(in AFDatabase database, in IList<AFAttributeValueQuery> drValueQuery, ref AFNamedCollectionList<AFElement> items, ref int totalCount)
        {
            // When there are no queries or no items, there is nothing to re-evaluate and
            // totalCount is left unchanged.
            if ((drValueQuery?.Count ?? 0) == 0 || (items?.Count ?? 0) == 0)
                return;

            // A QueryDate at or after AFTime.MaxValue is passed on as null, which means "as of
            // now".
            var queryDate = (database.QueryDate >= AFTime.MaxValue ? (object)null : database.QueryDate);

            IList<Guid> invalidResults;

            using (var search = new AFElementSearch(in database, in drValueQuery))
            {
                search.FullyLoadItems(items);
                IList<AFElement> loadedItems = items;
                invalidResults = search.GetInvalidEvaluatedItemIds(queryDate, in loadedItems);
            }

            // totalCount is reduced by the number of removed items, so it stays consistent with
            // the pruned page.
            totalCount -= invalidResults.Count;

            foreach (Guid id in invalidResults)
            {
                items.Remove(id);
            }
        }
        #region Constructors
        /// <summary>
        /// Constructor for searching the database, or root element, for element search results.
        /// </summary>
        /// <param name="database">Required Database for the archives.</param>
        /// <param name="name">Optional name of the search, defaults to a GUID.</param>
        /// <param name="tokens">The Tokenized Query for the search, such as "Name:A*".</param>
        /// <exception cref="AFInvalidTokenHierarchyException">Thrown when the token hierarchy is invalid because of a missing Parent or Adjacent token.</exception>
        /// <exception cref="AFInvalidSearchTokenTypeException">Thrown when a token is not of the specified type.</exception>
        [Obsolete("Use AFElementSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens) constructor instead.")]
        public AFElementSearch(AFDatabase database, string name, IList<AFSearchToken> tokens)
            : base(database, name, tokens)
        { }
        #endregion

        #region Methods
        /// <summary>
        /// Searches for elements with all parameters specified in the constructor. Results are cached and paged.
        /// </summary>
        /// <param name="startIndex">The zero based starting index, measured by page size, to start at.</param>
        /// <param name="fullLoad">
        /// <para>Whether to completely fill the results with all data rather than being lazy.</para>
        /// <para>If true, a refresh is not called, and the items are fully loaded in place, converting all results.</para>
        /// <para>if false, a refresh is called and all objects are converted to loaded, but not filled, leaving it to fill at call time.</para>
        /// </param>
        /// <param name="pageSize"><para>Number of objects to return, cached based on page size.</para> <para>If zero or less, all objects are returned.</para></param>
        /// <returns>An AFCollection of AFElements or an object derived from AFElement.</returns>
        /// <exception cref="AFInvalidSearchTokenValueException">Thrown when the value of the search token is invalid.</exception>
        [Browsable(false)]
        [Obsolete("This method has been replaced by FindObjects.")]
        public IEnumerable<AFElement> FindElements(int startIndex = 0, bool fullLoad = false, int pageSize = 0)
        {
            return FindObjects(startIndex, fullLoad, pageSize);
        }
        #endregion
    }
}
