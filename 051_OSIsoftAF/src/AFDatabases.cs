namespace OSIsoft.AF
{
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Diagnostics;
    using OSIsoft.AF.Support;
    using OSIsoft.AF.Time;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using OSIsoft.AF.Service;


    /// <summary>
    /// Represents the collection of databases on a PI server.
    /// </summary>
    /// <seealso cref="AFNamedCollection{AFDatabase}"/>
    [ComVisible(false), Guid("5513641c-e074-47a0-a33e-cbeff0de0e6f"), ClassInterface(ClassInterfaceType.None)]
    [System.Diagnostics.DebuggerDisplay("Count = {Count}, {ItemIdentity}")]
    public sealed class AFDatabases : AFNamedCollection<AFDatabase>
    {
        /// <summary>
        /// Watermark for incremental database list loads; it is replaced by the server's
        /// lastModified after each load.
        /// </summary>
        private DateTime _lastRemoteUpdateTime;

        #region Construction
        internal AFDatabases(AFCollectionType collectionType, PISystem parent)
            : base(AFIdentity.Databases, collectionType, parent)
        { }
        #endregion

        /// <summary>
        /// Gets or sets the default database in the PI server's collection (see <see cref="OSIsoft.AF.PISystems.DefaultDatabase"/>). Used by client applications
        /// when no other database is specified within other collections, such as AFAttribute.DataReferencePlugIn, etc.
        /// </summary>
        /// <remarks>This method is a wrapper around `PISystem::DefaultDatabase`</remarks>
        /// <exception cref="PIFoundationException">The operation encountered some retrieval problems with the underlying PI Network (e.g. target PINetMgr is down)</exception>
        public AFDatabase DefaultDatabase
        {
            get { return this.PISystem.DefaultDatabase; }
            set
            {
                this.PISystem.DefaultDatabase = value;
            }
        }

        /// <summary>
        /// Gets the configuration database of the PI server.
        /// </summary>
        /// <remarks>This property is a wrapper around `PISystem::ConfigurationDatabase`</remarks>
        /// <exception cref="PIFoundationException">The operation encountered some retrieval problems with the underlying PI Network (e.g. target PINetMgr is down)</exception>
        public AFDatabase ConfigurationDatabase
        {
            get { return this.PISystem.ConfigurationDatabase; }
        }

        /// <summary>
        /// Adds a new AFDatabase object to the collection.
        /// </summary>
        /// <param name="name">The name of the new database.</param>
        /// <returns>The new <see cref="AFDatabase"/> object.</returns>
        /// <exception cref="ArgumentException">The name of the new database is null, empty, or invalid.</exception>
        /// <exception cref="InvalidOperationException">The user does not have proper permissions to execute this operation.</exception>
        /// <exception cref="PIFoundationException">The operation encountered some retrieval problems with the underlying PI Network (e.g. target PINetMgr is down)</exception>
        public AFDatabase Add(String name)
        {
            // The ID is generated on the client before the remote call; the server may return a
            // different ID, and that one is used.
            return AddInternal(AFObject.NewGuid(this.PISystem, AFIdentity.Database), name);
        }

        internal AFDatabase AddInternal(Guid id, String name)
        {
            // The server connection is loaded before the name check and before the remote add.
            this.PISystem.Load();
            name = ExpandAndValidateName(name, "name", true);

            bool raiseEventItems = this.InitEventItems();
            try
            {
                AFSecurityRights securityRights;
                // The database is created on the server first; the local object is built only
                // after that succeeds, using the returned ID and security rights.
                Guid databaseId = AFDatabase.RemoteAddDatabase(this.PISystem, id, name, out securityRights);

                AFDatabase database = AFDatabase.Create(this, databaseId, name, AFTime.MaxValue, false);
                database.AFSecurity.UpdateSecurityInfo(securityRights, 0, null, false, -1);
                // Database creation always raises events for any list (e.g. DatabasesChanged) that contains it
                this.AddItem(database, AFCollectionMode.RaiseEvents | AFCollectionMode.Loaded, null);
                return database;
            }
            finally
            {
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
        internal override IAFCollectionPage<AFDatabase> LoadObjects(int page, bool fullReload)
        {
            bool allResultsFound;
            DateTime lastModified;
            dcDatabaseHeader[] list;

            using (AFSerialProxy proxy = this.GetProxy())
            {
                list = proxy.GetDatabaseList(LastRemoteUpdateTime, AFSortField.Name, AFSortOrder.Ascending,
                           NotPagedPageSize, out allResultsFound, out lastModified);
            }

            // Stored before Load so the next incremental request starts from this server time.
            this.LastRemoteUpdateTime = lastModified;
            return Load(0, 0, fullReload, allResultsFound, false, (IList<IdcObjectHeader>)list);
        }

        internal static AFDatabase CreateLoadItem(PISystem system, AFCollection parentCollection,
            IdcObjectData data, IdcObjectHeader header, AFCollectionType collType)
        {
            // A reference collection resolves a bare header through the server's main database
            // collection. Otherwise an already cached database is reused, and only its header is
            // refreshed when newer. A missing parent collection falls back to the server's
            // databases.
            if (!(header is dcDatabaseHeader) && collType.IsFlagSet(AFCollectionType.RefCollection))
            {
                return system.Databases[header.UniqueID];
            }
            AFDatabase database = system.Manager.Databases.FindObject(AFTime.MaxValue, header.UniqueID, true);
            if (null != database)
            {
                database.UpdateHeaderIfNewer(data, header);
                return database;
            }
            if (parentCollection == null)
            {
                parentCollection = system.Databases;
            }
            database = AFDatabase.Create(parentCollection, data, header);
            return database;
        }

        internal override AFDatabase CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
        {
            return CreateLoadItem(this.PISystem, this, data, header, this.CollectionType);
        }

        internal override AFDatabase FindItemInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName)
        {
            // "." and "[.]" mean the current database: the relative object's database, or failing
            // that its server's default database. With no relative object the result is null.
            if (String.Equals(pathToken.Name, "[.]", StringComparison.OrdinalIgnoreCase) ||
                String.Equals(pathToken.Name, ".", StringComparison.OrdinalIgnoreCase))
            {
                AFDatabase rt = (relativeFrom != null) ? relativeFrom.MyDatabase : null;
                if (rt == null && relativeFrom != null && relativeFrom.PISystem != null)
                {
                    rt = relativeFrom.PISystem.DefaultDatabase;
                }
                return rt;
            }
            return base.FindItemInCollection(ref pathToken, relativeFrom, handlePathInName);
        }

        internal override System.Collections.Generic.IList<AFDatabase> FindItemsInCollection(
            System.Collections.Generic.IList<AFDatabase> items, ref AFPathToken pathToken, AFPathFilter filter,
            bool returnFoundItems, AFObject relativeFrom)
        {
            if (items == null) { return null; }

            if (filter.Type == AFPathFilterType.Description)
            {
                return filter.AddFoundItems<AFDatabase>(items, ref pathToken, returnFoundItems,
                    delegate(AFDatabase i) { return AFSupport.StringCompare(i.Description, filter.Expression, true); });
            }

            return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
        }

        /// <summary>
        /// Outside load mode the user's delete permission is checked and the database is deleted on
        /// the server before the local removal. The server's default database is cleared if it is
        /// the one being removed, the manager drops its entry and the cache is cleared whether or
        /// not the base removal returned true.
        /// </summary>
        protected override bool RemoveItem(int page, AFDatabase item, int mode)
        {
            if (item == null) { return false; }

            bool raiseEventItems = false;
            try
            {
                if (AFCollection.IsRaiseEventsMode(mode))
                {
                    raiseEventItems = InitEventItems();
                }
                if (!AFCollection.IsInLoadMode(mode))
                {
                    item.CheckDeletePermission();
                }

                if (AFCollection.IsRaiseEventsMode(mode))
                {
                    this.PISystem.AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove,
                        item.Identity, item.ID, this.PISystem.ID, false);
                }
                this.PISystem.ClearDefaultDatabaseIfEqual(item);

                if (!AFCollection.IsInLoadMode(mode))
                {
                    AFDatabase.RemoteRemoveDatabase(this.PISystem, item.ID, item.Name);
                }

                bool result = base.RemoveItem(page, item, mode);
                if (AFCollection.IsRaiseEventsMode(mode))
                {
                    item.AddChangedEvent(AFChangeAction.Delete);
                }
                this.PISystem.Manager.RemoveDatabase(item);
                AFCache.ClearInternal(false);
                return result;
            }
            finally
            {
                RaiseEventItems(raiseEventItems);
            }
        }

        /// <summary>
        /// Normal clears remove each database through RemoveItem so each deletion raises its own
        /// events; databases the user may not delete are skipped. After that the default database
        /// is cleared.
        /// </summary>
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // If in Unload and not loaded, do nothing.
            if (inUnload && !IsLoaded) { return; }

            bool raiseEventItems = false;
            try
            {
                if (!inUnload) 
                {
                    raiseEventItems = InitEventItems();

                    // Snapshot first, because RemoveItem changes the collection during the loop.
                    AFDatabase[] items = new AFDatabase[this.Count];
                    this.CopyTo(items, 0);
                    // Call Remove method for each database instead, 
                    // because it raises event for completely deleted databases.
                    foreach (AFDatabase database in items)
                    {
                        if (database.Security.CanDelete)
                        {
                            RemoveItem(page, database, (int)AFCollectionMode.Full);
                        }
                    }
                    // Databases don't depend on anything, i.e. new event mechanism will not log this,
                    // so we will do a manual refresh at the top of the tree.
                    this.PISystem.AddSubObjectChangedEvent(
                        AFChangeAction.SubObjectRefresh, AFIdentity.Database, Guid.Empty, this.PISystem.ID, false);
                    this.PISystem.ClearDefaultDatabase();
                }
                else
                {
                    base.ClearItems(page, inUnload, keepNewItems);
                }
            }
            finally
            {
                RaiseEventItems(raiseEventItems);
            }
        }
    }
}
