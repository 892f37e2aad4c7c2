/*
 * Sends local edits of a PI System object to the server and takes server responses back into it.
 * The two Remote setters fetch a fresh system record through a primary edit proxy, overwrite
 * chosen parts, send it with ApplyChangesSystem and then stamp the local object with the returned
 * time. GetChanges is the outbound half, copying local fields into a header. UpdateHeader and
 * UpdateData are the inbound half, copying the server header and collections into fields and
 * reporting whether anything differed. ProcessSystemApplyCheckInChanges batches contacts,
 * templates, identities and mappings into capped lists before saving them, while
 * ProcessSystemRefreshChanges refreshes system-level objects one at a time and groups the rest by
 * kind for one bulk load per kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

using OSIsoft.AF.Support;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Collective;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Service;
using OSIsoft.AF.Properties;
using Stm = System.ServiceModel.Security;
using SF = System.ServiceModel.Security.SecurityAlgorithmSuite;
using System.Collections;
using System.ComponentModel;
using System.ServiceModel;
using OSIsoft.AF;
using System.Diagnostics.Tracing;
using System.DirectoryServices.AccountManagement;
using System.ServiceModel.Security;
using System.Security.Claims;

namespace OSIsoft.AF
{
    public sealed partial class PISystem :
        AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFTimeSource, IAFChangedEvent, IComparable<PISystem>, IEquatable<PISystem>, IDisposable, IAFObjectContext
    {
        /// <summary>
        /// Sends only the delivery format collection's pending edits as a system change. The record
        /// is fetched from the server first, so every other field in it reflects server state, and
        /// only the delivery format part is replaced with local changes before it is sent back.
        /// </summary>
        internal void RemoteSetDeliveryFormats()
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_SET_DELIVERY_FORMATS);
         
            DateTime timestamp;
            // The server call runs inside the using block while the proxy is alive; the returned
            // timestamp is kept so UpdateChangedItem can run after the proxy is disposed.
            using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("RemoteSetDeliveryFormats"))
            {
                dcSystem changes = proxy.GetSystem();
                // The array that came back with the fetched record is dropped before the
                // collection writes its changes, so the value sent is rebuilt only from what
                // GetChanges puts into DeliveryFormatsList.
                changes.DeliveryFormats = null;         // clear changes to DeliveryFormats array
                // CreateSubCollections is what builds _deliveryFormats; skipping it here would
                // make the GetChanges call below dereference null.
                if (_deliveryFormats == null)           // DeliveryFormats may not have been loaded
                    CreateSubCollections();
                _deliveryFormats.GetChanges(changes, changes.Header);   // get changes to collection
                // The collection appends its entries to DeliveryFormatsList, and the wire array is
                // built from that list only after all appends are done.
                changes.DeliveryFormats = changes.DeliveryFormatsList.ToArray();
                changes.Header.AccessControlList = null;                // ACL is updated separately

                // Apply changes on the server
                timestamp = proxy.ApplyChangesSystem(changes);
            }
            // Update timestamps
            UpdateChangedItem(AFProcessChangesList.ProcessMode.ApplyChanges, timestamp);
        }

        /// <summary>
        /// Writes the five Active Directory settings from properties to the server; properties must
        /// not be null. Only these header fields are overwritten on the freshly fetched record, so
        /// other unsaved local edits are not carried by this call.
        /// </summary>
        internal void RemoteSetADProperties(AFActiveDirectoryProperties properties)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_SET_AD_PROPERTIES);

            DateTime timestamp;
            using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("RemoteSetADProperties"))
            {
                dcSystem changes = proxy.GetSystem();
                changes.Header.DomainController = properties.DomainController;
                changes.Header.UserFolder = properties.UserFolder;
                changes.Header.ImpersonateUser = properties.ImpersonateUser;
                changes.Header.ReturnPersons = properties.ReturnAllPersons;
                changes.Header.UseGlobalCatalog = properties.UseGlobalCatalog;
                changes.Header.AccessControlList = null;                // ACL is updated separately

                // Apply changes on the server.
                timestamp = proxy.ApplyChangesSystem(changes);
            }
            // Update timestamps
            UpdateChangedItem(AFProcessChangesList.ProcessMode.ApplyChanges, timestamp);
        }

        /// <summary>
        /// The base class handles the object itself first. Extended properties are visited only
        /// when they have already been created, so a system that never loaded them is skipped
        /// instead of failing.
        /// </summary>
        internal override void UpdateObjectAndChildren(AFObject.UpdateObjectAction action, bool newValue = false)
        {
            base.UpdateObjectAndChildren(action, newValue);

            if (_extendedProperties != null)
                _extendedProperties.UpdateObjectAndChildren(action, newValue);
        }

        /// <summary>
        /// Copies the current local field values into the outgoing header, after the base class has
        /// filled in its part. Name is written as null instead of the local name, so this header
        /// carries no name value.
        /// </summary>
        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            base.GetChanges(changes, header, parentCollection, idx);
            
            (header as dcSystemHeader).Name = null;
            (header as dcSystemHeader).Description = _description;
            (header as dcSystemHeader).DefaultDatabaseID = _defaultDatabaseID;
            (header as dcSystemHeader).DomainController = _domainController;
            (header as dcSystemHeader).UserFolder = _userFolder;
            (header as dcSystemHeader).ImpersonateUser = _impersonateUser;
            (header as dcSystemHeader).ReturnPersons = _returnPersons;
            (header as dcSystemHeader).UseGlobalCatalog = _useGlobalCatalog;
            // FileAttachment settings are read-only

            if (!IsDeleted)
            {
                // If changes is not a dcSystem, the cast gives null and the array assignments
                // below throw.
                dcSystem changesSystem = changes as dcSystem;
                if (_extendedProperties != null)
                    _extendedProperties.GetChanges(changes, header);
                // The array is rebuilt from the list whether or not an extended property
                // collection added anything to it.
                changesSystem.ExtendedProperties = changesSystem.ExtendedPropertyList.ToArray();
                if (_deliveryFormats != null)
                    _deliveryFormats.GetChanges(changes, header);
                // Delivery formats follow the same pattern: changes are added only when the
                // collection exists, and the array is always rebuilt from the list.
                changesSystem.DeliveryFormats = changesSystem.DeliveryFormatsList.ToArray();
                // Analysis Rule PlugIns are read-only
                // Data Reference PlugIns are read-only
                // Time Rule PlugIns are read-only
                // Delivery Channel PlugIns are read-only
            }
        }

        /// <summary>
        /// Copies a server header into local fields and returns true when any tracked setting
        /// differed. Connection and security details are also refreshed but never count as a
        /// change. Change events queued during the call are raised in the finally block.
        /// </summary>
        internal override bool UpdateHeader(IdcObjectData data, IdcObjectHeader header)
        {
            bool changed = false;
            dcSystemHeader headerData = header as dcSystemHeader;
            // The flag returned here is passed back to RaiseEventItems in finally, so the two
            // calls stay paired even when an exception leaves the method.
            bool eventsAlreadyInit = EventQueue.InitEventItems();
            try
            {
                if (!String.IsNullOrEmpty(headerData.TimeZoneId))
                {
                    // The bias is server clock minus local UTC; for example, a server reporting
                    // 12:00:05 when local UTC is 12:00:00 gives +5 seconds. It is refreshed only
                    // when the server sends a time zone id.
                    _serverTimeBias = headerData.ServerTime - DateTime.UtcNow;
                    // The zone is looked up again only when there is none yet or the id differs
                    // ignoring case, so later headers with the same id keep the existing zone
                    // object, including a custom one built below.
                    if (_serverTimeZone == null || !String.Equals(_serverTimeZone.Name, headerData.TimeZoneId, StringComparison.OrdinalIgnoreCase))
                    {
                        _serverTimeZone = AFTimeZone.FromName(headerData.TimeZoneId);
                        if (_serverTimeZone == null)
                            _serverTimeZone = AFTimeZone.CurrentAFTimeZone;  // Fall back to current if time zone not found at all.
                    }
                    // Servers at or above this compatibility number supply their own daylight
                    // saving flag; for older servers the zone stays as resolved locally.
                    if (ServerCompatibilityNumber >= 2600000)
                    {
                        // SupportsDaylightSavingsTime returns true if the OS local time zone is using DST, it doesn't indicate whether the DST rule indicates that it is in effect.
                        // Use the value provided by the server.
                        if (_serverTimeZone.SupportsDaylightSavingsTime != headerData.SupportsDaylightSavingTime)
                        {
                            // Rebuilds the zone under the same name and offset but with the
                            // server's daylight saving flag. Because the name is kept, the next
                            // header with the same id passes the name check above and keeps this
                            // custom zone.
                            _serverTimeZone = AFTimeZone.CreateCustomTimeZone(_serverTimeZone.Name, _serverTimeZone.BaseUtcOffset, _serverTimeZone.DisplayName, _serverTimeZone.StandardName, null, null, headerData.SupportsDaylightSavingTime);
                        }
                    }
                }
                else    // No server time zone, set back to default.
                {
                    // With no server zone, the bias is zeroed and the local AF zone is used,
                    // undoing any earlier server values.
                    _serverTimeBias = TimeSpan.Zero;
                    _serverTimeZone = AFTimeZone.CurrentAFTimeZone;
                }

                bool needCacheUpdate = false;
                bool needDefaultPISystemChange = false;
                // Rename bookkeeping runs only when StringCompare reports that the stored and
                // incoming names differ.
                string oldName = GetMyName();
                string newName = headerData.Name; // New name from server...
                if (!AFSupport.StringCompare(oldName, newName, true))
                {
                    needCacheUpdate = true;
                    // A null ParentCollection means the system is not held in a collection, so
                    // there is no alias entry to adjust.
                    if (ParentCollection != null && (Collective == null))	// don't remove alias for Collective
                    {
                        PISystem defPI = ParentCollection.DefaultPISystem;
                        // True when the collection's current default already answers to the new
                        // name; that entry is removed just below, so the default is set back to
                        // this object near the end of the method.
                        needDefaultPISystemChange = defPI != null && AFSupport.StringCompare(defPI.Name, newName, true);

                        // Remove collection alias before adding new one in AliasNameList.AddItem below
                        ParentCollection.Remove(newName);
                    }                
                    // The old name is kept as an alias so the system can still be found under it
                    // after the rename.
                    AliasNameList.AddItem(oldName, true);   // remember name change

                    // The server ID is set before the Change event is queued, so the event is
                    // raised for an object that already has its server ID.
                    ID = headerData.ID;
                    AddChangedEvent(AFChangeAction.Change);
                }
                // The ID is set again outside the rename branch so it is taken from the server on
                // every header update, rename or not.
                ID = headerData.ID;

                // case-sensitive comparison
                if (SetMyName(newName, false, false, true))
                    SetBool(ref changed);

                // These connection details are overwritten on every update and never set changed,
                // so they don't count as a modification.
                IsSQLExpress = headerData.IsSQLExpress;
                SQLInstance = headerData.SQLInstance;
                // An empty database name from the server leaves the previously known name in
                // place.
                if (!string.IsNullOrEmpty(headerData.SQLDatabaseName))
                {
                    SQLDatabaseName = headerData.SQLDatabaseName;
                }
                ServerFQDN = headerData.FQDN;
                ConnectionStreamedPort = headerData.StreamedPort;
                AuthenticationType = headerData.AuthenticationType;
                // Newer servers send the idle timeout in seconds, for example 300 giving five
                // minutes; older servers get the default timeout.
                if (ServerCompatibilityNumber >= 2600000)
                {
                    ConnectionIdleTimeout = TimeSpan.FromSeconds(headerData.IdleTimeout);
                }
                else
                {
                    ConnectionIdleTimeout = DefaultConnectionIdleTimeout;
                }

                // Each block below follows one pattern: when the server value differs, changed is
                // set and the field takes the server value; equal values leave both alone.
                if (!AFSupport.StringCompare(_description, headerData.Description, true))
                {
                    SetBool(ref changed);
                    _description = headerData.Description;
                }
                // Changing the default database id also clears the cached database object, so it
                // no longer pairs with the old id.
                if (_defaultDatabaseID != headerData.DefaultDatabaseID)
                {
                    SetBool(ref changed);
                    _defaultDatabase = null;
                    _defaultDatabaseID = headerData.DefaultDatabaseID;
                }
                if (!AFSupport.StringCompare(_domainController, headerData.DomainController, true))
                {
                    SetBool(ref changed);
                    _domainController = headerData.DomainController;
                }
                if (!AFSupport.StringCompare(_userFolder, headerData.UserFolder, true))
                {
                    SetBool(ref changed);
                    _userFolder = headerData.UserFolder;
                }
                if (_impersonateUser != headerData.ImpersonateUser)
                {
                    SetBool(ref changed);
                    _impersonateUser = headerData.ImpersonateUser;
                }
                if (_returnPersons != headerData.ReturnPersons)
                {
                    SetBool(ref changed);
                    _returnPersons = headerData.ReturnPersons;
                }
                if (_useGlobalCatalog != headerData.UseGlobalCatalog)
                {
                    SetBool(ref changed);
                    _useGlobalCatalog = headerData.UseGlobalCatalog;
                }
                if (!AFSupport.StringCompare(_activeDirectoryAccountName, headerData.ADAccount, true))
                {
                    SetBool(ref changed);
                    _activeDirectoryAccountName = headerData.ADAccount;
                }

                // The modify marker only moves forward: with a local 40 and an incoming 42 both id
                // and date are taken, while an incoming 38 is ignored. The first accepted value
                // also seeds the refresh markers while they are unset (zero or less).
                if (headerData.LastModifyID > _lastModifyID)
                {
                    _lastModifyID = headerData.LastModifyID;
                    _lastModifyDate = headerData.LastModifyDate;
                    if (_lastRemoteRefreshID <= 0)
                    {
                        _lastRemoteRefreshID = _lastModifyID;
                        _lastRemoteRefreshTime = _lastModifyDate;      
                    }
                }

                // Security info is refreshed from the header on every update and does not affect
                // the return value.
                _securable.Security.UpdateSecurityInfo(headerData);

                if (!AFSupport.StringCompare(_fileAllowedExtensions, headerData.FileAllowedExtensions, true))
                {
                    SetBool(ref changed);
                    _fileAllowedExtensions = headerData.FileAllowedExtensions;
                }
                if (_fileMaxLength != headerData.FileMaxLength)
                {
                    SetBool(ref changed);
                    _fileMaxLength = headerData.FileMaxLength;
                }

                // Runs after the alias removal and rename above, so the collection's default
                // points at this object under its new name.
                if (needDefaultPISystemChange)
                    ParentCollection.SetDefaultPISystem(this);  // restore as default collection

                // The saved configuration is given the old name together with the updated object,
                // and only when the name changed.
                if (needCacheUpdate)
                    AFConfigSettings.Save(this, AFChangeInfoAction.Updated, false, false, null, oldName);

                // The return value is computed before finally runs, so queued events are raised
                // after every field has been updated.
                return changed;
            }
            finally
            {
                EventQueue.RaiseEventItems(eventsAlreadyInit);
            }
        }

        /// <summary>
        /// Reloads the whole system record: header through the base class, then security, plug-in
        /// collections, delivery formats, features, trusted providers and assemblies. If
        /// StartUpdateInProgress returns false, nothing is loaded and false is returned; otherwise
        /// FinishUpdateInProgress always runs.
        /// </summary>
        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool changed = false;
            if (StartUpdateInProgress())
            {
                try
                {
                    // The analysis service must be created before the base (AFObject) to allow setting the target.
                    if (SupportsReturningAnalysisServiceConfiguration())
                    {
                        // A new analysis service object replaces any earlier one on each update
                        // when the server supports returning its configuration.
                        _isAnalysisServiceLoaded = true;
                        _analysisService = new Analysis.AFAnalysisService(this);
                    }

                    changed = base.UpdateData(data, header, raiseEvents, inLoad);

                    // PISystem has no parent, thus CreateSubCollections must be called explicitly to assure that unload fully tears down
                    CreateSubCollections();

                    // If data is not a dcSystem, the cast gives null and the next line throws,
                    // though FinishUpdateInProgress still runs.
                    dcSystem dataSystem = data as dcSystem;
                    _securable.UpdateSecurityInfo(dataSystem.CollectionSecurity);
                    _currentSecurityIdentities = dataSystem.CurrentSecurityIdentities;
                    // The cached user identity string is cleared so nothing derived from the
                    // previous identities is kept.
                    _currentUserIdentityString = null;

                    // One mode, combining Full with the raise-events and in-load flags, is shared
                    // by every collection load below.
                    AFCollectionMode optimizedMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);

                    // Extended properties are created only when they already exist or the server
                    // sent at least one; otherwise the field stays null, which GetChanges and
                    // UpdateObjectAndChildren both allow for.
                    if ((_extendedProperties != null) || ((dataSystem.ExtendedProperties != null) && (dataSystem.ExtendedProperties.Length > 0)))
                    {
                        if (_extendedProperties == null)
                            _extendedProperties = new OSIsoft.AF.Asset.AFExtendedProperties(this);
                        if (_extendedProperties.Load(data, dataSystem.ExtendedProperties, optimizedMode))
                            SetBool(ref changed);
                    }

                    // The plug-in and delivery format collections are used without null checks,
                    // relying on CreateSubCollections above having built them; each load that
                    // reports a difference sets changed.
                    if (_analysisRulePlugIns.Load(data, dataSystem.AnalysisRules, optimizedMode))
                        SetBool(ref changed);

                    if (_dataReferencePlugIns.Load(data, dataSystem.DataReferences, optimizedMode))
                        SetBool(ref changed);
                    if (_timeRulePlugIns.Load(data, dataSystem.TimeRules, optimizedMode))
                        SetBool(ref changed);
                    if (_deliveryChannelPlugIns.Load(data, dataSystem.DeliveryChannels, optimizedMode))
                        SetBool(ref changed);
                    if (_deliveryFormats.Load(data, dataSystem.DeliveryFormats, optimizedMode))
                        SetBool(ref changed);

                    // _analysisService can still be null when the server does not return the
                    // configuration and none was created before.
                    _analysisService?.UpdateData(data, dataSystem.AnalysisService, raiseEvents, inLoad);

                    // Resetting the flag makes the next LoadDefaultDeliveryFormats add defaults
                    // again against the freshly loaded channel plug-ins and formats.
                    _defaultDeliveryFormatsLoaded = false;

                    // The feature map is replaced as a whole rather than edited, so a reader
                    // holding the old dictionary keeps its old contents. Names are matched
                    // ignoring case, so of two entries differing only in case the later one wins.
                    if ((dataSystem.Features != null) && (dataSystem.Features.Length > 0))
                    {
                        Dictionary<string, int> features = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                        for (int i = 0; i < dataSystem.Features.Length; i++)
                        {
#pragma warning disable CA1062 // Validate arguments of public methods
                            features[dataSystem.Features[i].Name] = dataSystem.Features[i].Value;
#pragma warning restore CA1062 // Validate arguments of public methods
                        }
                        _features = features;
                    }
                    else if (_features.Count > 0)
                    {
                        // With no features from the server, a new empty map replaces a non-empty
                        // one; this branch relies on _features not being null.
                        Dictionary<string, int> features = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                        _features = features;
                    }

                    // A null provider list from the server leaves the previous trusted providers
                    // in place.
                    if (dataSystem.TrustedProviders != null)
                        PlugInTrustedProviders = dataSystem.TrustedProviders;

                    // Assemblies are rebuilt from scratch in two passes: those with no parent
                    // first, then those with a parent. Sent as B (parent A) then A, the order
                    // becomes A on the first pass and B on the second.
                    ClearAssemblies();
                    if (dataSystem.Assemblies != null)
                    {
                        foreach (dcAssemblyHeader header2 in dataSystem.Assemblies)
                        {
                            if (header2.ParentID == Guid.Empty)
                                AddAssembly(header2);
                        }
                        foreach (dcAssemblyHeader header2 in dataSystem.Assemblies)
                        {
                            if (header2.ParentID != Guid.Empty)
                                AddAssembly(header2);
                        }
                    }
                }
                finally
                {
                    FinishUpdateInProgress();
                }
            }
            return changed;
        }

        /// <summary>
        /// Adds one delivery format for each delivery channel plug-in whose ID has no format yet.
        /// The flag is checked and set inside the lock, so with concurrent callers only the first
        /// does the work until UpdateData clears the flag.
        /// </summary>
        void LoadDefaultDeliveryFormats()
        {
            if (_deliveryFormats == null)
                CreateSubCollections();
            lock (_deliveryFormats)
            {
                if (_defaultDeliveryFormatsLoaded)
                    return;
                _defaultDeliveryFormatsLoaded = true;

                foreach (AFPlugIn plugIn in DeliveryChannelPlugIns)
                {
                    if (!_deliveryFormats.Contains(plugIn.ID))
                        AFDeliveryFormat.CreateFromDeliveryChannelPlugIn(_deliveryFormats, plugIn);
                }
            }
        }

        void ProcessSystemChanges(AFProcessChangesList.ProcessMode mode, AFCheckedOutMode checkedOutMode)
        {
            // A snapshot array is passed on rather than the live list, and no applied list is
            // collected on this path.
            AFObject[] modObjects = _modifiedObjectList.ToArray(false);
            ProcessSystemChanges(mode, checkedOutMode, modObjects, null);
        }

        // Processes the changes that are to be applied or checked in for objects owned by the PISystem.
        internal void ProcessSystemChanges(AFProcessChangesList.ProcessMode mode, AFCheckedOutMode checkedOutMode, IEnumerable<AFObject> objList, List<AFObject> appliedList)
        {
            // A null list returns after the entry trace is written but before the return trace;
            // modes other than ApplyChanges and CheckIn do no work here.
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_PROCESS_SYSTEM_CHANGES, mode, checkedOutMode );
            if (objList == null)
                return;

            if (mode == AFProcessChangesList.ProcessMode.ApplyChanges || mode == AFProcessChangesList.ProcessMode.CheckIn)
                ProcessSystemApplyCheckInChanges(mode, checkedOutMode, objList, appliedList);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_PROCESS_SYSTEM_CHANGES_RETURN);
        }

        /// <summary>
        /// Pending changes are grouped by kind: deletions into identity lists, new or dirty objects
        /// into change lists. A kind is saved as soon as either of its lists reaches
        /// MaxSaveChangedItems, and the rest is saved at the end. With a limit of 2 and three new
        /// contacts, the second contact triggers a save of two and the third goes out in the final
        /// call. The lists are passed by ref so the save methods may replace them.
        /// </summary>
        private void ProcessSystemApplyCheckInChanges(AFProcessChangesList.ProcessMode mode, AFCheckedOutMode checkedOutMode, IEnumerable<AFObject> objList, List<AFObject> appliedList)
        {
            int maxChanges = AFGlobalSettings.MaxSaveChangedItems;
            bool checkIn = (mode == AFProcessChangesList.ProcessMode.CheckIn);
            // Used only by the ObjectsCheckedOutThisThread mode to match the thread that checked
            // the object out.
            int threadID = Thread.CurrentThread.ManagedThreadId;

            List<dcContact> contactChanges = null;
            List<dcObjectIdentity> contactList = null;
            List<dcNotificationContactTemplate> templateChanges = null;
            List<dcObjectIdentity> templateList = null;
            List<dcSecurityIdentity> identityChanges = null;
            List<dcObjectIdentity> identityList = null;
            List<dcSecurityMapping> mappingChanges = null;
            List<dcObjectIdentity> mappingList = null;

            // A dirty collective is applied before any object in the list is processed.
            if (Collective != null)
            {
                if (Collective.IsDirty)
                    Collective.ApplyChanges();
            }

            foreach (AFObject obj in objList)
            {
                if (obj == null || obj.AFTransactable == null)
                    continue;

                AFCheckOutInfo checkOutInfo = obj.AFTransactable.GetCheckOutInfo(true);
                // An object is skipped when it has no checkout info, when only this session's
                // checkouts are wanted and it was checked out elsewhere, or when only this
                // thread's checkouts are wanted and another thread holds it.
                if (checkOutInfo == null || ((checkedOutMode == AFCheckedOutMode.ObjectsCheckedOutThisSession) &&
                    !checkOutInfo.IsCheckedOutThisSession) || ((checkedOutMode == AFCheckedOutMode.ObjectsCheckedOutThisThread) &&
                    (checkOutInfo.CheckedOutThreadId != threadID)))
                {
                    if (appliedList != null)
                    {
                        //Contact etc, cannot be checked out as is, but as part of composition
                        if (SupportsCompositionAutoCheckOut() && obj.IsCompositionReference())
                        {
                            // Such skipped composition references are still reported as applied
                            // even though nothing is sent for them.
                            appliedList.Add(obj);
                        }
                    }
                    continue;
                }

                dcObjectIdentity identity = null;
                // A deleted object is sent as a bare identity; one that is new as well as deleted
                // was never on the server and is dropped entirely.
                if (obj.IsDeleted)
                {
                    if (obj.AFTransactable.IsNew)
                        continue;       // do not create deleted changes for new objects
                    identity = new dcObjectIdentity(obj);
                }
                // Objects are added to the applied list before the dirty check, so clean objects
                // that passed the checkout filter are reported too.
                if (appliedList != null)
                    appliedList.Add(obj);

                // An object that is neither deleted nor dirty has nothing to send.
                if (identity == null && !obj.AFTransactable.IsDirty)
                    continue;
                if (!checkIn && checkOutInfo != null && checkOutInfo.CheckedOutClientOnly)
                {
                    if (obj.AFTransactable != null)
                        obj.AFTransactable.CheckOut();      // transition object from client only to checked out on the server
                }

                // Only contacts, contact templates, UOM databases, security identities and
                // security mappings are handled; other identities pass through the switch without
                // any action.
                switch (obj.Identity)
                {
                    case AFIdentity.Contact:
                        if (identity != null)
                        {
                            if (contactList == null)
                                contactList = new List<dcObjectIdentity>();
                            contactList.Add(identity);
                            break;
                        }
                        if (contactChanges == null)
                            contactChanges = new List<dcContact>();
                        dcContact dcContact = new dcContact();
                        obj.GetChanges(dcContact, dcContact);           // get all changes since this is new
                        contactChanges.Add(dcContact);
                        break;
                    case AFIdentity.NotificationContactTemplate:
                        if (identity != null)
                        {
                            if (templateList == null)
                                templateList = new List<dcObjectIdentity>();
                            templateList.Add(identity);
                            break;
                        }
                        if (templateChanges == null)
                            templateChanges = new List<dcNotificationContactTemplate>();
                        dcNotificationContactTemplate notificationContactTemplate = new dcNotificationContactTemplate();
                        notificationContactTemplate.Header = new dcNotificationContactTemplateHeader();
                        obj.GetChanges(notificationContactTemplate, notificationContactTemplate.Header);   // get all changes since this is new
                        templateChanges.Add(notificationContactTemplate);
                        break;
                    case AFIdentity.UOMDatabase:
                        {
                            // An unloaded UOM database is skipped, since it has no local edits to
                            // send.
                            if (!obj.AFTransactable.IsLoaded)
                                break;

                            // Apply changes for this object
                            dcUOMDatabase UOMDB = new dcUOMDatabase();
                            UOMDB.Header = new dcUOMDatabaseHeader();
                            obj.GetChanges(UOMDB, UOMDB.Header);
                            // Unlike the batched kinds, a UOM database is sent at once as a single
                            // call; on check-in the returned record is passed to
                            // UpdateAppliedList.
                            if (checkIn)
                            {
                                UOMDatabase.RemoteCheckInUOMDatabase(this, UOMDB);
                                dcUOMDatabase[] updatedObj = { UOMDB };
                                UpdateAppliedList(null, false, appliedList, updatedObj, null);
                            }
                            else
                                UOMDatabase.RemoteApplyChangesUOMDatabase(this, UOMDB);
                            break;
                        }
                    case AFIdentity.SecurityIdentity:
                        if (identity != null)
                        {
                            if (identityList == null)
                                identityList = new List<dcObjectIdentity>();
                            identityList.Add(identity);
                            break;
                        }
                        if (identityChanges == null)
                            identityChanges = new List<dcSecurityIdentity>();
                        dcSecurityIdentity dcIdentity = new dcSecurityIdentity();
                        obj.GetChanges(dcIdentity, dcIdentity);        // get all changes since this is new
                        identityChanges.Add(dcIdentity);
                        break;
                    case AFIdentity.SecurityMapping:
                        if (identity != null)
                        {
                            if (mappingList == null)
                                mappingList = new List<dcObjectIdentity>();
                            mappingList.Add(identity);
                            break;
                        }
                        if (mappingChanges == null)
                            mappingChanges = new List<dcSecurityMapping>();
                        dcSecurityMapping mapping = new dcSecurityMapping();
                        obj.GetChanges(mapping, mapping);                 // get all changes since this is new
                        mappingChanges.Add(mapping);
                        break;
                } // switch

                ////subject to any limit being reached, cache changed objects
                if (((contactChanges != null) && (contactChanges.Count >= maxChanges))
                            || ((contactList != null) && (contactList.Count >= maxChanges)))
                    SaveContacts(checkIn, appliedList, ref contactChanges, ref contactList);

                if (((templateChanges != null) && (templateChanges.Count >= maxChanges))
                    || ((templateList != null) && (templateList.Count >= maxChanges)))
                    SaveNotificationContactTemplates(checkIn, appliedList, ref templateChanges, ref templateList);

                if (((identityChanges != null) && (identityChanges.Count >= maxChanges))
                    || ((identityList != null) && (identityList.Count >= maxChanges)))
                    SaveSecurityIdentities(checkIn, appliedList, ref identityChanges, ref identityList);

                if (((mappingChanges != null) && (mappingChanges.Count >= maxChanges))
                    || ((mappingList != null) && (mappingList.Count >= maxChanges)))
                    SaveSecurityMappings(checkIn, appliedList, ref mappingChanges, ref mappingList);
            } // modObjList

            ////Don't restrict size when all input is present.
            SaveContacts(checkIn, appliedList, ref contactChanges, ref contactList);
            // These final calls run for every kind even if it gathered nothing, so any entries
            // left below the limit are saved here.
            SaveNotificationContactTemplates(checkIn, appliedList, ref templateChanges, ref templateList);
            SaveSecurityIdentities(checkIn, appliedList, ref identityChanges, ref identityList);
            SaveSecurityMappings(checkIn, appliedList, ref mappingChanges, ref mappingList);
        }

        /// <summary>
        /// Refreshes objects from the server in two stages: system-level objects are refreshed one
        /// at a time, and all others are grouped by kind and reloaded with one bulk call per kind.
        /// </summary>
        private void ProcessSystemRefreshChanges(IEnumerable<AFObject> objList)
        {
            AFTime endTime = AFTime.MaxValue;	// use to check for end of range
            var idMap = new Dictionary<AFIdentity, List<Guid>>();
            foreach (AFObject obj in objList)
            {
                if (obj == null)
                    continue;

                // Create map of object ids indexed by their identity for bulk retrieval.
                AFIdentity mapObjIdentity;
                // Related kinds are folded onto one key so they share a list: every category kind
                // goes under CategoryElement, Model under Element, and NotificationTemplate under
                // ElementTemplate.
                switch (obj.Identity)
                {
                    case AFIdentity.CategoryAnalysis:
                    case AFIdentity.CategoryAttribute:
                    case AFIdentity.CategoryElement:
                    case AFIdentity.CategoryReferenceType:
                    case AFIdentity.CategoryTable:
                    case AFIdentity.CategoryNotificationRule:
                        mapObjIdentity = AFIdentity.CategoryElement;
                        break;
                    case AFIdentity.Element:
                    case AFIdentity.Model:
                        mapObjIdentity = AFIdentity.Element;
                        break;
                    case AFIdentity.ElementTemplate:
                    case AFIdentity.NotificationTemplate:
                        mapObjIdentity = AFIdentity.ElementTemplate;
                        break;
                    default:
                        mapObjIdentity = obj.Identity;
                        break;
                }

                // A kind not listed below throws ArgumentException naming the object; because this
                // happens during the loop, objects earlier in the list may already have been
                // refreshed.
                switch (mapObjIdentity)
                {
                    // Objects directly owned by PISystem
                    case AFIdentity.System:
                        // Each directly owned kind is cast and refreshed on its own; if the cast
                        // fails, the object is skipped.
                        PISystem sys = obj as PISystem;
                        if (sys != null)
                            sys.Refresh();
                        break;
                    case AFIdentity.UOMDatabase:
                        UOMDatabase uomDB = obj as UOMDatabase;
                        if (uomDB != null)
                            uomDB.Refresh();
                        break;
                    case AFIdentity.Database:
                        AFDatabase db = obj as AFDatabase;
                        if (db != null)
                            db.Refresh(false);
                        break;
                    case AFIdentity.Collective:
                        AFCollective col = obj as AFCollective;
                        if (col != null)
                            col.Refresh();
                        break;
                    case AFIdentity.AnalysisService:
                        AFAnalysisService service = obj as AFAnalysisService;
                        if (service != null)
                            service.Refresh();
                        break;
                    case AFIdentity.PIServer:
                        PIServer piSvr = obj as PIServer;
                        if (piSvr != null)
                            piSvr.Refresh();
                        break;

                    // All objects below are loaded via Database object only, create grouping list if needed
                    case AFIdentity.Analysis:
                    case AFIdentity.AnalysisTemplate:
                    case AFIdentity.Case:
                    case AFIdentity.CategoryElement:
                    case AFIdentity.Contact:
                    case AFIdentity.Element:
                    case AFIdentity.ElementTemplate:
                    case AFIdentity.EnumerationSet:
                    case AFIdentity.Notification:
                    case AFIdentity.NotificationContactTemplate:
                    case AFIdentity.ReferenceType:
                    case AFIdentity.Table:
                    case AFIdentity.Transfer:
                    case AFIdentity.EventFrame:
                    case AFIdentity.TableConnection:
                    case AFIdentity.SecurityIdentity:
                    case AFIdentity.SecurityMapping:
                    case AFIdentity.NotificationRule:
                    case AFIdentity.NotificationRuleTemplate:
                        // Ids are collected per folded kind, creating the list the first time that
                        // kind is seen.
                        List<Guid> lst;
                        if (!idMap.TryGetValue(mapObjIdentity, out lst))
                        {
                            lst = new List<Guid>();
                            idMap.Add(mapObjIdentity, lst);
                        }
                        lst.Add(obj.ID);
                        break;
                    default:
                        throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_REFRESH_OBJTYPE, obj.FriendlyName()), "objList");
                }
            }

            // Each group is loaded with one bulk call. Most loaders receive endTime, the maximum
            // time, as the end of range, while the category, enumeration set, identity, mapping
            // and table connection loaders receive null there instead.
            foreach (var idList in idMap)
            {
                switch (idList.Key)
                {
                    case AFIdentity.Analysis:
                        AFAnalysis.LoadReferencedObjects(PISystem, idList.Value, endTime);
                        break;
                    case AFIdentity.AnalysisTemplate:
                        AFAnalysisTemplate.LoadReferencedObjects(PISystem, idList.Value, endTime);
                        break;
                    case AFIdentity.Case:
                        // Cases are the only kind whose loader gets extra arguments: two nulls and
                        // true.
                        AFCase.LoadReferencedObjects(PISystem, idList.Value, endTime, null, null, true);
                        break;
                    case AFIdentity.CategoryAnalysis:
                    case AFIdentity.CategoryAttribute:
                    case AFIdentity.CategoryElement:
                    case AFIdentity.CategoryReferenceType:
                    case AFIdentity.CategoryTable:
                    case AFIdentity.CategoryNotificationRule:
                        AFCategory.LoadReferencedObjects(PISystem, idList.Value, null);
                        break;
                    case AFIdentity.Contact:
                        // Contacts and contact templates are loaded with this object itself; the
                        // other kinds pass the PISystem property.
                        AFContact.LoadReferencedObjects(this, idList.Value, null);
                        break;
                    case AFIdentity.Element:
                    case AFIdentity.Model:
                        Asset.AFElement.LoadReferencedObjects(PISystem, idList.Value, endTime);
                        break;
                    case AFIdentity.ElementTemplate:
                    case AFIdentity.NotificationTemplate:
                        AFElementTemplate.LoadReferencedObjects(PISystem, idList.Value, endTime);
                        break;
                    case AFIdentity.EnumerationSet:
                        AFEnumerationSet.LoadReferencedObjects(PISystem, idList.Value, null);
                        break;
                    case AFIdentity.EventFrame:
                        AFEventFrame.LoadReferencedObjects(PISystem, idList.Value, endTime);
                        break;
                    case AFIdentity.Notification:
                        AFNotification.LoadReferencedObjects(PISystem, idList.Value, endTime);
                        break;
                    case AFIdentity.NotificationContactTemplate:
                        AFNotificationContactTemplate.LoadReferencedObjects(this, idList.Value);
                        break;
                    case AFIdentity.NotificationRule:
                        AFNotificationRule.LoadReferencedObjects(PISystem, idList.Value, endTime);
                        break;
                    case AFIdentity.NotificationRuleTemplate:
                        AFNotificationRuleTemplate.LoadReferencedObjects(PISystem, idList.Value, endTime);
                        break;
                    case AFIdentity.ReferenceType:
                        AFReferenceType.LoadReferencedObjects(PISystem, idList.Value, endTime);
                        break;
                    case AFIdentity.SecurityIdentity:
                        AFSecurityIdentity.LoadReferencedObjects(PISystem, idList.Value, null);
                        break;
                    case AFIdentity.SecurityMapping:
                        AFSecurityMapping.LoadReferencedObjects(PISystem, idList.Value, null);
                        break;
                    case AFIdentity.Table:
                        AFTable.LoadReferencedObjects(PISystem, idList.Value, endTime);
                        break;
                    case AFIdentity.TableConnection:
                        AFTableConnection.LoadReferencedObjects(PISystem, idList.Value, null);
                        break;
                    case AFIdentity.Transfer:
                        AFTransfer.LoadReferencedObjects(PISystem, idList.Value, endTime);
                        break;
                }
            }
        }
    }
}
