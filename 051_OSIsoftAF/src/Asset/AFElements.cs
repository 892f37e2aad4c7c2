using OSIsoft.AF.Analysis;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Represents all the AF Elements that exist in an AFDatabase during a given time period.
    /// </summary>
    public sealed class AFElements : AFNamedCollection<AFElement>
    {
        /// <summary>
        /// This AFElements' actual parent database.
        /// </summary>
        private AFDatabase _database;
        private DateTime _lastRemoteUpdateTime;

        /// <summary>
        /// Creates a new AFCollection of type AFElement with the given collection type and parent object.
        /// Parent should be a database or element.
        /// </summary>
        /// <param name="collectionType">The type of collection.</param>
        /// <param name="parent">The parent that owns this collection.</param>
        internal AFElements(AFCollectionType collectionType, AFObject parent)
            : base(AFIdentity.Elements, collectionType, parent)
        {
            _database = (parent == null) ? null : parent.MyDatabase;
        }

        /// <summary>
        /// Gets the parent AFDatabase that owns this collection.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get { return MyDatabase; }
        }

        /// <summary>
        /// Gets the parent AFDatabase or Element that owns this collection.
        /// </summary>
        public AFObject Parent
        {
            [DebuggerStepThrough]
            get { return ParentObject; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this collection should be kept (reside) in memory. (AutoLoad).
        /// </summary>
        public bool KeepInMemory
        {
            get { return BaseKeepInMemory; }
            set { BaseKeepInMemory = value; }
        }

        /// <summary>
        /// Adds an AFElement and its children with the default reference type.  Adding an AFElement with a child then makes the child AFElement's a Child of the AFElement.
        /// </summary>
        /// <param name="item">The AFElement to add.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if the AFElement to add is null.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown if the database is null.</exception>
        /// <exception cref="System.ArgumentException">Thrown if the reference type is null and the collection is a Reference AFCollection.</exception>
        public void Add(AFElement item)
        {
            Add(item, null);
        }

        /// <summary>
        /// Adds an AFElement and its children with the default reference type.
        /// Adding an AFElement with a child then makes the child AFElement's a Child of the AFElement.
        /// </summary>
        /// <param name="item">The AFElement to add.</param>
        /// <param name="refType">The reference type that should be used when adding the item.  This field is required if the item being added is the child of an AFElement.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if the AFElement to add is null.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown if the database is null.</exception>
        /// <exception cref="System.ArgumentException">Thrown if the reference type is null and the collection is a Reference AFCollection or if the item and the reference type are of different databases.</exception> 
        public void Add(AFElement item, AFReferenceType refType)
        {
            AFObject.CheckNullOrDeleted("item", item);
            AFObject.VerifyDatabaseParameter("item", Database, item, false);
            AFObject.VerifyDatabaseParameter("refType", Database, refType, true);

            if (Database == null)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, ParentObject.FriendlyName())).SetNotRetryable();
            }

            // Adding an element that is already in the collection does nothing and throws nothing.
            if (CheckDuplicateItem(item))
            {
                return;
            }

            if (IsRefCollection == false)
            {
                // A new element already in some other collection must be detached first, or it
                // would sit in two owning collections.
                if (item.IsNew && item.IsAddedToCollection)
                {
                    // Must be detached before inserting collections
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ELEMENT_ALREADY_ADDED, item.FriendlyName()));
                }

                if (refType == null)
                {
                    refType = DefaultReferenceType();
                }
                if (refType != null)
                {
                    // Check for a valid database first.
                    refType.CheckReferenceType(item.Name, "refType", Identity, ParentObject, item.Template, true);
                }
            }
            else
            {
                // A reference collection takes no reference type; passing one is an argument
                // error.
                if (refType != null)
                {
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_REFTYPE_SPECIFIED, item.IdentityString, item.Name), "refType");
                }
            }

            // Events gathered during the add are always raised in the finally block, even when
            // AddItem throws.
            bool raiseEvents = InitEventItems();
            try
            {
                // If item is new, we need to check it out and increment its count to prevent the
                // object being deleted before AddItem can be called.
                AFCollectionMode mode = AutoCheckOut(true, false);

                // Elements under a database are always checked out; the server checks them back in
                // if the collection has no checkout mode.
                if (ParentObject is AFDatabase)
                {
                    // For AFDatabase elements, we always checkout the element.  Note:  it's possible the collection does not
                    // have check out mode, but the impact the transaction is only handled on the server and the element gets checked out
                    // temporarily and checked back in by the server.
                    mode = item.AutoCheckOut(null, false, true, true, true);
                }

                AddItem(item, mode, refType);
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Creates an AFElement object that is a child of the element with the specified name and adds it to the collection.
        /// </summary>
        /// 
        /// <remarks>
        /// Since most AFElements have the element template set to null, calling Add(name) will create an element that is
        /// only a place holder.
        /// </remarks>
        /// 
        /// <param name="name">The name of the new AFElement.</param>
        /// <returns>The new AFElement object.</returns>
        public AFElement Add(string name)
        {
            return Add(name, null, null, DBNull.Value);
        }

        /// <summary>
        /// Creates an AFElement object that is a child of the element with the specified name and adds it to the collection.
        /// </summary>
        /// 
        /// <remarks>
        /// Since most AFElements have the element template set to null, calling Add(name) will create an element that
        /// is only a place holder.
        /// </remarks>
        /// 
        /// <param name="name">The name of the new AFElement.</param>
        /// <param name="refType">The reference type between the parent and child objects.</param>
        /// <returns>The new AFElement object.</returns>
        public AFElement Add(string name, AFReferenceType refType)
        {
            return Add(name, null, refType, DBNull.Value);
        }

        /// <summary>
        /// Creates an AFElement object that is a child of the element with the specified name,
        /// based on the passed in Template, and adds it to this collection.
        /// </summary>
        /// <param name="name">The name of the new AFElement.</param>
        /// <param name="template">The template for this new AFElement.</param>
        /// <returns>The new AFElement object.</returns>
        public AFElement Add(string name, AFElementTemplate template)
        {
            return Add(name, template, null, DBNull.Value);
        }

        /// <summary>
        /// Creates an AFElement object that is a child of the element with the specified name,
        /// based on the passed in Template and effective date, and adds it to this collection.
        /// </summary>
        /// <param name="name">The name of the new AFElement.</param>
        /// <param name="template">The template for this new AFElement.</param>
        /// <param name="effectiveDate">The effective date for the new AFElement.</param>
        /// <returns>The new AFElement object.</returns>
        public AFElement Add(string name, AFElementTemplate template, object effectiveDate)
        {
            return Add(name, template, null, effectiveDate);
        }

        /// <summary>
        /// Creates an AFElement object that is a child of the element with the specified name,
        /// based on the passed in Template and reference type, and adds it to this collection.
        /// </summary>
        /// <param name="name">The name of the new AFElement.</param>
        /// <param name="template">The template for this new AFElement.</param>
        /// <param name="refType">The reference type to the new child AFElement.</param>
        /// <returns>The new AFElement object.</returns>       
        public AFElement Add(string name, AFElementTemplate template, AFReferenceType refType)
        {
            return Add(name, template, refType, DBNull.Value);
        }

        /// <summary>
        /// Creates an AFElement object that is a child of the element with the specified name,
        /// based on the passed in Template, reference type, and effective date, and adds it to this collection.
        /// </summary>
        /// <param name="name">The name of the new AFElement.</param>
        /// <param name="template">The template for this new AFElement.</param>
        /// <param name="refType">The reference type to the new child AFElement.</param>
        /// <param name="effectiveDate">The effective date for the new AFElement.</param>
        /// <returns>The new AFElement object.</returns>
        public AFElement Add(string name, AFElementTemplate template, AFReferenceType refType, object effectiveDate)
        {
            return AddInternal(NewGuid(), name, template, refType, effectiveDate);
        }

        /// <summary>
        /// Creates an AFElement object that is a child of the element with the specified name,
        /// based on the passed in Template, reference type, and effective date, and adds it to this collection.
        /// </summary>
        /// <param name="id">The Id of the new AFElement.</param>
        /// <param name="name">The name of the new AFElement.</param>
        /// <param name="template">The template for this new AFElement.</param>
        /// <param name="refType">The reference type to the new child AFElement.</param>
        /// <param name="effectiveDate">The effective date for the new AFElement, or DBNull.Value for none.</param>
        /// <returns>The new AFElement object.</returns>
        internal AFElement AddInternal(Guid id, string name, AFElementTemplate template, AFReferenceType refType, object effectiveDate)
        {
            // A reference collection only links existing elements; a new named element must be
            // created in an owning collection.
            if (IsRefCollection)
            {
                throw new InvalidOperationException(
                    AFSupport.FormatString(Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION, AFCollection.GetItemIdentity(Identity), name)).SetNotRetryable();
            }
            if (Database == null)
            {
                throw new InvalidOperationException(
                AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, ParentObject.FriendlyName())).SetNotRetryable();
            }

            AFObject.VerifyDatabaseParameter("template", Database, template, true);
            AFObject.VerifyDatabaseParameter("refType", Database, refType, true);

            if (refType == null)
            {
                refType = DefaultReferenceType();
            }

            if (refType != null)
            {
                // Check for a valid database first.
                refType.CheckReferenceType(name, "refType", Identity, ParentObject, template, false);
            }

            // The template's InstanceType picks what is built: an AFModel template gives a model,
            // any type other than AFElement is refused, and no template gives a plain element.
            AFIdentity identity = AFIdentity.Element;
            if (template != null)
            {
                if (template.InstanceType == typeof(AFModel))
                {
                    identity = AFIdentity.Model;
                }
                else if (template.InstanceType != typeof(AFElement))
                {
                    throw new ArgumentException(AFSupport.FormatString(
                        Properties.Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE,
                            template.FriendlyName(), typeof(AFElement), template.InstanceType),
                            "template");
                }
                // A template marked BaseTemplateOnly can only be derived from, never used to make
                // an element.
                if (template.BaseTemplateOnly)
                {
                    throw new ArgumentException(AFSupport.FormatString(
                        Properties.Resources.ERR_OBJECT_FROM_BASE_TEMPLATE_ONLY,
                            template.Name, name),
                            "template");
                }
            }

            AFElement result = null;
            bool raiseEvents = InitEventItems();
            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);
                Guid parentId = ParentObject.ID;
                AFReferenceStrength refStrength;
                if (refType != null)
                {
                    refStrength = refType.Strength;
                }
                else
                {
                    // Reached only when DefaultReferenceType gave null; that call runs
                    // CheckNullOrDeleted first, and Strong is used if it returns without a type.
                    var defaultType = DefaultReferenceType();
                    refStrength = defaultType != null ? defaultType.Strength : AFReferenceStrength.Strong;
                }
                AFTime queryDate = QueryDate;
                AFTime effectTime = AFTime.MinValue;
                // DBNull.Value means no effective date, and effectTime stays at AFTime.MinValue.
                if (effectiveDate != DBNull.Value)
                {
                    effectTime = AFTime.ResolveTime(effectiveDate, AFTime.MaxValue);
                    // An effective date later than the query date would make the new element
                    // invisible at that date, so the element is created at AFTime.MaxValue
                    // instead.
                    if (effectTime > queryDate)
                    {
                        queryDate = AFTime.MaxValue;
                    }
                }
                // The element is created at the adjusted query date before AddItem, and its
                // effective date is set only after it is in the collection.
                result = AFBaseElement.Create(identity, this, id, name, template, null, queryDate, parentId, refStrength, false, AFCollectionMode.None) as AFElement;

                AddItem(result, mode, refType);

                if (effectiveDate != DBNull.Value)
                {
                    result.AFVersion.EffectiveDate = effectTime;
                }
                return result;
            }
            catch
            {
                // On failure the half-made element is dropped from the object cache so a later
                // lookup by id does not find an element that never joined the collection.
                if (result != null)
                {
                    result.RemoveCachedObject();
                }
                throw;
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Refreshes the AFElements' values from the PI System.
        /// </summary>
        public void Refresh()
        {
            BaseRefresh();
        }

        /// <summary>
        /// Returns any server adjustments to the total count of elements.  This will add or subtract from the total count of elements.
        /// </summary>
        /// <returns>The number to add to the count of elements on the server.</returns>
        protected override int GetCountAdjustment()
        {
            int adjustment = 0;

            // Under a database the count adjustment comes from the database, under an element from
            // that element; any other parent gives zero.
            if (ParentObject is AFDatabase)
            {
                if (Database != null)
                {
                    adjustment = Database.GetElementCountAdjustment();
                }
            }
            else
            {
                AFElement element = ParentObject as AFElement;
                if (element != null)
                {
                    adjustment = element.GetCountAdjustment();
                }
            }
            return adjustment;
        }

        internal override void AddCountAdjustmentToTrace(AFETWTraceBuffer buffer)
        {
            if (ParentObject is AFDatabase)
            {
                if (Database != null)
                {
                    Database.AddElementCountAdjustmentToTrace(buffer);
                }
            }
            else
            {
                AFElement element = ParentObject as AFElement;
                if (element != null)
                {
                    element.AddCountAdjustmentToTrace(buffer);
                }
            }
        }

        /// <summary>
        /// Returns whether the item with the given id is known to have been deleted from this collection (on the server).
        /// This supports having the client collection number adjusted on the client for items that are added and removed during a paged list of items.
        /// </summary>
        /// <param name="id">The AFElement id to check if it has been deleted on the server.</param>
        protected override bool IsRemovedFromCollection(Guid id)
        {
            if (ParentObject is AFDatabase)
            {
                if (Database != null)
                {
                    return Database.IsElementRemovedFromCollection(id);
                }
            }
            else
            {
                AFElement element = ParentObject as AFElement;
                if (element != null)
                {
                    return element.IsRemovedFromCollection(id);
                }
            }
            return false;
        }

        /// <summary>
        /// Allows derived classes to check if an item that just loaded is in the collection of deleted objects and if so opt to adjust their count.
        /// </summary>
        /// <param name="item">The item that is in the collection of deleted items.</param>
        protected override void AdjustForLoadedItem(AFObject item)
        {
            if (item == null)
            {
                return;
            }

            bool adjustCount = false;
            if (ParentObject is AFDatabase)
            {
                if (Database != null)
                {
                    adjustCount = Database.AdjustForLoadedElement(item as AFElement);
                }
            }
            else
            {
                AFElement element = ParentObject as AFElement;
                if (element != null)
                {
                    adjustCount = element.AdjustForLoadedItem(item as AFElement);
                }
            }

            // A loaded item already known as deleted on the server was counted in the server
            // total, so the count drops by one.
            if (adjustCount)
            {
                this.AdjustCount(-1);
            }
        }

        /// <summary>
        /// Allows the derived class to grab a lock on the parent element when adding an element to a page in the event that adding an element to a page changes the data of the parent element.
        /// </summary>
        /// <param name="page">The page the item is being added to.</param>
        /// <param name="index">The index the item is being added to.</param>
        /// <param name="item">The referenced AFElement.</param>
        /// <param name="refType">The referave type to add.</param>
        /// <param name="inLoad">Are we in load mode or not.</param>
        /// <returns>The result of the base AFCollection.BeforeAddToPage.</returns>
        protected override int BeforeAddToPage(int page, ref int index, AFElement item, AFReferenceType refType, bool inLoad)
        {
            bool addToDataStoreCache = true;
            // Reference bookkeeping happens only for real adds; items coming in during a load
            // already have their references on the server.
            if (!inLoad)
            {
                if (ParentObject is AFDatabase)
                {
                    // no special web api endpoint for adding reference
                    if (refType != null)
                    {
                        addToDataStoreCache = item.AddDatabaseReference(refType);
                    }

                    // data is modified, must refresh on next save call
                    if (IsPaging)
                    {
                        item.DatabasePagedRefreshRequired = true;
                    }
                }
                else
                {
                    AFElement element = ParentObject as AFElement;
                    if (element != null && refType != null)
                    {
                        addToDataStoreCache = element.AddElementReference(refType, item);
                    }
                }
            }

            // When the reference was already written to the data store cache by
            // AddDatabaseReference or AddElementReference, the item is passed on as if in load
            // mode so the base does not record the add a second time.
            return base.BeforeAddToPage(page, ref index, item, refType, inLoad || !addToDataStoreCache);
        }

        /// <summary>
        /// Allows the derived class to check if the item is still on some other page before it canbe removed from this one, for example if the item has been moved to a new collection.
        /// </summary>
        /// <param name="page">The page index.</param>
        /// <param name="item">The item to remove.</param>
        /// <param name="mode">The mode to perform on this item.</param>
        /// <returns></returns>
        protected override int RemoveFromPage(int page, AFElement item, ref int mode)
        {
            if (item == null)
            {
                return page;
            }
            bool addToDataStoreCache = false;
            if (!AFCollection.IsInLoadMode(mode))
            {
                // When autocheckout is supported, check to see whether the service will checkout the element on removing the reference. 
                // In this case, we need to set the local object to deleting, and reset the local object to undelete as needed.
                bool serviceAutoCheckOut = false;
                if (ParentObject is AFDatabase)
                {
                    if (PISystem.SupportsCompositionAutoCheckOut())
                    {
                        serviceAutoCheckOut = item.IsCompositionDatabaseReference();
                    }
                    // Full removal is asked for only in full mode and only when the service will
                    // not check the element out on its own.
                    addToDataStoreCache = item.RemoveDatabaseReference(false, true, AFCollection.IsFullMode(mode) && !serviceAutoCheckOut);
                }
                else
                {
                    AFElement element = ParentObject as AFElement;
                    if (element != null)
                    {
                        if (PISystem.SupportsCompositionAutoCheckOut())
                        {
                            serviceAutoCheckOut = element.IsCompositionReference(item, false);
                        }
                        // When the service handles the checkout, the local reference removal does
                        // not check out or fully remove; all three flags turn off together.
                        addToDataStoreCache = element.RemoveElementReference(item, !serviceAutoCheckOut, AFCollection.IsFullMode(mode) && !serviceAutoCheckOut, !serviceAutoCheckOut);
                    }
                    else
                    {
                        AFEventFrame eventFrame = ParentObject as AFEventFrame;
                        if (eventFrame != null)
                        {
                            // no special web api endpoint for removing reference
                            eventFrame.RemoveElementReference(item.ID, false);
                        }
                    }
                }

                // The service checks the element out itself when it removes a composition
                // reference, so the local removal is switched to full mode to mark the object
                // deleting, to be undeleted as needed.
                if (serviceAutoCheckOut)
                {
                    mode = AFCollection.SetFullMode(mode);
                }
            }

            // A return of -2 tells the caller the reference removal was already taken into the
            // data store cache, so the base page removal is skipped.
            if (addToDataStoreCache)
            {
                return -2;
            }

            return base.RemoveFromPage(page, item, ref mode);
        }

        /// <summary>
        /// Loads a page of AFElements from the given id in a batch mode.  This is protected because
        /// when the AFSDK accesses the collection and does not have the requested page we cannot guarantee
        /// that the object exists in its correct order based on query date.
        /// 
        /// We load pages when an asset is a root object.  In this case we know there is only one query date
        /// for the whole page of elements. (MajorVersion (etc.) queries can only be used when the parent of the collection
        /// is does not have a QueryDate (i.e. is a root object)).
        /// 
        /// If we have an element with multiple version loaded, then the query will use the element's QueryDate (or its parent's
        /// query date if it's element not loaded, and list will be empty anyway), and subsequent requested pages will
        /// have the wrong results (and the wrong element) for the second page.
        /// </summary>
        /// <param name="id">The id where the page fetch should start.  If Guid.Empty then the first page will be fetched.</param>
        /// <param name="listPage">The object returned containing the elements loaded.</param>
        /// <returns>The new index where the next page fetch should happen.  If -1 then there are no more pages to retrieve.</returns>
        internal override int LoadPage(Guid id, out IAFCollectionPage<AFElement> listPage)
        {
            listPage = null;

            int newIndex;
            AFObject parent = (Parent != null ? Parent : Database);
            dcElementHeader[] headers;

            using (AFSerialProxy proxy = GetProxy())
            {
                // A Guid.Empty start id fetches the first page; the empty name means the fetch
                // goes by id only.
                headers = proxy.GetElementPage(PageSize, parent, QueryDate, id, String.Empty, out newIndex);
            }

            // A negative index means there are no more pages, and listPage is left null.
            if (newIndex >= 0)
            {
                listPage = Load(newIndex, 0, true, true, false, headers);
            }

            return newIndex;
        }

        /// <summary>
        /// Loads a page of AFElements from the given name in a batch mode.  This is protected because
        /// when the AFSDK accesses the collection and does not have the requested page we cannot guarantee
        /// that the object exists in its correct order based on query date.
        /// 
        /// We load pages when an asset is a root object.  In this case we know there is only one query date
        /// for the whole page of elements. (MajorVersion (etc.) queries can only be used when the parent of the collection
        /// is does not have a QueryDate (i.e. is a root object)).
        /// 
        /// If we have an element with multiple version loaded, then the query will use the element's QueryDate (or its parent's
        /// query date if it's element not loaded, and list will be empty anyway), and subsequent requested pages will
        /// have the wrong results (and the wrong element) for the second page.
        /// </summary>
        /// <param name="name">The name where the page fetch should start.  If empty/null then the first page will be fetched.</param>
        /// <param name="listPage">The object returned containing the elements loaded.</param>
        /// <returns>The new index where the next page fetch should happen.  If -1 then there are no more pages to retrieve.</returns>
        internal override int LoadPage(String name, out IAFCollectionPage<AFElement> listPage)
        {
            listPage = null;

            int newIndex;
            AFObject parent = (Parent != null ? Parent : Database);
            dcElementHeader[] headers;

            using (AFSerialProxy proxy = GetProxy())
            {
                // The Guid.Empty id makes the fetch go by name; a null or empty name fetches the
                // first page.
                headers = proxy.GetElementPage(PageSize, parent, QueryDate, Guid.Empty, name, out newIndex);
            }

            if (newIndex >= 0)
            {
                listPage = Load(newIndex, 0, true, true, false, headers);
            }

            return newIndex;
        }

        /// <summary>
        /// Returns this AFElements' actual parent database if it exists, otherwise this AFElements' parent database.
        /// </summary>
        internal override AFDatabase MyDatabase
        {
            // The database found at construction wins over the one the base would report from the
            // parent chain.
            get { return _database ?? base.MyDatabase; }
        }

        /// <summary>
        /// Returns this AFElements' actual parent PISystem if it exists, otherwise this AFElements' parent PISystem.
        /// </summary>
        internal override PISystem MyPISystem
        {
            // The PI System of the stored database is used first, falling back to the base lookup
            // when there is no stored database.
            get { return _database?.PISystem ?? base.MyPISystem; }
        }

        internal override DateTime LastRemoteUpdateTime
        {
            get { return _lastRemoteUpdateTime; }
            set { _lastRemoteUpdateTime = value; }
        }

        /// <summary>
        /// Takes page and paged size, and calls GetElementList to fill in the page. This overrides the version
        /// in AFCollection because AFElement has special requirements when its parent is a root-level
        /// object and its query mode is not current. 
        /// </summary>
        /// <param name="page">The page index to load.</param>
        /// <param name="fullReload">true if the collection should be cleared and a full reload done; false if only updated items should be
        /// loaded and the rest retrieved from the cache.</param>
        /// <returns>A collection page containing the items loaded.</returns>
        internal override IAFCollectionPage<AFElement> LoadObjects(int page, bool fullReload)
        {
            int scaledPage;
            int scaledIndex;
            string lastName = null;
            int dupCount = 0;
            AFCollection<AFElement>.AFPageInfo pageInfo;
            bool getCount;
            
            // A paged collection fetches one page by index, starting after the last name of the
            // prior page.
            if (TryGetPagedCollection(out IAFPagedCollection<AFElement> coll))
                {
                    scaledPage = coll.PageSize;
                    scaledIndex = page * scaledPage;
                    pageInfo = GetStartPageInfo(page);
                    if (pageInfo == null)
                    {
                        lastName = null;
                    }
                    else
                    {
                        // adjust scaledPage based on number of duplicates on first item of next page
                        // This will attempt to get duplicate last items
                        lastName = pageInfo.LastName;
                        // Items sharing the last name across a page edge are fetched again: the
                        // window grows by dupCount and starts dupCount earlier. With a page size
                        // of 100, page 2 and 3 duplicates, the fetch takes 103 items from index
                        // 197.
                        dupCount = pageInfo.LastDuplicateCount;
                        scaledPage += dupCount;
                        scaledIndex -= dupCount;
                    }
                    // only load root query date for first page
                    // only load root query date if we don't know it below via LastRemoteUpdateTime
                    getCount = (page == 0 || GetCount() == 0);
                    // Clearing the update time forces the server to send the full page instead of
                    // only changes since the last fetch.
                    LastRemoteUpdateTime = DateTime.MinValue;
                }
                else
                {
                    // An unpaged collection loads everything in one fetch from index zero, with no
                    // count request.
                    scaledPage = NotPagedPageSize;
                    scaledIndex = 0;
                    lastName = null;
                    getCount = false;
                }

            bool success = false;
            DateTime lastUpdateTime;
            int count;
            dcElementHeader[] headers;

            using (AFSerialProxy proxy = GetProxy())
            {
                headers = proxy.GetElementList(dcElementCollections.ELEMENTS, this.ParentObject, null, QueryDate, LastRemoteUpdateTime, lastName, scaledIndex, AFSortField.Name, AFSortOrder.Ascending, scaledPage, getCount, out success, out lastUpdateTime, out count);
                // The server's update time is kept so the next fetch can ask only for newer
                // changes.
                LastRemoteUpdateTime = lastUpdateTime;
                SetCount(count);
            }
            return Load(page, dupCount, fullReload, success, false, headers);
        }

        /// <summary>
        /// Loads a single AFElements page.
        /// </summary>
        /// <param name="references">A dcTypedElementReference array.</param>
        internal void LoadReferences(dcTypedElementReference[] references)
        {
            // The collection is cleared and marked loaded even when references is null, leaving it
            // empty but loaded.
            ClearItems(-1, true, true);
            IsLoaded = true;

            if (PISystem != null && references != null)
            {
                int mode = (int)(AFCollectionMode.InLoad | AFCollectionMode.Loaded);
                SetCount(references.Length);
                int dupCount = 0;

                foreach (var r in references)
                {
                    AFElement element = PISystem.Manager.Elements.FindObject(ParentObject, r.ID, true);
                    // Missing or deleted elements are skipped, but the count was already set to
                    // the full array length.
                    if (!(element?.IsDeleted ?? true))
                    {
                        // Items go in at increasing positions so the reference order is kept.
                        InsertItem(null, dupCount++, element, mode, null);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a single AFElements page.
        /// </summary>
        /// <param name="references">A dcElementReference array.</param>
        internal void LoadReferences(dcElementReference[] references)
        {
            // clear the collection
            ClearItems(-1, true, true);
            IsLoaded = true;

            if (PISystem != null && references != null)
            {
                int mode = (int)(AFCollectionMode.InLoad | AFCollectionMode.Loaded);
                {
                    SetCount(references.Length);
                    // load elements
                    foreach (var r in references)
                    {
                        AFElement element = PISystem.Manager.Elements.FindObject(ParentObject, r.ID, true);
                        if (element != null && !element.IsDeleted)
                        {
                            // Index -1 appends each element at the end.
                            InsertItem(null, -1, element, mode, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates an element for the batch loaded dataload
        /// </summary>
        /// <param name="system"></param>
        /// <param name="database"></param>
        /// <param name="parentCollection"></param>
        /// <param name="data"></param>
        /// <param name="header"></param>
        /// <param name="collType"></param>
        /// <param name="queryDate"></param>
        /// <returns></returns>
        internal static AFElement CreateLoadItem(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
        {
            dcElementHeader elementHeader = header as dcElementHeader;
            
            // GetElementList for ReferenceElements does not return ElementHeader. We use Elements.Get in this instance to retrieve the Element
            if (elementHeader == null && collType.IsFlagSet(AFCollectionType.RefCollection))
            {
                return AFElement.FindElement(system, header.UniqueID, Guid.Empty, queryDate);
            }
            AFElement result;
            // With several query dates, the cache is searched by id and version, so each version
            // is its own object.
            if (elementHeader != null && collType.IsFlagSet(AFCollectionType.MultipleQueryDates))
            {
                result = system.Manager.Elements.FindObject(elementHeader.ID, elementHeader.VersionID, true) as AFElement;
                if (result != null)
                {
                    // This item is up-to-date, no need to do anything.
                    // The collection will adjust its load count as appropriate on this item.
                    result.UpdateHeaderIfNewer(data, header);
                    return result;
                }

                // A new version is created at its ineffective date, or at its obsolete date when
                // it has no ineffective date.
                if (elementHeader.IneffectiveDate!= DateTime.MinValue)
                {
                    queryDate = AFVersion.GetQueryDate(elementHeader.IneffectiveDate);
                }
                else
                {
                    queryDate = AFVersion.GetQueryDate(elementHeader.ObsoleteDate);
                }
            }
            else
            {
                result = system.Manager.Elements.FindObject(queryDate, header.UniqueID, true) as AFElement;
                if (result != null)
                {
                    // This item is up-to-date, no need to do anything.
                    // The collection will adjust its load count as appropriate on this item.
                    result.UpdateHeaderIfNewer(data, header);
                    return result;
                }
            }

            // Always create a new item instead of calling UpdateItem() to allow for top-level
            // items to be read from ReferenceElementsLoaded collections
            result = AFBaseElement.Create<AFElement>(system, database, parentCollection, data, header, queryDate, null, true, true);

            return result;
        }

        /// <summary>
        /// Creates an element for data load.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        internal override AFElement CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
        {
            return CreateLoadItem(PISystem, Database, this, data, header, CollectionType, QueryDate);
        }

        /// <summary>
        /// This routine searches a list of items for items that match through the given filtering mechanism.
        /// Used by sub collections of AFElement to find items that match their search criteria to add
        /// to the AFPathToken.
        /// </summary>
        /// <param name="items">A collection of items to seach against.</param>
        /// <param name="pathToken">The path token being used by a derived collection's find items in collection method.  Tracks the found items, sorting of elements, etc..</param>
        /// <param name="filter">The filter string from the path token.</param>
        /// <param name="returnFoundItems">Determines what this method should return when it finds an item.  If true then returns IList of the found items.</param>
        /// <param name="relativeFrom"></param>
        /// <returns>Returns a list of items found matching the given filter criteria.</returns>
        internal override IList<AFElement> FindItemsInCollection(IList<AFElement> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
        {
            if (items == null)
            {
                return null;
            }

            // Sorting, once asked for by an earlier step of the path, stays on.
            if (!pathToken.NeedsToBeSorted)
            {
                pathToken.NeedsToBeSorted = NeedsToBeSorted;
            }

            switch (filter.Type)
            {
                case AFPathFilterType.Description: // Description
                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFSupport.StringCompare(i.Description, filter.Expression, true));

                case AFPathFilterType.Template: // Template
                    // An empty template filter matches elements with no template.
                    if (String.IsNullOrEmpty(filter.Expression))
                    {
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => i.Template == null);
                    }
                    else
                    {
                        AFElementTemplate template = Database?.ElementTemplates[filter.Expression];
                        if (template != null)
                        {
                            // Elements whose template derives from the named template also match.
                            return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => i.Template?.IsTypeOf(template) == true);
                        }
                        // An unknown template name matches nothing.
                        return new List<AFElement>(); // return an empty list
                    }
                case AFPathFilterType.Category: // Category
                    if (String.IsNullOrEmpty(filter.Expression))
                    {
                        // An empty category filter matches elements with no categories.
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => String.IsNullOrEmpty(i.CategoriesString));
                    }
                    else
                    {
                        AFCategory category = Database?.ElementCategories[filter.Expression];
                        if (category != null)
                        {
                            string catName = AFCategory.GetCategoryMatchName(category.Name);
                            return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFCategory.IsMatch(catName, i.CategoriesString, false));
                        }
                        return new List<AFElement>(); // return an empty list
                    }
                case AFPathFilterType.ReferenceType:
                    // Condition is whether this is an element collection of elements.
                    if (Database != null)
                    {
                        AFReferenceType refType = Database.ReferenceTypes[filter.Expression];
                        if (refType != null)
                        {
                            // Under a parent element, the reference type match is answered by a
                            // server search of that element's direct children.
                            AFElement parentElement = this.Parent as AFElement;
                            if (parentElement != null)
                            {
                                AFCollectionList<AFElement> searchItems = new AFCollectionList<AFElement>(AFIdentity.Element);

                                using (AFElementSearch searchObject = new AFElementSearch(Database, String.Empty, new AFSearchFilterToken[] { 
                                    new AFSearchFilterToken(AFSearchFilter.Root, parentElement?.GetPath(Database), AFSearchOperator.Equal),
                                    new AFSearchFilterToken(AFSearchFilter.ReferenceType, refType?.GetPath(Database), AFSearchOperator.Equal),
                                    new AFSearchFilterToken(AFSearchFilter.SortOrder, pathToken.SortOrder.ToString(), AFSearchOperator.Equal), // to force the search to be uncached, even if the same search
                                    new AFSearchFilterToken(AFSearchFilter.Sandbox, true.ToString(), AFSearchOperator.Equal), // being done through the regular search interface.
                                    new AFSearchFilterToken(AFSearchFilter.AllDescendants, false.ToString(), AFSearchOperator.Equal) }))
                                {
                                    // Cache the search result for 5 minutes.
                                    searchObject.CacheTimeout = TimeSpan.FromMinutes(5);
                                    foreach (AFElement foundItem in searchObject.FindObjects(0, false, 0))
                                    {
                                        searchItems.Add(foundItem);
                                    }
                                }

                                // If the search found nothing, the code falls through to an empty
                                // result.
                                if (searchItems.Count > 0)
                                {
                                    // found atleast one item already, filter it IN, by checking is GetElements has it
                                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => searchItems.Contains(i));
                                }
                                    
                                // searchItems.Count was 0 so just return empty list to be done
                            }
                            else if (refType.RawID == dcServerCommon.ReferenceTypeParentChildID && Database != null)
                            {
                                return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => Database.Elements.Contains(i));
                            }
                        }
                    }
                    return new List<AFElement>(); // return an empty list
                case AFPathFilterType.Type:
                    // A type name that does not parse matches nothing.
                    if (AFSupport.EnumTryParse(filter.Expression, out AFElementType type))
                    {
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => type.Equals(i.Type));
                    }
                    return new List<AFElement>(); // return an empty list
                    
                default:
                    return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
            }
        }
        
        /// <summary>
        /// Attempts to the find a item by name in this AFElements.
        /// </summary>
        /// <param name="name">The name of the item to find. Supports wildcards and unqualified paths if bool set to true.</param>
        /// <param name="returnDeletedItems">Determines whether to return deleted items: false means to not return deleted items; true means return deleted items.</param>
        /// <param name="handlePathInName">whether to handle the path (1st character is backslash ('\\') or period ('.')) in the given name that 
        /// used to relative find the item from the collection: false (default) means to ignore path in the given name with the following 
        /// search rule: No backslash (unqualified path) and no wildcards: Search this collection <para/>
        /// true: if the given name 1st character has a slash or period, try to perform a find object relative to collection parent<para/>
        /// if no object is found or the handlePathInName is false, do the original behavior:
        /// Backslash (unqualified path) and no wildcards: Search this collection
        /// Backslash (unqualified path) and wildcards: Search any child collection
        /// No backslash                                Search any child collection</param>
        /// <param name="inLoad">Whether the collection is in load mode.  Must be true when called from derived load methods if the item
        /// will be updated through a CreateLoadItem() object.</param>
        /// <returns>Returns an item if found; otherwise returns null.</returns>
        internal override AFElement GetItemTyped(string name, bool returnDeletedItems, bool handlePathInName, bool inLoad)
        {
            AFElement element = base.GetItemTyped(name, returnDeletedItems, handlePathInName, inLoad);
            // The path lookup runs only if the plain name lookup failed and path handling was
            // asked for.
            if (element == null & handlePathInName)
            {
                // fast check for AFPath
                if (!String.IsNullOrEmpty(name))
                {
                    // check the 1st character 
                    if (name.StartsWith(".", StringComparison.OrdinalIgnoreCase) || name.IndexOf('\\') >= 0)
                    {
                        element = AFObject.FindObject(name, Parent) as AFElement;
                    }
                }
            }

            return element;
        }

        /// <summary>
        /// Inserts an object into the AFCollection. This is the parent of Add().
        /// IMPORTANT: Always use BeforeChange/AfterChange with AddItem/RemoveItem to guarantee notifications.
        /// </summary>
        /// <param name="index">The index to insert at. Use -1 to add to the end of the collection.</param>
        /// <param name="item">The item to add.</param>
        /// <param name="mode">The action that is performed on the item after added.</param>
        /// <param name="refType">The reference type between the parent and child objects.</param>
        /// <param name="list">The collection page to insert into. If null, the first page is used. Note that this is only used by derived collections.</param>
        internal override void InsertItem(IAFCollectionPage<AFElement> list, int index, AFElement item, int mode, AFReferenceType refType)
        {
            // Null or deleted items are ignored; the item may have been removed by another
            // session.
            if (item == null || item.IsDeleted)
            {
                return; // referenced item is missing from database. This occurs when the item was removed from another session.
            }

            bool isComposition = false;
            bool minorChangeAdd = false;
            if (!AFCollection.IsInLoadMode(mode))
            {
                // An item not yet added under this parent is a minor change, reported below as a
                // sub object add event.
                if (!item.CheckIfAddedToCollection(ParentObject?.ID ?? Guid.Empty))
                {
                    // separate check for elementtemplate, item found this way is minor change
                    minorChangeAdd = true;
                }

                // An element cannot hold itself.
                if (item.Equals(ParentObject))
                {
                    throw new ArgumentException(Properties.Resources.ERR_CIRCULAR_REFERENCE);
                }
                
                AFLayer layer = Parent as AFLayer;
                if (layer != null)
                {
                    AFModel model = layer.Model;
                    // A layer can only hold elements that already belong to its model.
                    if (model != null && !model.Elements.Contains(item))
                    {
                        throw new ArgumentException(AFSupport.FormatString(
                            Properties.Resources.ERR_INSERT_ON_LAYER, item.FriendlyName(), layer,  model.FriendlyName()));
                    }
                }
                else
                {
                    AFEventFrame eventFrame = Parent as AFEventFrame;
                    if (eventFrame != null)
                    {
                        eventFrame.CheckReferencedElementsSupported(true);
                    }

                    if ((IsRefCollection == false) && refType == null)
                    {
                        refType = DefaultReferenceType();
                        if (refType != null)
                        {
                            // Check for a valid database first.
                            refType.CheckReferenceType(item.Name, "refType", Identity, ParentObject, item.Template, true);
                        }
                    }

                    isComposition = refType?.Strength == AFReferenceStrength.Composition;

                    // An element may have only one composition parent; an existing element is
                    // checked out now so it can be re-parented on the client.
                    if (isComposition)
                    {
                        // if item has an AFParent, and that parent already has a composition reference, then an exception should be thrown.
                        if (!item.IsNew)
                        {
                            if (item.ParentStrength == AFReferenceStrength.Composition && item.Parent != null)
                            {
                                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_DUPLICATE_COMPOSITION_REFERENCE, item, ParentObject.FriendlyName(), item.Parent.FriendlyName()));
                            }
                            // If item is an existing element, we need to check it out now in case we need to re-parent it on the client.
                            if (PISystem?.SupportsCompositionAutoCheckOut() ?? false)
                            {
                                item.AutoCheckOut(null, false, false, true, true);
                            }
                        }

                        AFElement element = ParentObject as AFElement;
                        if (element != null)
                        {
                            element.CheckCircularCompositionReference(null, item);
                        }
                    }
                }
            }
            
            // A new item added by a paged collection gets mode flag 64 so it is not counted in the
            // load count now; the count is fixed from the server response instead, which stops a
            // double count on the page.
            if (!AFCollection.IsLoadedMode(mode) && !AFCollection.IsInLoadMode(mode) && item.IsNew && this.IsPaging)
            {
                //setting additional mode to ignore adding to load count and deferring that to be fixed up from response instead
                mode |= 64;
            }

            if (!AFCollection.IsInLoadMode(mode))
            {
                // Outside load mode a duplicate is an error here, though Add silently skips
                // duplicates before it gets this far.
                if (CheckDuplicateItem(item))
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS, item));
                }
            }

            base.InsertItem(list, index, item, mode, refType);

            // When in Load mode, the collection should act as though the items are already hooked up.
            if (!AFCollection.IsInLoadMode(mode))
            {
                try
                {
                    // If this set works, the object is the element's actual collection.
                    // Actual collections usually have to do more when adding items.
                    // If it doesn't, it's a reference collection and we don't need to do anything
                    if (isComposition || ParentObject != null && ParentObject.ID == item.ParentID)
                    {
                        item.MyParentCollection = this;
                    }

                    AFElement parent = ParentObject as AFElement;
                    if (parent != null)
                    {
                        if (isComposition)
                        {
                            item.SetParent(parent, refType);
                            if (PISystem?.SupportsCompositionAutoCheckOut() ?? false)
                            {
                                item.SetDirty(null, true, true);
                            }
                        }

                        AFModel model = ParentObject as AFModel;
                        if (model != null)
                        {
                            model.ModelModified();
                        }
                        if (minorChangeAdd)
                        {
                            if (AFCollection.IsRaiseEventsMode(mode) && Database != null)
                            {
                                Database.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, item.Identity, item.ID, ParentObject.ID, false);
                            }
                        }
                    }
                    else if (ParentObject is AFDatabase)
                    {
                        // if reftype is composition and the parent is a database, the element has no parent element
                        if (isComposition)
                        {
                            item.SetParent(null, refType);
                            if (PISystem?.SupportsCompositionAutoCheckOut() ?? false)
                            {
                                item.SetDirty(null, true, true);
                            }
                        }
                    }
                    else if (ParentObject is AFEventFrame)
                    {
                        ((AFEventFrame)ParentObject).AddElementReference(item, AFCollection.IsInLoadMode(mode));
                    }
                    else if (ParentObject is AFLayer)
                    {
                        AFLayer layer = (AFLayer)ParentObject;
                        if (layer.Model != null)
                        {
                            layer.Model.ModelModified();
                        }
                    }
                }
                catch
                {
                    AFCollectionMode removeMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, AFCollection.IsRaiseEventsMode(mode), AFCollection.IsInLoadMode(mode));
                    base.RemoveItem(-1, item, (int)removeMode);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes an item from the collection. This is safe to call while iterating. This is the parent of Remove().
        /// (NOTE: It is the responsibility of this method to ensure the item does not get deleted while still
        /// being referenced by a parent. Also, the decrement of the count is handled automatically by
        /// AFCollectionEnumerator while iterating, all other cases need to be taken care of by the caller).
        /// </summary>
        /// <param name="page">The page the item is on. This is -1 if the source of the call is from AFCollectionEnumerator.</param>
        /// <param name="item">The item to remove.</param>
        /// <param name="mode">The mode to perform on this item.</param>
        /// <returns>true means success; false means an error occurred.</returns>
        protected override bool RemoveItem(int page, AFElement item, int mode)
        {
            if (item == null)
            {
                return false;
            }

            bool raiseEvents = !AFCollection.IsInLoadMode(mode) && InitEventItems();
            try
            {
                bool hasItem;

                // Removing from a reference collection only drops the link and never deletes the
                // element.
                if (IsRefCollection)
                {
                    // Don't want to delete the item in a reference collection
                    mode = AFCollection.SetReferenceMode(mode);
                    hasItem = base.RemoveItem(page, item, mode);

                    item.DeleteItem(ParentObject, raiseEvents, AFCollection.IsInLoadMode(mode), false, true);
                }
                else
                {
                    // A new element has no server copy, so removing it deletes it.
                    bool deleteItem = (AFCollection.IsDeleteMode(mode) || item.IsNew);
                    AFElement parentElement = ParentObject as AFElement;
                    AFModel model = null;
                    AFCollectionList<AFConnection> connections = null;

                    if (!AFCollection.IsInLoadMode(mode))
                    {
                        CheckDeletePermission(item);

                        if (parentElement != null)
                        {
                            bool autoReleaseParent = AutoCheckOutClientOnly;
                            // Handle composition auto check out as necessary
                            if (PISystem.SupportsCompositionAutoCheckOut() && parentElement.Equals(item.Parent) && item.ParentStrength == AFReferenceStrength.Composition)
                            {
                                deleteItem = true; // delete because the composition reference will be auto-deleted.
                                autoReleaseParent = false; // no need to release parent because it will be checked out under composition.
                            }

                            // During a delete from a root server sub collection the parent is not
                            // checked out, as another thread or client may have deleted it.
                            if (!AFCollection.IsDeleteMode(mode) || !IsServerCollection || !IsSubCollection)
                            {
                                // Do not attempt checkout parent when we are performing Delete and the collection is a root-level collection
                                // because the parent object may have been deleted by another thread or client.
                                parentElement.AutoCheckOut(null, autoReleaseParent, !parentElement.IsDirty, true, true);
                            }

                            model = parentElement as AFModel;
                            if (model != null)
                            {
                                // Model connections are gathered before the removal because they
                                // can no longer be found once the element is gone.
                                connections = model.GetConnections(item, false);
                            }
                        }
                        else
                        {
                            item.AutoCheckOut(null, false, !item.IsDirty, true, true);
                        }
                    }

                    if (deleteItem)
                    {
                        mode = AFCollection.SetFullMode(mode);
                    }
                    else
                    {
                        mode = AFCollection.SetReferenceMode(mode);
                    }

                    hasItem = base.RemoveItem(page, item, mode);

                    // Layers and connections of a model are cleaned up only after a real removal
                    // outside load mode.
                    if (hasItem && !AFCollection.IsInLoadMode(mode))
                    {
                        // remove connections
                        if (model != null)
                        {
                            foreach (AFLayer layer in model.Layers)
                            {
                                layer.Elements.Remove(item);
                            }

                            if (connections != null)
                            {
                                foreach (AFConnection connection in connections)
                                {
                                    model.Connections.Remove(connection);
                                }
                            }

                            model.ModelModified();
                        }
                        else if (ParentObject is AFLayer)
                        {
                            AFLayer layer = (AFLayer)ParentObject;
                            if (layer.Model != null)
                            {
                                layer.Model.ModelModified();
                            }
                        }
                    }
                }
                return hasItem;
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        /// <param name="inUnload">Whether the current operation is from an Unload method ('true'), or is an explicit user call ('false').</param>
        internal void RemoveAll(bool inUnload)
        {
            ClearItems(-1, inUnload, false);
        }

        #region Private Methods

        /// <summary>
        /// Gets an indicator whether items need to be sorted server-side.
        /// </summary>
        private bool NeedsToBeSorted
        {
            // Only event frame reference collections need server side sorting.
            get
            {
                // True if this is an Event Frame primary/secondary references collection
                return ParentObject is AFCase;
            }
        }

        /// <summary>
        /// Returns the default reference type of the database.
        /// </summary>
        private AFReferenceType DefaultReferenceType()
        {
            AFReferenceType defaultRefType = null;
            if (Database != null)
            {
                defaultRefType = Database.DefaultReferenceType;
            }
            // A missing or deleted default reference type raises an error here, so callers get
            // null only when CheckNullOrDeleted lets it through.
            AFObject.CheckNullOrDeleted("Default Reference Type", defaultRefType);
            return defaultRefType;
        }

        #endregion
    }
}
