using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Permissions;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.EventFrame
{
    /// <summary>
    /// Represents a transfer in a PI AF hierarchy.
    /// </summary>
    /// <remarks>
    /// Although an event frame can have zero or more transfers, transfers cannot reference each other in the PI AF hierarchy.
    /// Transfers are useful to depict transit activity such as the movement of vehicles (automobiles, trains, planes, etc.)
    /// or entities (gases, liquids, solids, etc.).  They provide a facility to graphically show when a vehicle or entity
    /// moves from one location to the next.  Since transfers are event frames, they contain all the attributes and methods
    /// that are defined by the general event frame.  However, transfers have additional methods that can be used to
    /// set or get its source and destination elements.  The movement of an entity could simply be displayed in trend where
    /// the start of the event frame depicts the start of the movement and when the event frame ends, the movement ends.
    /// The source and destination of movement can be easily derived depending on the attribute values being logged at
    /// the start and end time of the event frame.  If the source and destination elements are incorrect or need to be
    /// changed, the <see cref="AFTransfer"/> methods can be called to set new source and destination elements.
    /// </remarks>
    [Serializable]
    public sealed class AFTransfer : AFEventFrame, IComparable<AFTransfer>
    {
        /// <summary>
        /// Holds either a loaded AFBaseElement or just its Guid; LoadSource swaps between the two
        /// forms, and SourceID reads the ID from whichever form is present.
        /// </summary>
        private object _sourceOrID; //Either the element or the ID of the element.
        /// <summary>
        /// Holds either an AFPort or its Guid; it is kept in step with _sourceOrID, so both are
        /// objects or both are IDs after a successful load.
        /// </summary>
        private object _sourcePortOrID; //Either the port or the ID of the port.
        private object _destinationOrID; //Either the element or the ID of the element.
        private object _destinationPortOrID; //Either the port or the ID of the port.
        /// <summary>
        /// False means the next LoadSource must resolve the stored IDs again; AfterRefresh and a
        /// changed header reset it.
        /// </summary>
        private bool _sourceLoaded;
        private bool _destinationLoaded;

        internal const string XML_SOURCE_COL = "Source";
        internal const string XML_SOURCEPORT_COL = "SourcePort";
        internal const string XML_DESTINATION_COL = "Destination";
        internal const string XML_DESTINATIONPORT_COL = "DestinationPort";

        #region  Construction Factories

        /// <summary>
        /// Constructs a new <see cref="AFTransfer"/> associated with the database specified.
        /// </summary>
        /// <param name="database">The database to which this transfer will belong.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public AFTransfer(AFDatabase database)
            : this(database, "*")
        {
        }

        /// <summary>
        /// Constructs a new <see cref="AFTransfer"/> associated with the database specified.
        /// </summary>
        /// <param name="database">The database to which this transfer will belong.</param>
        /// <param name="name">The name of the transfer.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public AFTransfer(AFDatabase database, String name)
            : this(database, name, (AFElementTemplate) null)
        {
        }

        /// <summary>
        /// Constructs a new <see cref="AFTransfer"/> associated with the database specified.
        /// </summary>
        /// <param name="database">The database to which this element transfer belong.</param>
        /// <param name="name">The name of the transfer.</param>
        /// <param name="template">The optional template defining the transfer created by this operation.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public AFTransfer(AFDatabase database, String name, AFElementTemplate template)
            : this(database, name, template, null, false)
        {
        }

        /// <summary>
        /// Constructs a new <see cref="AFTransfer"/> associated with the database specified.
        /// </summary>
        /// <param name="database">The database to which this element transfer belong.</param>
        /// <param name="name">The name of the transfer.</param>
        /// <param name="template">The optional template defining the transfer created by this operation.</param>
        /// <param name="analysis">The optional analysis defining the transfer created by this operation.</param>
        /// <param name="isTemporary">Is this object created as a temp object.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public AFTransfer(AFDatabase database, String name, AFElementTemplate template, AFAnalysis analysis, bool isTemporary = false)
            : base(AFIdentity.Transfer, database, Guid.Empty, AFObject.NewGuid("database", database, AFIdentity.Transfer),
                   name, template, analysis, isTemporary, false)
        {
            // A template must produce AFTransfer instances and must not be base-only. Otherwise
            // construction fails and leaves no cached object behind.
            if (template != null)
            {
                if (template.InstanceType != typeof (AFTransfer))
                {
                    RemoveCachedObject(); //remove ourself from the SQL cache
                    throw new ArgumentException(
                        AFSupport.FormatString(Properties.Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE,
                                               template.FriendlyName(), typeof (AFTransfer), template.InstanceType),
                        "template");
                }
                if (template.BaseTemplateOnly)
                {
                    RemoveCachedObject(); //remove ourself from the SQL cache
                    throw new ArgumentException(
                        AFSupport.FormatString(Properties.Resources.ERR_OBJECT_FROM_BASE_TEMPLATE_ONLY, template.Name, name));
                }
            }
            else
            {
                //Start with no ports when we have a template.
                CreateDefaultPorts();
            }
        }

        //loading constructor
        internal AFTransfer(AFDatabase database, Guid id, String name, AFElementTemplate template, bool isTemporary, bool inLoad)
            : base(AFIdentity.Transfer, database, Guid.Empty, id, name, template, null, isTemporary, inLoad)
        {
            // Objects built during a load get their ports from the loaded data, so default ports
            // are created only for new transfers that have no template.
            if (!inLoad && (template == null))
            {
                //Start with no ports when we have a template
                CreateDefaultPorts();
            }
        }

        //loading constructor
        internal AFTransfer(AFCollection parentCollection, Guid id, String name, AFAnalysis analysis, AFTime queryDate, bool inLoad)
            : base(AFIdentity.Transfer, parentCollection, id, name, analysis, queryDate, false, inLoad)
        {
            //Defaults are never created for referenced elements
        }

        //reference constructor
        internal AFTransfer(OSIsoft.AF.Service.IdcBaseElementHeader header)
            : base(header)
        {
        }

        /// <summary>
        /// Creates the input, output and undirected ports for the Transfer element type in Ports
        /// and records them as the defaults.
        /// </summary>
        internal void CreateDefaultPorts()
        {
            AFPort defInPort = null;
            AFPort defOutPort = null;
            AFPort defUndirPort = null;

            AFElementTemplate.CreateDefaultPorts(AFElementType.Transfer, Ports, ref defInPort, ref defOutPort, ref defUndirPort);
            DefaultInputPort = defInPort;
            DefaultOutputPort = defOutPort;
            DefaultUndirectedPort = defUndirPort;
        }

        #endregion
        #region Events

        /// <summary>
        /// Occurs when a transfer changes.
        /// </summary>
        public event EventHandler<AFChangedEventArgs> Changed
        {
            [DebuggerStepThrough]
            add { base.Changed += value; }
            [DebuggerStepThrough]
            remove { base.Changed -= value; }
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets a value indicating whether this transfer is new.
        /// </summary>
        public bool IsNew
        {
            [DebuggerStepThrough]
            [DebuggerStepperBoundary]
            get { return base.IsNew; }
        }

        /// <summary>
        /// Gets a value indicating whether this transfer is dirty.
        /// </summary>
        public bool IsDirty
        {
            [DebuggerStepThrough]
            [DebuggerStepperBoundary]
            get { return base.IsDirty; }
        }

        /// <summary>
        /// Gets the version history collection of check out objects for this transfer.
        /// </summary>
        public AFCheckOutInfo CheckOutInfo
        {
            [DebuggerStepThrough]
            get { return base.CheckOutInfo; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Checks in changes to this transfer if the transfer is checked out
        /// by the current thread.
        /// </summary>
        public void CheckIn()
        {
            base.CheckIn();
        }

        /// <summary>
        /// Checks out this transfer.
        /// </summary>
        /// <returns>Returns true if this transfer was checked out the current thread.
        /// Otherwise false will be returned and it is assumed this transfer was already
        /// checked out by the current thread.</returns>
        public bool CheckOut()
        {
            return base.CheckOut();
        }

        /// <summary>
        /// Discards the changes to this transfer and makes this transfer available
        /// to be checked out by another thread.
        /// </summary>
        /// <param name="force">Normally an undo checkout can only be performed if the transfer
        /// is checked out by the current thread.  If this argument is set to true, the operation will
        /// be attempted even if this transfer is not checked out by the current thread.</param>
        public void UndoCheckOut(bool force)
        {
            base.UndoCheckOut(force);
        }

        /// <summary>
        /// Applies changes to PI AF synchronously.
        /// </summary>
        public void ApplyChanges()
        {
            base.ApplyChanges();
        }

        ///<summary>
        /// Refreshes the in-memory transfer with values from PI AF.
        /// </summary>
        public void Refresh()
        {
            base.Refresh();
        }

        //Called after the object has been freshed
        internal override void AfterRefresh(bool wasUpdated)
        {
            base.AfterRefresh(wasUpdated);

            _sourceLoaded = false;
            _destinationLoaded = false;
        }

        internal override void ReloadParents(bool removeReference, object context)
        {
            //do not load the database
        }

        ///<summary>
        /// Gets the security information for this object.
        /// </summary>
        public AFSecurity Security
        {
            get { return base.Security; }
        }

        ///<summary>
        /// Gets the security information for this object for a specified security item.
        /// </summary>
        [DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            return base.GetSecurity(securityItem);
        }

        /// <summary>
        /// Explicit implementation that forwards to the inherited comparison, so that sorted
        /// collections of AFTransfer can use it.
        /// </summary>
        int IComparable<AFTransfer>.CompareTo(AFTransfer other)
        {
            return CompareTo(other);
        }

        /// <summary>
        /// Checks out the specified transfers.
        /// </summary>
        /// <param name="system">The PI System with which this transfer will be identified.</param>
        /// <param name="ids">The unique identifiers of the transfer to check-out.</param>
        /// <param name="queryDate">The time as of which to read the transfer.</param>
        /// <returns>The list of transfers that were checked-out.</returns>
        public static AFNamedCollectionList<AFTransfer> CheckOutTransfers(PISystem system, IList<Guid> ids, Object queryDate = null)
        {
            CheckNullOrDeleted("system", system);

            // A null or empty ID list returns an empty list without touching the server or the
            // event lock.
            if ((ids == null) || (ids.Count == 0))
                return new AFNamedCollectionList<AFTransfer>(AFIdentity.Transfer, system);

            // Change events collected while the lock is held are raised once in the finally block,
            // even if a step throws.
            bool lockReleased = system.InitEventItems();
            try
            {
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFTransfer> list = FindTransfers(system, ids.ToArray(), queryDate);
                    foreach (AFTransfer trans in list)
                    {
                        trans.CheckOut();
                        // A null CheckOutInfo counts as checked out this session, so no fix-up is
                        // attempted for it.
                        if (!(trans.CheckOutInfo?.IsCheckedOutThisSession ?? true))
                        {
                            //This transfer is not checked-out this session.  This could happen if this transfer is already 
                            //checked out to this session.
                            if (trans.AFTransactable != null)
                                trans.AFTransactable.UpdateCheckOutInfoThisThread(false);
                        }
                    }
                    return list;
                }
                else
                {
                    Service.dcTransfer[] trans;
                    using (AFSerialProxy proxy = system.GetProxy())
                    {
                        trans = proxy.GetTransfers(ids.ToArray(), true);
                    }
                    var time = AFTime.ResolveQueryDate(queryDate);
                    AFNamedCollectionList<AFTransfer> list = new AFNamedCollectionList<AFTransfer>(AFIdentity.Transfer,
                                                                                                  AFCollectionType.NoAutoCheckOutUserDefined,
                                                                                                  system, trans, time);
                    // Sponsoring keeps the new objects alive in the cache for as long as the list
                    // is alive.
                    AFCache.SponsorCreated(list);
                    return list;
                }
            }
            finally
            {
                system.RaiseEventItems(lockReleased);
            }
        }

        /// <summary>
        /// Deletes the specified transfer.
        /// </summary>
        /// <param name="system">The PI System with which this transfer will be identified.</param>
        /// <param name="ids">The unique identifiers of the transfers to delete from the system.</param>
        public static void DeleteTransfers(PISystem system, IList<Guid> ids)
        {
            CheckNullOrDeleted("system", system);

            if ((ids == null) || (ids.Count == 0))
                return;

            bool lockReleased = system.InitEventItems();
            try
            {
                // Older servers delete through the normal check-out, delete and check-in cycle.
                // Newer ones take a single DeleteTransfers call.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    AFNamedCollectionList<AFTransfer> list = FindTransfers(system, ids.ToArray());
                    List<IAFTransactable> checkInList = new List<IAFTransactable>(list.Count);
                    foreach (AFTransfer trans in list)
                    {
                        // A checkout held by someone else is forcibly undone first so that this
                        // thread can take the item and delete it.
                        if (!(trans.CheckOutInfo?.IsCheckedOutToMe ?? true))
                        {
                            trans.UndoCheckOut(true);
                        }
                        trans.Delete();
                        checkInList.Add(trans);
                    }
                    system.CheckIn(checkInList);
                }
                else
                {
                    using (AFSerialProxy proxy = system.GetProxy())
                    {
                        proxy.DeleteTransfers(ids.ToArray());
                    }
                    // After the server delete, cached instances are marked deleted locally and
                    // raise a Delete change. IDs that are not cached or are already deleted are
                    // skipped.
                    foreach (Guid id in ids)
                    {
                        AFTransfer trans = system.Manager.Transfers.FindObject(id, Guid.Empty, true);
                        if (trans == null || trans.IsDeleted) continue;
                        trans.AFTransactable.AddChangedEvent(AFChangeAction.Delete, Guid.Empty);
                        trans.DeleteItem(trans.Database, true, false, true, false);
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(lockReleased);
            }
        }

        /// <summary>
        /// Gets the specified transfer.
        /// </summary>
        /// <param name="system">The PI System with which this transfer will be identified.</param>
        /// <param name="id">The unique identifier of the transfer to find in the system.</param>
        /// <returns>The transfer specified or null if not found.</returns>
        public static AFTransfer FindTransfer(PISystem system, Guid id)
        {
            return FindTransfer(system, id, AFTime.MaxValue);
        }

        /// <summary>
        /// Get the transfer specified.
        /// </summary>
        /// <param name="system">The PI System with which this transfer will be identified.</param>
        /// <param name="id">The unique identifier of the transfer to find in the system.</param>
        /// <param name="queryDate">The time as of which to find the transfer.</param>
        /// <returns>The transfer specified or null if not found.</returns>
        public static AFTransfer FindTransfer(PISystem system, Guid id, Object queryDate)
        {
            CheckNullOrDeleted("system", system);

            AFTime time = AFTime.ResolveQueryDate(queryDate);

            //look in the cache to see if we already have this object in memory
            AFTransfer trans = system.Manager.Transfers.FindObject(time, id);

            // On a cache miss, the full transfer is read from the server without checking it out.
            // A server reply of null leaves the result null.
            if (trans == null)
            {
                Service.dcTransfer proxyTrans;
                using (AFSerialProxy proxy = system.GetProxy())
                {
                    bool alreadyCheckedOut;
                    proxyTrans = proxy.GetTransfer(id, null, false, out alreadyCheckedOut);
                }

                if (proxyTrans != null)
                {
                    trans = Create<AFTransfer>(system, null, null, proxyTrans, proxyTrans.Header, time, null, true, true);
                    AFCache.SponsorCreated(trans);
                }
            }

            // A cached copy that has since been deleted is reported as not found, the same as a
            // missing one.
            if ((trans == null) || trans.IsDeleted)
                return null;

            return trans;
        }

        /// <summary>
        /// Gets the transfers specified
        /// </summary>
        /// <param name="system">The PI System with which these transfers will be identified.</param>
        /// <param name="ids">The unique identifiers of the transfers to find in the system.</param>
        /// <param name="queryDate">Query transfers as of this server time.</param>
        /// <returns>A collection of zero or more transfers.</returns>
        /// <SeeAlso cref="AFVersion"/>
        public static AFNamedCollectionList<AFTransfer> FindTransfers(PISystem system, Guid[] ids, Object queryDate = null)
        {
            CheckNullOrDeleted("system", system);

            // Note that this branch does not short-circuit on an empty ID array the way the newer
            // path below does.
            if (system.ServerCompatibilityNumber < 2600000)
            {
                return LoadTransfers(system, ids, queryDate);
            }


            AFNamedCollectionList<AFTransfer> list = new AFNamedCollectionList<AFTransfer>(AFIdentity.Transfer, system);

            if ((ids == null) || (ids.Length == 0))
                return list;

            AFTime time = AFTime.ResolveQueryDate(queryDate);

            //find transfers already in memory
            HashSet<Guid> findIDs = null;
            foreach (Guid id in ids)
            {
                AFTransfer trans = system.Manager.Transfers.FindObject(time, id);
                if (trans == null)
                {
                    // findIDs is allocated only when the first cache miss occurs, so a fully
                    // cached request makes no server call.
                    LazyCollection.Get(ref findIDs).Add(id);
                    continue;
                }
                if (trans.IsDeleted)
                    continue;

                list.Add(trans);
            }

            if (!LazyCollection.IsNullOrEmpty(findIDs))
            {
                Guid[] ida = findIDs.ToArray();

                Service.dcTransferHeader[] headers;
                using (AFSerialProxy proxy = system.GetProxy())
                {
                    headers = proxy.GetTransferHeaders(ida);
                }

                if (headers != null)
                {
                    foreach (Service.dcTransferHeader header in headers)
                    {
                        // Null headers or headers with an empty ID stand for IDs the server did
                        // not return and are skipped.
                        if ((header == null) || (header.ID == Guid.Empty))
                            continue;

                        // Removing the ID from the set drops duplicate headers, so each transfer
                        // is added at most once.
                        if (!findIDs.Remove(header.ID))
                            continue;

                        // The cache is checked again because another thread may have created the
                        // object since the first pass.
                        AFTransfer trans = system.Manager.Transfers.FindObject(time, header.ID);
                        if (trans == null)
                        {
                            trans = Create<AFTransfer>(system, null, null, null, header, time, null, true, true);
                        }
                        if (trans.IsDeleted)
                            continue;

                        list.Add(trans);
                    }
                }
            }

            AFCache.SponsorCreated(list);
            return list;
        }
            
        /// <summary>
        /// Bulk-loads transfers in pages of CollectionPageSize IDs. For example, with 2500 IDs and
        /// a page size of 1000, the chunks are 1000, 1000 and 500. Unless refreshOnly is set, it
        /// also preloads each source and destination element. With sortedList, it fills that list's
        /// null slots in order and removes a slot when the server returns no transfer for that ID.
        /// </summary>
        internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFTime queryDate, List<AFObject> objList = null, IList<AFTransfer> sortedList = null, bool refreshOnly = false)
        {
            if (ids == null || ids.Count <= 0)
                return;

            int total = ids.Count;
            // The buffer starts at the smaller of the total and the page size, and is shrunk for
            // the last partial chunk below.
            Guid[] idChunk = new Guid[Math.Min(total, AFGlobalSettings.CollectionPageSize)];
            IEnumerator<Guid> e = ids.GetEnumerator();
            int nullIndex = 0;

            do
            {
                if (total < idChunk.Length)
                    idChunk = new Guid[total];

                if (!AFSupport.GetNextIDChunck(e, idChunk))
                    break;

                // total counts the IDs still to fetch, and the do-while ends when it reaches zero.
                // If the ID enumerator runs dry early, the loop stops through the break above.
                total -= idChunk.Length;

                Service.dcTransfer[] loadList;
                using (AFSerialProxy proxy = system.GetProxy())
                {
                    loadList = proxy.GetTransfers(idChunk, false);
                }

                // An empty reply skips the whole chunk, so sortedList slots for these IDs stay
                // null.
                if (loadList == null || loadList.Length == 0) continue;

                if (!refreshOnly)
                {
                    //Initialize or collect information for all referenced objects
                    bool autoSponsor = false;    // we will sponsor the list of objList

                    if (objList == null)
                    {
                        autoSponsor = true;
                        objList = new List<AFObject>();
                    }

                    AFElement.LoadReferencedTemplates(system, loadList, queryDate, objList);

                    HashSet<Guid> loadSet = new HashSet<Guid>();
                    // Maps each element ID already looked up to the cached element or null, so
                    // that an element shared by many transfers is checked only once per chunk.
                    Dictionary<Guid, object> found = new Dictionary<Guid, object>();

                    foreach (Service.dcTransfer header in loadList)
                    {
                        if (header == null || header.Header == null || header.Header.ID == Guid.Empty)
                            continue;

                        Service.dcTransferHeader th = header.Header;

                        if (th.SourceID != Guid.Empty && !found.ContainsKey(th.SourceID))
                        {
                            AFElement element = system.Manager.Elements.FindObject(queryDate, th.SourceID);
                            found[th.SourceID] = element;
                            // Elements missing from the cache or not yet loaded are fetched in one
                            // batch call afterwards instead of one at a time.
                            if (element == null || !element.IsLoaded)
                                loadSet.Add(th.SourceID);
                            else if (!element.IsDeleted)
                                objList.Add(element);
                        }
                        if (th.DestinationID != Guid.Empty && !found.ContainsKey(th.DestinationID))
                        {
                            AFElement element = system.Manager.Elements.FindObject(queryDate, th.DestinationID);
                            found[th.DestinationID] = element;
                            if (element == null || !element.IsLoaded)
                                loadSet.Add(th.DestinationID);
                            else if (!element.IsDeleted)
                                objList.Add(element);
                        }
                    }

                    if (loadSet.Count > 0)
                    {
                        AFElement.LoadReferencedObjects(system, loadSet, queryDate, objList);
                    }

                    if (autoSponsor && objList.Count > 0)
                    {
                        AFCache.SponsorCreated(objList);
                    }
                }

                for (int i = 0; i < idChunk.Length; i++)
                {
                    // The server reply is matched to the requested IDs by position, so a shorter
                    // reply leaves the trailing IDs unhandled.
                    if (i >= loadList.Length) break;

                    if (sortedList != null)
                    {
                        // Advances to the next empty slot in sortedList. Slots already filled from
                        // the cache by LoadObjects are skipped.
                        while (nullIndex < sortedList.Count && (sortedList[nullIndex] != null)) { nullIndex++; }
                    }

                    Service.dcTransfer data = loadList[i];
                    // An empty header ID marks an ID the server no longer has. Any cached copy is
                    // flagged deleted, evicted and reported, so readers stop using it.
                    if ((data?.Header?.ID ?? Guid.Empty) == Guid.Empty)
                    {
                        //This transfer was deleted, so remove it from the list and cache
                        //if it already exists.
                        AFTransfer trans = system.Manager.Transfers.FindObject(queryDate, idChunk[i]);
                        if (trans != null && !trans.IsDeleted)
                        {
                            if (AFETWTrace.IsCacheVerboseEnabled)
                            {
                                AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, trans);
                            }
                            trans.IsDeleted = true;
                            system.Manager.Transfers.RemoveObject(trans);
                            trans.AddChangedEvent(AFChangeAction.Delete);
                        }
                        if (sortedList != null)
                            sortedList.RemoveAt(nullIndex);
                        continue;
                    }

                    AFTransfer element = system.Manager.Transfers.FindObject(queryDate, data.Header.ID);
                    if (element != null)
                    {
                        // An existing cached instance is updated in place, so references held
                        // elsewhere see the new data.
                        element.AFTransactable.Load(data);
                        if (refreshOnly)
                        {
                            element.AfterRefresh(true);
                        }
                    }
                    else
                    {
                        //create, but do not load the global data --- it will need again 
                        element = Create<AFTransfer>(system, null, null, data, data.Header, queryDate, null, true, true);
                        if (element == null)
                        {
                            if (AFETWTrace.IsCacheVerboseEnabled)
                            {
                                AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, element);
                            }
                            continue; // the element is already deleted
                        }
                    }

                    //set the new object in the sortedList
                    if (sortedList != null)
                        sortedList[nullIndex++] = element;
                    else if (objList != null)
                        objList.Add(element);

                    if (refreshOnly) continue;

                    // Passing inLoad skips LoadHeader, which would trigger another server round
                    // trip for data just received.
                    element.LoadSource(true);
                    element.LoadDestination(true);
                }
            } while (total > 0);
        }

        /// <summary>
        /// Loads the specified transfers by using a one-hop call into PIAF.
        /// </summary>
        /// <param name="transfers">A collection of zero or more transfers.</param>
        public static void LoadTransfers(IList<AFTransfer> transfers)
        {
            PISystem system;
            AFTime queryDate;
            // LoadObjects returns only the IDs that still need data from the server. An empty
            // result means there is nothing to fetch.
            IList<Guid> found = LoadObjects(transfers, "transfers", out system, out queryDate);
            if (found.Count > 0)
            {
                LoadReferencedObjects(system, found, queryDate);
            }
        }

        /// <summary>
        /// Gets the transfers specified
        /// </summary>
        /// <param name="system">The PI System with which these transfers will be identified.</param>
        /// <param name="ids">The unique identifiers of the transfers to find in the system.</param>
        /// <param name="queryDate">Query transfers as of this server time.</param>
        /// <returns>A collection of zero or more transfers.</returns>
        /// <SeeAlso cref="AFVersion"/>
        public static AFNamedCollectionList<AFTransfer> LoadTransfers(PISystem system, Guid[] ids, Object queryDate)
        {
            AFTime time;
            IList<Guid> missing;
            // list comes back with cached transfers in place and nulls where an ID was missing;
            // LoadReferencedObjects fills those slots in order.
            IList<AFTransfer> list = LoadObjects<AFTransfer>(system, AFIdentity.Transfer, ids, queryDate, out time, out missing);

            if (missing != null && missing.Count > 0)
            {
                LoadReferencedObjects(system, missing, time, sortedList: list);
            }

            AFCache.SponsorCreated(list);
            return new AFNamedCollectionList<AFTransfer>(AFIdentity.Transfer, AFCollectionType.NoAutoCheckOutUserDefined, list);
        }
        #endregion

        #region Source and Destination

        /// <summary>
        /// Gets the source element for this transfer.
        /// </summary>
        public AFBaseElement Source
        {
            [DebuggerStepThrough]
            get
            {
                LoadSource();
                return ((_sourceOrID as AFBaseElement));
            }
        }

        /// <summary>
        /// Gets the port on the Source element for this transfer.
        /// </summary>
        public AFPort SourcePort
        {
            [DebuggerStepThrough]
            get
            {
                LoadSource();
                // The port is returned only when the source element resolved. A port whose element
                // failed to load reads as null.
                return (Source != null ? (_sourcePortOrID as AFPort) : null);
            }
        }

        /// <summary>
        /// Gets the destination element for this transfer.
        /// </summary>
        public AFBaseElement Destination
        {
            [DebuggerStepThrough]
            get
            {
                LoadDestination();
                return ((_destinationOrID as AFBaseElement));
            }
        }

        /// <summary>
        /// Gets the port on the Destination element for this transfer.
        /// </summary>
        public AFPort DestinationPort
        {
            [DebuggerStepThrough]
            get
            {
                LoadDestination();
                return (Destination != null ? (_destinationPortOrID as AFPort) : null);
            }
        }

        /// <summary>
        /// Sets the Source port for this transfer.
        /// </summary>
        /// <param name="sourcePort">The new Source port for this transfer.</param>
        public void SetSource(AFPort sourcePort)
        {
            // The port must belong to this transfer's database. A null port clears the source
            // instead.
            AFObject.VerifyDatabaseParameter("sourcePort", Database, sourcePort);

            // Setting the current source again is a no-op, and it does not check out the object.
            if (!Equals(sourcePort, SourcePort))
            {
                bool lockReleased = InitEventItems();
                try
                {
                    if (sourcePort != null)
                    {
                        string errMsg;
                        // Validation runs before the checkout, so an invalid port leaves the
                        // transfer unmodified and not checked out.
                        if (!IsValidSource(sourcePort, out errMsg))
                            throw new ArgumentException(errMsg);

                        AutoCheckOut(null, false, true, true, true);
                        _sourceOrID = sourcePort.Element;
                        _sourcePortOrID = sourcePort;
                    }
                    else
                    {
                        AutoCheckOut(null, false, true, true, true);
                        // Clearing goes through the ID setters, which store null for Guid.Empty.
                        SourceID = Guid.Empty;
                        SourcePortID = Guid.Empty;
                    }
                }
                finally
                {
                    RaiseEventItems(lockReleased);
                }
            }
        }

        /// <summary>
        /// Sets the Destination port for this transfer.
        /// </summary>
        /// <param name="destinationPort">The new Destination port for this transfer.</param>
        public void SetDestination(AFPort destinationPort)
        {
            AFObject.VerifyDatabaseParameter("destinationPort", Database, destinationPort);

            if (!Equals(destinationPort, DestinationPort))
            {
                bool lockReleased = InitEventItems();
                try
                {
                    if (destinationPort != null)
                    {
                        string errMsg;
                        if (!IsValidDestination(destinationPort, out errMsg))
                            throw new ArgumentException(errMsg);

                        AutoCheckOut(null, false, true, true, true);
                        _destinationOrID = destinationPort.Element;
                        _destinationPortOrID = destinationPort;
                    }
                    else
                    {
                        AutoCheckOut(null, false, true, true, true);
                        DestinationID = Guid.Empty;
                        DestinationPortID = Guid.Empty;
                    }
                }
                finally
                {
                    RaiseEventItems(lockReleased);
                }
            }
        }

        /// <summary>
        /// Determines if the specified port is valid for use as the Source for this transfer.
        /// </summary>
        /// <param name="sourcePort">An element that will be tested to see if it can be used as a Source.</param>
        /// <param name="errMsg">The reason the source is invalid.</param>
        /// <returns>Returns <code>true</code> if valid, otherwise <code>false</code>.</returns>
        public bool IsValidSource(AFPort sourcePort, out String errMsg)
        {
            // Null or deleted ports throw, while every other rejection is reported through errMsg
            // and a false return.
            CheckNullOrDeleted("sourcePort", sourcePort);
            AFObject.VerifyDatabaseParameter("sourcePort", Database, sourcePort);

            errMsg = null;
            try
            {
                AFBaseElement source = sourcePort.Element;

                // A transfer can only take from an output port. Its own default input port then
                // has to accept the source element, and the source port has to accept a transfer.
                if (sourcePort.Type != AFPortType.Output)
                {
                    errMsg = ConnectErrorMessage(sourcePort,
                                                 AFSupport.FormatString(
                                                     Properties.Resources.ERR_INVALID_SOURCE_PORTTYPE,
                                                     source.Name, sourcePort.Name, sourcePort.Type, AFPortType.Output));
                    return false;
                }

                if (DefaultInputPort == null)
                {
                    errMsg = ConnectErrorMessage(sourcePort,
                                                 AFSupport.FormatString(Properties.Resources.ERR_NO_DEFAULT_PORT,
                                                                        FriendlyName(), AFPortType.Input));
                    return false;
                }

                if (sourcePort.Element is AFTransfer)
                {
                    errMsg = ConnectErrorMessage(sourcePort,
                                                 AFSupport.FormatString(
                                                     Properties.Resources.ERR_SOURCE_CANNOT_BE_TRANSFER, source.Name));
                    return false;
                }

                // AFElementType.Any bypasses the element-type mask checks. Otherwise the source's
                // type must share a bit with what the default input port allows.
                if (source.Type != AFElementType.Any && (source.Type & DefaultInputPort.AllowedElementTypes) == 0)
                {
                    errMsg = ConnectErrorMessage(sourcePort,
                                                 AFSupport.FormatString(
                                                     Properties.Resources.ERR_ELEMENTTYPE_INVALID_FOR_CONNECTION,
                                                     DefaultInputPort.AllowedElementTypes, DefaultInputPort.Name,
                                                     FriendlyName()));
                    return false;
                }

                if (DefaultInputPort.AllowedElementTemplate != null)
                {
                    //The transfer's element type must have this template to be considered for connection
                    if ((source.Template == null) || !source.Template.IsTypeOf(DefaultInputPort.AllowedElementTemplate))
                    {
                        errMsg = ConnectErrorMessage(sourcePort,
                                                     AFSupport.FormatString(
                                                         Properties.Resources.ERR_TEMPLATE_INVALID_FOR_CONNECTION,
                                                         DefaultInputPort.AllowedElementTemplate.FriendlyName(),
                                                         DefaultInputPort.Name, Name));
                        return false;
                    }
                }

                // At least one of the port's allowed categories must be on the source element. An
                // empty category list allows any element.
                if (DefaultInputPort.AllowedElementCategories.Count > 0)
                {
                    //if the transfer's element type does not specify any categories in common with this port then
                    //the transfer is considered an invalid connection
                    bool needsCategory = false;
                    foreach (AFCategory category in DefaultInputPort.AllowedElementCategories)
                    {
                        if (source.Categories.Contains(category))
                        {
                            needsCategory = true;
                            break;
                        }
                    }
                    if (!needsCategory)
                    {
                        errMsg = ConnectErrorMessage(sourcePort,
                                                     AFSupport.FormatString(
                                                         Properties.Resources.ERR_CATEGORY_INVALID_FOR_CONNECTION,
                                                         AFCategory.BuildCategoryString(
                                                             DefaultInputPort.AllowedElementCategories),
                                                         DefaultInputPort.Name, FriendlyName()));
                        return false;
                    }
                }

                //Port properties do not have to exist in practice
                if (source.Type != AFElementType.Any && (sourcePort.AllowedElementTypes & AFElementType.Transfer) == 0)
                {
                    errMsg = ConnectErrorMessage(sourcePort,
                                                 AFSupport.FormatString(
                                                     Properties.Resources.ERR_ELEMENTTYPE_INVALID_FOR_CONNECTION,
                                                     sourcePort.AllowedElementTypes, sourcePort.Name,
                                                     source.FriendlyName()));
                    return false;
                }

                // This check and the next test the transfer against the source port's template and
                // category rules, the other direction of the same connection.
                if (sourcePort.AllowedElementTemplate != null)
                {
                    //The transfer's element type must have this template to be considered for connection
                    if ((Template == null) || !Template.IsTypeOf(sourcePort.AllowedElementTemplate))
                    {
                        errMsg = ConnectErrorMessage(sourcePort,
                                                     AFSupport.FormatString(
                                                         Properties.Resources.ERR_TEMPLATE_INVALID_FOR_CONNECTION,
                                                         sourcePort.AllowedElementTemplate.FriendlyName(),
                                                         sourcePort.Name, source.Name));
                        return false;
                    }
                }

                if (sourcePort.AllowedElementCategories.Count > 0)
                {
                    //if the transfer's element type does not specify any categories in common with this port then
                    //the transfer is considered an invalid connection
                    bool needsCategory = false;
                    foreach (AFCategory category in sourcePort.AllowedElementCategories)
                    {
                        if (Categories.Contains(category))
                        {
                            needsCategory = true;
                            break;
                        }
                    }
                    if (!needsCategory)
                    {
                        errMsg = ConnectErrorMessage(sourcePort,
                                                     AFSupport.FormatString(
                                                         Properties.Resources.ERR_CATEGORY_INVALID_FOR_CONNECTION,
                                                         AFCategory.BuildCategoryString(
                                                             sourcePort.AllowedElementCategories),
                                                         sourcePort.Name, source.FriendlyName()));
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // do not throw an exception just return that the connection is invalid and why
                errMsg = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Determines if the specified port is valid for use as the Destination for this transfer.
        /// </summary>
        /// <param name="destinationPort">The port of an element that will be tested to see if the element can be used as a Destination.</param>
        /// <param name="errMsg">The reason the destination is invalid.</param>
        /// <returns>Returns <code>true</code> if valid, otherwise <code>false</code>.</returns>
        public bool IsValidDestination(AFPort destinationPort, out String errMsg)
        {
            // This is the mirror of IsValidSource. The destination must be an input port, and the
            // transfer's default output port must accept the destination element.
            CheckNullOrDeleted("destinationPort", destinationPort);
            AFObject.VerifyDatabaseParameter("destinationPort", Database, destinationPort);
            
            errMsg = null;
            try
            {
                AFBaseElement destination = destinationPort.Element;

                if (destinationPort.Type != AFPortType.Input)
                {
                    errMsg = ConnectErrorMessage(destinationPort,
                                                 AFSupport.FormatString(
                                                     Properties.Resources.ERR_INVALID_DEST_PORTTYPE,
                                                     destination.Name, destinationPort.Name, destinationPort.Type,
                                                     AFPortType.Input));
                    return false;
                }

                if (DefaultOutputPort == null)
                {
                    errMsg = ConnectErrorMessage(destinationPort,
                                                 AFSupport.FormatString(Properties.Resources.ERR_NO_DEFAULT_PORT,
                                                                        FriendlyName(), AFPortType.Output));
                    return false;
                }

                if (destinationPort.Element is AFTransfer)
                {
                    errMsg = ConnectErrorMessage(destinationPort,
                                                 AFSupport.FormatString(
                                                     Properties.Resources.ERR_DEST_CANNOT_BE_TRANSFER,
                                                     destination.Name));
                    return false;
                }

                if (destination.Type != AFElementType.Any &&
                    (destinationPort.AllowedElementTypes & AFElementType.Transfer) == 0)
                {
                    errMsg = ConnectErrorMessage(destinationPort,
                                                 AFSupport.FormatString(
                                                     Properties.Resources.ERR_ELEMENTTYPE_INVALID_FOR_CONNECTION,
                                                     destinationPort.AllowedElementTypes, destinationPort.Name,
                                                     destination.FriendlyName()));
                    return false;
                }

                if (destinationPort.AllowedElementTemplate != null)
                {
                    //The transfer's element type must have this template to be considered for connection
                    if ((Template == null) || !Template.IsTypeOf(destinationPort.AllowedElementTemplate))
                    {
                        errMsg = ConnectErrorMessage(destinationPort,
                                                     AFSupport.FormatString(
                                                         Properties.Resources.ERR_TEMPLATE_INVALID_FOR_CONNECTION,
                                                         destinationPort.AllowedElementTemplate.FriendlyName(),
                                                         destinationPort.Name, destination.Name));
                        return false;
                    }
                }

                if (destinationPort.AllowedElementCategories.Count > 0)
                {
                    //if the transfer's element type does not specify any categories in common with this port then
                    //the transfer is considered an invalid connection
                    bool needsCategory = false;
                    foreach (AFCategory category in destinationPort.AllowedElementCategories)
                    {
                        if (Categories.Contains(category))
                        {
                            needsCategory = true;
                            break;
                        }
                    }
                    if (!needsCategory)
                    {
                        errMsg = ConnectErrorMessage(destinationPort,
                                                     AFSupport.FormatString(
                                                         Properties.Resources.ERR_CATEGORY_INVALID_FOR_CONNECTION,
                                                         AFCategory.BuildCategoryString(
                                                             destinationPort.AllowedElementCategories),
                                                         destinationPort.Name, destination.FriendlyName()));
                        return false;
                    }
                }

                //Port properties do not have to exist in practice
                if (destination.Type != AFElementType.Any &&
                    (destination.Type & DefaultOutputPort.AllowedElementTypes) == 0)
                {
                    errMsg = ConnectErrorMessage(destinationPort,
                                                 AFSupport.FormatString(
                                                     Properties.Resources.ERR_ELEMENTTYPE_INVALID_FOR_CONNECTION,
                                                     DefaultOutputPort.AllowedElementTypes, DefaultOutputPort.Name,
                                                     FriendlyName()));
                    return false;
                }

                if (DefaultOutputPort.AllowedElementTemplate != null)
                {
                    //If the transfer's element type does not have this template then this port is not valid
                    if ((destination.Template == null) ||
                        !destination.Template.IsTypeOf(DefaultOutputPort.AllowedElementTemplate))
                    {
                        errMsg = ConnectErrorMessage(destinationPort,
                                                     AFSupport.FormatString(
                                                         Properties.Resources.ERR_TEMPLATE_INVALID_FOR_CONNECTION,
                                                         DefaultOutputPort.AllowedElementTemplate.FriendlyName(),
                                                         DefaultOutputPort.Name, Name));
                        return false;
                    }
                }

                if (DefaultOutputPort.AllowedElementCategories.Count > 0)
                {
                    //if the transfer's element type does not specify any categories in common with this port then
                    //the transfer is considered an invalid connection
                    bool needsCategory = false;
                    foreach (AFCategory category in DefaultOutputPort.AllowedElementCategories)
                    {
                        if (destination.Categories.Contains(category))
                        {
                            needsCategory = true;
                            break;
                        }
                    }
                    if (!needsCategory)
                    {
                        errMsg = ConnectErrorMessage(destinationPort,
                                                     AFSupport.FormatString(
                                                         Properties.Resources.ERR_CATEGORY_INVALID_FOR_CONNECTION,
                                                         AFCategory.BuildCategoryString(
                                                             DefaultOutputPort.AllowedElementCategories),
                                                         DefaultOutputPort.Name, FriendlyName()));
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // do not throw an exception just return that the connection is invalid and why
                errMsg = ex.Message;
            }
            return false;
        }


        /// <summary>
        /// Sets the Source element for this transfer.  Sets with a <code>null</code> value will remove the reference to an existing Source element.
        /// </summary>
        /// <param name="sourceElement">The new Source element for this transfer.</param>
        /// <param name="sourcePort">The new source element port for this transfer.</param>
        [Browsable(false)]
        [Obsolete("Use AFTransfer.SetSource(AFPort sourcePort).  There is no need to specify both a element and its port.")]
        public void SetSource(AFElement sourceElement, AFPort sourcePort)
        {
            // A port that is not attached to an element is looked up by name on the element that
            // was given.
            if ((sourcePort != null) && (sourcePort.Element == null) && (sourceElement != null))
                sourcePort = sourceElement.Ports[sourcePort.Name];

            SetSource(sourcePort);
        }

        /// <summary>
        /// Sets the Destination element for this transfer.  Sets with a <code>null</code> value will remove the reference to an existing Destination element.
        /// </summary>
        /// <param name="destinationElement">The new Destination element for this transfer.</param>
        /// <param name="destinationPort">The new destination element port for this transfer.</param>
        [Browsable(false)]
        [Obsolete("Use AFTransfer.SetDestination(AFPort destinationPort).  There is no need to specify both a element and its port.")]
        public void SetDestination(AFElement destinationElement, AFPort destinationPort)
        {
            if ((destinationPort != null) && (destinationPort.Element == null) && (destinationElement != null))
                destinationPort = destinationElement.Ports[destinationPort.Name];

            SetDestination(destinationPort);
        }

        /// <summary>
        /// Determines if the specified port is valid for use as the Source for this transfer.
        /// </summary>
        /// <param name="sourceElement">An element that will be tested to see if it can be used as a Source.</param>
        /// <param name="sourcePort">The port of an element that will be tested to see if the element can be used as a Source.</param>
        /// <param name="errMsg">The reason the source is invalid.</param>
        /// <returns>Returns <code>true</code> if valid, otherwise <code>false</code>.</returns>
        [Browsable(false)]
        [Obsolete("Use AFTransfer.IsValidSource(AFPort sourcePort, out string errMsg).  There is no need to specify both a element and its port.")]
        public bool IsValidSource(AFElement sourceElement, AFPort sourcePort, out String errMsg)
        {
            if ((sourcePort != null) && (sourcePort.Element == null) && (sourceElement != null))
                sourcePort = sourceElement.Ports[sourcePort.Name];

            return IsValidSource(sourcePort, out errMsg);
        }

        /// <summary>
        /// Determines if the specified port is valid for use as the Destination for this transfer.
        /// </summary>
        /// <param name="destinationElement">An element that will be tested to see if it can be used as a destination.</param>
        /// <param name="destinationPort">The port of an element that will be tested to see if element port can be used as a Destination for this transfer.</param>
        /// <param name="errMsg">The reason the destination is invalid.</param>
        /// <returns>Returns <code>true</code> if valid, otherwise <code>false</code>.</returns>
        [Browsable(false)]
        [Obsolete("Use AFTransfer.IsValidDestination(AFPort destinationPort, out string errMsg).  There is no need to specify both a element and its port.")]
        public bool IsValidDestination(AFElement destinationElement, AFPort destinationPort, out String errMsg)
        {
            if ((destinationPort != null) && (destinationPort.Element == null) && (destinationElement != null))
                destinationPort = destinationElement.Ports[destinationPort.Name];

            return IsValidDestination(destinationPort, out errMsg);
        }
        #endregion
        #region FindTransfers

        /// <summary>
        /// Gets zero or more transfers found within the specified database based upon the
        /// specified search text and sort field and order.
        /// </summary>
        /// <param name="database">The database for which transfers will be found.</param>
        /// <param name="query">The text on which the search will be performed.</param>
        /// <param name="field">The search field that will be used when performing the search.</param>
        /// <param name="sortField">The field that will be used to sort the resulting transfers.</param>
        /// <param name="sortOrder">The order that will be used to sort the resulting transfers.</param>
        /// <param name="maxCount">The maximum number of transfers to return.  If no transfers are found then an empty collection will be returned.</param>
        /// <returns>Zero or more transfers found.</returns>
        /// <SeeAlso cref="AFVersion"/>
        public static AFNamedCollectionList<AFTransfer> FindTransfers(AFDatabase database, String query, AFSearchField field,
            AFSortField sortField, AFSortOrder sortOrder, Int32 maxCount)
        {
            CheckNullOrDeleted("database", database);
            // A maxCount of zero or less is rejected before any server call.
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount,
                    Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            Service.dcTransferHeader[] transfers;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                transfers = proxy.FindTransfers(database, query, field, sortField, sortOrder, maxCount);
            }

            return new AFNamedCollectionList<AFTransfer>(AFIdentity.Transfer, AFCollectionType.NoAutoCheckOutUserDefined, database, transfers);
        }


        /// <summary>
        /// Gets zero or more transfers found within the specified database based upon the
        /// specified search time and additional query filters.
        /// </summary>
        /// <param name="database">The database for which transfers will be found.</param>
        /// <param name="startTime">The starting time for which this search will occur.</param>
        /// <param name="maxCount">The maximum number of transfers to return.  If no transfers are found then an empty collection will be returned.</param>
        /// <param name="forward">If <code>true</code> then search forward in time from the specified start date,
        /// otherwise search backwards in time.</param>
        /// <param name="nameFilter">Applies to the Name property of a transfer.  Wildcard is star "*".</param>
        /// <param name="sourceFilter">The Source element filter.</param>
        /// <param name="destinationFilter">The Destination element filter.</param>
        /// <param name="elemCategory">The transfer category filter.</param>
        /// <param name="elemTemplate">The transfer type of element template filter.</param>
        /// <returns>Zero or more transfers found.</returns>
        /// <SeeAlso cref="AFVersion"/>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFTransferSearch' class using the 'Start', 'Name', 'Source', 'Destination', 'Category', and 'Template' filters.")]
        public static AFNamedCollectionList<AFTransfer> FindTransfers(AFDatabase database, object startTime, Int32 maxCount,
          Boolean forward, String nameFilter, AFBaseElement sourceFilter, AFBaseElement destinationFilter, AFCategory elemCategory,
          AFElementTemplate elemTemplate)
        {
            AFEventFrameSearchMode searchMode = forward ? AFEventFrameSearchMode.ForwardFromStartTime : AFEventFrameSearchMode.BackwardFromStartTime;
            return FindTransfers(database, startTime, maxCount, searchMode, nameFilter, sourceFilter, destinationFilter, elemCategory, elemTemplate);
        }

        /// <summary>
        /// Gets zero or more transfers found within the specified database based upon the
        /// specified search criteria.
        /// </summary>
        /// <param name="database">The database for which transfers will be found.</param>
        /// <param name="searchMode">The search mode specifying the manner in which to find transfers.  
        /// Ignored if an end time is specified.
        /// NOTE: If ignored, registry entry 'AFTransferSearchModeDefault' can be used to set the default search mode.
        /// </param>
        /// <param name="startTime">The starting time for which this search will occur. May be set to <code>null</code> if endTime is set
        /// and the intention is to find all transfers prior to the end time.</param>
        /// <param name="endTime">The end time for which this search will occur.  If set to <code>null</code> the current time is used.</param>
        /// <param name="nameFilter">Applies to the Name property of a transfer.  Wildcard is star "*".</param>
        /// <param name="sourceFilter">The source element filter.</param>
        /// <param name="destinationFilter">The destination element filter.</param>
        /// <param name="elemCategory">The transfer category filter.</param>
        /// <param name="elemTemplate">The transfer element template filter.</param>
        /// <param name="sortField">The sort field by which returned transfers will be sorted.  Also impacts how searching is performed.</param>
        /// <param name="sortOrder">The order by which the returned transfers will be ordered.</param>
        /// <param name="maxCount">The maximum number of transfers to return.  If no transfers are found then an empty collection will be returned.</param>
        /// <returns>Zero or more transfers found.</returns>
        /// <SeeAlso cref="AFVersion"/>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFTransferSearch' class using the 'Start', 'End', 'Name', 'Source', 'Destination', 'Category', and 'Template' filters.")]
        public static AFNamedCollectionList<AFTransfer> FindTransfers(AFDatabase database, AFSearchMode searchMode, object startTime, object endTime,
            String nameFilter, AFBaseElement sourceFilter, AFBaseElement destinationFilter,
            AFCategory elemCategory, AFElementTemplate elemTemplate, AFSortField sortField, AFSortOrder sortOrder, Int32 maxCount)
        {
            CheckNullOrDeleted("database", database);
            PISystem _PISys = database.PISystem;
            CheckSearchMode(_PISys, searchMode);
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount,
                    Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            VerifyDatabaseParameter("sourceFilter", database, sourceFilter);
            VerifyDatabaseParameter("destinationFilter", database, destinationFilter);
            VerifyDatabaseParameter("elemCategory", database, elemCategory);
            VerifyDatabaseParameter("elemTemplate", database, elemTemplate);

            AFTime startTimeUtc = AFTime.ResolveTime(startTime, database.QueryDate);
            AFTime endTimeUtc = AFTime.ResolveTime(endTime, database.QueryDate);

            // startTime and endTime resolve against the database query date. A start time later
            // than the end time is rejected.
            if (startTimeUtc > endTimeUtc)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_ENDTIME, endTime, startTime),
                    "endTime");
            }

            Service.dcTransferHeader[] transfers;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                transfers = proxy.FindTransfersByTime(database, searchMode, startTimeUtc.UtcTime, endTimeUtc.UtcTime,
                                                      nameFilter, sourceFilter, destinationFilter,
                                                      elemCategory != null ? elemCategory.ID : Guid.Empty,
                                                      elemTemplate != null ? elemTemplate.ID : Guid.Empty,
                                                      sortField, sortOrder, maxCount);
            }

            return new AFNamedCollectionList<AFTransfer>(AFIdentity.Transfer, AFCollectionType.NoAutoCheckOutUserDefined, database, transfers);
        }

        /// <summary>
        /// Gets zero or more transfers found within the specified database based upon the
        /// specified search time and additional query filters.
        /// </summary>
        /// <param name="database">The database for which transfers will be found.</param>
        /// <param name="startTime">The starting time for which this search will occur.</param>
        /// <param name="maxCount">The maximum number of transfers to return.  If no transfers are found then an empty collection will be returned.</param>
        /// <param name="searchMode">The search mode defining which time window to search and the order the
        /// resultant collection will be presented.    The search mode impacts which items are returned as found.  Specifically,
        /// the Forward and Backward search modes (including the Inclusive modes) will return all event frames that overlap with
        /// the specified time.  The start and end search modes will return all event frames that have a start time (StartForward
        /// and StartBackward) or an end time (EndForward and EndBackward) that overlaps with the specified time.  The inclusive
        /// search modes will include all event frames that overlap with the specified time.  The nonInclusive search mode will not
        /// include items that end exactly at the time specified.
        /// NOTE: Registry entry 'AFTransferSearchModeDefault' can be used to set the default search mode.
        /// </param>
        /// <param name="nameFilter">Applies to the Name property of a transfer.  Wildcard is star "*".</param>
        /// <param name="sourceFilter">The Source element filter.</param>
        /// <param name="destinationFilter">The Destination element filter.</param>
        /// <param name="elemCategory">The transfer category filter.</param>
        /// <param name="elemTemplate">The transfer type of element template filter.</param>
        /// <returns>Zero or more transfers found.</returns>
        /// <SeeAlso cref="AFVersion"/>
        [Browsable(false)]
        [Obsolete("This method has been replaced by the 'AFTransferSearch' class using the 'Start', 'Name', 'Source', 'Destination', 'Category', and 'Template' filters.")]
        public static AFNamedCollectionList<AFTransfer> FindTransfers(AFDatabase database, object startTime, Int32 maxCount, AFEventFrameSearchMode searchMode,
            String nameFilter, AFBaseElement sourceFilter, AFBaseElement destinationFilter, AFCategory elemCategory,
            AFElementTemplate elemTemplate)
        {
            CheckNullOrDeleted("database", database);
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            VerifyDatabaseParameter("elemCategory", database, elemCategory);
            VerifyDatabaseParameter("elemTemplate", database, elemTemplate);

            // The legacy search mode is translated into a time window, sort order and server
            // search mode.
            ResolveSearchMode(database.PISystem, startTime, searchMode, database.QueryDate,
                out AFTime startTimeUtc, out AFTime endTimeUtc, out AFSortField sortField, out AFSortOrder sortOrder, out var searchMode2);

            Service.dcTransferHeader[] transfers;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                transfers = proxy.FindTransfersByTime(database, searchMode2, startTimeUtc.UtcTime, endTimeUtc.UtcTime,
                                                      nameFilter, sourceFilter, destinationFilter,
                                                      elemCategory != null ? elemCategory.ID : Guid.Empty,
                                                      elemTemplate != null ? elemTemplate.ID : Guid.Empty,
                                                      sortField, sortOrder, maxCount);
            }

            return new AFNamedCollectionList<AFTransfer>(AFIdentity.Transfer, AFCollectionType.NoAutoCheckOutUserDefined, database, transfers);
        }
        #endregion

        #region Unload
        /// <summary>
        /// For internal use only.  This method is not supported.
        /// </summary>
        [Browsable(false)]
        [Obsolete("This method is no longer needed.")]
        public void Unload()
        {
            //Does nothing since this object no longer needs to be unloaded
        }
        #endregion
        #region Internal Methods

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.Transfer; }
        }

        /// <summary>
        /// Resolves a single path token inside relativeFrom's database. Lookup by ID is tried first
        /// unless the name is preferred. Results from another database are rejected.
        /// </summary>
        static AFTransfer FindTransferInCollection(ref AFPathToken pathToken, AFObject relativeFrom)
        {
            //Elements can only exist within a database --- no elements in .NET world only.
            if (relativeFrom == null || relativeFrom.MyDatabase == null)
                return null;

            AFDatabase db = relativeFrom.MyDatabase;

            if (pathToken.ID != Guid.Empty && (!pathToken.NameIsPreferred || string.IsNullOrEmpty(pathToken.Name)))
            {
                AFTransfer item = FindTransfer(relativeFrom.PISystem, pathToken.ID, AFVersion.GetQueryDate(relativeFrom));
                if (item?.Database == db) return item;
            }

            if (!string.IsNullOrEmpty(pathToken.Name))
            {
                AFTransfer item;
                using (AFTransferSearch search = new AFTransferSearch(db, string.Empty, new AFSearchTokenBase[] {
                      new AFSearchFilterToken(AFSearchFilter.Name, pathToken.Name, AFSearchOperator.Equal),
                      new AFSearchFilterToken(AFSearchFilter.Sandbox, bool.TrueString, AFSearchOperator.Equal),
                      new AFSearchFilterToken(AFSearchFilter.SortField, AFSortField.Name.ToString(), AFSearchOperator.Equal),
                      new AFSearchFilterToken(AFSearchFilter.SortOrder, AFSortOrder.Ascending.ToString(), AFSearchOperator.Equal) }))
                {
                    // Only the first match, sorted by name, is taken, so duplicate names resolve
                    // to the alphabetically first transfer.
                    item = search.FindObjects(0, false, 1).FirstOrDefault();
                }

                if (item == null)
                    item = db.FindModifiedObject(typeof(AFTransfer), pathToken.Name) as AFTransfer;

                return item;
            }

            return null;
        }

        /// <summary>
        /// Resolves a filtered path token. The first filter becomes a server search, and the
        /// remaining filters narrow the results on the client.
        /// </summary>
        internal static AFObject FindTransfersInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool returnFoundItems, out IList<AFObject> foundItems)
        {
            //Elements can only exist within a database --- no elements in .NET world only.
            if (relativeFrom == null || relativeFrom.MyDatabase == null)
            {
                foundItems = null;
                return null;
            }

            if (pathToken.IsNameOrID)
            {
                foundItems = null;
                AFTransfer tran = FindTransferInCollection(ref pathToken, relativeFrom);
                if (returnFoundItems)
                    AFCollection.AddFoundItem(tran, ref foundItems);
                return tran;
            }

            AFDatabase db = relativeFrom.MyDatabase;
            var filter = pathToken.Filters[0];

            List<AFSearchTokenBase> tokens = new List<AFSearchTokenBase>(3)
            {
                 new AFSearchFilterToken(AFSearchFilter.Sandbox, bool.TrueString, AFSearchOperator.Equal),
                 new AFSearchFilterToken(AFSearchFilter.SortOrder, pathToken.SortOrder.ToString(), AFSearchOperator.Equal)
            };
            switch (filter.Type)
            {
                case AFPathFilterType.Name:
                    tokens.Add(new AFSearchFilterToken(AFSearchFilter.Name, filter.Expression, AFSearchOperator.Equal));
                    break;

                case AFPathFilterType.Index:
                    //Look for any transfer matching the type.
                    tokens.Add(new AFSearchFilterToken(AFSearchFilter.Name, string.Empty, AFSearchOperator.Equal));
                    break;

                case AFPathFilterType.Description:
                    tokens.Add(new AFSearchFilterToken(AFSearchFilter.Description, filter.Expression, AFSearchOperator.Equal));
                    break;

                case AFPathFilterType.Category:
                    // A category or template name that does not exist in the database ends the
                    // search with no results instead of widening it.
                    AFCategory category = db.ElementCategories[filter.Expression];
                    if (category == null)
                    {
                        foundItems = null;
                        return null;
                    }
                    tokens.Add(new AFSearchFilterToken(AFSearchFilter.Category, category.Name, AFSearchOperator.Equal));
                    break;

                case AFPathFilterType.Template:
                    AFElementTemplate template = db.ElementTemplates[filter.Expression];
                    if (template == null)
                    {
                        foundItems = null;
                        return null;
                    }
                    tokens.Add(new AFSearchFilterToken(AFSearchFilter.Template, template.GetPath(db), AFSearchOperator.Equal));
                    break;

                default:
                    throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_UNSUPPORTED_PATH_FILTER, filter.Type, AFIdentity.Transfer));
            }

            IList<AFTransfer> items;
            using (AFTransferSearch search = new AFTransferSearch(db, string.Empty, tokens))
            {
                search.CacheTimeout = TimeSpan.FromMinutes(10);
                items = new List<AFTransfer>();
                // The server page is capped at the requested count or the page size, whichever is
                // smaller. The loop also stops once SearchCount items are collected.
                foreach (var res in search.FindObjects(0, false,
                    Math.Min(filter.SearchCount, AFGlobalSettings.CollectionPageSize)))
                {
                    items.Add(res);
                    if (items.Count >= filter.SearchCount) break;
                }
            }

            if (items == null)
            {
                // there is not any results
                foundItems = null;
                return null;
            }

            //Return all items found from here
            if (filter.HasIndex)
            {
                items = AFCollection<AFTransfer>.DefaultFindItemsInCollection(items, ref pathToken, filter.Index);
            }

            //Check to see if have any more filters to process
            for (int i = 1; i < pathToken.Filters.Count; i++)
            {
                filter = pathToken.Filters[i];
                items = FindTransfersInCollection(db, items, ref pathToken, filter, returnFoundItems);
            }

            //See if we should return the item or items based on path token filter
            return AFCollection<AFTransfer>.AddFoundItems(items, returnFoundItems, out foundItems);
        }

        static IList<AFTransfer> FindTransfersInCollection(AFDatabase database, IList<AFTransfer> items, ref AFPathToken pathToken,
                AFPathFilter filter, bool returnFoundItems)
        {
            //This function further filters the list of items against the path token filter specifying additional criteria

            switch (filter.Type)
            {
                case AFPathFilterType.Description:
                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFSupport.StringCompare(i.Description, filter.Expression));

                case AFPathFilterType.Template:
                    // An empty template expression matches only transfers without a template.
                    if (String.IsNullOrEmpty(filter.Expression)) // Any template
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => i.Template == null);

                    AFElementTemplate template = database.ElementTemplates[filter.Expression];
                    if (template != null)
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => i.Template?.IsTypeOf(template) ?? false);

                    return ArrayHelper<AFTransfer>.Empty;

                case AFPathFilterType.Category:
                    // An empty category expression matches transfers with no categories.
                    if (String.IsNullOrEmpty(filter.Expression)) // Any category
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => string.IsNullOrEmpty(i.CategoriesString));
                    else
                    {
                        // Category names are looked up in ElementCategories here, the same as
                        // the server-side filter above.
                        AFCategory category = database.ElementCategories[filter.Expression];
                        if (category != null)
                        {
                            var catName = AFCategory.GetCategoryMatchName(category.Name);
                            return filter.AddFoundItems(items, ref pathToken, returnFoundItems, 
                                i => AFCategory.IsMatch(catName, i.CategoriesString));
                        }
                    }

                    return ArrayHelper<AFTransfer>.Empty;
            }

            //not an AFTransfer filter type
            return AFCollection<AFTransfer>.DefaultFindItemsInCollection(AFIdentity.Transfer, items, ref pathToken, filter, returnFoundItems);
        }

        internal override Guid ParentID
        {
            [DebuggerStepThrough]
            get
            {
                return Database != null ? Database.ID : Guid.Empty;
            }
        }

        protected override void ValidateNameInParentCollection(String newName)
        {
            ValidateName<AFTransfer>(null, newName, "name");
        }

        protected override void ChangeItemName(String oldName, String newName, bool force, bool inLoad)
        {
            //nothing to do for leaf objects        
        }

        internal override bool AddToCollection(AFCollection parentCollection)
        {
            // Name expansion and validation use the collection's element type, so wildcard names
            // are resolved for both transfer and base-element collections.
            if (parentCollection is AFCollection<AFTransfer>)
                ExpandAndValidateName<AFTransfer>(parentCollection, Name, true);
            else
            if (parentCollection is AFCollection<AFBaseElement>)
                ExpandAndValidateName<AFBaseElement>(parentCollection, Name, true);

            return base.AddToCollection(parentCollection);
        }

        private String ConnectErrorMessage(AFPort port, String reason)
        {
            return AFSupport.FormatString(Properties.Resources.ERR_TRANSFER_CONNECT_MESSAGE, reason, port.Name, port.Element.FriendlyName(), FriendlyName());
        }

        private Guid SourceID
        {
            get
            {
                var id = _sourceOrID;
                if (id is Guid) return (Guid)id;
                return (id as AFBaseElement)?.ID ?? Guid.Empty;
            }
            set
            {
                // Guid.Empty clears the field to null rather than storing an empty Guid, and an
                // unchanged ID keeps the loaded object in place.
                if (value == Guid.Empty)
                    _sourceOrID = null;
                else if (SourceID != value)
                    _sourceOrID = value;
            }
        }

        private Guid SourcePortID
        {
            get
            {
                var id = _sourcePortOrID;
                if (id is Guid) return (Guid)id;
                return (id as AFPort)?.ID ?? Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                    _sourcePortOrID = null;
                else if (SourcePortID != value)
                    _sourcePortOrID = value;
            }
        }

        private Guid DestinationID
        {
            get
            {
                var id = _destinationOrID;
                if (id is Guid) return (Guid)id;
                return (id as AFBaseElement)?.ID ?? Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                    _destinationOrID = null;
                else if (DestinationID != value)
                    _destinationOrID = value;
            }
        }

        private Guid DestinationPortID
        {
            get
            {
                var id = _destinationPortOrID;
                if (id is Guid) return (Guid)id;
                return (id as AFPort)?.ID ?? Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                    _destinationPortOrID = null;
                else if (DestinationPortID != value) 
                    _destinationPortOrID = value;
            }
        }

        /// <summary>
        /// Resolves the stored source IDs into live element and port objects as of this transfer's
        /// query date. A deleted element or port, or one cached for another query date, is turned
        /// back into its ID and resolved again. If the port cannot be found, the fields keep their
        /// IDs, so SourceID still reports the stored value.
        /// </summary>
        private void LoadSource(bool inLoad = false)
        {
            if (!inLoad) LoadHeader(true);

            // if time relevant...
            AFTime queryDate = AFVersion.GetQueryDate(this);

            // make sure that the element object is loaded...
            AFBaseElement e = _sourceOrID as AFBaseElement;
            AFPort p = _sourcePortOrID as AFPort;

            // The cached element's header is refreshed first so that its IsDeleted flag is current
            // before the check below.
            if (e?.AFTransactable != null) e.AFTransactable.LoadHeader(false);
            // re-do the load if it had been deleted or is the wrong version...
            if ((e?.IsDeleted ?? false) || (p?.IsDeleted ?? false) || (AFVersion.GetQueryDate(e) != queryDate))
            {
                if (e != null)
                {
                    _sourceOrID = e.ID;
                    e = null;
                }
                if (p != null)
                {
                    _sourcePortOrID = p.ID;
                    p = null;
                }
                _sourceLoaded = false;
            }

            if (!_sourceLoaded)
            {
                // The flag is set before the lookup, so a failed lookup is not retried on every
                // property read. Only a refresh or a header change retries it.
                _sourceLoaded = true;

                Guid srcID = SourceID;
                Guid srcPortID = SourcePortID;
                // Both IDs must be present. An element with no port is never resolved, because a
                // transfer connects port to port.
                if (srcID != Guid.Empty && srcPortID != Guid.Empty)
                {
                    e = AFElement.FindElement(PISystem, srcID, queryDate);
                    if (e != null && !e.IsDeleted)
                        p = e.Ports[srcPortID];
                }

                //set it (even if it is null)
                if (p != null && !p.IsDeleted)
                {
                    _sourceOrID = e;
                    _sourcePortOrID = p;
                }
            }
        }

        /// <summary>
        /// This mirrors LoadSource for the destination side and has the same reload rules.
        /// </summary>
        private void LoadDestination(bool inLoad = false)
        {
            if (!inLoad) LoadHeader(true);

            // if time relevant...
            AFTime queryDate = AFVersion.GetQueryDate(this);

            // make sure that the element object is loaded...
            AFBaseElement e = _destinationOrID as AFBaseElement;
            AFPort p = _destinationPortOrID as AFPort;

            if (e?.AFTransactable != null) e.AFTransactable.LoadHeader(false);
            // re-do the load if it had been deleted or is the wrong version...
            if ((e?.IsDeleted ?? false) || (p?.IsDeleted ?? false) || (AFVersion.GetQueryDate(e) != queryDate))
            {
                if (e != null)
                {
                    _destinationOrID = e.ID;
                    e = null;
                }
                if (p != null)
                {
                    _destinationPortOrID = p.ID;
                    p = null;
                }
                 _destinationLoaded = false;
            }

            if (!_destinationLoaded)
            {
                _destinationLoaded = true;

                Guid destID = DestinationID;
                Guid destPortID = DestinationPortID;
                if (destID != Guid.Empty && destPortID != Guid.Empty)
                {
                    e = AFElement.FindElement(PISystem, destID, queryDate);
                    // Unlike LoadSource, this does not skip a deleted element before reading its
                    // ports. The p.IsDeleted test below is the only guard.
                    if (e != null) p = e.Ports[destPortID];
                }

                //set it (even if it is null)
                if (p != null && !p.IsDeleted)
                {
                    _destinationOrID = e;
                    _destinationPortOrID = p;
                }
            }
        }
        #endregion

        #region Export
        internal static AFCsvColumns GetCsvColumns(IList<Type> childObjTypes)
        {
            AFCsvColumns csvColumns = AFEventFrame.GetBaseCsvColumns(AFIdentity.Transfer);
            if (csvColumns == null)
            {
                csvColumns = new AFCsvColumns();
            }
            // This is always true after the fallback above. The transfer-specific columns are
            // appended after the event frame base columns.
            if (csvColumns != null)
            {
                csvColumns.Add(new AFCsvColumn(false, string.Empty, XML_SOURCE_COL, Properties.Resources.CSVCOL_DESC_TRANSFER_SOURCE, typeof(AFTransfer), typeof(AFBaseElement)));
                csvColumns.Add(new AFCsvColumn(false, string.Empty, XML_SOURCEPORT_COL, Properties.Resources.CSVCOL_DESC_TRANSFER_SOURCEPORT, typeof(AFTransfer), typeof(AFPort)));
                csvColumns.Add(new AFCsvColumn(false, string.Empty, XML_DESTINATION_COL, Properties.Resources.CSVCOL_DESC_TRANSFER_DESTINATION, typeof(AFTransfer), typeof(AFBaseElement)));
                csvColumns.Add(new AFCsvColumn(false, string.Empty, XML_DESTINATIONPORT_COL, Properties.Resources.CSVCOL_DESC_TRANSFER_DESTINATIONPORT, typeof(AFTransfer), typeof(AFPort)));
                csvColumns.Add(new AFCsvColumn(false, string.Empty, CSV_CREATIONDATE_COL, Properties.Resources.CSVCOL_DESC_CREATIONDATE, typeof(AFTransfer), typeof(AFTime)));
                csvColumns.Add(new AFCsvColumn(false, string.Empty, CSV_MODIFYDATE_COL, Properties.Resources.CSVCOL_DESC_MODIFYDATE, typeof(AFTransfer), typeof(AFTime)));
                csvColumns.SetType(typeof(AFTransfer));
                AFBaseElement.GetChildCsvColumns(ref csvColumns, AFIdentity.Transfer, childObjTypes);
            }
            return csvColumns;
        }

        //Include the source and destination elements in the export.
        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            // Referenced elements are added only when the base accepted this transfer and the
            // export asks for all references.
            if (base.ExportBuildList(exportInfo, includePeers, topLevelOnly))
            {
                if (exportInfo.AllReferences)
                {
                    //Need to export the NOE that this transfer is depenedent upon during the export
                    if (Source != null)
                    {
                        // For a full element, the export starts from its top-most ancestor so the
                        // path written below can be resolved on import.
                        if (Source is AFElement)
                            ((AFElement)Source).ExportBuildListFromTopMostElement(exportInfo);
                        else
                            Source.ExportBuildList(exportInfo, false, true);
                    }

                    if (Destination != null)
                    {
                        if (Destination is AFElement)
                            ((AFElement)Destination).ExportBuildListFromTopMostElement(exportInfo);
                        else
                            Destination.ExportBuildList(exportInfo, false, true);
                    }
                }
                return true;
            }
            return false;
        }

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            //Ports
            bool defVals = exportInfo.DefaultValues;
            // Elements are written as paths relative to this database and ports by name;
            // ImportNodeUpdate reads them back the same way.
            if (Source != null) exportInfo.ExportStringValue(XML_SOURCE_COL, Source.FullPathName(AFEncodeType.Name, Database));
            else if (defVals) exportInfo.ExportStringValue(XML_SOURCE_COL, string.Empty);

            if (SourcePort != null) exportInfo.ExportStringValue(XML_SOURCEPORT_COL, SourcePort.Name);
            else if (defVals) exportInfo.ExportStringValue(XML_SOURCEPORT_COL, string.Empty);

            if (Destination != null) exportInfo.ExportStringValue(XML_DESTINATION_COL, Destination.FullPathName(AFEncodeType.Name, Database));
            else if (defVals) exportInfo.ExportStringValue(XML_DESTINATION_COL, string.Empty);

            if (DestinationPort != null) exportInfo.ExportStringValue(XML_DESTINATIONPORT_COL, DestinationPort.Name);
            else if (defVals) exportInfo.ExportStringValue(XML_DESTINATIONPORT_COL, string.Empty);

            // stamp it with the most accurate/current versioning information
            if (exportInfo.UseCSV)
            {
                // ID
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());
                // Historical ModifyDate
                AFTime pcModifyDate = AFTransactable.ModifyDate;
                if (!pcModifyDate.IsEmpty)
                    exportInfo.WriteElementDateTime(CSV_MODIFYDATE_COL, (DateTime)(AFTransactable.ModifyDate), PISystem?.ServerTimeZone);//In the case of a historical record, the timestamp of the PC that created the change needs to be written
                // Historical CreationDate
                AFTime pcCreationDate = AFTransactable.CreationDate;
                if (!pcCreationDate.IsEmpty)
                    exportInfo.WriteElementDateTime(CSV_CREATIONDATE_COL, (DateTime)(AFTransactable.CreationDate), PISystem?.ServerTimeZone);//In the case of a historical record, the timestamp of the PC that created the change needs to be written
                // Finish off the line
                exportInfo.ExportFinishCurrentLine(this);//Maintain the line instead of exporting for each child collection
            }
        }
        #endregion
        #region Import
        internal override void ImportNodeUpdate(AFImportInfo importInfo, String newName, IDictionary nodeValues)
        {
            //try updating all needed properties to complete this item
            try
            {
                // check lock status, if locked, we should skip all of our changes ...
                if (IsLocked)
                {
                    AFProgressEventArgs updateEvent = new AFProgressEventArgs(AFProgressStatus.InProgress, Identity, ID,
                        AFSupport.FormatString(Properties.Resources.MSG_IMPORT_SKIPPING_UPDATE_BECAUSE_LOCKED, IdentityString, Name));
                    importInfo.RaiseProgressEvent(this, updateEvent);
                    return;
                }

                base.ImportNodeUpdate(importInfo, newName, nodeValues);

                //Ports
                string srcElemRef = nodeValues[XML_SOURCE_COL] as String;
                string srcPortRef = nodeValues[XML_SOURCEPORT_COL] as String;
                string dstElemRef = nodeValues[XML_DESTINATION_COL] as String;
                string dstPortRef = nodeValues[XML_DESTINATIONPORT_COL] as String;

                if (!string.IsNullOrEmpty(srcElemRef))
                {
                    // Paths in the AF1 schema carry an extra AFElement segment, which is removed
                    // before the lookup.
                    if (importInfo.IsAF1Schema)
                        srcElemRef = srcElemRef.Replace(@"\AFElement\", @"\");
                    // find the related (and possibly new element)
                    AFElement sourceElem = Database.Elements[srcElemRef];
                    if (sourceElem == null)
                    {
                        Exception e = new InvalidOperationException(
                            AFSupport.FormatString(Properties.Resources.ERR_IMPORT_TRANFER_SOURCE_NOT_FOUND, srcElemRef, FriendlyName()));
                        // A missing source is reported as progress. The import stops here only
                        // when the handler asks it to. Otherwise it continues to the destination.
                        if (importInfo.RaiseProgressEvent(this, e, true)) return;
                    }

                    if (sourceElem != null)
                    {
                        // find the port associated with the element
                        AFPort sourcePort;
                        if (!string.IsNullOrEmpty(srcPortRef))
                            sourcePort = sourceElem.Ports[srcPortRef];
                        else
                            // attempt to retrieve default port
                            sourcePort = sourceElem.DefaultOutputPort;

                        if (sourcePort == null)
                        {
                            Exception e = new InvalidOperationException(
                                AFSupport.FormatString(Properties.Resources.ERR_IMPORT_OUTPUT_PORT_NOT_FOUND, sourceElem.FriendlyName(), FriendlyName()));

                            if (importInfo.RaiseProgressEvent(this, e, true))
                                return;
                        }
                        if (sourcePort != null)
                            SetSource(sourcePort);
                    }
                }

                if (!string.IsNullOrEmpty(dstElemRef))
                {
                    if (importInfo.IsAF1Schema)
                        dstElemRef = dstElemRef.Replace(@"\AFElement\", @"\");
                    AFElement destElem = Database.Elements[dstElemRef];
                    if (destElem == null)
                    {
                        // Unlike a missing source, a missing destination throws. The catch block
                        // below reports it or rethrows it.
                        throw new InvalidOperationException(
                            AFSupport.FormatString(Properties.Resources.ERR_IMPORT_TRANFER_DESTINATION_NOT_FOUND, dstElemRef, FriendlyName()));
                    }

                    if (destElem != null)
                    {
                        // find the port associated with the element
                        AFPort destPort;
                        if (!string.IsNullOrEmpty(dstPortRef))
                            destPort = destElem.Ports[dstPortRef];
                        else
                            // attempt to retrieve default port
                            destPort = destElem.DefaultInputPort;

                        if (destPort == null)
                        {
                            Exception e = new ArgumentException(AFSupport.FormatString(
                                Properties.Resources.ERR_IMPORT_INPUT_PORT_NOT_FOUND, destElem.FriendlyName(), FriendlyName()));
                            if (importInfo.RaiseProgressEvent(this, e, true))
                                return;
                        }
                        if (destPort != null)
                            SetDestination(destPort);
                    }
                }
            }
            catch (Exception e)
            {
                // Only exceptions that AFImportInfo treats as catchable are reported; the rest
                // propagate.
                if (AFImportInfo.IsCatchableException(e))
                {
                    if (importInfo.RaiseProgressEvent(this, e, true))
                        return;
                }
                else
                    throw;
            }
        }

        internal override void ImportEnd(AFImportInfo importInfo, IDictionary nodeValues)
        {
            base.ImportEnd(importInfo, nodeValues);
        }
        #endregion

        #region Database Methods

        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            Service.dcTransfer t;
            using (AFSerialProxy proxy = GetProxy())
            {
                t = proxy.GetTransfer(ID, GetMyName(), checkOut, out alreadyCheckedOut);
            }

            // When the server returns no transfer, the local copy is marked deleted, evicted and
            // reported. This counts as an update.
            if (t != null)
            {
                return UpdateData(t, t.Header, raiseEvents, inLoad);
            }
            else
            {
                if (AFETWTrace.IsCacheVerboseEnabled)
                {
                    AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
                }
                IsDeleted = true;
                PISystem.Manager.Transfers.RemoveObject(this);
                AddChangedEvent(AFChangeAction.Delete);
                return true;
            }
        }

        internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
        {
            base.RemoteAddReferencedObjects(changesList);
            // Source and destination are added to the change list so that they reach the server
            // along with the transfer; this object itself is excluded.
            if (!Equals(Source))
            {
                changesList.AddReferenceIfNew(Source);
            }
            if (!Equals(Destination))
            {
                changesList.AddReferenceIfNew(Destination);
            }
        }

        internal override void RemoteCheckIn()
        {
            // A temporary transfer can never be checked in.
            if (IsTemporary)
                throw new InvalidOperationException(
                    AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CHECKIN_TEMPOBJECT, FriendlyName()));

            //change check-in information properly
            if (IsDeleted) //delete
            {
                Service.dcObjectIdentity identity = new Service.dcObjectIdentity(this);
                RemoteCheckInTransfer(Database, null, new[] { identity });
            }
            else //create or update
            {
                Service.dcTransfer el = new Service.dcTransfer();
                el.Header = new Service.dcTransferHeader();
                GetChanges(el, el.Header);
                RemoteCheckInTransfer(Database, new[] { el }, null);
            }
        }

        internal static void RemoteApplyChangesTransfer(AFDatabase database, Service.dcTransfer[] changes,
            Service.dcObjectIdentity[] deletedIdentities)
        {
            int[] errorCodes;
            long[] versions;
            DateTime serverDateTime;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                errorCodes = proxy.ApplyChangesTransfer(changes, deletedIdentities, out versions, out serverDateTime);
            }

            UpdateChangedObjects(database.PISystem, false, false, changes, deletedIdentities,
                                 errorCodes, versions, serverDateTime);
        }

        internal static void RemoteCheckInTransfer(AFDatabase database, Service.dcTransfer[] changes,
            Service.dcObjectIdentity[] deletedIdentities)
        {
            bool releasedAll;
            int[] errorCodes;
            long[] versions;
            DateTime serverDateTime;
            using (AFSerialProxy proxy = database.GetProxy())
            {
                errorCodes = proxy.CheckInTransfer(changes, deletedIdentities, out releasedAll, out versions,
                                                   out serverDateTime);
            }

            UpdateChangedObjects(database.PISystem, true, releasedAll, changes, deletedIdentities, errorCodes,
                                 versions, serverDateTime);
        }

        internal override void GetChanges(Service.IdcObjectData changes, Service.IdcObjectHeader header,
                                          AFCollection parentCollection = null, int idx = 0)
        {
            Service.IdcObjectHeader changesHeader = header;

            // we still load all p-props of the referenced object :
            //  because calculation based attributes can change based on the context 
            //  (for example ParentLife, ParentID changes from EventFrame.History to a barren event frame)
            if (parentCollection != null && parentCollection.IsRefCollection)
                changesHeader = new Service.dcElementReference(); // allocate a dcElementReference
            // for reference collection, usually only header info brought over

            base.GetChanges(changes, changesHeader, parentCollection, idx);

            if (parentCollection == null || !parentCollection.IsRefCollection)
            {
                // all properties come over when object is inside the "real" collection
                ((Service.dcTransferHeader)header).SourceID = SourceID;
                ((Service.dcTransferHeader)header).SourcePortID = SourcePortID;
                ((Service.dcTransferHeader)header).DestinationID = DestinationID;
                ((Service.dcTransferHeader)header).DestinationPortID = DestinationPortID;
            }
        }

        /// <summary>
        /// Overrides header merging so that a change of source or destination on the server resets
        /// the lazily loaded links.
        /// </summary>
        internal override bool UpdateHeaderImplementation(Service.IdcObjectData data, Service.IdcObjectHeader header)
        {
            bool updated = base.UpdateHeaderImplementation(data, header);

            Service.dcTransferHeader transferHeader = header as Service.dcTransferHeader;
            if (transferHeader != null)
            {
                if (SourceID != transferHeader.SourceID || SourcePortID != transferHeader.SourcePortID)
                {
                    // Returns true whenever a link changed, even if the base reported no update;
                    // callers see this as a change.
                    updated = true;
                    _sourceLoaded = false;
                    // The IDs are stored as Guids, so the cached objects are dropped and are
                    // resolved lazily on next access.
                    SourceID = transferHeader.SourceID;
                    SourcePortID = transferHeader.SourcePortID;
                }
                if (DestinationID != transferHeader.DestinationID || DestinationPortID != transferHeader.DestinationPortID)
                {
                    updated = true;
                    _destinationLoaded = false;
                    DestinationID = transferHeader.DestinationID;
                    DestinationPortID = transferHeader.DestinationPortID;
                }
            }

            return updated;
        }

        internal override bool UpdateData(Service.IdcObjectData data, Service.IdcObjectHeader header, bool raiseEvents,
            bool inLoad)
        {
            bool updated = false;

            // Nested updates are skipped while one is already running, and the method returns
            // false in that case.
            if (AFTransactable.StartUpdateInProgress())
            {
                try
                {
                    updated = base.UpdateData(data, header, raiseEvents, inLoad);
                }
                finally
                {
                    AFTransactable.FinishUpdateInProgress();
                }
            }

            return updated;
        }

        internal override Service.IdcBaseElement CreateDataObject()
        {
            return new OSIsoft.AF.Service.dcTransfer();
        }

        internal static AFTransfer CreateLoadItem(PISystem system, AFDatabase database, AFCollection parentCollection,
            Service.IdcObjectData data, Service.IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
        {
            //Special check for the reference constructor
            if (!(header is Service.dcTransferHeader) && collType.IsFlagSet(AFCollectionType.RefCollection))
              return FindTransfer(system, header.UniqueID, queryDate);

            AFTransfer refT = system.Manager.Transfers.FindObject(queryDate, header.UniqueID);
            if (refT != null)
            {
                //these changes may not be new to us
                refT.UpdateHeaderIfNewer(data, header);
                return refT;
            }

            //create, but do not load the global data --- it will need again 
            refT = Create<AFTransfer>(system, database, parentCollection, data, header, queryDate, null, true, true);
            return refT;
        }
        #endregion
    }
}
