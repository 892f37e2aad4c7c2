using System;
using System.Collections.Generic;
using System.ComponentModel;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Asset Element
    /// </summary>
    public partial class AFElement : AFBaseElement, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFVersionable, IComparable<AFElement>
    {
        private enum RelativePathMatch
        {
            None = 0,
            NoMatch,
            System,
            Database
        }

        #region Static Methods

        /// <summary>
        /// Shared body of the attribute-value searches. startIndex and maxCount page the
        /// server-side result, but client-side filtering can leave fewer than maxCount elements in
        /// a page.
        /// </summary>
        private static AFNamedCollectionList<AFElement> FindElementsByAttributeImpl( AFElement searchRoot,
                                                string nameFilter, string descFilter, AFCategory elemCategory,
                                                AFAttributeValueQuery[] valueQuery,
                                                bool searchFullHierarchy,
                                                AFSortField sortField, AFSortOrder sortOrder,
                                                int startIndex, int maxCount, bool returnTotalCount, out int totalCount)
        {
            // maxCount is checked before the value queries are validated, so a zero or negative
            // count fails with ArgumentOutOfRangeException even when the queries are also invalid.
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            // The database is taken from the value queries rather than passed in, so searchRoot is
            // verified against that database after it has been resolved and checked for null or
            // deletion.
            AFDatabase database = AFAttributeValueQuery.Validate(valueQuery);
            AFObject.CheckNullOrDeleted("database", database);
            AFObject.VerifyDatabaseParameter("searchRoot", database, searchRoot);

            List<AFAttributeValueQuery> clientSideVQ;
            dcElementHeader[] result;

            using (AFSerialProxy proxy = database.GetProxy())
            {
                result = proxy.FindElementsByAttributeValue(database, searchRoot,
                        nameFilter, descFilter, (elemCategory != null) ? elemCategory.ID : Guid.Empty, searchFullHierarchy,
                        valueQuery, startIndex, sortField, sortOrder,
                        maxCount, returnTotalCount, out totalCount, out clientSideVQ);
            }

            // With no search root, the database becomes the owner of the result list, so the list
            // always has a non-null owner.
            AFNamedCollectionList<AFElement> ret = new AFNamedCollectionList<AFElement>(
                        AFIdentity.SearchResult, AFCollectionType.NamedCollection, searchRoot ?? (AFObject) database, result);

            // Remove elements that do not meet the value query conditions evaluated on the client
            IList<AFAttributeValueQuery> clientSideQueries = clientSideVQ;
            // The server may hand back value-query conditions it could not evaluate; those are
            // applied here, so elements failing them are dropped from ret and totalCount is
            // adjusted to match. Skipping this call would return elements that do not meet the
            // requested values.
            AFElementSearch.ClientRemoveInvalidEvaluatedResults(in database, in clientSideQueries, ref ret, ref totalCount);

            // The total count is only reported when the caller asked for it; otherwise the out
            // value is always 0, whatever the server or the client-side filtering produced.
            if (!returnTotalCount)
                totalCount = 0;

            return ret;
        }

        /// <summary>
        /// Queries an AF database for elements that have a referenced category.
        /// </summary>
        /// <param name="database">The AF database.  Cannot be null.</param>
        /// <param name="searchRoot">The search root.  If null, will default to searchRoot parameter of "*".</param>
        /// <param name="refCategory">Reference category. May be null.</param>
        /// <param name="searchFullHierarchy">Search full hierarchy. Set to true to search for all child elements in a branch
        /// or false to search only the child elements at the root. If searchRoot is set to '*', this will search all the elements
        /// in the database.</param>
        /// <param name="sortField">How results should be sorted.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <returns>A collection of AFElement objects if the query succeeds.</returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFElementSearch' class using the 'Root' and 'Category' filters.")]
        public static AFNamedCollectionList<AFElement> FindElementsByCategory(AFDatabase database, AFElement searchRoot,
                                                                        AFCategory refCategory,
                                                                        bool searchFullHierarchy,
                                                                        AFSortField sortField, AFSortOrder sortOrder,
                                                                        int maxCount)
        {
            // A category is matched by name through the Categories search field, so a null
            // category passes a null filter. This overload starts at index 0 and discards the
            // total count.
            return FindElementsImpl(database, searchRoot, (refCategory != null) ? refCategory.Name : null, AFSearchField.Categories,
                    searchFullHierarchy, sortField, sortOrder, 0, maxCount, false, out int returnedTotalCount);
        }

        /// <summary>
        /// Queries an AF database for elements that have a referenced category.
        /// </summary>
        /// <param name="database">The AF database.  Cannot be null.</param>
        /// <param name="searchRoot">The search root.  If null, will default to searchRoot parameter of "*".</param>
        /// <param name="category">Reference category. May be null.</param>
        /// <param name="searchFullHierarchy">Search full hierarchy.</param>
        /// <param name="sortField">How results should be sorted.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="startIndex">The start of the query.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <param name="totalCount">Total number of results.</param>
        /// <returns>A collection of AFElement objects if the query succeeds.</returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFElementSearch' class using the 'Root' and 'Category' filters.")]
        public static AFNamedCollectionList<AFElement> FindElementsByCategory(AFDatabase database, AFElement searchRoot,
                                                                        AFCategory category,
                                                                        bool searchFullHierarchy,
                                                                        AFSortField sortField, AFSortOrder sortOrder,
                                                                        int startIndex, int maxCount, out int totalCount)
        {
            return FindElementsImpl(database, searchRoot, (category != null) ? category.Name : null, AFSearchField.Categories,
                    searchFullHierarchy, sortField, sortOrder, startIndex, maxCount, true, out totalCount);
        }

        /// <summary>
        /// Queries an AF database for elements whose search field (name, description, categories,
        /// template...) matches the query.
        /// </summary>
        /// <param name="database">The AF database.  Cannot be null.</param>
        /// <param name="searchRoot">The search root, or null for the root elements.</param>
        /// <param name="query">The text the field is matched with; * and ? are wildcards.</param>
        /// <param name="searchField">The field that is matched.</param>
        /// <param name="searchFullHierarchy">Search below the children as well.</param>
        /// <param name="sortField">How results should be sorted.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <returns>A collection of AFElement objects if the query succeeds.</returns>
        public static AFNamedCollectionList<AFElement> FindElements(AFDatabase database, AFElement searchRoot,
                                                                    string query, AFSearchField searchField,
                                                                    bool searchFullHierarchy,
                                                                    AFSortField sortField, AFSortOrder sortOrder,
                                                                    int maxCount)
        {
            return FindElementsImpl(database, searchRoot, query, searchField,
                    searchFullHierarchy, sortField, sortOrder, 0, maxCount, false, out int returnedTotalCount);
        }

        /// <summary>
        /// Queries an AF database for elements whose search field matches the query, one page at
        /// a time.
        /// </summary>
        /// <param name="database">The AF database.  Cannot be null.</param>
        /// <param name="searchRoot">The search root, or null for the root elements.</param>
        /// <param name="query">The text the field is matched with; * and ? are wildcards.</param>
        /// <param name="searchField">The field that is matched.</param>
        /// <param name="searchFullHierarchy">Search below the children as well.</param>
        /// <param name="sortField">How results should be sorted.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="startIndex">The start of the query.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <param name="totalCount">Total number of results.</param>
        /// <returns>A collection of AFElement objects if the query succeeds.</returns>
        public static AFNamedCollectionList<AFElement> FindElements(AFDatabase database, AFElement searchRoot,
                                                                    string query, AFSearchField searchField,
                                                                    bool searchFullHierarchy,
                                                                    AFSortField sortField, AFSortOrder sortOrder,
                                                                    int startIndex, int maxCount, out int totalCount)
        {
            return FindElementsImpl(database, searchRoot, query, searchField,
                    searchFullHierarchy, sortField, sortOrder, startIndex, maxCount, true, out totalCount);
        }

        /// <summary>
        /// Queries an AF database for elements that meet search filters.
        /// </summary>
        /// <param name="database">The AF database.  When null, the root will be used to find the database.</param>
        /// <param name="searchRoot">The search root.</param>
        /// <param name="nameFilter">The name filter.</param>
        /// <param name="elemCategory">The category.</param>
        /// <param name="elemTemplate">The template.</param>
        /// <param name="elemType">The type.</param>
        /// <param name="searchFullHierarchy">Search full hierarchy. Set to true to search for all child elements in a branch
        /// or false to search only the child elements at the root. If searchRoot is set to '*', this will search all the elements
        /// in the database.</param>
        /// <param name="sortField">How results should be sorted.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <returns>A collection of AFElement objects if the query succeeds.</returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFElementSearch' class using the 'Root', 'Name', 'Category', 'Template', and 'Type' filters.")]
        public static AFNamedCollectionList<AFElement> FindElements(AFDatabase database, AFElement searchRoot,
                                                                    string nameFilter,
                                                                    AFCategory elemCategory,
                                                                    AFElementTemplate elemTemplate,
                                                                    AFElementType elemType,
                                                                    bool searchFullHierarchy,
                                                                    AFSortField sortField, AFSortOrder sortOrder,
                                                                    int maxCount)
        {
            return FindElementsImpl(database, searchRoot, nameFilter, null, elemCategory, elemTemplate, elemType,
                    searchFullHierarchy, sortField, sortOrder, 0, maxCount, false, out int returnedTotalCount);
        }

        /// <summary>
        /// Queries an AF database for elements that meet search filters.
        /// </summary>
        /// <param name="database">The AF database.  When null, the root will be used to find the database.</param>
        /// <param name="searchRoot">The search root.</param>
        /// <param name="nameFilter">The name filter.</param>
        /// <param name="descriptionFilter">The description filter.</param>
        /// <param name="elemCategory">The category.</param>
        /// <param name="elemTemplate">The template.</param>
        /// <param name="elemType">The type.</param>
        /// <param name="searchFullHierarchy">Search full hierarchy. Set to true to search for all child elements in a branch
        /// or false to search only the child elements at the root. If searchRoot is set to '*', this will search all the elements
        /// in the database.</param>
        /// <param name="sortField">How results should be sorted.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <returns>A collection of AFElement objects if the query succeeds.</returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFElementSearch' class using the 'Root', 'Name', 'Description', 'Category', 'Template', and 'Type' filters.")]
        public static AFNamedCollectionList<AFElement> FindElements(AFDatabase database, AFElement searchRoot,
                                                                    string nameFilter, string descriptionFilter,
                                                                    AFCategory elemCategory,
                                                                    AFElementTemplate elemTemplate,
                                                                    AFElementType elemType,
                                                                    bool searchFullHierarchy,
                                                                    AFSortField sortField, AFSortOrder sortOrder,
                                                                    int maxCount)
        {
            return FindElementsImpl(database, searchRoot, nameFilter, descriptionFilter, elemCategory, elemTemplate, elemType,
                    searchFullHierarchy, sortField, sortOrder, 0, maxCount, false, out int returnedTotalCount);
        }

        /// <summary>
        /// Queries an AF database for elements that meet search filters.
        /// </summary>
        /// <param name="database">The AF database.  When null, the root will be used to find the database.</param>
        /// <param name="searchRoot">The search root.</param>
        /// <param name="nameFilter">The name filter.</param>
        /// <param name="elemCategory">The category.</param>
        /// <param name="elemTemplate">The template.</param>
        /// <param name="elemType">The type.</param>
        /// <param name="searchFullHierarchy">Search full hierarchy. Set to true to search for all child elements in a branch
        /// or false to search only the child elements at the root. If searchRoot is set to '*', this will search all the elements
        /// in the database.</param>
        /// <param name="sortField">How results should be sorted.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="startIndex">The start of the query.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <param name="totalCount">Total number of results.</param>
        /// <returns>A collection of AFElement objects if the query succeeds.</returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFElementSearch' class using the 'Root', 'Name', 'Category', 'Template', and 'Type' filters.")]
        public static AFNamedCollectionList<AFElement> FindElements(AFDatabase database, AFElement searchRoot,
                                                                    string nameFilter,
                                                                    AFCategory elemCategory,
                                                                    AFElementTemplate elemTemplate,
                                                                    AFElementType elemType,
                                                                    bool searchFullHierarchy,
                                                                    AFSortField sortField, AFSortOrder sortOrder,
                                                                    int startIndex, int maxCount, out int totalCount)
        {
            return FindElementsImpl(database, searchRoot, nameFilter, null, elemCategory, elemTemplate, elemType,
                    searchFullHierarchy, sortField, sortOrder, startIndex, maxCount, true, out totalCount);
        }

        /// <summary>
        /// Queries an AF database for elements that meet search filters.
        /// </summary>
        /// <param name="database">The AF database.  When null, the root will be used to find the database.</param>
        /// <param name="searchRoot">The search root.</param>
        /// <param name="nameFilter">The name filter.</param>
        /// <param name="descriptionFilter">The description filter.</param>
        /// <param name="elemCategory">The category.</param>
        /// <param name="elemTemplate">The template.</param>
        /// <param name="elemType">The type.</param>
        /// <param name="searchFullHierarchy">Search full hierarchy. Set to true to search for all child elements in a branch
        /// or false to search only the child elements at the root. If searchRoot is set to '*', this will search all the elements
        /// in the database.</param>
        /// <param name="sortField">How results should be sorted.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="startIndex">The start of the query.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <param name="totalCount">Total number of results.</param>
        /// <returns>A collection of AFElement objects if the query succeeds.</returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFElementSearch' class using the 'Root', 'Name', 'Description', 'Category', 'Template', and 'Type' filters.")]
        public static AFNamedCollectionList<AFElement> FindElements(AFDatabase database, AFElement searchRoot,
                                                                    string nameFilter, string descriptionFilter,
                                                                    AFCategory elemCategory,
                                                                    AFElementTemplate elemTemplate,
                                                                    AFElementType elemType,
                                                                    bool searchFullHierarchy,
                                                                    AFSortField sortField, AFSortOrder sortOrder,
                                                                    int startIndex, int maxCount, out int totalCount)
        {
            return FindElementsImpl(database, searchRoot, nameFilter, descriptionFilter, elemCategory, elemTemplate, elemType,
                    searchFullHierarchy, sortField, sortOrder, startIndex, maxCount, true, out totalCount);
        }

        /// <summary>
        /// Shared body of the searches on one field (such as Categories): the query is matched
        /// against that field of the elements below searchRoot.
        /// </summary>
        private static AFNamedCollectionList<AFElement> FindElementsImpl(AFDatabase database, AFElement searchRoot,
                                                string query, AFSearchField searchField,
                                                bool searchFullHierarchy,
                                                AFSortField sortField, AFSortOrder sortOrder,
                                                int startIndex, int maxCount, bool returnTotalCount, out int totalCount)
        {
            AFObject.CheckNullOrDeleted("database", database);
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            AFObject.VerifyDatabaseParameter("searchRoot", database, searchRoot);

            dcElementHeader[] result;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                result = proxy.FindElements(database, searchRoot, false, query, searchField, searchFullHierarchy,
                    startIndex, sortField, sortOrder, maxCount, returnTotalCount, out totalCount);
            }

            return new AFNamedCollectionList<AFElement>(AFIdentity.SearchResult, AFCollectionType.NamedCollection,
                    searchRoot ?? (AFObject) database, result);
        }

        /// <summary>
        /// Shared body of the name, description, category, template and type searches. The database
        /// must not be null or deleted, and searchRoot, elemCategory and elemTemplate, when given,
        /// must belong to that database.
        /// </summary>
        private static AFNamedCollectionList<AFElement> FindElementsImpl(AFDatabase database, AFElement searchRoot,
                                                string nameFilter, string descFilter, AFCategory elemCategory,
                                                AFElementTemplate elemTemplate, AFElementType elemType,
                                                bool searchFullHierarchy,
                                                AFSortField sortField, AFSortOrder sortOrder,
                                                int startIndex, int maxCount, bool returnTotalCount, out int totalCount)
        {
            AFObject.CheckNullOrDeleted("database", database);
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            AFObject.VerifyDatabaseParameter("searchRoot", database, searchRoot);
            AFObject.VerifyDatabaseParameter("elemCategory", database, elemCategory);
            AFObject.VerifyDatabaseParameter("elemTemplate", database, elemTemplate);
            // Only the listed element types are accepted; any other value, such as an undefined
            // cast integer, is rejected with ArgumentException before the server is contacted.
            if (elemType != AFElementType.Any && elemType != AFElementType.None &&
                elemType != AFElementType.Other && elemType != AFElementType.Node &&
                elemType != AFElementType.Measurement && elemType != AFElementType.Flow &&
                elemType != AFElementType.Transfer && elemType != AFElementType.Boundary && elemType != AFElementType.PIPoint)
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_ELEMENTTYPE, elemType), "elemType");

            dcElementHeader[] result;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                // A null category or template is sent as Guid.Empty, which leaves that filter off.
                result = proxy.AdvancedFindElements(database, searchRoot, nameFilter, descFilter,
                    (elemCategory != null) ? elemCategory.ID : Guid.Empty, (elemTemplate != null) ? elemTemplate.ID : Guid.Empty, elemType,
                    searchFullHierarchy, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out totalCount);
            }

            return new AFNamedCollectionList<AFElement>(AFIdentity.SearchResult, AFCollectionType.NamedCollection,
                    searchRoot ?? (AFObject) database, result);
        }
        #endregion

        #region Instance Methods

        /// <summary>
        /// Gets the children of this element.
        /// </summary>
        /// <param name="sortField">How results should be sorted.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <returns>A collection of AFElement objects if the query succeeds.</returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFElementSearch' class using the 'Root' filter.")]
        public AFNamedCollectionList<AFElement> GetElements(AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            // Always returns the first page, starting at index 0.
            return GetElements(sortField, sortOrder, 0, maxCount, out int returnedTotalCount);
        }

        /// <summary>
        /// Gets the children of this element.
        /// </summary>
        /// <param name="sortField">How results should be sorted.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="startIndex">The start of the query.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <param name="totalCount">Total number of results.</param>
        /// <returns>A collection of AFElement objects if the query succeeds.</returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFElementSearch' class using the 'Root' filter.")]
        public AFNamedCollectionList<AFElement> GetElements(AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount, out int totalCount)
        {
            // maxCount must be positive; startIndex is passed to the server unchecked.
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            dcElementHeader[] result;
            using (AFSerialProxy proxy = GetProxy())
            {
                // Unlike the search methods, this always asks the server for the total count and
                // passes it straight to the caller. The children are read as of this element's
                // QueryDate.
                result = proxy.GetElementList(dcElementCollections.ContainedElements, this, null, QueryDate, DateTime.MinValue, null,
                                        startIndex, sortField, sortOrder, maxCount, true, out bool totalTrimmed, out DateTime clientCachedTime, out totalCount);
            }

            return new AFNamedCollectionList<AFElement>(AFIdentity.SearchResult, AFCollectionType.NamedCollection, this, result);
        }

        /// <summary>
        /// Query the associated <see cref="AFEventFrame">AFEventFrames</see> for this <see cref="AFElement">AFElement</see>.
        /// </summary>
        /// <param name="searchMode">The search mode.</param>
        /// <param name="startTime">The start time of the search window. If you are searching <see cref="AFSearchMode.Forward"/>,
        /// then the endTime should be latest of the times.</param>
        /// <param name="endTime">The end time of the search window. If you are searching
        /// <see cref="AFSearchMode.Forward"/> the then the endTime should be latest of the times.</param>
        /// <param name="nameFilter">Only include results that match the wildcard. Wildcard matching supports '*', which
        /// matches multiple characters. Set to null to have no filter on name.</param>
        /// <param name="elemCategory">Only include results that reference this <see cref="AFCategory">AFCategory</see>.
        /// Set to null to have no filter on category.</param>
        /// <param name="elemTemplate">Only include results that reference this <see cref="AFElementTemplate">AFElementTemplate</see>.
        /// Set to null to have no filter on element template.</param>
        /// <param name="sortField">How results should be sorted.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="startIndex">The start of the query.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <returns>A collection of AFEventFrame objects if the query succeeds.</returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFEventFrameSearch' class using the 'Element', 'Start', 'End', 'Name', 'Category', and 'Template' filters.")]
        public AFNamedCollectionList<AFEventFrame> GetEventFrames(AFSearchMode searchMode,
                                                    object startTime, object endTime,
                                                    string nameFilter,
                                                    AFCategory elemCategory, AFElementTemplate elemTemplate,
                                                    AFSortField sortField, AFSortOrder sortOrder,
                                                    int startIndex, int maxCount)
        {
            // The search mode is checked against the PI system first, so an unsupported mode fails
            // before maxCount or the filters are checked.
            AFObject.CheckSearchMode(PISystem, searchMode);
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            AFObject.VerifyDatabaseParameter("elemCategory", Database, elemCategory);
            AFObject.VerifyDatabaseParameter("elemTemplate", Database, elemTemplate);

            // Both times are resolved relative to this element's query date, so relative time
            // strings depend on the version being viewed.
            AFTime t0 = AFTime.ResolveTime(startTime, AFVersion.GetQueryDate(this));
            AFTime t1 = AFTime.ResolveTime(endTime, AFVersion.GetQueryDate(this));
            // An equal start and end is allowed; only an end earlier than the start is rejected.
            // The error names endTime.
            if (t0 > t1)
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_ENDTIME, endTime, startTime), "endTime");

            dcEventFrameHeader[] result;
            using (AFSerialProxy proxy = GetProxy())
            {
                result = proxy.FindEventFramesByTime(Database, this, true, searchMode,
                                            t0.UtcTime, t1.UtcTime, nameFilter, null, (elemCategory != null) ? elemCategory.ID : Guid.Empty,
                                            (elemTemplate != null) ? elemTemplate.ID : Guid.Empty,
                                            Guid.Empty, null, startIndex, sortField, sortOrder, maxCount);
            }

            // Event frames are owned by the database, not by this element, even though the search
            // is limited to this element.
            return new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrameSearchResult, AFCollectionType.NamedCollection, Database, result);
        }

        /// <summary>
        /// Query the associated <see cref="AFEventFrame">AFEventFrames</see> for this <see cref="AFElement">AFElement</see>.
        /// </summary>
        /// <param name="startTime">Defines the starting time which is used to determine the starting <see cref="AFEventFrame">AFEventFrame</see>
        /// when the searchMode parameter is equal to <see cref="AFEventFrameSearchMode">AFEventFrameSearchMode</see></param>
        /// <param name="startIndex">The start of the query.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <param name="searchMode">The search mode.</param>
        /// <param name="nameFilter">Only include results that match the wildcard. Wildcard matching supports '*', which
        /// matches multiple characters. Set to null to have no filter on name.</param>
        /// <param name="elemCategory">Only include results that reference this <see cref="AFCategory">AFCategory</see>.
        /// Set to null to have no filter on category.</param>
        /// <param name="elemTemplate">Only include results that reference this <see cref="AFElementTemplate">AFElementTemplate</see>.
        /// Set to null to have no filter on element template.</param>
        /// <returns>A collection of AFEventFrame objects if the query succeeds.</returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFEventFrameSearch' class using the 'Element', 'Start', 'End', 'Name', 'Category', and 'Template' filters.")]
        public AFNamedCollectionList<AFEventFrame> GetEventFrames(object startTime, int startIndex, int maxCount, AFEventFrameSearchMode searchMode,
                                                    string nameFilter, AFCategory elemCategory, AFElementTemplate elemTemplate)
        {
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            AFObject.VerifyDatabaseParameter("elemCategory", Database, elemCategory);
            AFObject.VerifyDatabaseParameter("elemTemplate", Database, elemTemplate);

            AFTime t0, t1;
            AFSortField resultSortField;
            AFSortOrder desiredSortOrder;
            AFSearchMode resultSearchMode;

            // The window, sort field, sort order and plain search mode are all derived from the
            // start time and the event-frame search mode, so this overload takes no sort arguments
            // from the caller.
            AFEventFrame.ResolveSearchMode(this.PISystem, startTime, searchMode, AFVersion.GetQueryDate(this), out t0, out t1, out resultSortField, out desiredSortOrder, out resultSearchMode);

            dcEventFrameHeader[] result;
            using (AFSerialProxy proxy = GetProxy())
            {
                result = proxy.FindEventFramesByTime(Database, this, true, resultSearchMode,
                                            t0.UtcTime, t1.UtcTime, nameFilter, null, (elemCategory != null) ? elemCategory.ID : Guid.Empty,
                                            (elemTemplate != null) ? elemTemplate.ID : Guid.Empty,
                                            Guid.Empty, null, startIndex, resultSortField, desiredSortOrder, maxCount);
            }

            return new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrameSearchResult, AFCollectionType.NamedCollection, Database, result);
        }

        /// <summary>
        ///  Gets the AF analyses associated with this element.
        /// </summary>
        /// <param name="sortField">How results should be sorted.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <param name="maxCount">Maximum results to return.</param>
        /// <returns>A collection of AFAnalysis objects that are paired with this element.</returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFAnalysisSearch' class using the 'Target' filter.")]
        public AFNamedCollectionList<AFAnalysis> GetAnalyses(AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            // This passes straight to AFAnalysis.FindAnalyses, so maxCount is not checked here.
            return AFAnalysis.FindAnalyses(this, sortField, sortOrder, maxCount);
        }
        #endregion
    }
}
