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
    /// AFTables is a collection that stores <see cref="AFTable"/> objects.
    /// It extends the <see cref="AFNamedCollection"/> base class, which extends the 
    /// more general <see cref="AFCollection"/> class.
    /// Server-side collections are paged over the wire to optimize large server/client query performance.
    /// </summary>
    public sealed class AFTables : AFNamedCollection<AFTable>
    {
        DateTime _lastRemoteUpdateTime;

        /// <summary>
        /// Unlike reference types, tables always belong directly to a database.
        /// </summary>
        internal AFTables(AFCollectionType collectionType, AFDatabase parent) : base(AFIdentity.Tables, collectionType, parent)
        {
        }

        #region Public Properties

        /// <summary>
        /// Returns the <see cref="AFDatabase"/> that owns the <see cref="AFTable"/>.
        /// </summary>
        public AFDatabase Database { [System.Diagnostics.DebuggerStepThrough]
        get { return MyDatabase; } }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Create a new AFTable and append it to this list.
        /// </summary>
        /// <param name="name">The name of the AFTable to append to the list.</param>
        /// <returns>Returns a new AFTable that is not yet the current AFVersion.</returns>
        public AFTable Add(string name)
        {
            // DBNull.Value marks that no effective date was given, so the new table keeps its
            // default version date.
            return this.Add(name, DBNull.Value);
        }

        /// <summary>
        /// Create a new AFTable and append it to this list.
        /// </summary>
        /// <param name="name">The name of the AFTable to append to the list.</param>
        /// <param name="effectiveDate">The EffectiveDate of the new AFTable.</param>
        /// <returns>Returns a new AFTable that is not yet the current AFVersion.</returns>
        public AFTable Add(string name, object effectiveDate)
        {
            return this.AddInternal(NewGuid(), name, effectiveDate);
        }

        /// <summary>
        /// Create a new AFTable and append it to this list.
        /// </summary>
        /// <param name="id">The ID to use when creating this object on the server.</param>
        /// <param name="name">The name of the AFTable to append to the list.</param>
        /// <param name="effectiveDate">The EffectiveDate of the new AFTable.</param>
        /// <returns>Returns a new AFTable that is not yet the current AFVersion.</returns>
        internal AFTable AddInternal(Guid id, string name, object effectiveDate)
        {
            if (this.IsRefCollection)
            {
                // The ref collections are not directly editable
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                    AFCollection.GetItemIdentity(this.Identity), name));
            }

            // The name is validated before the event scope opens, so a bad name throws without
            // starting event handling.
            name = this.ExpandAndValidateName(name, "name", true);
            bool inEvent = this.InitEventItems();

            try
            {
                AFCollectionMode mode = this.AutoCheckOut(true, false);
                AFTable newObj = AFTable.Create(this, id, name, false);
                
                this.AddItem(newObj, mode, null);

                // The effective date is set only after the table joins the collection; a value
                // that can't be resolved as a time falls back to AFTime.MaxValue.
                if (effectiveDate != DBNull.Value)
                {
                    newObj.AFVersion.EffectiveDate = AFTime.ResolveTime(effectiveDate, AFTime.MaxValue);
                }

                return newObj;
            }
            finally
            {
                // Runs even when creation, AddItem or the date assignment throws, so the event
                // scope is always closed.
                this.RaiseEventItems(inEvent);
            }
        }
        
        /// <summary>
        /// Forces a full reload of the AFTable objects in this <see cref="AFTables"/> collection
        /// 
        /// Refreshing the collection brings in any items that has TSN greater than the LastRemoteUpdateTime.
        /// Therefore any item that has old TSN stays in the collection and all items with new TSN gets reloaded.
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

        internal override IAFCollectionPage<AFTable> LoadObjects(int page, bool fullReload)
        {
            bool info;
            DateTime dt;
            dcTableHeader[] headers;
            using (AFSerialProxy proxy = GetProxy())
            {
                // Tables are versioned, so the request carries the collection's query date as well
                // as the last update time.
                headers = proxy.GetTableList(ParentObject, QueryDate, LastRemoteUpdateTime, AFSortField.Name, AFSortOrder.Ascending, NotPagedPageSize, out info, out dt);
            }

            LastRemoteUpdateTime = dt;
            return Load(0, 0, fullReload, info, false, (IList<IdcObjectHeader>)headers);
        }

        internal static AFTable CreateLoadItem(PISystem system, AFDatabase database, 
             AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
        {
            dcTableHeader tableHeader = header as dcTableHeader;
            
            // Reference collections may load from a header of another type; then the table is
            // found by id among existing tables instead of being built.
            if (tableHeader == null && collType.IsFlagSet(AFCollectionType.RefCollection))
            {
                // we need this for some of the APIs that call this function
                return AFTable.FindTable(system, header.UniqueID, Guid.Empty, queryDate);
            }

            AFTable table;
            // When several query dates are in play, the cache is keyed by id and version id, since
            // one table can have several versions loaded together.
            if (tableHeader != null && collType.IsFlagSet(AFCollectionType.MultipleQueryDates))
            {
                table = system.Manager.Tables.FindObject(tableHeader.ID, tableHeader.VersionID, true);

                if (table != null)
                {
                    table.UpdateHeaderIfNewer(data, header);
                    return table;
                }

                // A newly built version gets its query date from its ineffective date, or from its
                // obsolete date when no ineffective date is set, so it is cached under the version
                // it represents.
                if (tableHeader.IneffectiveDate != DateTime.MinValue)
                {
                    queryDate = AFVersion.GetQueryDate(new AFTime(tableHeader.IneffectiveDate));
                }
                else
                {
                    queryDate = AFVersion.GetQueryDate(new AFTime(tableHeader.ObsoleteDate));
                }
            }
            else
            {
                // With a single query date, the cached table for that date and id is reused and
                // only refreshed when the header is newer.
                table = system.Manager.Tables.FindObject(queryDate, header.UniqueID, true);

                if (table != null)
                {
                    table.UpdateHeaderIfNewer(data, header);
                    return table;
                }
            }

            table = AFTable.Create(system, database, parentCollection, data, header, queryDate, null, true, true);

            return table;
        }

        internal override AFTable CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
        {
            return CreateLoadItem(PISystem, Database, this, data, header, CollectionType, this.QueryDate);
        }

        /// <summary>
        /// Recursively search the collection for names of objects matching the expression.
        /// </summary>
        /// <returns>The items that match the filter.</returns>
        internal override IList<AFTable> FindItemsInCollection(
            IList<AFTable> items,
            ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
        {
            if (items == null)
            {
                return null;
            }

            switch (filter.Type)
            {
                case AFPathFilterType.Category:
                    if (String.IsNullOrEmpty(filter.Expression))
                    {
                        // special-case, return objects with no category
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
                            i => String.IsNullOrEmpty(i.CategoriesString));
                    }
                    // With no database the category lookup yields null, so the search finds
                    // nothing rather than throwing.
                    AFCategory matchCat = this.Database?.TableCategories[filter.Expression];
                    if (matchCat != null)
                    {
                        string catName = AFCategory.GetCategoryMatchName(matchCat.Name);
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
                            i => AFCategory.IsMatch(catName, i.CategoriesString, false));
                    }
                    // A category name that isn't defined in the database matches no tables at all.
                    return new List<AFTable>();

                case AFPathFilterType.Description:
                    // Description filters compare the whole description with the expression,
                    // passing true for ignore-case; other filter types go to the base search.
                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
                        i => AFSupport.StringCompare(i.Description, filter.Expression, true));

                default:
                    break;
            }
            return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
        }

        #endregion Internal Methods
    }
}
