/*
 * Wraps one internal Connection as a public client channel: it forwards state properties, Connect
 * and Disconnect to that connection, and re-raises the connection's four events through weak
 * events with the channel as sender. Static factories build a channel either from a named
 * configuration found through a directory provider, or from a host name and port. The many public
 * BindToServer and BindToServerAs overloads all fill in defaults and funnel into the internal
 * BindToServer, which builds a ConnectionEntity and, when the first attempt throws
 * AggregateException, can fall back to a connection retried in the background. SwitchRole picks a
 * replacement connection behavior from the current one before asking the connection to change
 * roles. Dispose unhooks and disposes the connection and clears the reference, after which most
 * members throw ObjectDisposedException.
 */
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Each instance holds exactly one Connection, from construction until Dispose, and passes
    /// calls through to it rather than keeping its own copy of state.
    /// </summary>
    public sealed class ClientChannel : IDisposable
    {
        /// <summary>
        /// Per-channel statistics store, created together with the channel; callers read it only
        /// through GetOperationStatistics, which projects it with a caller-supplied factory.
        /// </summary>
        internal OperationStatistics Statistics { get; } = new OperationStatistics();
        /// <summary>
        /// Only the static factories in this class call this constructor. The four handlers hooked
        /// here are the same four that Dispose unhooks, so any event added here must also be
        /// removed there, or the connection would keep calling into a disposed channel.
        /// </summary>
        internal ClientChannel(Connection connection)
        {
            this.Connection = connection;
            this.Connection.Opened += Connection_Opened;
            this.Connection.Closed += Connection_Closed;
            this.Connection.StructureChange += Connection_StructureChange;
            this.Connection.CollectiveStatusChange += Connection_CollectiveStatusChange;
        }
        /// <summary>
        /// Each of the four connection handlers re-raises on the matching WeakEvent with this as
        /// sender, so subscribers see the channel rather than the internal connection, while the
        /// EventArgs pass through unchanged.
        /// </summary>
        private void Connection_CollectiveStatusChange(object sender, EventArgs e)
        {
            _collectiveStatusChanged.Raise(this, e);
        }
        private void Connection_StructureChange(object sender, EventArgs e)
        {
            _structureChanged.Raise(this, e);
        }
        private void Connection_Closed(object sender, EventArgs e)
        {
            _closed.Raise(this, e);
        }
        private void Connection_Opened(object sender, EventArgs e)
        {
            _opened.Raise(this, e);
        }
        /// <summary>
        /// A null Connection is the only disposed marker, so every guarded member tests it first
        /// and throws ObjectDisposedException; otherwise the value is read live from the connection
        /// on each call.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (this.Connection == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                return this.Connection.Connected;
            }
        }
        /// <summary>
        /// Both the getter and the setter go straight to the connection, so a new timeout is stored
        /// only on the connection and is visible to anything else that uses it.
        /// </summary>
        public TimeSpan OpenTimeout
        {
            get
            {
                if (this.Connection == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                return this.Connection.OpenTimeout;
            }
            set
            {
                if (this.Connection == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                this.Connection.OpenTimeout = value;
            }
        }
        public TimeSpan OperationTimeout
        {
            get
            {
                if (this.Connection == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                return this.Connection.OperationTimeout;
            }
            set
            {
                if (this.Connection == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                this.Connection.OperationTimeout = value;
            }
        }
        /// <summary>
        /// Identity, Principal, LoginMode, Address, CurrentRole, ServerVersion and ProtectionLevel
        /// all follow the same pattern: a disposed check, then a read-through to the connection
        /// with no caching.
        /// </summary>
        public string Identity
        {
            get
            {
                if (this.Connection == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                return this.Connection.Identity;
            }
        }
        public string Principal
        {
            get
            {
                if (this.Connection == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                return this.Connection.Principal;
            }
        }
        public ConnectionMode LoginMode
        {
            get
            {
                if (this.Connection == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                return this.Connection.LoginMode;
            }
        }
        public Uri Address
        {
            get
            {
                if (this.Connection == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                return this.Connection.Address;
            }
        }
        /// <summary>
        /// SwitchRole reads this property twice, once for the same-role shortcut and once after the
        /// behavior reset, so each read reflects the connection at that moment.
        /// </summary>
        public RoleEntity CurrentRole
        {
            get
            {
                if (this.Connection == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                return this.Connection.CurrentRole;
            }
        }
        public System.Version ServerVersion
        {
            get
            {
                if (this.Connection == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                return this.Connection.ServerVersion;
            }
        }
        public ProtectionLevel ProtectionLevel
        {
            get
            {
                if (this.Connection == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                return this.Connection.ProtectionLevel;
            }
        }
        /// <summary>
        /// The setter is private; the constructor sets it and Dispose clears it to null, which the
        /// guarded members treat as disposed.
        /// </summary>
        internal Connection Connection { get; private set; }
        /// <summary>
        /// Connect calls through only when the user disconnected earlier or the behavior is a
        /// BasicBehavior; in every other case it returns without doing anything, so a caller cannot
        /// assume it starts a new attempt.
        /// </summary>
        public void Connect()
        {
            if (this.Connection == null)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
            if (this.Connection.DisconnectedByUser || this.Connection.Behavior is BasicBehavior)
            {
                this.Connection.Connect();
            }
        }
        /// <summary>
        /// Forwards to Connection.Disconnect with null as the only argument, after the same
        /// disposed check as the other members.
        /// </summary>
        public void Disconnect()
        {
            if (this.Connection == null)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
            this.Connection.Disconnect(null);
        }
        /// <summary>
        /// Handlers are held in WeakEvent wrappers; the add and remove accessors forward to them,
        /// and only the Connection_* handlers above raise them.
        /// </summary>
        private readonly WeakEvent _opened = new WeakEvent();
        public event EventHandler Opened
        {
            add { _opened.AddHandler(value); }
            remove { _opened.RemoveHandler(value); }
        }
        private readonly WeakEvent _closed = new WeakEvent();
        public event EventHandler Closed
        {
            add { _closed.AddHandler(value); }
            remove { _closed.RemoveHandler(value); }
        }
        private readonly WeakEvent _structureChanged = new WeakEvent();
        public event EventHandler StructureChange
        {
            add { _structureChanged.AddHandler(value); }
            remove { _structureChanged.RemoveHandler(value); }
        }
        private readonly WeakEvent _collectiveStatusChanged = new WeakEvent();
        public event EventHandler CollectiveStatusChange
        {
            add { _collectiveStatusChanged.AddHandler(value); }
            remove { _collectiveStatusChanged.RemoveHandler(value); }
        }
        /// <summary>
        /// Forwards to the connection; CompareChannel relies on this to decide whether two channels
        /// reach the same service.
        /// </summary>
        public bool TryGetServiceUid(out string id)
        {
            if (this.Connection == null)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
            return this.Connection.TryGetServiceUid(out id);
        }
        /// <summary>
        /// Steps run in a fixed order: validate the argument, require server metadata, return early
        /// for the current role, look up the new role, choose and apply a new behavior, then
        /// switch. Every validation throws before anything changes, so a rejected call leaves both
        /// the behavior and the role as they were.
        /// </summary>
        public void SwitchRole(string newRoleUid)
        {
            if (newRoleUid == null)
            {
                throw new ArgumentNullException(nameof(newRoleUid));
            }
            if (string.IsNullOrWhiteSpace(newRoleUid))
            {
                throw new ArgumentException(Localizable.InvalidIdentifier, nameof(newRoleUid));
            }
            // The role list comes from Connection.Service, so without it there is nothing to look
            // the uid up in and the call fails with InvalidOperationException.
            if (this.Connection.Service == null)
            {
                throw new InvalidOperationException(Localizable.NoServerMetadataAvailable);
            }
            // All uid comparisons here use invariant culture and ignore case; for example, a
            // current uid of "ab12" and a requested "AB12" count as the same role, and the method
            // returns without touching the behavior.
            var role = CurrentRole;
            if (role != null && role.Uid.Equals(newRoleUid, StringComparison.InvariantCultureIgnoreCase))
            {
                // switching to the same role is no-op
                return;
            }
            // find the role
            RoleEntity newRole;
            // A uid missing from Service.Roles throws ArgumentOutOfRangeException before any
            // behavior reset, so the connection is left unchanged.
            if (!this.Connection.Service.Roles.TryGetValue(newRoleUid, out newRole))
            {
                throw new ArgumentOutOfRangeException(nameof(newRoleUid), newRoleUid + " does not exist in the current role list");
            }

            // newBehavior stays null for any behavior type not listed below, and for
            // RequirePrimaryBehavior when the new role is its principal role; in both cases the
            // current behavior is kept.
            ConnectionBehavior newBehavior = null;
            switch (this.Connection.Behavior)
            {
                // A HighestPriorityBehavior is replaced by the inner behavior that
                // GetInternalBehavior returns.
                case HighestPriorityBehavior bg1:
                    newBehavior = bg1.GetInternalBehavior();
                    break;
                case PreferPrimaryBehavior bp1:
                    // there are several possibilities:
                    // 1. Previously the session is switched to secondary node because principal role changed,
                    //    the new role is the principal role, failback as RequirePrimaryBehavior;
                    // 2. Previously the session is switched to secondary node because switched role was target 
                    //    to a principal role, and the new role is also a principal role, failback as RequirePrimaryBehavior;
                    // 3. Previsouly the session is switched to secondary node because switched role was target to a
                    //    principal role, and the new role is not a principal role, keep it for random failback;
                    // 4. Previously the session is targetted to failback as random failback, switch to a role 
                    //    which can only be hosted on secondary node, remain as random failback. so it is not possible 
                    //    that the new role must be on principal,
                    if (bp1.Feature == PreferPrimaryFeature.SwitchRoleForRequirePrimary &&
                        string.Equals(newRoleUid, bp1.GetPrincipalRole().Uid, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Only this combination restores RequirePrimaryBehavior: the feature must
                        // be SwitchRoleForRequirePrimary and the requested uid must match the
                        // principal role, ignoring case.
                        newBehavior = new RequirePrimaryBehavior();
                    }
                    else
                    {
                        // Every other PreferPrimary case, including a matching role whose feature
                        // is not SwitchRoleForRequirePrimary, becomes PreferPrimary with
                        // NoFailback.
                        newBehavior = new PreferPrimaryBehavior(PreferPrimaryFeature.NoFailback);
                    }
                    break;
                case RequirePrimaryBehavior bp2:
                    if (!string.Equals(newRoleUid, bp2.GetPrincipalRole().Uid, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // This pairs with the branch above. If the behavior is RequirePrimary and
                        // the caller switches to a non-principal role, the behavior becomes
                        // PreferPrimary marked SwitchRoleForRequirePrimary. If the caller later
                        // switches back to the principal role, that mark makes the PreferPrimary
                        // case restore RequirePrimaryBehavior.
                        newBehavior = new PreferPrimaryBehavior(PreferPrimaryFeature.SwitchRoleForRequirePrimary);
                    }
                    break;
            }
            if (newBehavior != null)
            {
                // The behavior is reset before the role switch, so the switch below runs under the
                // new behavior.
                this.Connection.ResetBehavior(newBehavior);
            }
            // CurrentRole is read again here instead of reusing role, and SwitchRole is called
            // only if it still differs from the requested uid, so a reset that already lands on
            // the requested role does not cause a second switch.
            if (!string.Equals(CurrentRole.Uid, newRoleUid, StringComparison.InvariantCultureIgnoreCase))
            {
                this.Connection.SwitchRole(newRole);
            }
        }
        public override string ToString()
        {
            // After Dispose the connection is null, so this falls back to the default object text
            // instead of throwing.
            return this.Connection?.ToString() ?? base.ToString();
        }
        #region Dispose
        /// <summary>
        /// Dispose can be called more than once; later calls see a null Connection and return. The
        /// handlers are removed before the connection is disposed, so nothing the connection raises
        /// during its own disposal reaches the channel's subscribers.
        /// </summary>
        public void Dispose()
        {
            if (this.Connection == null)
            {
                return;
            }
            this.Connection.Opened -= Connection_Opened;
            this.Connection.Closed -= Connection_Closed;
            this.Connection.StructureChange -= Connection_StructureChange;
            this.Connection.CollectiveStatusChange -= Connection_CollectiveStatusChange;
            this.Connection.Dispose();
            this.Connection = null;
        }
        #endregion
        #region Helpers
        /// <summary>
        /// These are the security modes used by the BindToServer overloads that take no explicit
        /// credential or mode list, wrapped into an ImplicitCredential in list order: Kerberos
        /// first, then Implicit.
        /// </summary>
        private static readonly IList<OSIsoft.PI.Configuration.PISecurityMode> DefaultSecurityModes
            = new OSIsoft.PI.Configuration.PISecurityMode[] { PISecurityMode.Kerberos, PISecurityMode.Implicit };

        /// <summary>
        /// Runs the server schema query through the shared operation factory, using an
        /// OperationHandle bound to this channel. If the handle reports an error, the partial
        /// result is disposed and the error is rethrown. On success the caller owns the returned
        /// table and must dispose it. The using blocks dispose the handle and the query on both
        /// paths.
        /// </summary>
        internal IVariantTableTable GetSchema()
        {
            IVariantTableTable result;
            using (var handle = new OperationHandle(this, PIObjectType.User, true))
            using (var query = VariantTableQueryFactory.GetServerSchemaQuery())
            {
                ServiceOperationFactory.Operations.DatabaseQuery(handle, query, out result);

                if (handle.Error != null)
                {
                    result.Dispose();
                    throw handle.Error;
                }
            }
            return result;
        }
        /// <summary>
        /// The factory decides the shape of each returned item; the data comes from this channel's
        /// Statistics only.
        /// </summary>
        public IEnumerable<T> GetOperationStatistics<T>(OperationStatisticsFactory<T> factory)
        {
            return Statistics.Get<T>(factory);
        }
        /// <summary>
        /// Returns true only when both channels report a service uid and the two uids match
        /// ordinally, which is case-sensitive; for example, "A1" and "a1" give false. It also
        /// returns false for a null channel or if either lookup fails, and a disposed channel
        /// throws from TryGetServiceUid.
        /// </summary>
        internal bool CompareChannel(ClientChannel otherChannel)
        {
            if (otherChannel == null)
            {
                return false;
            }
            string id1;
            string id2;
            if (!this.TryGetServiceUid(out id1) || !otherChannel.TryGetServiceUid(out id2) || !id1.Equals(id2, StringComparison.Ordinal))
            {
                return false;
            }
            return true;
        }
        #endregion
        #region Static methods
        /// <summary>
        /// GetConfiguration validates the name and provider and finds both entities. The credential
        /// is then an ImplicitCredential built from the security modes on the configuration's
        /// binding, and the found service is passed on to the internal Create.
        /// </summary>
        public static ClientChannel Create(string configName,
            IDirectoryProvider provider,
            ConnectionBehavior behavior = null)
        {
            ConnectionEntity connection;
            ServiceEntity server;
            GetConfiguration(configName, provider, out connection, out server);
            ConnectionBinding binding = connection.Binding;
            Credential c = new ImplicitCredential(binding.SecurityModes);
            return Create(connection, server, provider, c, behavior);
        }
        /// <summary>
        /// Same lookup as Create, but the NetworkCredential is wrapped in a WindowsCredential
        /// instead of being derived from the binding's security modes.
        /// </summary>
        public static ClientChannel CreateAs(string configName,
            IDirectoryProvider provider,
            NetworkCredential credential, 
            ConnectionBehavior behavior = null)
        {
            if (configName == null)
            {
                throw new ArgumentNullException(nameof(configName));
            }
            if (credential == null)
            {
                throw new ArgumentNullException(nameof(credential));
            }
            ConnectionEntity connection;
            ServiceEntity server;
            GetConfiguration(configName, provider, out connection, out server);
            return Create(connection, server, provider, new WindowsCredential(credential), behavior);
        }
        /// <summary>
        /// The PICredential is handed on as-is after the same configuration lookup.
        /// </summary>
        public static ClientChannel CreateAs(string configName,
            IDirectoryProvider provider,
            PICredential credential, 
            ConnectionBehavior behavior = null)
        {
            ConnectionEntity connection;
            ServiceEntity server;
            GetConfiguration(configName, provider, out connection, out server);
            return Create(connection, server, provider, credential, behavior);
        }
        /// <summary>
        /// Passes a null provider, which the internal BindToServer replaces with a
        /// NullDirectoryProvider. The default operation timeout and security modes are filled in
        /// from ConnectionBinding and DefaultSecurityModes.
        /// </summary>
        public static ClientChannel BindToServer(string hostName,
            int port,
            TimeSpan openTimeout,
            ConnectionBehavior behavior = null, bool retryOnFailure = true)
        {
            return BindToServer(hostName, port,
                null, openTimeout, ConnectionBinding.DefaultOperationTimeout,
                ClientChannel.DefaultSecurityModes, behavior, retryOnFailure);
        }
        /// <summary>
        /// This overload and the two after it use port 5450 unless a port is given, plus the
        /// ConnectionBinding default timeouts; the one taking only optional parameters can be
        /// called with a host name alone.
        /// </summary>
        public static ClientChannel BindToServer(string hostName,
            IDirectoryProvider provider, bool retryOnFailure = true)
        {
            return BindToServer(hostName, 5450,
                provider, ConnectionBinding.DefaultOpenTimeout, ConnectionBinding.DefaultOperationTimeout,
                ClientChannel.DefaultSecurityModes, null, retryOnFailure);
        }
        public static ClientChannel BindToServer(string hostName,
            IDirectoryProvider provider,
            ConnectionBehavior behavior, bool retryOnFailure = true)
        {
            return BindToServer(hostName, 5450,
                provider, ConnectionBinding.DefaultOpenTimeout, ConnectionBinding.DefaultOperationTimeout,
                ClientChannel.DefaultSecurityModes, behavior, retryOnFailure);
        }
        public static ClientChannel BindToServer(string hostName,
            int port = 5450, IDirectoryProvider provider = null,
            ConnectionBehavior behavior = null, bool retryOnFailure = true)
        {
            return BindToServer(hostName, port,
                provider, ConnectionBinding.DefaultOpenTimeout, ConnectionBinding.DefaultOperationTimeout,
                ClientChannel.DefaultSecurityModes, behavior, retryOnFailure);
        }
        public static ClientChannel BindToServer(string hostName, int port,
            IDirectoryProvider provider, TimeSpan openTimeout, ConnectionBehavior behavior = null, bool retryOnFailure = true)
        {
            return BindToServer(hostName, port,
                provider, openTimeout, ConnectionBinding.DefaultOperationTimeout,
                ClientChannel.DefaultSecurityModes, behavior, retryOnFailure);
        }
        /// <summary>
        /// Every credential-less BindToServer overload ends here, where the security mode list
        /// becomes an ImplicitCredential before the call to the internal overload.
        /// </summary>
        public static ClientChannel BindToServer(string hostName, int port,
            IDirectoryProvider provider, TimeSpan openTimeout,
            TimeSpan operationTimeout, IList<PISecurityMode> securityModes,
            ConnectionBehavior behavior = null, bool retryOnFailure = true)
        {
            return BindToServer(hostName, port,
                provider, openTimeout, operationTimeout,
                new ImplicitCredential(securityModes), behavior, retryOnFailure);
        }
        /// <summary>
        /// The BindToServerAs overloads check hostName and credential for null before delegating. A
        /// NetworkCredential is wrapped in a WindowsCredential, a PICredential is passed unchanged,
        /// and the overloads without a behavior parameter pass null.
        /// </summary>
        public static ClientChannel BindToServerAs(string hostName,
            NetworkCredential credential, bool retryOnFailure = true)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException(nameof(hostName));
            }
            if (credential == null)
            {
                throw new ArgumentNullException(nameof(credential));
            }
            return BindToServer(hostName, 5450,
                null, ConnectionBinding.DefaultOpenTimeout, ConnectionBinding.DefaultOperationTimeout,
                new WindowsCredential(credential), null, retryOnFailure);
        }
        public static ClientChannel BindToServerAs(string hostName,
            PICredential credential, bool retryOnFailure = true)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException(nameof(hostName));
            }
            if (credential == null)
            {
                throw new ArgumentNullException(nameof(credential));
            }
            return BindToServer(hostName, 5450,
                null, ConnectionBinding.DefaultOpenTimeout, ConnectionBinding.DefaultOperationTimeout,
                credential, null, retryOnFailure);
        }
        public static ClientChannel BindToServerAs(string hostName,
            IDirectoryProvider provider,
            NetworkCredential credential, bool retryOnFailure)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException(nameof(hostName));
            }
            if (credential == null)
            {
                throw new ArgumentNullException(nameof(credential));
            }
            return BindToServer(hostName, 5450,
                provider, ConnectionBinding.DefaultOpenTimeout, ConnectionBinding.DefaultOperationTimeout,
                new WindowsCredential(credential), null, retryOnFailure);
        }
        /// <summary>
        /// Delegates straight to the internal BindToServer with port 5450 and the default timeouts,
        /// keeping the PICredential unchanged.
        /// </summary>
        public static ClientChannel BindToServerAs(string hostName,
            IDirectoryProvider provider,
            PICredential credential, bool retryOnFailure)
        {
            return BindToServer(hostName, 5450,
                provider, ConnectionBinding.DefaultOpenTimeout, ConnectionBinding.DefaultOperationTimeout,
                credential, null, retryOnFailure);
        }
        public static ClientChannel BindToServerAs(string hostName,
            IDirectoryProvider provider,
            NetworkCredential credential,
            ConnectionBehavior behavior = null, bool retryOnFailure = true)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException(nameof(hostName));
            }
            if (credential == null)
            {
                throw new ArgumentNullException("credential");
            }
            return BindToServer(hostName, 5450,
                provider, ConnectionBinding.DefaultOpenTimeout, ConnectionBinding.DefaultOperationTimeout,
                new WindowsCredential(credential), behavior, retryOnFailure);
        }
        public static ClientChannel BindToServerAs(string hostName,
            IDirectoryProvider provider,
            PICredential credential,
            ConnectionBehavior behavior = null, bool retryOnFailure = true)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException(nameof(hostName));
            }
            if (credential == null)
            {
                throw new ArgumentNullException(nameof(credential));
            }
            return BindToServer(hostName, 5450,
                provider, ConnectionBinding.DefaultOpenTimeout, ConnectionBinding.DefaultOperationTimeout,
                credential, behavior, retryOnFailure);
        }
        public static ClientChannel BindToServerAs(string hostName,
            int port,
            IDirectoryProvider provider,
            NetworkCredential credential,
            ConnectionBehavior behavior = null, bool retryOnFailure = true)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException(nameof(hostName));
            }
            if (credential == null)
            {
                throw new ArgumentNullException(nameof(credential));
            }
            return BindToServer(hostName, port,
                provider, ConnectionBinding.DefaultOpenTimeout, ConnectionBinding.DefaultOperationTimeout,
                new WindowsCredential(credential), behavior, retryOnFailure);
        }
        public static ClientChannel BindToServerAs(string hostName, int port,
            IDirectoryProvider provider,
            PICredential credential,
            ConnectionBehavior behavior = null, bool retryOnFailure = true)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException(nameof(hostName));
            }
            if (credential == null)
            {
                throw new ArgumentNullException(nameof(credential));
            }
            return BindToServer(hostName, port,
                provider, ConnectionBinding.DefaultOpenTimeout, ConnectionBinding.DefaultOperationTimeout,
                credential, behavior, retryOnFailure);
        }
        public static ClientChannel BindToServerAs(string hostName, int port,
            IDirectoryProvider provider,
            TimeSpan openTimeout,
            NetworkCredential credential,
            ConnectionBehavior behavior = null, bool retryOnFailure = true)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException(nameof(hostName));
            }
            if (credential == null)
            {
                throw new ArgumentNullException("credential");
            }
            return BindToServer(hostName, port,
                provider, openTimeout, ConnectionBinding.DefaultOperationTimeout,
                new WindowsCredential(credential), behavior, retryOnFailure);
        }
        public static ClientChannel BindToServerAs(string hostName, int port,
            IDirectoryProvider provider,
            TimeSpan openTimeout,
            PICredential credential,
            ConnectionBehavior behavior = null, bool retryOnFailure = true)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException(nameof(hostName));
            }
            if (credential == null)
            {
                throw new ArgumentNullException("credential");
            }
            return BindToServer(hostName, port,
                provider, openTimeout, ConnectionBinding.DefaultOperationTimeout,
                credential, behavior, retryOnFailure);
        }
        public static ClientChannel BindToServerAs(string hostName, int port,
            IDirectoryProvider provider, TimeSpan openTimeout,
            TimeSpan operationTimeout,
            NetworkCredential credential,
            ConnectionBehavior behavior = null, bool retryOnFailure = true)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException(nameof(hostName));
            }
            if (credential == null)
            {
                throw new ArgumentNullException("credential");
            }
            return BindToServer(hostName, port,
                provider, openTimeout, operationTimeout,
                new WindowsCredential(credential), behavior, retryOnFailure);
        }
        public static ClientChannel BindToServerAs(string hostName, int port,
            IDirectoryProvider provider, TimeSpan openTimeout,
            TimeSpan operationTimeout,
            PICredential credential,
            ConnectionBehavior behavior = null, bool retryOnFailure = true)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException(nameof(hostName));
            }
            if (credential == null)
            {
                throw new ArgumentNullException(nameof(credential));
            }
            return BindToServer(hostName, port,
                provider, openTimeout, operationTimeout,
                credential, behavior, retryOnFailure);
        }
        #endregion
        #region Internal static methods

        /// <summary>
        /// Any exception from Connection.Create reaches the caller; only the internal BindToServer
        /// catches AggregateException from here to offer a retry.
        /// </summary>
        internal static ClientChannel Create(ConnectionEntity configuration,
            ServiceEntity service,
            IDirectoryProvider provider,
            Credential credential,
            ConnectionBehavior behavior)
        {
            var connection = Connection.Create(configuration, service, provider, credential, behavior);
            return new ClientChannel(connection);
        }

        /// <summary>
        /// Every host-based factory ends here. It builds a ConnectionEntity from the host, port and
        /// timeouts, tries an immediate connection, and on AggregateException either rethrows the
        /// inner exception or returns a channel whose connection keeps retrying in the background.
        /// </summary>
        internal static ClientChannel BindToServer(string hostName,
            int port, IDirectoryProvider provider,
            TimeSpan openTimeout, TimeSpan operationTimeout,
            Credential credential, ConnectionBehavior behavior, bool retryOnFailure = true)
        {
            // A missing provider becomes a NullDirectoryProvider, so the steps below never see a
            // null provider.
            if (provider == null)
            {
                provider = new NullDirectoryProvider();
            }
            // The host name is used both as the configuration Name and as the ServerPath. The
            // binding carries only the two timeouts, because security modes travel inside the
            // credential instead.
            var configuration = new ConnectionEntity()
            {
                Name = hostName,
                ServerPath = hostName,
                ServerPort = port,
                Binding = new ConnectionBinding()
                {
                    OpenTimeout = openTimeout,
                    OperationTimeout = operationTimeout
                }
            };

            try
            {
                return Create(configuration, null, provider, credential, behavior);
            }
            catch (AggregateException ex)
            {
                // With retryOnFailure false, the first inner exception of the AggregateException
                // is thrown to the caller instead of the wrapper.
                if (!retryOnFailure)
                {
                    throw ex.InnerException;
                }
                // can not connect to the server, switch to background failover
                var retryBehavior = new RetryBehavior();
                retryBehavior.SetConnectionParameters(hostName, port, openTimeout, operationTimeout);
                retryBehavior.Behavior = behavior;

                var connection = new Connection(configuration, null, provider, retryBehavior, credential);
                ExecutionTrace.TraceWarning("ClientChannel.BindToServer",
                    "Initial connection fails. Create a new connection {0} for connection retry", connection.Uid);
                ConnectionWorker.ExecuteAsync(connection);
                return new ClientChannel(connection);
            }
        }

        /// <summary>
        /// The checks run in order: null name, then a blank or whitespace name, then a null
        /// provider, then the lookup; each one throws an argument exception. The out parameter
        /// service is assigned only after a successful lookup.
        /// </summary>
        private static void GetConfiguration(string configName, IDirectoryProvider provider,
            out ConnectionEntity configuration, out ServiceEntity service)
        {
            if (configName == null)
            {
                throw new ArgumentNullException(nameof(configName));
            }
            if (string.IsNullOrWhiteSpace(configName))
            {
                throw new ArgumentException(Localizable.EmptyString, nameof(configName));
            }
            if (provider == null)
            {
                throw new ArgumentNullException(nameof(provider));
            }
            ServiceEntity server;
            if (!provider.TryGetConfiguration(configName, out configuration, out server))
            {
                throw new ArgumentException(string.Format(Localizable.ConfigurationNotFound, configName), nameof(configName));
            }
            service = server;
        }
        #endregion
    }
}
