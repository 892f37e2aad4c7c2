/*
 * AFCategories holds the categories attached to one parent object, or the database-level list
 * itself, and keeps a cached copy of them. It loads that copy in one server call and passes back
 * the last modification time on the next call. Each returned header is turned into a category
 * object, reusing one already held by the system manager when its id matches. Inserts, removes and
 * clears are checked against the parent. A parent that cannot be extended, or a port or element
 * template that defines the categories, blocks the change, and a new parent that is not yet in a
 * database is first registered with the category's database. ImportCategories reads a
 * semicolon-separated name list, resolves each name in the database-level collection that matches
 * the parent type, and replaces the contents only when every name resolved.
 */
namespace OSIsoft.AF
{
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Diagnostics;
    using OSIsoft.AF.Modeling;
    using OSIsoft.AF.Notification;
    using OSIsoft.AF.Support;
    using OSIsoft.AF.Time;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using OSIsoft.AF.Service;
    using Properties;
    /// <summary>
    /// Represents a collection of <see cref="AFCategory"/>.
    /// </summary>
    /// <seealso cref="AFNamedCollection{AFCategory}"/>
    [ComVisible(false), Guid("3289b3d1-7bfa-47bc-bc2c-0a85b4fbb28b"), ClassInterface(ClassInterfaceType.None)]
    [DebuggerDisplay("Count = {Count}, {ItemIdentity}")]
    public sealed class AFCategories : AFNamedCollection<AFCategory>
    {
        /// <summary>
        /// Modification time returned by the last GetCategoryList call in LoadObjects; it is sent
        /// back as the starting point of the next call.
        /// </summary>
        private DateTime _lastRemoteUpdateTime;

        #region Construction
        /// <summary>
        /// Base constructor. Each constructor below picks the collection identity from the parent
        /// type and delegates here.
        /// </summary>
        internal AFCategories(AFIdentity identity, AFCollectionType collectionType, AFObject parent)
            : base(identity, collectionType, parent)
        { }
        /// <summary>
        /// Element templates and base elements share CategoriesElement, attributes and attribute
        /// templates share CategoriesAttribute, analyses and analysis templates share
        /// CategoriesAnalysis, and notification rules and rule templates share
        /// CategoriesNotificationRule.
        /// </summary>
        internal AFCategories(AFCollectionType collectionType, AFReferenceType parent)
            : this(AFIdentity.CategoriesReferenceType, collectionType, parent)
        { }
        internal AFCategories(AFCollectionType collectionType, AFTable parent)
            : this(AFIdentity.CategoriesTable, collectionType, parent)
        { }
        internal AFCategories(AFCollectionType collectionType, AFElementTemplate parent)
            : this(AFIdentity.CategoriesElement, collectionType, parent)
        { }
        internal AFCategories(AFCollectionType collectionType, AFBaseElement parent)
            : this(AFIdentity.CategoriesElement, collectionType, parent)
        { }
        internal AFCategories(AFCollectionType collectionType, AFAttributeTemplate parent)
            : this(AFIdentity.CategoriesAttribute, collectionType, parent)
        { }
        internal AFCategories(AFCollectionType collectionType, AFAttribute parent)
            : this(AFIdentity.CategoriesAttribute, collectionType, parent)
        { }
        internal AFCategories(AFCollectionType collectionType, AFAnalysis parent)
            : this(AFIdentity.CategoriesAnalysis, collectionType, parent)
        { }
        internal AFCategories(AFCollectionType collectionType, AFAnalysisTemplate parent)
            : this(AFIdentity.CategoriesAnalysis, collectionType, parent)
        { }
        internal AFCategories(AFCollectionType collectionType, AFNotificationRule parent)
            : this(AFIdentity.CategoriesNotificationRule, collectionType, parent)
        { }
        internal AFCategories(AFCollectionType collectionType, AFNotificationRuleTemplate parent)
            : this(AFIdentity.CategoriesNotificationRule, collectionType, parent)
        { }
        #endregion

        /// <summary>
        /// Adds an existing category object rather than creating one by name, so no server id or
        /// name validation is involved.
        /// </summary>
        internal AFCategory Add(AFCategory item, bool fromTemplate)
        {
            // The mode starts as InLoad and is passed by reference, so Load can change it.
            // InsertItem then receives the resulting mode, and while it still marks load mode,
            // InsertItem skips its parent checks.
            AFCollectionMode mode = AFCollectionMode.InLoad;
            this.Load(ref mode);
            // A null page and index -1 leave placement to the base InsertItem.
            this.InsertItem(null, -1, item, (int)mode, null);
            return item;
        }

        /// <summary>
        /// Gets the <see cref="AFDatabase"/> object.
        /// </summary>
        /// <value>The <see cref="AFDatabase"/> object.</value>
        /// <remarks>The property returns the same object as the <see cref="AFNamedCollection{T}.MyDatabase"/>.</remarks>
        public AFDatabase Database { [DebuggerStepThrough] get { return this.MyDatabase; } }

        /// <summary>
        /// Adds a new <see cref="AFCategory"/> object to the collection.
        /// </summary>
        /// <param name="name">The name of the new category.</param>
        /// <returns>The new <see cref="AFCategory"/> object.</returns>
        /// <exception cref="ArgumentException">The name of the new category is null, empty, or invalid.</exception>
        /// <exception cref="InvalidOperationException">The user does not have proper permissions to execute this operation.</exception>
        /// <exception cref="PIFoundationException">The operation encountered some retrieval problems with the underlying PI Network (e.g. target PINetMgr is down)</exception>
        public AFCategory Add(String name)
        {
            // Guid.Empty tells AddInternal to generate a new id for the category.
            return AddInternal(Guid.Empty, name);
        }

        internal AFCategory AddInternal(Guid id, String name)
        {
            // A reference collection cannot create categories by name, so this throws before the
            // name is validated or anything is checked out.
            if (IsRefCollection)
            {
                throw new InvalidOperationException(AFSupport.FormatString(
                    Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                    AFCollection.GetItemIdentity(this.Identity), name));
            }

            // The expanded and validated name replaces the argument and is the one given to the
            // new category.
            name = this.ExpandAndValidateName(name, "name", true);

            // The flag from InitEventItems is handed back to RaiseEventItems in the finally block,
            // so collected events are raised even when a later step throws.
            bool raiseEventItems = this.InitEventItems();
            try
            {
                // Must check out if necessary
                AFCollectionMode mode = this.AutoCheckOut(true, false);

                // The item identity is derived from the collection identity and is used both to
                // generate the id and to create the category.
                AFIdentity catIdentity = AFCollection.GetItemIdentity(this.Identity);

                // Generate ID if not provided
                if (id == Guid.Empty)
                {
                    // An id supplied by the caller, as in an internal add with a known Guid, is
                    // kept and not regenerated.
                    id = AFObject.NewGuid(this.PISystem, catIdentity);
                }

                AFCategory category = AFCategory.Create(catIdentity, this, id, name, false);
                this.AddItem(category, mode, null);
                return category;
            }
            finally
            {
                // Runs whether creation succeeded or threw, so event collection started above is
                // always closed.
                this.RaiseEventItems(raiseEventItems);
            }
        }

        /// <summary>
        /// Refreshes the collection's internal cache.
        /// </summary>
        /// <exception cref="PIFoundationException">The operation encountered some retrieval problems with the underlying PI Network (e.g. target PINetMgr is down)</exception>
        public void Refresh()
        {
            BaseRefresh();
        }

        /// <summary>
        /// Exposes the stored timestamp to the base loading code, and LoadObjects updates it after
        /// each fetch.
        /// </summary>
        internal override DateTime LastRemoteUpdateTime
        {
            get { return this._lastRemoteUpdateTime; }
            set { this._lastRemoteUpdateTime = value; }
        }

        /// <summary>
        /// Loads all objects by querying the object type specific RPC.
        /// </summary>
        /// <remarks>
        /// Should only be called from <see cref="AFItems{T}.Load"/>
        /// </remarks>
        /// <returns>New page of loaded items</returns>
        internal override IAFCollectionPage<AFCategory> LoadObjects(int page, bool fullReload)
        {
            bool allResultsFound;
            DateTime lastModified;
            dcCategory[] list;

            // The proxy is disposed right after the single call, before any items are built.
            using (AFSerialProxy proxy = this.GetProxy())
            {
                // The request is keyed by this collection's identity and parent, sorted by name
                // ascending, and uses NotPagedPageSize. The server reports whether all results
                // came back and its own last-modified time.
                list = proxy.GetCategoryList(this.Identity, this.ParentObject, LastRemoteUpdateTime,
                           AFSortField.Name, AFSortOrder.Ascending, NotPagedPageSize,
                           out allResultsFound, out lastModified);
            }

            // Stored before the items are loaded, so the next refresh starts from this server
            // time.
            this.LastRemoteUpdateTime = lastModified;
            // All results go into page 0, and allResultsFound tells the base loader whether the
            // list is complete.
            return this.Load(0, 0, fullReload, allResultsFound, false, (IList<IdcObjectHeader>)list);
        }

        /// <summary>
        /// Turns one server header into a category object for a collection being loaded. It is
        /// static so other collections can resolve category headers the same way.
        /// </summary>
        internal static AFCategory CreateLoadItem(PISystem system, AFDatabase database,
            AFCollection parentCollection, IdcObjectHeader header, AFCollectionType collType)
        {
            // Either cast may yield null. A full dcCategory carries the category type and data,
            // while a bare header carries only identity and id.
            IdcObjectData data = header as IdcObjectData;
            dcCategory objectInfo = header as dcCategory;
            // In a reference collection, a header without full category data only points at a
            // category defined elsewhere, so it is resolved by id instead of being created.
            if (null == objectInfo && collType.IsFlagSet(AFCollectionType.RefCollection))
            {
                return AFCategory.FindCategory(system, header.UniqueID);
            }
            // A category already known to the system manager is reused, so every collection refers
            // to the same object for a given id.
            AFCategory category = system.Manager.Categories.FindObject(AFTime.MaxValue, header.UniqueID, true);
            if (null != category)
            {
                // Full data refreshes the whole object, while a bare header refreshes only header
                // fields. Both update only when the incoming copy is newer.
                if (null != objectInfo)
                {
                    category.UpdateDataIfNewer(data, header, false, true);
                }
                else
                {
                    category.UpdateHeaderIfNewer(data, header);
                }
                return category;
            }

            // With full data the identity comes from CategoryType. A bare header has no type, so
            // it falls back to CategoryElement.
            AFIdentity identity = (objectInfo == null) ? AFIdentity.CategoryElement : AFCategory.Type2Identity(objectInfo.CategoryType);
            category = AFCategory.Create(system, database, identity, parentCollection, header);
            return category;
        }

        /// <summary>
        /// Delegates to the static overload, which works out the data itself by casting the header,
        /// so the data argument here is not passed on.
        /// </summary>
        internal override AFCategory CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
        {
            return CreateLoadItem(this.PISystem, this.Database, this, header, this.CollectionType);
        }

        internal override IList<AFCategory> FindItemsInCollection(IList<AFCategory> items,
            ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
        {
            // A null item list yields null rather than an empty result.
            if (items == null)
            {
                return null;
            }

            // Description filters compare each category's Description with the filter expression
            // through AFSupport.StringCompare. All other filter types go to the base search.
            if (filter.Type == AFPathFilterType.Description)
            {
                return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
                    delegate(AFCategory i) { return AFSupport.StringCompare(i.Description, filter.Expression, true); });
            }

            return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
        }

        internal override void InsertItem(IAFCollectionPage<AFCategory> list, int index, AFCategory item, int mode,
            AFReferenceType refType = null)
        {
            // Null and deleted categories are skipped without error, so the collection never gains
            // a deleted item.
            if (item == null || item.IsDeleted) { return; }

            // Skip the checks in load mode: the parent object's initialization is not completed yet.
            if (!AFCollection.IsInLoadMode(mode))
            {
                // When the server does not support adding categories, a base element parent must
                // allow extension, otherwise the insert throws with the parent's friendly name.
                if (!AFBaseElement.SupportsAddingCategories(this.PISystem))
                {
                    AFBaseElement baseElement = this.ParentObject as AFBaseElement;
                    if (baseElement != null && !baseElement.AllowElementToExtend)
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(
                            Resources.ERR_ALLOWELEMENTTOEXTEND,
                            this.Identity,
                            item,
                            baseElement.FriendlyName(true, false)));
                    }
                }

                // A port that has both an element template and an element has its allowed element
                // categories set by the template, so they cannot be changed here.
                AFPort port = this.ParentObject as AFPort;
                if (port != null && port.ElementTemplate != null && port.Element != null)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(
                        Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE,
                        "AllowedElementCategories",
                        port.FriendlyName(true, false)));
                }

                // A parent that is new and not yet in any database is first registered with the
                // category's database, so the parent and category end up in the same database. If
                // the parent matches none of the types tested below, nothing is registered.
                if (ParentObject?.AFTransactable?.IsNew == true &&
                    ParentObject.MyDatabase == null &&
                    item.Database != null)
                {
                    // Types are tested in a fixed order. Element templates, analysis templates,
                    // tables and reference types are added to the matching named collection of the
                    // database, while the other types are added with a null collection.
                    AFNotificationRuleTemplate ruleTemplate = ParentObject as AFNotificationRuleTemplate;
                    if (ruleTemplate != null)
                    {
                        item.Database.AddNewObject(null, ruleTemplate);
                    }
                    else
                    {
                        AFNotificationRule rule = ParentObject as AFNotificationRule;
                        if (rule != null)
                        {
                            item.Database.AddNewObject(null, rule);
                        }
                        else
                        {
                            AFElementTemplate template = ParentObject as AFElementTemplate;
                            if (template != null)
                            {
                                item.Database.AddNewObject(item.Database.ElementTemplates, template);
                            }
                            else
                            {
                                AFNotification notification = ParentObject as AFNotification;
                                if (notification != null)
                                {
                                    item.Database.AddNewObject(null, notification);
                                }
                                else
                                {
                                    AFAnalysisTemplate analysisTemplate = ParentObject as AFAnalysisTemplate;
                                    if (analysisTemplate != null)
                                    {
                                        item.Database.AddNewObject(item.Database.AnalysisTemplates, analysisTemplate);
                                    }
                                    else
                                    {
                                        AFAnalysis analysis = ParentObject as AFAnalysis;
                                        if (analysis != null)
                                        {
                                            item.Database.AddNewObject(null, analysis);
                                        }
                                        else
                                        {
                                            AFTable table = ParentObject as AFTable;
                                            if (table != null)
                                            {
                                                item.Database.AddNewObject(item.Database.Tables, table);
                                            }
                                            else
                                            {
                                                AFReferenceType referenceType = ParentObject as AFReferenceType;
                                                if (referenceType != null)
                                                {
                                                    item.Database.AddNewObject(item.Database.ReferenceTypes, referenceType);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reached for every insert that did not throw, including load-mode inserts that
            // skipped all checks above.
            base.InsertItem(list, index, item, mode, refType);
        }

        protected override bool RemoveItem(int page, AFCategory item, int mode)
        {
            // A null item is reported as not removed.
            if (item == null) { return false; }

            // Outside load mode, a category defined by the element's template chain throws here.
            // In load mode the defining template is returned instead.
            AFElementTemplate template = CheckIfDefinedByElementTemplate(item, AFCollection.IsInLoadMode(mode));
            if (template != null)
            {
                // When the defining template is deleted, the mode is forced to full, so the
                // category can be removed along with it. Otherwise only a full-mode removal
                // proceeds and any other mode returns false.
                if (template.IsDeleted)
                {
                    mode = (int)AFCollection.SetFullMode(mode);
                }
                else if (!AFCollection.IsFullMode(mode))
                {
                    return false;
                }
            }

            // The port template check runs only outside load mode, because during loading the
            // parent's initialization is not complete.
            if (!AFCollection.IsInLoadMode(mode))
            {
                CheckIfDefinedByPortTemplate();
            }

            return base.RemoveItem(page, item, mode);
        }

        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // Unloading, or a user-defined collection, clears everything through the base without
            // the template rules below.
            if (inUnload || this.IsUserDefined)
            {
                base.ClearItems(page, inUnload, keepNewItems);
                return;
            }
            // Clearing the allowed categories of a port that is defined by a template and attached
            // to an element is refused, just as an insert is.
            AFPort port = this.ParentObject as AFPort;
            if (port != null && port.ElementTemplate != null && port.Element != null)
            {
                throw new InvalidOperationException(AFSupport.FormatString(
                    Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE,
                    "AllowedElementCategories",
                    port.FriendlyName(true, false)));
            }

            // Without a parent element that has a template, nothing in the collection can come
            // from a template, so a plain clear is enough.
            AFBaseElement baseElement = this.ParentObject as AFBaseElement;
            if (baseElement == null || baseElement.Template == null)
            {
                base.ClearItems(page, inUnload, keepNewItems);
                return;
            }

            // Non-template categories are copied to a separate list first, because RemoveItem
            // changes the collection, which cannot be enumerated while modified. Categories that
            // come from the template stay in place.
            var targetItems = new List<AFCategory>();
            foreach (AFCategory category in this)
            {
                if (!category.IsFromTemplate(this))
                {
                    targetItems.Add(category);
                }
            }
            if (targetItems.Count > 0)
            {
                // No event collection is started while unloading, and the finally block closes
                // only what was started here.
                bool raiseEventItems = !inUnload && this.InitEventItems();
                try
                {
                    // Without a parent there is nothing to notify, so that case is passed into the
                    // removal mode along with the unload flag.
                    bool raiseEvents = (ParentObject != null);
                    AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full,
                        !raiseEvents, inUnload);

                    foreach (AFCategory category in targetItems)
                    {
                        // Each removal runs through the overridden RemoveItem, so the template and
                        // port checks still apply to every category.
                        this.RemoveItem(page, category, (int)mode);
                    }

                    if (raiseEvents)
                    {
                        // Deletion of non-templated objects must be notified manually.
                        ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh,
                            ItemIdentity, Guid.Empty, ParentObject.ID, !inUnload);
                    }
                }
                finally
                {
                    this.RaiseEventItems(raiseEventItems);
                }
            }
        }

        /// <summary>
        /// Walks from the element's template up through BaseTemplate, looking for a template whose
        /// categories contain the item. Outside load mode a match throws, and in load mode the
        /// match is returned. Non-element parents or no match give null.
        /// </summary>
        private AFElementTemplate CheckIfDefinedByElementTemplate(AFCategory item, bool inLoad)
        {
            AFBaseElement element = this.ParentObject as AFBaseElement;
            if (element != null)
            {
                AFElementTemplate template = element.Template;
                int iter = 0;
                while (template != null)
                {
                    if (template.Categories.Contains(item))
                    {
                        if (inLoad)
                        {
                            return template;
                        }
                        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_CANNOT_REMOVE_TMPLITEM,
                            item.Identity, item, element.FriendlyName(true, false), template.FriendlyName(true, false)));
                    }
                    template = template.BaseTemplate;
                    // The walk stops when the chain returns to the first template or after 1000
                    // steps. For a chain T1 -> T2 -> T1, it checks T1, moves to T2, checks T2, and
                    // stops when it returns to T1. A loop among base templates that never returns
                    // to T1 ends at the count limit.
                    if (template == element.Template || iter >= 1000)
                    {
                        // if circular reference, then prevent infinite loop with iterations
                        break;
                    }
                    ++iter;
                }
            }
            return null;
        }

        /// <summary>
        /// Holds the same port rule as InsertItem and ClearItems, used by RemoveItem outside load
        /// mode.
        /// </summary>
        private void CheckIfDefinedByPortTemplate()
        {
            AFPort port = this.ParentObject as AFPort;
            if (port != null && port.ElementTemplate != null && port.Element != null)
            {
                throw new InvalidOperationException(AFSupport.FormatString(
                    Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE,
                    "AllowedElementCategories",
                    port.FriendlyName(true, false)));
            }
        }

        internal void RemoveTemplateItem(AFCategory item, bool fullDelete)
        {
            // A full delete uses Full plus Delete, otherwise RemoveRelationship is used.
            AFCollectionMode mode = (fullDelete) ? (AFCollectionMode.Full | AFCollectionMode.Delete) : AFCollectionMode.RemoveRelationship;
            // InLoad is always added, so RemoveItem returns the defining template instead of
            // throwing and skips the port check.
            mode |= AFCollectionMode.InLoad;            
            this.RemoveItem(-1, item, (int)mode);
        }

        /// <summary>
        /// Removes template-derived categories, or every category when removeAll is set, for
        /// example when the template link is dropped or replaced.
        /// </summary>
        internal void RemoveTemplateItems(bool removeAll)
        {
            // The targets are gathered before removal because RemoveItem changes the collection
            // being enumerated.
            var targetItems = new List<AFCategory>();
            // ReadOnly loop
            foreach (AFCategory  category in this)
            {
                if (removeAll || category.IsFromTemplate(this))
                {
                    targetItems.Add(category);
                }
            }

            AFCollectionMode mode = AFCollectionMode.Full | AFCollectionMode.DefinedByTemplate |
                AFCollectionMode.InLoad | AFCollectionMode.Delete;
            if (removeAll)
            {
                // NotDefinedByTemplate is added only when removing all items, because non-template
                // categories are then removed too.
                mode |= AFCollectionMode.NotDefinedByTemplate;
            }

            // Read & write loop
            foreach (AFCategory category in targetItems)
            {
                this.RemoveItem(-1, category, (int)mode);
            }
        }

        internal void ImportCategories(AFImportInfo importInfo, String categoryString)
        {
            // A null string leaves the collection unchanged, with no error.
            if (null != categoryString)
            {
                char[] seperator = new char[] { ';' };
                // For example, "Pump; Valve;;Pump" splits into "Pump", " Valve", "" and "Pump".
                // After trimming, the empty entry is skipped and the second "Pump" is not added
                // twice, giving [Pump, Valve].
                String[] catNames = categoryString.Split(seperator);
                if (null != catNames)
                {
                    List<AFCategory> categories = new List<AFCategory>();
                    List<String> notFound = new List<String>();
                    if (null != categories && null != notFound)
                    {
                        AFCategories catCollection = null;
                        AFObject obj = this.ParentObject;

                        // Names are resolved in the database-level collection matching the parent
                        // type, and a port uses element categories. Any other parent type leaves
                        // catCollection null, so the import does nothing.
                        if (obj is AFAnalysis || obj is AFAnalysisTemplate)
                        {
                            catCollection = this.Database.AnalysisCategories;
                        }
                        else if (obj is AFBaseElement || obj is AFElementTemplate || obj is AFPort)
                        {
                            catCollection = this.Database.ElementCategories;
                        }
                        else if (obj is AFAttribute || obj is AFAttributeTemplate)
                        {
                            catCollection = this.Database.AttributeCategories;
                        }
                        else if (obj is AFReferenceType)
                        {
                            catCollection = this.Database.ReferenceTypeCategories;
                        }
                        else if (obj is AFTable)
                        {
                            catCollection = this.Database.TableCategories;
                        }
                        else if (obj is AFNotificationRule || obj is AFNotificationRuleTemplate)
                        {
                            catCollection = this.Database.NotificationRuleCategories;
                        }
                        
                        if (null != catCollection)
                        {
                            foreach (String catName in catNames)
                            {
                                String trimmedCatName = catName.Trim();
                                if (!String.IsNullOrEmpty(trimmedCatName))
                                {
                                    AFCategory category = catCollection[trimmedCatName];
                                    // A category that exists but is deleted is not recreated and
                                    // is reported as not found, because the create branch requires
                                    // the lookup to return null.
                                    if (null != category && !category.IsDeleted)
                                    {
                                        if (!categories.Contains(category))
                                        {
                                            categories.Add(category);
                                        }
                                    }
                                    else if (category == null && importInfo != null && importInfo.CreateCategories)
                                    {
                                        // Created only when import settings allow it. Categories
                                        // created here stay in the database even if another name
                                        // later fails and the import throws.
                                        category = catCollection.Add(trimmedCatName);
                                        if (null != category)
                                        {
                                            categories.Add(category);
                                        }
                                        else
                                        {
                                            notFound.Add(trimmedCatName);
                                        }
                                    }
                                    else
                                    {
                                        notFound.Add(trimmedCatName);
                                    }
                                }
                            }

                            // The contents are replaced only when every name resolved, so a failed
                            // import leaves the current categories untouched.
                            if (notFound.Count <= 0)
                            {
                                if (this.Count > 0)
                                {
                                    // Clear goes through ClearItems, so on an element with a
                                    // template the template categories remain, and the Contains
                                    // check below keeps them from being added twice.
                                    this.Clear();
                                }
                                foreach (AFCategory category in categories)
                                {
                                    if (category != null)
                                    {
                                        if (!this.Contains(category))
                                        {
                                            this.Add(category);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Joins the unresolved names with ';'. For notFound ["X", "Y"] the
                                // message gets "X;Y" and uses the plural resource, while a single
                                // name uses the singular one.
                                bool first = true;
                                StringBuilder notFoundNames = new StringBuilder();
                                foreach (String notFoundName in notFound)
                                {
                                    if (null != notFoundName)
                                    {
                                        if (!first)
                                        {
                                            notFoundNames.Append(';');
                                        }
                                        else
                                        {
                                            first = false;
                                        }
                                        notFoundNames.Append(notFoundName);
                                    }
                                }
                                String err = (notFound.Count == 1) ?
                                    Resources.ERR_IMPORT_CATEGORY_NOT_FOUND :
                                    Resources.ERR_IMPORT_CATEGORIES_NOT_FOUND;
                                throw new ArgumentException(AFSupport.FormatString(err, notFoundNames.ToString()));
                            }
                        }
                    }
                }
            }
        }
    }
}
