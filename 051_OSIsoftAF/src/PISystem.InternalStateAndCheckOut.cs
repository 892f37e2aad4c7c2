/*
 * Holds the PISystem's internal connection state and server feature checks, keeps track of
 * checked-out and modified objects, caches security descriptors and users, and sends check-in,
 * undo-checkout, change-search and system-edit calls to the server. Connection properties come
 * from the current collective member when there is one and otherwise from the stored settings.
 * Check-out info is loaded from the server only when first needed, under a lock on ProxyManager;
 * the same lock serializes changes to the modified-object list. On a cache miss, the ACL, SDDL and
 * user tables are reloaded from the server and searched once more. RemoteFindChangedItems turns
 * the caller's cookie into since-markers, queries the server and hands back a new cookie for the
 * next call.
 */
using OSIsoft.AF.Support;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using ServiceObject = OSIsoft.AF.Service;

namespace OSIsoft.AF
{

    /// <summary>
    /// Represents the PI Module Database which contains databases.
    /// </summary>
    public sealed partial class PISystem : AFObject, IAFSecurable, IAFTimeSource
    {
        #region Internal Properties

        /// <summary>
        /// Static form that accepts a null system. A null system makes the null-conditional chain
        /// produce null, which becomes false.
        /// </summary>
        internal static bool SupportsCompositionAutoCheckOut(PISystem system)
        {
            return system?.SupportsCompositionAutoCheckOut() ?? false;
        }

        internal bool SupportsCompositionAutoCheckOut()
        {
            // True only below a fixed compatibility threshold. For example, a server reporting
            // 209999999 supports auto check-out, while one reporting 210000000 does not.
            return this.ServerCompatibilityNumber < 210000000;
        }

        internal bool SupportsReturningAnalysisServiceConfiguration()
        {
            // Inclusive lower bound, so a compatibility number equal to 210000050 already
            // qualifies.
            return this.ServerCompatibilityNumber >= 210000050;
        }

        /// <summary>
        /// Also serves as the lock object for all check-out bookkeeping in this file, so every
        /// method that touches check-out state locks this same instance.
        /// </summary>
        internal AFProxyManager ProxyManager { get; private set; }

        internal int ServerCompatibilityNumber
        {
            // Read through ProxyManager on each access, so it always reflects the value the proxy
            // manager currently holds.
            get { return ProxyManager.ServerCompatibilityNumber; }
        }

        internal static bool SupportsInvariantTypeSerialize(PISystem system)
        {
            // A null system counts as supporting invariant serialization.
            // SupportsSystemWideFindChangedItems does the opposite and returns false for null.
            if (system == null) return true;
            return (system.ServerCompatibilityNumber >= 2500000); 
        }

        internal static bool SupportsSystemWideFindChangedItems(PISystem system)
        {
            if (system == null) return false;
            return (system.ServerCompatibilityNumber >= 2900000);
        }

        /// <summary>
        /// A null owner, or an owner with no PISystem, counts as supporting the feature and never
        /// throws.
        /// </summary>
        internal static bool CheckFeatureSupported(AFObject owner, PISystemFeatures feature, bool throwOnError = true)
        {
            PISystem system = owner?.PISystem;
            return system?.CheckFeatureSupported(feature, throwOnError) ?? true;
        }

        internal bool CheckFeatureSupported(PISystemFeatures feature, bool throwOnError = true)
        {
            // ProxyManager decides, based on throwOnError, whether an unsupported feature throws
            // or just returns false.
            return ProxyManager.CheckFeatureSupported(feature, throwOnError);
        }

        /// <summary>
        /// Reads as null when there is no collective. A set without a collective is silently
        /// ignored.
        /// </summary>
        internal Collective.AFCollectiveMember CollectiveMember
        {
            [DebuggerStepThrough]
            get { return (Collective != null) ? Collective.CurrentMember : null; }
            [DebuggerStepThrough]
            set { if (Collective != null) Collective.CurrentMember = value; }
        }

        internal bool IsConnectedToRemoteServer
        {
            [DebuggerStepThrough]
            get { return ProxyManager.IsConnected; }
        }

        internal string Host
        {
            [DebuggerStepThrough]
            get { return ((CollectiveMember != null) ? CollectiveMember.Host : _settings.Host); }
            set
            {
                // Both null and empty strings are rejected.
                if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("host");
                _settings.Host = value;
            }
        }

        internal AFConnectionProtocol ConnectionProtocol
        {
            [DebuggerStepThrough]
            get { return ((CollectiveMember != null) ? CollectiveMember.Protocol : _settings.ConnectionProtocol); }
            set { _settings.ConnectionProtocol = value; }
        }

        internal int ConnectionPort
        {
            [DebuggerStepThrough]
            get { return ((CollectiveMember != null) ? CollectiveMember.Port : _settings.ConnectionPort); }
            set { _settings.ConnectionPort = value; }
        }

        internal int ConnectionStreamedPort
        {
            [DebuggerStepThrough]
            get { return ((CollectiveMember != null) ? CollectiveMember.StreamedPort : _settings.ConnectionStreamedPort); }
            set { _settings.ConnectionStreamedPort = value; }
        }

        internal string ConnectionAccountName
        {
            [DebuggerStepThrough]
            get { return ((CollectiveMember != null) ? CollectiveMember.AccountName : _settings.ConnectionAccountName); }
            set { _settings.ConnectionAccountName = value; }
        }

        internal TimeSpan ConnectionIdleTimeout
        {
            // Unlike the other connection values, the idle timeout always comes from the stored
            // settings and never from the collective member.
            [DebuggerStepThrough]
            get { return _settings.ConnectionIdleTimeout; }
            set { _settings.ConnectionIdleTimeout = value; }
        }

        internal TimeSpan ConnectionTimeout
        {
            [DebuggerStepThrough]
            get { return ((CollectiveMember != null) ? CollectiveMember.TimeOut : _settings.ConnectionTimeout); }
            set { _settings.ConnectionTimeout = value; }
        }

        /// <summary>
        /// Specifies the preferred PI System for connection, either the Primary or the Secondary PI System.
        /// </summary>
        /// <value>The connection preference for the PI System.</value>
        internal AFConnectionPreference ConnectionPreference
        {
            get
            {
                // If no preference has been stored, the AFConnectionInfo default is returned
                // instead.
                if (_settings.ConnectionPreference.HasValue)
                    return _settings.ConnectionPreference.Value;
                return AFConnectionInfo.DefaultPreference;
            }
            set { _settings.ConnectionPreference = value; }
        }

        internal DateTime LastModifyDate
        {
            get { return this._lastModifyDate; }
        }
        #endregion

        /// <summary>
        /// Atomic try-acquire. Only the caller that flips _updateInProgress from 0 to 1 gets true;
        /// callers that lose the race get false and should not go on with the update.
        /// </summary>
        private bool StartUpdateInProgress()
        {
            return (Interlocked.CompareExchange(ref _updateInProgress, 1, 0) == 0);
        }
        private void FinishUpdateInProgress()
        {
            // Resets the flag to 0 unconditionally, releasing it no matter which caller set it.
            Interlocked.Exchange(ref _updateInProgress, 0);
        }

        #region Internal Methods

        /// <summary>
        /// Update the checked out id for an object in the modified objects list
        /// </summary>
        /// <param name="item">The item to update</param>
        /// <param name="oldId">The old id of the item</param>
        internal void UpdateModifiedCheckedOutObjectId(AFObject item, Guid oldId)
        {
            // Delegates to the modified-object list so that the entry recorded under oldId follows
            // the item to its new id.
            _modifiedObjectList.UpdateModifiedCheckedOutObjectId(item, oldId);
        }

        /// <summary>
        /// Add a newly created or edited AF object to the PISystem modified objects list.
        /// </summary>
        /// <param name="modifiedObject"></param>
        internal void AddModifiedObject(AFObject modifiedObject)
        {
            // SetDirty runs only when Add reports a new entry. Adding an object that is already
            // listed does not mark the system dirty again.
            if (_modifiedObjectList.Add(modifiedObject))
            {
                this.SetDirty(null, true, true);
            }
        }

        internal void AddModifiedCheckedOutObject(AFObject modifiedObject)
        {
            //CheckoutInfo could change if a transform object is created, so WhenCheckedOut wouldn't exist anymore.
            //The whole modifiedObjectList is cloned when system is serialized, locking while this happens so to ensure only 1 serialization of the modifiedObjectList happens when an item is checked out.
            lock(ProxyManager)
            {
                // Check-out info is loaded before the object is added, so the list already holds
                // the server's check-out state. Both steps run under one ProxyManager lock, which
                // keeps a serialization of the list from seeing a half-finished add.
                LoadCheckOutInfo();
                if (_modifiedObjectList.AddModifiedCheckedOutObject(modifiedObject))
                {
                    this.SetDirty(null, true, true);
                }
            }
        }

        /// <summary>
        /// Remove a newly created or edited AF object from the PISystem modified objects list.
        /// </summary>
        /// <param name="modifiedObject"></param>
        internal void RemoveModifiedObject(AFObject modifiedObject)
        {
            // ClearDirty is called only when Remove reports that the object was actually in the
            // list.
            if (_modifiedObjectList.Remove(modifiedObject))
            {
                ClearDirty();
            }
        }
        internal void RemoveModifiedCheckedOutObject(AFObject modifiedObject)
        {
            //CheckOutInfo must be loaded for this to be necessary, so if checkOutInfo isn't loaded yet, don't bother loading it.
            //Calling LoadCheckOutInfo would overwrite the forced RemoveCheckedOutItem performed by AFTransactable.UndoCheckOut.

            if (_modifiedObjectList.RemoveModifiedCheckedOutObject(modifiedObject))
            {
                ClearDirty();
            }
        }

        /// <summary>
        /// Add a checked out AF object to the PISystem modified objects list.
        /// </summary>
        /// <param name="item"></param>
        internal void AddCheckedOutItem(AFObject item)
        {
            // A null item is ignored without loading check-out info.
            if (item == null)
                return;

            lock (this.ProxyManager)
            {
                // Loading first means the item is merged into the server's current check-out state
                // rather than into an empty one.
                LoadCheckOutInfo();
                _modifiedObjectList.AddCheckedOutItem(item);
            }
        }

        internal void RemoveCheckedOutItem(AFObject item)
        {
            // Takes no lock and does not load check-out info, unlike AddCheckedOutItem.
            _modifiedObjectList.RemoveCheckedOutItem(item);
        }

        internal IList<ServiceObject.dcCheckOutInfo> FindCheckedOutItemsInfo(AFCheckedOutMode mode)
        {
            lock (ProxyManager)
            {
                // Check-out info is loaded if needed and then filtered by mode under a single
                // lock, so the result is consistent with one load.
                LoadCheckOutInfo();
                return _modifiedObjectList.FindCheckedOutItemsInfo(mode);
            }
        }

        internal void LoadCheckOutInfo()
        {
            // Loads the server's check-out info at most once; later calls return at once while the
            // list reports it as loaded. Monitor locks are re-entrant, so callers that already
            // hold ProxyManager can call this.
            lock (ProxyManager)
            {
                //If checkoutinfo was loaded already, we don't need to load it again.
                if (_modifiedObjectList.IsCheckOutInfoLoaded)
                    return;

                // Refresh the collection without calling the actions to avoid deleting the objects.
                this.UpdateCheckOutInfo(AFDatabase.UpdateAction.None);
            }
        }

        /// <summary>
        /// This method refreshes the checked out objects info stored in the _checkOutInfo hash, accounting for the specified update performed by the specified database object.
        /// </summary>
        /// <param name="action"></param>
        internal void UpdateCheckOutInfo(AFDatabase.UpdateAction action)
        {
            ServiceObject.dcCheckOutInfo[] checkOutList;
            // Fetching the server list and applying it happen under the same ProxyManager lock, so
            // no other check-out change can slip in between.
            lock (this.ProxyManager)
            {
                using (AFSerialProxy proxy = this.GetProxy(false))
                {
                    // The proxy is disposed as soon as the list has been fetched, before the local
                    // list is updated.
                    checkOutList = proxy.GetCheckOutInfo(null, false, true);
                }
                _modifiedObjectList.UpdateCheckOutInfo(this, action, checkOutList);
            }
        }

        internal AFPlugInAssemblyInfo GetPlugInAssemblyInfo(Guid assemblyID)
        {
            lock (assemblyInfoList)
            {
                AFPlugInAssemblyInfo assemblyInfo;
                // Returns null when the id is unknown.
                if (assemblyInfoList.TryGetValue(assemblyID, out assemblyInfo))
                    return assemblyInfo;

                return null;
            }
        }

        /// <summary>
        /// Case-insensitive match on the file name first, then on the directory among that
        /// assembly's support assemblies. The first match wins, and AFPlugIn.SupportAssembly.Empty
        /// is returned when nothing matches.
        /// </summary>
        internal AFPlugIn.SupportAssembly GetPlugInAssemblyInfo(string fileName, string dirName)
        {
            lock (assemblyInfoList)
            {
                foreach (AFPlugInAssemblyInfo assemblyInfo in assemblyInfoList.Values)
                {
                    if (AFSupport.StringCompare(fileName, assemblyInfo.FileName, true))
                    {
                        foreach (AFPlugIn.SupportAssembly saInfo in assemblyInfo.SupportAssemblies)
                        {
                            if (AFSupport.StringCompare(dirName, saInfo.Directory, true))
                                return saInfo;
                        }
                    }
                }

                return AFPlugIn.SupportAssembly.Empty;
            }
        }

        private void AddAssembly(ServiceObject.dcAssemblyHeader typedHeader)
        {
            lock (assemblyInfoList)
            {
                AFPlugInAssemblyInfo parent;
                // An empty ParentID marks a top-level assembly. It is created or updated in
                // assemblyInfoList and then, at the end, also added as a support assembly of
                // itself.
                if (typedHeader.ParentID == System.Guid.Empty)
                {
                    parent = GetPlugInAssemblyInfo(typedHeader.ID);
                    if (parent == null)
                    {
                        parent = new AFPlugInAssemblyInfo(typedHeader);
                        assemblyInfoList.Add(typedHeader.ID, parent);
                    }
                    else
                        parent.UpdateAssembly(typedHeader);
                }
                else
                    parent = (GetPlugInAssemblyInfo(typedHeader.ParentID));

                // GetPlugInAssemblyInfo takes the same lock again, which is allowed because the
                // lock is re-entrant.
                if (parent != null)
                    parent.AddSupportAssembly(typedHeader);
            }
        }

        private void RemoveAssembly(Guid assemblyID)
        {
            lock (assemblyInfoList)
                assemblyInfoList.Remove(assemblyID);
        }

        private void RemoveSupportAssembly(Guid assemblyID, Guid supportAssemblyID)
        {
            lock (assemblyInfoList)
            {
                // Nothing happens if the owning assembly is unknown.
                AFPlugInAssemblyInfo assemblyInfo = GetPlugInAssemblyInfo(assemblyID);
                if(assemblyInfo != null)
                    assemblyInfo.RemoveSupportAssembly(supportAssemblyID);
            }
        }

        private void ClearAssemblies()
        {
            lock (assemblyInfoList)
                assemblyInfoList.Clear();
        }

        internal string GetACL(long id)
        {
            // For an id that is not found, this yields the ACL of EmptyACLTableItem rather than
            // throwing.
            return GetACLTableItem(id).ACL;
        }

        internal AFSecurityRights GetOwnerRights(long id)
        {
            return GetACLTableItem(id).OwnerRights;
        }

        private ACLTableItem GetACLTableItem(long id)
        {
            lock (_aclTable)
            {
                ACLTableItem aclTableItem;
                // On a cache miss the whole ACL table is reloaded from the server and searched
                // once more; if the id is still missing, EmptyACLTableItem is returned. Each miss
                // triggers a reload, so repeatedly asking for an unknown id reaches the server
                // every time.
                if (!_aclTable.TryGetValue(id, out aclTableItem))
                {
                    ReloadACLTable();
                    if (!_aclTable.TryGetValue(id, out aclTableItem))
                        aclTableItem = EmptyACLTableItem;
                }
                return aclTableItem;
            }
        }

        /// <summary>
        /// Gets the SDDL stored for a SDID if it exists.
        /// </summary>
        internal string GetSDDL(long id)
        {
            // Uses the _aclTable lock, which also guards _sddlTable, so ACL and SDDL reloads never
            // overlap.
            lock (_aclTable)
            {
                string sddl;
                // _sddlTable is created on first use. While it is still null, the reload branch
                // runs and allocates it, so the second lookup always has a table to read.
                if (_sddlTable == null || !_sddlTable.TryGetValue(id, out sddl))
                {
                    ReloadSDDLTable();
                    if (!_sddlTable.TryGetValue(id, out sddl))
                    {
                        // An id that is still missing after the reload yields an empty string.
                        sddl = string.Empty;
                    }
                }
                return sddl;
            }
        }

        internal string GetUserName(int userId)
        {
            // When owner security is not supported, every id maps to an empty name and no server
            // call is made.
            if (!this.CheckFeatureSupported(PISystemFeatures.OwnerSecurity, false)) return string.Empty;

            // Negative ids are answered from CurrentUserName, never as null, without using the
            // table.
            if (userId < 0)
            {
                return AFObject.NonNullString(this.CurrentUserName);
            }

            lock (_userTable)
            {
                UserTableItem userTableItem;
                if (!_userTable.TryGetValue(userId, out userTableItem))
                {
                    ReloadUserTable();
                    if (!_userTable.TryGetValue(userId, out userTableItem))
                        userTableItem = EmptyUserTableItem;
                }
                return AFObject.NonNullString(userTableItem.UserName);
            }
        }

        internal int GetUserId(string userName)
        {
            // Returns 0 for a null or empty name, for servers without owner security, and for
            // names that are not found. Names are matched case-insensitively by a linear scan of
            // the cached table.
            if (string.IsNullOrEmpty(userName)) return 0;
            if (!this.CheckFeatureSupported(PISystemFeatures.OwnerSecurity, false)) return 0;

            lock (_userTable)
            {
                foreach (KeyValuePair<int, UserTableItem> pair in _userTable)
                {
                    if (string.Equals(userName, pair.Value.UserName, StringComparison.OrdinalIgnoreCase))
                    {
                        return pair.Key;
                    }
                }

                // Names already in _unknownUsers skip the reload, so a name that failed once does
                // not cause another server round trip for as long as it stays in that set.
                if (!_unknownUsers.Contains(userName))
                {
                    ReloadUserTable();
                    foreach (KeyValuePair<int, UserTableItem> pair in _userTable)
                    {
                        if (string.Equals(userName, pair.Value.UserName, StringComparison.OrdinalIgnoreCase))
                        {
                            return pair.Key;
                        }
                    }

                    // If not found put in negative cache to prevent constant reload
                    _unknownUsers.Add(userName);
                }
            }

            return 0;
        }

        internal Guid GetUserDisplayUOMGroupId(string userName)
        {
            // Same cache-then-reload lookup as GetUserId, but without a negative cache, so every
            // miss reloads the user table. Returns Guid.Empty when the name is not found or UOM
            // groups are unsupported.
            if (string.IsNullOrEmpty(userName)) return Guid.Empty;
            if (!this.CheckFeatureSupported(PISystemFeatures.UomGroup, false)) return Guid.Empty;

            lock (_userTable)
            {
                foreach (UserTableItem item in _userTable.Values)
                {
                    if (string.Equals(userName, item.UserName, StringComparison.OrdinalIgnoreCase))
                        return item.DisplayGroupId;
                }

                ReloadUserTable();
                foreach (UserTableItem item in _userTable.Values)
                {
                    if (string.Equals(userName, item.UserName, StringComparison.OrdinalIgnoreCase))
                        return item.DisplayGroupId;
                }
            }

            return Guid.Empty;
        }

        internal void UpdateUserDisplayUOMGroups()
        {
            // Forces a fresh user table, so later lookups see the server's current display groups.
            ReloadUserTable();
        }

        internal string GetSDDLFromACL(string acl)
        {
            lock (_aclTable)
            {
                // Returns the SDDL for the first cached ACL that equals acl, ignoring case. The
                // ACL table itself is not reloaded here, so an ACL that is not yet cached yields
                // an empty string.
                foreach (KeyValuePair<long, ACLTableItem> pair in _aclTable)
                {
                    if (string.Equals(acl, pair.Value.ACL, StringComparison.OrdinalIgnoreCase))
                    {
                        // Ensures that the SDDL table is loaded if necessary
                        return GetSDDL(pair.Key);
                    }
                }
            }

            return string.Empty;
        }

        internal long GetSecurityIdFromString(string key, bool isSDDLFormat)
        {
            // If SDDL is passed in and the server is at or above this compatibility level, SDID=0 so data will use default ACL.
            if (isSDDLFormat && this.ServerCompatibilityNumber >= 2700000)
                return 0;

            lock (_aclTable)
            {
                // Two passes. The first searches the cached table as it is; the second reloads it
                // from the server and searches again. 0 is returned when neither pass finds the
                // key.
                for (int maxTries = 0; maxTries < 2; maxTries++)
                {
                    if (isSDDLFormat)
                    {
                        if (maxTries > 0) ReloadSDDLTable();
                        // If the SDDL table has never been loaded, the first pass is skipped and
                        // the loop goes straight to the reload pass.
                        if (_sddlTable == null) continue;
                        foreach (KeyValuePair<long, string> pair in _sddlTable)
                        {
                            if (string.Equals(key, pair.Value, StringComparison.OrdinalIgnoreCase)) return pair.Key;
                        }
                    }
                    else
                    {
                        if (maxTries > 0) ReloadACLTable();
                        foreach (KeyValuePair<long, ACLTableItem> pair in _aclTable)
                        {
                            if (string.Equals(key, pair.Value.ACL, StringComparison.OrdinalIgnoreCase))
                                return pair.Key;
                        }
                    }
                }

                return 0;
            }
        }

        internal void ClearSecurityCache()
        {
            lock (_aclTable)
            {
                // Both security tables and the rights cache are emptied, so the next lookup of
                // each refetches from the server.
                _aclTable.Clear();
                if (_sddlTable != null)
                    _sddlTable.Clear();
                this.ClearSecurityRightsCache();

                // The identities collection is held by a weak reference. Its update stamp is reset
                // only if it is still alive; otherwise there is nothing to reset.
                AFSecurityIdentities identities = AFWeakReference<AFSecurityIdentities>.GetTarget(_securityIdentities, false);
                if (identities != null)
                {
                    identities.ResetLastCollUpdate();
                }
            }
        }

        // Warning: This method must be called under a lock
        private void ReloadACLTable()
        {
            // Pages through the server's security descriptors: each page asks for
            // CollectionPageSize entries starting at startIndex, and a null or short page ends the
            // loop. For example, with a page size of 1000 and 2500 descriptors, pages start at 0,
            // 1000 and 2000, and the third returns 500 entries, which stops the loop.
            _aclTable.Clear();

            int pageSize = AFGlobalSettings.CollectionPageSize;
            int startIndex = 0;
            
            using (var proxy = this.GetProxy(false))
            {
                while (true)
                {
                    ServiceObject.dcSecurityDescriptor[] sdList;
                    // Servers with security identity support are read through the ACL collection;
                    // the others through the SD collection.
                    if (Supports(PISystemFeatures.SecurityIdentity))
                    {
                        sdList = proxy.GetACLCollection(startIndex, pageSize);
                    }
                    else
                    {
                        sdList = proxy.GetSDCollection(startIndex, pageSize);
                    }

                    if (sdList == null)
                    {
                        break;
                    }

                    foreach (ServiceObject.dcSecurityDescriptor item in sdList)
                    {
                        _aclTable.Add(item.ID, new ACLTableItem(item.SecurityDescriptor, item.OwnerSecurityRights));
                    }

                    // A page exactly as long as pageSize triggers one more request, which may come
                    // back empty or null and then ends the loop.
                    if (sdList.Length < pageSize)
                    {
                        break;
                    }

                    startIndex += pageSize;
                }
            }
        }

        // Warning: This method must be called under a lock
        private void ReloadSDDLTable()
        {
            // Same paging as ReloadACLTable, but it always uses the SD collection and stores the
            // raw descriptor strings.
            if (_sddlTable == null)
                _sddlTable = new Dictionary<long, string>();
            _sddlTable.Clear();

            int pageSize = AFGlobalSettings.CollectionPageSize;
            int startIndex = 0;
            
            using (var proxy = this.GetProxy(false))
            {
                while (true)
                {
                    ServiceObject.dcSecurityDescriptor[] sdList = proxy.GetSDCollection(startIndex, pageSize);
                    if (sdList == null)
                    {
                        break;
                    }

                    foreach (ServiceObject.dcSecurityDescriptor item in sdList)
                    {
                        _sddlTable.Add(item.ID, item.SecurityDescriptor);
                    }

                    if (sdList.Length < pageSize)
                    {
                        break;
                    }

                    startIndex += pageSize;
                }
            }
        }

        // Warning: This method must be called under a lock
        private void ReloadUserTable()
        {
            // Without owner security support the table is left untouched. Otherwise it is cleared
            // and refilled from one unpaged server call.
            if (this.CheckFeatureSupported(PISystemFeatures.OwnerSecurity, false))
            {
                _userTable.Clear();

                using (var proxy = this.GetProxy(false))
                {
                    foreach (ServiceObject.dcUser user in proxy.GetUserTable())
                    {
                        _userTable.Add(user.Id, new UserTableItem(user));
                    }
                }
            }
        }

        internal void RemoteCheckInList(IList<AFObject> checkInList)
        {
            // Checks in a batch of AFObjects with one server call, then has each object process
            // the check-in using the modify date the server returns.
            if (checkInList == null || checkInList.Count == 0)
                return;

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectList(checkInList, Properties.NonTranslatable.ETW_PISYSTEM_CHECKINLIST);

            // Create a list of dcIdentity objects and a parallel list of results.            
            var proxyList = new ServiceObject.dcObjectIdentity [checkInList.Count];
            bool inUOMDatabase;
            DateTime modifyDate;

            // proxyList stays parallel to checkInList, and skipped items leave a null slot at the
            // same index. An item is skipped when it has no transactable, when its check-out
            // exists only on the client, or when it is both new and deleted.
            for (int i = 0; i < checkInList.Count; i++)
            {
                AFObject item = checkInList[i];
                if (item != null && item.AFTransactable != null)
                {
                    var cks = item.AFTransactable.CheckOutInfo;
                    if (cks == null || !cks.CheckedOutClientOnly)
                    {
                        if (!item.IsDeleted || !item.AFTransactable.IsNew)
                        {
                            proxyList[i] = new ServiceObject.dcObjectIdentity(item);
                        }
                    }
                }
            }

            // configure overall result data
            using (AFSerialProxy proxy = this.GetProxy(false))
            {
                // The proxy reports whether any checked-in change touched the UOM database; if so,
                // the local UOM database is refreshed.
                inUOMDatabase = proxy.CheckIn(proxyList, out modifyDate);
            }

            if (inUOMDatabase)
                this.UOMDatabase.Refresh();

            // Every non-null item with a transactable is updated, including items that were left
            // out of the server call.
            foreach (AFObject item in checkInList)
            {
                if (item != null && item.AFTransactable != null)
                {
                    item.UpdateChangedItem(Support.AFProcessChangesList.ProcessMode.CheckIn, modifyDate);
                }
            }
        }

        /// <summary>
        /// Checks in by server check-out records instead of local objects. It does not update local
        /// objects; it returns the server's modify date, or DateTime.MinValue for a null or empty
        /// list.
        /// </summary>
        internal DateTime RemoteCheckInList(IList<ServiceObject.dcCheckOutInfo> checkInList)
        {
            if (checkInList == null || checkInList.Count == 0)
                return DateTime.MinValue;

            // Create a list of dcIdentity objects and a parallel list of results.            
            var proxyList = new ServiceObject.dcObjectIdentity[checkInList.Count];
            bool inUOMDatabase;
            DateTime modifyDate;

            for (int i = 0; i < checkInList.Count; i++)
            {
                ServiceObject.dcCheckOutInfo item = checkInList[i];
                if (item != null)
                {
                    // Each record's identity, id, name and version are copied into the identity
                    // the server expects. Null records leave a null slot.
                    proxyList[i] = new ServiceObject.dcObjectIdentity((ServiceObject.dcTopObjects)item.Identity, item.ID, item.Name, item.VersionID);
                }
            }

            // configure overall result data
            using (AFSerialProxy proxy = this.GetProxy(false))
            {
                inUOMDatabase = proxy.CheckIn(proxyList, out modifyDate);
            }

            if (inUOMDatabase)
                this.UOMDatabase.Refresh();

            return modifyDate;
        }

        internal void RemoteUndoCheckOut(AFIdentity identity, Guid id, string objectName, bool force, bool processChangedObjects)
        {
            // The server undo happens first. Only when processChangedObjects is set is the locally
            // cached object, if one is found, told to apply the undo.
            using (AFSerialProxy proxy = this.GetProxy(false))
            {
                proxy.UndoCheckOut(identity, id, objectName, force);
            }
            if (processChangedObjects)
            {
                Manager.FindObject(this, identity, id)?.AfterUndoCheckOut(false, false, force, null);
            }
        }

        /// <summary>
        /// Turns the cookie into since-markers, queries the server through
        /// RemoteFindChangedItemsInternal and builds the next cookie. nextCookie is set before any
        /// change list is returned, including the null returns.
        /// </summary>
        internal static IList<AFChangeInfo> RemoteFindChangedItems(PISystem system, AFObject parent, AFIdentity identity, bool searchSandbox, int maxCount, DateTime lastRemoteRefreshTime, DateTime lastModifyTime, long lastModifyID, object cookie, out object nextCookie, bool fullSearch = false, bool cookieOnly = false)
        {
            ServiceObject.dcObjectChange[] dcChanges = null;
            nextCookie = cookie;

            DateTime sinceDate;
            long sinceID;
            long sinceSandboxID = -1;
            IList<object> dbCookies = null;
            object[] uncommittedChanges = null;

            if (cookie == null)
            {
                // First call with no cookie: start from the caller's last modify time and id. A
                // zero id becomes -1, and an unset time falls back to lastRemoteRefreshTime.
                sinceDate = lastModifyTime;
                sinceID = lastModifyID;
                // sinceID can be zero after the server is upgraded.  Use -1 to mark the sinceID as invalid.
                if (sinceID == 0)
                    sinceID = -1;
                if (sinceDate <= DateTime.MinValue)
                    sinceDate = lastRemoteRefreshTime;
            }
            else
            {
                // See more about the return value of this method inside the body of RemoteFindChangedItemsInternal.
                if (cookie is AFTime)
                {
                    // A time-only cookie (AFTime or DateTime) gives a since-date with an invalid
                    // id of -1. A long cookie gives an id paired with the caller's lastModifyTime.
                    sinceDate = ((AFTime)cookie).UtcTime;
                    sinceID = -1;
                }
                else if (cookie is DateTime)
                {
                    sinceDate = (DateTime)cookie;
                    sinceID = -1;
                }
                else if (cookie is long)
                {
                    sinceID = (long)cookie;
                    sinceDate = lastModifyTime;
                }
                else if (cookie is object[])
                {
                    // Array cookie layout, matching the one built below: [0] last update id, [1]
                    // last update time, [2] sandbox id, [3] collective member id, [4] uncommitted
                    // changes, [5] database cookies. Only [0] is required, and missing or mistyped
                    // later slots fall back to defaults. For example, { 42L } resolves to sinceID
                    // 42, sinceDate lastModifyTime and sinceSandboxID -1.
                    object[] lastCookie = cookie as object[];
                    if (lastCookie.Length > 0 && lastCookie[0] is long)
                    {
                        sinceID = (long)lastCookie[0];
                        if (lastCookie.Length > 1 && lastCookie[1] is DateTime)
                            sinceDate = (DateTime)lastCookie[1];
                        else
                            sinceDate = lastModifyTime;
                        if (lastCookie.Length > 2 && lastCookie[2] is long)
                            sinceSandboxID = (long)lastCookie[2];

                        // Check if we switch to another server of the collective.  Now in that case we must not
                        // use the sinceSandboxID since the sandbox ids were inconsistent.
                        if (system.CollectiveMember != null && sinceSandboxID > 0 && lastCookie.Length > 3 && lastCookie[3] is Guid)
                        {
                            // A cookie from a different collective member drops the sandbox id to
                            // -1, so the server does not compare sandbox ids taken from another
                            // member.
                            Guid id = (Guid)lastCookie[3];
                            if (system.CollectiveMember.ID != id)
                                sinceSandboxID = -1;
                        }

                        if (lastCookie.Length > 4 && lastCookie[4] is object[])
                            uncommittedChanges = (object[])lastCookie[4];
                        else if (lastCookie.Length > 4 && lastCookie[4] is long[])
                        {
                            // A long[] in slot 4 is copied into an object[], so the rest of the
                            // code handles only one shape.
                            long[] tmp = (long[])lastCookie[4];
                            uncommittedChanges = new object[tmp.Length];
                            if (tmp.Length > 0)
                                tmp.CopyTo(uncommittedChanges, 0);
                        }

                        if (lastCookie.Length > 5 && lastCookie[5] is IList<object>)
                        {
                            dbCookies = (IList<object>)lastCookie[5];
                        }
                    }
                    else
                    {
                        // An array whose first slot is not a long is rejected, as is any other
                        // cookie type below.
                        throw new ArgumentException(Properties.Resources.ERR_INVALID_COOKIE, "cookie");
                    }
                }
                else
                {
                    throw new ArgumentException(Properties.Resources.ERR_INVALID_COOKIE, "cookie");
                }
            }

            // uncommittedChanges and dbCookies are passed by ref, so the server's updated versions
            // end up in the next cookie.
            dcChanges = RemoteFindChangedItemsInternal(system, parent, identity, searchSandbox, maxCount, sinceID, sinceDate, sinceSandboxID, ref uncommittedChanges, out long lastUpdateID, out DateTime lastUpdateTime, out long lastSandboxUpdateID, ref dbCookies, fullSearch, cookieOnly);

            // The new cookie should contain lastUpdateID, lastUpdateTime, sinceSandboxID, CollectiveMember.ID, uncommittedChanges and dbCookies
            // The CollectiveMember.ID is not used in general, but if a Collective switch happens, the sinceSandboxID cannot be used.
            nextCookie = new object[] { lastUpdateID, lastUpdateTime, lastSandboxUpdateID, system.CollectiveMember?.ID, uncommittedChanges, dbCookies };

            // A cookieOnly call returns null once the cookie has been refreshed, and so does a
            // null result from the server.
            if (cookieOnly || dcChanges == null)
                return null;

            // We match object's [ID] with changes's [DatabaseID]. 
            // For database itself, we just use the database object. 
            var databaseObject = parent as AFDatabase;
            var changes = new List<AFChangeInfo>(dcChanges.Length);
            // reset limits the database cache reset to at most once per call, however many changes
            // refer to unknown databases.
            bool reset = false;
            foreach (ServiceObject.dcObjectChange dcChange in dcChanges)
            {
                AFDatabase database;
                if (databaseObject == null)
                {
                    // Changes to databases themselves, and changes read with a null system, are
                    // given a null database.
                    if (dcChange.Identity != AFIdentity.Database)
                    {
                        if (system != null)
                        {
                            database = system.Databases[dcChange.DatabaseID];					            
                            if ((database == null) && !reset)
                            {
                                // This may occur when the database cache isn't current
                                system.Databases.LastCollUpdate.Reset();
                                reset = true;
                                // The lookup is retried after the collection stamp is reset. It
                                // may still come back null, and the change is then recorded
                                // without a database.
                                database = system.Databases[dcChange.DatabaseID];
                            }
                        }
                        else
                        {
                            database = null;
                        }
                    }
                    else
                    {
                        database = null;
                    }
                }
                else
                {
                    // When the parent is a database, every change is attributed to it without a
                    // lookup.
                    database = databaseObject;
                }
                changes.Add(new AFChangeInfo(database, dcChange));
            }
            return changes;
        }

        private static ServiceObject.dcObjectChange[] RemoteFindChangedItemsInternal(PISystem system, AFObject parent, AFIdentity findType,
                                                bool searchSandBox, int maxCount, long sinceID, DateTime sinceDate, long sinceSandboxID,
                                                ref object[] uncommittedChanges, 
                                                out long lastUpdateID, out DateTime lastUpdateTime, out long lastSandboxUpdateID, 
                                                ref IList<object> dbCookies,
                                                bool fullSearch = false, bool cookieOnly = false, bool systemRefresh = false)
                                                
        {
            // The fullSearch is to ensure that we search all changes including the ones that are created and later deleted.
            // The cookieOnly is to reload the dbCookies and thus the above flag fullSearch can be considered true.
            IEnumerable<AFDatabase> loadedObjects;
            // Only full or cookie-only searches load the database collection and pass the loaded
            // databases to the server call; normal searches pass null.
            if (fullSearch || cookieOnly)
            {
                system.Databases.LoadIfNeeded();
                loadedObjects = system.Databases.GetLoadedObjectsEnumerable();
            }
            else
            {
                loadedObjects = null;
            }

            // The object[] of uncommitted change ids is copied into a long[] for the proxy, which
            // may replace it. The result is then copied back into object[] form, using a shared
            // empty array when nothing remains.
            long[] uncommittedChangesArray = (uncommittedChanges != null && uncommittedChanges.Length > 0) ? new long[uncommittedChanges.Length] : _emptyLongArray;
            if (uncommittedChangesArray.Length != 0)
                uncommittedChanges.CopyTo(uncommittedChangesArray, 0);
            ServiceObject.dcObjectChange[] changedItems;
            bool databaseChanged;

            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                changedItems = proxy.FindChangesRID(parent, findType, searchSandBox, maxCount, sinceID, sinceDate, sinceSandboxID, out lastUpdateID,
                                                    out lastUpdateTime, out lastSandboxUpdateID, out databaseChanged, ref uncommittedChangesArray, ref dbCookies, 
                                                    loadedObjects, fullSearch, cookieOnly, systemRefresh);
            }

            if (uncommittedChangesArray != null && uncommittedChangesArray.Length > 0)
            {
                uncommittedChanges = new object[uncommittedChangesArray.Length];
                uncommittedChangesArray.CopyTo(uncommittedChanges, 0);
            }
            else
            {
                uncommittedChanges = _emptyObjectArray;
            }

            // When the server reports a database-level change, the databases collection stamp is
            // reset so it is refetched on the next access.
            if (databaseChanged)
                ((AFDatabases)system.Databases).LastCollUpdate.Reset();

            return changedItems;
        }

        internal void SwitchToPrimary()
        {
            // Does nothing without a collective or a current member, or when the current member is
            // already primary.
            if (this.Collective != null
                && CollectiveMember != null
                && CollectiveMember.ServerRole != OSIsoft.AF.Collective.AFServerRole.Primary)
            {
                Collective.AFCollectiveMember currentMember = CollectiveMember;

                if (AFETWTrace.IsServerEnabled)
                    AFETWTrace.Write(Properties.NonTranslatable.ETW_SWITCH_TO_PRIMARY, new Object[] { currentMember });

                try
                {
                    Collective.SwitchMember(AFConnectionPreference.RequirePrimary);
                }
                catch (Exception exception)
                {
                    // Make sure we are connected to the previous member on error.
                    currentMember.Connect();
                    // The original failure is kept as the inner exception after reconnecting to
                    // the previous member.
                    throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_SWITCH_TO_PRIMARY, exception);
                }
            }
        }

        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            // alreadyCheckedOut simply echoes checkOut. The system data is fetched fresh and
            // applied, and false is returned if the server sent nothing.
            alreadyCheckedOut = checkOut;
            ServiceObject.dcSystem dataObject;
            using (AFSerialProxy proxy = this.GetProxy(false))
            {
                dataObject = proxy.GetSystem();
            }
            return (dataObject != null) && this.UpdateData(dataObject, dataObject.Header, raiseEvents, inLoad);
        }

        internal override void RemoteCheckIn()
        {
            RemoteCheckInWithModifyDate();
        }

        internal DateTime RemoteCheckInWithModifyDate()
        {
            // Checkin never fails, so data does not need to reloaded by the client.
            // When there is no data update, the server returns DateTime.MinValue
            DateTime modifyDate;
            using (AFSerialProxy proxy = this.GetProxy(false))
            {
                modifyDate = proxy.CheckInSystem();
            }
            // Local state is updated with the server's date even when that date is
            // DateTime.MinValue because nothing changed.
            this.UpdateChangedItem(Support.AFProcessChangesList.ProcessMode.CheckIn, modifyDate);

            return modifyDate;
        }

        private void RemoteSetSystemName(string newName)
        {
            // Each system edit below follows one pattern: fetch the server's current copy through
            // a primary proxy, change one field, clear the ACL, apply, then process local changes
            // with the returned date.
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(Properties.NonTranslatable.ETW_SET_NAME_SYSTEM, new Object[] { newName });

            DateTime modifyDate;
            using (var proxy = this.GetPrimaryProxyForEditOperation("RemoteSetSystemName"))
            {
                var system = proxy.GetSystem();
                system.Header.Name = newName;
                // AccessControlList is cleared on the copy that is sent back, as in the other
                // system edits in this file.
                system.Header.AccessControlList = null;

                modifyDate = proxy.ApplyChangesSystem(system);
            }

            this.UpdateChangedItem(Support.AFProcessChangesList.ProcessMode.ApplyChanges, modifyDate);
        }

        private void RemoteSetSystemDescription(string newDescription)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(Properties.NonTranslatable.ETW_SET_DESCRIPTION_SYSTEM, new Object[] { newDescription });

            DateTime modifyDate;
            using (var proxy = this.GetPrimaryProxyForEditOperation("RemoteSetSystemDescription"))
            {
                var system = proxy.GetSystem();
                // Only the description differs from the copy just fetched, so other server fields
                // are sent back as the server returned them.
                system.Header.Description = newDescription;
                system.Header.AccessControlList = null;

                modifyDate = proxy.ApplyChangesSystem(system);
            }

            this.UpdateChangedItem(Support.AFProcessChangesList.ProcessMode.ApplyChanges, modifyDate);
        }

        private void RemoteSetDefaultDatabase(AFDatabase database)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(Properties.NonTranslatable.ETW_SET_DEFAULT_DATABASE, new Object[] { AFETWTrace.Format(database) });

            DateTime modifyDate;
            using (var proxy = this.GetPrimaryProxyForEditOperation("RemoteSetDefaultDatabase"))
            {
                var system = proxy.GetSystem();
                // A null database clears the default by sending Guid.Empty.
                system.Header.DefaultDatabaseID = (database != null) ? database.ID : Guid.Empty;
                system.Header.AccessControlList = null;

                modifyDate = proxy.ApplyChangesSystem(system);
            }

            this.UpdateChangedItem(Support.AFProcessChangesList.ProcessMode.ApplyChanges, modifyDate);
        }

        internal void RemoteSetExtendedProperties()
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(Properties.NonTranslatable.ETW_SET_EXTENDED_PROPERTIES);

            DateTime modifyDate;
            using (var proxy = this.GetPrimaryProxyForEditOperation("RemoteSetExtendedProperties"))
            {
                var system = proxy.GetSystem();
                // The server copy's extended properties are discarded before local ones are
                // written in.
                system.ExtendedProperties = null;

                // The local extended-property collection is created on demand, so the first edit
                // works even if it was never read.
                if (_extendedProperties == null)
                    _extendedProperties = new AFExtendedProperties(this);

                _extendedProperties.GetChanges(system, system.Header);

                // GetChanges writes local changes into the server copy, and its
                // ExtendedPropertyList is then turned into the array that is sent.
                system.ExtendedProperties = system.ExtendedPropertyList.ToArray();
                system.Header.AccessControlList = null;

                modifyDate = proxy.ApplyChangesSystem(system);
            }

            this.UpdateChangedItem(Support.AFProcessChangesList.ProcessMode.ApplyChanges, modifyDate);
        }

        #endregion
    }
}
