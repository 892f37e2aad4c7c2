using System;
using System.Threading;
using System.Collections.Generic;
using System.ServiceModel;
using System.Linq;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

using OSIsoft.AF.Service;
using OSIsoft.PI;
using OSIsoft.PI.Net;

namespace OSIsoft.AF
{
    /// <summary> 
    /// This class represents an AF Server.  AF Servers are the access point
    /// for administrative assets and security information.  A step which
    /// requires access to this class is the discovery of default AF
    /// Databases. 
    /// </summary>
    public sealed partial class PISystem : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFTimeSource, IAFChangedEvent, IComparable<PISystem>, IEquatable<PISystem>, IDisposable, IAFObjectContext
    {
        private AFModifiedObjectList _modifiedObjectList = new AFModifiedObjectList();

        // assembly info list: used for catalog server for storing deployed assemblies
        private IDictionary<Guid, AFPlugInAssemblyInfo> assemblyInfoList = new Dictionary<Guid, AFPlugInAssemblyInfo>();

        /// <summary>
        /// Undo checkout the list of objects in the PISystem
        /// </summary>
        /// <param name="force">PISystem checkout can only be undone by the user who did the checkout
        /// using the force parameter overrides this requirement</param>
        /// <param name="infoList">List of objects to be undone checked.</param>
        private void UndoSystemChanges(bool force, IList<dcCheckOutInfo> infoList)
        {
            // A null infoList does nothing, and no trace records are written.
            if (infoList != null)
            {
                if (AFETWTrace.IsServerEnabled)
                {
                    AFETWTrace.Write(Properties.NonTranslatable.ETW_UNDO_CHANGES_SYSTEM);
                }

                foreach (dcCheckOutInfo checkOutInfo in infoList)
                {
                    // Without force, only checkouts held by the current user are undone. Items
                    // checked out to others are skipped silently.
                    if (force || checkOutInfo.IsCheckedOutToMe)
                    {
                        // Each item is undone with its own remote call, so a failure partway
                        // through leaves the earlier items already undone.
                        RemoteUndoCheckOut(checkOutInfo.AFIdentity, checkOutInfo.ID, checkOutInfo.Name, force, true);
                    }
                }

                if (AFETWTrace.IsServerEnabled)
                {
                    AFETWTrace.Write(Properties.NonTranslatable.ETW_PROCESS_SYSTEM_CHANGES_RETURN);
                }
            }
        }

        /// <summary>
        /// Sends pending contact changes and deletions in one call, either as a check-in or as an
        /// apply. Afterward it nulls both ref lists so the caller does not send them again. If both
        /// lists are null, nothing is sent.
        /// </summary>
        private void SaveContacts(bool doCheckIn, List<AFObject> appliedList, ref List<dcContact> changeList, ref List<dcObjectIdentity> deleteList)
        {
            if (changeList != null || deleteList != null)
            {
                dcContact[] changes = changeList != null ? changeList.ToArray() : null;
                dcObjectIdentity[] deletions = deleteList != null ? deleteList.ToArray() : null;
                if (doCheckIn)
                {
                    AFContact.RemoteCheckInContact(this, changes, deletions);
                    // Only a check-in prunes appliedList. An apply leaves the objects pending, so
                    // they stay in the list.
                    PISystem.UpdateAppliedList(null, false, appliedList, changes, deletions);
                }
                else
                {
                    AFContact.RemoteApplyChangesContact(this, changes, deletions);
                }
                // The lists are cleared only after the remote call returns. If that call throws,
                // the lists keep their contents for a retry.
                changeList = null;
                deleteList = null;
            }
        }

        /// <summary>
        /// Same pattern as SaveContacts, for notification contact templates.
        /// </summary>
        private void SaveNotificationContactTemplates(bool doCheckIn, List<AFObject> appliedList, ref List<dcNotificationContactTemplate> changeList, ref List<dcObjectIdentity> deleteList)
        {
            if (changeList != null || deleteList != null)
            {
                dcNotificationContactTemplate[] changes = changeList != null ? changeList.ToArray() : null;
                dcObjectIdentity[] deletions = deleteList != null ? deleteList.ToArray() : null;
                if (doCheckIn)
                {
                    AFNotificationContactTemplate.RemoteCheckInNotificationContactTemplate(this, changes, deletions);
                    PISystem.UpdateAppliedList(null, false, appliedList, changes, deletions);
                }
                else
                {
                    AFNotificationContactTemplate.RemoteApplyChangesNotificationContactTemplate(this, changes, deletions);
                }
                changeList = null;
                deleteList = null;
            }
        }

        /// <summary>
        /// Same pattern as SaveContacts, for security identities.
        /// </summary>
        private void SaveSecurityIdentities(bool doCheckIn, List<AFObject> appliedList, ref List<dcSecurityIdentity> changeList, ref List<dcObjectIdentity> deleteList)
        {
            if (changeList != null || deleteList != null)
            {
                dcSecurityIdentity[] changes = changeList != null ? changeList.ToArray() : null;
                dcObjectIdentity[] deletions = deleteList != null ? deleteList.ToArray() : null;
                if (doCheckIn)
                {
                    AFSecurityIdentity.RemoteCheckInSecurityIdentity(this, changes, deletions);
                    PISystem.UpdateAppliedList(null, false, appliedList, changes, deletions);
                }
                else
                {
                    AFSecurityIdentity.RemoteApplyChangesSecurityIdentity(this, changes, deletions);
                }
                changeList = null;
                deleteList = null;
            }
        }

        /// <summary>
        /// Same pattern as SaveContacts, for security mappings.
        /// </summary>
        private void SaveSecurityMappings(bool doCheckIn, List<AFObject> appliedList, ref List<dcSecurityMapping> changeList, ref List<dcObjectIdentity> deleteList)
        {
            if (changeList != null || deleteList != null)
            {
                dcSecurityMapping[] changes = changeList != null ? changeList.ToArray() : null;
                dcObjectIdentity[] deletions = deleteList != null ? deleteList.ToArray() : null;
                if (doCheckIn)
                {
                    AFSecurityMapping.RemoteCheckInSecurityMapping(this, changes, deletions);
                    PISystem.UpdateAppliedList(null, false, appliedList, changes, deletions);
                }
                else
                {
                    AFSecurityMapping.RemoteApplyChangesSecurityMapping(this, changes, deletions);
                }
                changeList = null;
                deleteList = null;
            }
        }

        /// <summary>
        /// Removes from appliedList every object whose ID appears in the checked-in changes or
        /// deletions. What remains are objects that were applied but not checked in. A null
        /// appliedList is ignored, and null changes or deletions count as zero.
        /// </summary>
        internal static void UpdateAppliedList(AFDatabase database, bool isReferenceType, List<AFObject> appliedList, IList<IdcObjectData> changes, IList<dcObjectIdentity> deletions)
        {
            if (appliedList != null)
            {
                // is count of appliedList equal to sum of our changes and deletions? (avoid enumeration if possible)
                int count = 0;
                if (changes != null)
                {
                    count += changes.Count;
                }
                if (deletions != null)
                {
                    count += deletions.Count;
                }

                // When the count of appliedList equals changes plus deletions, every applied
                // object is treated as checked in, and the list is cleared without matching IDs.
                // For example, 3 changes and 2 deletions against 5 applied objects clears all 5.
                // This shortcut trusts the counts and does not compare individual entries.
                if (appliedList.Count == count)
                {
                    appliedList.Clear();
                    return;
                }

                // skip values that were not checked in
                if (changes != null)
                {
                    foreach (IdcObjectData objData in changes)
                    {
                        IdcObjectHeader objHeader = objData.Header;

                        // For reference types the wire UniqueID is mapped through the database
                        // before comparison, because AFObject.ID holds the mapped value. Without a
                        // database, the raw UniqueID is compared.
                        Guid id = isReferenceType && database != null ? AFGuid.SystemReferenceTypeIDToID(database, objHeader.UniqueID) : objHeader.UniqueID;
                        foreach (AFObject afObject in appliedList)
                        {
                            if (afObject.ID == id)
                            {
                                // Remove-then-break is required: removing while the foreach keeps
                                // going would invalidate the enumerator and throw. Only the first
                                // object with a matching ID is removed, so a duplicate ID in
                                // appliedList keeps its second entry.
                                appliedList.Remove(afObject);
                                break;
                            }
                        }
                    }
                }

                if (deletions != null)
                {
                    foreach (dcObjectIdentity objID in deletions)
                    {
                        // Deletions use the same ID mapping as changes, so a deleted reference
                        // type is matched by its mapped ID.
                        Guid id = isReferenceType && database != null ? AFGuid.SystemReferenceTypeIDToID(database, objID.ID) : objID.ID;
                        foreach (AFObject afObject in appliedList)
                        {
                            if (afObject.ID == id)
                            {
                                appliedList.Remove(afObject);
                                break;
                            }
                        }
                    }
                }
            }
        }

        private Dictionary<long, ACLTableItem> _aclTable = new Dictionary<long, ACLTableItem>();

        private Dictionary<int, UserTableItem> _userTable = new Dictionary<int, UserTableItem>();

        private HashSet<string> _unknownUsers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private AFUpdateStamp _lastSystemUpdate = new AFUpdateStamp();

        private TimeSpan _serverTimeBias = TimeSpan.Zero;

        private AFTimeZone _serverTimeZone = AFTimeZone.CurrentAFTimeZone;

        private Dictionary<string, int> _features = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        private bool _autoCreateNotificationsEnabled = true;

        private bool _configStringValidationEnabled = true;

        internal string SQLDatabaseName { get; private set; } = "PIFD";

        #region Internal constructors

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.System; }
        }

        internal sealed override AFName StorageForName { get; set; }

        internal override bool StorageForIsDeleted { get; set; }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #endregion

        #region Object Model

        /// <summary>
        /// Creates a PISystem object for the specified host.
        /// </summary>
        /// <param name="host">The name of the host.</param>
        /// <param name="forceNewInstance">If set to <c>true</c>, a new instance of the PISystems collection is used.</param>
        /// <returns>The PISystem object for the specified host.</returns>
        public static PISystem CreatePISystem(string host, bool forceNewInstance = false)
        {
            PISystems piSystems = new PISystems(forceNewInstance);
            return piSystems.PISystemsGlobal.GetByName(host, true);
        }

        /// <summary>
        /// The new system receives a fresh ID. Its connection settings default to TCP, the default
        /// port, an empty account name and the default timeout.
        /// </summary>
        internal PISystem(PISystemsGlobal parentCollection, string name)
            : this(parentCollection, AFGuid.NewGuid(AFIdentity.System, null), name, false)
        {
            Initialize(name, AFConnectionProtocol.Tcp, DefaultConnectionPort, string.Empty, DefaultConnectionTimeout);
        }

        internal PISystem(IPISystemProvider systemProvider, Guid id, string name, bool inLoad)
            : base(id)
        {
            StorageForName = AFName.Create(this, name, inLoad);
            EventQueue = new AFEventQueue();
            AliasNameList = new AFAliasList(this);
            ProxyManager = new AFProxyManager(this);
            Manager = new AFObjectManager(this);
            VersionManager = new AFVersionManager();
            DatabaseStateManager = new AFDatabaseStateManager();
            _securable = new AFSecurable(this);

            // The system is its own PISystem, so inherited code that walks to the owning system
            // ends here.
            this.PISystem = this;

            // Backdating by one minute means the first refresh-time comparison treats the data as
            // already stale.
            _lastRemoteRefreshTime = DateTime.UtcNow.AddMinutes(-1);
            ParentCollection = systemProvider as PISystemsGlobal;
            SystemProvider = systemProvider;
            _settings = PISystems.Manager.GetSettings(id);
            AFGuid = new AFGuid(this);

            // Resolving a data reference plug-in may call Load through DataReferencePlugIns.
            // Events queued during that lookup are raised in the finally block, even if the lookup
            // throws.
            _deferredDataReferenceLookup = new AFDeferredObjectLookup<AFPlugIn>(
                i =>
                {
                    bool preFetchEvents = InitEventItems();
                    try
                    {
                        return DataReferencePlugIns[i];
                    }
                    finally
                    {
                        RaiseEventItems(preFetchEvents);
                    }
                },
                plugIn => plugIn.PISystem == this
            );

            _deferredUOMLookup = new AFDeferredObjectLookup<UnitsOfMeasure.UOM>(
                i => UOMDatabase.UOMs[i],
                uom => uom.PISystem == this
            );

            RpcMetrics = new Diagnostics.AFRpcMetrics();

            // Sub-collections are created before ClearDirty, so their construction does not leave
            // the new object marked as modified.
            CreateSubCollections();

            ClearDirty();

            // Finalization is suppressed from the start. The finalizer only disconnects when
            // disposing is true, so it has nothing to do for an object that is never disposed.
            GC.SuppressFinalize(this);
        }

        internal void Initialize(string host, AFConnectionProtocol protocol, int port, string accountName, TimeSpan timeout)
        {
            // A null or empty host falls back to the system name.
            if (string.IsNullOrEmpty(host))
            {
                host = Name;
            }
            _settings.Initialize(host, protocol, port, accountName, timeout);
        }

        /// <summary>
        /// Each collection is created only if it is null, so calling this again keeps the existing
        /// instances.
        /// </summary>
        private void CreateSubCollections()
        {
            if (_analysisRulePlugIns == null)
            {
                _analysisRulePlugIns = new AFPlugIns(AFIdentity.PlugInsAnalysisRule, AFCollectionType.SubCollection, this);
            }
            if (_dataReferencePlugIns == null)
            {
                _dataReferencePlugIns = new AFPlugIns(AFIdentity.PlugInsDataReference, AFCollectionType.SubCollection, this);
            }
            if (_timeRulePlugIns == null)
            {
                _timeRulePlugIns = new AFPlugIns(AFIdentity.PlugInsTimeRule, AFCollectionType.SubCollection, this);
            }
            if (_deliveryChannelPlugIns == null)
            {
                _deliveryChannelPlugIns = new AFPlugIns(AFIdentity.PlugInsDeliveryChannel, AFCollectionType.SubCollection, this);
            }
            if (_deliveryFormats == null)
            {
                _deliveryFormats = new AFDeliveryFormats(this);
            }
        }

        ~PISystem()
        {
            CleanUp(false);
        }

        /// <summary>
        /// Deterministically end connection and clean up any resources used.
        /// </summary>
        public void Dispose()
        {
            CleanUp(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// We allow GC more time since we are dealing
        /// with the unmanaged resource of network connection. 
        /// </summary>      
        private void CleanUp(bool disposing)
        {
            if (ProxyManager.IsDisposed == false)
            {
                try
                {
                    if (disposing)
                    {
                        DisconnectInternal();
                        ((IDisposable)ProxyManager).Dispose();
                    }
                }
                catch { } // Should not expose  to the user, since Class destructors are called by the runtime and not the user
            }
        }
        #endregion

        #region Object Model (IAFSecurable)

        internal static string CommonApplicationDataPath
        {
            get
            {
                return dcServerCommon.CommonApplicationDataPath;
            }
        }

        internal override AFSecurity AFSecurity { get { return _securable.Security; } }

        internal override void LoadSecurity()
        {
            // Security comes from the server load, so a system that is not connected keeps
            // whatever it already holds.
            if (IsConnectedToRemoteServer)
            {
                Load();
            }
        }

        /// <summary>
        /// Gets the security object for this <see cref="IAFSecurable" /> object containing the common security data for this object. 
        /// </summary>
        /// <value>
        /// The security object for this <see cref="IAFSecurable" /> object containing the common security data.
        /// </value>
        /// <exception cref="PISecurityException">The current user does not have read access to the security object.</exception>
        public AFSecurity Security
        {
            get { return _securable.GetSecurity(AFSecurityItem.Default); }
        }

        /// <summary>
        /// The get security method. Retrieves the security for this <see cref="IAFSecurable"/> object. 
        /// </summary>
        /// <returns>
        /// A <see cref="AFSecurity"/> object for this <see cref="IAFSecurable"/> object containing the common security data.
        /// </returns>
        [System.Diagnostics.DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            Load();
            return _securable.GetSecurity(securityItem);
        }

        #endregion

        #region Object Model (IAFNamedObject)

        /// <inheritdoc />
        new public string Name
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return MyName; }
            set
            {
                // Renaming is refused in read-only mode before any remote work starts.
                VerifyNotInReadOnlyMode("Name");
                MyName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name for this AF object.
        /// </summary>
        /// <value>The name for this AF object.</value>
        internal override string MyName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // When a collective is present, its name takes precedence over the locally stored
                // name.
                if (Collective != null)
                    return NonNullString(Collective.Name);
                return base.MyName;
            }
            set
            {
                if (IsConnectedToRemoteServer)
                {
                    Load();
                }

                // The new value is trimmed before comparing, so a name that differs only by
                // surrounding whitespace is not treated as a change.
                value = AFSupport.TrimString(value);

                if (Name != value)
                {
                    bool preFetchEvents = EventQueue.InitEventItems();
                    try
                    {
                        {
                            // if changing case, dont validate the name.
                            bool validate = AFSupport.StringCompare(Name, value, true) == false;
                            if (validate)
                            {
                                ValidateNameInParentCollection(value);
                            }
                        }

                        if (Collective != null)
                        {
                            if (IsConnectedToRemoteServer)
                            {
                                // Collective changes must go to the primary member, so the call
                                // switches to the primary before refreshing and applying.
                                SwitchToPrimary();

                                // refresh the collective first unless it has pending changes
                                if (!Collective.IsDirty)
                                {
                                    Collective.Refresh();
                                }

                                Collective.Name = value;
                                Collective.ApplyChanges();
                            }
                            else
                            {
                                Collective.Name = value;
                            }
                        }
                        else if (IsConnectedToRemoteServer)
                        {
                            RemoteSetSystemName(value);
                        }

                        // The local name and the saved configuration are updated only after the
                        // remote rename succeeds. A failed remote rename leaves both untouched.
                        SetMyName(value, false, false, false);
                        AFConfigSettings.Save(this, AFChangeInfoAction.Updated, Equals(ParentCollection.DefaultPISystem), true);

                        // configuration item event. System name change should also raise ConfigItemChange event
                        AddChangedEvent(AFChangeAction.Change);

                    }
                    finally
                    {
                        EventQueue.RaiseEventItems(preFetchEvents);
                    }
                }
            }
        }

        #endregion

        #region Object Model (IAFObjectDescription)

        /// <inheritdoc />
        public string Description
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // When not connected, the getter returns a "not connected" message instead of the
                // description. The setter compares against that message too.
                if (!IsConnectedToRemoteServer) return Properties.Resources.MSG_NOT_CONNECTED;

                if (Collective != null)
                    return NonNullString(Collective.Description);
                else
                    return NonNullString(_description);
            }
            set
            {
                if (Description != value)
                {
                    bool preFetchEvents = EventQueue.InitEventItems();
                    try
                    {
                        ValidateDescription(value);

                        // The description is written on the primary member. The cached
                        // _description is updated only after the remote write succeeds.
                        SwitchToPrimary();

                        if (Collective != null)
                        {
                            // refresh the collective first unless it has pending changes
                            if (!Collective.IsDirty)
                            {
                                Collective.Refresh();
                            }

                            Collective.Description = value;
                            Collective.ApplyChanges();
                        }
                        else
                        {
                            RemoteSetSystemDescription(value);
                        }
                        _description = value;

                        // configuration item event
                        AddChangedEvent(AFChangeAction.Change);
                    }
                    finally
                    {
                        EventQueue.RaiseEventItems(preFetchEvents);
                    }
                }
            }
        }
        #endregion

        #region Object Model

        /// <summary>
        /// Determines whether the PI system has modifications.
        /// </summary>
        /// <value>True if the PI system has modifications.</value>
        public bool IsDirty
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _modifiedObjectList.IsDirty; }
        }

        /// <summary>
        /// Gets the server version of the AF server.
        /// </summary>
        /// <value>The server version.</value>
        public string ServerVersion
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // A deleted system is never reloaded. The last known version string is returned,
                // or an empty string if there is none.
                if (IsConnectedToRemoteServer && (IsDeleted == false))
                {
                    Load();
                }

                return NonNullString(ProxyManager.ServerVersion);
            }
        }

        /// <summary>
        /// Gets the database version.
        /// </summary>
        /// <value>The database version.</value>
        public string DatabaseVersion
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                if (IsConnectedToRemoteServer && (IsDeleted == false))
                {
                    Load();
                }

                return NonNullString(ProxyManager.DatabaseVersion);
            }
        }

        /// <summary>
        /// Gets the indicator that marks whether the PI system is read only.  This occurs when
        /// the underlying configuration record is read only.
        /// </summary>
        /// <value>True if the PI system is read only.</value>
        public bool IsReadOnly
        {
            get
            {
                return SystemProvider.IsReadOnly;
            }
        }

        /// <summary>
        /// Gets the indicator that marks whether the PI system is shared.  This occurs when
        /// the underlying configuration record is shared.
        /// </summary>
        /// <value>True marks that the PI system is shared</value>
        public bool IsShared
        {
            get
            {
                return SystemProvider.IsShared;
            }
        }

        /// <summary>
        /// Gets the compatibility number of the current database.
        /// </summary>
        public int DatabaseCompatibilityNumber
        {
            get 
            {
                return ProxyManager.DatabaseCompatibilityNumber;
            } 
        }

        /// <summary>
        /// A string representation of the current user's name, either in the form of
        /// DOMAIN\username or just username.
        /// </summary>
        public string CurrentUserName
        {
            get
            {
                // A shared configuration never reports a user name.
                if (SystemProvider.IsShared)
                    return String.Empty;

                if (ProxyManager.Credential != null)
                {
                    if (!String.IsNullOrEmpty(ProxyManager.Credential.Domain))
                        return ProxyManager.Credential.Domain + @"\" + ProxyManager.Credential.UserName;
                    return ProxyManager.Credential.UserName;
                }

                if (ParentCollection != null)
                    return ParentCollection.CurrentUserName;

                return String.Empty;
            }
            internal set
            {
                if (ParentCollection != null)
                    ParentCollection.CurrentUserName = value;
            }
        }

        /// <summary>
        /// A string representation of all identities the current user is a member of.
        /// </summary>
        public string CurrentUserIdentityString
        {
            get
            {
                if (!IsConnectedToRemoteServer)
                    return Properties.Resources.MSG_NOT_CONNECTED;

                Load();

                // The formatted string is cached after the first build. Anything that changes the
                // identities must reset it to null.
                if (_currentUserIdentityString == null)
                    _currentUserIdentityString = AFSecurity.FormatUserIdentityString(this, CurrentUserName, _currentSecurityIdentities);

                return _currentUserIdentityString;
            }
        }

        /// <summary>
        /// Returns all identities the current user is a member of.
        /// </summary>
        public IList<AFSecurityIdentity> CurrentUserIdentities
        {
            get
            {
                // Returns null, not an empty list, when not connected. Identities that cannot be
                // found are skipped.
                if (!IsConnectedToRemoteServer)
                    return null;

                Load();

                List<AFSecurityIdentity> list = new List<AFSecurityIdentity>();

                if (_currentSecurityIdentities != null)
                {
                    foreach (Guid id in _currentSecurityIdentities)
                    {
                        AFSecurityIdentity identity = SecurityIdentities[id];
                        if (identity != null)
                            list.Add(identity);
                    }
                }

                return list;
            }
        }

        /// <summary>
        ///  Gets the PI Network Manager Statistics connection info for this PI system
        /// </summary>
        /// <value>The PI Network Manager Statistics connection information.</value>
        public AFConnectionInfo ConnectionInfo
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                if (_connectionInfo == null)
                {
                    _connectionInfo = new AFConnectionInfo(this);
                }

                return _connectionInfo;
            }
        }

        /// <summary>
        /// Gets or sets the collective being used (empty if none).
        /// </summary>
        public AFCollective Collective { get; internal set; }


        /// <summary>
        /// Gets an Analysis Service associated with this PISystem.
        /// </summary>
        /// <value>Analysis Service associated with this PISystem.</value>
        public AFAnalysisService AnalysisService
        {
            get
            {
                // Load runs only when the server can return the analysis service configuration.
                // Otherwise the service is built without a server load.
                if (SupportsReturningAnalysisServiceConfiguration())
                    Load();

                //lazy loading for analysis service, save time when analysis service is not used by client
                if (_isAnalysisServiceLoaded)
                {
                    return _analysisService;
                }

                // The service is built outside the lock. If another thread wins the race, its
                // instance is returned and this one is discarded, so every caller sees the same
                // object.
                AFAnalysisService analysisService = AFAnalysisService.CreateAnalysisService(this);
                lock (DatabaseStateManager)
                {
                    if (_isAnalysisServiceLoaded)
                    {
                        analysisService = _analysisService;
                    }
                    else
                    {
                        _analysisService = analysisService;
                        _isAnalysisServiceLoaded = true;
                    }
                }
                return analysisService;
            }
        }

        /// <summary>
        /// Gets or sets whether validation on configuration string is on when creating new datasource.  Default to be true, setting as false when migrating from old PI System Explorers
        /// </summary>
        public bool ConfigStringValidationEnabled
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _configStringValidationEnabled;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                _configStringValidationEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets whether AF SDK events are enabled on this PISystem
        /// </summary>
        public bool EventsEnabled
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return EventQueue.EventsEnabled;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                EventQueue.EventsEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets whether notifications related to status changes are automatically created when creating associated event frames.
        /// </summary>
        public bool AutoCreateNotificationsEnabled
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _autoCreateNotificationsEnabled;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                _autoCreateNotificationsEnabled = value;
            }
        }

        /// <summary>
        /// Gets the time on the database server.
        /// </summary>
        /// <value>The time on the database server.</value>
        public AFTime ServerTime
        {
            get
            {
                // Returns MinValue when not connected, instead of throwing.
                if (!IsConnectedToRemoteServer)
                    return AFTime.MinValue;

                Load();

                // A zero bias uses the local clock directly. Otherwise the bias is added to UTC
                // now. For example, a bias of +2 seconds reports the server time as 2 seconds
                // ahead of local UTC.
                return _serverTimeBias == TimeSpan.Zero ? AFTime.Now : new AFTime(DateTime.UtcNow.Add(_serverTimeBias));
            }
        }

        /// <summary>
        /// Gets the time zone for the database server.
        /// </summary>
        /// <value>The time zone for the database server.</value>
        public AFTimeZone ServerTimeZone
        {
            get
            {
                if (!IsConnectedToRemoteServer)
                    return AFTimeZone.UtcTimeZone;

                Load();

                return _serverTimeZone;
            }
        }

        public int FileMaxLength
        {
            get
            {
                if (IsConnectedToRemoteServer && (IsDeleted == false))
                {
                    Load();
                }
                // Servers below compatibility number 2800000 enforce no file size limit, so
                // int.MaxValue is returned.
                if (ServerCompatibilityNumber >= 2800000)
                {
                    return this._fileMaxLength;
                }
                else
                {
                    return int.MaxValue;
                }
            }
            internal set
            {
                this._fileMaxLength = value;
            }
        }


        /// <summary>
        /// Gets the file allowed extensions defined in the AF DB. 
        /// </summary>
        /// <value>The file allowed extensions defined in the AF DB, or an empty list if not set in the AF server.</value>
        /// <remarks>The extensions are stored as a colon-separated string,
        ///  e.g. "gif:jpg:jpeg:png".</remarks>
        public IList<string> FileAllowedExtensions
        {
            get
            {
                if (IsConnectedToRemoteServer && (IsDeleted == false))
                {
                    Load();
                }
                if (String.IsNullOrEmpty(_fileAllowedExtensions))
                {
                    return new List<string>();
                }
                else
                {
                    // Leading and trailing colons are trimmed before splitting. For example,
                    // ":gif:jpg:" gives ["gif", "jpg"]. An inner "::" still yields an empty entry.
                    return new List<string>(_fileAllowedExtensions.Trim(':').Split(':'));
                }
            }
        }

        internal void SetFileAllowedExtensions(String value)
        {
            this._fileAllowedExtensions = value;
        }

        /// <summary>
        /// Gets the collection of alias names registered for PI servers connected to
        /// the current PISystem connection.  Each time an AFDatabase is created for
        /// connection to a PI Server, it can optionally be configured with an alias.
        /// The AliasNames property is a collection of these possible aliases.  The 
        /// aliases should be used when querying underlying PI Servers using PITimeSeries
        /// objects.  For example, if an alias can be used in the name of a PITimeSeries
        /// object when it is being constructed.  In general, aliases should be avoided
        /// until the server is behaving correctly or OSIsoft support indicates that
        /// aliases should be used to fix a connection problem.
        /// <p>This property is not implemented in the OLE SDK.  For querying 
        /// information about aliases, the OLE SDK provides the PISDK.PIAliases object.</p>
        /// </summary>
        /// <value>The aliases.</value>
        public IList<string> AliasNames
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return AliasNameList; }
        }

        /// <inheritdoc />
        public IDictionary<string, object> ExtendedProperties
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                Load();
                if (_extendedProperties == null)
                {
                    // Double-checked creation under the shared DatabaseStateManager lock, so only
                    // one instance is ever published.
                    lock (DatabaseStateManager)
                    {
                        if (_extendedProperties == null)
                        {
                            _extendedProperties = new AFExtendedProperties(this);
                        }
                    }
                }
                return _extendedProperties;
            }
        }

        /// <summary>
        /// Returns a PISystemFeature associated with the Security Identities of this PISystem.
        /// </summary>
        public AFSecurityIdentities SecurityIdentities
        {
            get
            {
                // The collection is held through a weak reference and rebuilt under the lock if it
                // has been collected. Callers should not rely on getting the same instance across
                // calls.
                AFSecurityIdentities securityIdentities = AFWeakReference<AFSecurityIdentities>.GetTarget(_securityIdentities, true);
                if (securityIdentities == null)
                {
                    lock (DatabaseStateManager)
                    {
                        securityIdentities = AFWeakReference<AFSecurityIdentities>.GetTarget(_securityIdentities, false);
                        if (securityIdentities == null)
                        {
                            securityIdentities = new AFSecurityIdentities(AFCollectionType.AutoAddObjectManagerServerCollection, this);
                            _securityIdentities = new AFWeakReference<AFSecurityIdentities>(securityIdentities, true);
                        }
                    }
                }
                return securityIdentities;
            }
        }

        /// <summary>
        /// Returns a PISystemFeature associated with the Security Mappings of this PISystem.
        /// </summary>
        public AFSecurityMappings SecurityMappings
        {
            get
            {
                AFSecurityMappings securityMappings = AFWeakReference<AFSecurityMappings>.GetTarget(_securityMappings, true);
                if (securityMappings == null)
                {
                    lock (DatabaseStateManager)
                    {
                        securityMappings = AFWeakReference<AFSecurityMappings>.GetTarget(_securityMappings, false);
                        if (securityMappings == null)
                        {
                            securityMappings = new AFSecurityMappings(AFCollectionType.AutoAddObjectManagerServerCollection, this);
                            _securityMappings = new AFWeakReference<AFSecurityMappings>(securityMappings, true);
                        }
                    }
                }
                return securityMappings;
            }
        }

        /// <summary>
        /// Returns the collection of libraries
        /// </summary>
        public AFLibraries Libraries
        {
            get
            {
                AFLibraries libraries = AFWeakReference<AFLibraries>.GetTarget(_libraries, true);
                if (libraries == null)
                {
                    lock (DatabaseStateManager)
                    {
                        libraries = AFWeakReference<AFLibraries>.GetTarget(_libraries, false);
                        if (libraries == null)
                        {
                            libraries = new AFLibraries(AFCollectionType.ServerCollection, this);
                            _libraries = new AFWeakReference<AFLibraries>(libraries, true);
                        }
                    }
                }
                return libraries;
            }
        }

        /// <summary>
        /// Gets the analysis rule plug ins associated with this PISystem. <p>
        /// This property is not implemented in the OLE API.</p>
        /// </summary>
        /// <value>Analysis rule plug ins associated with this PISystem.</value>
        public AFPlugIns AnalysisRulePlugIns
        {
            get
            {
                Load();
                return _analysisRulePlugIns;
            }
        }

        /// <summary>
        /// Gets the time rule plug ins associated with this PISystem.    <p>This property is not implemented in the OLE API.</p>
        /// </summary>
        /// <value>Time rule plug ins  associated with this PISystem.</value>
        public AFPlugIns TimeRulePlugIns
        {
            get
            {
                Load();
                return _timeRulePlugIns;
            }
        }

        /// <summary>
        /// Gets the data reference plug ins associated with this PISystem.  <p>This property is not implemented in the OLE API.</p>
        /// </summary>
        /// <value>Data reference plug ins associated with this PISystem.</value>
        public AFPlugIns DataReferencePlugIns
        {
            get
            {
                Load();
                return _dataReferencePlugIns;
            }
        }

        /// <summary>
        /// Gets the delivery channel plug ins associated with this PISystem.  <p>This property is not implemented in the OLE API.</p>
        /// </summary>
        /// <value>Delivery channel plug ins associated with this PISystem.</value>
        public AFPlugIns DeliveryChannelPlugIns
        {
            get
            {
                Load();
                return _deliveryChannelPlugIns;
            }
        }

        /// <summary>
        /// Gets the delivery formats associated with this PISystem.  <p>This property is not implemented in the OLE API.</p>
        /// </summary>
        /// <value>Delivery formats associated with this PISystem.</value>
        public AFDeliveryFormats DeliveryFormats
        {
            get
            {
                Load();
                // Default delivery formats are added on every access, after the server load, so
                // they are present even when the server returns none.
                LoadDefaultDeliveryFormats();
                return _deliveryFormats;
            }
        }

        /// <summary>
        /// Gets the UOM database that is associated with this PISystem.  The UOM database contains
        /// customer defined units of measure.  <p>Properties of AF objects are to
        /// have or can contain base units of measure.  Base units of measure are either defined
        /// as a UOM object define in the context of a UOM database,
        /// or defined as a NamedUOM.  NamedUOMs are also associated with each UOM database object.</p>
        /// <p>The UOMDatabase property is not implemented in the OLE API.</p>
        /// </summary>
        /// <value>The UOM database that is associated with this PISystem.</value>
        public UOMDatabase UOMDatabase
        {
            get
            {
                if (_uomDatabase == null)
                {
                    lock (DatabaseStateManager)
                    {
                        if (_uomDatabase == null)
                        {
                            // A fixed database ID is used, so each system has exactly one UOM
                            // database.
                            _uomDatabase = new UOMDatabase(this, dcServerCommon.UOMDabaseID, false);
                        }
                    }
                }
                return _uomDatabase;
            }
        }

        /// <summary>
        /// Gets the collection of notification contact templates for this PISystem.   <p>This property is not implemented in the OLE API.</p>
        /// </summary>
        /// <value>The notification contact templates for this PISystem.</value>
        public AFNotificationContactTemplates NotificationContactTemplates
        {
            get
            {
                AFNotificationContactTemplates notificationContactTemplates = AFWeakReference<AFNotificationContactTemplates>.GetTarget(_notificationContactTemplates, true);
                if (notificationContactTemplates == null)
                {
                    lock (DatabaseStateManager)
                    {
                        notificationContactTemplates = AFWeakReference<AFNotificationContactTemplates>.GetTarget(_notificationContactTemplates, false);
                        if (notificationContactTemplates == null)
                        {
                            notificationContactTemplates = new AFNotificationContactTemplates(AFCollectionType.AutoAddObjectManagerServerCollection, this);
                            _notificationContactTemplates = new AFWeakReference<AFNotificationContactTemplates>(notificationContactTemplates, true);
                        }
                    }
                }
                return notificationContactTemplates;
            }
        }

        /// <summary>
        /// Gets the AF databases that were configured for this PI System.  AF
        /// databases refer to an instance of a connection to an asset framework
        /// database.  AFDatabase objects can be used to access any extended AF
        /// fields of data in the AF database.
        /// </summary>
        /// <example>
        /// <p>Following is a partial C# code snippet showing how you would access an element's extended property.
        /// In this example, we are accessing a Decimal Number extended property:</p>
        /// <code lang="CS">
        ///  PISystems piSystems = new PISystems();
        ///  PISystem piSystem = piSystems.DefaultPISystem;
        ///  piSystem.Connect(new TimeSpan(Timeout.Infinite));
        ///  AFDatabase afDB= piSystem.Databases.DefaultDatabase;
        ///  AFElement afEl = afDB.Elements[0];
        ///  Decimal myNum = (Decimal)afEl.ExtendedProperties["TestDecimal"];
        ///  Console.WriteLine(myNum.ToString());
        /// </code>
        /// </example>
        /// <value>The AF databases that were configured for this PI System.</value>
        public AFDatabases Databases
        {
            get
            {
                AFDatabases databases = AFWeakReferenceWrapper<AFDatabases>.GetTarget(_databases, true);
                if (databases == null)
                {
                    lock (DatabaseStateManager)
                    {
                        databases = AFWeakReferenceWrapper<AFDatabases>.GetTarget(_databases, false);
                        if (databases == null)
                        {
                            databases = new AFDatabases(AFCollectionType.AutoAddObjectManagerServerCollection, this);
                            _databases = new AFWeakReferenceWrapper<AFDatabases>(databases, true);
                        }
                    } 
                }
                return databases;
            }
        }

        /// <summary>
        /// Gets or sets the default PI Server name.
        /// </summary>
        public string DefaultPIServerName
        {
            get
            {
                // Only the extended properties are fetched, not a full Load, to avoid loading
                // everything just to read one value.
                if (_extendedProperties == null) // do not call Load as it will load everything
                {
                    GetExtendedProperties(true);
                }
                return GetDefaultPIServerName(this, _extendedProperties);
            }
            set { SetDefaultPIServerName(this, GetExtendedProperties, value); }
        }

        /// <summary>
        /// Determines whether the system supports the given feature.
        /// </summary>
        /// <param name="feature"></param>
        /// <returns>True if the system supports the specific feature.</returns>
        public bool Supports(PISystemFeatures feature)
        {
            return ProxyManager.Supports(feature);
        }

        /// <summary>
        /// Determines whether the system supports the given feature name.
        /// </summary>
        /// <param name="featureName">Name of the feature. The name lookup is case-insensitive.
        /// </param>
        /// <param name="throwOnError">if set to <c>true</c> the method throws exception if the feature is not supported;
        /// otherwise returns false.</param>
        /// <returns>True if the system supports the specific feature.</returns>
        /// <remarks>If the given feature name is not a supported feature, NotSupportedException will be thrown if throwOnError is true, otherwise false will be returned.</remarks>
        public bool Supports(string featureName, bool throwOnError = false)
        {
            Load();

            int value;
            // A feature that is missing and a feature with value 0 are both treated as
            // unsupported. Lookup is case-insensitive because of the dictionary comparer.
            if (_features.TryGetValue(featureName, out value) == false ||
                value == 0)
            {
                if (throwOnError)
                {
                    throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_FEATURENAME_NOT_SUPPORTED, this.PISystem.ServerVersion,
                        this.PISystem.Name, featureName));
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether the PISystem or its children contain unsynchronized changes.
        /// </summary>
        public bool HasItemsCheckedOut
        {
            get
            {
                // Checkout information is loaded and read under the ProxyManager lock, so the
                // flags match a single load.
                lock (ProxyManager)
                {
                    LoadCheckOutInfo();

                    return _modifiedObjectList.HasItemsCheckedOut;
                }
            }
        }

        /// <summary>
        /// Determines whether the PISystem or its children contain unsynchronized changes checked out to the current user.
        /// </summary>
        public bool HasItemsCheckedOutToMe
        {
            get
            {
                lock (ProxyManager)
                {
                    LoadCheckOutInfo();

                    return _modifiedObjectList.HasItemsCheckedOutToMe;
                }
            }
        }

        /// <summary>
        /// Gets the list of objects that contain unsynchronized modifications.
        /// </summary>
        /// <param name="checkedOutOnlyToMe">if set to <c>true</c> returns the only ones checked out to me.</param>
        /// <returns></returns>
        public IList<IAFTransactable> FindCheckedOutItems(bool checkedOutOnlyToMe)
        {
            lock (ProxyManager)
            {
                LoadCheckOutInfo();

                IList<dcCheckOutInfo> list = _modifiedObjectList.GetCheckOutInfoList();

                List<IAFTransactable> foundList = new List<IAFTransactable>();

                foreach (dcCheckOutInfo item in list)
                {
                    if (!checkedOutOnlyToMe || item.IsCheckedOutToMe)
                    {
                        // The object cache is tried first, then the lookup by ID. Only a miss on
                        // both builds a placeholder object.
                        AFObject afObject = PISystem.Manager.FindObject(AFSerialize.DCTopObjectToAFIdentity((int)item.Identity), item.ID, item.VersionID);

                        // If not found in cache, attempt to find a matching object by its ID.
                        if (afObject == null)
                        {
                            afObject = FindObjectByID(this.PISystem, item.AFIdentity, item.ID, item.VersionID, AFTime.MaxValue, true);

                        }

                        if (afObject == null)
                        {
                            // A placeholder is created only for items that were checked in before
                            // or are held by the current user. It is marked not new and deleted,
                            // so callers see it as a removed object. Other misses are left out of
                            // the result.
                            if (item.RevisionNumber > 0 || item.IsCheckedOutToMe)
                            {
                                afObject = DefaultCreateLoadItem(this, null, item.AFIdentity, null, AFCollectionType.None, AFTime.MaxValue, null, item);

                                if (afObject.AFTransactable != null)
                                {
                                    afObject.AFTransactable.IsNew = false;
                                }

                                afObject.IsDeleted = true;
                            }
                        }

                        if (afObject != null)
                        {
                            foundList.Add(afObject as IAFTransactable);
                        }
                    }
                }

                return foundList;
            }
        }

        /// <summary>
        /// A method to get a default search cookie that can be passed to FindChangedItems.  This is useful when first polling for changed items.  The default cookie represents
        /// data since the latest refresh time.
        /// <see cref="PISystem.FindChangedItems"/>
        /// </summary>
        /// <param name="searchSandbox">Whether or not to search the changes in the sandbox</param>
        /// <returns>cookie suitable for being passed into findChangedItems</returns>
        public object GetFindChangedItemsCookie(bool searchSandbox)
        {
            object cookie;
            // Returns only the cookie, not the changes. The cookie starts after the last refresh
            // time and the last modification marker.
            RemoteFindChangedItems(this, this, AFIdentity.Unknown, searchSandbox, int.MaxValue,
                _lastRemoteRefreshTime, _lastModifyDate, _lastModifyID, null, out cookie, false, true);
            return cookie;
        }

        /// <summary>
        /// Finds the items changed in the PI System.
        /// </summary>
        /// <param name="searchSandbox">if set to <c>true</c> [search sandbox].</param>
        /// <param name="maxCount">The maximum count.</param>
        /// <param name="cookie">The cookie. This cookie corresponds to an object in the enumeration and limits the result to
        /// <p>objects sorted after the cookie.</p>
        /// <p>Cookies must be obtained from the same class in a prior or the immediatly prior call to FindChangedItems.</p> </param>
        /// <param name="nextCookie">The next cookie points to the next item in the result set.</param>
        /// <returns>A list of items that are modified in the current database.  An empty list is returned
        /// if no items have been modified.</returns>
        public IList<AFChangeInfo> FindChangedItems(bool searchSandbox, int maxCount, object cookie, out object nextCookie)
        {
            return FindChangedItems(AFIdentity.Unknown, searchSandbox, maxCount, cookie, out nextCookie);
        }

        /// <summary>
        /// Finds the items of the given AFIdentity changed in the PI System.
        /// </summary>
        /// <param name="identity">The identity of the objects for which to return change info</param>
        /// <param name="searchSandbox">if set to <c>true</c> [search sandbox].</param>
        /// <param name="maxCount">The maximum count.</param>
        /// <param name="cookie">The cookie. This cookie corresponds to an object in the enumeration and limits the result to
        /// <p>objects sorted after the cookie.</p>
        /// <p>Cookies must be obtained from the same class in a prior or the immediatly prior call to FindChangedItems.</p> </param>
        /// <param name="nextCookie">The next cookie points to the next item in the result set.</param>
        /// <returns>A list of items that are modified in the current database.  An empty list is returned
        /// if no items have been modified.</returns>
        public IList<AFChangeInfo> FindChangedItems(AFIdentity identity, bool searchSandbox,
            int maxCount, object cookie, out object nextCookie)
        {
            return FindChangedItems(identity, searchSandbox, false, maxCount, cookie, out nextCookie);
        }
        #endregion
    }
}
