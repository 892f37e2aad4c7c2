/*
 * Represents a PI collective owned by a PIServer and keeps its PICollectiveMembers collection in
 * step with member information. That information comes from the directory provider at construction
 * and from the live OSIsoft.PI.Net.Collective once one exists. The Collective property creates
 * that network object lazily under the server's SyncObject; on first creation it either refreshes
 * the current role (direct connect) or reconciles the whole member list. Each SwitchMember
 * overload turns either a chosen member or a connection preference into a connection key and hands
 * it to PIServer.InternalSwitchMember, bracketed by InitEventItems and RaiseEventItems. Change
 * notifications go onto the server's EventQueue and are mirrored as sub-object events on the
 * server, and Disconnect drops the cached collective so the next access rebuilds it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    [Serializable]
    public sealed class PICollective : AFObject, IAFChangedEvent, IEquatable<PICollective>
    {
        internal override AFIdentity StorageForIdentity => AFIdentity.PICollective;

        /// <summary>
        /// The name stored here is the fallback used by Name when there is no connected server.
        /// </summary>
        internal sealed override AFName StorageForName { get; set; }

        internal override bool StorageForIsDeleted { get; set; }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        // A collective is held by its PIServer, not by a collection keyed by name.
        protected override void ValidateNameInParentCollection(string newName) { }

        /// <summary>
        /// Renaming is likewise a no-op here; when connected, Name reports the live collective's
        /// name instead of the stored one.
        /// </summary>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad) { }

        /// <summary>
        /// Fallback for UniqueID, used whenever the server is not connected.
        /// </summary>
        private string _uniqueID;
        private PICollectiveMembers _members;
        /// <summary>
        /// Created on demand by the Collective getter and reset to null by Disconnect, so a
        /// reconnect builds a fresh one from the current channel.
        /// </summary>
        private OSIsoft.PI.Net.Collective _collective;
        /// <summary>
        /// Copied from the role entity in UpdateRole; AllowWriteValues also requires the server
        /// itself to be writable.
        /// </summary>
        private bool _roleAllowsValueWrites;

        /// <summary>
        /// Members are seeded from the directory provider, keyed by the connection entity's name;
        /// if Load returns null the collection stays empty.
        /// </summary>
        internal PICollective(PIServer server, Guid id, string uniqueID, string name, OSIsoft.PI.Configuration.ConnectionEntity connectionEntity, bool addAliases = false)
            : base(id)
        {
            // Initialize some class members
            StorageForName = AFName.Create(name);
            _uniqueID = uniqueID;
            // PIServer must be assigned before CreateSubCollections, which reads
            // PIServer.IsReadOnly.
            this.PIServer = server;
            CreateSubCollections();

            var collectiveMemberInfos = PIServersGlobal.PIDirectoryProvider.Load(connectionEntity.Name);

            // Add Members
            if (collectiveMemberInfos != null)
            {
                foreach (var info in collectiveMemberInfos)
                    this.Members.Add(info, addAliases);
            }

        }

        /// <summary>
        /// A null result from the directory provider leaves the existing members untouched rather
        /// than clearing them.
        /// </summary>
        internal void Update(OSIsoft.PI.Configuration.ConnectionEntity connectionEntity, bool inLoad = false)
        {
            // Update Members
            var collectiveMemberInfos = PIServersGlobal.PIDirectoryProvider.Load(connectionEntity.Name);

            if (collectiveMemberInfos != null)
                Update(collectiveMemberInfos, inLoad);
        }

        /// <summary>
        /// Reconciles the collection against the incoming list: members found in both get their
        /// role updated, new IDs are added and members absent from the list are removed. Example:
        /// with members {A, B} and infos {B, C}, B is updated, C is added and A is removed.
        /// </summary>
        internal void Update(IEnumerable<OSIsoft.PI.Net.DataArchiveInfo> collectiveMemberInfos, bool inLoad = false)
        {
            // ----- Update Members -----
            // identify potential members for removal (build list) (Use Dictionary<Guid,DBNull> for efficiency)
            var potentialRemovals = new Dictionary<Guid, DBNull>();
            
            // The snapshot is taken before any adds, so members added in the loop below are never
            // removal candidates and the live collection is not modified while being enumerated.
            PICollectiveMember[] members = new PICollectiveMember[this.Members.Count];
            this.Members.CopyTo(members, 0);

            // determine which collective members need updating (add or update role)

            foreach (OSIsoft.PI.Net.DataArchiveInfo info in collectiveMemberInfos) {
                Guid id = OSIsoft.AF.PI.PIServer.ConvertToServerID(info.Uid);

                // Despite the variable name, this records IDs that are present in the incoming
                // list; any snapshot member not recorded here is removed. A repeated Uid simply
                // overwrites its entry.
                potentialRemovals[id] = DBNull.Value;

                PICollectiveMember member = this.Members[id];

                if (member != null) {
                    member.UpdateRole(info, inLoad, false);
                } else {
                    this.Members.Add(info, false);
                }
            }

            foreach (PICollectiveMember member in members) {
                if (!potentialRemovals.TryGetValue(member.ID, out DBNull _))  {
                    // Removal raises events, and the InLoad flag is added only when the caller is
                    // loading.
                    var mode = AFCollectionMode.RaiseEvents | AFCollectionMode.Delete;

                    if (inLoad)
                        mode |= AFCollectionMode.InLoad;

                    this.Members.RemoveItemInternal(member, mode);
                }
            }
        }

        /// <summary>
        /// A null role entity changes nothing. If the role's Uid matches no member, CurrentMember
        /// keeps its previous value, and that member is still updated with serverInfo.
        /// </summary>
        private void UpdateRole(OSIsoft.PI.Configuration.RoleEntity roleEntity, OSIsoft.PI.Net.DataArchiveInfo serverInfo) {
            if (roleEntity != null) {
                _roleAllowsValueWrites = roleEntity.EnableWriteValues.Value;

                Guid id = OSIsoft.AF.PI.PIServer.ConvertToServerID(roleEntity.Uid);

                PICollectiveMember member = this.Members[id];

                if (member != null) {
                    CurrentMember = member;
                }

                if (CurrentMember != null)
                    CurrentMember.UpdateRole(serverInfo, false, true);
            }
        }

        /// <summary>
        /// The Collective is replaced only when it is bound to a different channel, so repeated
        /// calls on the same channel reuse the existing object.
        /// </summary>
        internal void UpdateRoleConnected(OSIsoft.PI.Net.ClientChannel channel) {
            // Needed to pickup collective members and collective definition
            if (this.Collective.Channel != channel)
                this.Collective = new OSIsoft.PI.Net.Collective(channel);

            var roleEntity = (OSIsoft.PI.Configuration.RoleEntity)channel.CurrentRole;

            if (roleEntity != null) {
                UpdateRole(roleEntity, Collective.CurrentRole);
            }
        }

        /// <summary>
        /// Builds the member collection only once; its read-only flag is copied from the server at
        /// that moment and does not follow later changes.
        /// </summary>
        private void CreateSubCollections() {
            // PICollective Members
            if (_members == null) {
                _members = new PICollectiveMembers(AFCollectionType.SubCollection, this);
                _members.IsReadOnly = this.PIServer.IsReadOnly;
            }
        }

        #region EqualsOverride
        /// <summary>Compares the members of the given object to see if they are equal.</summary>
        /// <param name="obj">An object to compare against.</param>
        public bool Equals(PICollective obj)
        {
            // Names compare case-insensitively, and then each of this collective's members must
            // exist in obj by ID and compare equal. Members that only obj holds are not examined.
            if (obj == null)
                return false;

            if (!AFSupport.StringCompare(this.Name, obj.Name, true))
                return false;

            foreach (var member in Members) {
                if (!obj.Members.Contains(member.ID))
                    return false;

                var compareMember = obj.Members[member.ID];

                if (!member.Equals(compareMember))
                    return false;
            }

            return true;
        }
        #endregion
        
        #region Public Properties
        /// <summary>
        /// When connected, the live collective's Uid is returned; otherwise it falls back to the
        /// value given at construction.
        /// </summary>
        public override string UniqueID {
            get {
                lock (this.PIServer.SyncObject) {
                    if (this.PIServer.IsConnectedToServer)
                        return this.Collective.Uid;
                }
                return _uniqueID;
            }
        }

        internal string Description
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                // When not connected, the getter returns a resource message instead of null, so
                // callers always receive a string.
                if (!this.PIServer.IsConnectedToServer)
                    return Properties.Resources.MSG_NOT_CONNECTED;

                return NonNullString(this.Collective.Description);
            }
            set {
                // A write happens only when the value differs from what the getter returns, which
                // may be the not-connected message. Any failure is passed to
                // PIException.ConvertAndThrowException.
                if (this.Description != value) {
                    try {
                        SetCollectiveDescription(value);
                        return;
                    } catch (Exception ex) {
                        PIException.ConvertAndThrowException(this.PIServer, ex);
                    }
                }
            }
        }

        public PIServer PIServer { get; private set; }

        /// <summary>
        /// Returns None when no member is current, for example after Disconnect.
        /// </summary>
        public OSIsoft.AF.Collective.AFServerRole ConnectedMemberType {
            get {
                if (this.PIServer != null && CurrentMember != null)
                {
                    return CurrentMember.ServerRole;
                }
                return OSIsoft.AF.Collective.AFServerRole.None;
            }
        }

        public bool AllowWriteValues {
            get {
                // Both conditions must hold: a writable server and a role that enables value
                // writes.
                return !this.PIServer.IsReadOnly && _roleAllowsValueWrites;
            }
        }

        public PICollectiveMember CurrentMember { get; internal set; }
        
        public PICollectiveMembers Members {
            [System.Diagnostics.DebuggerStepThrough()]
            get {
                CheckDeleted();
                return _members;
            }
        }
        #endregion

        #region FindPrimary Overloads
        /// <summary>
        /// Passes false, so the first primary found is returned without checking for a second one.
        /// </summary>
        public PICollectiveMember FindPrimary() {
            CheckDeleted();

            return FindPrimary(false);
        }
        #endregion

        #region SwitchMember Overloads
        public void SwitchMember(AFConnectionPreference preference = AFConnectionPreference.Any) {
            SwitchMember(false, null, preference);
        }

        public void SwitchMember(PICollectiveMember member) {
            SwitchMember(false, null, member);
        }

        /// <summary>
        /// InitEventItems and the switch run under the server lock. RaiseEventItems sits in
        /// finally, so queued events are raised even if the switch throws, and they are raised
        /// outside the lock.
        /// </summary>
        public void SwitchMember(bool autoPrompt, System.Windows.Forms.IWin32Window owner, AFConnectionPreference preference = AFConnectionPreference.Any) {
            CheckDeleted();

            if (this.PIServer != null) {
                bool eventItemsInitialized = false;

                try {
                    lock (this.PIServer.SyncObject) {
                        eventItemsInitialized = InitEventItems();
                        
                        this.PIServer.InternalSwitchMember(autoPrompt, owner, DetermineNewMember(preference));
                    }
                } finally {
                    RaiseEventItems(eventItemsInitialized);
                }
            }
        }

        public void SwitchMember(bool autoPrompt, System.Windows.Forms.IWin32Window owner, PICollectiveMember member) {
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            CheckDeleted();

            if (this.PIServer != null) {
                bool eventItemsInitialized = false;

                try {
                    lock (this.PIServer.SyncObject) {
                        eventItemsInitialized = InitEventItems();

                        // A member with a negative priority passes null instead of its connection
                        // key.
                        string newConnectionKey = (member.Priority >= 0) ? member.ConnectionKey : null;

                        this.PIServer.InternalSwitchMember(autoPrompt, owner, newConnectionKey);

                    }
                } finally {
                    RaiseEventItems(eventItemsInitialized);
                }
            }
        }

        public void SwitchMember(System.Net.NetworkCredential credential, AFConnectionPreference preference = AFConnectionPreference.Any) {
            // Defaults to PI user authentication when no mode is given.
            SwitchMember(credential, PIAuthenticationMode.PIUserAuthentication, preference);
        }

        public void SwitchMember(System.Net.NetworkCredential credential, PIAuthenticationMode authenticationMode, AFConnectionPreference preference = AFConnectionPreference.Any) {
            CheckDeleted();

            if (this.PIServer != null) {
                bool eventItemsInitialized = false;

                try {
                    lock (this.PIServer.SyncObject) {
                        eventItemsInitialized = InitEventItems();

                        this.PIServer.InternalSwitchMember(DetermineNewMember(preference), 0, null, credential, authenticationMode);
                    }
                } finally {
                    RaiseEventItems(eventItemsInitialized);
                }
            }
        }

        public void SwitchMember(System.Net.NetworkCredential credential, PICollectiveMember member) {
            SwitchMember(credential, PIAuthenticationMode.PIUserAuthentication, member);
        }

        public void SwitchMember(System.Net.NetworkCredential credential, PIAuthenticationMode authenticationMode, PICollectiveMember member) {
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            CheckDeleted();

            if (this.PIServer != null) {
                bool eventItemsInitialized = false;

                try {
                    lock (this.PIServer.SyncObject) {
                        eventItemsInitialized = InitEventItems();

                        string newConnectionKey = (member.Priority >= 0) ? member.ConnectionKey : null;

                        this.PIServer.InternalSwitchMember(newConnectionKey, 0, null, credential, authenticationMode);

                    }
                } finally {
                    RaiseEventItems(eventItemsInitialized);
                }
            }
        }
        #endregion
        public override string ToString() {
            return this.Name;
        }

        #region IAFChangedEvent
        public event EventHandler<AFChangedEventArgs> Changed;

        /// <summary>
        /// Nothing is queued when there is no server or events are disabled. A collective event is
        /// queued only if a handler is attached, but the server sub-object event is added in either
        /// case.
        /// </summary>
        private void AddCollectiveChangedEvent(AFChangeAction action) {

            if (this.PIServer == null || !this.PIServer.EventsEnabled)
                return;

            if (this.Changed != null) {

                var args = new AFChangedEventArgs(action);

                this.PIServer.EventQueue.AddEvent(this, args);


            }

            AddSystemSubObjectChangedEvent(action);
        }

        /// <summary>
        /// setDirty goes through SetDirty, which queues its own Change event first. Unlike
        /// AddCollectiveChangedEvent, this returns early when no handler is attached, so no server
        /// sub-object event is added either. The args identify the collective member by id.
        /// </summary>
        internal void AddCollectiveSubObjectChangedEvent(AFChangeAction action, Guid id, bool setDirty) {

            if (setDirty) {
                SetDirty(null, true /*raise event*/, true /*add modifed object*/ );
            }

            if (this.PIServer == null || !this.PIServer.EventsEnabled)
                return;

            if (this.Changed == null)
                return;

            var args = new AFChangedEventArgs(action, AFIdentity.CollectiveMember, id, Guid.Empty);
            this.PIServer.EventQueue.AddEvent(this, args);

            AddSystemSubObjectChangedEvent(action);
        }

        internal void RaiseChanged(OSIsoft.AF.Diagnostics.AFETWTraceBuffer buffer, AFChangedEventArgs e) {

            // Copying the delegate to a local keeps a concurrent unsubscribe from leaving it null
            // between the check and the call.
            var changed = this.Changed;

            if (changed != null) {
                // When a trace buffer is supplied, the handlers in the invocation list are written
                // to it before they are invoked.
                if (buffer != null)
                    OSIsoft.AF.Diagnostics.AFETWTrace.WriteEvents(buffer, OSIsoft.AF.Properties.NonTranslatable.ETW_CHANGED_EVENT, changed.GetInvocationList());
                changed(this, e);
            }
        }

        private void AddSystemSubObjectChangedEvent(AFChangeAction action) {

            if (this.PIServer != null) {
                AFChangeAction sysAction;

                // Maps the collective's action to the server-level sub-object action: Delete
                // becomes SubObjectRemove, Refresh becomes SubObjectRefresh, and CheckOut and
                // every other action become SubObjectChange.
                switch (action) {
                    case AFChangeAction.CheckOut:
                        sysAction = AFChangeAction.SubObjectChange;
                        break;
                    case AFChangeAction.Delete:
                        sysAction = AFChangeAction.SubObjectRemove;
                        break;
                    case AFChangeAction.Refresh:
                        sysAction = AFChangeAction.SubObjectRefresh;
                        break;
                    default:
                        sysAction = AFChangeAction.SubObjectChange;
                        break;
                }

                this.PIServer.AddSubObjectChangedEvent(sysAction, this.Identity, this.ID, Guid.Empty);
            }
        }
        #endregion
        #region Internal Properties

        internal string Name {
            [System.Diagnostics.DebuggerStepThrough()]
            get {
                // Called in constructor so PIServer can be null
                if (this.PIServer == null)
                    return this.MyName;

                // When connected, the live collective's name wins; otherwise the stored name is
                // used.
                lock (this.PIServer.SyncObject) {
                    if (this.PIServer.IsConnectedToServer)
                        return this.Collective.Name;
                }
                return this.MyName;
            }
        }

        internal bool IsDirty {
            get; private set;
        }

        internal override bool SetDirty(AFObject parentObject = null, bool raiseEvents = true, bool addModifiedObject = true) {
            // Returns true only on the transition from clean to dirty. Example: the first call on
            // a clean object returns true and a second call returns false. parentObject and
            // addModifiedObject are not used here.
            bool isDirty = !this.IsDirty;

            this.IsDirty = true;

            if (raiseEvents)
                AddCollectiveChangedEvent(AFChangeAction.Change);

            return isDirty;
        }

        /// <summary>
        /// Chooses what the first Collective access does: update only the current role (direct
        /// connect) or reconcile the full member list.
        /// </summary>
        internal bool IsDirectConnect { get; set; }

        internal OSIsoft.PI.Net.Collective Collective {
            get {
                // Double-checked creation: the network collective is built outside the lock and
                // discarded if another thread assigned one first.
                if (_collective == null) {
                    var collective = new OSIsoft.PI.Net.Collective(this.PIServer.Channel);

                    lock (this.PIServer.SyncObject) {
                        if (_collective == null) {
                            // The field is assigned before the updates run, because both paths
                            // read Collective again; the nested read then finds the field set and
                            // does not build another one.
                            _collective = collective;

                            if (IsDirectConnect) {
                                UpdateRoleConnected(this.PIServer.Channel);
                            } else {
                                Update(_collective.Members);
                            }
                        }
                    }
                }
                return _collective;
            }
            set {
                // Assigned under the same lock the getter uses, so a reader never sees a
                // half-finished swap.
                lock (this.PIServer.SyncObject) {
                    if (_collective != value)
                        _collective = value;
                }
            }
        }
        #endregion

        internal void Refresh() {
            // Does nothing before the collective has been created.
            if (_collective != null)
                _collective.Refresh();
        }

        internal void Disconnect() {
            // Clearing both makes ConnectedMemberType report None and forces the next Collective
            // access to rebuild from the server's current channel.
            CurrentMember = null;
            _collective = null;
        }

        internal void SetCollectiveDescription(string newDescription) {
            ValidateDescription(newDescription);
            this.Collective.SetDescription(newDescription);
        }

        internal void SetMemberDescription(OSIsoft.PI.Net.DataArchiveInfo collectiveMemberInfo, string newDescription) {
            ValidateDescription(newDescription);

            // In direct-connect mode only the member this client is connected to may have its
            // description changed; any other member is rejected.
            if (IsDirectConnect && collectiveMemberInfo != this.CurrentMember.CollectiveMemberInfo) {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PICollective_DirectConnect_SetDescription_OtherMember, collectiveMemberInfo.Name, CurrentMember.CollectiveMemberInfo.Name));
            }

            this.Collective.SetMemberDescription(collectiveMemberInfo, newDescription);
        }

        /// <summary>
        /// The primary is tried first when the preference is RequirePrimary, or when it is Any and
        /// the current member is not the primary. A primary with a non-negative priority gives its
        /// connection key, and RequirePrimary throws if there is none. Otherwise the role settings
        /// are cycled through.
        /// </summary>
        private string DetermineNewMember(AFConnectionPreference preference) {
            // [AFConnectionPreference.Any, null] [AFConnectionPreference.Any, current member] [AFConnectionPreference.Any, primary] [AFConnectionPreference.Any, !primary] [AFConnectionPreference.RequirePrimary, any] [AFConnectionPreference.RequirePrimary, null]

            if (preference == AFConnectionPreference.RequirePrimary || ((preference == AFConnectionPreference.Any) && (CurrentMember == null || CurrentMember.ServerRole != OSIsoft.AF.Collective.AFServerRole.Primary))) {

                // either we require a primary, or we want likely primary and
                // we are currently not connect to the likely primary
                PICollectiveMember pm = this.FindPrimary();

                if (pm != null && pm.Priority >= 0) {
                    return pm.ConnectionKey;
                }
                else if (preference == AFConnectionPreference.RequirePrimary) {
                    throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_CANNOT_SWITCH_TO_PRIMARY);
                }
            }

            // Settings are ordered by ascending priority, then by case-insensitive name. The
            // method returns the first entry with a non-negative priority after the current
            // member, wrapping round to the first such entry. Example: A=1, B=2, C=-1 with B
            // current: A is remembered, B is matched, C is skipped, so A is returned.
            var rs = this.PIServer.GetCollectiveRoleSettings();

            if (rs != null) {
                var list = new List<OSIsoft.PI.Configuration.RoleSettings>(rs);

                list.Sort((OSIsoft.PI.Configuration.RoleSettings lhs, OSIsoft.PI.Configuration.RoleSettings rhs) => {
                    int diff = lhs.Priority.CompareTo(rhs.Priority);
                    if (diff != 0)
                        return diff;

                    return System.StringComparer.InvariantCultureIgnoreCase.Compare(lhs.Name, rhs.Name);
                });

                string newMember = null;
                // With no current member this starts as true, so the first entry with a
                // non-negative priority is returned at once.
                bool seenCurrentMember = (CurrentMember == null);

                foreach (var setting in list) {
                    if (String.IsNullOrEmpty(newMember) && setting.Priority >= 0)
                        newMember = setting.Uid;

                    if (!seenCurrentMember) {
                        if (setting.Uid.Equals(CurrentMember.UniqueID, StringComparison.OrdinalIgnoreCase))
                            seenCurrentMember = true;
                    }
                    else if (setting.Priority >= 0) {
                        return setting.Uid;
                    }
                }
                return newMember;
            }
            // Null is returned when the server supplies no role settings.
            return null;
        }

        private PICollectiveMember FindPrimary(bool checkForOnePrimary) {
            lock (this.PIServer.SyncObject) {
                // When connected, the live collective's primary role is looked up by ID. If that
                // ID matches no member, the method falls back to scanning the members' ServerRole.
                if (this.PIServer.IsConnectedToServer) {
                    OSIsoft.PI.Net.DataArchiveInfo info = this.Collective.PrimaryRole;

                    var connectedMember = Members[OSIsoft.AF.PI.PIServer.ConvertToServerID(info.Uid)];
                    if (connectedMember != null)
                        return connectedMember;
                }
            }

            PICollectiveMember primaryMember = null;

            foreach (PICollectiveMember member in Members) {
                if (member.ServerRole == OSIsoft.AF.Collective.AFServerRole.Primary) {
                    // Without the duplicate check the first primary wins. With it, a second
                    // primary causes an InvalidProgramException naming both members.
                    if (!checkForOnePrimary) {
                        primaryMember = member;
                        break;
                    }
                    else if (primaryMember != null) {
                        throw new InvalidProgramException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_DUPLICATE_PRIMARY_DEFINED, primaryMember.Name, member.Name, this.Name));
                    }

                    primaryMember = member;
                }
            }
            return primaryMember;
        }
    }
}
