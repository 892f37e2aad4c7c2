namespace OSIsoft.PI.Net
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Security;
    using System.Threading;
    using System.Security.Principal;

    using OSIsoft.PI.Configuration;
    using OSIsoft.PI.Diagnostics;
    using OSIsoft.PI.Resources;

    /// <summary>
    /// This class contains the connection information.
    /// </summary>
    internal class Connection : IDisposable
    {
        /// <summary>
        /// Invalid ID.
        /// </summary>
        private const int InvalidID = -1;

        /// <summary>
        /// Backing field for UserToken property.
        /// </summary>
        private IntPtr _userToken;

        /// <summary>
        /// Backing field for Host property.
        /// </summary>
        private HostEntity _host;

        /// <summary>
        /// Lazily constructs a ReconnectionManager.
        /// </summary>
        private static readonly Lazy<ReconnectionManager> _manager = new Lazy<ReconnectionManager>(() => new ReconnectionManager(SessionManager.Instance));

        /// <summary>
        /// Gets the manager that attempts to reconnect.
        /// </summary>
        /// <value>The manager.</value>
        public static ReconnectionManager Manager => _manager.Value;

        /// <summary>
        /// Provides notification that the collective status of the service has changed. 
        /// </summary>
        public void OnCollectiveStatusChange()
        {
            ExecutionTrace.TraceCollectiveStatusChangeEnter();

            this.CollectiveStatusChange?.Invoke(this, EventArgs.Empty);

            ExecutionTrace.TraceCollectiveStatusChangeExit();
        }

        /// <summary>
        /// Gets a value indicating whether this connection is connected.
        /// </summary>
        /// <value><c>true</c> if connected; otherwise, <c>false</c>.</value>
        public bool Connected
        {
            get
            {
                // Only a positive ID counts as connected, so both InvalidID and zero read as
                // disconnected.
                return this.SessionID > 0;
            }
        }

        /// <summary>
        /// Gets the connection name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.Configuration.Name;
            }
        }

        /// <summary>
        /// Gets the name of the user associated with the current security context
        /// </summary>
        public string OperatingSystemUserName
        {
            get
            {
                return this._windowsIdentity?.Name;
            }
        }

        /// <summary>
        /// Gets the version of the server that is currently connected.
        /// </summary>
        public Version ServerVersion
        {
            get
            {
                // With no current role this returns an empty Version rather than null.
                return this.CurrentRole?.Version ?? new Version();
            }
        }

        #region Event Members

        /// <summary>
        /// Occurs when the connection is opened.
        /// </summary>
        public event EventHandler Opened;

        /// <summary>
        /// Occurs when the connection is closed.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Occurs when the structure changes.
        /// </summary>
        public event EventHandler StructureChange;

        /// <summary>
        /// Occurs when the collective state of service changes.
        /// </summary>
        public event EventHandler CollectiveStatusChange;

        #endregion

        /// <summary>
        /// Gets the connection behavior.
        /// </summary>
        /// <value>The connection behavior.</value>
        public ConnectionBehavior Behavior { get; private set; }

        /// <summary>
        /// Gets or sets the open timeout.
        /// </summary>
        /// <value>The open timeout.</value>
        public TimeSpan OpenTimeout
        {
            get
            {
                // Without a behavior the default timeout is reported, but setting one throws. The
                // value is stored per current role.
                return this.Behavior?.GetOpenTimeout(this.CurrentRole) ?? ConnectionBinding.DefaultOpenTimeout;
            }

            set
            {
                if (this.Behavior == null)
                {
                    throw new InvalidOperationException(Localizable.ConnectionBehaviorNotSpecified);
                }

                if (value < ConnectionBinding.MinOpenTimeout)
                {
                    throw new ArgumentOutOfRangeException("OpenTimeout");
                }

                this.Behavior.SetOpenTimeout(this.CurrentRole, value);
            }
        }

        /// <summary>
        /// Gets or sets the operation timeout.
        /// </summary>
        /// <value>The operation timeout.</value>
        public TimeSpan OperationTimeout
        {
            get
            {
                return this.Behavior?.GetOperationTimeout(this.CurrentRole) ?? ConnectionBinding.DefaultOperationTimeout;
            }

            set
            {
                if (this.Behavior == null)
                {
                    throw new InvalidOperationException(Localizable.ConnectionBehaviorNotSpecified);
                }

                if (value < ConnectionBinding.MinOperationTimeout)
                {
                    throw new ArgumentOutOfRangeException("OperationTimeout");
                }

                this.Behavior.SetOperationTimeout(this.CurrentRole, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this connection is disconnected by User
        /// </summary>
        /// <value>
        /// <c>true</c> if [disconnected by user]; otherwise, <c>false</c>.
        /// </value>
        public bool DisconnectedByUser { get; private set; }

        /// <summary>
        /// Gets the authentication mode.
        /// </summary>
        /// <value>The authentication mode.</value>
        public ConnectionMode LoginMode { get; private set; }

        /// <summary>
        /// Gets a value indicating the operating system user identity currently associated with the connection.
        /// </summary>
        /// <value>The operating system user identity.</value>
        public Guid Uid { get; }

        /// <summary>
        /// Gets the actual configuration.
        /// </summary>
        /// <value>The actual configuration.</value>
        public ConnectionEntity Configuration { get; private set; }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <value>The service.</value>
        public ServiceEntity Service { get; private set; }

        /// <summary>
        /// Gets the directory.
        /// </summary>
        /// <value>The directory.</value>
        public IDirectoryProvider Directory { get; }

        /// <summary>
        /// Gets the PI trust that is associated with the connection.
        /// </summary>
        /// <value>The PI trust that is associated with the connection.</value>
        public string Principal { get; private set; }

        /// <summary>
        /// Gets the identities.
        /// </summary>
        /// <value>The identities.</value>
        public string Identity { get; private set; }

        /// <summary>
        /// Gets the credentials.
        /// </summary>
        /// <value>The credentials.</value>
        public Credential Credential { get; }

        /// <summary>
        /// Gets the current role.
        /// </summary>
        /// <value>The current role.</value>
        public RoleEntity CurrentRole { get; private set; }

        /// <summary>
        /// Gets the protection level.
        /// </summary>
        /// <value>The protection level.</value>
        public ProtectionLevel ProtectionLevel { get; private set; }

        /// <summary>
        /// Gets the Address to which this connection is connecting.
        /// </summary>
        /// <value>The Address.</value>
        public Uri Address
        {
            get
            {
                if (this._host == null)
                {
                    return null;
                }

                IPAddress address;
                var addrString = this._host.Path;

                if (IPAddress.TryParse(addrString, out address))
                {
                    if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        return new Uri(string.Format("pi://[{0}]:{1}", addrString, this._host.Port));
                    }
                }

                return new Uri(string.Format("pi://{0}:{1}", addrString, this._host.Port));
            }
        }

        /// <summary>
        /// Stores the security identity of the current process user.
        /// </summary>
        private readonly WindowsIdentity _windowsIdentity = WindowsIdentity.GetCurrent();

        /// <summary>
        /// Provides synchronization support for the Connection.
        /// </summary>
        private ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        /// <summary>
        /// Gets the session ID.
        /// </summary>
        /// <value>The session ID.</value>
        public int SessionID { get; private set; } = InvalidID;

        /// <summary>
        /// Gets the context ID.
        /// </summary>
        /// <value>The context ID.</value>
        public int ContextID { get; private set; } = InvalidID;

        /// <summary>
        /// Initializes a new instance of the Connection class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="service">The service.</param>
        /// <param name="directoryProvider">Provider for the directory.</param>
        /// <param name="behavior">The behavior.</param>
        /// <param name="credential">The credential.</param>
        public Connection(ConnectionEntity configuration, ServiceEntity service, IDirectoryProvider directoryProvider, ConnectionBehavior behavior, Credential credential)
        {
            this.Uid = Guid.NewGuid();

            var retryBehavior = behavior as RetryBehavior;
            // Only a RetryBehavior presets the host. Otherwise Address stays null until a session
            // is opened.
            this._host = retryBehavior?.CurrentRole.Host;

            this.Behavior = behavior;
            this.Directory = directoryProvider;
            this.SetConfiguration(configuration);
            this.Service = service;
            this.Credential = credential;
            // Identity is an empty string before the first session, but CloseInternal sets it to
            // null.
            this.Identity = string.Empty;
        }

        /// <summary>
        /// Release unmanaged and - optionally - managed ressources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged ressources; <c>false</c> to release unmanaged ressources.</param>
        private void Dispose(bool disposing)
        {
            // Check if already disposed.
            var syncLock = Interlocked.Exchange(ref this._lock, null);
            // Interlocked.Exchange lets exactly one caller win the lock reference. A second
            // Dispose, or the finalizer after Dispose, returns here.
            if (syncLock == null)
            {
                return;
            }

            // Cleanup managed ressources if disposing.
            if (disposing)
            {
                // This runs before the lock is disposed, because Disconnect still needs it.
                this.Disconnect(syncLock);
                this.Behavior.Dispose();
                syncLock.Dispose();
            }

            // Cleanup unmanaged ressources that must be released in any case.
            if (this.LoginMode != ConnectionMode.None)
            {
                // CloseInternal resets LoginMode to None. This block therefore runs only when a
                // session was set up and never closed, for example on the finalizer path or after
                // Disconnect left the session open.
                UnsafeNativeMethods.SessionManager.DestructUserToken(this._userToken);
                UnsafeNativeMethods.SessionManager.FinalizeContext(this.SessionID, this.ContextID, Thread.CurrentThread.ManagedThreadId);
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed ressources.
        /// </summary>
        public void Dispose()
        {
            // This object will be cleaned up by the Dispose method,
            // call GC.SupressFinalize to take this object off the finalization queue.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalises an instance of the <see cref="Connection"/> class.
        /// </summary>
        ~Connection()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Tries to get the unique ID of the targeted service.
        /// </summary>
        /// <param name="id">When this method returns, stores the value of the service's unique ID; otherwise, an empty string.</param>
        /// <returns><c>true</c> if the connection targeted a logical service, <c>false</c> if a direct connection was used.</returns>
        public bool TryGetServiceUid(out string id)
        {
            id = this.Configuration.ServiceUid;

            // A whitespace-only Uid counts as absent, which indicates a direct connection.
            return !string.IsNullOrWhiteSpace(id);
        }

        /// <summary>
        /// Disconnect the connection
        /// </summary>
        /// <param name="syncLock"><see cref="ReaderWriterLockSlim"/> instance.</param>
        public void Disconnect(ReaderWriterLockSlim syncLock = null)
        {
            // Cache in a local variable in case the real one is cleared by dispose
            if (syncLock == null)
            {
                // Dispose passes in the lock it has already taken out of _lock, because _lock is
                // null by then.
                syncLock = this._lock;
            }

            // The lock can be null in the case that dispose is called before the first connection attempt is made,
            // or if the connection was disconnected by the user before any connection attempt was made.
            if (syncLock == null)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            ExecutionTrace.TraceConnectionDisconnectEnter(this.Uid);
            ExecutionTrace.TraceConnectionEnterWriteLock("Disconnect", this.Uid);
            syncLock.EnterWriteLock();

            try
            {
                this.DisconnectedByUser = true;
                if (this.SessionID == InvalidID)
                {
                    return;
                }
            }
            finally
            {
                syncLock.ExitWriteLock();
                ExecutionTrace.TraceConnectionExitWriteLock("Disconnect", this.Uid);
            }

            // Manager.Remove runs with the lock released. When reconnection is enabled and the
            // manager no longer holds this connection, the method returns here and leaves the
            // session as it is.
            if (this.Behavior.ReconnectWhenDisconnected && !Manager.Remove(this))
            {
                ExecutionTrace.TraceConnectionDisconnectExit(this.Uid);
                return;
            }

            // The lock was released above, so the session may have been closed in between;
            // SessionID is checked again below.
            ExecutionTrace.TraceConnectionEnterWriteLock("Disconnect", this.Uid);
            syncLock.EnterWriteLock();

            // These values are captured before CloseInternal clears the principal and the session
            // ID. The traces therefore report the session that is being closed.
            var host = this.CurrentRole.Host.Name;
            var port = this.CurrentRole.Host.Port;
            var identity = this.Principal;
            var sessionId = this.SessionID;

            try
            {
                if (this.SessionID == InvalidID)
                {
                    return;
                }

                ExecutionTrace.TraceDisconnectionRequest(host, port, this.Uid, identity, TracingResource.ConnectionDisconnectIn);

                this.CloseInternal();

                var result = SessionManager.Instance.CloseContext(sessionId, this.ContextID);

                ExecutionTrace.TraceDisconnectionResponse(host, port, this.Uid, identity, result);
            }
            catch (Exception exception)
            {
                ExecutionTrace.TracePINetException(exception);

                throw;
            }
            finally
            {
                syncLock.ExitWriteLock();
                ExecutionTrace.TraceConnectionExitWriteLock("Disconnect", this.Uid);
                ExecutionTrace.TraceConnectionDisconnectExit(this.Uid);
            }
        }

        /// <summary>
        /// Close the connection
        /// </summary>
        /// <param name="fromSessionShutdownCallback">if set to <c>true</c> [from session shutdown callback].</param>
        public void Close(bool fromSessionShutdownCallback = false)
        {
            var syncLock = this._lock;
            if (syncLock == null)
            {
                return;
            }

            ExecutionTrace.TraceEnterConnectionClose(this.Uid);

            // From the session shutdown callback the lock is neither taken nor released here.
            // Unlike Disconnect, Close leaves DisconnectedByUser unset, so
            // ConnectIfNotDisconnectedByUser can still reconnect afterwards.
            var shouldAcquireLock = !fromSessionShutdownCallback;
            if (shouldAcquireLock)
            {
                ExecutionTrace.TraceConnectionEnterWriteLock("Close", this.Uid);
                syncLock.EnterWriteLock();
            }

            try
            {
                if (this.SessionID == InvalidID)
                {
                    return;
                }

                this.CloseInternal();
            }
            finally
            {
                if (shouldAcquireLock)
                {
                    syncLock.ExitWriteLock();
                    ExecutionTrace.TraceConnectionExitWriteLock("Close", this.Uid);
                }

                ExecutionTrace.TraceExitConnectionClose(this.Uid);
            }
        }

        /// <summary>
        /// Called in response to a session shutdown callback, allows connection to reconnect if it wasn't terminated by the user
        /// </summary>
        public void ConnectIfNotDisconnectedByUser()
        {
            ExecutionTrace.TraceConnectionEnterWriteLock("ConnectIfNotDisconnectedByUser", this.Uid);

            if (this._lock == null || this.DisconnectedByUser)
            {
                ExecutionTrace.TraceDisconnectedByUser("Connection.ConnectIfNotDisconnectedByUser", this.Uid);
            }
            else
            {
                // If the SessionManager thinks the session is still good, this next line will detect that and avoid unnecessarily reconnecting
                this.Connect();
            }
        }

        /// <summary>
        /// Provides notification that the structure of the service has changed.
        /// </summary>
        public void OnStructureChange()
        {
            ExecutionTrace.TraceCollectiveStructureChangeEnter(this.Uid);

            this.StructureChange?.Invoke(this, EventArgs.Empty);

            ExecutionTrace.TraceExitCollectiveStructureChange(this.Uid);
        }

        /// <summary>
        /// Change the current role to the specified role entity
        /// </summary>
        /// <param name="newRole">The new role.</param>
        public void SwitchRole(RoleEntity newRole)
        {
            if (this.DisconnectedByUser)
            {
                throw new InvalidOperationException("Caller disconnected the connection. Unable to switch to target role");
            }

            // A thread running under a different Windows user may not move this connection to
            // another server.
            if (!object.Equals(WindowsIdentity.GetCurrent().Name, this._windowsIdentity.Name))
            {
                throw new PISecurityException(Localizable.ConnectionSwitchRoleDifferentIdentity);
            }

            var syncLock = this._lock;
            if (syncLock == null)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            ExecutionTrace.TraceConnectionEnterWriteLock("SwitchRole", this.Uid);
            syncLock.EnterWriteLock();
            try
            {
                var path = newRole.GetPath();
                var timeout = this.Behavior.GetOpenTimeout(newRole);

                PIStatus status;

                SessionInfo session;
                // The new session is obtained first. If it fails, the exception leaves the current
                // session and its context untouched.
                status = SessionManager.Instance.TryGetSession(path, newRole.Host.Port, this.Uid, this.Behavior, timeout, this.Credential, out session);

                if (status.IsError)
                {
                    // The error is tagged with the target role rather than with the configured
                    // connection name.
                    var ex = status.ToException();

                    var configurationException = ex as PIConnectionException;
                    if (configurationException != null)
                    {
                        configurationException.ConfigurationName = newRole.GetPath();
                        configurationException.CurrentRole = newRole;
                    }

                    throw ex;
                }

                // Only after the new session exists are the old token and context released. The
                // connection leaves the manager and raises Closed before it switches.
                UnsafeNativeMethods.SessionManager.DestructUserToken(this._userToken);
                status = SessionManager.Instance.CloseContext(this.SessionID, this.ContextID);

                if (this.Behavior.ReconnectWhenDisconnected)
                {
                    Manager.Remove(this);
                }

                this.OnConnectionClosed();

                this._host = newRole.Host;
                this.Initialize(session);

                if (!this.IsStructureChanged(session.Schema))
                {
                    this.Behavior.CurrentRole = this.CurrentRole;
                    this.OnConnectionOpened();
                }
            }
            finally
            {
                syncLock.ExitWriteLock();
                ExecutionTrace.TraceConnectionExitWriteLock("SwitchRole", this.Uid);
            }
        }

        /// <summary>
        /// Sets the configuration.
        /// </summary>
        /// <param name="configuration">The entity which represents the connection configuration.</param>
        public void SetConfiguration(ConnectionEntity configuration)
        {
            this.Configuration = configuration;
        }

        /// <summary>
        /// Updates the binding.
        /// </summary>
        private void UpdateBinding()
        {
            var binding = this.Configuration.Binding;
            if ((this.Service.Type == ServiceEntityType.Logical) && !binding.IsCollective)
            {
                // A logical service stored with a non-collective binding is promoted. The current
                // role gets priority 0 in the promoted settings.
                this.Configuration.Binding = binding.Promote(this.Service, this.Behavior.Type);
                this.Configuration.Binding.RoleSettings[this.CurrentRole.Uid].Priority = 0;
            }

            binding.BindingBehaviorType = this.Behavior.Type;
        }

        /// <summary>
        /// Resets the behavior.
        /// </summary>
        /// <param name="behavior">The behavior.</param>
        public void ResetBehavior(ConnectionBehavior behavior)
        {
            if (behavior != null)
            {
                // Passing the same instance does nothing, and the behavior is not bound again.
                if (this.Behavior == behavior)
                {
                    return;
                }

                this.Behavior.Dispose();
                this.Behavior = behavior;
            }
            else if (!this.Behavior.IsCollectiveAware)
            {
                // When no behavior is supplied, a replacement is made only for a logical service
                // whose current behavior is not collective aware.
                if (this.Service.Type == ServiceEntityType.Logical)
                {
                    this.Behavior.Dispose();
                    this.Behavior = new HighestPriorityBehavior();
                }
            }

            ExecutionTrace.TraceConnectionStartBindingBehavior(this.Uid, this.Behavior.Preference.ToString());
            this.Behavior.Bind(this);
            ExecutionTrace.TraceConnectionEndBindingBehavior(this.Uid, this.Behavior.Preference.ToString());
        }

        /// <summary>
        /// Determines whether collective primary operation is required.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <returns><c>true</c> if it is required to connect to a primary server; otherwise, <c>false</c>.</returns>
        private bool RequirePrimaryConnection(OperationPackage operation)
        {
            // This holds only when all three conditions are true. Invoke then makes no remote
            // call.
            return operation.IsPrimaryOperation && this.Behavior.IsCollectiveAware && this.CurrentRole.Type == RoleEntityType.Primary;
        }

        /// <summary>
        /// Invokes an operation identified by the specified handle.
        /// </summary>
        /// <param name="handle">The unique identifier of <see cref="OperationHandle"/>.</param>
        /// <param name="principalRole">When the method returns, stores the principal role for remote execution; otherwise, <c>null</c>.</param>
        /// <returns>The service call result.</returns>
        public int Invoke(OperationHandle handle, out RoleEntity principalRole)
        {
            principalRole = null;

            var syncLock = this._lock;
            if (syncLock == null)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            ExecutionTrace.TraceConnectionEnterReadLock("Invoke", this.Uid);
            // A read lock lets several Invoke and Validate calls run together, but none of them
            // runs while a session is being opened, switched or closed.
            syncLock.EnterReadLock();

            try
            {
                var operation = handle.Package;
                if (this.Connected)
                {
                    if (this.RequirePrimaryConnection(operation))
                    {
                        ExecutionTrace.TraceRequirePrimaryConnection();

                        // The caller receives the behavior's principal role and a result of 0
                        // instead of a remote result.
                        principalRole = this.Behavior.GetPrincipalRole();
                        return 0;
                    }

                    ExecutionTrace.TraceExecuteRemoteProcedureCall();

                    return SessionManager.Instance.RPCSetupAndExecute(this.SessionID, operation, handle.GetIOB(), this._userToken);
                }

                ExecutionTrace.ConnectionInvokeNoConnection();

                // This value is returned without any remote call when no session is open.
                return -10723;
            }
            finally
            {
                syncLock.ExitReadLock();
                ExecutionTrace.TraceConnectionExitReadLock("Invoke", this.Uid);
            }
        }

        /// <summary>
        /// Validates the current session.
        /// </summary>
        /// <returns><c>true</c> if the session is still connected; otherwise, <c>false</c>.</returns>
        public bool Validate()
        {
            var syncLock = this._lock;
            if (syncLock == null)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            ExecutionTrace.TraceConnectionEnterReadLock("Validate", this.Uid);
            syncLock.EnterReadLock();

            try
            {
                if (SessionManager.Instance.ValidateSession(this, this.OpenTimeout))
                {
                    ExecutionTrace.TraceConnectionValidateConnected();
                    return true;
                }

                ExecutionTrace.TraceConnectionValidateNotConnected();
                return false;
            }
            finally
            {
                syncLock.ExitReadLock();
                ExecutionTrace.TraceConnectionExitReadLock("Validate", this.Uid);
            }
        }

        /// <summary>
        /// Validates the service in the connection entity
        /// </summary>
        public void ValidateService()
        {
            try
            {
                // A RetryBehavior looks up the service by the host path actually used, and other
                // behaviors look it up by configured name.
                var path = this.Behavior is RetryBehavior ? this._host.Path : this.Configuration.Name;

                this.Service = this.Directory.UpdateService(path, this.Service);

                this.Configuration.Name = this.Service.Name;

                RoleEntity roleEntity;
                if (this.Service.Roles.TryGetValue(this.CurrentRole.Uid, out roleEntity))
                {
                    // When we open our connection to a blockedhost we bypass dns lookup since we have the ipaddress and portnumber,
                    // So at that time role entity does not have correct fullname corresponding to the blocked ip address host.
                    // Here we update the role entity with the correct hostname, as long as it still refers to the host we had successfully connected to.
                    if (object.ReferenceEquals(this.CurrentRole.Host, roleEntity.Host))
                    {
                        this.CurrentRole.Host.Path = this._host.Path;
                    }
                    else
                    {
                        this.CurrentRole.Host = roleEntity.Host;
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, whatever its type, surfaces as a configuration exception that
                // keeps the original as its inner exception.
                throw new PIConfigurationException(e.Message, e);
            }
        }

        /// <summary>
        /// Creates a service entity from the current role.
        /// </summary>
        /// <value>The current role as the service entity.</value>
        internal ServiceEntity CurrentRoleAsService
        {
            get
            {
                if (this.CurrentRole == null)
                {
                    return null;
                }

                // This wraps the current role as a standalone single-server service. It is null
                // while no role is set.
                var service = new ServiceEntity()
                {
                    ID = this.CurrentRole.Uid,
                    Name = this.CurrentRole.Name,
                    Type = ServiceEntityType.Single,
                };

                service.Roles.Add(this.CurrentRole);
                service.CurrentRole = this.CurrentRole;

                return service;
            }
        }

        /// <summary>
        /// Determines whether the structure of the collective has changed compared against the schema used by the connection.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <returns><c>true</c> if the structure of the collective has changed; otherwise, <c>false</c>.</returns>
        private bool IsStructureChanged(ServiceEntity schema)
        {
            // ID and name are compared ignoring case.
            if (!string.Equals(this.Service.ID, schema.ID, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            if (!string.Equals(this.Service.Name, schema.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            if (this.Service.Type != schema.Type)
            {
                return true;
            }

            // With the counts equal, checking each old role against the schema also covers roles
            // that exist only in the new schema.
            if (this.Service.Roles.Count != schema.Roles.Count)
            {
                return true;
            }

            foreach (var item in this.Service.Roles)
            {
                RoleEntity newRole;
                if (!schema.Roles.TryGetValue(item.Key, out newRole))
                {
                    return true;
                }

                if (newRole.Type != item.Value.Type)
                {
                    return true;
                }

                // Hosts are compared with object.Equals; Initialize copies known hosts over
                // beforehand.
                if (!object.Equals(newRole.Host, item.Value.Host))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Initializes the specified session.
        /// </summary>
        /// <param name="session">The session.</param>
        private void Initialize(SessionInfo session)
        {
            this.SessionID = session.SessionID;
            this.ContextID = session.ContextID;
            this._userToken = session.UserToken;
            this.Identity = session.Identities;
            this.Principal = session.Principal;
            this.LoginMode = session.GetLoginMode(this.Credential);
            this.DisconnectedByUser = false;
            this.ProtectionLevel = session.ProtectionLevel;

            var newSchema = session.Schema;

            // Host objects of roles already known are carried into the new schema. The Host
            // comparison in IsStructureChanged then sees no change for those roles, and paths
            // updated by ValidateService are kept.
            if (this.Service != null)
            {
                foreach (var oldRole in this.Service.Roles.Values)
                {
                    RoleEntity role;
                    if (newSchema.Roles.TryGetValue(oldRole.Uid, out role))
                    {
                        role.Host = oldRole.Host;
                    }
                }
            }

            var isSchemaChanged = false;

            // This comparison reads this.Service, so it must run before Service is replaced below.
            // On the first session Service is null, and the schema counts as unchanged.
            if (this.Service != null)
            {
                isSchemaChanged = this.IsStructureChanged(newSchema);
            }

            if (this.Service != null && isSchemaChanged)
            {
                // The behavior is reset only on a real change of layout, and this happens before
                // the new schema is installed.
                this.Behavior.Reset();
            }

            this.Service = newSchema;

            if (this.Service != null)
            {
                if (this.Configuration.Binding.RoleSettings != null)
                {
                    this.UpdateRoleSettings(this.Service.Roles);
                }
            }

            this.Configuration.ServiceUid = this.Service.ID;

            if (this.Service.Type == ServiceEntityType.Logical)
            {
                this.Configuration.ServerPath = this.Service.Name;
            }

            // CurrentRole is set before Bind below, so the behavior binds against the role of the
            // new session.
            this.CurrentRole = session.CurrentRole;

            ExecutionTrace.TraceConnectionInitialize(() =>
            {
                return Tuple.Create(this.Identity, this.Principal, this.LoginMode.ToString(), this.Uid);
            });

            if (isSchemaChanged)
            {
                ExecutionTrace.TraceConnectionStartBindingBehavior(this.Uid, this.Behavior.Preference.ToString());
                this.Behavior.Bind(this);
                ExecutionTrace.TraceConnectionEndBindingBehavior(this.Uid, this.Behavior.Preference.ToString());
            }
        }

        /// <summary>
        /// Updates the role settings element based on the current connection settings.
        /// </summary>
        /// <param name="roles">The role list.</param>
        private void UpdateRoleSettings(RoleList roles)
        {
            foreach (var role in roles)
            {
                RoleSettings storedSettings;
                if (this.Configuration.Binding.RoleSettings.TryGetValue(role.Key, out storedSettings))
                {
                    // For a known Uid only the name is refreshed; the priority and timeouts stay
                    // as stored.
                    this.Configuration.Binding.RoleSettings[role.Key].Name = role.Value.Name;
                }
                else
                {
                    // Changes are collected and applied after the loop, because changing
                    // RoleSettings while enumerating its Values would throw.
                    var uidsToRemove = new List<string>();
                    var settingsToAdd = new List<RoleSettings>();

                    // check for renaming case
                    bool isRename = false;
                    // A stored entry whose name matches the role, ignoring case, is treated as a
                    // renamed server. Its priority and timeouts move to the new Uid, and every
                    // such match is replaced.
                    foreach (var settings in this.Configuration.Binding.RoleSettings.Values)
                    {
                        // For scenario S5924, check for Name only. Position not taken in account. 
                        if (string.Equals(settings.Name, role.Value.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // this is rename server case
                            isRename = true;

                            uidsToRemove.Add(settings.Uid);
                            settingsToAdd.Add(new RoleSettings
                            {
                                Uid = role.Value.Uid,
                                Name = role.Value.Name,
                                Priority = settings.Priority,
                                OpenTimeout = settings.OpenTimeout,
                                OperationTimeout = settings.OperationTimeout,
                            });
                        }
                    }

                    if (isRename)
                    {
                        foreach (var uidToRemove in uidsToRemove)
                        {
                            this.Configuration.Binding.RoleSettings.Remove(uidToRemove);
                        }

                        foreach (var newSettings in settingsToAdd)
                        {
                            this.Configuration.Binding.RoleSettings.Add(newSettings);
                        }
                    }
                    else
                    {
                        // Scenario S1777:
                        // If the service is logical, collective, and new roles have been added to the service configuration,
                        // proceed adding them to the role settings. Assume that the primary role has priority zero and increase the priority
                        // for secondary roles. Also assume that the local timeout has the largest value among the existing within
                        // the new configuration.
                        // Any further modification on the binding settings will not take effect when connecting to logical service targets.
                        var priority = this.Configuration.Binding.RoleSettings.Values.Select(settings => settings.Priority).Max();
                        // A role not yet stored, and not matched by name, takes the largest stored
                        // priority and timeouts. For example, priorities 0, 1 and 2 give 2, and
                        // open timeouts of 10 s and 30 s give 30 s. Max throws
                        // InvalidOperationException if RoleSettings is empty.
                        var openTimeout = this.Configuration.Binding.RoleSettings.Values.Select(settings => settings.OpenTimeout).Max();
                        var operationTimeout = this.Configuration.Binding.RoleSettings.Values.Select(settings => settings.OperationTimeout).Max();

                        this.Configuration.Binding.RoleSettings.Add(new RoleSettings
                        {
                            Uid = role.Value.Uid,
                            Name = role.Value.Name,
                            Priority = priority,
                            OpenTimeout = openTimeout,
                            OperationTimeout = operationTimeout,
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Opens connection to the specified role.
        /// </summary>
        /// <param name="role">The role.</param>
        /// <returns>Platform-independent status</returns>
        private PIStatus Open(RoleEntity role)
        {
            if (this.Connected)
            {
                return PIStatus.NormalStatus;
            }

            ExecutionTrace.TraceConnectionOpenStart(role);

            // Opens the session under the write lock. On success the lock is still held when this
            // returns; it travels back as the third tuple item so the caller can release it once
            // the new session is installed. Only a thrown exception releases it in here.
            Tuple<PIStatus, SessionInfo, ReaderWriterLockSlim> OpenSession()
            {
                var path = role.GetPath();
                var port = role.Host.Port;

                var sessionLock = this._lock;
                if (sessionLock == null)
                {
                    // A null result means the connection was disposed before the lock could be
                    // taken, so no lock is held.
                    return null;
                }

                ExecutionTrace.TraceConnectionEnterWriteLock("Open", this.Uid);
                sessionLock.EnterWriteLock();

                // This is cleared before the session query. A user disconnect that follows can
                // still set it again, because that needs the same write lock.
                this.DisconnectedByUser = false;

                try
                {
                    var timeout = this.Behavior.GetOpenTimeout(role);

                    PIStatus queryStatus;

                    SessionInfo newSession;
                    queryStatus = SessionManager.Instance.TryGetSession(path, port, this.Uid, this.Behavior, timeout, this.Credential, out newSession);

                    return Tuple.Create(queryStatus, newSession, sessionLock);
                }
                catch (Exception)
                {
                    sessionLock.ExitWriteLock();
                    ExecutionTrace.TraceConnectionExitWriteLock("Open", this.Uid);
                    throw;
                }
            }

            Tuple<PIStatus, SessionInfo, ReaderWriterLockSlim> result;
            if (!object.Equals(WindowsIdentity.GetCurrent().Name, this._windowsIdentity.Name))
            {
                ExecutionTrace.TraceConnectionOpenImpersonation(this._windowsIdentity.User?.ToString());

                // The calling thread may run under a different Windows user than the one captured
                // at construction. The session is then opened while impersonating the captured
                // identity, so every session of this connection belongs to one account.
                result = WindowsIdentity.RunImpersonated(this._windowsIdentity.AccessToken, () => OpenSession());
            }
            else
            {
                result = OpenSession();
            }

            if (result == null)
            {
                ExecutionTrace.TraceWarning("Connection.Open", "Connection {0} is disposed", this.Uid);

                // Disposal is reported as normal status rather than an error, so Connect stops
                // retrying instead of collecting failures.
                return PIStatus.NormalStatus;
            }

            var status = result.Item1;
            var session = result.Item2;
            var syncLock = result.Item3;

            if (!status.IsError)
            {
                try
                {
                    this.CurrentRole = role;
                    this._host = role.Host;
                    this.Initialize(session);

                    this.OnConnectionOpened();
                }
                catch (Exception ex)
                {
                    ExecutionTrace.TracePINetException(ex);
                    ExecutionTrace.TraceConnectionExitWriteLock("Open", this.Uid);
                    // The lock taken inside OpenSession must be released before rethrowing, or
                    // every later writer and reader would block.
                    syncLock.ExitWriteLock();
                    throw;
                }
            }

            // Error statuses reach this point with the lock still held, as do successful opens, so
            // this is their single release.
            syncLock.ExitWriteLock();
            ExecutionTrace.TraceConnectionExitWriteLock("Open", this.Uid);
            return status;
        }

        /// <summary>
        /// Internal method for closing connection
        /// </summary>
        private void CloseInternal()
        {
            UnsafeNativeMethods.SessionManager.DestructUserToken(this._userToken);
            this._userToken = IntPtr.Zero;
            this.Principal = null;
            this.Identity = null;
            this.LoginMode = ConnectionMode.None;
            this.ProtectionLevel = ProtectionLevel.None;
            // The session ID is cleared before Closed is raised, so handlers already see Connected
            // as false. ContextID is left as it is.
            this.SessionID = InvalidID;

            this.OnConnectionClosed();
        }

        /// <summary>
        /// Called when connection is opened.
        /// </summary>
        private void OnConnectionOpened()
        {
            // The connection is registered for reconnection before the Opened handlers run.
            if (this.Behavior.ReconnectWhenDisconnected)
            {
                Manager.Add(this);
            }

            ExecutionTrace.TraceEnterOnConnectionOpened(this.Uid);

            this.Opened?.Invoke(this, EventArgs.Empty);

            ExecutionTrace.TraceExitOnConnectionOpened(this.Uid);
        }

        /// <summary>
        /// Called when connection is closed.
        /// </summary>
        private void OnConnectionClosed()
        {
            ExecutionTrace.TraceEnterOnConnectionClosed(this.Uid);

            this.Closed?.Invoke(this, EventArgs.Empty);

            ExecutionTrace.TraceExitOnConnectionClosed(this.Uid);
        }

        /// <summary>
        /// Connect the connection a PI server specified by the behavior.
        /// </summary>
        /// <exception cref="AggregateException">No connection could be established.</exception>
        public void Connect()
        {
            ExecutionTrace.TraceConnectionConnectEnter(this.Uid);

            if (this.Connected)
            {
                ExecutionTrace.TraceConnectionConnectExit(this.Uid, this.SessionID);
                return;
            }

            var maxAttempts = this.Behavior.MaxConnectionAttempts;
            PIStatus status;
            var attempts = 0;
            var statuses = new List<Exception>();

            // The loop always makes at least one attempt, even when MaxConnectionAttempts is zero
            // or below. Each pass asks the behavior for its next role.
            do
            {
                var role = this.Behavior.GetNextRole();
                status = this.Open(role);

                if (status.IsError)
                {
                    var ex = status.ToException();

                    var exception = ex as PIConnectionException;
                    if (exception != null)
                    {
                        exception.ConfigurationName = this.Configuration.Name;
                        exception.CurrentRole = role;
                    }

                    statuses.Add(ex);
                }

                attempts++;
            }
            while (attempts < maxAttempts && status.IsError);

            if (status.IsError)
            {
                ExecutionTrace.TraceConnectionConnectExit(this.Uid, this.SessionID);

                // The AggregateException holds one exception per failed attempt. When a later
                // attempt succeeds, the earlier failures are discarded.
                throw new AggregateException(statuses);
            }

            ExecutionTrace.TraceConnectionStartBindingBehavior(this.Uid, this.Behavior.Preference.ToString());
            this.Behavior.Bind(this);
            ExecutionTrace.TraceConnectionEndBindingBehavior(this.Uid, this.Behavior.Preference.ToString());
            ExecutionTrace.TraceConnectionConnectExit(this.Uid, this.SessionID);
        }

        /// <summary>
        /// Returns a string that represents the current connection.
        /// </summary>
        /// <returns>A string that represents the current connection.</returns>
        public override string ToString()
        {
            return string.Format("Address: {0}; Connected: {1}; Identity {2}", this.Address, this.Connected, this.Identity);
        }

        /// <summary>
        /// Creates a connection based on the given network parameters.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="service">The service.</param>
        /// <param name="provider">Provider for the directory.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="behavior">The behavior.</param>
        /// <returns>The initialized connection object.</returns>
        public static Connection Create(ConnectionEntity configuration, ServiceEntity service, IDirectoryProvider provider, Credential credential, ConnectionBehavior behavior)
        {
            ConnectionBehavior newBehavior = behavior;
            // A behavior other than BasicBehavior, combined with no stored service Uid, makes this
            // an implicit connection. It always starts with ReconnectBehavior and needs a server
            // path.
            var implicitConnection = !(behavior is BasicBehavior) && string.IsNullOrWhiteSpace(configuration.ServiceUid);
            if (implicitConnection)
            {
                if (string.IsNullOrWhiteSpace(configuration.ServerPath))
                {
                    throw new PIConfigurationException(Localizable.InvalidServiceOrServerPath);
                }

                newBehavior = new ReconnectBehavior();
            }
            else if (newBehavior == null)
            {
                var binding = configuration.Binding;
                if (binding == null)
                {
                    throw new PIConfigurationException(Localizable.BindingConfigurationNotFound);
                }

                switch (binding.BindingBehaviorType)
                {
                    case BindingBehaviorType.HighestPriority:
                        newBehavior = new HighestPriorityBehavior();
                        break;

                    case BindingBehaviorType.Reconnect:
                        newBehavior = new ReconnectBehavior();
                        break;

                    default:
                        // With no usable binding behavior type, a logical service gets
                        // HighestPriorityBehavior and anything else gets ReconnectBehavior.
                        if (service != null && service.Type == ServiceEntityType.Logical)
                        {
                            newBehavior = new HighestPriorityBehavior();
                        }
                        else
                        {
                            newBehavior = new ReconnectBehavior();
                        }

                        break;
                }
            }

            var result = new Connection(configuration, service, provider, newBehavior, credential);
            newBehavior.Bind(result);

            try
            {
                result.Connect();
                result.ValidateService();
                if (implicitConnection)
                {
                    result.UpdateBinding();
                }

                // This is given the caller's original behavior, not newBehavior. A caller-supplied
                // behavior replaces the one used to connect. A null one leaves it in place, except
                // that a logical service without collective awareness moves to
                // HighestPriorityBehavior.
                result.ResetBehavior(behavior);

                ExecutionTrace.TraceConnectionBehavior(result.Uid, result.Behavior.Type.ToString());

                return result;
            }
            catch (Exception)
            {
                // Any failure after construction disposes the connection, which closes a session
                // that may already be open.
                result.Dispose();

                throw;
            }
        }
    }
}
