using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Contains the collection of analyses that are owned by an AFElement object or AFDatabase.
    /// </summary>
    public sealed class AFAnalyses : AFNamedCollection<AFAnalysis>, IAFTargetedCollection, IAFList
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AFAnalyses"/> class from the AFDatabase.
        /// </summary>
        /// <param name="collectionType">This collection will be containing <see cref="AFCollectionType.Reference"/>,
        /// <see cref="AFCollectionType.Sub"/>, or <see cref="AFCollectionType.User"/> items.</param>
        /// <param name="parent">The database that owns this collection.</param>
        internal AFAnalyses(AFCollectionType collectionType, AFDatabase parent)
            : base(AFIdentity.Analyses, collectionType, parent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFAnalyses"/> class from the AFElement.
        /// </summary>
        /// <param name="collectionType">This collection will be containing <see cref="AFCollectionType.Reference"/>,
        /// <see cref="AFCollectionType.Sub"/>, or <see cref="AFCollectionType.User"/> items.</param>
        /// <param name="parent">The element that owns this collection.</param>
        internal AFAnalyses(AFCollectionType collectionType, AFElement parent)
            : base(AFIdentity.Analyses, collectionType, parent)
        {
        }

        /// <summary>
        /// The database containing this collection.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get
            {
                return this.MyDatabase;
            }
        }

        /// <summary>
        /// Creates a new analysis with the given name.
        /// </summary>
        /// <param name="name">The name of the new analysis.</param>
        /// <returns>The new analysis.</returns>
        public AFAnalysis Add(string name)
        {
            return Add(name, null);
        }

        /// <summary>
        /// Creates a new analysis with the given name and template.
        /// </summary>
        /// <param name="name">The name of the new analysis.</param>
        /// <param name="template">Properties of the new analysis will be initialized from this analysis template.</param>
        /// <returns>The new analysis.</returns>
        public AFAnalysis Add(string name, AFAnalysisTemplate template)
        {
            return AddInternal(NewGuid(), name, template);
        }

        /// <summary>
        /// Shared by Add and callers that supply their own ID. The name is expanded and validated,
        /// and the template is checked against this collection's database, before anything changes.
        /// The event batch opened here is raised in the finally block, so queued events fire even
        /// when the add throws.
        /// </summary>
        internal AFAnalysis AddInternal(Guid id, string name, AFAnalysisTemplate template)
        {
            name = ExpandAndValidateName(name, "name", true);
            AFObject.VerifyDatabaseParameter("template", this.Database, template, true);
            bool addedEvents = InitEventItems();
            try
            {
                AFCollectionMode checkOutMode;
                bool needsModelCheck = false;
                AFElement element = this.ParentObject as AFElement;
                // A database-owned collection checks itself out first. An element-owned collection
                // adds in Loaded|RaiseEvents mode without a check-out of its own.
                if (element == null)
                {
                    checkOutMode = AutoCheckOut(true, false);
                }
                else
                {
                    checkOutMode = AFCollectionMode.Loaded | AFCollectionMode.RaiseEvents;
                    // Only analyses added under an AFModel are created with the model check flag.
                    needsModelCheck = element is OSIsoft.AF.Modeling.AFModel;
                }
                AFAnalysis newItem = AFAnalysis.Create(this, id, name, needsModelCheck, false);
                AddItem(newItem, checkOutMode, null);
                // The template is applied after AddItem, so the analysis is already in the
                // collection when Template is set. The description is copied from the template
                // only here, at creation.
                if (template != null)
                {
                    newItem.Template = template;
                    newItem.Description = template.Description;
                }
                return newItem;
            }
            finally
            {
                RaiseEventItems(addedEvents);
            }
        }

        /// <summary>
        /// Synchronizes this object's data with the data on the remote server.
        /// </summary>
        public void Refresh()
        {
            BaseRefresh();
        }

        #region Load

        /// <summary>
        /// Passed to the server as the "changed since" point of the next list query.
        /// </summary>
        internal override DateTime LastRemoteUpdateTime { get; set; }

        internal override IAFCollectionPage<AFAnalysis> LoadObjects(int page, bool fullReload)
        {
            // An element-owned collection delegates loading to the element. The local UTC clock
            // then marks the load time.
            if (this.ParentObject is AFElement parent)
            {
                IAFCollectionPage<AFAnalysis> newItems = parent.LoadAnalyses(false);
                LastRemoteUpdateTime = DateTime.UtcNow;
                return newItems;
            }

            bool moreAvailable;
            DateTime queryTimestamp;

            dcAnalysisHeader[] headers;
            using (AFSerialProxy proxy = GetProxy())
            {
                // Analyses come back sorted by name, ascending, with NotPagedPageSize. The whole
                // list is requested at once and moreAvailable is handed on to Load.
                headers =
                  proxy.GetAnalysisList(
                    this.ParentObject,
                    fullReload ? default(DateTime) : LastRemoteUpdateTime,
                    AFSortField.Name,
                    AFSortOrder.Ascending,
                    NotPagedPageSize,
                    out moreAvailable,
                    out queryTimestamp);
            }

            // The server's query timestamp is stored rather than the local clock, so the next
            // incremental query lines up with server time.
            LastRemoteUpdateTime = queryTimestamp;

            return Load(0, 0, fullReload, moreAvailable, false, headers);
        }

        internal override AFAnalysis CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
        {
            return AFAnalysis.CreateLoadItem(this.PISystem, this.Database, this, data, header, this.CollectionType, AFVersion.GetQueryDate(this));
        }

        internal override void InsertItem(
            IAFCollectionPage<AFAnalysis> list,
            int index,
            AFAnalysis item,
            int mode,
            AFReferenceType refType = null)
        {
            base.InsertItem(list, index, item, mode, refType);
            // Only inserts made outside a load bind the analysis to the owning element. Items
            // arriving from the server keep the target they were loaded with.
            if (((AFCollectionMode)mode).IsFlagSet(AFCollectionMode.InLoad) == false && item != null)
            {
                if (this.ParentObject is AFElement parent)
                {
                    // An untargeted analysis is checked out and then targeted at this collection's
                    // element.
                    if (item.Target == null)
                    {
                        item.AutoCheckOut(null, false, true, true, true);
                        item.SetTarget(parent, null, false);
                    }
                    else if (!parent.Equals(item.Target as AFElement))
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TARGET_ALREADY_SET, item.FriendlyName(parent, true), parent.FriendlyName(true, false)));
                    }
                }
            }
        }

        #endregion

        #region Remove/Clear

        /// <summary>
        /// Removes the missing item from the collection.
        /// </summary>
        /// <returns>True if the item was removed, False otherwise</returns>
        /// <param name="page">The page where the item is loaded if the collection is paged, or -1 for any paged.</param>
        /// <param name="item">The item to be removed.</param>
        /// <param name="mode">The mode of the item remove operation.</param>
        /// <exception cref="System.Security.SecurityException">The analysis was created automatically and cannot be deleted.</exception>
        protected override bool RemoveItem(int page, AFAnalysis item, int mode)
        {
            // Auto-created analyses cannot be removed, except while loading. The exception is
            // thrown before anything is removed.
            if (((AFCollectionMode)mode).IsFlagSet(AFCollectionMode.InLoad) == false && item != null && item.AutoCreated)
            {
                throw new System.Security.SecurityException(
                          AFSupport.FormatString(Properties.Resources.ERR_NO_DELETE_PERMISSION_AUTOCREATED, item.FriendlyName(true, false)));
            }

            bool removed = base.RemoveItem(page, item, mode);

            // After removal, the target element is told to drop the analysis too, except during a
            // load. A null item yields no element and no callback.
            AFElement elem = item == null ? null : item.GetTarget(true) as AFElement;
            if (((AFCollectionMode)mode).IsFlagSet(AFCollectionMode.InLoad) == false && elem != null)
            {
                elem.RemoveAnalysis(item, false);
            }
            return removed;
        }

        /// <summary>
        /// Removes all items in this collection that can be deleted.
        /// </summary>
        /// <param name="page">This is ignored because all items are cleared.</param>
        /// <param name="inUnload">If true, this is called from Unload().</param>
        /// <param name="keepNewItems">This is ignored since all item are cleared.</param>
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // Unload and user-defined collections clear everything. Other collections remove only
            // the analyses the caller has permission to delete.
            if (inUnload || this.IsUserDefined)
            {
                base.ClearItems(page, inUnload, keepNewItems);
            }
            else
            {
                bool addedEvents = inUnload ? false : InitEventItems();
                try
                {
                    // Candidates are copied first because RemoveItem changes the collection, which
                    // cannot be done while enumerating it.
                    List<AFAnalysis> removeItems = new List<AFAnalysis>();
                    foreach (AFAnalysis remove in this)
                    {
                        if (remove.Security.CanDelete)
                        {
                            removeItems.Add(remove);
                        }
                    }

                    if (removeItems.Count > 0)
                    {
                        bool refreshNeeded = this.ParentObject != null;
                        AFCollectionMode mode = AddRaiseEventsAndInLoad(AFCollectionMode.Full, !refreshNeeded, inUnload);
                        foreach (AFAnalysis item in removeItems)
                        {
                            RemoveItem(page, item, (int)mode);
                        }

                        // When there is a parent, one SubObjectRefresh change is posted for the
                        // whole clear instead of one per item.
                        if (refreshNeeded)
                        {
                            // True only for reference or sub collections that are not already
                            // marked NoAutoCheckOut.
                            bool noAutoCheckOut = !this.NoAutoCheckOut && (this.IsRefCollection || this.IsSubCollection);
                            this.ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, this.ItemIdentity, Guid.Empty, this.ParentObject.ID, noAutoCheckOut);
                        }
                    }
                }
                finally
                {
                    RaiseEventItems(addedEvents);
                }
            }
        }

        /// <summary>
        /// InLoad mode skips the auto-created guard and the element callback. The analysis leaves
        /// only this collection.
        /// </summary>
        internal void RemoveOnlyInternal(AFAnalysis analysis)
        {
            AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
            mode = SetReferenceMode(mode);
            RemoveItem(-1, analysis, (int)mode);
        }

        #endregion

        #region IAFTargetedCollection

        IEnumerator IAFTargetedCollection.GetEnumerator(bool loadFirstPageFromServer, bool inLoad)
        {
            return GetEnumerator(loadFirstPageFromServer, inLoad);
        }

        void IAFTargetedCollection.RemoveOnlyInternal(IAFTargetedObject item)
        {
            RemoveOnlyInternal(item as AFAnalysis);
        }

        #endregion

        // IAFList
        bool IAFList.Contains(string name)
        {
            return this.Contains(name);
        }
    }
}
