namespace OSIsoft.AF.Asset
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Support;
    using OSIsoft.AF.Time;
    using OSIsoft.AF.Service;

    /// <summary>
    /// AFReferenceTypes is a collection that stores <see cref="AFReferenceType"/> objects.
    /// It extends the <see cref="AFNamedCollection"/> base class, which extends the 
    /// more general <see cref="AFCollection"/> class.
    /// Server-side collections are paged over the wire to optimize large server/client query performance.
    /// </summary>
    public sealed class AFReferenceTypes : AFNamedCollection<AFReferenceType>
    {
        DateTime _lastRemoteUpdateTime;

        /// <summary>
        /// The collection serves both a database's own reference types and reference collections,
        /// which the collection type distinguishes; only the non-reference kind accepts additions.
        /// </summary>
        internal AFReferenceTypes(AFCollectionType collectionType, AFObject parent) : base(AFIdentity.ReferenceTypes, collectionType, parent)
        {
        }

        #region Public Properties

        /// <summary>
        /// Returns the <see cref="AFDatabase"/> that owns the <see cref="AFReferenceType"/>.
        /// </summary>
        public AFDatabase Database { [System.Diagnostics.DebuggerStepThrough]
        get { return MyDatabase; } }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Create a new <see cref="AFReferenceType"/> and append it to this collection with the given name.
        /// </summary>
        /// <param name="name">The name of the AFReferenceType to append to the list.</param>
        /// <param name="childName">The name of the child role for the new AFReferenceType.</param>
        /// <param name="parentName">The name of the parent role for the new AFReferenceType.</param>
        /// <returns>The created AFReferenceType.</returns>
        public AFReferenceType Add(string name, string childName, string parentName)
        {
            // The id is generated for the reference-type identity so AddInternal can also be
            // reused with an id supplied from elsewhere.
            Guid id = AFGuid.NewGuid(AFIdentity.ReferenceType, null);
            return AddInternal(id, name, childName, parentName);
        }

        /// <summary>
        /// Create a new AFReferenceType and append it to this collection with the given name.
        /// This function should only be called internally, as it uses an input id for 
        /// the reference type to create.
        /// </summary>
        /// <param name="id">The ID to use when creating this object on the server.</param>
        /// <param name="name">The name of the AFReferenceType to append to the list.</param>
        /// <param name="childName">The name of the child role for the new AFReferenceType.</param>
        /// <param name="parentName">The name of the parent role for the new AFReferenceType.</param>
        /// <returns>The created AFReferenceType.</returns>
        internal AFReferenceType AddInternal(Guid id, string name, string childName, string parentName)
        {
            // Reference collections mirror items owned by another collection, so adding here is
            // refused before any argument is validated.
            if (this.IsRefCollection)
            {
                // The ref collections are not directly editable
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                    AFCollection.GetItemIdentity(this.Identity), name));
            }

            name = this.ExpandAndValidateName(name, "name", true);

            // Trimming happens before the empty check, so a role name made only of whitespace is
            // rejected as missing rather than as invalid.
            childName = AFSupport.TrimString(childName);
            parentName = AFSupport.TrimString(parentName);

            // Both role names are required; a null, empty or blank name raises
            // ArgumentNullException rather than ArgumentException.
            if (string.IsNullOrEmpty(childName))
            {
                throw new ArgumentNullException("childName");
            }
            if (string.IsNullOrEmpty(parentName))
            {
                throw new ArgumentNullException("parentName");
            }

            string reason;
            // The role names pass the same name rules as objects, and the failure text comes back
            // from ValidateName as the exception message.
            if (!AFObject.ValidateName(childName, out reason))
            {
                throw new ArgumentException(reason, "childName");
            }
            if (!AFObject.ValidateName(parentName, out reason))
            {
                throw new ArgumentException(reason, "parentName");
            }

            // Change events are held back from here until the finally block, so listeners see the
            // add only once it is complete or has failed.
            bool inEvent = this.InitEventItems();

            try
            {
                // Checking out happens before the object is created, so a failed checkout leaves
                // nothing half-added in the collection.
                AFCollectionMode mode = this.AutoCheckOut(true, false);
                AFReferenceType newObj = AFReferenceType.Create(this, id, name, childName, parentName);

                this.AddItem(newObj, mode, null);

                return newObj;
            }
            finally
            {
                // Runs even when creation or AddItem throws, so the event scope opened above is
                // always closed.
                this.RaiseEventItems(inEvent);
            }
        }


        /// <summary>
        /// Forces a full reload of the AFReferenceType objects in this <see cref="AFReferenceTypes"/> collection
        /// 
        /// Refreshing the collection brings in any items that hasTsn greater than the LastRemoteUpdateTime.
        /// Therefore any item that has old Tsn stays in the collection and all items with new TSN gets reloaded.
        /// </summary>
        public void Refresh()
        {
            this.BaseRefresh();
        }
        #endregion Public Methods

        #region Internal Methods/Properties

        internal override DateTime LastRemoteUpdateTime
        {
            get
            {
                return _lastRemoteUpdateTime;
            }
            set
            {
                _lastRemoteUpdateTime = value;
            }
        }

        internal override IAFCollectionPage<AFReferenceType> LoadObjects(int page, bool fullReload)
        {
            bool info;
            DateTime dt;
            dcReferenceTypeHeader[] headers;
            using (AFSerialProxy proxy = GetProxy())
            {
                // A full reload requests every header; otherwise only headers changed since the
                // last remote update time are requested, so a refresh brings back new and changed
                // items without reloading unchanged ones.
                headers = proxy.GetReferenceTypeList(ParentObject, fullReload ? default(DateTime) : LastRemoteUpdateTime, AFSortField.Name, AFSortOrder.Ascending, NotPagedPageSize, out info, out dt);
            }
            // The server-supplied time becomes the baseline for the next incremental load.
            LastRemoteUpdateTime = dt;
            return Load(0, 0, fullReload, info, false, (IList<IdcObjectHeader>)headers);
        }

        internal static AFReferenceType CreateLoadItem(PISystem system, AFDatabase database,
             AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
        {
            dcReferenceTypeHeader refTypeHeader = header as dcReferenceTypeHeader;

            // Without a database from the caller, it is resolved from the header; a database the
            // system doesn't know yields null and the item is skipped.
            if (database == null)
            {
                database = system.Databases[refTypeHeader.DatabaseID];
                if (database == null)
                {
                    return null;
                }
            }

            // The header id is turned into a database-specific id before any lookup, so the same
            // system reference type resolves separately per database.
            Guid id = AFGuid.SystemReferenceTypeIDToID(database, header.UniqueID);
            // Reference collections may load from a header of another type; then the item is
            // looked up as an existing reference type instead of built.
            if (refTypeHeader == null && collType.IsFlagSet(AFCollectionType.RefCollection))
            {
                // we need this for some of the APIs that call this function
                return AFReferenceType.FindReferenceType(system, id, queryDate);
            }

            // A reference type already cached for this query date is reused and only refreshed
            // when the header is newer, keeping one instance per id.
            AFReferenceType refType = system.Manager.ReferenceTypes.FindObject(queryDate, id, true);

            if (refType != null)
            {
                refType.UpdateHeaderIfNewer(data, header);
                return refType;
            }
            refType = AFReferenceType.Create(database, parentCollection, data, header);
            return refType;
        }

        internal override AFReferenceType CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
        {
            return CreateLoadItem(PISystem, Database, this, data, header, CollectionType, AFVersion.GetQueryDate(this));
        }

        /// <summary>
        /// Recursively search the collection for names of objects matching the expression.
        /// </summary>
        /// <returns>The items that match the filter.</returns>
        internal override IList<AFReferenceType> FindItemsInCollection(
            IList<AFReferenceType> items,
            ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
        {
            if (items == null)
            {
                return null;
            }

            if (filter.Type == AFPathFilterType.Category)
            {
                if (String.IsNullOrEmpty(filter.Expression))
                {
                    // special-case, return objects with no category
                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
                        i => String.IsNullOrEmpty(i.CategoriesString));
                }
                // With no database the lookup yields null and the search finds nothing rather than
                // throwing.
                AFCategory matchCat = this.Database?.ReferenceTypeCategories[filter.Expression];
                if (matchCat != null)
                {
                    string catName = AFCategory.GetCategoryMatchName(matchCat.Name);
                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
                        i => AFCategory.IsMatch(catName, i.CategoriesString, false));
                }
                // A category name that isn't defined in the database matches no items at all.
                return new List<AFReferenceType>();
            }
            return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
        }

        internal override void InsertItem(IAFCollectionPage<AFReferenceType> list, int index, AFReferenceType item, int mode, AFReferenceType refType = null)
        {
            // The parent/child reference type map is rebuilt only for user-driven edits to the
            // database's own collection; loads, reference collections and user-defined collections
            // skip it.
            base.InsertItem(list, index, item, mode, refType);

            // Update Database's RefType-Child RefType map
            if (!AFCollection.IsInLoadMode(mode) &&
                this.Database != null && !this.IsRefCollection && !this.IsUserDefined)
            {
                this.Database.RefreshParentChildReferenceTypes();
            }
        }

        protected override bool RemoveItem(int page, AFReferenceType item, int mode)
        {
            // During loads no event scope is opened, so bulk loading doesn't raise per-item change
            // events.
            bool inEvent = !AFCollection.IsInLoadMode(mode) && this.InitEventItems();
            try
            {
                var retVal = base.RemoveItem(page, item, mode);

                // Update Database's RefType-Child RefType map
                if (retVal && !AFCollection.IsInLoadMode(mode) && 
                    this.Database != null && !this.IsRefCollection && !this.IsUserDefined)
                {
                    this.Database.RefreshParentChildReferenceTypes();
                }

                return retVal;
            }
            finally
            {
                this.RaiseEventItems(inEvent);
            }
        }

        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // Unloading clears without events or a map rebuild, since the collection is being
            // discarded rather than edited.
            bool inEvent = !inUnload && this.InitEventItems();
            try
            {
                base.ClearItems(page, inUnload, keepNewItems);

                // Update Database's RefType-Child RefType map
                if (!inUnload && this.Database != null && !this.IsRefCollection && !this.IsUserDefined)
                {
                    this.Database.RefreshParentChildReferenceTypes();
                }
            }
            finally
            {
                this.RaiseEventItems(inEvent);
            }
        }

        #endregion Internal Methods

    }
}
