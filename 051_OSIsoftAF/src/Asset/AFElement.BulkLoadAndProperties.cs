using OSIsoft.AF.PI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Asset
{
    /// <summary>Represents any instantiable object in the PI asset framework.  The object can be an element or a root element.</summary>
    public partial class AFElement : AFBaseElement, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFVersionable, IComparable<AFElement>
    {
        /// <summary>
        /// Load a collection of related <see cref="AFElement">AFElements</see> without their attributes
        /// in a single PI AF call.  This is a useful optimization to get the child elements of multiple
        /// elements without needing to make a separate AF call for each parent element.
        /// </summary>
        /// <param name="elements">Collection of AFElements</param>
        /// <returns>A collection of unique child AFElements for the given collection of AFElements.</returns>
        /// <remarks>
        /// The AFElement objects returned also have their ParentID, ParentStrength, and RootID properties loaded.
        /// </remarks>
        public static AFNamedCollectionList<AFElement> LoadElementReferences(IList<AFElement> elements)
        {
            Contract.Ensures(Contract.Result<AFNamedCollectionList<AFElement>>() != null);

            // A null or empty input returns an empty list rather than throwing, which keeps the
            // Ensures contract satisfied.
            if (elements == null || elements.Count == 0)
                return new AFNamedCollectionList<AFElement>(AFIdentity.Element);
            // In a connected environment, grab the parent's queryDate, etc.
            AFElement firstElem = elements[0];
            // Only the first element must be non-null, because it supplies the system, database
            // and query date. Later nulls and deleted elements are skipped in the loop.
            if (firstElem == null)   // FxCop
                throw new ArgumentNullException("elements[0]");
            if (firstElem.Database == null)
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, firstElem.FriendlyName(true, false)), "elements");
            Debug.Assert(firstElem.PISystem != null);
            PISystem system = firstElem.PISystem;
            AFObject.CheckNullOrDeleted("system", system);
            // The first element's query date applies to every element in the list. Elements with
            // other dates are still queried at this one.
            Time.AFTime queryDate = AFVersion.GetQueryDate(firstElem);
            Dictionary<Guid, AFElement> elemDict = new Dictionary<Guid, AFElement>(elements.Count);
            AFNamedCollectionList<AFElement> children = new AFNamedCollectionList<AFElement>(AFIdentity.Element);
            // Always guarantee that the results are uniqued.
            foreach (AFElement elem in elements)
            {
                if (elem == null || elem.IsDeleted)
                    continue;
                // Every element must belong to the same PISystem as the first element, because all
                // of them share one proxy call and one query date.
                VerifySystemParameter("elements", system, elem, true);
                // Parents whose children are already loaded contribute those children directly,
                // with no server call. Parents still needing a call are keyed by ElementID, so a
                // parent listed twice is sent only once.
                if (!elem.Elements.IsLoaded)
                    elemDict[elem.ElementID] = elem;
                else
                    children.AddRange(elem.Elements);   // Already loaded, work with it
            }
            AFNamedCollectionList<AFElement> childList = null;
            if (elemDict.Count > 0)
            {
                Service.dcReferenceInformation[] refInfos;
                Guid[] versionIDs = new Guid[elemDict.Count];
                elemDict.Keys.CopyTo(versionIDs, 0);

                Service.dcElementHeader[] refHeaders;
                using (var proxy = system.GetProxy(false))
                {
                    refHeaders = proxy.LoadElementReferences(versionIDs, queryDate, out refInfos);
                }
                // When either array is missing or empty, none of the requested parents get
                // references loaded. Their Elements collections stay unloaded, and the next access
                // goes back to the server.
                if (refHeaders == null || refInfos == null || refHeaders.Length == 0 || refInfos.Length == 0)
                {
                    childList = new AFNamedCollectionList<AFElement>(AFIdentity.Element);
                }
                else
                {
                    // The returned child headers form one list shared by all the queried parents.
                    // Each parent is told which of those children belong to it only through its
                    // own reference array, which is loaded below.
                    childList = new AFNamedCollectionList<AFElement>(
                                    AFIdentity.Element, 
                                    AFCollectionType.UserDefined, 
                                    system, 
                                    refHeaders, 
                                    queryDate);
                    Dictionary<Guid, Service.dcTypedElementReference[]> eleRefs = new Dictionary<Guid, Service.dcTypedElementReference[]>(refInfos.Length);
                    foreach (Service.dcReferenceInformation elemReference in refInfos)
                    {
                        // If the server returns duplicate VersionIDs, the last entry wins, so each
                        // parent ends up with one reference array.
                        eleRefs[elemReference.VersionID] = elemReference.ElementReferences;
                    }
                    foreach (AFElement elem in elemDict.Values)
                    {
                        Service.dcTypedElementReference[] elemRefs;
                        // The Elements.IsLoaded test is repeated because another thread may have
                        // loaded the collection during the server call; loading references again
                        // would overwrite that result.
                        if (!elem.Elements.IsLoaded && eleRefs.TryGetValue(elem.ElementID, out elemRefs))
                            elem.Elements.LoadReferences(elemRefs);
                    }
                }
            }
            else
            {
                childList = new AFNamedCollectionList<AFElement>(AFIdentity.Element);
            }

            // Append the children references that were already loaded
            foreach (AFElement child in children)
            {
                // Contains keeps the result unique when a child was both fetched from the server
                // and already loaded under another parent, or when a child appears under more than
                // one loaded parent. Each Contains call scans the list, so this step costs roughly
                // the number of loaded children times the size of the list.
                if (!childList.Contains(child))
                    childList.Add(child);
            }
            // The result is registered with the cache the same way on every path, including the
            // empty paths where no server call was made.
            OSIsoft.AF.Diagnostics.AFCache.SponsorCreated(childList);
            return childList;
        }

        /// <summary>
        /// Returns a tree-structured collection of the ancestors of the specified AFElements
        /// up to a specified maximum level.
        /// </summary>
        /// <param name="elements">Collection of AFElements</param>
        /// <param name="maxLevel">Maximum number of levels of ancestors to search for.  If maxLevel=1, only the immediate parent elements
        /// of the elements in the elements collection are returned.  If maxLevel=3, then up to three generations of ancestors of the
        /// elements in the elements collection are returned.</param>
        /// <param name="fullLoad">When fullLoad=true, (ex, ParentID, RootID) general element properties including their children references and attributes without template attributes are loaded, otherwise (ex, ParentID, RootID) general element properties are loaded.</param>
        /// <returns>A collection of ancestor elements of the elements, up to the specified number of levels</returns>
        public static AFNamedCollectionList<AFElement> LoadParents(IList<AFElement> elements, int maxLevel, bool fullLoad)
        {
            Contract.Ensures(Contract.Result<AFNamedCollectionList<AFElement>>() != null);

            if (maxLevel < 0)
                throw new ArgumentOutOfRangeException("maxLevel", maxLevel, Properties.Resources.ERR_GREATER_THAN_EQUAL_ZERO);
            AFNamedCollectionList<AFElement> parents = new AFNamedCollectionList<AFElement>(AFIdentity.Element);
            IList<AFElement> children = elements;
            // Each pass climbs one level, using the parents found in the previous pass as the next
            // set of children. The loop stops early when a level comes back empty, and maxLevel 0
            // returns an empty list without a server call. For example, maxLevel 3 on a leaf two
            // levels below a root makes two calls that return data and a third that returns
            // nothing.
            for (int displacement = 0; displacement < maxLevel && children != null && children.Count > 0; ++displacement)
            {
                children = LoadTheParents(children, fullLoad);
                // Results from every level go into one flat list in level order. The list is not
                // de-duplicated here, so an ancestor shared by two levels' paths can appear more
                // than once.
                parents.AddRange(children);
            }
            OSIsoft.AF.Diagnostics.AFCache.SponsorCreated(parents);
            return parents;
        }

        /// <summary>
        /// Load attributes with the specified attribute templates for a collection of elements based the specified attribute templates
        /// This is a useful optimization to load the attributes of multiple elements based the specified attribute templates.
        /// </summary>
        /// <param name="elements">Collection of AFElements</param>
        /// <param name="templates">Collection of Attribute Templates to load for each element</param>
        public static void LoadAttributes(IList<AFElement> elements, IList<AFAttributeTemplate> templates)
        {
            if (templates == null)
                throw new ArgumentNullException("templates");
            // The templates list is checked for null before the empty-input shortcut, so a null
            // templates argument throws even when there are no elements.
            if (elements == null || elements.Count == 0 || templates.Count == 0)  // Nothing to do
                return;
            // In a connected environment, grab the parent's queryDate, etc.
            AFElement firstElem = elements[0];
            if (firstElem == null)   // FxCop
                throw new ArgumentNullException("elements[0]");
            if (firstElem.Database == null)
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, firstElem.FriendlyName(true, false)), "elements");
            Debug.Assert(firstElem.PISystem != null);
            PISystem system = firstElem.PISystem;
            AFObject.CheckNullOrDeleted("system", system);
            List<Guid> idList = new List<Guid>();
            Dictionary<Guid, AFElement> elemDict = new Dictionary<Guid, AFElement>();
            foreach (AFElement elem in elements)
            {
                if (elem == null)
                    continue;
                VerifySystemParameter("elements", system, elem, true);
                // Dirty elements are skipped so that loading attributes from the server does not
                // overwrite unsaved local changes. Such elements get no attributes loaded.
                if (elem.IsDirty)
                    continue;
                idList.Add(elem.ElementID);
                elemDict[elem.ElementID] = elem;
            }
            LoadAttributesInternal(system, idList, templates, elemDict);
        }

        /// <summary>
        /// Retrieves elements with the specified ids and attributes of attribute templates based the specified attribute templates
        /// </summary>
        /// <param name="system">PI system</param>
        /// <param name="ids">Collection of element ids</param>
        /// <param name="templates">Collection of Attribute Templates to load for each element</param>
        /// <param name="queryDate">QueryDate overriding the QueryDate of elements, or null to use the elements' getTime/queryTime</param>
        /// <returns>A uniqued collection of matching AFElements</returns>
        /// <seealso cref="AFElement.LoadAttributes(IList{AFElement}, IList{AFAttributeTemplate})"/>
        public static AFNamedCollectionList<AFElement> LoadAttributes(PISystem system, IList<Guid> ids, IList<AFAttributeTemplate> templates, object queryDate = null)
        {
            Contract.Ensures(Contract.Result<AFNamedCollectionList<AFElement>>() != null);

            AFObject.CheckNullOrDeleted("system", system);
            if (templates == null)
                throw new ArgumentNullException("templates");
            AFNamedCollectionList<AFElement> result = new AFNamedCollectionList<AFElement>(AFIdentity.Element, system);
            if (ids == null || ids.Count == 0 || templates.Count == 0)  // Nothing to do
                return result;
            // A null queryDate resolves to the current time domain. One resolved date is used both
            // for the cache lookups and for the remote header load.
            Time.AFTime tmpQueryDate = Time.AFTime.ResolveQueryDate(queryDate);
            List<Guid> idList = new List<Guid>(ids.Count);
            List<Guid> remoteIDList = new List<Guid>(ids.Count);
            Dictionary<Guid, AFElement> elemDict = new Dictionary<Guid, AFElement>(ids.Count);
            foreach (Guid id in ids)
            {
                AFElement elem = system.Manager.Elements.FindObject(tmpQueryDate, id, true);
                if (elem != null)   // Cached
                {
                    // A clean cached element is the one that gets attributes loaded. A dirty one
                    // is returned as it is, so its pending edits are not replaced.
                    if (!elem.IsDirty)  // Not dirty, the cached object is the best one to load
                    {
                        idList.Add(elem.ElementID);
                        elemDict[elem.ElementID] = elem;
                        result.Add(elem);
                    }
                    else if (!elem.IsDeleted)   // Dirty, return it
                    {
                        result.Add(elem);
                    }
                }
                else    // Not cached at all.  Need to fetch from the server.
                {
                    // Ids not found in the cache are collected and fetched in a single header call
                    // below.
                    remoteIDList.Add(id);
                }
            }

            // If we have nothing to load remotely, we are done
            if (remoteIDList.Count > 0)
            {
                // Elements fetched remotely are added after the cached ones, so the result is not
                // in the order of the input ids.
                foreach (AFElement elem in RemoteLoadElementHeaders(system, remoteIDList.ToArray(), tmpQueryDate))
                {
                    idList.Add(elem.ElementID);
                    elemDict[elem.ElementID] = elem;
                    result.Add(elem);
                }
            }

            LoadAttributesInternal(system, idList, templates, elemDict);
            return result;
        }

        // Caller must verify parameters as necessary since all overloads end up calling this method
        private static void LoadAttributesInternal(PISystem system, IList<Guid> ids, IList<AFAttributeTemplate> templates, IDictionary<Guid, AFElement> elemDict)
        {
            // With no clean ids there is nothing to load. Returning here also skips the template
            // checks, so a template from another system goes unreported in that case.
            if (ids.Count == 0)     // Nothing to do
                return;

            List<AFAttributeTemplate> attTemplates = new List<AFAttributeTemplate>();
            Dictionary<Guid, object> indexTemplateList = new Dictionary<Guid, object>();
            foreach (AFAttributeTemplate attribute in templates)
            {
                VerifySystemParameter("templates", system, attribute, true);
                // Templates are keyed by id in indexTemplateList. The keys, not attTemplates, are
                // what is sent to the server.
                AddAttributeTemplateToList(attribute, attTemplates, indexTemplateList);
            }

            int i = 0;
            Guid[] versionIDs = new Guid[indexTemplateList.Count];
            foreach (Guid id in indexTemplateList.Keys)
                versionIDs[i++] = id;

            Service.dcAttributeInformation[] results;
            using (Support.AFSerialProxy proxy = system.GetProxy(false))
            {
                results = proxy.LoadElementAttributes(ids.ToArray(), versionIDs);
            }
            if ((results != null ? results.Length : 0) > 0)
            {
                foreach (Service.dcAttributeInformation attrInfo in results)
                {
                    AFElement elem;
                    // Results for ids this call did not request, or null entries, are ignored. A
                    // result is applied only to the element object that was registered for its id.
                    if (attrInfo != null && elemDict.TryGetValue(attrInfo.VersionID, out elem))
                        elem.LoadAttributeInformation(attrInfo, attTemplates);
                }
            }
            return;
        }

        /// <summary>
        /// Get the absolute path for each child element using the input relative path.
        /// </summary>
        /// <remarks>
        /// Caller MUST ensure that the childrenParameters are valid AFElements (ex. that they are not null/none/deleted)
        /// </remarks>
        /// <param name="relativePath">path relative to the child element</param>
        /// <param name="children">child elements to find upon.  NOTE: children.Count must &gt; 0 or ArgumentException()</param>
        /// <returns>the found element's resolved Path if found, else null is returned</returns>
        public static IDictionary<Guid, string> GetPath(string relativePath, IList<AFElement> children)
        {
            Contract.Ensures(Contract.Result<IDictionary<Guid, string>>() != null);
            if (children == null)
                throw new ArgumentNullException("children");
            return GetPathInternal(relativePath, children);
        }

        /// <summary>
        /// Get all possible paths for each child element using the input relative path.
        /// </summary>
        /// <remarks>
        /// If duplicate elements are added to children input, then their respective paths are overwritten
        ///
        /// Caller MUST ensure that the childrenParameters are valid AFElements (ex. that they are not null/none/deleted)
        ///
        /// Unlike LoadElementsByRelativePath, this GetPaths does not filter down to those that don't have qualifiers in the paths.
        /// This is because, some applications, like the the PI System Browser, don't have methods to properly resolve these paths.
        /// </remarks>
        /// <param name="relativePath">path relative to the child element</param>
        /// <param name="children">child elements to find upon.  NOTE: children.Count must &gt; 0 or ArgumentException()</param>
        /// <returns>
        /// For each child AFElement ArrayList&lt;string&gt;, one or more Paths if found, else null
        /// The returned map from child's element ID to a resolved Path that fits the relative path given
        /// </returns>
        public static IDictionary<Guid, IList<string>> GetPaths(string relativePath, IList<AFElement> children)
        {
            Contract.Ensures(Contract.Result<IDictionary<Guid, IList<string>>>() != null);
            if (children == null)
                throw new ArgumentNullException("children");
            return GetPathsInternal(relativePath, children, false);
        }

        /// <summary>
        /// For the specified list of attributes, this method retrieves PI System data value(s) that represent the attributes.
        /// Use this method to return data for attributes in the Real-Time Domain or the Snapshot Domain.
        /// </summary>
        /// <remarks>
        /// When <paramref name="objectIds"/> overloads are used, the server(s) will traverse the attribute contexts looking for the specified attributes.
        /// For example, if your element structure has structural elements (as opposed to leaf elements),
        /// you can use these overloads to look for a specific parent attribute into the parent attribute list.
        /// 
        /// <para>
        /// This overload queries the attributes' locations based on the an <paramref name="queryDate"/>:<br/>
        /// -Queries the attribute data for <paramref name="queryDate"/> when <paramref name="queryDate"/> is not null.<br/>
        /// -Otherwise, if <paramref name="queryDate"/> is null, then query attribute data for the current (real-time) domain.<br/>
        /// </para>
        /// </remarks>
        /// <param name="system"><see cref="AF.PISystem"/> to connect</param>
        /// <param name="objectIds">List of object IDs to query.</param>
        /// <param name="queryDate">
        /// Date to use if the date is not specified in query descriptor.
        /// <br/>Or null to query the PI System attribute data in the current domain (as opposed to the PI System attribute data
        /// in <paramref name="queryDate"/> domain).
        /// </param>
        /// <param name="useSandbox">Set true to return the value from the modifications sandbox</param>
        /// <param name="userIdentity">Client's Windows identity</param>
        /// <returns>List of values that match up one-on-one with the query descriptor input <paramref name="objectIds"/> list.</returns>
        public static IList<AFValue> GetAttributeValues(PISystem system, IList<AFAttributeValueQueryID> objectIds, object queryDate = null, bool useSandbox = false, System.Security.Principal.WindowsIdentity userIdentity = null)
        {
            return GetAttributeValuesInternal<AFElement>(system, objectIds, queryDate, useSandbox, userIdentity);
        }

        #region Properties

        /// <summary>Immediate element that this element is a child of, or null if this isn't a child of another element.</summary>
        /// <seealso cref="IsRoot"/>
        /// <seealso cref="ParentStrength"/>
        /// <remarks>
        /// If the connection to PI AF Server is lost, this object becomes a root identity and will have a null ParentIdentity property.
        /// </remarks>
        public new AFElement Parent { [DebuggerStepThrough] get { return GetParent(false); } set
                {
                    // Assigning the current parent does nothing. This returns before any
                    // validation, checkout or event is raised.
                    if (Parent == value)
                        return;

                    AFReferenceType strongRef = null;
                    // A composition parent cannot be moved by assigning Parent; this throws before
                    // anything is checked out.
                    if (ParentStrength == AFReferenceStrength.Composition)
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_SETPARENT_COMPOSITIONREF, value, this, Parent));

                    if (value == null)
                    {
                        // Clearing the parent is allowed only when the element is already a root.
                        if (!GetIsRoot(false))
                            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_SETPARENT_NOTROOT, this));
                    }
                    else
                    {
                        // The strongest link from the new parent to this element is chosen.
                        // Composition stops the search at once. Otherwise a non-weak type replaces
                        // a weak one, and the first non-weak type found is kept.
                        foreach (AFReferenceType refType in value.GetReferenceTypes(this))
                        {
                            if (refType.Strength == AFReferenceStrength.Composition)
                            {
                                strongRef = refType;
                                break;
                            }
                            else if (strongRef == null || strongRef.Strength == AFReferenceStrength.Weak)
                            {
                                strongRef = refType;
                            }
                        }
                        if (strongRef == null)
                            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_SETPARENT_INVALID, value, this));
                        // A parent that is linked only by weak references cannot become the
                        // Parent.
                        if (strongRef.Strength == AFReferenceStrength.Weak)
                            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_SETPARENT_WEAKREF, value, this));
                    }

                    // Events collected during the checkout and relink are raised in finally, so
                    // listeners are notified even when SetParent throws.
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        SetParent(value, strongRef);
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }

        /// <summary>Does this element have any child elements?</summary>
        /// <seealso cref="Elements"/>
        public bool HasChildren
        {
            get
            {
                LoadHeader(true);
                // Once the reference dictionary exists, its count is used. This count includes
                // unsaved local additions and removals that the header flag does not reflect.
                if (_elementReferences != null)
                    return _elementReferences.Count > 0;
                return _hasChildElements;
            }
        }

        /// <summary>Does this element have any analyses defined on it?</summary>
        /// <seealso cref="Analyses"/>
        public bool HasAnalyses
        {
            get
            {
                LoadHeader(true);

                // Use the template to show the analyses exist
                if (Template != null && Template.HasAnalyses)
                    return true;

                LoadHasAnalyses(true, false);
                return _hasAnalyses;
            }
            internal set
            {
                LoadHasAnalyses(false, true);
                _hasAnalyses = value;
                // A true value marks the flag as loaded so it is never queried again. A false
                // value leaves it unloaded, so a later read can still ask the server.
                if (_hasAnalyses)
                    _hasAnalysesLoaded = true;
            }
        }

        /// <summary>Does this element have any notifications defined on it?</summary>
        /// <seealso cref="Notifications"/>
        public bool HasNotifications
        {
            get
            {
                LoadHeader(true);

                // Use the template to show the notifications exist, otherwise check the collection
                if (Template != null && Template.HasNotifications)
                    return true;
                // A new element has not been saved, so the server has no notifications for it. The
                // flag is marked loaded without a server call.
                if (IsNew)
                {
                    _hasNotificationsLoaded = true; // Will never have any notifications
                    return _hasNotifications;
                }
                // The loaded flag is set before the lookup, so a lookup that throws is not retried
                // and reads stay at the current value.
                if (!_hasNotificationsLoaded)   // PERF: Don't want to reset this to false once it is set to true
                {
                    _hasNotificationsLoaded = true;
                    if (SupportsNotificationRule())
                    {
                        LoadNotificationRules();
                    }
                    else
                    {
                        // Check the Notifications collection
                        IList<Notification.AFNotification> notifications = GetNotifications(AFSortField.Name, AFSortOrder.Descending, 1);
                        _hasNotifications = notifications != null && notifications.Count > 0;
                    }
                }
                return _hasNotifications;
            }
            internal set
            {
                LoadHeader(false);
                _hasNotifications = value;
                // As with analyses, only a true value marks the flag loaded. False lets a later
                // read query the server.
                if (_hasNotifications)
                    _hasNotificationsLoaded = true;
            }
        }

        /// <summary>Is this element a root (does it have no parent)?</summary>
        /// <seealso cref="HasChildren"/>
        public new bool IsRoot { [DebuggerStepThrough] get { return GetIsRoot(false); } }

        /// <summary>Child elements of this element.</summary>
        /// <seealso cref="Parent"/>
        /// <seealso cref="HasChildren"/>
        public AFElements Elements
        {
            get
            {
                // The unlocked null test avoids taking the lock on every read, and the second test
                // inside the lock keeps two threads from each creating a collection.
                if (_elements == null)
                {
                    // Double checked locking per MSDN docs
                    lock (_transactable)
                    {
                        if (_elements == null)
                        {
                            _elements = new AFElements(
                                AFCollectionType.ServerCollection
                                | AFCollectionType.SubCollection
                                | AFCollectionType.AutoAddObjectManager
                                | AFCollectionType.PagedCollection
                                | AFCollectionType.AutoCheckOutClientOnly
                                , this);
                            // We know that this element doesn't have any children, can avoid the server trip.
                            if (!_hasChildElements)
                                _elements.IsLoaded = true;
                        }
                    }
                }
                return _elements;
            }
        }

        /// <summary>Analyses that are triggered by or calculated on this element.</summary>
        /// <seealso cref="Analysis.AFAnalyses"/>
        public Analysis.AFAnalyses Analyses
        {
            get
            {
                if (_analyses == null)
                {
                    bool raiseEvents = false;
                    try
                    {
                        // Double checked locking per MSDN docs
                        lock (_transactable)
                        {
                            // InitEventItems runs inside the lock, and RaiseEventItems runs in
                            // finally outside it, so event handlers never run while _transactable
                            // is held.
                            raiseEvents = InitEventItems();
                            if (_analyses == null)
                            {
                                LoadAnalyses(true, null);
                            }
                        }
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
                return _analyses;
            }
        }

        /// <summary>Notification rules defined on this element.</summary>
        /// <seealso cref="Notification.AFNotificationRules"/>
        public Notification.AFNotificationRules NotificationRules
        {
            get
            {
                if (_notificationRules == null)
                {
                    bool raiseEvents = false;
                    try
                    {
                        // Double checked locking per MSDN docs
                        lock (_transactable)
                        {
                            // This follows the same lock and event order as Analyses.
                            raiseEvents = InitEventItems();
                            if (_notificationRules == null)
                            {
                                LoadNotificationRules();
                            }
                        }
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
                return _notificationRules;
            }
        }

        /// <summary>Gets the type implied from the template.</summary>
        public override AFElementType Type { [DebuggerStepThrough] get { return Template != null ? Template.Type : AFElementType.None; } }

        #endregion

        /// <summary>
        /// Change the reference type of a parent to child relationship 
        /// </summary>
        /// <param name="newRefType">new ReferenceType</param>
        /// <param name="child">child, can be null if changing the Database reference type.  If null, all references will be changed.  If not null, only that child-reference will be changed</param>
        public void ChangeReferenceType(AFReferenceType newRefType, AFElement child = null)
        {
            AFObject.CheckNullOrDeleted("newRefType", newRefType);
            AFObject.VerifyDatabaseParameter("newRefType", this.Database, newRefType, false);
            AFObject.VerifyDatabaseParameter("child", this.Database, child, false);

            if (child == null)
            {
                // With no child given, the reference checked and replaced is this element's link
                // to its Database, not any child link.
                newRefType.CheckReferenceType(this.Name, "newRefType", Identity, Database, Template, true);
            }
            else
            {
                newRefType.CheckReferenceType(child.Name, "newRefType", Identity, this, child.Template, true);
                // A child may have only one composition parent. Making this link composition
                // throws if the child already has a composition parent other than this element.
                if (newRefType.Strength == AFReferenceStrength.Composition && child.ParentStrength == AFReferenceStrength.Composition && child.ParentID != this.ID && child.Parent != null)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_DUPLICATE_COMPOSITION_REFERENCE, child, this.FriendlyName(true, false), child.Parent.FriendlyName(true, false)));
            }

            bool raiseEvents = InitEventItems();
            try
            {
                AutoCheckOut(null, false, true, true, true);
                if (child == null)
                {
                    // The old reference is removed before the new type is added, so that exactly
                    // one reference of the new type remains for this pair.
                    RemoveDatabaseReference(false, false, false);
                    AddDatabaseReference(newRefType);
                }
                else
                {
                    if (newRefType.Strength == AFReferenceStrength.Composition)
                    {
                        // A composition child is checked out too, but only when the server
                        // supports composition auto check-out. A PISystem of null counts as not
                        // supported.
                        if (this.PISystem?.SupportsCompositionAutoCheckOut() == true)
                            child.AutoCheckOut(null, false, true, true, true);
                    }
                    RemoveElementReference(child, false, false, false);
                    AddElementReference(newRefType, child);
                }
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Convert a <see cref="AF.Modeling.AFModel">Model</see> into an <see cref="AFElement">Element</see> or vice-versa of an <see cref="AF.Modeling.AFModel">Model</see> into an <see cref="AFElement">Element</see>.
        /// </summary>
        /// <remarks>
        /// This method transforms a model into an element or vice-versa. Any reference to the current instance should be released after calling this method.
        /// </remarks>
        /// <param name="destinationType">The type to convert to.</param>
        /// <returns>A new object of type destinationType.</returns>
        public AFElement ConvertTo(Type destinationType)
        {
            if (this.PISystem == null)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CONVERT_WITH_NO_AFSYSTEM, Identity, this));
            }

            // Conversion needs a saved, single-version object on the server, so new objects and
            // objects with several versions are refused before any changes are made.
            if (IsNew)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_NEW_OBJECT_NOT_SAVED, FriendlyName(true, false)));
            }

            if (Version.HasMultipleVersions)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CONVERT_TOO_MANY_VERSIONS, FriendlyName(true, false)));
            }

            AFIdentity newIdentity;
            if (destinationType == typeof(AF.Modeling.AFModel))
            {
                newIdentity = AFIdentity.Model;
            }
            else if (destinationType == typeof(AFElement))
            {
                newIdentity = AFIdentity.Element;
            }
            else
            {
                throw new NotSupportedException();
            }

            // Converting to the current identity returns this same instance with nothing changed.
            if (newIdentity == this.Identity)
                return this;

            bool raiseEvents = false;
            try
            {
                // If shared with another thread, make sure that one isn't also changing the object.
                lock (_transactable)
                {
                    raiseEvents = InitEventItems();
                    // Checkin this model then save it, to verify that it can be converted to an element
                    // If it doesn't check in, it can't be saved (but could be saved in pieces).
                    CheckIn();
                    AutoCheckOut(null, false, false, true, true);
                    Service.IdcBaseElement eleModel = CreateDataObject();
                    GetChanges(eleModel, eleModel.Header, null, 0);
                    AFTransactable.AddChangedEvent(AFChangeAction.Convert);
                    // Remove this instance from the cache
                    PISystem.Manager.Elements.RemoveObjectAll(this);
                    if (IsDirty)
                    {
                        if (Database != null)
                            Database.RemoveModifiedObject(this);
                        else if (PISystem != null)
                            PISystem.RemoveModifiedObject(this);
                    }
                    try
                    {
                        switch (newIdentity)
                        {
                            case AFIdentity.Element:
                                eleModel.BaseElementHeader.TypeOfElement = Service.dcBaseElementType.Element;
                                break;
                            case AFIdentity.Model:
                                eleModel.BaseElementHeader.TypeOfElement = Service.dcBaseElementType.Model;
                                break;
                        }
                        AFElement eleResult = AFBaseElement.Create<AFElement>(PISystem, Database, null, eleModel, eleModel.BaseElementHeader, QueryDate, null, true, false);
                        // The old instance is marked deleted only after Create succeeds. Callers
                        // must then use the returned object.
                        IsDeleted = true;
                        eleResult.AutoCheckOut(null, false, true, true, true);
                        // Check this instance of the element back in, so it has no version conflicts
                        eleResult.CheckIn();
                        eleResult.ResetLastUpdate();
                        // The Parent/Root properties are no longer valid
                        ReloadParents(false, null);

                        return eleResult;
                    }
                    catch
                    {
                        // The model is not valid as an element, so put this instance back into the cache
                        PISystem.Manager.Elements.AddObject(this, true, true);
                        throw;
                    }
                }
            }
            finally
            {
                // Notify that the Parent property may have changed after this conversion.
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>Delete child elements and child attributes for this element.</summary>
        public void Delete()
        {
            LoadHeader(false);
            if (IsDeleted)
                return;

            bool raiseEvents = InitEventItems();
            try
            {
                CheckDeletePermission();
                AutoCheckOut(null, false, true, true, true);
                // ParentID is read before deletion because DeleteElement may clear it, and the
                // change event needs the old parent.
                Guid parentID = ParentID;
                DeleteElement(true, true, false, false);
                // When Database is null, no event is added here, as the existing comment says the
                // event is created automatically in that case.
                if (Database != null)   // If Database becomes null, the event is automatically created.
                    Database.AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, Identity, ID, parentID, false);
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>Iterate over the immediate parent elements for this element.  An empty list of parents will be returned for elements without parents.</summary>
        /// <param name="sortField">The field by which to sort the returned results.</param>
        /// <param name="sortOrder">The order by which to sort the returned results.</param>
        /// <param name="maxCount">Maximum number of parents to return</param>
        /// <returns>Immediate parent elements for this element, up to maxCount.  An empty collection is returned if the element does not
        /// have any parent elements.</returns>
        public AFNamedCollectionList<AFElement> GetParents(AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            int totalCount;
            return GetParentsImpl(sortField, sortOrder, null, 0, maxCount, false, out totalCount);
        }

        /// <summary>
        /// Return only queried number of parents to the element for this element, along with the total number of parents, but sorted.
        /// </summary>
        /// <param name="sortField">The field by which to sort the returned results.</param>
        /// <param name="sortOrder">The order by which to sort the returned results.</param>
        /// <param name="startIndex">The queried page identity to start querying.</param>
        /// <param name="maxCount">The queried page size.</param>
        /// <param name="totalCount">The total number of parents to this element regardless of the startIndex and maxCount.</param>
        /// <returns>Queried parent elements for this element</returns>
        public AFNamedCollectionList<AFElement> GetParents(AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount, out int totalCount)
        {
            return GetParentsImpl(sortField, sortOrder, null, startIndex, maxCount, true, out totalCount);
        }

        private AFNamedCollectionList<AFElement> GetParentsImpl(AFSortField sortField, AFSortOrder sortOrder, 
                    string startName, int startIndex, int maxCount, bool returnTotalCount, out int totalCount)
        {
            Contract.Ensures(Contract.Result<AFNamedCollectionList<AFElement>>() != null);

            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            AFNamedCollectionList<AFElement> result;

            // For an unsaved element only the local Parent can be known. The result holds at most
            // one entry, and paging arguments are ignored.
            if (IsNew)
            {
                result = new AFNamedCollectionList<AFElement>(
                                AFIdentity.NamedCollectionList, AFIdentity.Element,
                                AFCollectionType.UserDefined | AFCollectionType.NoAutoCheckOut | AFCollectionType.AllowedParentSubType, 
                                this);
                totalCount = 0;
                if (Parent != null)
                {
                    totalCount++;
                    result.Add(Parent);
                }
                return result;
            }

            Service.dcElementHeader[] headers;
            DateTime changeDateTime;
            bool endOfList;
            using (Support.AFSerialProxy proxy = GetProxy(false))
            {
                // SingleLevel limits the list to immediate parents. totalCount is filled only when
                // returnTotalCount is true.
                headers = proxy.GetElementList(Service.dcElementCollections.ParentList | Service.dcElementCollections.SingleLevel, 
                        this, null, QueryDate, DateTime.MinValue, startName, startIndex, sortField, sortOrder, maxCount, 
                        returnTotalCount, out endOfList, out changeDateTime, out totalCount);
            }
            return new AFNamedCollectionList<AFElement>(AFIdentity.Element, AFCollectionType.UserDefined, this, headers);
        }

        /// <summary>
        /// Return queried number of parents, along with the total number of parents, sorted, for the input relationship, to the element.
        /// </summary>
        /// <param name="refType">The relationship between the parent elements and the child element opposed to all relationships.</param>
        /// <param name="sortField">The field by which to sort the returned results.</param>
        /// <param name="sortOrder">The order by which to sort the returned results.</param>
        /// <param name="maxCount">The maximum number of related parent elements to get up to.</param>
        /// <returns>The queried sorted related parent elements</returns>
        public AFNamedCollectionList<AFElement> GetParents(AFReferenceType refType, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            int totalCount;
            return GetParentsImpl(refType, sortField, sortOrder, null, 0, maxCount, false, out totalCount);
        }

        /// <summary>
        /// Return queried number of parents, along with the total number of parents, sorted, for the input relationship, to the element.
        /// </summary>
        /// <param name="refType">The relationship between the parent elements and the child element opposed to all relationships.</param>
        /// <param name="sortField">The field by which to sort the returned results.</param>
        /// <param name="sortOrder">The order by which to sort the returned results.</param>
        /// <param name="startIndex">The queried page identity to start querying.</param>
        /// <param name="maxCount">The queried page size.</param>
        /// <param name="totalCount">Returns the total number of related parent elements to this element.</param>
        /// <returns>The queried sorted related parent elements</returns>
        public AFNamedCollectionList<AFElement> GetParents(AFReferenceType refType, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount, out int totalCount)
        {
            return GetParentsImpl(refType, sortField, sortOrder, null, startIndex, maxCount, true, out totalCount);
        }


        private AFNamedCollectionList<AFElement> GetParentsImpl(AFReferenceType refType, AFSortField sortField, AFSortOrder sortOrder,
                    string startName, int startIndex, int maxCount, bool returnTotalCount, out int totalCount)
        {
            AFObject.CheckNullOrDeleted("refType", refType);
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            AFObject.VerifyDatabaseParameter("refType", Database, refType, false);

            AFNamedCollectionList<AFElement> result;
            Service.dcTypedElementReference eleRef;

            if (IsNew)
            {
                result = new AFNamedCollectionList<AFElement>(
                                AFIdentity.NamedCollectionList, AFIdentity.Element,
                                AFCollectionType.UserDefined | AFCollectionType.NoAutoCheckOut | AFCollectionType.AllowedParentSubType, 
                                this);
                totalCount = 0;
                if (Parent != null)
                {
                    // For an unsaved element the parent is included only when its local reference
                    // to this element has the requested type.
                    eleRef = Parent.FindElementReference(ID);
                    if (eleRef != null && eleRef.ReferenceTypeID == refType.RawID)
                    {
                        totalCount++;
                        result.Add(Parent);
                    }
                }
                return result;
            }

            Service.dcElementHeader[] headers;
            DateTime changeDateTime;
            bool endOfList;
            using (Support.AFSerialProxy proxy = GetProxy(false))
            {
                // This call sends different collection flags from the other parent queries, namely
                // ParentList with ElementAttributes, and passes refType as the filter.
                headers = proxy.GetElementList(Service.dcElementCollections.ParentList | Service.dcElementCollections.ElementAttributes
                    , this, refType, QueryDate, DateTime.MinValue, startName, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out endOfList, out changeDateTime, out totalCount);
            }
            return new AFNamedCollectionList<AFElement>(AFIdentity.Element, AFCollectionType.UserDefined, this, headers);
        }

        /// <summary>
        /// Return queried number of parents, along with the total number of parents, sorted, for the input category, to the element.
        /// </summary>
        /// <param name="category">The category that appears on the parent elements opposed to all parent elements.</param>
        /// <param name="sortField">The field by which to sort the returned results.</param>
        /// <param name="sortOrder">The order by which to sort the returned results.</param>
        /// <param name="maxCount">The maximum number of related parent elements to get up to.</param>
        /// <returns>The queried sorted related parent elements</returns>
        public AFNamedCollectionList<AFElement> GetParents(AFCategory category, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            int totalCount;
            return GetParentsImpl(category, sortField, sortOrder, null, 0, maxCount, false, out totalCount);
        }

        /// <summary>
        /// Return queried number of parents, along with the total number of parents, sorted, for the input category, to the element.
        /// </summary>
        /// <param name="category">The category that appears on the parent elements opposed to all parent elements.</param>
        /// <param name="sortField">The field by which to sort the returned results.</param>
        /// <param name="sortOrder">The order by which to sort the returned results.</param>
        /// <param name="startIndex">The queried page identity to start querying.</param>
        /// <param name="maxCount">The queried page size.</param>
        /// <param name="totalCount">Returns the total number of related parent elements to this element.</param>
        /// <returns>The queried sorted related parent elements</returns>
        public AFNamedCollectionList<AFElement> GetParents(AFCategory category, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount, out int totalCount)
        {
            return GetParentsImpl(category, sortField, sortOrder, null, startIndex, maxCount, true, out totalCount);
        }

        private AFNamedCollectionList<AFElement> GetParentsImpl(AFCategory category, AFSortField sortField, AFSortOrder sortOrder,
                    string startName, int startIndex, int maxCount, bool returnTotalCount, out int totalCount)
        {
            AFObject.CheckNullOrDeleted("category", category);
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            AFObject.VerifyDatabaseParameter("category", Database, category, false);

            AFNamedCollectionList<AFElement> result;

            if (IsNew)
            {
                result = new AFNamedCollectionList<AFElement>(
                                AFIdentity.NamedCollectionList, AFIdentity.Element, 
                                AFCollectionType.UserDefined | AFCollectionType.NoAutoCheckOut | AFCollectionType.AllowedParentSubType, 
                                this);
                totalCount = 0;
                // For an unsaved element the local Parent counts only when it carries the
                // category.
                if (Parent != null && Parent.Categories.Contains(category))
                {
                    totalCount++;
                    result.Add(Parent);
                }
                return result;
            }

            Service.dcElementHeader[] headers;
            DateTime changeDateTime;
            bool endOfList;
            using (Support.AFSerialProxy proxy = GetProxy(false))
            {
                headers = proxy.GetElementList(Service.dcElementCollections.CategoryParentList
                    , this, category, QueryDate, DateTime.MinValue, startName, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out endOfList, out changeDateTime, out totalCount);
            }
            return new AFNamedCollectionList<AFElement>(AFIdentity.Element, AFCollectionType.UserDefined, this, headers);
        }

        #region Custom Data References
        /// <summary>
        /// Gets the reference types that are used by this element as a parent.
        /// </summary>
        /// <returns>All reference types used for the immediate parent</returns>
        public AFNamedCollectionList<AFReferenceType> GetReferenceTypes()
        {
            Guid[] sysRefTypeIDs = null;
            using (var proxy = GetProxy(false))
            {
                sysRefTypeIDs = proxy.GetElementReferenceTypeIDs(ID, AFVersion.VersionID, Name, Guid.Empty);
            }

            // Reference types from the server are merged with pending local references that are
            // neither unchanged nor deleted, so added links show up before they are checked in.
            lock (_transactable)
            {
                // Still need to consider new references (shortcut when we can)
                if (_elementReferences != null && _elementReferences.Count > 0)
                {
                    List<Guid> lst;
                    if (sysRefTypeIDs != null)
                        lst = new List<Guid>(sysRefTypeIDs);
                    else
                        lst = new List<Guid>();

                    foreach (Service.dcTypedElementReference eleRef in _elementReferences.Values)
                    {
                        if (eleRef.ChangeRowState != Service.dcChangeType.NoChange && eleRef.ChangeRowState != Service.dcChangeType.Deleted)
                        {
                            lst.Add(eleRef.ReferenceTypeID);
                        }
                    }
                    sysRefTypeIDs = lst.ToArray();
                }
            }

            AFNamedCollectionList<AFReferenceType> result = new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType, this);
            if (sysRefTypeIDs != null)
            {
                foreach (Guid systemID in sysRefTypeIDs)
                {
                    Guid id = Support.AFGuid.SystemReferenceTypeIDToID(Database, systemID);
                    // Duplicate ids from the server and local lists collapse to one entry. Ids
                    // that do not resolve in this Database are dropped.
                    if (!result.Contains(id))
                    {
                        AFReferenceType refType = AFReferenceType.GetReferenceType(Database, id, false);
                        if (refType != null)
                        {
                            result.Add(refType);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the reference types that relate two elements.
        /// </summary>
        /// <param name="relatedElement">The related element to this element should query the list of reference types.</param>
        /// <returns>The reference types that are used by this element as a parent for the child element.</returns>
        public AFNamedCollectionList<AFReferenceType> GetReferenceTypes(AFElement relatedElement)
        {
            AFObject.CheckNullOrDeleted("relatedElement", relatedElement);
            AFObject.VerifyDatabaseParameter("relatedElement", Database, relatedElement, false);

            Guid[] sysRefTypeIDs;
            using (var proxy = GetProxy(false))
            {
                sysRefTypeIDs = proxy.GetElementReferenceTypeIDs(ID, AFVersion.VersionID, Name, relatedElement.ID);
            }

            lock (_transactable)
            {
                // Still need to consider new references (shortcut when we can)
                if (_elementReferences != null && _elementReferences.Count > 0)
                {
                    List<Guid> lst;
                    if (sysRefTypeIDs != null)
                        lst = new List<Guid>(sysRefTypeIDs);
                    else
                        lst = new List<Guid>();

                    foreach (Service.dcTypedElementReference eleRef in _elementReferences.Values)
                    {
                        // Only pending local references to relatedElement are merged. References
                        // to other elements are ignored.
                        if (eleRef.ChangeRowState != Service.dcChangeType.NoChange && eleRef.ChangeRowState != Service.dcChangeType.Deleted && eleRef.ID == relatedElement.ID)
                        {
                            lst.Add(eleRef.ReferenceTypeID);
                        }
                    }
                    sysRefTypeIDs = lst.ToArray();
                }
            }

            AFNamedCollectionList<AFReferenceType> result = new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType, this);
            if (sysRefTypeIDs != null)
            {
                foreach (Guid systemID in sysRefTypeIDs)
                {
                    Guid id = Support.AFGuid.SystemReferenceTypeIDToID(Database, systemID);
                    if (!result.Contains(id))
                    {
                        AFReferenceType refType = AFReferenceType.GetReferenceType(Database, id, false);
                        if (refType != null)
                        {
                            result.Add(refType);
                        }
                    }
                }
            }
            return result;
        }

        #endregion Custom Data References
    }
}
