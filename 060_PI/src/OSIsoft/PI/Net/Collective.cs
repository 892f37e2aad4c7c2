using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents a collection of Primary and Secondary PI Data Archives
    /// that share a common configuration and store data in the same Archive files. 
    /// The functionality defined by <see cref="Collective"/> is used by a wide variety of highly-available client applications. The methods defined in 
    /// this class can be used to generate reports, modify the configuration of the collective and communicate with individual members.
    /// </summary>
    public class Collective
    {
        readonly object _lock = new object();

        ClientChannel _channel;
        string _description;
        DataArchiveInfo _primary;
        bool _refreshing;
        ServiceEntity _service;
        PIStatus _status;
        bool? _supportsRangeDelete;

        readonly Dictionary<string, DataArchiveInfo> _members = new Dictionary<string, DataArchiveInfo>();

        /// <summary>
        /// Creates a Collective object. This constructor should not be called directly; use <see cref="ClientChannelExtensions.GetCollective" />
        /// to retrieve a valid Collective object.
        /// </summary>
        /// <param name="channel">A channel connected to a PI Data Archive belonging to a collective.</param>
        public Collective(ClientChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }
            if (!channel.Connected)
            {
                throw new ArgumentException(Localizable.NotConnected, nameof(channel));
            }

            // Fails for servers older than the high-availability version. The out value carries
            // the version needed for the exception.
            if (!channel.ServerVersion.SupportHighAvailability(out Version version))
            {
                throw new PIVersionNotSupportedException("Server does not support high availability", version);
            }

            RoleEntity role = channel.CurrentRole;
            // A null role compares unequal to both types, so a channel with no role is rejected
            // like a standalone server.
            if (role?.Type != RoleEntityType.Primary &&
                role?.Type != RoleEntityType.Secondary)
            {
                throw new ArgumentException(Localizable.NotConnectingToCollective, nameof(channel));
            }

            _channel = channel;
            _service = channel.Connection.Service;
            // The first load runs without the lock because no event handler is attached yet. Later
            // loads triggered by Opened take the lock, since they run on the channel's threads.
            RefreshMembers();
            // A reopen can bind to another member with a different service entity, so _service is
            // replaced before the members are rebuilt from it.
            channel.Opened += (sender, e) =>
            {
                Connection connection = channel.Connection;
                _service = connection.Service;
                lock (_lock)
                {
                    RefreshMembers();
                }
            };
            channel.CollectiveStatusChange += (sender, e) =>
            {
                OnCollectiveChange(nameof(channel.CollectiveStatusChange));
            };
            channel.StructureChange += (sender, e) =>
            {
                OnCollectiveChange(nameof(channel.StructureChange));
            };
        }

        /// <summary>
        /// Gets the channel connected to this collective.
        /// </summary>
        public ClientChannel Channel
        {
            get
            {
                ValidateCollective();
                return _channel;
            }
        }

        /// <summary>
        /// Gets the DateTime when the configuration of this collective was last changed.
        /// </summary>
        public DateTime? LastConfigurationChange
        {
            get
            {
                ValidateCollective();
                return _service.LastCollectiveConfigChange;
            }
        }

        /// <summary>
        /// Gets the description for this collective. This information is stored in the configuration of the collective and
        /// can be changed using the Server Message Subsystem (SMT) or <see cref="Collective.SetDescription(string)"/>.
        /// </summary>
        public string Description
        {
            get
            {
                ValidateCollective();
                if (_description == null)
                {
                    Refresh();
                }
                return _description;
            }
        }

        /// <summary>
        /// Gets the unique identifier for this collective. This information is stored in the configuration of the collective and
        /// can be changed using the Server Message Subsystem (SMT).
        /// </summary>
        public string Uid
        {
            get
            {
                ValidateCollective();
                return _service.ID;
            }
        }

        /// <summary>
        /// Gets the name of the collective (used to looked up this collective in the PI Directory). To change the name, use <see cref="O:Collective.Rename"/>.
        /// </summary>
        public string Name
        {
            get
            {
                ValidateCollective();
                return _service.Name;
            }
        }

        /// <summary>
        /// Gets the status of the collective. The status indicates if the whether the collective if online and is synchronizing.
        /// </summary>
        public PIStatus Status
        {
            get
            {
                ValidateCollective();
                if (_status == null)
                {
                    Refresh();
                }
                return _status;
            }
        }

        /// <summary>
        /// Gets the failover preference of the current collective connection.
        /// </summary>
        public ConnectionPreference ConnectionPreference
        {
            get
            {
                ValidateCollective();
                return _channel.Connection.Behavior.Preference;
            }
        }

        /// <summary>
        /// Gets the information about the current member of the collective.
        /// </summary>
        public DataArchiveInfo CurrentRole
        {
            get
            {
                ValidateCollective();
                lock (_lock)
                {
                    // Throws KeyNotFoundException if the channel's current role is not in the
                    // member dictionary, for example between a role change and the next refresh.
                    return _members[_channel.CurrentRole.Uid];
                }
            }
        }

        /// <summary>
        /// Gets the information about the primary member of the collective. 
        /// </summary>
        public DataArchiveInfo PrimaryRole
        {
            get
            {
                ValidateCollective();
                lock (_lock)
                {
                    return _primary;
                }
            }
        }

        /// <summary>
        /// Gets collection of PI Data Archives that are part of this collective.
        /// </summary>
        public ICollection<DataArchiveInfo> Members
        {
            get
            {
                ValidateCollective();
                lock (_lock)
                {
                    // Returns the live value collection of the dictionary. The lock covers only
                    // fetching it, not later enumeration by the caller.
                    return _members.Values;
                }
            }
        }

        /// <summary>
        /// Gets if the collective supports the Range Delete event.
        /// </summary>
        public bool SupportsRangeDelete
        {
            get
            {
                ValidateCollective();
                lock (_lock)
                {
                    if (_supportsRangeDelete == null)
                    {
                        // True only when every member supports range delete. The value is cached
                        // until the next refresh. With no members All returns true.
                        _supportsRangeDelete = _members.Values.All(x =>
                        {
                            return x.Version.SupportRangeDeleteEvent(out Version _);
                        });
                    }
                    return (bool)_supportsRangeDelete;
                }
            }
        }

        /// <summary>
        /// Every public operation that calls this fails once RemoveMember has set the channel to
        /// null.
        /// </summary>
        void ValidateCollective()
        {
            if (_channel == null)
            {
                throw new InvalidOperationException("Collective has been deleted");
            }
        }

        /// <summary>
        /// Rebuilds the member dictionary from _service.Roles and keeps existing DataArchiveInfo
        /// instances where the Uid matches, so references callers already hold, such as the result
        /// of CurrentRole, stay valid after a refresh. Callers hold _lock, apart from the
        /// constructor, which runs before any event handler is attached.
        /// </summary>
        void RefreshMembers()
        {
            // Status is cleared so the next read of Status queries the server instead of returning
            // a value from before the membership changed.
            _status = null; // Membership has been changed, status shouldn't be trusted anymore. Next time we query status, we should query server.

            // Get data about all collective members
            Connection connection = _channel.Connection;
            // A directory entry under the connection's name takes precedence over the settings the
            // connection was opened with, so user overrides are applied when they exist.
            var preferences = connection.Directory.GetConnection(connection.Configuration.Name) ?? connection.Configuration;
            ConnectionBinding binding = preferences.Binding;
            var newMembers = new List<DataArchiveInfo>();
            foreach (RoleEntity role in _service.Roles.Values)
            {
                DataArchiveInfo member;
                // Stored per-member settings only apply when the binding describes a collective.
                // Roles with no stored settings get a default binding.
                if (binding.IsCollective)
                {
                    // Use user preferences
                    member = binding.RoleSettings.TryGetValue(role.Uid, out RoleSettings settings) ? new DataArchiveInfo(role, settings, this) : new DataArchiveInfo(role, new ConnectionBinding(), this);
                }
                else
                {
                    // Use default preferences
                    member = new DataArchiveInfo(role, new ConnectionBinding(), this);
                }
                newMembers.Add(member);
            }

            // Update collection
            HashSet<string> uids = new HashSet<string>(_members.Keys);
            // Every Uid still present is removed from the set, so after the loop the set holds
            // only members that have left. For example, old keys {A,B,C} and new roles {B,C,D}: B
            // and C are updated, D is added, and A is removed below.
            for (int index = newMembers.Count - 1; index >= 0; index--)
            {
                DataArchiveInfo newMember = newMembers[index];
                string uid = newMember.Uid;

                if (_members.TryGetValue(uid, out DataArchiveInfo member))
                {
                    uids.Remove(uid);

                    // Update the existing member if it has changed, or the member is current
                    if (newMember.Uid == _channel.CurrentRole.Uid || !member.Equals(newMember))
                    {
                        // Copy role entity and settings
                        member.UpdateRoleEntity(newMember.Entity);
                        member.UpdateRoleSettings(newMember.Settings);
                    }
                }

                // Add new member to collection
                else
                {
                    _members.Add(uid, newMember);
                }
            }

            // Remove deleted from collection
            foreach (string uid in uids)
            {
                _members.Remove(uid);
            }

            // With one member that member is the primary, whatever its role type. Otherwise Single
            // throws unless exactly one member has the Primary role, so zero or two primaries fail
            // the refresh.
            _primary = (_members.Count == 1 ? Members.Single() : Members.Single(info => info.Role == RoleEntityType.Primary));
        }

        /// <summary>
        /// Event handler entry point. Every exception is traced and swallowed so an error during
        /// refresh never escapes to the channel raising the event.
        /// </summary>
        void OnCollectiveChange(string eventName)
        {
            ExecutionTrace.TraceCollectiveOnCollectiveChangeEnter(eventName);
            try
            {
                // The channel is set to null once the collective is removed, after which events
                // are ignored.
                if (_channel == null)
                {
                    ExecutionTrace.TraceCollectiveOnCollectiveChangeCollectiveRemoved();
                    return;
                }
                Refresh(_channel);
            }
            catch (Exception ex)
            {
                ExecutionTrace.TracePINetException(ex);
            }
            finally
            {
                ExecutionTrace.TraceCollectiveOnCollectiveChangeExit(eventName);
            }
        }

        /// <summary>
        /// Creates a new connection to the specified member of the collective. This is a synchronous
        /// call that will block until the new connection is established.  It may throw errors if it can not connect to
        /// the specified member of the collective.
        /// </summary>
        /// <param name="member">The member of the collective. This should be a member of <see cref="Members" />.</param>
        /// <returns>
        /// A connection to the specified member of the collective.
        /// </returns>
        public ClientChannel CreateConnectionTo(DataArchiveInfo member)
        {
            ValidateCollective();
            // Connects to the member with this collective's credential and a fresh reconnect
            // behavior, so the new channel does not share failover state with this one.
            var channel = ClientChannel.BindToServer(member.Path, member.Port, null, member.OpenTimeout,
                member.OperationTimeout, _channel.Connection.Credential, new ReconnectBehavior());
            // Update role because role can change and there is no way for us to detect it.
            lock (_lock)
            {
                // The member's role is taken from the newly opened channel, since roles can change
                // and no event reports the change.
                member.UpdateRoleEntity(channel.CurrentRole);
            }
            return channel;
        }

        /// <summary>
        /// Creates a new connection to the specified member of the collective. This is a synchronous
        /// call that will block until the new connection is established.  It may throw errors if it can not connect to
        /// the specified member of the collective.
        /// </summary>
        /// <param name="member">The member of the collective. This should be a member of <see cref="Members" />.</param>
        /// <param name="credential">The credentials to use.</param>
        /// <returns>
        /// A connection to the specified member of the collective.
        /// </returns>
        public ClientChannel CreateConnectionTo(DataArchiveInfo member, System.Net.NetworkCredential credential)
        {
            ValidateCollective();
            var channel = ClientChannel.BindToServerAs(member.Path, member.Port, null, member.OpenTimeout,
                member.OperationTimeout, credential, new ReconnectBehavior());
            // Update role because role can change and there is no way for us to detect it.
            lock (_lock)
            {
                member.UpdateRoleEntity(channel.CurrentRole);
            }
            return channel;
        }

        /// <summary>
        /// Creates a new connection to the specified member of the collective. This is a synchronous
        /// call that will block until the new connection is established.  It may throw errors if it can not connect to
        /// the specified member of the collective.
        /// </summary>
        /// <param name="member">The member of the collective. This should be a member of <see cref="Members" />.</param>
        /// <param name="credential">The credentials to use.</param>
        /// <returns>
        /// A connection to the specified member of the collective.
        /// </returns>
        public ClientChannel CreateConnectionTo(DataArchiveInfo member, PICredential credential)
        {
            ValidateCollective();
            var channel = ClientChannel.BindToServerAs(member.Path, member.Port, null, member.OpenTimeout,
                member.OperationTimeout, credential, new ReconnectBehavior());
            // Update role because role can change and there is no way for us to detect it.
            lock (_lock)
            {
                member.UpdateRoleEntity(channel.CurrentRole);
            }
            return channel;
        }

        /// <summary>
        /// Creates a new connection to the specified member of the collective. This is a synchronous
        /// call that will block until the new connection is established.  It may throw errors if it can not connect to
        /// the specified member of the collective.
        /// </summary>
        /// <param name="member">The member of the collective. This should be a member of <see cref="Members" />.</param>
        /// <param name="securityModes">Preferred securities modes ordered by priority.</param>
        /// <returns>
        /// A connection to the specified member of the collective.
        /// </returns>
        public ClientChannel CreateConnectionTo(DataArchiveInfo member, IList<PISecurityMode> securityModes)
        {
            ValidateCollective();
            // The security modes are copied into a new list before binding.
            var channel = ClientChannel.BindToServer(member.Path, member.Port, null, member.OpenTimeout,
                member.OperationTimeout, securityModes.ToList(), new ReconnectBehavior());
            // Update role because role can change and there is no way for us to detect it.
            lock (_lock)
            {
                member.UpdateRoleEntity(channel.CurrentRole);
            }
            return channel;
        }

        /// <summary>
        /// Switch to the next member of the collective. The next member is based on the preference of the current primary member.
        /// Also, if the current member is the primary and has run out of storage, it will forcefully switch to next member.
        /// </summary>
        public void SwitchMember()
        {
            ValidateCollective();
            // The next role is chosen by the current connection behavior, which decides the
            // failover order.
            RoleEntity nextRole = _channel.Connection.Behavior.GetNextRole();
            _channel.SwitchRole(nextRole.Uid);
        }

        /// <summary>
        /// Switch to the specified member of the collective.
        /// </summary>
        /// <param name="member">The member of the collective. This should be a member of <see cref="Members" />.</param>
        public void SwitchMember(DataArchiveInfo member)
        {
            // This overload does not call ValidateCollective, so after removal it fails on the
            // null channel instead of with the "deleted" message.
            _channel.SwitchRole(member.Uid);
        }

        /// <summary>
        /// Exports the collective as a PI Directory snap-shot including overrides and preferences.
        /// </summary>
        public void Export(IPIDirectoryProvider directory)
        {
            if (directory == null)
            {
                throw new ArgumentNullException(nameof(directory));
            }

            Connection connection = _channel.Connection;
            // A lookup miss leaves both outputs null, so it is reported before they are used.
            if (!directory.TryGetConfiguration(connection.Service.Name, out ConnectionEntity connectionEntity, out ServiceEntity serviceEntity))
            {
                throw new InvalidOperationException(string.Format(Localizable.ConfigurationNotFound, connection.Service.Name));
            }

            // Copy settings from the current member so that known good connection behavior is maintained
            serviceEntity.CurrentRole = CurrentRole.Entity;

            // Need to copy from current on-going connection settings.
            ConnectionBinding binding = connectionEntity.Binding;
            // A non-collective binding is replaced with one built from the live service, so
            // per-member settings have somewhere to go.
            if (!binding.IsCollective)
            {
                binding = new ConnectionBinding(connection.Service);
                connectionEntity.Binding = binding;
            }

            // We need to add/update member information to RoleEntities/RoleSettings because if a new member is added to collective
            // i.e. merge is called, the binding of the connection doesn't contains the record for the new member
            RoleList roles = serviceEntity.Roles;
            RoleSettingsList settings = binding.RoleSettings;
            // Starts with every stored Uid. Each live member removes its own, so what remains are
            // entries for members no longer in the collective.
            HashSet<string> ids = new HashSet<string>(settings.Keys); // ids will contain all the obsolete members after the rolling below
            lock (_lock)
            {
                foreach (DataArchiveInfo info in _members.Values)
                {
                    string id = info.Uid;

                    RoleEntity role;
                    if (settings.TryGetValue(id, out RoleSettings member)) // Update
                    {
                        ids.Remove(id);
                        // An existing settings entry assumes a matching role entry already exists
                        // in the service entity.
                        role = roles[id];
                    }
                    else // Add
                    {
                        member = new RoleSettings
                        {
                            Uid = info.Uid
                        };
                        settings.Add(member);

                        role = new RoleEntity
                        {
                            Uid = info.Uid,
                            Version = info.Version
                        };
                        roles.Add(role);
                    }
                    info.CopyTo(member);

                    // Override path if different
                    string path = info.Path;
                    // The path override is written only when the member's current path differs,
                    // ignoring case, from the path the role entity resolves to.
                    if (!role.GetPath().Equals(path, StringComparison.OrdinalIgnoreCase))
                    {
                        directory.OverridePath(serviceEntity.Name, role.Uid, path);
                    }
                }
            }

            // Remove obsolete entries
            foreach (string id in ids)
            {
                settings.Remove(id);
            }

            directory.UpdateConnection(connectionEntity);
        }

        /// <summary>
        /// Replaces the service entity and members, then copies each member's configuration from
        /// the collective structure table. Fields missing from a member's row leave that member's
        /// current value unchanged. CommPeriod and SyncPeriod are stored as whole seconds, so 30
        /// becomes 00:00:30.
        /// </summary>
        unsafe void RefreshConfiguration(IVariantTableTable schema)
        {
            ServiceEntity service = SessionInfo.GetServiceEntity(schema);
            _service = service;
            RefreshMembers();

            // Get collective structure
            using (IVariantTable collectiveTable = SessionInfo.GetCollectiveStructure(schema))
            {
                // The collective description is read here from the structure table, which also
                // fills _description for the Description property.
                _description = PIString.FromSBytePointer(UnsafeNativeMethods.ServerInfo.GetCollectiveDescription(collectiveTable.Pointer));

                // Get member configurations
                using (IVariantTableTable memberConfigurations = SessionInfo.GetCollectiveMemberConfigurations(collectiveTable))
                {
                    foreach (DataArchiveInfo member in Members)
                    {
                        // Member rows are looked up by member name, not by Uid.
                        using (IVariantTable configuration = memberConfigurations[member.Name])
                        {
                            if (configuration.TryGetValue("Description", out string description))
                            {
                                member.Description = description;
                            }
                            if (configuration.TryGetValue("CommPeriod", out uint period))
                            {
                                // The same uint variable is reused for SyncPeriod below. It is
                                // only read when TryGetValue succeeds.
                                member.CommunicationPeriod = TimeSpan.FromSeconds(period);
                            }
                            if (configuration.TryGetValue("SyncPeriod", out period))
                            {
                                member.SynchronizationPeriod = TimeSpan.FromSeconds(period);
                            }
                            if (configuration.TryGetValue("PublicCert", out byte[] publicCert))
                            {
                                // A null certificate blob clears the member's certificate instead
                                // of throwing.
                                member.PublicCertificate = publicCert?.ToPublicCertificate();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queries the current member of the collective for configuration and status updates.
        /// </summary>
        public void Refresh()
        {
            ExecutionTrace.TraceCollectiveRefreshEnter();
            try
            {
                Refresh(Channel);
            }
            finally
            {
                ExecutionTrace.TraceRefreshExit();
            }
        }

        /// <summary>
        /// Refresh runs under _lock and sets _refreshing while it holds it. A second caller that
        /// sees the flag takes and releases the lock only to wait for the running refresh to
        /// finish, then returns without querying again, so it reads the data that refresh just
        /// loaded. The flag is read outside the lock, so two callers can both see false; the lock
        /// then makes them run one after the other.
        /// </summary>
        void Refresh(ClientChannel connection)
        {
            if (_refreshing)
            {
                ExecutionTrace.TraceCollectiveRefreshing();

                // Wait for the refresh to complete
                lock (_lock)
                {
                }
                return;
            }

            // Get updates
            lock (_lock)
            {
                _refreshing = true;
                try
                {
                    // Get fresh data
                    using (IVariantTableTable schema = connection.GetSchema())
                    {
                        // Configuration is loaded first so that Members holds the current set
                        // before the status rows are looked up by member name below.
                        RefreshConfiguration(schema);

                        // Get collective status
                        ServiceEntity service = SessionInfo.GetServiceEntity(schema);
                        using (IVariantTable statusTable = SessionInfo.GetCollectiveStatus(schema))
                        {
                            using (IVariantTableTable memberStatuses = SessionInfo.GetCollectiveMemberStatuses(statusTable))
                            {
                                // Copy number properties
                                foreach (DataArchiveInfo member in Members)
                                {
                                    using (IVariantTable memberStatus = memberStatuses[member.Name])
                                    {
                                        member.Statistics = new CollectiveMemberStatistics(memberStatus);
                                    }
                                    // Load level comes from the service entity in this schema, not
                                    // from the status table.
                                    member.LoadLevel = service.Roles[member.Uid].LoadLevel;
                                }

                                // Copy collective status
                                using (IVariantTable collectiveStatus = (IVariantTable)statusTable["CollectiveStatus"])
                                {
                                    // A reply without the collective status field is treated as
                                    // corrupt and aborts the refresh. The finally block still
                                    // clears _refreshing.
                                    if (!collectiveStatus.TryGetValue("Status", out int status))
                                    {
                                        throw new PIConfigurationException("Return is corrupted: Not able to find collective status.");
                                    }
                                    _status = new PIStatus(status, PIObjectType.Unknown);
                                }
                            }
                        }

                        // Reset optional supports
                        _supportsRangeDelete = null;
                    }
                }
                finally
                {
                    _refreshing = false;
                }
            }
        }

        /// <summary>
        /// Sets the unique identifier and description for this collective. This information is stored in the configuration of the collective and
        /// can be changed later.
        /// </summary>
        /// <param name="description">The description for this collective.</param>
        /// <param name="newUid">The unique identifier for the collective.</param>
        public void SetProperties(string description, string newUid)
        {
            // These setters commit through CommitCollectiveConfigurationChange, which refreshes
            // afterwards so the cached properties match the server.
            ExecutionTrace.TraceCollectiveSetProperties("CollectiveProperties");
            ValidateCollective();
            if (newUid == null)
            {
                throw new ArgumentNullException(nameof(newUid));
            }
            if (string.IsNullOrWhiteSpace(newUid))
            {
                throw new ArgumentException(Localizable.EmptyString, nameof(newUid));
            }
            using (VariantTable changes = new VariantTable())
            {
                // A null description is sent as an empty string, which clears it.
                changes.Add("Description", description ?? string.Empty);
                changes.Add("CollectiveID", newUid);
                CommitCollectiveConfigurationChange(changes, PITableAction.Edit);
            }
        }

        /// <summary>
        /// Sets the description for this collective. This information is stored in the configuration of the collective.
        /// </summary>
        /// <param name="description">The description for this collective.</param>
        public void SetDescription(string description)
        {
            ExecutionTrace.TraceCollectiveSetProperties("Description");
            ValidateCollective();
            using (VariantTable changes = new VariantTable())
            {
                changes.Add("Description", description ?? string.Empty);
                CommitCollectiveConfigurationChange(changes, PITableAction.Edit);
            }
        }

        /// <summary>
        /// Renames this collective.
        /// </summary>
        /// <param name="newName">The new name.</param>
        public void Rename(string newName)
        {
            ExecutionTrace.TraceCollectiveRename();
            ValidateCollective();
            if (newName == null)
            {
                throw new ArgumentNullException("NewName");
            }
            if (string.IsNullOrWhiteSpace(newName))
            {
                throw new ArgumentException(Localizable.EmptyString, "NewName");
            }
            using (VariantTable changes = new VariantTable())
            {
                changes.Add("NewName", newName);
                CommitCollectiveConfigurationChange(changes, PITableAction.Edit);
            }
        }

        /// <summary>
        /// Sets the unique identifier for this collective. This information is stored in the configuration of the collective.
        /// </summary>
        /// <param name="newUid">The unique identifier for the collective.</param>
        public void SetUid(string newUid)
        {
            ExecutionTrace.TraceCollectiveSetProperties("Uid");
            ValidateCollective();
            if (newUid == null)
            {
                throw new ArgumentNullException(nameof(newUid));
            }
            if (string.IsNullOrWhiteSpace(newUid))
            {
                throw new ArgumentException(Localizable.EmptyString, nameof(newUid));
            }
            using (VariantTable changes = new VariantTable())
            {
                changes.Add("CollectiveID", newUid);
                CommitCollectiveConfigurationChange(changes, PITableAction.Edit);
            }
        }

        /// <summary>
        /// Writes the server's collective and role through the server configuration table.
        /// AddOrEdit also turns an existing server entry into a member. The certificate is sent
        /// only when one is given.
        /// </summary>
        static void AddMember(OperationHandle handle, string collectiveName, string memberName, RoleEntityType role,
            X509Certificate2 publicCertificate)
        {
            using (VariantTable changes = new VariantTable())
            {
                changes.Add("Collective", collectiveName);
                changes.Add("Role", (int)role);
                if (publicCertificate != null)
                {
                    byte[] publicCertificateBinary = publicCertificate.ToByteArray();
                    changes.Add("PublicCert", publicCertificateBinary);
                }
                Server.CommitServerConfigurationChange(handle, PITableAction.AddOrEdit, memberName, changes);
            }
        }

        /// <summary>
        /// Adds a new member to the collective. Throws an <see cref="PIVersionNotSupportedException"/> if cert authentication is
        /// not supported and <paramref name="publicCertificate"/> isn't null.
        /// </summary>
        /// <param name="secondaryMachineName">The name of the new member.</param>
        /// <param name="publicCertificate">The public X509 certificate that the primary data archive uses to authenticate the Secondary data archive. If the public cert
        /// isn't set, the primary data archive will use Windows authentication.</param>
        public void AddMember(string secondaryMachineName, X509Certificate2 publicCertificate = null)
        {
            // The certificate version check runs before the channel is validated. With a
            // certificate and a removed collective it throws on the null channel.
            if (publicCertificate != null && !_channel.ServerVersion.SupportCollectiveCertificates(out Version version))
            {
                throw new PIVersionNotSupportedException(Localizable.CollectiveCertificateNotSupported, version);
            }

            ExecutionTrace.TraceCollectiveAddMemberRequest();

            ValidateCollective();
            if (secondaryMachineName == null)
            {
                throw new ArgumentNullException(nameof(secondaryMachineName));
            }
            if (string.IsNullOrWhiteSpace(secondaryMachineName))
            {
                throw new ArgumentException(Localizable.EmptyString, nameof(secondaryMachineName));
            }
            using (OperationHandle handle = new OperationHandle(_channel, PIObjectType.User, true))
            {
                AddMember(handle, Name, secondaryMachineName, RoleEntityType.Secondary, publicCertificate);

                ExecutionTrace.TraceCollectiveAddMemberResponse();

                // Rerfresh to get up to date property
                Refresh(handle.Channel);
            }
        }

        /// <summary>
        /// Removes a member from the collective. It will throw exception if user tries to remove the primary member of the collective with
        /// other member still in the collective.
        /// </summary>
        /// <param name="member">The member to remove.</param>
        public void RemoveMember(DataArchiveInfo member)
        {
            ExecutionTrace.TraceCollectiveRemoveMemberRequest();

            ValidateCollective();
            if (member == null)
            {
                throw new ArgumentNullException(nameof(member));
            }
            // The primary can only be removed when it is the last member, which also removes the
            // collective.
            if (member.Role == RoleEntityType.Primary && _members.Count > 1)
            {
                throw new ArgumentException(Localizable.Collective_RemoveMember_Cannot_remove_the_primary_member_while_there_are_still_secondary_members_in_the_collective, nameof(member));
            }

            lock (_lock)
            {
                // Remove member from collective if exist
                using (VariantTable changes = new VariantTable())
                {
                    // The first change detaches the member by clearing its collective and setting
                    // its role to None.
                    changes.Add("Collective", string.Empty);
                    changes.Add("Role", (int)RoleEntityType.None);
                    using (OperationHandle handle = new OperationHandle(_channel, PIObjectType.User, true))
                    {
                        Server.CommitServerConfigurationChange(handle, PITableAction.Edit, member.Name, changes);
                    }
                }

                ExecutionTrace.TraceCollectiveRemoveMemberResponse();

                // If member being removed is a current role, then collective can't be deleted, we need to keep the channel alive
                // Otherwise any collective change event will be thrown
                if (!ReferenceEquals(member, CurrentRole))
                {
                    // Wipe configuration record if exists
                    using (VariantTable changes = new VariantTable())
                    {
                        using (OperationHandle handle = new OperationHandle(_channel, PIObjectType.User, true))
                        {
                            Server.CommitServerConfigurationChange(handle, PITableAction.Remove, member.Name, changes);

                            // This should always be a collective member
                            int count = _members.Count;
                            if (count > 1)
                            {
                                // Get collective status
                                using (IVariantTableTable schema = handle.Channel.GetSchema())
                                {
                                    RefreshConfiguration(schema);
                                }
                                return;
                            }

                            ExecutionTrace.TraceCollectiveRemoveCollectiveRequest();

                            // If the member is the last one, remove collective from DIRECT
                            using (VariantTable collectiveChanges = new VariantTable())
                            {
                                // Only reached when the removed member was the last one. The
                                // collective entry itself is then removed from the directory.
                                CommitCollectiveConfigurationChange(handle, Name, collectiveChanges, PITableAction.Remove);
                            }

                            ExecutionTrace.TraceCollectiveRemoveCollectiveResponse();
                        }
                    }
                }

                // If member being removed is the current role, we need to destroy the channel inside lock(because _service could be accessed from other thread)
                _channel = null;
            }
        }

        /// <summary>
        /// Sets the member's description.
        /// </summary>
        /// <param name="member">The member to change.</param>
        /// <param name="newDescription">The new member's description.</param>
        public void SetMemberDescription(DataArchiveInfo member, string newDescription)
            => SetMemberProperties(member, new Dictionary<CollectiveMemberProperty, object>
               {
                   { CollectiveMemberProperty.Description, newDescription }
               });

        /// <summary>
        /// Sets the member's Uid.
        /// </summary>
        /// <param name="member">The member to change.</param>
        /// <param name="newUid">The new uid to set.</param>
        public void SetMemberUid(DataArchiveInfo member, string newUid)
            => SetMemberProperties(member, new Dictionary<CollectiveMemberProperty, object>
               {
                   { CollectiveMemberProperty.ServerID, newUid }
               });

        /// <summary>
        /// Sets the member's communication period(the maximum queue delay).
        /// </summary>
        /// <param name="member">The member to change.</param>
        /// <param name="communicationPeriod">The frequency at which the secondary data servers poll the primary for updates.</param>
        public void SetMemberCommunicationPeriod(DataArchiveInfo member, TimeSpan communicationPeriod)
            => SetMemberProperties(member, new Dictionary<CollectiveMemberProperty, object>
               {
                   { CollectiveMemberProperty.CommPeriod, communicationPeriod }
               });

        /// <summary>
        /// Sets the member's synchronization period
        /// </summary>
        /// <param name="member">The member to change.</param>
        /// <param name="synchronizationPeriod">The maximum delay from the last call to Sync, or the maximum delay between transactions since synchronization is on.</param>
        public void SetMemberSynchronizationPeriod(DataArchiveInfo member, TimeSpan synchronizationPeriod)
            => SetMemberProperties(member, new Dictionary<CollectiveMemberProperty, object>
               {
                   { CollectiveMemberProperty.SyncPeriod, synchronizationPeriod }
               });

        /// <summary>
        /// Sets the member's network path.
        /// </summary>
        /// <param name="member">The member to change.</param>
        /// <param name="networkPath">The new member's hostname or IP address.</param>
        public void SetMemberDefaultPath(DataArchiveInfo member, string networkPath)
            => SetMemberProperties(member, new Dictionary<CollectiveMemberProperty, object>
               {
                   { CollectiveMemberProperty.NetworkPath, networkPath }
               });

        /// <summary>
        /// Sets the public cert that is used by primary data archive to authenticate secondary data archive.
        /// </summary>
        /// <param name="member">The member to change.</param>
        /// <param name="publicCertificate">The public X509 certificate for certificated authentication.</param>
        public void SetMemberPublicCertificate(DataArchiveInfo member, X509Certificate2 publicCertificate)
            => SetMemberProperties(member, new Dictionary<CollectiveMemberProperty, object>
               {
                   { CollectiveMemberProperty.PublicCertificate, publicCertificate }
               });

        /// <summary>
        /// Sets properties on a member of the collective.
        /// </summary>
        [Obsolete("Consider using the SetMemberProperties(DataArchiveInfo, IDictionary<CollectiveMemberProperty, object>)")]
        public void SetMemberProperties(DataArchiveInfo member, string description, string uid, string networkPath, TimeSpan communicationPeriod, TimeSpan synchronizationPeriod, X509Certificate2 publicCertificate = null)
        {
            ValidateCollective();
            if (member == null)
            {
                throw new ArgumentNullException(nameof(member));
            }
            if (description == null)
            {
                throw new ArgumentNullException(nameof(description));
            }
            if (networkPath == null)
            {
                throw new ArgumentNullException(nameof(networkPath));
            }
            // Only the obsolete overload requires every field. Unlike the dictionary overload,
            // null uid fails as an empty string, not as a null argument.
            if (string.IsNullOrWhiteSpace(uid))
            {
                throw new ArgumentException(Localizable.EmptyString, nameof(uid));
            }
            if (string.IsNullOrWhiteSpace(networkPath))
            {
                throw new ArgumentException(Localizable.EmptyString, nameof(networkPath));
            }
            // The communication period must be positive, while a synchronization period of zero is
            // allowed.
            if (communicationPeriod <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(communicationPeriod));
            }
            if (synchronizationPeriod < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(synchronizationPeriod));
            }

            if (publicCertificate != null && !_channel.ServerVersion.SupportCollectiveCertificates(out var version))
            {
                throw new PIVersionNotSupportedException(Localizable.CollectiveCertificateNotSupported, version);
            }

            using (VariantTable changes = new VariantTable())
            {
                changes.Add("Collective", Name);
                changes.Add("Description", description);
                changes.Add("ServerID", uid);
                changes.Add("FQDN", networkPath);
                // Periods are sent as whole seconds and the fraction is truncated, so 1.9 s is
                // sent as 1 and 0.5 s as 0. A zero-length communication period is rejected above,
                // but a sub-second one still reaches the server as 0.
                changes.Add("CommPeriod", (int)communicationPeriod.TotalSeconds);
                changes.Add("SyncPeriod", (int)synchronizationPeriod.TotalSeconds);
                if (publicCertificate != null)
                {
                    byte[] publicCertificateBinary = publicCertificate.ToByteArray();
                    changes.Add("PublicCert", publicCertificateBinary);
                }

                CommitMemberConfigurationChange(member.Name, changes);
            }
        }

        /// <summary>
        /// Sets properties on a member of the collective.
        /// </summary>
        /// <param name="member">The member to change.</param>
        /// <param name="propertyChanges">The properties to change.</param>
        public void SetMemberProperties(DataArchiveInfo member, IDictionary<CollectiveMemberProperty, object> propertyChanges)
        {
            ValidateCollective();
            if (member == null)
            {
                throw new ArgumentNullException(nameof(member));
            }

            if (propertyChanges == null)
            {
                throw new ArgumentNullException(nameof(propertyChanges));
            }

            // An empty dictionary is rejected instead of sending a request that changes nothing.
            if (!propertyChanges.Any())
            {
                throw new ArgumentException("No property changes", nameof(propertyChanges));
            }

            using (VariantTable changes = new VariantTable())
            {
                // The collective name is always sent along with the changed fields so the member
                // stays in this collective.
                changes.Add("Collective", Name);

                foreach (var propertyChange in propertyChanges)
                {
                    // Check against null
                    if (propertyChange.Value == null)
                    {
                        throw new ArgumentNullException(propertyChange.Key.ToString());
                    }

                    // Keys not handled by this switch are ignored, while the collective field is
                    // still sent.
                    switch (propertyChange.Key)
                    {
                        case CollectiveMemberProperty.Description:
                            // Validate description value type
                            if (!(propertyChange.Value is string description))
                            {
                                throw new ArgumentException(Localizable.InvalidMemberPropertyType, nameof(CollectiveMemberProperty.Description));
                            }

                            changes.Add("Description", description);
                            break;
                        case CollectiveMemberProperty.ServerID:
                            // Validate member server ID value type
                            if (!(propertyChange.Value is string serverId))
                            {
                                throw new ArgumentException(Localizable.InvalidMemberPropertyType, nameof(CollectiveMemberProperty.ServerID));
                            }

                            // Check against empty
                            if (string.IsNullOrWhiteSpace(serverId))
                            {
                                throw new ArgumentException(Localizable.EmptyString, nameof(CollectiveMemberProperty.ServerID));
                            }

                            changes.Add("ServerID", serverId);
                            break;
                        case CollectiveMemberProperty.NetworkPath:
                            // Validate member network path value type
                            if (!(propertyChange.Value is string networkPath))
                            {
                                throw new ArgumentException(Localizable.InvalidMemberPropertyType, nameof(CollectiveMemberProperty.NetworkPath));
                            }

                            // Check against empty
                            if (string.IsNullOrWhiteSpace(networkPath))
                            {
                                throw new ArgumentException(Localizable.EmptyString, nameof(CollectiveMemberProperty.NetworkPath));
                            }

                            changes.Add("FQDN", networkPath);
                            break;
                        case CollectiveMemberProperty.CommPeriod:
                            // Validate member communication period value type
                            TimeSpan communicationPeriod;
                            if (propertyChange.Value is TimeSpan)
                            {
                                communicationPeriod = (TimeSpan)propertyChange.Value;
                            }
                            else
                            {
                                throw new ArgumentException(Localizable.InvalidMemberPropertyType, nameof(CollectiveMemberProperty.CommPeriod));
                            }

                            if (communicationPeriod <= TimeSpan.Zero)
                            {
                                throw new ArgumentOutOfRangeException(nameof(CollectiveMemberProperty.CommPeriod));
                            }
                            // Truncated to whole seconds, as in the obsolete overload.
                            changes.Add("CommPeriod", (int)communicationPeriod.TotalSeconds);
                            break;
                        case CollectiveMemberProperty.SyncPeriod:
                            // Validate member synchronization period value type
                            TimeSpan synchronizationPeriod;
                            if (propertyChange.Value is TimeSpan)
                            {
                                synchronizationPeriod = (TimeSpan)propertyChange.Value;
                            }
                            else
                            {
                                throw new ArgumentException(Localizable.InvalidMemberPropertyType, nameof(CollectiveMemberProperty.SyncPeriod));
                            }

                            if (synchronizationPeriod < TimeSpan.Zero)
                            {
                                throw new ArgumentOutOfRangeException(nameof(CollectiveMemberProperty.SyncPeriod));
                            }
                            changes.Add("SyncPeriod", (int)synchronizationPeriod.TotalSeconds);
                            break;
                        case CollectiveMemberProperty.PublicCertificate:
                            // Validate member certificate value type
                            if (!(propertyChange.Value is X509Certificate2 publicCertificate))
                            {
                                throw new ArgumentException(Localizable.InvalidMemberPropertyType, nameof(CollectiveMemberProperty.PublicCertificate));
                            }

                            // Checked per certificate entry, so other changes in the same
                            // dictionary are not sent when the server is too old.
                            if (!_channel.ServerVersion.SupportCollectiveCertificates(out var version))
                            {
                                throw new PIVersionNotSupportedException(Localizable.CollectiveCertificateNotSupported, version);
                            }

                            var publicCertificateBinary = publicCertificate.ToByteArray();
                            changes.Add("PublicCert", publicCertificateBinary);
                            break;
                    }
                }

                CommitMemberConfigurationChange(member.Name, changes);
            }
        }

        /// <summary>
        /// The request is a table holding an RPC metadata row and a row named after the collective.
        /// The error on the handle is checked only after the result is disposed, and is rethrown as
        /// is.
        /// </summary>
        static void CommitCollectiveConfigurationChange(OperationHandle handle, string collectiveName, VariantTable changes, PITableAction action)
        {
            using (VariantTableTable tables = new VariantTableTable())
            {
                using (VariantTable rpcMetadataTable = new VariantTable())
                {
                    rpcMetadataTable.Add("PISystemElementType", 1);
                    tables.Add("RPCMetadata", rpcMetadataTable);
                }

                tables.Add(collectiveName, changes);
                ServiceOperationFactory.Operations.AccessSystemDatabase(handle, action, tables, out IVariantTableTable result);
                result.Dispose();
                if (handle.Error != null)
                {
                    throw handle.Error;
                }
            }
        }

        void CommitCollectiveConfigurationChange(VariantTable changes, PITableAction action)
        {
            // The same wait as in Refresh: a commit never starts while a refresh still holds the
            // lock. The commit itself runs outside the lock and then calls Refresh, which takes
            // the lock.
            if (_refreshing)
            {
                // Wait for the refresh to complete
                lock (_lock)
                {
                }
            }
            using (OperationHandle handle = new OperationHandle(_channel, PIObjectType.User, true))
            {
                CommitCollectiveConfigurationChange(handle, _service.Name, changes, action);
                Refresh(handle.Channel);
            }
        }

        void CommitMemberConfigurationChange(string memberName, VariantTable changes, PITableAction action = PITableAction.Edit)
        {
            // Waits for any running refresh before sending the member change, like the collective
            // commit above.
            if (_refreshing)
            {
                // Wait for the refresh to complete
                lock (_lock)
                {
                }
            }
            using (OperationHandle handle = new OperationHandle(_channel, PIObjectType.User, true))
            {
                Server.CommitServerConfigurationChange(handle, action, memberName, changes);
                Refresh(handle.Channel);
            }
        }

        /// <summary>
        /// Creates a new collective that is bound to the server channel.
        /// </summary>
        /// <param name="primary">The channel to set this server to a primary member of the collective.</param>
        /// <param name="name">The name of this collective.</param>
        /// <param name="uid">The unique identifier for the collective.</param>
        /// <param name="description">The description of the collective.</param>
        /// <param name="secondaries">The list of all members in the collective.</param>
        /// <returns>The new collective.</returns>
        public static Collective Create(ClientChannel primary, string name, string uid, string description, params string[] secondaries)
        {
            if (primary == null)
            {
                throw new ArgumentNullException(nameof(primary));
            }
            // Only a standalone server can become the primary of a new collective.
            if (primary.CurrentRole.Type != RoleEntityType.None)
            {
                throw new ArgumentException("Target server is part of a collective", nameof(primary));
            }
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException(Localizable.EmptyString, nameof(name));
            }
            if (uid == null)
            {
                throw new ArgumentNullException(nameof(uid));
            }
            if (string.IsNullOrWhiteSpace(uid))
            {
                throw new ArgumentException(Localizable.EmptyString, nameof(uid));
            }

            // Create collective token
            using (VariantTable collectiveChanges = new VariantTable())
            {
                collectiveChanges.Add("CollectiveID", uid);
                collectiveChanges.Add("Description", description ?? string.Empty);
                using (OperationHandle handle = new OperationHandle(primary, PIObjectType.User, true))
                {
                    CommitCollectiveConfigurationChange(handle, name, collectiveChanges, PITableAction.AddOrEdit);
                }
            }

            // Add primary member
            using (OperationHandle handle = new OperationHandle(primary, PIObjectType.User, true))
            {
                // The primary joins under its host name. No certificate is sent for members added
                // here.
                AddMember(handle, name, primary.CurrentRole.Host.Name, RoleEntityType.Primary, null);
            }

            // Add secondary members
            if (secondaries != null)
            {
                foreach (string secondary in secondaries)
                {
                    using (OperationHandle handle = new OperationHandle(primary, PIObjectType.User, true))
                    {
                        AddMember(handle, name, secondary, RoleEntityType.Secondary, null);
                    }
                }
            }

            // Re-connect to primary as a member of the collective
            primary.Disconnect();
            primary.Connect();

            return new Collective(primary);
        }

        /// <summary>
        /// Creates connections to all members of the collective without switching this channel to another member.
        /// </summary>
        /// <returns>A connection to each member of the collective.</returns>
        public IEnumerable<ClientChannel> CreateConnectionsToAllMembers()
        {
            // The query is deferred: nothing connects until the result is enumerated, and each
            // enumeration opens new channels.
            return Members.Select(info => info.GetClientChannel(_channel.Connection.Credential, true));
        }

        /// <summary>
        /// Forces an immediate synchronization of the specified secondary data archive member of this collective.
        /// This command will be sent to the collective's Primary data archive.
        /// </summary>
        /// <param name="secondary">The secondary data archive to synchronize.</param>
        public void ForceSync(DataArchiveInfo secondary)
        {
            ValidateCollective();
            if (secondary == null)
            {
                throw new ArgumentNullException(nameof(secondary));
            }

            // The role is read from the cached member, which may be out of date until the next
            // refresh.
            if (secondary.Role != RoleEntityType.Secondary)
            {
                throw new ArgumentException(Localizable.Collective_ForceSync_Not_a_secondary_data_archive, nameof(secondary));
            }

            using (VariantTableTable query = new VariantTableTable())
            {
                using (VariantTable command = new VariantTable())
                {
                    command.Add("ServerName", secondary.Name);
                    query.Add("SyncNowCommand", command);
                }

                ClientChannel primary;
                bool close = false;
                // Reference equality works because refreshes keep the same DataArchiveInfo
                // instances. When this channel is already on the primary it is reused and left
                // open.
                if (ReferenceEquals(PrimaryRole, CurrentRole))
                {
                    primary = Channel;
                }
                else
                {
                    // A separate channel that insists on the primary is opened and closed in the
                    // finally block below.
                    primary = ClientChannel.BindToServer(PrimaryRole.Path, PrimaryRole.Port, _channel.Connection.Directory, _channel.OpenTimeout,
                        _channel.OperationTimeout, _channel.Connection.Credential, new RequirePrimaryBehavior());
                    close = true;
                }

                try
                {
                    using (OperationHandle handle = new OperationHandle(primary, PIObjectType.User, true))
                    {
                        ServiceOperationFactory.Operations.DatabaseQuery(handle, query, out IVariantTableTable results);
                        if (handle.Error != null)
                        {
                            // The results are disposed before the error is thrown, since the
                            // finally below is not yet entered.
                            results.Dispose();
                            throw handle.Error;
                        }
                        try
                        {
                            if (results.TryGetValue("SyncNowCommand", out IVariantTable resultsTable))
                            {
                                try
                                {
                                    if (resultsTable.TryGetValue("Result", out object result))
                                    {
                                        if (result is PIStatus status)
                                        {
                                            // Any status other than Information is thrown as an
                                            // exception. An Information status returns early and
                                            // skips the corruption error.
                                            if (status.Type != PIStatusType.Information)
                                            {
                                                throw status.ToException();
                                            }
                                            return;
                                        }
                                    }
                                }
                                finally
                                {
                                    resultsTable.Dispose();
                                }
                            }
                        }
                        finally
                        {
                            results.Dispose();
                        }

                        // Reached when the reply lacks the command table, the Result field, or a
                        // PIStatus value.
                        ExecutionTrace.TraceAssert("Collective.ForceSync", "The RPC return is corrupted");
                        throw new PIException("The RPC return is corrupted");
                    }
                }
                finally
                {
                    if (close)
                    {
                        // This will wipe previous reconnection behavior
                        primary.Disconnect();
                    }
                }
            }
        }
    }
}
