/*
 * Keeps a database's named collection of table connections: Add validates a name and inserts a new
 * item, LoadObjects fetches headers from the server proxy in one unpaged call, and CreateLoadItem
 * turns each header into an object, reusing one the system manager already holds when it finds
 * one. The server's last update time is kept per collection and sent back on the next load.
 * Inserts are refused when the server lacks the table connection feature.
 */
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Asset
{
    public sealed class AFTableConnections : AFNamedCollection<AFTableConnection>
    {
        /// <summary>
        /// Set from the update time the server reports in LoadObjects, and sent with the next list
        /// request.
        /// </summary>
        private DateTime _lastRemoteUpdateTime;

        internal AFTableConnections(AFCollectionType collectionType, AFDatabase parent) : base(AFIdentity.TableConnections, collectionType, parent)
        {
        }

        public AFDatabase Database
        {
            get { return MyDatabase; }
        }

        public AFTableConnection Add(string name)
        {
            return AddInternal(NewGuid(), name);
        }

        /// <summary>
        /// Takes the id from the caller; Add passes a new Guid.
        /// </summary>
        internal AFTableConnection AddInternal(Guid id, string name)
        {
            // A reference collection cannot take new named items, and this check runs before name
            // validation, so a bad name here still reports the reference-collection error.
            if (IsRefCollection)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                                                                AFCollection.GetItemIdentity(Identity), name));
            }

            name = ExpandAndValidateName(name, "name");

            // Paired with RaiseEventItems in the finally block, so queued events are raised even
            // when checkout, creation or AddItem throws.
            bool raiseEventsOk = InitEventItems();
            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);

                AFTableConnection item = AFTableConnection.Create(this, id, name);
                AddItem(item, mode, null);
                return item;
            }
            finally
            {
                RaiseEventItems(raiseEventsOk);
            }
        }

        public void Refresh()
        {
            BaseRefresh();
        }

        internal override DateTime LastRemoteUpdateTime
        {
            get { return _lastRemoteUpdateTime; }
            set { _lastRemoteUpdateTime = value; }
        }

        internal override IAFCollectionPage<AFTableConnection> LoadObjects(int page, bool fullReload)
        {
            bool moreData;
            DateTime updateTime;
            dcTableConnectionHeader[] headers;
            using (var proxy = GetProxy())
            {
                // One request sorted by name ascending with NotPagedPageSize; the page argument is
                // not used, and moreData is handed on to Load.
                headers = proxy.GetTableConnectionList(ParentObject, LastRemoteUpdateTime, AFSortField.Name, AFSortOrder.Ascending, NotPagedPageSize, out moreData, out updateTime);
            }
            // Assigned only after the proxy call returns, so a request that throws leaves the
            // previous update time in place.
            LastRemoteUpdateTime = updateTime;
            return Load(0, 0, fullReload, moreData, false, headers);
        }

        internal static AFTableConnection CreateLoadItem(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
        {
            dcTableConnectionHeader tcHeader = header as dcTableConnectionHeader;
            // With no table connection header in a reference collection, the item is looked up by
            // its unique id rather than built from the data.
            if (tcHeader == null && collType.IsFlagSet(AFCollectionType.RefCollection))
            {
                return AFTableConnection.FindTableConnection(system, header.UniqueID);
            }

            AFTableConnection tableConnection;
            // Collections with multiple query dates look the item up by the header's ID with
            // Guid.Empty as the second key; the others look up by query date and unique id. A
            // found object refreshes its header if the new one is newer and is returned.
            if (tcHeader != null && collType.IsFlagSet(AFCollectionType.MultipleQueryDates))
            {
                tableConnection = system.Manager.TableConnections.FindObject(tcHeader.ID, Guid.Empty, true);
                if (tableConnection != null)
                {
                    tableConnection.UpdateHeaderIfNewer(data, header);
                    return tableConnection;
                }
            }
            else
            {
                tableConnection = system.Manager.TableConnections.FindObject(queryDate, header.UniqueID, true);
                if (tableConnection != null)
                {
                    tableConnection.UpdateHeaderIfNewer(data, header);
                    return tableConnection;
                }
            }

            // Reached only when no existing object was found, so a new one is built from the data
            // and header.
            tableConnection = AFTableConnection.Create(system, database, parentCollection, data, header);
            return tableConnection;
        }

        /// <summary>
        /// Feeds this collection's system, database, type and query date into the static overload.
        /// </summary>
        internal override AFTableConnection CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
        {
            return CreateLoadItem(this.PISystem, Database, this, data, header, CollectionType, QueryDate);
        }

        internal override IList<AFTableConnection> FindItemsInCollection(IList<AFTableConnection> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
        {
            if (items == null)
                return null;

            // Description filters compare each item's description with the filter expression;
            // every other filter type goes to the base search.
            if (filter.Type == AFPathFilterType.Description)
            {
                return filter.AddFoundItems(items, ref pathToken, returnFoundItems, (i) => AFSupport.StringCompare(i.Description, filter.Expression, true));
            }
            else
            { 
                return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
            }
        }

        internal override void InsertItem(IAFCollectionPage<AFTableConnection> list, int index, AFTableConnection item, int mode, AFReferenceType refType = null)
        {
            // Block add on older AF servers.
            CheckFeatureSupported(PISystemFeatures.TableConnection);
            base.InsertItem(list, index, item, mode, refType);
        }
    }
}
