using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading;

using OSIsoft.AF.Support;

using dcAF        = OSIsoft.AF.Service;
using Microsoft.Win32;
using OSIsoft.AF.Notification;
using System.ComponentModel.Design;

namespace OSIsoft.AF
{
    /// <summary>
    /// An AFDatabase represents an Asset Framework Database object. Analyses and Elements are stored within
    /// the AF Database. Element templates allow for the representation of similar objects within a database.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "AF")]
    public sealed partial class AFDatabase : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFChangedEvent, IComparable<AFDatabase>, IAFObjectContext
    {
        #region Fields
        AFDatabaseStateItem _state;
        string _description;
        long _lastModifyID;
        long[] _lastUncommittedChanges;
        DateTime _lastModifyDate;
        bool _isDirtyFlag;
        bool _everModified;
        DateTime _lastRemoteRefreshTime;
        long _lastRemoteRefreshID;
        long _lastRemoteSandboxRefreshID;
        bool _isLoaded;
        AFTime _queryDate;
        AFSecurable _securable;
        readonly AFDeferredTypeLookup _typeLookup;
        readonly AFDeferredObjectLookup<AFElementTemplate> _templateLookup;
        readonly AFDeferredObjectLookupWithLoad<AFReferenceType> _referenceTypeLookup;
        AFWeakReference<AFAnalysisTemplates> _analysisTemplates;
        AFWeakReference<AFElementTemplates> _elementTemplates;
        AFWeakReference<AFEnumerationSets> _enumerationSets;
        AFWeakReference<AFTables> _tables;
        AFWeakReference<AFTableConnections> _tableConnections;
        AFWeakReference<AFAnalyses> _analyses;
        AFWeakReference<AFNotifications> _notifications;
        AFElements _elements;
        AFCategories _analysisCategories;
        AFCategories _attributeCategories;
        AFCategories _elementCategories;
        AFCategories _notificationCategories;
        AFCategories _referenceTypeCategories;
        AFCategories _tableCategories;
        AFReferenceTypes _referenceTypes;
        AFExtendedProperties _extendedProperties;
        const string XML_DESCRIPTION_COL = "Description";
        AFReferenceType parentChildReferenceType;
        AFReferenceType compositionReferenceType;
        AFReferenceType weakReferenceType;
        #endregion

        #region Locked Flags

        // Flags to make sure there are no nested calls for these critical cases
        int _loadInProgress;
        int _updateInProgress;

        /// <summary>
        /// Starts the load in progress.
        /// </summary>
        /// <returns></returns>
        private bool StartLoadInProgress()
        {
            // Returns true only for the caller that flips the flag from 0 to 1; a nested or
            // concurrent caller gets false and must skip the work.
            return Interlocked.CompareExchange(ref _loadInProgress, 1, 0) == 0;
        }

        /// <summary>
        /// Finishes the load in progress.
        /// </summary>
        private void FinishLoadInProgress()
        {
            Interlocked.Exchange(ref _loadInProgress, 0);
        }


        /// <summary>
        /// Starts the update in progress.
        /// </summary>
        private bool StartUpdateInProgress()
        {
            return Interlocked.CompareExchange(ref _updateInProgress, 1, 0) == 0;
        }

        /// <summary>
        /// Finishes the update in progress.
        /// </summary>
        private void FinishUpdateInProgress()
        {
            Interlocked.Exchange(ref _updateInProgress, 0);
        }
        #endregion

        #region Element Collection Change Tracking
        /// <summary>
        /// Collection to track top level element references in any mode. This also supports lazy adding of root level elements.
        /// </summary>
        Dictionary<Guid, dcAF.dcTypedElementReference> _elementReferences;

        // Internal because we use it for a transaction check in AFDatabaseProcessChanges.
        internal int GetElementCountAdjustment()
        {
            int count = 0;

            if (_elementReferences != null)
            {
                foreach (dcAF.dcTypedElementReference item in _elementReferences.Values)
                {
                    if (dcAF.dcChangeType.Added == item.ChangeRowState)
                    {
                        count++;
                    }
                    else
                    {
                        // A reference whose change state is the default value counts as a removal,
                        // the same as one marked Removed; Updated or Deleted references leave the
                        // count unchanged. Two added and one removed give a net adjustment of one.
                        if (default(dcAF.dcChangeType) == item.ChangeRowState)
                        {
                            count--;
                        }
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Will remove any new element references from the tracking records. This is done because
        /// the add is now tracked with an added element record.
        /// </summary>
        internal void RemoveElementAddedReferences()
        {
            if (_elementReferences != null)
            {
                List<Guid> removeElements = new List<Guid>();
                foreach (dcAF.dcTypedElementReference elem in _elementReferences.Values)
                {
                    if (dcAF.dcChangeType.Added == elem.ChangeRowState)
                    {
                        removeElements.Add(elem.ID);
                    }
                }

                // remove them so they can be added back in real form next time
                foreach (Guid id in removeElements)
                {
                    _elementReferences.Remove(id);
                }
            }
        }

        /// <summary>
        /// Writes the tracked element references and their change states to the trace buffer.
        /// </summary>
        /// <param name="buffer"></param>
        internal void AddElementCountAdjustmentToTrace(AFETWTraceBuffer buffer)
        {
            if (_elementReferences != null)
            {
                buffer.Indent();
                foreach (dcAF.dcTypedElementReference item in _elementReferences.Values)
                {
                    buffer.AppendLine(AFSupport.FormatString("{0} {1}", item.ID, item.ChangeRowState));
                }
                buffer.Unindent();
            }
        }

        /// <summary>
        /// Search the update info to find it.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private dcAF.dcTypedElementReference FindElementReference(Guid id)
        {
            dcAF.dcTypedElementReference elem = null;
            if (_elementReferences != null)
            {
                _elementReferences.TryGetValue(id, out elem);
            }
            return elem;
        }

        /// <summary>
        /// Find out if this guid is in the removed state.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal bool IsElementRemovedFromCollection(Guid id)
        {
            dcAF.dcTypedElementReference elem = FindElementReference(id);
            // Both the default change state and Deleted count as removed here, so a reference
            // marked Removed by AddRemovedElementReference is not reported as removed by this
            // check.
            return elem != null && (default(dcAF.dcChangeType) == elem.ChangeRowState || dcAF.dcChangeType.Deleted == elem.ChangeRowState);
        }

        /// <summary>
        /// Verify that the newly loaded root element is not during the log check apply set.
        /// This improves performance for the case load on demand case.
        /// </summary>
        /// <param name="item"></param>
        internal bool AdjustForLoadedElement(AFElement item)
        {
            if (item == null)
            {
                return false;
            }

            if (item.IsDeleted)
            {
                // A deleted root element is only tombstoned when no reference is already tracked
                // for it, so an existing add or remove state is never overwritten.
                if (_elementReferences == null || !_elementReferences.ContainsKey(item.ID))
                {
                    AddRemovedElementReference(item);
                    return true;
                }            
            }
            return false;
        }
        
        /// <summary>
        /// Method to intercept adds and handle tracking for element collection updates.
        /// </summary>
        /// <param name="subElement"></param>
        internal bool AddElementReference(AFElement subElement)
        {
            // Tracking only applies when the element collection is paged; otherwise the add is
            // always reported as handled and nothing is recorded.
            if (subElement == null || !Elements.IsPaged)
            {
                return true;
            }

            bool result = true;
            lock (_state)
            {
                dcAF.dcChangeType changeState = dcAF.dcChangeType.Added;

                dcAF.dcTypedElementReference elem = FindElementReference(subElement.ID);
                if (elem != null)
                {
                    // If the element has been removed, and we added it back,
                    // the right semantic is to update the removed element to 
                    // look new again.
                    if ((default(dcAF.dcChangeType) == elem.ChangeRowState)
                        || (dcAF.dcChangeType.Deleted == elem.ChangeRowState))
                    {
                        // A removed element that is added back becomes Updated rather than Added,
                        // so GetElementCountAdjustment neither counts it as an extra element nor
                        // as a removal.
                        changeState = dcAF.dcChangeType.Updated;
                    }
                }
                else
                {
                    if (_elementReferences == null)
                    {
                        _elementReferences = new Dictionary<Guid, dcAF.dcTypedElementReference>();
                    }
                    elem = new dcAF.dcTypedElementReference();
                    elem.ID = subElement.ID;
                    elem.RowID = AFGuid.NewReferenceGuid(subElement);
                    elem.ElementReference = subElement;
                    _elementReferences.Add(subElement.ID, elem);
                }
                // The state is written for both new and existing references, so an existing
                // reference already in Added or Updated is reset to Added.
                elem.ChangeRowState = changeState;
            }

            return result;
        }

        /// <summary>
        /// Method to intercept removes and handle tracking for element collection updates.
        /// Maybe coming from rule execution or from an explicit call - which are why we have to
        /// do a bit lazy background work to add the row if needed.
        /// </summary>
        /// <param name="subElement"></param>
        /// <param name="removeOnly"></param>
        internal bool RemoveElementReference(AFElement subElement, bool removeOnly)
        {
            // Without paging nothing is tracked, so false is returned as if no reference existed.
            if (subElement == null || !Elements.IsPaged)
            {
                return false;
            }

            lock (_state)
            {
                bool existing = false;
                if (_elementReferences != null)
                {
                    // Removing a reference that was pending as an add cancels it outright, and no
                    // tombstone is recorded for it.
                    existing = _elementReferences.Remove(subElement.ID);
                }

                // If the client is explicitly removing, then we have to track tombstones
                // in those cases we do not want to play the lazy add game.
                //
                // We are removing a new row here - which is fine too.
                if (!removeOnly && !existing)
                {
                    // Only an explicit remove of an element with no pending reference records a
                    // tombstone; rule-driven removes with removeOnly set leave nothing behind.
                    AddRemovedElementReference(subElement);
                }

                // Clean up
                if (_elementReferences != null && _elementReferences.Count == 0)
                {
                    // The dictionary is dropped when empty so the null checks elsewhere treat "no
                    // tracking" and "nothing tracked" the same way.
                    _elementReferences = null;
                }

                return existing;
            }
        }

        /// <summary>
        /// Add a new element but don't let it crack the cache.
        /// </summary>
        /// <param name="subElement"></param>
        private void AddRemovedElementReference(AFElement subElement)
        {
            if (subElement == null)
            {
                return;
            }

            var elem = new dcAF.dcTypedElementReference();
            elem.ChangeRowState = dcAF.dcChangeType.Removed;
            // The tombstone gets an empty row ID and no element reference, unlike references
            // created for adds.
            elem.RowID = Guid.Empty;
            elem.ID = subElement.ID;

            if (_elementReferences == null)
            {
                _elementReferences = new Dictionary<Guid, dcAF.dcTypedElementReference>();
            }
            // Dictionary.Add throws on a duplicate ID, so callers only reach here after checking
            // or removing any existing entry for the element.
            _elementReferences.Add(elem.ID, elem);
        }
        #endregion

        #region IClassLoad Methods
        /// <summary>
        /// Updates the database object only (non-recursive operation)
        /// </summary>
        /// <param name="checkOut">if true please do a checkout</param>
        /// <param name="raiseEvents">if true raise events</param>
        /// <param name="inLoad">if true we are coming from a load path</param>
        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            // Checkout is not performed here; the out value just echoes the requested checkOut.
            alreadyCheckedOut = checkOut;
            dcAF.dcDatabase newData;
            using (AFSerialProxy proxy = GetProxy(false))
            {
                newData = proxy.GetDatabase(this);
            }
            if (newData != null)
            {
                return UpdateData(newData, newData.Header, raiseEvents, inLoad);
            }
            // We tried to update and the object doesn't exist anymore.

            // There is a race condition here: we could have just completed a save and we are doing a 
            // log check apply which applied the change done by our own save.  In this case, we'll mark
            // this object as deleted.  The removal above will remove it from the cache and if subsequently
            // one goes to find that element it will be overwritten by the client side proxy.
            if (AFETWTrace.IsCacheVerboseEnabled) { AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this); }
            // The object no longer exists on the server, so it is marked deleted, dropped from the
            // database cache and a Delete change event is raised; true is still returned.
            IsDeleted = true;
            PISystem.Manager.Databases.RemoveObject(this, true);
            AddChangedEvent(AFChangeAction.Delete);

            return true;
        }
        #endregion

        #region IDatabase SyncpProxy Methods
        /// <summary>
        /// Updates the internal meta data cache through the current synchronization proxy.
        /// </summary>
        internal override void RemoteCheckIn()
        {
            // Before calling this routine please be sure to do a Lock operation if needed on thread safety of the Transactable object.
            RemoteCheckInWithModifyDate();
        }

        /// <summary>
        /// Updates the internal meta data cache through the current synchronization proxy and returns the modify date.
        /// </summary>
        /// <returns>returns the modify date</returns>
        internal DateTime RemoteCheckInWithModifyDate()
        {
            // Before calling this routine please be sure to do a Lock operation if needed on thread safety of the Transactable object.
            using (AFSerialProxy proxy = GetProxy(false))
            {
                return proxy.CheckInDatabase(this);
            }
        }
        #endregion

        #region IDatabase Implementation

        /// <summary>
        /// Adds the new database database.
        /// </summary>
        internal static Guid RemoteAddDatabase(PISystem system, Guid id, string name, out AFSecurityRights securityRights)
        {
            if (AFETWTrace.IsServerEnabled) { AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_ADDDATABASE, name, id); }

            dcAF.dcDatabase dbEntryOnServer = new dcAF.dcDatabase();
            dbEntryOnServer.Header = new dcAF.dcDatabaseHeader();
            dbEntryOnServer.Header.ID = id;
            dbEntryOnServer.Header.Name = name;
                        
            DateTime newModifyDate;

            using(AFSerialProxy proxy = system.GetPrimaryProxyForEditOperation("RemoteAddDatabase"))
            {
                securityRights = (AFSecurityRights)proxy.ApplyChangesDatabase(dbEntryOnServer, null, out newModifyDate);
            }

            return id;
        }

        /// <summary>
        /// Removes the selected database from the system.
        /// </summary>
        internal static void RemoteRemoveDatabase(PISystem system, Guid id, string databaseName)
        {
            if (AFETWTrace.IsServerEnabled) { AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_REMOVEDATABASE, id, databaseName); }

            dcAF.dcObjectIdentity deletedData = new dcAF.dcObjectIdentity(id, dcAF.dcTopObjects.Databases, id, databaseName);
            AFDatabase obj = system.Manager.Databases.FindObject(system, id, true);

            DateTime newModifyDate;
            using (AFSerialProxy proxy = system.GetPrimaryProxyForEditOperation("RemoteRemoveDatabase"))
            {
                proxy.ApplyChangesDatabase(null, deletedData, out newModifyDate);
            }

            // A MinValue modify date from the server means no date was returned, so the cached one
            // is kept.
            if (obj != null && newModifyDate != DateTime.MinValue)
            {
                obj._lastModifyDate = newModifyDate;
            }

            if (obj != null)
            {
                // AfterApplyChanges runs even when the server returns no modify date.
                obj.AfterApplyChanges(newModifyDate);
            }
        }

        /// <summary>
        /// Will change the database name and update internal remote state.
        /// </summary>
        private void RemoteSetDatabaseName(string newName)
        {
            if (AFETWTrace.IsServerEnabled) { AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_SETDATABASENAME, base.ID, newName); }

            dcAF.dcSecurityRights rights;
            DateTime newModifyDate;

            using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("RemoteSetDatabaseName"))
            {
                // Need to get the latest database for modifying the db name since we are only sending back
                // part of the data to avoid timeouts.  This also helps us avoid overwriting data that was
                // modified by someone else.
                dcAF.dcDatabase dbEntryOnServer = proxy.GetDatabase(this);
                // Only the name changes on the freshly read server copy; the access control list
                // is nulled so this update does not send security settings back.
                dbEntryOnServer.Header.Name = newName;
                dbEntryOnServer.Header.AccessControlList = null;
                rights = proxy.ApplyChangesDatabase(dbEntryOnServer, null, out newModifyDate);
            }

            if (newModifyDate != DateTime.MinValue)
            {
                _lastModifyDate = newModifyDate;
            }
            AfterApplyChanges(newModifyDate);

            if (AFSecurity != null)
            {
                AFSecurity.UpdateSecurityInfo((AFSecurityRights)rights, 0, null, false, -1);
            }
        }

        /// <summary>
        /// Will change the database description and update internal remote state.
        /// </summary>
        private void RemoteSetDatabaseDescription(string newDescription)
        {
            if (AFETWTrace.IsServerEnabled) { AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_SETDATABASEDESCRIPTION, base.ID, Name, newDescription); }

            dcAF.dcSecurityRights rights;
            DateTime newModifyDate;

            using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("RemoteSetDatabaseDescription"))
            {
                // Need to get the latest database for modifying the db description since we are only sending back
                // part of the data to avoid timeouts.  This also helps us avoid overwriting data that was
                // modified by someone else.
                dcAF.dcDatabase dbEntryOnServer = proxy.GetDatabase(this);
                // As with the name, only the description is replaced and the access control list
                // is nulled before the copy is sent.
                dbEntryOnServer.Header.Description = newDescription;
                dbEntryOnServer.Header.AccessControlList = null;
                rights = proxy.ApplyChangesDatabase(dbEntryOnServer, null, out newModifyDate);
            }

            if (newModifyDate != DateTime.MinValue)
            {
                _lastModifyDate = newModifyDate;
            }
            AfterApplyChanges(newModifyDate);

            if (AFSecurity != null)
            {
                AFSecurity.UpdateSecurityInfo((AFSecurityRights)rights, 0, null, false, -1);
            }
        }

        internal void RemoteSetExtendedProperties()
        {
            if (AFETWTrace.IsServerEnabled) { AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_SETDATABASEEXTENDEDPROPERTIES, base.ID, Name); }

            dcAF.dcSecurityRights rights;
            DateTime newModifyDate;

            using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("RemoteSetExtendedProperties"))
            {
                // Need to get the latest database for modifying the extended properties since we are only sending back
                // part of the data to avoid timeouts.  This also helps us avoid overwriting data that was
                // modified by someone else.
                dcAF.dcDatabase dbEntryOnServer = proxy.GetDatabase(this);

                // We have to send the entire extended property list if anything so clear existing
                dbEntryOnServer.ExtendedProperties = null;
                if (_extendedProperties == null)
                {
                    _extendedProperties = new AFExtendedProperties(this);
                }
                _extendedProperties.GetChanges(dbEntryOnServer, dbEntryOnServer.Header);
                
                // Send the save of the list back in an update.
                dbEntryOnServer.ExtendedProperties = dbEntryOnServer.ExtendedPropertyList.ToArray();

                dbEntryOnServer.Header.AccessControlList = null;
                rights = proxy.ApplyChangesDatabase(dbEntryOnServer, null, out newModifyDate);
            }

            if (newModifyDate != DateTime.MinValue)
            {
                _lastModifyDate = newModifyDate;
            }
            AfterApplyChanges(newModifyDate);

            if (AFSecurity != null)
            {
                AFSecurity.UpdateSecurityInfo((AFSecurityRights)rights, 0, null, false, -1);
            }
        }

        #endregion

        #region IDbObject Implementation
        internal override void UpdateObjectAndChildren(AFObject.UpdateObjectAction action, bool newValue = false)
        {
            base.UpdateObjectAndChildren(action, newValue);

            // these guys need the server ids - which we just got.
            if (_extendedProperties != null)
            {
                _extendedProperties.UpdateObjectAndChildren(action, newValue);
            }
        }

        internal override void GetChanges(dcAF.IdcObjectData changes, dcAF.IdcObjectHeader header, AFCollection parentCollection = null, Int32 idx = 0)
        {
            base.GetChanges(changes, header, parentCollection, idx);

            // write out the header - the header was already parsed for ID.
            dcAF.dcDatabaseHeader dbHeader = header as dcAF.dcDatabaseHeader;
            // The cast is not checked, so the header passed in must be a database header.
            dbHeader.Description = _description;

            // Add the extended properties for all except the deletes
            if (!IsDeleted)
            {
                // Deletes send only the header; extended properties are left out.
                if (_extendedProperties != null)
                {
                    _extendedProperties.GetChanges(changes, header);
                }
            }
        }

        internal override bool UpdateHeaderImplementation(dcAF.IdcObjectData data, dcAF.IdcObjectHeader header)
        {
            bool result = base.UpdateHeaderImplementation(data, header);
            dcAF.dcDatabaseHeader dbHeader = header as dcAF.dcDatabaseHeader;
            if (dbHeader != null)
            {
                if (!AFSupport.StringCompare(_description, dbHeader.Description, true))
                {
                    SetBool(ref result);
                    _description = dbHeader.Description;
                }

                // Modify ID and date only move forward, so an older header cannot roll them back.
                if (dbHeader.LastModifyID > _lastModifyID)
                {
                    _lastModifyID = dbHeader.LastModifyID;
                    _lastModifyDate = dbHeader.LastModifyDate;

                    // The first header seen seeds the refresh watermark so later refreshes start
                    // from this modify point.
                    if (_lastRemoteRefreshID <= 0)
                    {
                        _lastRemoteRefreshID = _lastModifyID;
                        _lastRemoteRefreshTime = _lastModifyDate;
                    }
                }
            }
            _securable.Security.UpdateSecurityInfo(header as dcAF.IdcSecurityHeader);  

            return result;
        }
        
        /// <summary>
        /// The method that actually updates the db object with the latest version from the db.
        /// </summary>
        /// <param name="data">the data from the db</param>
        /// <param name="header">the new header</param>
        /// <param name="raiseEvents">true to raise events</param>
        /// <param name="inLoad">true to indicate in load mode</param>
        internal override bool UpdateData(dcAF.IdcObjectData data, dcAF.IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool result = false;
            // A nested update while one is already running is skipped and returns false instead of
            // re-entering.
            if (StartUpdateInProgress())
            {
                try
                {
                    result = base.UpdateData(data, header, raiseEvents, inLoad);

                    dcAF.dcDatabase dbData = data as dcAF.dcDatabase;

                    _securable.UpdateSecurityInfo(dbData.CollectionSecurity);

                    // Extended properties are loaded when they already exist locally, even if the
                    // server sends none, so local entries can be cleared; they are never created
                    // just to hold an empty list.
                    if (_extendedProperties != null || (dbData.ExtendedProperties != null && dbData.ExtendedProperties.Length > 0))
                    {
                        AFCollectionMode loadMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);

                        if (_extendedProperties == null)
                        {
                            _extendedProperties = new AFExtendedProperties(this);
                        }
                        if (_extendedProperties.Load(data, dbData.ExtendedProperties, loadMode))
                        {
                            SetBool(ref result);
                        }
                    }
                }
                finally
                {
                    // The flag is cleared in finally so an exception during the update does not
                    // block every later update.
                    FinishUpdateInProgress();
                }
            }

            return result;
        }
        #endregion

        #region Version Processing


        /// <summary>
        /// Refinds the changed items and does a refresh of any changes done during the checkout.
        /// </summary>
        /// <remarks>
        /// This can only be called on objects that are actually in a partial state - no allocations please.
        /// </remarks>
        private void RefreshDatabaseChanges(bool inLoad)
        {
            // With regular classes - instead of working with their own Refresh operations they
            // perform a GetChanges, apply and LogApply operation.

            // In this case we have a main GetChanges, followed by a ApplyChanges at the root
            // and a LogApply at the root. Sub items don't have to work this hard - their contexts
            // are fixed in the AFTC.

            // If we are in load mode - we only refresh objects that are clean
            foreach (AFObject item in _state.GetModifiedObjectArray(false))
            {
                if (item.AFTransactable == null)
                {
                    continue;
                }

                // During a load only objects that are neither deleted nor dirty are refreshed, so
                // pending local edits are not overwritten.
                if (!inLoad || (!item.IsDeleted && !item.AFTransactable.IsDirty))
                {
                    item.AFTransactable.Refresh(true, inLoad);
                }
            }
        }

        /// <summary>
        /// Takes the changes and converts them into the critical data needed for the server.
        /// </summary>
        /// <returns>if there were changes that need to be applied</returns>
        private bool ProcessDatabaseChanges(AFProcessChangesList.ProcessMode mode, AFCheckedOutMode checkedOutMode)
        {
            // Need to lazily check for any new or changed units of measure that were disjoint from the rest of the modifications.
            if (PISystem.UOMDatabase.IsDirty)
            {
                // Pending unit-of-measure changes are checked in or applied first, matching the
                // mode, before the database changes that may depend on them.
                if (mode == AFProcessChangesList.ProcessMode.CheckIn)
                {
                    PISystem.UOMDatabase.CheckIn();
                }
                else
                {
                    PISystem.UOMDatabase.ApplyChanges();
                }
            }

            AFObject[] objArray = _state.GetModifiedObjectArray(false);

            // Find all elements that have any auto-created analyses or any change in their templates
            HashSet<Guid> elementsWithAutoCreatedObjects = new HashSet<Guid>();
            if (mode == AFProcessChangesList.ProcessMode.CheckIn)
            {
                // Elements with auto-created analyses or notification rules are gathered only for
                // check-in; other modes pass an empty set.
                elementsWithAutoCreatedObjects = GetElementsWithAutoCreatedObjects(typeof(AFAnalysis), typeof(AFNotificationRule));
            }
            return ProcessDatabaseChanges(mode, checkedOutMode, objArray, null, elementsWithAutoCreatedObjects);
        }

        /// <summary>
        /// Takes the changes and converts them into the critical data needed for the server.  The optional appliedList
        /// and elementsWithAutoCreatedObjects parameters can be used externally to reduce the number of serial calls.
        /// </summary>
        /// <returns>if there were changes that need to be applied</returns>
        internal bool ProcessDatabaseChanges(AFProcessChangesList.ProcessMode mode, AFCheckedOutMode checkedOutMode,
            IEnumerable<AFObject> objList, List<AFObject> appliedList, HashSet<Guid> elementsWithAutoCreatedObjects)
        {
            if (AFETWTrace.IsServerEnabled) { AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_PROCESS_DATABASE_CHANGES, this, mode, checkedOutMode); }

            // objList should never be null and if it is, then that's a catastrophic event.
            if (objList == null)
            {
                return false;
            }

            bool result = false;
            bool refreshRequired = false;

            // Only save and check-in modes send changes; any other mode returns false with nothing
            // applied.
            if (mode == AFProcessChangesList.ProcessMode.ApplyChanges || mode == AFProcessChangesList.ProcessMode.CheckIn)
            {
                result = ProcessDatabaseApplyCheckInChanges(mode, checkedOutMode, objList, appliedList, elementsWithAutoCreatedObjects, out refreshRequired);
            }

            // Trace this result only for the server
            if (AFETWTrace.IsServerEnabled) { AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_REFRESH_REQUIRED, result, refreshRequired); }

            // Reset the LastCollUpdate to force a refetch on the Elements listing.
            if (refreshRequired)
            {
                // Clearing the last collection update makes the next read of Elements refetch the
                // listing from the server.
                Elements.ResetLastCollUpdate();
            }

            return result;
        }

        #endregion
    }
}
