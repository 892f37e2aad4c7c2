using System;
using System.Collections.Generic;

using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// The <see cref="AFEnumerationSet"/> objects of a database. The list is read from the server
    /// on first use; <see cref="Refresh"/> reads the sets changed since.
    /// </summary>
    /// <seealso cref="AFDatabase.EnumerationSets"/>
    public sealed class AFEnumerationSets : AFNamedCollection<AFEnumerationSet>
    {
        private DateTime _lastRemoteUpdateTime;

        internal AFEnumerationSets(AFCollectionType collectionType, AFDatabase parent)
            : base(AFIdentity.EnumerationSets, collectionType, parent)
        {
        }

        /// <summary>
        /// Gets the <see cref="AFDatabase"/> that owns the enumeration sets.
        /// </summary>
        public AFDatabase Database
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return MyDatabase; }
        }

        #region Public Methods

        /// <summary>
        /// Creates a new enumeration set, checked out, and adds it to the collection.
        /// </summary>
        /// <param name="name">The name of the set; "*" gives a unique default name.</param>
        /// <returns>The new set.</returns>
        public AFEnumerationSet Add(string name)
        {
            return AddInternal(NewGuid(), name);
        }

        /// <summary>
        /// Adds a set made with <see cref="AFEnumerationSet(string)"/> (not yet in a database) to
        /// the collection. A set already in the collection is not added again.
        /// </summary>
        /// <param name="enumerationSet">The set.</param>
        /// <exception cref="ArgumentNullException"><paramref name="enumerationSet"/> is null.</exception>
        /// <exception cref="InvalidOperationException">The set belongs to another database or is a PI state set.</exception>
        public void Add(AFEnumerationSet enumerationSet)
        {
            AFObject.CheckNullOrDeleted(nameof(enumerationSet), enumerationSet);
            if (enumerationSet.IsPIStateSet)
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_ASSOCIATE_WITH_PISERVER));
            AFObject.VerifyDatabaseParameter(nameof(enumerationSet), Database, enumerationSet, true);

            if (IsRefCollection)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                    AFCollection.GetItemIdentity(Identity), enumerationSet.Name));
            }

            if (CheckDuplicateItem(enumerationSet))
                return;

            bool inEvent = InitEventItems();
            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);
                AddItem(enumerationSet, mode, null);
            }
            finally
            {
                RaiseEventItems(inEvent);
            }
        }

        internal AFEnumerationSet AddInternal(Guid id, string name)
        {
            if (IsRefCollection)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                    AFCollection.GetItemIdentity(Identity), name));
            }

            // The name is validated before any check-out, so a bad name leaves the collection as
            // it was.
            name = ExpandAndValidateName(name, "name");

            bool inEvent = InitEventItems();
            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);
                AFEnumerationSet item = AFEnumerationSet.Create(this, id, name, false);
                AddItem(item, mode, null);
                return item;
            }
            finally
            {
                RaiseEventItems(inEvent);
            }
        }

        /// <summary>
        /// Reads the sets changed on the server since the collection was last read.
        /// </summary>
        public void Refresh()
        {
            BaseRefresh();
        }

        #endregion

        #region Loading

        internal override DateTime LastRemoteUpdateTime
        {
            get { return _lastRemoteUpdateTime; }
            set { _lastRemoteUpdateTime = value; }
        }

        internal override IAFCollectionPage<AFEnumerationSet> LoadObjects(int page, bool fullReload)
        {
            bool moreData;
            DateTime updateTime;
            dcEnumerationSetHeader[] headers;
            using (var proxy = GetProxy())
            {
                headers = proxy.GetEnumerationSetList(ParentObject, LastRemoteUpdateTime, AFSortField.Name, AFSortOrder.Ascending, NotPagedPageSize, out moreData, out updateTime);
            }

            // The next read asks only for what changed after the server's update time.
            LastRemoteUpdateTime = updateTime;
            return Load(0, 0, fullReload, moreData, false, headers);
        }

        /// <summary>
        /// Gets the set of a header from the cache, refreshed when the header is newer, or builds
        /// it. A reference collection may carry a plain header; the set is then looked up by ID.
        /// </summary>
        internal static AFEnumerationSet CreateLoadItem(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType)
        {
            var setHeader = header as dcEnumerationSetHeader;
            if (setHeader == null && collType.IsFlagSet(AFCollectionType.RefCollection))
            {
                AFEnumerationSet found = system.Manager.EnumerationSets.FindObject(database ?? (AFObject)system, header.UniqueID, true);
                if (found != null)
                    return found;
            }

            AFEnumerationSet set = system.Manager.EnumerationSets.FindObject(database ?? (AFObject)system, header.UniqueID, true);
            if (set != null)
            {
                set.UpdateHeaderIfNewer(data, header);
                return set;
            }

            return AFEnumerationSet.Create(system, database, parentCollection, data, header);
        }

        internal override AFEnumerationSet CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
        {
            return CreateLoadItem(PISystem, Database, this, data, header, CollectionType);
        }

        internal override IList<AFEnumerationSet> FindItemsInCollection(IList<AFEnumerationSet> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
        {
            if (items == null)
                return null;

            if (filter.Type == AFPathFilterType.Description)
            {
                return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFSupport.StringCompare(i.Description, filter.Expression, true));
            }
            return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
        }

        #endregion
    }
}
