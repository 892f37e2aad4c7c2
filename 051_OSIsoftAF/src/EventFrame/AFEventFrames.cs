using System;
using System.Collections.Generic;
using System.Security.Principal;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UnitsOfMeasure;
using AFSDKResources = OSIsoft.AF.Properties.Resources;


namespace OSIsoft.AF.EventFrame
{
    /// <summary>
    /// Represents a collection of <see cref="AFEventFrame"/> objects.
    /// </summary>
    public sealed class AFEventFrames : AFNamedCollection<AFEventFrame>
    {
        #region AFEventFrame Collection Public Members

        /// <summary>
        /// The <see cref="AFDatabase"/> that this collection belongs to.
        /// </summary>
        public AFDatabase Database
        {
            get => MyDatabase;
        }

        /// <summary>
        /// The <see cref="AFEventFrame"/> that contains this collection.
        /// </summary>
        public AFEventFrame Parent
        {
            get => ParentObject as AFEventFrame;
        }

        /// <summary>
        /// Indicates whether the loaded event frames are kept in memory.
        /// </summary>
        public bool KeepInMemory
        {
            get => BaseKeepInMemory;
            set => BaseKeepInMemory = value;
        }
        #endregion

        #region AFEventFrame Collection Internal Members

        /// <summary>
        /// AllowDuplicateNames is always added, so frames in this collection may share names. A
        /// null parent leaves _database null, and the base database is used instead.
        /// </summary>
        internal AFEventFrames(AFCollectionType collectionType, AFEventFrame parent)
            : base(AFIdentity.EventFrames, collectionType | AFCollectionType.AllowDuplicateNames, parent)
        {
            _database = parent?.MyDatabase;
        }

        internal override DateTime LastRemoteUpdateTime
        {
            get => _lastRemoteUpdateTime;
            set => _lastRemoteUpdateTime = value;
        }

        private AFDatabase _database;

        private DateTime _lastRemoteUpdateTime;

        internal override AFDatabase MyDatabase
        {
            // Falls back to the base database when no parent database was captured.
            get => _database ?? base.MyDatabase;
        }

        internal override PISystem MyPISystem
        {
            get => _database?.PISystem ?? base.MyPISystem;
        }

        /// <summary>
        /// Fetches one page of event frames from the server, sorted ascending by start time. For
        /// paged collections, when the start page info carries a last name, the request is widened
        /// by its duplicate count. Frames sharing that boundary name are then fetched again, and
        /// Load receives the same dupCount. For collections that are not paged, a single request
        /// starts at index 0 with NotPagedPageSize, no last name and no skip.
        /// </summary>
        internal override IAFCollectionPage<AFEventFrame> LoadObjects(int page, bool fullReload)
        {
            int pageSize;
            int startIndex;
            string lastName;
            int dupCount = 0;
            bool skipLastMatch;

            if (TryGetPagedCollection(out IAFPagedCollection<AFEventFrame> coll))
            {
                // loads apply to same timestamp only since we return min datetime
                pageSize = coll.PageSize;
                // Example: page 3 with PageSize 100 starts at index 300. The first page needs no
                // start page info, so lastName stays null and dupCount stays 0.
                startIndex = (page * pageSize);

                AFCollection<AFEventFrame>.AFPageInfo startPI = GetStartPageInfo(page);
                if (startPI == null)
                {
                    lastName = null;
                }
                else
                {
                    lastName = startPI.LastName;
                    dupCount = startPI.LastDuplicateCount;
                    // Widening example: PageSize 100 with LastDuplicateCount 2 asks for 102 items,
                    // so the two repeated boundary entries do not shorten the page.
                    pageSize += dupCount;
                }

                // if paging skip the last item only when it is a full duplicate
                skipLastMatch = (page == 0 || GetCount() == 0);
                // Replaced by the server's update time once the list call returns.
                LastRemoteUpdateTime = DateTime.MinValue; // leave up to remote pisystem for now
                                                          // as it should never pick up false 
                                                          // LastUpdatedTimes anyway...
            }
            else
            {
                pageSize = NotPagedPageSize;
                startIndex = 0;
                lastName = null;
                skipLastMatch = false;
            }

            OSIsoft.AF.Service.dcEventFrameHeader[] list;
            bool isSorted;
            using (Support.AFSerialProxy proxy = GetProxy())
            {
                list = proxy.GetEventFrameList(OSIsoft.AF.Service.dcEventFrameCollections.EventFrame,   // collection
                                               ParentObject,                    // ParentObject
                                               LastRemoteUpdateTime,            // lastUpdated
                                               lastName,                        // lastName
                                               startIndex,                      // start
                                               AFSortField.StartTime,           // field
                                               AFSortOrder.Ascending,           // order
                                               pageSize,                        // max
                                               skipLastMatch,                   // skipLastMatch
                                               out isSorted,                    // isSorted
                                               out DateTime remoteUpdateTime,   // remoteUpdate
                                               out int totalCount);             // totalCount
                LastRemoteUpdateTime = remoteUpdateTime;
                // Count holds the server's total, not just the number of items on the loaded page.
                SetCount(totalCount);
            }
            // Load will call CreateLoadItem for all the IdcEventFrameData's in fullData.
            return Load(page, dupCount, fullReload, isSorted, false, list);
        }

        /// <summary>
        /// Rebuilds the collection from references by resolving each ID through the manager. IDs
        /// that resolve to nothing, or to a deleted frame, are skipped, so the item count can end
        /// up below the count set from references.Length. The collection is marked loaded before
        /// the null check, so a null list or missing PISystem leaves it empty but loaded.
        /// </summary>
        internal void LoadReferences(OSIsoft.AF.Service.dcTypedElementReference[] references)
        {
            ClearItems(-1, true, true); // we know the list is empty anyway at this point unless the service filtered out things...
            IsLoaded = true;
            if (PISystem != null && references != null) // but it could be that the service has filtered out things we don't have permissions to read...
            {
                AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
                SetCount(references.Length); // need to do before loading entries so that when we decode supers we have it right...
                foreach (OSIsoft.AF.Service.dcTypedElementReference data in references)
                {
                   
                    var eventFrame = PISystem.Manager.EventFrames.FindObject(ParentObject, data.ID, true);
                    if (eventFrame != null && !eventFrame.IsDeleted)
                    {
                        // Load mode bypasses the permission, circular-reference, duplicate and
                        // parent-linking steps of InsertItem.
                        InsertItem(null, -1, eventFrame, (int)mode, null);  
                    }
                }
            }
        }

        /// <summary>
        /// Returns the instance the manager already holds for this ID at queryDate, after
        /// refreshing its header. A new object is created only when none is held. A reference
        /// collection given a header that is not an event frame header looks the frame up by ID
        /// instead. Any other header type falls through to the normal lookup.
        /// </summary>
        internal static AFEventFrame CreateLoadItem(PISystem system, AFDatabase database, AFCollection parentCollection, OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
        {
            if (!(header is OSIsoft.AF.Service.IdcEventFrameHeader))
            {
                if (collType.IsFlagSet(AFCollectionType.RefCollection))            // this means we only have references - so we don't have the header here...
                {
                    return AFEventFrame.FindEventFrame(system, header.UniqueID, queryDate);
                }
            }
            AFEventFrame retval = system.Manager.EventFrames.FindObject(queryDate, header.UniqueID, true);
            if (retval != null)
            {
                retval.UpdateHeaderIfNewer(data, header);   // probably already done by Manager, but not hurt to just make sure for when DB unloaded OR a different database....
                return retval;
            }

            retval = AFBaseElement.Create<AFEventFrame>(system, database, parentCollection, data, header, queryDate, null, true, true);
            return retval;
        }

        internal override AFEventFrame CreateLoadItem(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            return CreateLoadItem(PISystem, Database, this, data, header, CollectionType, AFVersion.GetQueryDate(this));
        }

        /// <summary>
        /// Handles description, template, category, reference type and type filters; every other
        /// filter type goes to the base class. An expression that cannot be resolved (unknown
        /// template, category or reference type, or an unparsable type) yields an empty list rather
        /// than falling back to the base class. An empty template or category expression matches
        /// frames that have none.
        /// </summary>
        internal override IList<AFEventFrame> FindItemsInCollection(IList<AFEventFrame> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
        {
            if (items == null)
            {
                return null;
            }
            else
            {
                switch (filter.Type)
                {
                    case AFPathFilterType.Description:
                        { return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFSupport.StringCompare(i.Description, filter.Expression, true)); }
                    case AFPathFilterType.Template:
                        if (string.IsNullOrEmpty(filter.Expression))
                        {
                            return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => i.Template == null);
                        }
                        else
                        {
                            AFElementTemplate elementTemplate = Database?.ElementTemplates[filter.Expression];

                            if (elementTemplate != null)
                            {
                                // A frame without a template never matches a named template.
                                return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => i.Template?.IsTypeOf(elementTemplate) ?? false);
                            }
                        }
                        return new List<AFEventFrame> ();
                    case AFPathFilterType.Category:
                        {
                            if (string.IsNullOrEmpty(filter.Expression))
                            {
                                return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => string.IsNullOrEmpty(i.CategoriesString));
                            }
                            else
                            {
                                AFCategory category = Database?.ElementCategories[filter.Expression];

                                if (category != null)
                                {
                                    string catName = AFCategory.GetCategoryMatchName(category.Name);
                                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFCategory.IsMatch(catName, i.CategoriesString, false));
                                }
                            }
                        }
                        return new List<AFEventFrame> ();
                    case AFPathFilterType.ReferenceType:
                        // Needs both a database and a parent event frame, so a database-level
                        // collection always gets an empty list for this filter.
                        if ((Database != null) && (Parent != null))
                        {
                            var reference = Database.ReferenceTypes[filter.Expression];  
                            if (reference != null)
                            {
                                AFCollectionList<AFEventFrame> searchItems = new AFCollectionList<AFEventFrame>(AFIdentity.EventFrame);
                                // The server search covers only direct children of Parent
                                // (AllDescendants false) with this reference type, including
                                // sandbox items. The items passed in are then kept only if the
                                // search also returned them.
                                using (var eventFrameSearch = new OSIsoft.AF.Search.AFEventFrameSearch (Database, string.Empty,
                                    new OSIsoft.AF.Search.AFSearchFilterToken[] { new OSIsoft.AF.Search.AFSearchFilterToken(OSIsoft.AF.Search.AFSearchFilter.Root, Parent?.GetPath(Database), OSIsoft.AF.Search.AFSearchOperator.Equal),
                            new OSIsoft.AF.Search.AFSearchFilterToken(OSIsoft.AF.Search.AFSearchFilter.ReferenceType, reference?.GetPath(Database), OSIsoft.AF.Search.AFSearchOperator.Equal),
                                    new OSIsoft.AF.Search.AFSearchFilterToken(OSIsoft.AF.Search.AFSearchFilter.SortOrder, pathToken.SortOrder.ToString(), OSIsoft.AF.Search.AFSearchOperator.Equal),
                                    new OSIsoft.AF.Search.AFSearchFilterToken(OSIsoft.AF.Search.AFSearchFilter.Sandbox, Boolean.TrueString, OSIsoft.AF.Search.AFSearchOperator.Equal),
                                    new OSIsoft.AF.Search.AFSearchFilterToken(OSIsoft.AF.Search.AFSearchFilter.AllDescendants, Boolean.FalseString, OSIsoft.AF.Search.AFSearchOperator.Equal)}))
                                {
                                    // Use a relatively long cache timeout for caching the search results.
                                    eventFrameSearch.CacheTimeout = TimeSpan.FromMinutes(5);

                                    foreach (AFEventFrame item in eventFrameSearch.FindObjects())
                                    {
                                        searchItems.Add(item);
                                    }
                                }
                                // An empty search result yields an empty list instead of every
                                // item.
                                if (searchItems.Count > 0)
                                {
                                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => searchItems.Contains(i));
                                }
                            }
                        }
                        return new List<AFEventFrame> ();
                    case AFPathFilterType.Type:
                        if (AFSupport.EnumTryParse(filter.Expression, out AFElementType type))
                        {
                            return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => type.Equals(i.Type));
                        }
                        return new List<AFEventFrame>();
                    default:
                        return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
                }
            }

        }

        /// <summary>
        /// Falls back to a path lookup relative to Parent only when the plain lookup misses and the
        /// name starts with "." or contains a backslash. A result that is not an AFEventFrame comes
        /// back as null.
        /// </summary>
        internal override AFEventFrame GetItemTyped(string name, bool returnDeletedItems, bool handlePathInName, bool inLoad)
        {
            AFEventFrame item = base.GetItemTyped(name, returnDeletedItems, handlePathInName, inLoad);
            if ((item == null) && handlePathInName && !string.IsNullOrEmpty(name))
            {
                if (name.StartsWith(".", StringComparison.OrdinalIgnoreCase) || name.IndexOf('\\') >= 0)
                {
                    item = AFObject.FindObject(name, Parent) as AFEventFrame;
                }
            }
            return item;
        }

        /// <summary>
        /// Null or deleted items are ignored without error. Outside load mode, these checks run
        /// before insertion: children support and write permission (skipped for temporary items),
        /// self-reference, max parents, reference type, attaching new objects to the reference
        /// type's database, check-out and duplicates. After base insertion the parent and child are
        /// linked and a change event is queued. If any of that fails, the item is removed again and
        /// the exception rethrown, so the collection never keeps a half-linked item.
        /// </summary>
        internal override void InsertItem(IAFCollectionPage<AFEventFrame> list, int index, AFEventFrame item, int mode, AFReferenceType refType)
        {
            if ((item == null) || item.IsDeleted)
                return;

            AFEventFrame parent = null;

            if (!IsInLoadMode(mode))
            {
                parent = Parent;

                if (!item.IsTemporary && (parent != null))
                {
                    parent.CheckEventFrameChildrenSupported(true);
                    parent.CheckWritePermission();
                }

                // Adding the collection's own owner as its child would make the frame its own
                // parent.
                if (item.Equals(ParentObject))
                {
                    throw new ArgumentException(AFSDKResources.ERR_CIRCULAR_REFERENCE);
                }

                item.CheckMaxParents(parent);

                if (!IsRefCollection && (refType == null))
                {
                    refType = DefaultReferenceType();
                    if (refType != null)
                    {
                        refType.CheckReferenceType(item.Name, "refType", Identity, ParentObject, item.Template, true);
                    }
                }

                if ((refType != null) && (refType.Database != null))         // goes to fulll's DB
                {
                    // A new parent that is not yet in a database is added before the item, so the
                    // item never lands in a database its parent is missing from.
                    if (((parent != null) && parent.IsNew) && (parent.Database == null))
                    {
                        refType.Database.AddNewObject<AFEventFrame>(this, parent);
                    }
                    if (item.IsNew && (item.Database == null))
                    {
                        refType.Database.AddNewObject<AFEventFrame>(this, item);
                    }
                }
                if (parent != null)
                {
                    item.AutoCheckOut(null, false, true, true, true);   // specify true, indicating we allow events to be raised.
                }
            }
            // Duplicates are rejected only outside load mode; in load mode, items are accepted as
            // the server returned them.
            if (!IsInLoadMode(mode) && CheckDuplicateItem(item))
            {
                throw new InvalidOperationException(AFSupport.FormatString(AFSDKResources.ERR_ALREADY_EXISTS, item));
            }
            // IMPORTANT: must remember to make sure we remove the item from the dictionary if we have to back it out...
            base.InsertItem(list, index, item, mode, refType);  // alerts happen here...

            if (!IsInLoadMode(mode))
            {
                try    // try to keep everything consistent
                {
                    if (parent != null)
                    {
                        item.SetParent(parent, refType);        // add super...
                        parent.AddEventFrameReference(item);   // add  child to parent...
                    }

                    // MyParentCollection is set only when the item's primary Parent is this
                    // collection's owner. An item added under an extra parent keeps its existing
                    // collection.
                    if ((ParentObject != null) && (item.Parent != null) && ParentObject.ID.Equals(item.Parent.ID))
                    {
                        item.MyParentCollection = this;
                    }

                    if (Database != null)
                    {
                        // A database-level collection reports the database ID as the parent of the
                        // change.
                        Guid parentId = parent != null ? parent.ID : Database.ID;
                        Database.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, item.Identity, item.ID, parentId);
                    }
                }
                catch
                {
                    // The back-out removal keeps the raise-events and in-load flags of the failed
                    // insert.
                    AFCollectionMode internalMode = AddRaiseEventsAndInLoad(AFCollectionMode.Full, IsRaiseEventsMode(mode), IsInLoadMode(mode));
                    base.RemoveItem(-1, item, (int)internalMode);   // remove from our collection as we attempted to add and something went wrong
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns false for null. In a reference collection, the item is removed in reference mode
        /// and DeleteItem is called with doDelete false. Otherwise, a new non-temporary item
        /// removed outside load mode is removed in full mode; anything else only loses the
        /// reference. DeleteItem runs only when base removal succeeded. Events gathered here are
        /// raised in finally, so they are flushed even when removal throws.
        /// </summary>
        protected override bool RemoveItem(int page, AFEventFrame item, int mode)
        {
            if (item == null)
            {
                return false;
            }

            // initEventItems: We should only call initEventItems once we know we're not in load mode.
            // That way, all events will be raised and saved until the end of the operation.
            bool pushedEvents = IsInLoadMode(mode) ? false : InitEventItems();

            try
            {
                bool retval = false;
                if (IsRefCollection)  // ref case
                {
                    mode = (int)SetReferenceMode(mode);
                    retval = base.RemoveItem(page, item, mode);   // alerts happen here...
                    item.DeleteItem(ParentObject, pushedEvents, IsInLoadMode(mode), false, true);   // if IsRefCollection the ParentObject does not have the reference, and ParentObject might be null..
                }
                else // not a RefCollection...
                {
                    if (!IsInLoadMode(mode))
                    {
                        // The delete permission check applies only outside load mode.
                        CheckDeletePermission(item);        // item better not be null here...
                    }
                    // hack for the time being for M2-UP
                    if (!IsInLoadMode(mode) && item.IsNew && !item.IsTemporary)
                    {
                        mode = (int)SetFullMode(mode);
                    }
                    else
                    {
                        mode = (int)SetReferenceMode(mode);
                    }

                    retval = base.RemoveItem(page, item, mode);    // alerts happen here... // works in both Ref or subscollection
                    AFEventFrame parent = ParentObject as AFEventFrame;
                    bool doDelete = IsFullMode(mode);

                    if (!IsInLoadMode(mode) && retval && (parent != null))
                    {
                        item.RemoveParent(parent.ID);       // remove from all parents...  don't need to check type on cast of 'super' since we are in a subcollection - same type as item itself...
                        // A non-root item that has just lost its last parent would be left
                        // unreachable, so it is deleted as well. Example: one parent, removed
                        // here, leaves Parents.Count 0 and doDelete becomes true.
                        if (!doDelete && !item.GetIsRoot(IsInLoadMode(mode)) && item.Parents.Count == 0) // means it's both orphaned, and has a parent property above...
                        {
                            doDelete = true;
                        }
                    }
                    if (retval)
                    {
                        item.DeleteItem(ParentObject, pushedEvents, IsInLoadMode(mode), doDelete, true);
                    }
                }
                return retval;
            }
            finally
            {
                RaiseEventItems(pushedEvents);
            }
        }

        internal void RemoveAll(bool inUnload)
        {
            ClearItems(-1, inUnload, false);
        }

        /// <summary>
        /// When unloading or user-defined, the base clear runs with no events pushed here.
        /// Otherwise only items whose Security allows delete are removed; the rest stay in the
        /// collection. Nothing is removed and no refresh event is queued when no item may be
        /// deleted.
        /// </summary>
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // If unloading, don't push any events.
            // If we're a user-defined collection, don't push events here.  Let the caller decide when to raise events.
            // Otherwise, check if we're already in the middle of pushing events.
            if (inUnload || IsUserDefined)
            {
                base.ClearItems(page, inUnload, keepNewItems);
                return;
            }
            bool pushedEvents = inUnload ? false : InitEventItems();
            try
            {
                List<AFEventFrame> deleteList = new List<AFEventFrame>();
                // Don't do the deletes within this loop because that will cause a foreach exception
                foreach (AFEventFrame item in this)
                {
                    if (item.Security.CanDelete)
                    {
                        deleteList.Add(item);
                    }
                }

                if (deleteList.Count > 0)
                {
                    bool parentNonNull = ParentObject != null;
                    // Per-item events are raised only when there is no ParentObject. With a
                    // parent, a single SubObjectRefresh event is queued on the parent instead.
                    AFCollectionMode internalMode = AddRaiseEventsAndInLoad(AFCollectionMode.Full, !parentNonNull, inUnload);
                    foreach (AFEventFrame item in deleteList)
                    {
                        RemoveItem(page, item, (int)internalMode);
                    }
                    if (parentNonNull)
                    {
                        // The refresh event asks for auto check-out only for reference or sub
                        // collections, and never when NoAutoCheckOut is set.
                        bool autoCheckOut = !NoAutoCheckOut && (IsRefCollection || IsSubCollection);
                        ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, ItemIdentity, Guid.Empty, ParentObject.ID, autoCheckOut);
                    }
                }
            }
            finally
            {
                RaiseEventItems(pushedEvents);
            }
        }

        #endregion

        #region Add Members

        /// <summary>
        /// Adds an existing event frame to the collection.
        /// </summary>
        /// <param name="item">
        /// The event frame being added to the collection.
        /// </param>
        public void Add(AFEventFrame item)
        {
            Add(item, null);
        }


        /// <summary>
        /// Adds an existing event frame to the collection while assigning it to a reference.
        /// </summary>
        /// <param name="item">
        /// The event frame being added to the collection.
        /// </param>
        /// <param name="refType">
        /// The AFReferenceType for the element reference to use when adding item to our collection.
        /// </param>
        public void Add(AFEventFrame item, AFReferenceType refType)
        {
            // Rejects null or deleted items, and items or reference types from another database.
            // If CheckDuplicateItem reports the item, the call does nothing and raises no error,
            // unlike InsertItem, which throws for a duplicate.
            AFObject.CheckNullOrDeleted(nameof(item), item);
            AFObject.VerifyDatabaseParameter(nameof(item), Database, item);
            AFObject.VerifyDatabaseParameter(nameof(refType), Database, refType);

            if (!CheckDuplicateItem(item))
            {
                if (!item.IsTemporary && (Parent != null))
                {
                    Parent.CheckWritePermission();
                }

                if (!IsRefCollection && (refType == null))
                {
                    refType = DefaultReferenceType();
                }

                if (refType != null)
                {
                    refType.CheckReferenceType(item.Name, "refType", Identity, ParentObject, item.Template, true);
                }

                // initEventItems: This is a top-level function.  We should never push events until we get into the CUD operation.
                bool pushedEvents = InitEventItems();

                try
                {
                    AFCollectionMode mode = AutoCheckOut(true, false);
                    AddItem(item, mode, refType);     // alerts happen in AddItem which calls base.InsertItem
                }
                finally
                {
                    RaiseEventItems(pushedEvents);
                }
            }
        }

        /// <summary>
        /// Creates a new event frame object and adds it to the collection.
        /// </summary>
        /// <param name="name">
        /// The name of the new event frame object. 
        /// <para>
        /// This parameter can be specified as a path relative to the event frame parent. 
        /// </para>
        /// </param>
        /// <returns>
        /// The newly added event frame.
        /// </returns>
        public AFEventFrame Add(string name)
        {
            return Add(name, null, null, null);
        }

        /// <summary>
        /// Creates a new event frame object and adds it to the collection.
        /// </summary>
        /// <param name="name">
        /// The name of the new event frame object. 
        /// <para>
        /// This parameter can be specified as a path relative to the event frame parent. 
        /// </para>
        /// </param>
        /// <param name="refType">
        /// The <see cref="AFReferenceType"/> for the element reference to use when adding the event frame.
        /// </param>
        /// <returns>
        /// The newly added event frame.
        /// </returns>
        public AFEventFrame Add(string name, AFReferenceType refType)
        {
            return Add(name, null, refType, null);
        }

        /// <summary>
        /// Creates a new event frame object and adds it to the collection.
        /// </summary>
        /// <param name="name">
        /// The name of the new event frame object. 
        /// <para>
        /// This parameter can be specified as a path relative to the event frame parent. 
        /// </para>
        /// </param>
        /// <param name="template">
        /// The template used to create the new event frame object being added to the collection.
        /// </param>
        /// <returns>
        /// The newly added event frame.
        /// </returns>
        public AFEventFrame Add(string name, AFElementTemplate template)
        {
            return Add(name, template, null, null);
        }

        /// <summary>
        /// Creates a new event frame object and adds it to the collection.
        /// </summary>
        /// <param name="name">
        /// The name of the new event frame object. 
        /// <para>
        /// This parameter can be specified as a path relative to the event frame parent. 
        /// </para>
        /// </param>
        /// <param name="template">
        /// The template used to create the new event frame object being added to the collection.
        /// </param>
        /// <param name="analysis">
        /// The analysis that will be writing to the event frame via manual entries or analysis levels.
        /// </param>
        /// <returns>
        /// The newly added event frame.
        /// </returns>
        public AFEventFrame Add(string name, AFElementTemplate template, AFAnalysis analysis)
        {
            return Add(name, template, null, analysis);
        }

        /// <summary>
        /// Creates a new event frame object and adds it to the collection.
        /// </summary>
        /// <param name="name">
        /// The name of the new event frame object. 
        /// <para>
        /// This parameter can be specified as a path relative to the event frame parent. 
        /// </para>
        /// </param>
        /// <param name="refType">
        /// The <see cref="AFReferenceType"/> for the element reference to use when adding the event frame.
        /// </param>
        /// <param name="template">
        /// The template used to create the new event frame object being added to the collection.
        /// </param>
        /// <returns>
        /// The newly added event frame.
        /// </returns>
        public AFEventFrame Add(string name, AFElementTemplate template, AFReferenceType refType)
        {
            return Add(name, template, refType, null);
        }

        /// <summary>
        /// Creates a new event frame object and adds it to the collection.
        /// </summary>
        /// <param name="name">
        /// The name of the new event frame object. 
        /// <para>
        /// This parameter can be specified as a path relative to the event frame parent. 
        /// </para>
        /// </param>
        /// <param name="refType">
        /// The <see cref="AFReferenceType"/> for the element reference to use when adding the event frame.
        /// </param>
        /// <param name="template">
        /// The template used to create the new event frame object being added to the collection.
        /// </param>
        /// <param name="analysis">
        /// The analysis that will be writing to the event frame via manual entries or analysis levels.
        /// </param>
        /// <returns>
        /// The newly added event frame.
        /// </returns>
        public AFEventFrame Add(string name, AFElementTemplate template, AFReferenceType refType, AFAnalysis analysis)
        {
            return AddInternal(NewGuid(), name, template, refType, analysis);
        }

        /// <summary>
        /// Rules checked here: no adding to a reference collection, a Database is required, the
        /// parent must be writable unless it is temporary, template and refType must come from this
        /// database, analysis requires server support, and the template must produce AFEventFrame.
        /// Under a temporary parent the frame is created temporary.
        /// </summary>
        internal AFEventFrame AddInternal(Guid id, string name, AFElementTemplate template, AFReferenceType refType, AFAnalysis analysis)
        {
            if (IsRefCollection)
            {
                throw new InvalidOperationException(AFSupport.FormatString(AFSDKResources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION, AFCollection.GetItemIdentity(Identity), name));
            }

            if (Database == null)
            {
                throw new InvalidOperationException(AFSupport.FormatString(AFSDKResources.ERR_MUST_ADD_TO_COLLECTION, ParentObject.FriendlyName(true)));
            }

            bool parentIsTemporary = false;

            if (Parent != null)
            {
                parentIsTemporary = Parent.IsTemporary;

                if (!parentIsTemporary)
                {
                    Parent.CheckWritePermission();
                }
            }

            AFObject.VerifyDatabaseParameter(nameof(template), Database, template, true);
            AFObject.VerifyDatabaseParameter(nameof(refType), Database, refType, true);

            if (analysis != null && !AFEventFrame.SupportsAnalysisGeneratedEventFrames(this.PISystem))
            {
                throw new InvalidOperationException(AFSupport.FormatString(AFSDKResources.ERR_ANALYSIS_GENERATED_NOTSUPPORTED, AFCollection.GetItemIdentity(Identity), name));
            }

            if (refType == null)
            {
                refType = DefaultReferenceType();
            }

            if (refType != null)
            {
                refType.CheckReferenceType(name, "refType", Identity, ParentObject, template, false);
            }

            // A template whose InstanceType is any other type is rejected here, before anything is
            // created or cached.
            if (template != null && typeof(AFEventFrame) != template.InstanceType)
                throw new ArgumentException(
                    AFSupport.FormatString(AFSDKResources.ERR_INVALID_TEMPLATE_INSTANCETYPE,
                        template.FriendlyName(true), typeof(AFEventFrame), template.InstanceType), nameof(template));

            AFEventFrame item = null;

            // initEventItems: This is a top-level function.  The caller should put off raising events until the caller calls RaiseEventItems
            bool pushedEvents = InitEventItems();

            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);
                item = AFBaseElement.Create(AFIdentity.EventFrame, this, id, name, template, analysis, QueryDate, Guid.Empty, AFReferenceStrength.Strong, parentIsTemporary, mode) as AFEventFrame;

                AddItem(item, mode, refType);      // alerts happen in AddItem which calls base.InsertItem

                // If the item was created temporary, it is set to temporary by AFBaseElement.Create.
                // At this point it can be removed from the cache and returned to the user.
                if (parentIsTemporary)
                {
                    // A frame created under a temporary parent is taken out of the cache before it
                    // is returned.
                    item.RemoveCachedObject();
                }

                return item;
            }
            catch
            {
                if (item != null)
                {
                    // Create put the frame in the cache, so a failed add removes it again, leaving
                    // no cached orphan.
                    item.RemoveCachedObject();    // since we put it in the cache...
                }
                throw;
            }
            finally
            {
                RaiseEventItems(pushedEvents);
            }
        }

        #endregion

        #region Refresh Members

        /// <summary>
        /// Discards the current cached value of the collection.
        /// </summary>
        public void Refresh()
        {
            BaseRefresh();
        }

        #endregion

        /// <summary>
        /// Uses the database's default reference type. With no Database, the value passed to
        /// CheckNullOrDeleted stays null.
        /// </summary>
        private AFReferenceType DefaultReferenceType()
        {
            AFReferenceType refType = null;
            if (refType == null && Database != null)
            {
                refType = Database.DefaultReferenceType;
            }

            AFObject.CheckNullOrDeleted("Default Reference Type", refType);

            return refType;
        }
    }
}
