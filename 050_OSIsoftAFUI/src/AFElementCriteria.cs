using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Criteria Box for AF Elements
    /// </summary>
    /// <remarks>
    /// The search criteria framework has built in persistence.  
    /// The criteria object can be stored for later retrieval or for passing to another instance of the same search criteria box.
    /// See below for the following methods that help with persisting the criteria information.
    /// 
    /// SaveCriteria
    /// RestoreCriteria
    /// PersistedDataExists
    /// </remarks>
    public partial class AFElementCriteria : AFBaseSearchCriteria, IElementAttributeParent
    {
        /// <summary>
        /// Construct a new instance of the AFElementCriteria class.
        /// </summary>
        public AFElementCriteria()
        {
            Version = 1;
        }

        /// <summary>
        /// Construct a new instance of the AFElementCriteria class with the given database.
        /// </summary>
        /// <param name="database">The AFDatabase object within which to search.</param>
        public AFElementCriteria(AFDatabase database)
            : base(database)
        {
            Database = database;
        }

        /// <summary>
        /// Construct a new instance of the AFElementCriteria class with the given database.
        /// </summary>
        /// <param name="database">The AFDatabase object within which to search.</param>
        /// <param name="searchFullHierarchy">Indicates whether the full hierarchy is searched.</param>
        public AFElementCriteria(AFDatabase database, bool searchFullHierarchy)
            : base(database)
        {
            Database = database;
            SearchFullHierarchy = searchFullHierarchy;
        }

        /// <summary>
        /// Clone this instance of the AFElementCriteria class.
        /// </summary>
        public AFElementCriteria Clone()
        {
            // MemberwiseClone copies fields shallowly, so reference members would be shared with
            // this instance. DeepCopy then rebuilds the parts that must not be shared.
            AFElementCriteria clone = MemberwiseClone() as AFElementCriteria;
            DeepCopy(clone);
            return clone;
        }

        /// <summary>
        /// Returns the query string for the given AFElementCriteria object.
        /// </summary>
        /// <param name="criteria">The AFElementCriteria object from which to generate the query string.</param>
        /// <returns>The query string for the specified criterion.</returns>
        static public string GetQueryString(AFElementCriteria criteria)
        {
            return AFAdvancedSearchCtrl.GetQueryString(criteria);
        }

        /// <summary>
        /// Returns the AFElementCriteria object parsed from the specified query string.
        /// </summary>
        /// <param name="query">The query string from which to parse the AFElementCriteria object.</param>
        /// <returns>The AFElementCriteria object specified by the input query string.</returns>
        static public AFElementCriteria GetElementCriteria(string query)
        {
            return AFAdvancedSearchCtrl.GetElementCriteria(query);
        }

        /// <summary>
        /// The AF identity to use for an AF search.  It determines what type of object will be returned from the AF search.
        /// </summary>
        /// <remarks>
        /// The value will be ignored in QuickSearch Mode.
        /// </remarks>
        public override AFIdentity SearchAFIdentity
        {
            get { return AFIdentity.Element; }
        }

        /// <summary>
        /// The element or database that the search is performed within.
        /// </summary>
        public override object Parent
        {
            get
            {
                AFElement elementParent = GetRootElement();
                if (elementParent != null)
                    return elementParent;
                // Falls back to the event frame only when no root element resolves. The result can
                // therefore be null when neither is set.
                return AFEventFrameParent;
            }
        }

        /// <summary>
        /// Performs deep copy of AFElementCriteria.
        /// </summary>
        /// <param name="clone">An AFElementCriteria object.</param>
        protected override void DeepCopy(object clone)
        {
            base.DeepCopy(clone);
            AFElementCriteria obj = clone as AFElementCriteria;
            if (obj != null)
            {
                if (!string.IsNullOrEmpty(AttributeColumns))
                {
                    // The column list is rebuilt from the AttributeColumns string, so the clone
                    // gets its own list. When that string is null or empty, the clone keeps the
                    // same list reference as the original.
                    obj.AttributeColumnList = ElementAttributeColumnList.RestoreElementAttributeColumnList(AttributeColumns);
                }
            }
        }

        /// <summary>
        /// Gets or sets the AttributeColumnList.
        /// </summary>
        public ElementAttributeColumnList AttributeColumnList
        {
            get
            {
                return mAttributeColumnList;
            }

            set
            {
                mAttributeColumnList = value;
            }
        }

        /// <summary>
        /// Select the Attribute columns based on the AttributeColumns string.
        /// </summary>
        public ElementAttributeColumnList GetAttributeColumnList()
        {
            // Returns an empty list when there is no column string, even if AttributeColumnList
            // holds entries.
            if (string.IsNullOrEmpty(AttributeColumns))
            {
                return new ElementAttributeColumnList();
            }
            // A populated in-memory list takes precedence over parsing the string again. An empty
            // list is treated as absent.
            if (AttributeColumnList != null && AttributeColumnList.Count > 0)
            {
                return AttributeColumnList;
            }
            return ElementAttributeColumnList.RestoreElementAttributeColumnList(AttributeColumns);
        }

        /// <summary>
        /// Gets or sets the Attribute columns string.
        /// </summary>
        public string AttributeColumns
        {
            get
            {
                return mAttributeColumns;
            }

            set
            {
                mAttributeColumns = value;
            }
        }

        /// <summary>
        /// This function will handle processing page request from AFGridViewPage control
        /// </summary>
        /// <param name="window">The window which will be the parent of any message dialog boxes.</param>
        /// <param name="activeLink">The actual link clicked: appopriate enums are BottomNextPageLinkLabel or TopNextPageLinkLabel</param>
        /// <param name="startingIndex">unadjusted index</param>
        override public IAFList UpdatePage(IWin32Window window, string activeLink, out int startingIndex)
        {
            IAFList innerObjects = null;
            // The page helper returns a negative index when the clicked link gives no valid page.
            // In that case nothing is searched and null is returned.
            startingIndex = AFGridViewPageRow.GetStartingIndex(window, activeLink, StartingIndex, MaximumQueryCount, TotalCount, ForceShowOfNext);

            if (0 <= startingIndex)
            {
                // StartingIndex must be stored before the Find methods are called, because they
                // all read it rather than taking a parameter.
                StartingIndex = startingIndex;
                // The order of this chain decides which search runs. The SearchBy setters keep
                // only one flag true, but the fields are protected and can be set directly. If
                // several are set, instantiated elements win, then reference type, category,
                // template, attributes and layer.
                if (SearchForInstantiatedElements)
                {
                    innerObjects = FindInstantiatedElements();
                }
                else if (SearchByReferenceType)
                {
                    innerObjects = FindElementsByReferenceType();
                }
                else if (SearchByCategory)
                {
                    innerObjects = FindElementsByCategory();
                }
                else if (SearchByTemplate)
                {
                    innerObjects = FindElementsByTemplate();
                }
                else if (SearchByAttributes)
                {
                    innerObjects = FindElementsByAttribute();
                }
                else if (SearchByLayer)
                {
                    innerObjects = FindElementsByLayer();
                }
                else
                {
                    // When no SearchBy flag is set, the page repeats whichever general search ran
                    // last: full query or quick search.
                    if (QuickSearchUsed == false)
                        innerObjects = Find();
                    else
                        innerObjects = QuickSearch();
                }
            }
            return innerObjects;
        }

        /// <summary>
        /// Perform the QuickSearch action
        /// </summary>
        public override IAFList QuickSearch()
        {
            IAFList innerObjects = null;
            try
            {
                if (DatabaseDependentObjectFailed())
                    return innerObjects;

                AFElement parent = GetRootElement();
                AFCategory category = ElementCategory;
                AFElementTemplate template = ElementTemplate;
                string text = UIOptionNameFilter;
                // The total count is written straight into the backing field through the out
                // parameter.
                innerObjects = AFElement.FindElements(Database, parent, text, TextSearchField, SearchFullHierarchy, SortField, SortOrder, StartingIndex, MaximumQueryCount, out mTotalCount);
            }
            finally
            {
                // This is set in finally, so a failed quick search still marks quick-search mode.
                // Later paging will then repeat the quick search.
                QuickSearchUsed = true;
            }
            return innerObjects;
        }

        /// <summary>
        /// Look at the last quick search string to determine if filters are applied
        /// When a full query string arrives do not do a quick search, but instead a full search
        /// </summary>
        internal OSIsoft.AF.Search.AFElementSearch ElementSearchObject
        {
            get
            {
                IList<AFSearchTokenBase> queryTokens;
                // The last full query is unescaped and stripped of action markers before it is
                // parsed into tokens.
                string query = AFAdvancedSearchCtrl.RemoveEscapeQuotes(LastFullSearchString);

                query = AFCommandAction.StripActionMarkers(query);
                
                // In full hiearchy mode filters do not apply, as the search can be done only on a top element
                if (RootElement == null || !SearchFullHierarchy)
                {
                    // The children-only restriction is added only when no attribute value queries
                    // are set. Value-based searches keep their own scope.
                    if (mAttributeValueQueries == null)
                    {
                        string concat = string.IsNullOrEmpty(query) ? string.Empty : AFCommandAction.CommandsSeparator.ToString();
                        // This puts one token first, joined by the commands separator only when the
                        // query already has text: AllDescendants, the action separator and "False"
                        // (direct children of the root, or top-level elements without one). Being
                        // first, it wins over an AllDescendants the query itself may hold.
                        query = AFSearchFilter.AllDescendants + AFCommandAction.CommandActionSeparator + false.ToString() + concat + query;
                    }
                }
                queryTokens = AFSearch.ParseQueryString(query);
                if (! string.IsNullOrEmpty(UIOptionNameFilter) && null!=queryTokens)
                {
                    if (ApplyTextOptionToNameFilter)
                    {
                        for (int i = 0; i < queryTokens.Count; i++)
                        {
                            // Only Name filter tokens are rewritten, in place, with the UI text
                            // option applied to their value. All other tokens pass through
                            // unchanged. The cast relies on Name tokens being AFSearchFilterToken
                            // instances.
                            if (queryTokens[i].Filter == AFSearchFilter.Name)
                                queryTokens[i] = new AFSearchFilterToken(AFSearchFilter.Name, SearchOptions.ApplySearchOption(((AFSearchFilterToken)queryTokens[i]).Value, TextSearchOption), AFSearchOperator.Equal);
                        }
                    }
                }
                // The search is created with a null name. The parsed tokens carry the whole scope,
                // including any root restriction.
                return new OSIsoft.AF.Search.AFElementSearch(Database, null, queryTokens);
            }
        }
        /// <summary>
        /// Find Elements
        /// </summary>        
        public override IAFList Find()
        {
            AFNamedCollectionList<AFElement> innerObjects = null;

            AFElement rootElement = GetRootElement();
            AFDatabase conditionalDb = rootElement != null ? rootElement.Database : Database;
            try
            {
                if (DatabaseDependentObjectFailed())
                    return innerObjects;

                // Building ElementSearchObject parses the query. Parse errors thrown here are
                // caught below and reported through Status.
                OSIsoft.AF.Search.AFElementSearch search = ElementSearchObject;
                // search for object;
                IEnumerable<AFElement> found = search?.FindObjects(StartingIndex, false, MaximumQueryCount);
                if (found != null)
                {
                    // The total count comes from the search, not from the page. For example, 1,000
                    // matches with a page size of 100 give a TotalCount of 1,000 and 100 items.
                    TotalCount = search.GetTotalCount();
                    innerObjects = new AFNamedCollectionList<AFElement>(Database);
                    innerObjects?.AddRange(System.Linq.Enumerable.Take(found, MaximumQueryCount));
                }
            }
            catch (Exception ex)
            {
                // Errors do not propagate. The caller gets null, and the message is left in
                // Status.
                Status = ex.Message;
            }
            finally
            {
                // A full find always leaves quick-search mode off, whether it succeeds or fails.
                QuickSearchUsed = false;
            }
            return innerObjects;
        }

        internal void UpdateRootWithTransient()
        {
            // This runs only once per transient root. The finally block clears the flag, so later
            // calls leave RootElement alone.
            if (IsTransientRoot == false)
                return;

            try
            {
                // An empty path or an invalid database clears the root rather than keeping a stale
                // one.
                if (string.IsNullOrEmpty(TransientRoot) || !AFHelper.AFValid(Database))
                {
                    RootElement = null;
                    return;
                }

                try
                {
                    AFElement el = AFObject.FindObject(TransientRoot, Database) as AFElement;
                    // The `as` cast yields null when the path resolves to something other than an
                    // element.
                    RootElement = el;
                }
                catch (Exception)
                {
                    // A lookup failure is treated like "not found", and the root is cleared.
                    RootElement = null;
                }
            }
            finally
            {
                IsTransientRoot = false;
            }
        }

        /// <summary>
        /// Returns the root element.
        /// </summary>
        public AFElement GetRootElement()
        {
            AFElement rootElement = null;
            if (IsTransientRoot == false)
            {
                rootElement = RootElement;

                if (rootElement != null)
                {
                    // The stored root can belong to another database after the criteria's Database
                    // changes. It is looked up again by path in the current database.
                    if (!object.Equals(rootElement.Database, Database))
                    {
                        // Need to find the element again using the correct database
                        // but only if the database is not null
                        if (Database != null)
                        {
                            // The path is taken relative to the root's own database, then resolved
                            // in the current one. If no element has that path in the new database,
                            // the result is null.
                            string path = rootElement.GetPath(rootElement.Database);
                            if (!string.IsNullOrEmpty(path))
                            {
                                rootElement = AFObject.FindObject(path, Database) as AFElement;
                            }
                            else
                            {
                                rootElement = null;
                            }
                        }
                        else
                        {
                            // Not anymore a valid parent
                            rootElement = null;
                        }
                    }
                }
            }
            else
            {
                // In transient mode RootElement is ignored, and the root is resolved from the
                // TransientRoot path on every call without changing any state.
                if (string.IsNullOrEmpty(TransientRoot))
                    rootElement = null;
                else
                {
                    try
                    {
                        rootElement = AFObject.FindObject(TransientRoot, Database) as AFElement;
                    }
                    catch (Exception)
                    {
                        // A transient path that cannot be resolved yields a null root instead of
                        // an exception.
                        ;
                    }
                }
            }
            return rootElement;
        }

        /// <summary>
        /// This paging entry checks the flags in a different order from UpdatePage: attributes,
        /// category, template, then reference type. It does not cover layer or instantiated-element
        /// searches.
        /// </summary>
        internal IAFList Find(int startingIndex)
        {
            IAFList innerObjects = null;
            bool quickSearchRan = false;
            AFDatabase conditionalDb = GetRootElement()?.Database ?? Database;
            try
            {
                // A negative index or a failed database check returns null without searching.
                if (startingIndex >= 0 && DatabaseDependentObjectFailed() == false)
                {
                    StartingIndex = startingIndex;
                    if (SearchByAttributes)
                        innerObjects = FindElementsByAttribute();
                    else if (SearchByCategory)
                        innerObjects = FindElementsByCategory();
                    else if (SearchByTemplate)
                        innerObjects = FindElementsByTemplate();
                    else if (SearchByReferenceType)
                        innerObjects = FindElementsByReferenceType();
                    else if (QuickSearchUsed == false)
                        innerObjects = Find();
                    else
                    {
                        quickSearchRan = true;
                        innerObjects = QuickSearch();
                    }
                }
            }
            finally
            {
                // QuickSearchUsed stays true after this call only when QuickSearch ran.
                QuickSearchUsed = quickSearchRan;
            }
            return innerObjects;
        }

        /// <summary>
        /// Find Elements By Attribute
        /// </summary>        
        public IAFList FindElementsByAttribute()
        {
            // Without attribute value queries there is nothing to search, and null is returned
            // before any state changes.
            if (AttributeValueQueries == null || AttributeValueQueries.Length == 0)
                return null;

            AFNamedCollectionList<AFElement> innerObjects = null;
            
            try
            {
                if (DatabaseDependentObjectFailed())
                    return innerObjects;
 
                mAttributeValueQueries = AttributeValueQueries;
                if (mAttributeValueQueries != null && mAttributeValueQueries.Length != 0)
                {
                    string query = AFAdvancedSearchCtrl.RemoveEscapeQuotes(LastFullSearchString);
                    query = AFCommandAction.StripActionMarkers( query);
                    // The attribute search runs the last full query string as is. The queries
                    // array only gates whether it runs.
                    OSIsoft.AF.Search.AFElementSearch search = new OSIsoft.AF.Search.AFElementSearch(Database, null, query);
                    IEnumerable<AFElement> found = search.FindObjects(StartingIndex, false, MaximumQueryCount);
                    // TotalCount holds all matches. The collection holds at most one page.
                    TotalCount = search.GetTotalCount();
                    innerObjects = new AFNamedCollectionList<AFElement>(System.Linq.Enumerable.Take(found, MaximumQueryCount));
                }
            }
            catch (Exception ex)
            {
                Status = ex.Message;
            }
            finally
            {
                QuickSearchUsed = false;
            }
            return innerObjects;
        }

        /// <summary>
        /// Indicates if the root element is a transient root.
        /// </summary>
        /// <remarks>
        /// When cleared the RootElement will be set to the AFElement object.
        /// When set, the RootElement will be set to the AFElement using the TransientRoot value.
        /// </remarks>
        public bool IsTransientRoot
        {
            get
            {
                return mIsTransientRoot;
            }

            set
            {
                mIsTransientRoot = value;
            }
        }

        /// <summary>
        /// Gets or sets the path of the root element used only when IsTransientRoot is set to true.
        /// </summary>
        public string TransientRoot
        {
            get
            {
                return mTransientRoot;
            }

            set
            {
                mTransientRoot = value;
            }
        }

        /// <summary>
        /// The value based query string to be applied during the element search.
        /// </summary>        
        public string ValueQueryString
        {
            get
            {
                return mValueQueryString;
            }

            internal set
            {
                mValueQueryString = value;
            }
        }

        /// <summary>
        /// Returns the list of AFAttributeValueQuery list based on the ValueQueryString.
        /// </summary>        
        public AFAttributeValueQuery[] AttributeValueQueries
        {
            get
            {
                return mAttributeValueQueries;
            }
            set
            {
                mAttributeValueQueries = value;
            }
        }

        /// <summary>
        /// Find Elements By Reference Type.
        /// </summary>
        public IAFList FindElementsByReferenceType()
        {
            AFElement root = GetRootElement();
            // A reference-type search needs both a reference type and a resolvable root element.
            // Otherwise it returns null.
            if (ReferenceType == null || root == null)
                return null;

            // Paths are built against the root's database, so the search runs there even if it
            // differs from Database.
            AFDatabase conditionalDb = root.Database;
            if (conditionalDb == null)
                return null;

            IAFList innerObjects = null;
            try
            {
                if (DatabaseDependentObjectFailed())
                    return innerObjects;
                string sortField = SortField.ToString();
                string sortOrder = SortOrder.ToString();

                // This search is always limited to the root's direct children, whatever
                // SearchFullHierarchy says.
                AFSearchTokenBase[] searchQueries = new[] 
                {
                        new AFSearchFilterToken(AFSearchFilter.Root, root.GetPath(conditionalDb), AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.ReferenceType, ReferenceType.GetPath(conditionalDb), AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.SortField, sortField, AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.SortOrder, sortOrder, AFSearchOperator.Equal),
                        new AFSearchFilterToken(AFSearchFilter.AllDescendants, Boolean.FalseString, AFSearchOperator.Equal),
                };

                using (OSIsoft.AF.Search.AFElementSearch search = new OSIsoft.AF.Search.AFElementSearch(conditionalDb, string.Empty, searchQueries))
                {
                    // The five-minute cache timeout keeps the server-side result set available
                    // while the user pages through it.
                    search.CacheTimeout = TimeSpan.FromMinutes(5.0);
                    // The count is taken before enumeration and stored in the backing field
                    // directly.
                    mTotalCount = search.GetTotalCount();
                    innerObjects = new AFCollectionList<AFElement>(root);
                    // A page size of 0 is passed to FindObjects. The loop below caps the page at
                    // MaximumQueryCount by stopping early.
                    foreach (AFElement element in search.FindObjects(StartingIndex, false, 0))
                    {
                        innerObjects.Add(element);
                        // The break condition assumes MaximumQueryCount is positive. With zero or
                        // less, one element is still added before the loop stops.
                        if (innerObjects.Count >= MaximumQueryCount)
                            break;
                    }
                }
            }
            finally
            {
                QuickSearchUsed = false;
            }

            return innerObjects;
        }
        
        /// <summary>
        /// Find Elements By Template.
        /// </summary>
        public IAFList FindElementsByTemplate()
        {
            // The template's own database takes precedence, so a template from another database is
            // searched where it lives.
            AFDatabase conditionalDb = ElementTemplate != null ? ElementTemplate.Database : Database;
            if (conditionalDb == null)
                return null;

            IAFList innerObjects = null;
            try
            {
                if (DatabaseDependentObjectFailed())
                    return innerObjects;

                // The root falls back from the element to the event frame parent.
                AFObject root = (AFObject)GetRootElement() ?? AFEventFrameParent;
                // With no root and a hierarchy-limited search, the database itself becomes the
                // root, so only top-level elements are searched. With full hierarchy and no root,
                // null is passed and the scope is left to FindElementsByTemplate.
                if (root == null && !SearchFullHierarchy)
                    root = conditionalDb;

                innerObjects = AFElement.FindElementsByTemplate(conditionalDb, root, ElementTemplate, IncludeAllInstantiatedElements, SortField, SortOrder, StartingIndex, MaximumQueryCount, out mTotalCount);
            }
            finally
            {
                QuickSearchUsed = false;
            }
            return innerObjects;
        }

        /// <summary>
        /// Find Elements By Category.
        /// </summary>
        public IAFList FindElementsByCategory()
        {
            AFElement root = GetRootElement();

            // The root's database is preferred, then Database. The category's database is used
            // only when both are null.
            AFDatabase conditionalDb = root?.Database ?? Database;
            if (conditionalDb == null)
                conditionalDb = ElementCategory != null ? ElementCategory.Database : Database;
            if (conditionalDb == null)
                return null;

            IAFList innerObjects = null;
            try
            {
                if (DatabaseDependentObjectFailed())
                    return innerObjects;
                
                // The token search is used when there is a root, or when there is no event frame
                // parent. Only an event frame with no root uses the referenced-elements branch.
                if (root != null || AFEventFrameParent == null)
                {
                    List<AFSearchTokenBase> searchQueries = new List<AFSearchTokenBase>(6);
                    if (root != null)
                    {
                        searchQueries.Add(new AFSearchFilterToken(
                            AFSearchFilter.Root,
                            root.GetPath(conditionalDb),
                            AFSearchOperator.Equal));
                    }

                    // A null category yields a null filter value in this token.
                    searchQueries.Add(new AFSearchFilterToken(
                        AFSearchFilter.Category,
                        ElementCategory?.GetPath(conditionalDb),
                        AFSearchOperator.Equal));

                    searchQueries.Add(new AFSearchFilterToken(
                        AFSearchFilter.AllDescendants,
                        (SearchFullHierarchy && root != null).ToString(),
                        AFSearchOperator.Equal));

                    searchQueries.Add(new AFSearchFilterToken(
                        AFSearchFilter.SortField,
                        SortField.ToString(),
                        AFSearchOperator.Equal));

                    searchQueries.Add(new AFSearchFilterToken(
                        AFSearchFilter.SortOrder,
                        SortOrder.ToString(),
                        AFSearchOperator.Equal));

                    // The search is limited to direct children unless it is a full-hierarchy
                    // search under a specific root. A full-hierarchy search without a root is
                    // still limited to top-level elements.
                    if (!SearchFullHierarchy || root == null)
                    {
                        searchQueries.Add(new AFSearchFilterToken(
                            AFSearchFilter.AllDescendants,
                            Boolean.FalseString,
                            AFSearchOperator.Equal));
                    }

                    using (OSIsoft.AF.Search.AFElementSearch search = new OSIsoft.AF.Search.AFElementSearch(conditionalDb, string.Empty, searchQueries))
                    {
                        search.CacheTimeout = TimeSpan.FromMinutes(5.0);
                        // The collection owner is the root when there is one, otherwise the
                        // database.
                        AFObject parent = root ?? conditionalDb as AFObject;
                        innerObjects = new AFCollectionList<AFElement>(parent);
                        // A page size of 0 here means the loop below enforces MaximumQueryCount.
                        foreach (AFElement element in search.FindObjects(StartingIndex, false, 0))
                        {
                            innerObjects.Add(element);
                            if (innerObjects.Count >= MaximumQueryCount)
                                break;
                        }
                    }
                }
                else
                {
                    if (AFEventFrameParent != null)
                    {
                        // An event frame without child elements leaves the result null, not an
                        // empty list.
                        if (AFEventFrameParent.HasChildElements)
                        {
                            // The referenced elements are not paged or counted. TotalCount is left
                            // unchanged in this branch.
                            if (ElementCategory != null)
                                innerObjects = AFEventFrameParent.ReferencedElements.FilterBy(ElementCategory);
                            else
                                innerObjects = AFEventFrameParent.ReferencedElements;
                        }
                    }
                }

            }
            finally
            {
                QuickSearchUsed = false;
            }
            return innerObjects;
        }

        /// <summary>
        /// Find Elements By layer.
        /// </summary>
        public IAFList FindElementsByLayer()
        {
            // The layer search works only when the root element is an AFModel. Any other root
            // returns null.
            AFModel theModel = GetRootElement() as AFModel;
            if (AFHelper.AFValid(theModel) == false)
                return null;

            IAFList innerObjects = null;

            try
            {
                // With a layer, its elements are returned. Without one, the result is the model's
                // elements that belong to no layer.
                if (Layer != null)
                {
                    innerObjects = new AFNamedCollectionList<AFElement>(Layer.Elements);
                    // TotalCount is the full count, taken before the page is cut out below.
                    TotalCount = innerObjects.Count;
                }
                else
                {
                    innerObjects = new AFNamedCollectionList<AFElement>(theModel.Elements);
                    foreach (AFElement element in theModel.Elements)
                    {
                        IAFList layersForElement = theModel.GetLayers(element);
                        if (layersForElement != null && layersForElement.Count > 0)
                        {
                            // Elements are removed from the copy while the loop walks
                            // theModel.Elements, so the collection being iterated does not change.
                            innerObjects.Remove(element);
                        }
                    }

                    TotalCount = innerObjects.Count;
                }
                if (innerObjects != null && innerObjects.Count > 0)
                {
                    // This search pages on the client: the full list is loaded and then sliced.
                    if (TotalCount > MaximumQueryCount)
                    {
                        int startingIndex = StartingIndex;
                        // A negative start is clamped to 0. A start past the end is moved back to
                        // the last full page. For example, with 250 elements, a page of 100 and a
                        // start of 300, the start becomes 150 and items 150–249 are returned.
                        if (startingIndex < 0)
                            startingIndex = 0;
                        else if (startingIndex >= innerObjects.Count)
                            startingIndex = innerObjects.Count - MaximumQueryCount;

                        AFNamedCollectionList<AFElement> subList = new AFNamedCollectionList<AFElement>();
                        // The end index is clamped to the list size. With 250 elements and a start
                        // of 200, only 50 items come back.
                        int endIndex = Math.Min(innerObjects.Count, startingIndex + MaximumQueryCount);
                        for (int index = startingIndex; index < endIndex; index++)
                        {
                            AFElement innerObject = innerObjects[index] as AFElement;
                            subList.Add(innerObject);
                        }
                        innerObjects = subList;
                    }
                    // Sorting happens after slicing, so only the current page is put in order, not
                    // the whole result.
                    var theComparer = new SimpleSorter(false);
                    theComparer.SortOrder = SortOrder == AFSortOrder.Ascending ? System.Windows.Forms.SortOrder.Ascending : System.Windows.Forms.SortOrder.Descending;
                    innerObjects.Sort(theComparer);
                }
                
            }

            finally
            {
                QuickSearchUsed = false;
            }
            return innerObjects;
        }

        /// <summary>
        /// Find elements with instantiated templates.
        /// </summary>
        public AFNamedCollectionList<AFBaseElement> FindInstantiatedElements()
        {
            AFNamedCollectionList<AFBaseElement> innerObjects = null;
            try
            {
                AFElementTemplate elTemplate = ElementTemplate;
                // Without a template, null is returned and TotalCount is left unchanged.
                if (elTemplate != null)
                {
                    // This reads the backing field directly. It behaves the same as
                    // IncludeAllInstantiatedElements because that property has no extra logic.
                    innerObjects = elTemplate.FindInstantiatedElements(mIncludeAllInstantiatedElements, SortField, SortOrder, StartingIndex, MaximumQueryCount, out mTotalCount);
                }
            }
            finally
            {
                QuickSearchUsed = false;
            }
            return innerObjects;
        }

        /// <summary>
        /// Minimum creation Date of an Element
        /// </summary>
        public string MinimumCreationDateQueryString
        {
            get
            {
                return mMinimumCreationDateQueryString;
            }

            set
            {
                mMinimumCreationDateQueryString = value;
            }
        }

        /// <summary>
        /// Maximum creation Date of an Element
        /// </summary>
        public string MaximumCreationDateQueryString
        {
            get
            {
                return mMaximumCreationDateQueryString;
            }

            set
            {
                mMaximumCreationDateQueryString = value;
            }
        }

        /// <summary>
        /// Gets or sets the Element CreationDateQuery
        /// </summary>
        public AFDateQuery[] CreationDateQueries
        {
            get
            {
                return mCreationDateQueries;
            }

            set
            {
                mCreationDateQueries = value;
            }
        }
        
        /// <summary>
        /// Minimum Modify Date of an Element
        /// </summary>
        public string MinimumModifyDateQueryString
        {
            get
            {
                return mMinimumModifyDateQueryString;
            }

            set
            {
                mMinimumModifyDateQueryString = value;
            }
        }

        /// <summary>
        /// Maximum Modify Date of an Element
        /// </summary>
        public string MaximumModifyDateQueryString
        {
            get
            {
                return mMaximumModifyDateQueryString;
            }

            set
            {
                mMaximumModifyDateQueryString = value;
            }
        }

        /// <summary>
        /// Gets or sets the Element ModifyDateQuery
        /// </summary>
        public AFDateQuery[] ModifyDateQueries
        {
            get
            {
                return mModifyDateQueries;
            }

            set
            {
                mModifyDateQueries = value;
            }
        }

        /// <summary>
        /// This clears all six mode flags. A search then falls through to Find or QuickSearch
        /// unless a flag is set again.
        /// </summary>
        private void ClearSearchByFlags()
        {
            mSearchByReferenceType = false;
            mSearchByTemplate = false;
            mSearchByCategory = false;
            mSearchByAttributes = false;
            mSearchByLayer = false;
            mFindInstantiatedElements = false;
        }

        /// <summary>
        /// Gets or sets the instance variable used to find instantiated elements.  If true then other search by flags are cleared.
        /// </summary>
        public bool SearchForInstantiatedElements
        {
            get
            {
                return mFindInstantiatedElements;
            }

            set
            {
                // Setting a flag to true clears the others first, so at most one mode is active
                // through the properties. Setting false clears only this flag.
                if (value == true)
                    ClearSearchByFlags();
                mFindInstantiatedElements = value;
            }
        }
        /// <summary>
        /// Gets or sets the instance variable used to find elements by reference type.  If true then other search by flags are cleared.
        /// </summary>
        public bool SearchByReferenceType
        {
            get
            {
                return mSearchByReferenceType;
            }

            set
            {
                if (value == true)
                    ClearSearchByFlags();
                mSearchByReferenceType = value;
            }
        }

        /// <summary>
        /// Gets or sets the instance variable used to find annotated elements.
        /// </summary>
        public bool? IsAnnotated
        {
            get
            {
                return mIsAnnotated;
            }

            set
            {
                mIsAnnotated = value;
            }
        }

        /// <summary>
        /// Gets or sets the instance variable used to find elements by template.  If true then other search by flags are cleared.
        /// </summary>
        public bool SearchByTemplate
        {
            get
            {
                return mSearchByTemplate;
            }

            set
            {
                if (value == true)
                    ClearSearchByFlags();
                mSearchByTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets the instance variable used to find elements by category.  If true then other search by flags are cleared.
        /// </summary>
        public bool SearchByCategory
        {
            get
            {
                return mSearchByCategory;
            }

            set
            {
                if (value == true)
                    ClearSearchByFlags();
                mSearchByCategory = value;
            }
        }

        /// <summary>
        /// Gets or sets the instance variable used to find elements by layer.  If true then other search by flags are cleared.
        /// </summary>
        public bool SearchByLayer
        {
            get
            {
                return mSearchByLayer;
            }

            set
            {
                if (value == true)
                    ClearSearchByFlags();
                mSearchByLayer = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if needs to search by values.
        /// </summary>
        public bool SearchByAttributes
        {
            get
            {
                return mSearchByAttributes;
            }

            set
            {
                if (value == true)
                    ClearSearchByFlags();
                mSearchByAttributes = value;
            }
        }

        /// <summary>
        /// Should all instantiated elements be returned.
        /// </summary>
        public bool IncludeAllInstantiatedElements
        {
            get
            {
                return mIncludeAllInstantiatedElements;
            }

            set
            {
                mIncludeAllInstantiatedElements = value;
            }
        }

        /// <summary>
        /// Gets or sets the reference type for the search.
        /// </summary>
        public AFReferenceType ReferenceType
        {
            get
            {
                return mReferenceType;
            }

            set
            {
                mReferenceType = value;
            }
        }

        /// <summary>
        /// The element type that the search will be performed into element within.
        /// </summary>
        public AFElementType ElementType
        {
            get
            {
                return mElementType;
            }

            set
            {
                mElementType = value;
            }
        }
        /// <summary>
        /// The element template that the search will be performed into element within.
        /// </summary>
        /// <remarks>
        /// If the element template is not explicitly set via ElementTemplate, the template string value will be used.
        /// The GetElementTemplate function is called if the ElementTemplate is not null.
        /// </remarks>
        public AFElementTemplate ElementTemplate
        {
            get
            {
                // An explicitly assigned template object wins. Otherwise the template is looked up
                // from the Template string on every read, and the result can be null.
                if (mElementTemplate != null)
                    return mElementTemplate;
                
                return GetElementTemplate(Template);
            }

            set
            {
                mElementTemplate = value;
            }
        }

        /// <summary>
        /// The element category that the search will be performed into element within.
        /// </summary>
        /// <remarks>
        /// If the element category is not explicitly set via ElementCategory, the category string value will be used.
        /// The GetElementCategory function is called if the ElementCategory is not null.
        /// </remarks>
        public AFCategory ElementCategory
        {
            get
            {
                // An explicitly assigned category wins. Otherwise it is looked up from the
                // Category string on each read.
                if (mElementCategory != null)
                    return mElementCategory;
                
                return GetElementCategory(Category);
            }

            set
            {
                mElementCategory = value;
            }
        }

        /// <summary>
        /// The element name filter, this is a brief way to set the NameFilter property.
        /// </summary>
        public string ElementName
        {
            get
            {
                return NameFilter;
            }

            set
            {
                NameFilter = value;
            }
        }

        /// <summary>
        /// The element description filter, this is a brief way to set the DescriptionFilter property.
        /// </summary>
        public string ElementDescription
        {
            get
            {
                return DescriptionFilter;
            }

            set
            {
                DescriptionFilter = value;
            }
        }

        /// <summary>
        /// Indicates whether the search should descend the element tree and include all children and their descendants, or 
        /// if only the immediate children should be searched.
        /// </summary>
        public bool SearchFullHierarchy
        {
            get
            {
                return mSearchFullHierarchy;
            }

            set
            {
                mSearchFullHierarchy = value;
            }
        }

        /// <summary>
        /// The template to filter the search by.
        /// </summary>
        public string Template
        {
            get
            {
                return mTemplate;
            }

            set
            {
                // Null is stored as an empty string, and surrounding whitespace is trimmed. The
                // field is therefore never null after a set, and a blank name counts as no
                // template.
                if (value == null)
                    value = string.Empty;
                mTemplate = value.Trim();
            }
        }

        /// <summary>
        /// Gets or sets the instance variable that holds the string version of the root element.
        /// </summary>
        public string RootElementString
        {
            get
            {
                return mRootElementString;
            }

            set
            {
                // Like Template, this is normalized to a trimmed non-null string. The validation
                // below relies on that by testing only for empty.
                if (null == value)
                    value = string.Empty;
                mRootElementString = value.Trim();
            }
        }

        /// <summary>
        /// Gets or sets the instance of where the search will take place.
        /// </summary>
        public AFElement RootElement
        {
            get
            {
                return mRootElement;
            }

            set
            {
                mRootElement = value;
            }
        }

        /// <summary>
        /// Gets or sets the AFEventFrameParent.
        /// </summary>
        /// <remarks>
        /// This member indicates the element's parent, in case the element is annotated to an event frame.
        /// </remarks>
        public AFEventFrame AFEventFrameParent
        {
            get
            {
                return mAFEventFrameParent;
            }

            set
            {
                mAFEventFrameParent = value;
            }
        }

        /// <summary>
        /// Gets or sets the AFLayer.
        /// </summary>
        public AFLayer Layer
        {
            get
            {
                return mAFLayer;
            }

            set
            {
                mAFLayer = value;
            }
        }

        #region Persistance

        /// <summary>
        /// Returns true if persisted data exists for the item specified.
        /// </summary>
        /// <param name="name">The name of the persisted data.</param>
        public override bool PersistedDataExists(string name)
        {
            // Without a name, ToString() is the key. SaveCriteria and RestoreCriteria use the same
            // fallback, so unnamed saves and restores match.
            if (string.IsNullOrEmpty(name))
                name = ToString();

            if (UserSettings.NewVersionPersisted(name, this))
                return true;

            return false;
        }

        /// <summary>
        /// Saves the data to Visual Studio designer's persisted settings.
        /// </summary>
        /// <param name="name">The name to use for the persisted data.</param>
        public override void SaveCriteria(string name)
        {
            // The advanced query string is captured first so it is stored along with the other
            // settings.
            SaveQuery();
            if (string.IsNullOrEmpty(name))
                name = ToString();

            UserSettings.SaveClass(name, this, Database);
        }

        internal void SaveQuery()
        {
            try
            {
                // If the query string cannot be built, the exception is swallowed and the previous
                // LastAdvancedSearchQuery is kept.
                LastAdvancedSearchQuery = AFAdvancedSearchCtrl.GetQueryString(this);
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Loads the persisted data into this instance.
        /// </summary>
        /// <param name="name">The name of the persisted data.</param>
        public override void RestoreCriteria(string name)
        {
            if (string.IsNullOrEmpty(name))
                name = ToString();

            // Restores into this instance using its runtime type, so subclasses restore their own
            // members.
            UserSettings.RestoreClass(name, this.GetType(), this, true, Database);
            // When UpgradeCriteria reports a change, the upgraded settings are saved back under
            // the same name. The upgrade then does not need to run again on the next restore.
            if (UpgradeCriteria() == true)
                SaveCriteria(name);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Determines if the database\template\root is no longer referenced in the system and sets the database object
        /// components to an appropriate state.
        /// </summary>
        /// <remarks>
        /// For example, if a template is specified that does not exist AND the Force attribute is not set then the status
        /// string is also set to indicate an error.
        /// </remarks>
        protected override bool DatabaseDependentObjectFailed()
        {
            // The base checks run first. Any failure there short-circuits these element-specific
            // checks.
            bool retVal = base.DatabaseDependentObjectFailed();
            if (retVal)
                return retVal;
            if (!string.IsNullOrEmpty(Template))
            {
                // A template name that does not resolve in the current database fails the check.
                // Status names the template and the database, or the null text when there is no
                // database.
                if (null == GetElementTemplate(Template))
                {
                    Status = string.Format(Resources.ERR_TemplateIsNotValidForDatabase, Template, (Database != null) ? Database.Name : Resources.TYPE_Null);
                    return true;
                }
            }
            // Use the string so that this works with "Transient Objects"
            if (!string.IsNullOrEmpty(RootElementString))
            {
                AFElement root = AFObject.FindObject(RootElementString, Database) as AFElement;
                // A root path that resolves to an element in another database also fails. This
                // keeps a search from running under a root that the current database cannot use.
                if (root == null || !object.Equals(Database, root.Database))
                {
                    Status = string.Format(Resources.ERR_RootIsNotValidForDatabase, RootElementString, (Database != null) ? Database.Name : Resources.TYPE_Null);
                    return true;
                }
            }
            if (!string.IsNullOrEmpty(ValueQueryString))
            {
                if (AttributeValueQueries == null || AttributeValueQueries.Length == 0)
                {
                    if (!AFSearchOperationCtrl.ValidAttributeValueQueries(AttributeValueQueries))
                    {
                        Status = string.Format(Resources.ERR_AttributeValueQueriesNotValidForDatabase, Database != null ? Database.Name : Resources.TYPE_Null);
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
        #region Member variables
        /// <summary>
        /// The element type that the search will be performed into element within.
        /// </summary>
        protected AFElementType mElementType = AFElementType.Any;
        /// <summary>
        /// The root element that the search is performed within.
        /// </summary>
        protected AFElement mRootElement;
        /// <summary>
        /// AF Event Frame
        /// </summary>
        protected AFEventFrame mAFEventFrameParent;
        /// <summary>
        /// AF Layer
        /// </summary>
        protected AFLayer mAFLayer;
        /// <summary>
        /// The string version of the root element.
        /// </summary>
        protected string mRootElementString = string.Empty;
        /// <summary>
        /// The element name to filter the search.
        /// </summary>
        protected string mElementName = string.Empty;
        /// <summary>
        /// The search full heirarchy filter of the search.
        /// </summary>
        protected bool mSearchFullHierarchy;
        /// <summary>
        /// The template to filter the search.
        /// </summary>
        protected string mTemplate = string.Empty;
        /// <summary>
        /// Use this boolean to search for all instantiated elements
        /// </summary>
        protected bool mFindInstantiatedElements;
        /// <summary>
        /// Use this boolean to determine if all the instantiated element should be returned.
        /// </summary>
        protected bool mIncludeAllInstantiatedElements;
        /// <summary>
        /// Use this boolean to search by reference type
        /// </summary>
        protected bool mSearchByReferenceType;
        /// <summary>
        /// Use this boolean to search by template
        /// </summary>
        protected bool mSearchByTemplate;
        /// <summary>
        /// Use this boolean to search by category
        /// </summary>
        protected bool mSearchByCategory;
        /// <summary>
        /// Use this boolean to search by attribute value
        /// </summary>
        protected bool mSearchByAttributes;
        /// <summary>
        /// Use this boolean to search by layer
        /// </summary>
        protected bool mSearchByLayer;
        /// <summary>
        /// Current selected creation date query to filter the search.
        /// </summary>
        protected AFDateQuery[] mCreationDateQueries;
        private string mMinimumCreationDateQueryString;
        private string mMaximumCreationDateQueryString;
        /// <summary>
        /// Current selected modify date query to filter the search.
        /// </summary>
        protected AFDateQuery[] mModifyDateQueries;
        private string mMinimumModifyDateQueryString;
        private string mMaximumModifyDateQueryString;

        /// <summary>
        /// Is Annotated indicator
        /// </summary>
        protected bool? mIsAnnotated;
        /// <summary>
        /// The category that the search will be performed into element within.
        /// </summary>
        protected AFCategory mElementCategory;
        /// <summary>
        /// The template that the search will be performed into element within.
        /// </summary>
        protected AFElementTemplate mElementTemplate;
        /// <summary>
        /// The reference type that the search will be performed into element within.
        /// </summary>
        protected AFReferenceType mReferenceType;
        /// <summary>
        /// Not serialized. After a restore the list is rebuilt from the AttributeColumns string,
        /// which is persisted.
        /// </summary>
        [NonSerializedAttribute]
        private ElementAttributeColumnList mAttributeColumnList;
        private string mAttributeColumns;
        /// <summary>
        /// Indicate the root element is stored in the element string.
        /// </summary>
        [NonSerializedAttribute]
        bool mIsTransientRoot = false;
        /// <summary>
        /// The transient root string returned from a query string.
        /// </summary>
        [NonSerializedAttribute]
        string mTransientRoot;

        /// <summary>
        /// Returns the query string for AF Attribute value
        /// </summary>
        private string mValueQueryString;
        /// <summary>
        /// Contains list of AFAttributeQueryValue objects used when searching on attribute values.
        /// </summary>
        private AFAttributeValueQuery[] mAttributeValueQueries;
        #endregion
    }
}
