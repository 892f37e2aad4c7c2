/*
 * Holds the attributes that belong to an element, to a parent attribute or to a notification
 * contact, and applies the rules for adding, inserting, removing and clearing them. User adds go
 * through AddInternal: it checks that the element may be extended, validates the name, checks the
 * collection out and passes the new item to the base AddItem, with change events batched and
 * flushed in a finally block. Load paths build items from service data headers or templates and
 * use InLoad modes, which bypass the user-facing checks in InsertItem and RemoveItem. Lookups by
 * name or path token fall back from the base search to relative path resolution, template ID
 * matching or the element's default attribute. The GetValue overloads and the IAFAttribute
 * interface members are thin adapters that forward to AFAttributeList or to the typed collection
 * members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Modeling;
namespace OSIsoft.AF.Asset
{
#region AFAttributes50

    /// <summary>
    /// An AFAttributes object contains a list of AFAttributes.
    /// </summary>
    /// 
    /// <remarks>
    /// Attributes contain performance equation information as well as the
    /// data references.[doc: Class is sealed]
    /// </remarks>
    /// 
    /// -----------------------------------------------------------------------------
    public sealed class AFAttributes : AFNamedCollection<AFAttribute>, IAFNamedCollection<IAFAttribute>, System.Collections.Generic.ICollection<IAFAttribute>, System.Collections.Generic.IEnumerable<IAFAttribute>, System.Collections.IEnumerable, System.Collections.Generic.IList<IAFAttribute>
    {
        /// <summary>
        /// Owning element. The element and parent-attribute constructors set it; the notification
        /// contact constructor leaves it null. Element, Database, the add and insert checks, and
        /// the transacted and securable parent lookups all see null in that case.
        /// </summary>
        private AFBaseElement _element;

        internal AFAttributes(AFCollectionType collectionType, AFBaseElement element)
            : base(AFIdentity.Attributes, collectionType, element)
        {
            _element = element;
        }

        /// <summary>
        /// For a child attribute list, the element comes from the parent attribute. Element-based
        /// rules such as AllowElementToExtend therefore still apply to nested attributes.
        /// </summary>
        internal AFAttributes(AFCollectionType collectionType, AFAttribute parent)
            : base(AFIdentity.Attributes, collectionType, parent)
        {
            _element = parent.Element;
        }

        /// <summary>
        /// _element stays null here, so element-specific checks are skipped for notification
        /// contact attribute lists.
        /// </summary>
        internal AFAttributes(AFCollectionType collectionType, AFNotificationContact notificationContact)
            : base(AFIdentity.Attributes, collectionType, notificationContact)
        {
        }

        /// <summary>
        /// Builds an attribute from a template while loading. Its ID is computed from the element
        /// ID and the template ID rather than drawn from NewGuid. The final true argument matches
        /// CreateLoadItem and differs from the false passed by AddInternal for user-created
        /// attributes.
        /// </summary>
        internal AFAttribute AddFromTemplate(AFAttributeTemplate template, OSIsoft.AF.Service.IdcBaseElement data)
        {
            // The InLoad flag makes InsertItem skip the extension, template and ownership checks
            // that apply to user inserts.
            AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
            AFAttribute item = new AFAttribute(this, OSIsoft.AF.Support.AFGuid.GenerateAttributeID(Element.ID, template.ID), template, true);
            // Service data, when supplied, is applied to the new item before insertion, so the
            // inserted attribute already carries its data reference, value and overrides.
            if (data != null)
                item.UpdateDataReferenceAndValueAndOverrides(data, false);

            // A null page and an index of -1 are passed through to the base InsertItem unchanged.
            this.InsertItem(null, -1, item, (int)mode);
            return item;
        }

        /// <summary>
        /// Gets the <see cref="AFDatabase">AFDatabase</see> to which this object belongs.
        /// </summary>
        public AFDatabase Database
        {
            // Without an owning element, as in notification contact lists, the collection's own
            // database is used.
            [DebuggerStepThrough] get { return (Element == null) ? this.MyDatabase : Element.Database; }
        }

        /// <summary>
        /// Gets an <see cref="AFAttribute">AFAttribute</see> object if this object has a parent attribute.  In other cases the value is null.
        /// </summary>
        public AFAttribute Parent
        {
            //Starting with AF 1.4.0, attribute list parent does not point to AFElement,
            //but rather to the actual parent that it belongs to. E.g. if this is list
            //of reference attribute's children, the parent is reference attribute.  If
            //it's list of element's attributes, parent is same as Element property above.
            //Thus, parent is not always AFElement
            [DebuggerStepThrough]
            get { return this.ParentObject as AFAttribute; }
        }

        /// <summary>
        /// Gets an <see cref="AFBaseElement">AFElement</see> object if this object has an element as a parent.  In other cases the value is null.
        /// </summary>
        public AFBaseElement Element
        {
            [DebuggerStepThrough]
            get { return _element; }
        }

        #region "Add"

        /// <summary>
        /// Adds an <see cref="AFAttribute">AFAttribute</see> object without a configuration string.
        /// </summary>
        /// <param name="name">
        /// The attribute name
        /// </param>
        /// <returns>
        /// An <see cref="AFAttribute">AFAttribute</see> object
        /// </returns>
        /// -----------------------------------------------------------------------------
        public AFAttribute Add(string name)
        {
            // A fresh ID is generated for each call; AddInternal performs the checks and the
            // insertion.
            return AddInternal(NewGuid(), name);
        }

        internal AFAttribute AddInternal(Guid id, string name)
        {
            // This check runs first, so a non-extensible element rejects the add before the name
            // is validated. The exception is marked not retryable. When Element is null the check
            // is skipped.
            if ((Element != null) && !Element.AllowElementToExtend)
                throw AFSDKExtension.SetNotRetryable(new System.InvalidOperationException(AFSupport.FormatString(AF.Properties.Resources.ERR_ALLOWELEMENTTOEXTEND, new object[] { Identity, name, Element.FriendlyName(true, false) })), false);

            // The name is validated before any checkout or event batching, so an invalid name
            // throws without side effects on the collection.
            name = this.ExpandAndValidateName(name, "name", true);

            // The flag from InitEventItems is passed to RaiseEventItems in the finally block, so
            // queued change events are handled even if checkout or AddItem throws.
            bool eventsAreDirty = this.InitEventItems();
            try
            {
                // The mode returned by AutoCheckOut is passed to AddItem and decides how the
                // insertion is recorded.
                AFCollectionMode mode = this.AutoCheckOut(true, false);

                // A user-added attribute starts with no trait. Load-created items instead take the
                // trait from their service header.
                AFAttribute item = new AFAttribute(this, id, name, OSIsoft.AF.Service.dcAttributeTrait.None, false);

                this.AddItem(item, mode, null);
                return item;
            }
            finally
            {
                this.RaiseEventItems(eventsAreDirty);
            }
	    }

        /// <summary>
        /// Gets the current attribute values for all AFAttributes in this AFAttributes collection.
        /// </summary>
        public AFValues GetValue()
        {
            // Each GetValue overload wraps the current collection in a new AFAttributeList and
            // delegates the read to it. The result has one entry per attribute the list holds.
            var attributeList = new AFAttributeList(this);
            return attributeList.GetValue();
        }
        
        /// <summary>
        /// Get the attribute values for all attributes in the list at the specified time 
        /// </summary>
        /// <param name="time">
        ///     Specifies the time for the value which is to be read.
        /// </param>
        public AFValues GetValue(AFTime time)
        {
            var attributeList = new AFAttributeList(this);
            return attributeList.GetValue(time);
        }

        /// <summary>
        /// Get the attribute values for all attributes in the list over the supplied time range
        /// </summary>
        /// <param name="timeRange">
        /// Specifies the time for the values which are to be read.
        /// </param>
        /// <example>
        ///     //Example:
        ///     AFTime t1 = new AFTime("2006-01-01");
        ///     AFTime t2 = new AFTime("2006-01-02");
        ///     AFTimeRange tr = new AFTimeRange(t1, t2);
        ///     
        ///     attributes = element.Attributes;
        ///     valueList = attributes.GetValue(tr);
        /// </example>
        public AFValues GetValue(AFTimeRange timeRange)
        {
            var attributeList = new AFAttributeList(this);
            return attributeList.GetValue(timeRange);
        }

        /// <summary>
        /// Get the attribute values for all attributes in the list in the specified AFCase.
        /// </summary>
        /// <param name="caseContext">The AFCase for which to retrieve values.</param>
        /// <example>
        /// <code>
        /// // C#:
        /// AFCase c = element.Cases["Case1"];
        /// valueList = element.Attributes.GetValue(c);
        /// </code>
        /// </example>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Object returned to caller")]
        public AFValues GetValue(AFCase caseContext)
        {
            var attributeList = new AFAttributeList(this);
            return attributeList.GetValue(caseContext);
        }

        #endregion

        /// <summary>
        /// Transactions are resolved at the owning element, even for a list of child attributes.
        /// The result is null when there is no element.
        /// </summary>
        internal override AFObject FindTransactedParentObject(bool searchPlugInParents)
        {
            return _element;
        }

        /// <summary>
        /// Security is checked against the owning element, the same object used for transactions.
        /// </summary>
        internal override AFObject FindSecurableParentObject(bool searchPlugInParents)
        {
            return _element;
        }

  #region Load/Save Internal
  
        /// <summary>
        /// Static factory used by the load path. The trait is read only when the header is a
        /// dcAttribute; otherwise it is None. The ID and name come from the header, and UpdateData
        /// then fills in the rest from the service data.
        /// </summary>
        internal static AFAttribute CreateLoadItem
            (
            AFCollection parentCollection,
            OSIsoft.AF.Service.IdcObjectData data,
            OSIsoft.AF.Service.IdcObjectHeader header,
            AFCollectionType collType,
            AFBaseElement element)
        {
            OSIsoft.AF.Service.dcAttributeTrait trait =
                (header as OSIsoft.AF.Service.dcAttribute)?.TraitID ?? OSIsoft.AF.Service.dcAttributeTrait.None;

            AFAttribute item = new AFAttribute(parentCollection, header.UniqueID, header.Name, trait, true);

            item.UpdateData(data, header, false, true);

            return item;
        }

        /// <summary>
        /// The instance form supplies this collection, its type and its element to the static
        /// factory.
        /// </summary>
        internal override AFAttribute CreateLoadItem(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            return CreateLoadItem(this, data, header, this.CollectionType, Element);
        }

        /// <summary>
        /// Resolves a path token. If the base lookup fails and the token holds a non-empty ID while
        /// an element exists, it first scans loaded attributes for one whose template ID equals the
        /// token ID. For example, a token carrying a template attribute's ID resolves to the
        /// element's attribute derived from that template. Failing that, FindAttribute searches the
        /// element by ID.
        /// </summary>
        internal override AFAttribute FindItemInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName)
        {
            AFAttribute item = base.FindItemInCollection(ref pathToken, relativeFrom, handlePathInName);
            if (item == null)
            {
                Guid emptyGuid = Guid.Empty;
                // Guid.Empty means the token carries only a name, and the base lookup already
                // covered that case.
                if ((!emptyGuid.Equals(pathToken.ID)) && (Element != null))
                {
                    if (Element.Template != null)
                    {
                        // Only already-loaded attributes are scanned, and only when the element
                        // has a template, since otherwise no attribute can carry a template ID.
                        foreach (AFAttribute loadedAttrib in this.GetLoadedObjectsEnumerable())
                        {
                            if (loadedAttrib.Template != null && (EqualityComparer<Guid>.Default.Equals(loadedAttrib.Template.ID, pathToken.ID)))
                            {
                                item = loadedAttrib;
                                break;
                            }
                        }
                    }

                    if (item == null)
                        item = AFAttribute.FindAttribute(Element, pathToken.ID);
                }
            }

            return item;
        }

        /// <summary>
        /// Applies one path filter. A null item list gives null. Each recognised filter returns the
        /// AddFoundItems result. When a category, trait, type or UOM expression cannot be resolved,
        /// control reaches the final return, which gives an empty list, so an unresolved filter
        /// matches nothing. Unhandled filter types go to the base class.
        /// </summary>
        internal override IList<AFAttribute> FindItemsInCollection(IList<AFAttribute> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
        {
            if (items == null)
                return null;

            switch (filter.Type)
            {
                case AFPathFilterType.Description:
                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFSupport.StringCompare(i.Description, filter.Expression, true));
                case AFPathFilterType.Template:
                    // Attributes without a template compare a null name against the expression.
                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFSupport.StringCompare(i.Template?.Name, filter.Expression, true));
                case AFPathFilterType.Category:
                    // An empty category expression matches attributes that have no categories at
                    // all.
                    if (string.IsNullOrEmpty(filter.Expression))
                    {
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => string.IsNullOrEmpty(i.CategoriesString));
                    }
                    else
                    {
                        // The category is looked up in the database's attribute categories. If
                        // there is no database or no such category, the filter matches nothing.
                        AFCategory category = Database?.AttributeCategories[filter.Expression];
                        if (category != null)
                        {
                            // The match name is computed once, outside the predicate, rather than
                            // once per item.
                            string catName = AFCategory.GetCategoryMatchName(category.Name);
                            return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFCategory.IsMatch(catName, i.CategoriesString, false));
                        }
                    }
                    break;
                case AFPathFilterType.Trait:
                    // An empty trait expression selects attributes that have no trait.
                    if (string.IsNullOrEmpty(filter.Expression))
                    {
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => i.Trait == null);
                    }
                    else
                    {
                        AFAttributeTrait trait;
                        ICollection<AFAttributeTrait> traits;

                        // The expression may name a single trait or a set of traits. A single
                        // trait is compared for equality; otherwise membership in the returned
                        // collection is tested, and attributes without a trait are excluded.
                        if (AFAttributeTrait.FindTraitFromPathExpression(filter.Expression, out trait, out traits))
                        {
                            if (trait != null)
                                return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => trait.Equals(i.Trait));

                            return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => i.Trait != null && traits.Contains(i.Trait));
                        }
                    }
                    break;
                case AFPathFilterType.Type:
                    // Type.GetType is called with throwOnError false and ignoreCase true. A name
                    // it cannot resolve gives null, and the filter then matches nothing instead of
                    // throwing.
                    Type type = Type.GetType(filter.Expression, false, true);
                    if (type != null)
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => type.Equals(i.Type));
                    break;
                case AFPathFilterType.UOM:
                    // An empty UOM expression selects attributes with no default UOM.
                    if (string.IsNullOrEmpty(filter.Expression))
                    {
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => i.DefaultUOM == null);
                    }
                    else
                    {
                        // The UOM is resolved through the PI system's UOM database. A missing
                        // system or database yields null and an empty result.
                        UOM uom = this.PISystem?.UOMDatabase?.UOMs[filter.Expression];
                        if (uom != null)
                            return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => uom.Equals(i.DefaultUOM));
                    }
                    break;
                default:
                    return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
            }

            return new List<AFAttribute>();
        }

        /// <summary>
        /// Looks up by name with path support. When handlePathInName is set and the collection is
        /// only partially loaded, the plain base lookup is deferred until after path handling.
        /// Path-like names are resolved relative to the parent attribute or the element. The
        /// literal "[.]" means the parent element's default attribute.
        /// </summary>
        internal override AFAttribute GetItemTyped(string name, bool returnDeletedItems, bool handlePathInName, bool inLoad)
        {
            AFAttribute item = null;
            bool searchLoadedOnly = (handlePathInName && this.IsPartiallyLoaded);
            if (!searchLoadedOnly)
                item = base.GetItemTyped(name, returnDeletedItems, handlePathInName, inLoad);
            if ((item == null) && handlePathInName && !string.IsNullOrEmpty(name))
            {
                // ".", ".." or any path separator character marks a relative path. It resolves
                // from the parent attribute when this is a child list, otherwise from the element.
                if ((name == ".") || (name == "..") || (name.IndexOfAny(OSIsoft.AF.Support.AFConstants.ANY_PATH_SEPARATOR) >= 0))
                {
                    if (Parent != null)
                       item = AFAttribute.FindAttribute(name, Parent);
                    else
                        item = AFAttribute.FindAttribute(name, Element);
                }
                else if (string.Equals(name, "[.]", StringComparison.OrdinalIgnoreCase))
                {
                    // ParentObject is an attribute for child lists, so "[.]" resolves only in a
                    // list that belongs directly to an element.
                    AFBaseElement parentElement = ParentObject as AFBaseElement;
                    if (parentElement != null)
                        item = parentElement.DefaultAttribute;
                }
            }

            // In the partially loaded case, the plain name lookup runs only after path resolution
            // found nothing.
            if (searchLoadedOnly && (item == null))
                item = base.GetItemTyped(name, returnDeletedItems, handlePathInName, inLoad);

            return item;
        }

        /// <summary>
        /// Null or deleted items are ignored. Outside load mode, and for lists that are neither
        /// reference nor user-defined, the item must belong to an element whose element allows
        /// extension. Its parent attribute must not be template-defined, and it must not already
        /// belong to another collection. Child items then inherit hidden and excluded from their
        /// parent.
        /// </summary>
        internal override void InsertItem(IAFCollectionPage<AFAttribute> list, int index, AFAttribute item, int mode, AFReferenceType refType = null)
        {
            if ((item == null) || item.IsDeleted)
                return;   // cannot insert destroyed item.

            if (!AFCollection.IsInLoadMode(mode) && (!IsRefCollection) && (!IsUserDefined))
            {
                if ((Element == null) || (item.Element == null))
                    throw new System.InvalidOperationException(AFSupport.FormatString(AF.Properties.Resources.ERR_ADDING_DYNATTRIBUTE, new object[] { item }));
                else if (!Element.AllowElementToExtend)
                    throw new System.InvalidOperationException(AFSupport.FormatString(AF.Properties.Resources.ERR_ALLOWELEMENTTOEXTEND, new object[] { Identity, item, Element.FriendlyName(true, false) }));
                else if ((Parent != null) && (Parent.Template != null))
                    throw new System.InvalidOperationException(AFSupport.FormatString(AF.Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, new object[] { "Attributes", Parent.FriendlyName(true, false) }));

                // Re-inserting an item already in this collection passes; only ownership by a
                // different collection throws.
                AFAttributes currCollection = item.ParentCollection<AFAttributes>();
                if ((currCollection != null) && (currCollection != this))
                    throw new System.InvalidOperationException(AFSupport.FormatString(AF.Properties.Resources.ERR_ITEM_OWNED_BY_ANOTHER, new object[] { item.Identity, item.Name, currCollection.ParentObject.Identity, currCollection.ParentObject.FriendlyName(true, false) }));

                // Inheritance only turns hidden and excluded on and never clears them. This runs
                // before the base insert.
                if (Parent != null)
                {
                    if (Parent.IsHidden)
                        item.IsHidden = true;
                    if (Parent.IsExcluded)
                        item.IsExcluded = true;
                }
            }

            base.InsertItem(list, index, item, mode, refType);
        }

        /// <summary>
        /// Removes an attribute. A template-defined attribute on an element cannot be removed
        /// outside load mode. In load mode it is removed with full mode if its template is deleted,
        /// or only when the mode carries the delete flag; otherwise false is returned and nothing
        /// changes.
        /// </summary>
        protected override bool RemoveItem(int page, AFAttribute item, int mode)
        {
            if (item == null)
                return false;
            if ((Element != null) && (item.Template != null))
            {
                if (!AFCollection.IsInLoadMode(mode))
                    throw new System.InvalidOperationException(AFSupport.FormatString(AF.Properties.Resources.ERR_CANNOT_REMOVE_TMPLITEM, new object[] { item.Identity, item, Element.FriendlyName(true, false), item.Template.ElementTemplate.FriendlyName(true, false) }));
                else if (item.Template.IsDeleted)
                    mode = (int)AFCollection.SetFullMode(mode);
                else if (!AFCollection.IsDeleteMode(mode))
                    return false;
            }

            // InitEventItems is not called in load mode because of the short circuit, so the flag
            // stays false and no event batch is opened.
            bool eventsAreDirty = !AFCollection.IsInLoadMode(mode) && this.InitEventItems();
            try
            {
                // For a notification, the matching content entry for this attribute ID is removed
                // before the attribute itself, using the same mode.
                if (Element is AFNotification notification)
                    notification.Contents.RemoveItemInternal(notification.GetContent(item.ID), (AFCollectionMode) mode);
        
                return base.RemoveItem(page, item, mode);
            }
            finally
            {
                this.RaiseEventItems(eventsAreDirty);
            }
        }

        /// <summary>
        /// A full clear happens on unload, for user-defined lists, without an element, or for an
        /// element that has no template and is not a notification. Otherwise only attributes
        /// without a template are removed, and template-defined ones stay in place.
        /// </summary>
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            if (inUnload || IsUserDefined || (Element == null) || ((Element.Template == null) && !(Element is AFNotification)))
                base.ClearItems(page, inUnload, keepNewItems);
            else if ((Element.Template != null) || (Element is AFNotification))
            {
                // Targets are gathered first so that RemoveItem does not change the collection
                // while it is being enumerated.
                List<AFAttribute> attrsToRemove = new List<AFAttribute>();

                foreach (AFAttribute item in this)
                {
                    if (item.Template == null)
                        attrsToRemove.Add(item);
                }
                if (attrsToRemove.Count > 0)
                {
                    bool eventsAreDirty = (!inUnload) && this.InitEventItems();
                    try
                    {
                        // When a parent object exists, it receives one SubObjectRefresh event
                        // after all removals, and !refresh is passed into the removal mode.
                        bool refresh = (this.ParentObject != null);
                        var mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, !refresh, inUnload);
                        foreach (AFAttribute item in attrsToRemove)
                        {
                            RemoveItem(page, item, (int) mode);
                        }

                        if (refresh)
                            ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, ItemIdentity, System.Guid.Empty, ParentObject.ID, !inUnload);
                    }
                    finally
                    {
                        this.RaiseEventItems(eventsAreDirty);
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the service data to each loaded attribute and, recursively, to the child
        /// attributes of those that have children. It returns true if any item or nested list
        /// reported a change. Every item is processed even after one has changed, because the
        /// update call is evaluated before the flag is set.
        /// </summary>
        internal bool UpdateDataReferenceAndValue(OSIsoft.AF.Service.IdcBaseElement typedData, bool raiseEvents)
        {
            if (IsDeleted)
                return false;

            bool updated = false;
            IEnumerator<AFAttribute> attribsEnum = this.GetLoadedObjectsEnumerator();
            while (attribsEnum.MoveNext())
            {
                AFAttribute item = attribsEnum.Current;
                if (item.UpdateDataReferenceAndValueAndOverrides(typedData, raiseEvents))
                    AFObject.SetBool(ref updated);
                if (item.GetHasChildren(true) && item.Attributes.UpdateDataReferenceAndValue(typedData, raiseEvents))
                    AFObject.SetBool(ref updated);
            }
            return updated;
        }

        /// <summary>
        /// Removes one template-defined attribute. A full delete uses Full and DefinedByTemplate;
        /// otherwise Delete is used. InLoad is always added, so RemoveItem takes its load-mode path
        /// and does not throw for template items.
        /// </summary>
        internal void RemoveTemplateItem(AFAttribute item, bool fullDelete)
        {
            AFCollectionMode mode;
            if (fullDelete)
                mode = AFCollectionMode.Full | AFCollectionMode.DefinedByTemplate;
            else
                mode = AFCollectionMode.Delete;
            mode |= AFCollectionMode.InLoad;

            RemoveItem(-1, item, (int)mode);
        }

        /// <summary>
        /// With removeAll, every attribute is removed and NotDefinedByTemplate is added to the
        /// mode; otherwise only template-derived attributes are removed. InLoad together with
        /// Delete lets template items pass RemoveItem's guard.
        /// </summary>
        internal void RemoveTemplateItems(bool removeAll)
        {
            // Targets are collected before removal so that the collection is not changed during
            // enumeration.
            List<AFAttribute> attribsToRemove = new List<AFAttribute>();

            foreach (AFAttribute item in this)
            {
                if (removeAll || (item.Template != null))
                    attribsToRemove.Add(item);
            }

            AFCollectionMode mode = AFCollectionMode.Full | AFCollectionMode.DefinedByTemplate | AFCollectionMode.InLoad |
                                    AFCollectionMode.Delete;
            if (removeAll)
                mode |= AFCollectionMode.NotDefinedByTemplate;
            
            foreach (AFAttribute item in attribsToRemove)
            {
                RemoveItem(-1, item, (int)mode);
            }
        }

        #endregion

        #region IAFNamedCollection<IAFAttribute> Members

        IAFAttribute IAFNamedCollection<IAFAttribute>.this[string name]
        {
            get
            {
                return this[name];
            }
        }

        IAFAttribute IAFNamedCollection<IAFAttribute>.this[Guid id]
        {
            get
            {
                return this[id];
            }
        }
        #endregion

        #region ICollection<IAFAttribute> Members

        /// <summary>
        /// The item is cast with as, so any IAFAttribute that is not an AFAttribute reaches the
        /// typed Add as null. Contains, Remove, IndexOf, Insert and the indexer setter below follow
        /// the same pattern.
        /// </summary>
        void System.Collections.Generic.ICollection<IAFAttribute>.Add(IAFAttribute item)
        {
            this.Add(item as AFAttribute);
        }

        bool System.Collections.Generic.ICollection<IAFAttribute>.Contains(IAFAttribute item)
        {
            return this.Contains(item as AFAttribute);
        }

        /// <summary>
        /// Copies only loaded attributes, in enumeration order, into consecutive slots starting at
        /// arrayIndex, after checking for a null array and a negative index.
        /// </summary>
        void System.Collections.Generic.ICollection<IAFAttribute>.CopyTo(IAFAttribute[] array, int arrayIndex)
        {
            if (array == null)
                throw new System.ArgumentNullException("array");
            if (arrayIndex < 0)
                throw new System.ArgumentOutOfRangeException("arrayIndex");

            int index = arrayIndex;
            IEnumerator<AFAttribute> attribsEnum = this.GetLoadedObjectsEnumerator();
            while (attribsEnum.MoveNext())
            {
                array[index++] = attribsEnum.Current;
            }
        }

        bool System.Collections.Generic.ICollection<IAFAttribute>.IsReadOnly
        {
            get { return this.IsReadOnly; }
        }

        bool System.Collections.Generic.ICollection<IAFAttribute>.Remove(IAFAttribute item)
        {
            return this.Remove(item as AFAttribute);
        }
        #endregion

        #region IEnumerable<IAFAttribute> Members

        /// <summary>
        /// An iterator that adapts the typed enumerator to IAFAttribute. Enumeration starts on the
        /// first MoveNext, and the using block disposes the inner enumerator when iteration
        /// finishes or the outer enumerator is disposed.
        /// </summary>
        System.Collections.Generic.IEnumerator<IAFAttribute> System.Collections.Generic.IEnumerable<IAFAttribute>.GetEnumerator()
        {
            using (IEnumerator<AFAttribute> enumerator = ((IEnumerable<AFAttribute>)this).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    AFAttribute item = enumerator.Current;
                    yield return item;
                }
            }
        }
        #endregion

        #region IList<IAFAttribute> Members

        int System.Collections.Generic.IList<IAFAttribute>.IndexOf(IAFAttribute item)
        {
            return this.IndexOf(item as AFAttribute);
        }

        void System.Collections.Generic.IList<IAFAttribute>.Insert(int index, IAFAttribute item)
        {
            this.Insert(index, item as AFAttribute);
        }

        /// <summary>
        /// The getter returns the typed item. The setter casts with as, so a non-AFAttribute value
        /// is assigned as null.
        /// </summary>
        IAFAttribute System.Collections.Generic.IList<IAFAttribute>.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = value as AFAttribute;
            }
        }
        #endregion
    }
#endregion
}
