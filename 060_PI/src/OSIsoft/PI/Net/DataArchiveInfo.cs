using System;
using System.Security.Cryptography.X509Certificates;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// An object that represents a PI Data Archive server.
    /// </summary>
    public sealed class DataArchiveInfo : IEquatable<DataArchiveInfo>
    {
        #region Private member

        /// <summary>
        /// Null until the owning collective's refresh fills it; the getter treats null as "not yet
        /// loaded".
        /// </summary>
        TimeSpan? _communicationPeriod;

        /// <summary>
        /// Takes precedence over the role's description once set; null means the parent has not
        /// supplied one yet.
        /// </summary>
        string _description;

        // reference to the collective this member belongs to
        readonly Collective _parent;

        RoleEntity _role;

        RoleSettings _settings;

        TimeSpan? _synchronizationPeriod;

        X509Certificate2 _publicCert;

        CollectiveMemberStatistics _statistics;

        #endregion Private member

        #region Constructors and internal methods

        /// <summary>
        /// The standalone form has no parent, so getters that refresh through the parent just
        /// return what the role and settings hold.
        /// </summary>
        internal DataArchiveInfo(RoleEntity role, RoleSettings settings)
        {
            UpdateRoleEntity(role);
            // Settings are stored by reference, so later timeout or priority edits change the
            // caller's RoleSettings too.
            UpdateRoleSettings(settings);
        }

        /// <summary>
        /// The parent is assigned after the chained constructor, so the role and settings are in
        /// place before any parent-dependent getter can run.
        /// </summary>
        internal DataArchiveInfo(RoleEntity role, RoleSettings settings, Collective parent)
            : this(role, settings)
        {
            _parent = parent;
        }

        /// <summary>
        ///     Create DataArchiveInfo using the RoleEntity and ConnectionBinding.
        /// </summary>
        internal DataArchiveInfo(RoleEntity role, ConnectionBinding binding)
        {
            UpdateRoleEntity(role);
            // Builds fresh settings from the binding with priority 0 instead of sharing the
            // binding object.
            UpdateRoleSettings(binding);
        }

        internal DataArchiveInfo(RoleEntity role, ConnectionBinding binding, Collective parent)
            : this(role, binding)
        {
            _parent = parent;
        }

        internal RoleEntity Entity { get { return _role; } }

        internal RoleSettings Settings { get { return _settings; } }

        #endregion Constructors and internal methods

        #region Public property

        /// <summary>
        /// The Uid of this collective member.
        /// </summary>
        public string Uid { get { return _role.Uid; } }

        /// <summary>
        /// The name of this collective member.
        /// </summary>
        public string Name { get { return _role.Name; } }

        /// <summary>
        /// The version of this collective member.
        /// </summary>
        public Version Version
        {
            get
            {
                // A connection is made only when there is a parent and the version is missing or
                // default; opening the channel is expected to fill the role's version as a side
                // effect.
                if (_parent != null
                    && (_role.Version == null || _role.Version.IsDefault()))
                {
                    // The version is empty. Attempt to connect to the data archive to fill out the version info.
                    try
                    {
                        var clientChannel = _parent.CreateConnectionTo(this);
                        // The channel is needed only to populate the role, so it is closed at
                        // once.
                        clientChannel.Disconnect();
                    }
                    catch (Exception error)
                    {
                        // Failures are traced rather than thrown, so the caller may still get a
                        // null or default version.
                        ExecutionTrace.TraceWarning("Collective.Version", "Unable to get property: " + error.Message);
                    }
                }

                return _role.Version;
            }
        }

        /// <summary>
        /// The description of this collective member.
        /// </summary>
        public string Description
        {
            get
            {
                // A cached description skips the network round trip on every later read.
                if (_description != null)
                {
                    return _description;
                }

                if (_parent == null)
                {
                    // Without a parent there is no refresh path, so the role's own description is
                    // the only source.
                    return _role.Description;
                }

                try
                {
                    // The refresh is expected to assign the description through the internal
                    // setter; if it fails or assigns nothing, null is returned.
                    _parent.Refresh();
                }
                catch (Exception error)
                {
                    ExecutionTrace.TraceWarning("Collective.Description", "Unable to get property: " + error.Message);
                }

                return _description;
            }

            internal set { _description = value; }
        }

        /// <summary>
        /// The amount of time the secondary will wait before trying to check the primary member's status.
        /// </summary>
        public TimeSpan? CommunicationPeriod
        {
            get
            {
                // Runs before any refresh, so a standalone server throws even when a value is
                // cached.
                ThrowIfNotCollectiveMember();

                if (_communicationPeriod == null)
                {
                    // the value is empty. Attempt to refresh it.
                    try
                    {
                        // The null-conditional call means an instance built without a parent skips
                        // the refresh and returns null.
                        _parent?.Refresh();
                    }
                    catch (Exception error)
                    {
                        ExecutionTrace.TraceWarning("Collective.CommunicationPeriod", "Unable to get property: " + error.Message);
                    }
                }
                // May still be null if the refresh failed or the server reported no value.
                return _communicationPeriod;
            }

            internal set { _communicationPeriod = value; }
        }

        /// <summary>
        /// The amount of time the secondary will wait before trying to unblock itself while in blocked status.
        /// </summary>
        public TimeSpan? SynchronizationPeriod
        {
            get
            {
                // Uses the same rule as CommunicationPeriod: standalone servers throw, and null
                // triggers one refresh attempt.
                ThrowIfNotCollectiveMember();

                if (_synchronizationPeriod == null)
                {
                    // the value is empty. Attempt to refresh it.
                    try
                    {
                        _parent?.Refresh();
                    }
                    catch (Exception error)
                    {
                        ExecutionTrace.TraceWarning("Collective.SynchronizationPeriod", "Unable to get property: " + error.Message);
                    }
                }
                return _synchronizationPeriod;
            }

            internal set { _synchronizationPeriod = value; }
        }

        /// <summary>
        /// The public key used for cluster secret handshake and snapshot verification.
        /// </summary>
        public X509Certificate2 PublicCertificate
        {
            get
            {
                // Uses the same rule as CommunicationPeriod: standalone servers throw, and null
                // triggers one refresh attempt.
                ThrowIfNotCollectiveMember();

                if (_publicCert == null)
                {
                    // the value is empty. Attempt to refresh it.
                    try
                    {
                        _parent?.Refresh();
                    }
                    catch (Exception error)
                    {
                        ExecutionTrace.TraceWarning("Collective.PublicKey", "Unable to get property: " + error.Message);
                    }
                }

                // Null when the refresh failed or the configuration held no certificate.
                return _publicCert;
            }

            internal set { _publicCert = value; }
        }

        /// <summary>
        /// The collection of metrics used by primary PI Data Archive to determine the highest priority secondary PI Data Archive.
        /// </summary>
        public CollectiveMemberStatistics Statistics
        {
            get
            {
                Version minimumRequiredVersion;
                // This goes through the Version property, so it can open a connection first when
                // the version is empty.
                if (!Version.SupportHighAvailability(out minimumRequiredVersion))
                {
                    throw new PIVersionNotSupportedException("Statistics is not supported", minimumRequiredVersion);
                }
                // Can still be null if no refresh has assigned statistics.
                return _statistics;
            }

            internal set { _statistics = value; }
        }

        /// <summary>
        /// Whether this PI Data Archive is writable or read-only.
        /// </summary>
        public bool? IsWritable
        {
            get
            {
                // Null means unknown, so a connection is attempted to populate it; with no parent
                // the null is returned as is.
                if (_role.EnableWriteValues == null
                    && _parent != null)
                {
                    // the value is empty. Attempt to refresh it.
                    try
                    {
                        var clientChannel = _parent.CreateConnectionTo(this);
                        clientChannel.Disconnect();
                    }
                    catch (Exception error)
                    {
                        ExecutionTrace.TraceWarning("Collective.IsWritable", "Unable to get property: " + error.Message);
                    }
                }

                // The nullable type keeps "unknown" apart from read-only.
                return _role.EnableWriteValues;
            }
        }

        /// <summary>
        /// Return the installation path of this collective member.
        /// </summary>
        public string InstallationPath { get { return _role.InstallationPath; } }

        /// <summary>
        /// The time before attempting to connect this collective member.
        /// </summary>
        public TimeSpan OpenTimeout
        {
            get { return _settings.OpenTimeout; }
            // Writes go straight to the shared RoleSettings; CopyTo is what pushes them into a
            // binding.
            set { _settings.OpenTimeout = value; }
        }

        /// <summary>
        /// The maximum time to wait after sending a request.
        /// </summary>
        public TimeSpan OperationTimeout
        {
            get { return _settings.OperationTimeout; }
            set { _settings.OperationTimeout = value; }
        }

        /// <summary>
        /// the order of preference to connect this collective member.
        /// </summary>
        public int Priority
        {
            get { return _settings.Priority; }
            // Not carried into a ConnectionBinding by CopyTo(ConnectionBinding); only the
            // RoleSettings overload copies it.
            set { _settings.Priority = value; }
        }

        /// <summary>
        /// The RoleEntityType of this collective member.
        /// </summary>
        public RoleEntityType Role { get { return _role.Type; } }

        /// <summary>
        /// The load level of this collective member.
        /// </summary>
        public int? LoadLevel
        {
            get { return _role.LoadLevel; }

            // Writes into the shared RoleEntity rather than into a field of this object.
            internal set { _role.LoadLevel = value; }
        }

        /// <summary>
        /// The path used to bind to this PI Data Archive.
        /// </summary>
        /// 
        /// <remarks>The Path can be set to empty string to let the system manage the path on your behalf.</remarks>
        public string Path
        {
            get { return _role.Host.Path; }
            // Changes the host on the shared RoleEntity, which GetClientChannel reads when
            // binding.
            set { _role.Host.Path = value; }
        }

        /// <summary>
        /// The default Path of this PI Data Archive.
        /// </summary>
        public string DefaultPath
        {
            get { return _role.DefaultPath; }
        }

        /// <summary>
        /// The Port used to bind to this PI Data Archive.
        /// </summary>
        public int Port { get { return _role.Host.Port; } }

        #endregion Public property

        #region IEquatable<DataArchiveInfo> Members

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// 
        /// <returns>true if both objects are considered to be equal; otherwise, false.</returns>
        public bool Equals(DataArchiveInfo other)
        {
            // The override Equals passes in a failed cast as null, so a non-DataArchiveInfo
            // comparison ends here as false.
            if (other == null)
            {
                return false;
            }

            // both the entity and setting has to be the same for 2 objects to be consider to be the same
            return (_role.Equals(other._role)
                && _settings.Equals(other._settings));
        }

        #endregion IEquatable<DataArchiveInfo> Members

        #region Copy methods

        internal void UpdateRoleEntity(RoleEntity newRole)
        {
            _role = newRole;
        }

        internal void UpdateRoleSettings(RoleSettings newSettings)
        {
            _settings = newSettings;
        }

        internal void UpdateRoleSettings(ConnectionBinding binding)
        {
            // Priority is fixed at 0 because a binding carries no priority.
            _settings = new RoleSettings()
            {
                Uid = binding.Uid,
                OpenTimeout = binding.OpenTimeout,
                OperationTimeout = binding.OperationTimeout,
                Priority = 0,
            };
        }

        /// <summary>
        /// Only timeouts are copied; priority has no place in a binding.
        /// </summary>
        internal void CopyTo(ConnectionBinding binding)
        {
            binding.OpenTimeout = OpenTimeout;
            binding.OperationTimeout = OperationTimeout;
        }

        internal void CopyTo(RoleSettings setting)
        {
            setting.OpenTimeout = OpenTimeout;
            setting.OperationTimeout = OperationTimeout;
            setting.Priority = Priority;
        }

        #endregion Copy methods

        #region ClientChannel creation methods

        internal ClientChannel GetClientChannel(Credential credential, bool retryOnFailure)
        {
            // Binds using the current Path and Port, so any Path override made before this call
            // takes effect.
            return ClientChannel.BindToServer(Path, Port, null, OpenTimeout, OperationTimeout, credential, new ReconnectBehavior(), retryOnFailure);
        }

        #endregion ClientChannel creation methods

        #region Private methods

        private void ThrowIfNotCollectiveMember()
        {
            // Reads the type from the current role, so replacing the role with UpdateRoleEntity
            // can change the outcome.
            if (Entity.Type == RoleEntityType.Standalone)
            {
                throw new InvalidOperationException("This property is not accessible because the DataArchiveInfo object is not part of a Collective.");
            }
        }

        #endregion Private methods

        #region Equals and GetHashCode implementation

        /// <summary>
        /// Determines whether the current this and a specified System.Object have the same value.        
        /// </summary>
        /// <param name="other">
        /// The System.Object to compare to the current this. 
        /// </param>
        /// <returns>
        /// true if the other parameter is a System.Object and equals the value of the current this; otherwise, false. 
        /// </returns>
        public override bool Equals(System.Object other)
        {
            if (other == null)
            {
                return false;
            }

            // Checking identity first avoids comparing role and settings when both references are
            // the same object.
            if (Object.ReferenceEquals(this, other))
            {
                return true;
            }

            DataArchiveInfo instance = other as DataArchiveInfo;
            return Equals(instance);
        }

        /// <summary>
        /// Returns the hash code for this DataArchiveInfo.    
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Hashes only the Uid, so objects that are equal must share a Uid; mutating the role's
            // Uid while the object sits in a hashed collection would strand it.
            return Uid.GetHashCode();
        }

        #endregion Equals and GetHashCode implementation
    }
}
