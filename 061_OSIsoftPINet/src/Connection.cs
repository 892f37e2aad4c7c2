/*
 * Manages one client session to a PI server. Connect asks the behavior for a role on each attempt,
 * up to its attempt limit, and Open gets a session for that role from the shared SessionManager.
 * Initialize copies the session's identity and schema, and OnConnectionOpened registers the
 * connection with the shared ReconnectionManager and raises Opened. A ReaderWriterLockSlim write
 * lock guards the session state, and the hasLock paths let a caller hold it across several
 * attempts. After a session opens, BindComplete reconciles the server schema with the directory
 * and builds or reuses a ConnectionEntity and a behavior; for retry connections this runs on a
 * background task, and its error surfaces through WaitForBindComplete. Disconnect, Close and
 * SwitchRole end the session through CloseInternal, and a user disconnect is recorded so that
 * ConnectIfNotDisconnectedByUser and a pending bind step stand down.
 */
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Resources;
using OSIsoft.PI.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents a communication channel to the PI data source. The connection object 
    /// encapsulates the PI connection handle as a session identifier. The application 
    /// can use the connection object to subscribe/unsubscribe to the PI connection-related events.
    /// </summary>
    /// <remarks>
    /// Application must call the connection’s Close method before exiting. Otherwise, the PI connection will not be closed until the
    /// garbage collector destroys the object. 
    /// </remarks>
    internal partial class Connection : ClientChannel, IConnection, IDisposable
    {
        private Guid _uid;
        private Credential _credential;
        /// <summary>
        /// Built from the session's user token in Initialize; CloseInternal disposes it and sets it
        /// to null.
        /// </summary>
        private ev _userToken;
        private string _identity;
        private string _principal;
        private ConnectionMode _connectionMode;
        /// <summary>
        /// Background bind task started by OnBindCompleted(sender, args) for retry connections;
        /// WaitForBindComplete takes it, disposes it and clears it under _bindCompleteLock.
        /// </summary>
        private SafeTask _bindComplete;
        /// <summary>
        /// PIException caught by the background bind step, handed to callers through
        /// WaitForBindComplete.
        /// </summary>
        private PIException _bindCompleteError;
        /// <summary>
        /// Monitor lock that orders the start of a bind task against Disconnect setting
        /// _disconnectedByUser, so that no new bind task starts once a user has disconnected.
        /// </summary>
        private object _bindCompleteLock;
        /// <summary>
        /// Compared with the calling thread's Windows identity: Open impersonates this identity
        /// when the two differ, and SwitchRole refuses to run for a different user.
        /// </summary>
        private WindowsIdentity _windowsIdentity;
        private ProtectionLevel _protectionLevel;
        /// <summary>
        /// Operations that TryGetValidRoute sends to the principal role of a collective instead of
        /// the current role.
        /// </summary>
        private static readonly HashSet<OperationName> _primaryRPCs;
        /// <summary>
        /// One reconnection manager shared by every connection; OnConnectionOpened adds a
        /// connection to it, and Close and Disconnect remove it.
        /// </summary>
        private static readonly ReconnectionManager _manager;
        /// <summary>
        /// Guards the session fields. Connect(true), Open and ExitIfConnected can take this lock in
        /// one method and release it in another, so every path must be checked for a matching
        /// ExitWriteLock.
        /// </summary>
        private ReaderWriterLockSlim _lock;
        /// <summary>
        /// A value of -1 means there is no session: Connected tests for &gt;= 0, and CloseInternal
        /// writes -1 when the session closes.
        /// </summary>
        private int _sessionID;
        private int _contextID;
        private ConnectionEntity _configuration;
        private IDirectoryProvider _directoryProvider;
        private PIServerServiceEntity _service;
        private RoleEntity _role;
        /// <summary>
        /// Host path of the current role. Address builds on it, and GetServiceConfiguration uses it
        /// for directory updates.
        /// </summary>
        private string _path;
        /// <summary>
        /// Set by Disconnect; cleared by Open and Initialize whenever a session is opened again.
        /// </summary>
        private bool _disconnectedByUser;
        /// <summary>
        /// Supplies the roles to try, the attempt limit and the timeouts. A RetryBehavior here is
        /// replaced by the inner or a default behavior once BindComplete runs.
        /// </summary>
        private ConnectionBehavior _behavior;
        /// <summary>
        /// Handler lists behind the four public events, raised through Raise with this connection
        /// as sender.
        /// </summary>
        private WeakEvent _opened;
        private WeakEvent _closed;
        private WeakEvent _structureChanged;
        private WeakEvent _collectiveStatusChanged;

        /// <summary>
        /// Initialize static class members.
        /// </summary>
        static Connection()
        {
            // Every one of these operations creates, edits or deletes points or state sets, or
            // accesses the system database.
            _primaryRPCs = new HashSet<OperationName>();
            _primaryRPCs.Add(OperationName.CreatePoints);
            _primaryRPCs.Add(OperationName.CreatePoints2);
            _primaryRPCs.Add(OperationName.EditPoints);
            _primaryRPCs.Add(OperationName.EditPoints2);
            _primaryRPCs.Add(OperationName.DeletePoints);
            _primaryRPCs.Add(OperationName.CreateStateSets);
            _primaryRPCs.Add(OperationName.DeleteStateSet);
            _primaryRPCs.Add(OperationName.RenameStateSet);
            _primaryRPCs.Add(OperationName.AccessSystemDatabase);

            // Built over the SessionManager singleton, the same object Open and Disconnect use for
            // sessions.
            _manager = new ReconnectionManager(SessionManager.Instance);
        }

        /// <summary>
        /// Closes the session with the given identifier.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="sessionID"></param>
        private static void OnCloseSession(object sender, int sessionID)
        {
            // Closes the session by its identifier through the SessionManager singleton; the
            // sender argument is ignored.
            SessionManager.Instance.CloseSession(sessionID);
        }

        public static ReconnectionManager Manager
        {
            get { return _manager; }
        }

        /// <summary>
        /// Indicates if a connection has been manually disconnected by a user, but is not yet closed.
        /// </summary>
        public virtual bool DisconnectedByUser
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _disconnectedByUser; }
        }

        /// <summary>
        /// Connect if the connection has not been manually disconnected, connect with block depending on initial state
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ConnectIfNotDisconnectedByUser()
        {
            ExecutionTrace.TraceEnterLock(TracingResource.PINet, "Connection::ConnectIfNotDisconnectedByUser", "_lock (write)");
            _lock.EnterWriteLock();

            // A user disconnect wins: the method releases the lock and reports true without trying
            // to connect.
            if (_disconnectedByUser)
            {
                _lock.ExitWriteLock();
                ExecutionTrace.TraceExitLock(TracingResource.PINet, "Connection::ConnectIfNotDisconnectedByUser", "_lock (write)");
                return true;
            }

            bool continueToRelease = false;

            try
            {
                // With hasLock set, Connect and Open keep the write lock across every failed
                // attempt. They release it themselves when already connected or when a session
                // opens. continueToRelease is true only then, so the finally releases the lock
                // only on a false return or when Connect throws while it is still held.
                continueToRelease = Connect(true);
                return continueToRelease;
            }
            finally
            {
                if (!continueToRelease && _lock.IsWriteLockHeld)
                {
                    _lock.ExitWriteLock();
                    ExecutionTrace.TraceExitLock(TracingResource.PINet, "Connection::ConnectIfNotDisconnectedByUser", "_lock (write)");
                }
            }
        }

        /// <summary>
        /// Gets the unique identifier for this connection
        /// </summary>
        public virtual Guid Uid
        {
            get { return _uid; }
        }

        /// <summary>
        /// Checks the session status.
        /// </summary>
        public override bool Connected
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Only the session identifier decides this, with no call to the server, so a
                // session that has dropped still reads as connected until CloseInternal sets -1.
                return (_sessionID >= 0);
            }
        }

        /// <summary>
        /// Gets the name of the connection
        /// </summary>
        public string Name
        {
            get
            {
                // Reads the configuration's Uid, so it needs a configuration to be set.
                return _configuration.Uid;
            }
        }
        /// <summary>
        /// Gets the connection's session identifier
        /// </summary>
        public virtual int SessionID
        {
            get { return _sessionID; }
        }
        /// <summary>
        /// Gets the Windows name associated with an OSIsoft PI connection identity.
        /// </summary>
        public string OperatingSystemUserName
        {
            get { return _windowsIdentity.Name; }
        }
        /// <summary>
        /// Gets the login mode of an OSIsoft PI session.
        /// </summary>
        public override ConnectionMode LoginMode
        {
            get { return _connectionMode; }
        }
        /// <summary>
        /// Gets the connection entity object.
        /// </summary>
        public virtual ConnectionEntity Configuration
        {
            get { return _configuration; }
        }
        public PIServerServiceEntity Service
        {
            get { return _service; }
        }
        public IDirectoryProvider Directory
        {
            get { return _directoryProvider; }
        }
        /// <summary>
        /// Gets the address of the underlying PI service.
        /// </summary>
        public override Uri Address
        {
            get
            {
                // An empty or whitespace path means no role has been opened yet, so there is no
                // address to report.
                if (string.IsNullOrWhiteSpace(_path))
                    return null;

                IPAddress ipAddress = null;
                if (IPAddress.TryParse(_path, out ipAddress) && ipAddress.AddressFamily == AddressFamily.InterNetworkV6)
                    return new Uri(string.Format("pi://[{0}]", _path));
                else
                    return new Uri(string.Format("pi://{0}", _path));
            }
        }
        /// <summary>
        /// Gets the underlying PI service role.
        /// </summary>
        public override RoleEntity CurrentRole
        {
            get { return _role; }
        }
        public override Version ServerVersion
        {
            // Gives an empty Version (0.0) before any role is known, instead of null.
            get { return _role == null ? new Version() : _role.Version; }
        }
        /// <summary>
        /// Retrieves the protection level negotiated with the underlying PI service.
        /// </summary>
        public override ProtectionLevel ProtectionLevel
        {
            get { return _protectionLevel; }
        }
        public virtual ConnectionBehavior Behavior
        {
            get { return _behavior; }
            set { _behavior = value; }
        }
        /// <summary>
        /// Gets or sets the amount of time allowed to connect to the PI Server. 
        /// </summary>
        public override sealed TimeSpan OpenTimeout
        {
            get
            {
                // Falls back to the binding default while no behavior is set; the setter instead
                // throws in that case, because there is nowhere to store the value.
                return _behavior?.OpenTimeout ?? ConnectionBinding.DefaultOpenTimeout;
            }
            set
            {
                if (_behavior == null)
                    throw new InvalidOperationException(Localizable.ConnectionBehaviorNotSpecified);

                _behavior.OpenTimeout = value;
            }
        }
        /// <summary>
        /// Gets or sets the amount of time the PI connection must wait for a response to an operation. 
        /// </summary>
        public override sealed TimeSpan OperationTimeout
        {
            get
            {
                return _behavior?.OperationTimeout ?? ConnectionBinding.DefaultOperationTimeout;
            }
            set
            {
                if (_behavior == null)
                    throw new InvalidOperationException(Localizable.ConnectionBehaviorNotSpecified);

                _behavior.OperationTimeout = value;
            }
        }
        public override string Principal
        {
            // Reports an empty string while there is no session, even if the field still holds a
            // value.
            get { return _sessionID < 0 ? String.Empty : _principal; }
        }
        public override string Identity
        {
            get { return _sessionID < 0 ? String.Empty : _identity; }
        }
        public Credential Credential
        {
            get { return _credential; }
        }
        /// <param name="id"></param>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool TryGetServiceUid(out string id)
        {
            // A service uid made only of whitespace counts as absent. A configuration must already
            // be set.
            if (string.IsNullOrWhiteSpace(_configuration.ServiceUid))
            {
                id = null;
                return false;
            }

            id = _configuration.ServiceUid;
            return true;
        }

        /// <summary>
        /// Connect to the associtated PI data source with or without a lock.
        /// </summary>
        /// <returns>
        /// True, if the connection is established successfully, otherwise, false.
        /// </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool Connect([MarshalAs(UnmanagedType.U1)]bool hasLock)
        {
            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionConnect, TracingResource.ConnectionConnectIn);

            // On an existing session this returns true at once; with hasLock, ExitIfConnected has
            // already released the write lock by then.
            if (ExitIfConnected(hasLock, TracingResource.ConnectionConnect))
            {
                var sessionID = _sessionID;
                ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionConnect,
                    string.Format(TracingResource.ConnectionConnectGotSessionOut, sessionID.ToString()));
                return true;
            }

            // Returns false without throwing and without releasing a lock the caller holds;
            // ConnectWithBlock and ConnectIfNotDisconnectedByUser depend on this.
            if (_configuration == null)
            {
                ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionConnect,
                    TracingResource.ConnectionConnectNullConfigurationOut);
                return false;
            }

            if (_behavior == null)
            {
                ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionConnect,
                    TracingResource.ConnectionConnectNullBehaviorOut);
                throw new InvalidOperationException(Localizable.ConnectionBehaviorNotSpecified);
            }

            // The do/while loop always makes at least one attempt, even when the limit is 0 or
            // negative. With a limit of 3, up to three roles from GetNextRole are tried, and three
            // failures produce an AggregateException with three inner exceptions.
            var MaxConnectionAttempts = _behavior.MaxConnectionAttempts;
            int remainingAttempts = 0;
            var aggregateExceptions = new List<Exception>();
            PIStatus result;

            RoleEntity role;

            do
            {
                role = _behavior.GetNextRole();
                result = Open(role, hasLock);
                // Each failure is kept, so the final exception reports every role tried, not just
                // the last one.
                if (result.IsError)
                {
                    var ex = result.ToException();

                    // Connection failures are tagged with the configuration name and the role that
                    // failed, so the aggregate tells the attempts apart.
                    var connectionException = ex as PIConnectionException;
                    if (connectionException != null)
                    {
                        connectionException.ConfigurationName = _configuration.Name;
                        connectionException.CurrentRole = role;
                    }

                    aggregateExceptions.Add(ex);
                }
                remainingAttempts++;
            } while (remainingAttempts < MaxConnectionAttempts && result.IsError);

            if (result.IsError)
            {
                int statusCode = result.Code;
                ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionConnect,
                    string.Format(TracingResource.ConnectionConnectStatusInErrorOut, statusCode.ToString()));

                throw new AggregateException(aggregateExceptions);
            }

            // Only a successful attempt updates the behavior's current role; Disconnect later
            // reads its host for tracing.
            _behavior.CurrentRole = role;

            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionConnect, TracingResource.ConnectionConnectOut);

            return true;

        }

        /// <summary>
        /// Connect to the associtated PI data source 
        /// </summary>
        /// <returns>
        /// True, if the connection is established successfully, otherwise, false.
        /// </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Connect()
        {
            return Connect(false);
        }

        /// <summary>
        /// Disconnect from the associtated PI data source.
        /// </summary>
        public override void Disconnect()
        {
            PIStatus result = null;
            Exception ex = null;

            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionDisconnect, TracingResource.ConnectionDisconnectIn);

            ExecutionTrace.TraceEnterLock(TracingResource.PINet, TracingResource.ConnectionDisconnect, "_lock (write)");
            // Both locks are taken so that the flag is set while no open is in progress and no
            // bind task can start in between.
            _lock.EnterWriteLock();
            bool lockTaken = false;
            try
            {
                ExecutionTrace.TraceEnterLock(TracingResource.PINet, TracingResource.ConnectionDisconnect, "_bindCompleteLock");
                Monitor.Enter(_bindCompleteLock, ref lockTaken);
                _disconnectedByUser = true;
                // With no session there is nothing to close. The finally block still releases both
                // locks, and the user-disconnect flag stays set.
                if (_sessionID == -1)
                    return;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_bindCompleteLock);
                    ExecutionTrace.TraceExitLock(TracingResource.PINet, TracingResource.ConnectionDisconnect, "_bindCompleteLock");
                }

                _lock.ExitWriteLock();
                ExecutionTrace.TraceExitLock(TracingResource.PINet, TracingResource.ConnectionDisconnect, "_lock (write)");
            }

            // Runs after both locks are released, so a bind step in progress is not blocked by
            // this thread. A bind error is only logged here and never thrown from Disconnect.
            PIException bindException = WaitForBindComplete();
            if (bindException != null)
                ExecutionTrace.TraceWarning(TracingResource.PINet, string.Format("Binding error: {0}", bindException.Message));

            // The connection is removed before the session is closed, so the reconnection manager
            // does not reopen it.
            _manager.Remove(this);

            ExecutionTrace.TraceEnterLock(TracingResource.PINet, TracingResource.ConnectionDisconnect, "_lock (Write)");
            _lock.EnterWriteLock();

            result = null;
            var sessionId = _sessionID;
            // The host details are captured before closing, because tracing in the finally block
            // needs them after the session fields are reset. This needs a behavior with a current
            // role.
            var roleHostName = _behavior.CurrentRole.Host.Name;
            var rolePort = _behavior.CurrentRole.Host.Port;
            var roleHostPath = _principal;

            try
            {
                ExecutionTrace.TraceDisconnectionRequest(roleHostName, rolePort, roleHostPath, TracingResource.ConnectionDisconnectIn);
                // CloseInternal raises Closed before the SessionManager context is closed, and
                // both run under the write lock.
                CloseInternal();
                result = SessionManager.Instance.CloseContext(sessionId, _contextID);
            }
            catch (Exception closeException)
            {
                ex = closeException;
                ExecutionTrace.TracePINetException(ex);
                // The failure is traced and then rethrown unchanged; the finally block still
                // releases the lock and traces the response with a null result.
                throw;
            }
            finally
            {
                _lock.ExitWriteLock();
                ExecutionTrace.TraceExitLock(TracingResource.PINet, TracingResource.ConnectionDisconnect, "_lock (Write)");

                ExecutionTrace.TraceDisconnectionResponse(roleHostName, rolePort, roleHostPath, result);
                ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionDisconnect, TracingResource.ConnectionDisconnectOut);
            }
        }


        /// <summary>
        /// Switch the connection role so it is connected to an active PI Server
        /// </summary>
        public override void SwitchRole(string newRoleUid)
        {
            RoleEntity role = null;
            PIConnectionException connectionException = null;
            PIException sessionError;
            PIStatus result;

            // A failed background bind is thrown before any switch is attempted.
            PIException ex = WaitForBindComplete();
            if (ex != null)
                throw ex;

            if (newRoleUid == null)
                throw new ArgumentNullException(Nonlocalizable.NewRoleUid);

            if (String.IsNullOrWhiteSpace(newRoleUid))
                throw new ArgumentException(Localizable.InvalidIdentifier, Nonlocalizable.NewRoleUid);

            if (_service == null)
                throw new InvalidOperationException(Localizable.NoServerMetadataAvailable);

            // Only the Windows user that owns the connection may move it to another role.
            if (!WindowsIdentity.GetCurrent(false).User.Equals(_windowsIdentity.User))
                throw new PISecurityException(Localizable.ConnectionSwitchRoleDifferentIdentity);

            // A role uid equal to the current one, ignoring case, makes the call a no-op.
            if ((CurrentRole == null) || (String.Compare(CurrentRole.Uid, newRoleUid, StringComparison.InvariantCultureIgnoreCase) != 0))
            {
                try
                {
                    // An unknown role uid is reported as an out-of-range argument, not as a
                    // missing key.
                    role = _service.Roles[newRoleUid];
                }
                catch (KeyNotFoundException exception)
                {
                    throw new ArgumentOutOfRangeException(Nonlocalizable.NewRoleUid, exception);
                }

                var serverName = role.GetPath();
                var openTimeout = this.OpenTimeout;
                // The new session is obtained before the current one is dropped, so a failure here
                // leaves the existing connection untouched.
                result = SessionManager.Instance.TryGetSession(serverName, role.Host.Port, openTimeout, _credential, out var session);

                if (result.IsError)
                {
                    sessionError = result.ToException();
                    connectionException = sessionError as PIConnectionException;
                    if (connectionException != null)
                    {
                        connectionException.ConfigurationName = role.GetPath();
                        connectionException.CurrentRole = role;
                    }

                    throw sessionError;
                }

                // Disconnect sets the user-disconnect flag; the Initialize call below clears it
                // again for the new session.
                Disconnect();

                ExecutionTrace.TraceEnterLock(TracingResource.PINet, TracingResource.ConnectionOpen, "_lock (Write)");
                _lock.EnterWriteLock();

                try
                {
                    // The role and path are set before Initialize, so handlers of Opened see the
                    // new role.
                    _role = role;
                    _path = serverName;
                    Initialize(session);
                    OnConnectionOpened();
                }
                finally
                {
                    _lock.ExitWriteLock();
                    ExecutionTrace.TraceExitLock(TracingResource.PINet, TracingResource.ConnectionOpen, "_lock (Write)");
                }

                // Updated after the lock is released; the next Connect or reconnect builds on this
                // role.
                _behavior.CurrentRole = role;
            }
        }

        /// <param name="configuration"></param>
        public void SetConfiguration(ConnectionEntity configuration)
        {
            // A null configuration is accepted and simply clears the current one.
            _configuration = configuration;

            if (configuration != null)
            {
                if (_configuration.Binding == null)
                    throw new PIConfigurationException(Localizable.BindingConfigurationNotFound);
                else
                {
                    // Timeouts are copied only from non-collective bindings; a collective binding
                    // leaves the behavior's timeouts as they are.
                    if (!(_configuration.Binding is PICollectiveBinding))
                    {
                        var openTimeout = _configuration.Binding.OpenTimeout;
                        // The OpenTimeout and OperationTimeout setters throw when Behavior is
                        // null, so a behavior must be in place before a non-collective
                        // configuration is set.
                        OpenTimeout = openTimeout;

                        var operationTimeout = _configuration.Binding.OperationTimeout;
                        OperationTimeout = operationTimeout;
                    }
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ConnectWithBlock()
        {
            // Connect(true) expects the write lock on entry. Open or ExitIfConnected release it on
            // success, and this method releases it, if still held, on any exception, which becomes false. If
            // Connect returns false because no configuration is set, the lock stays held.
            try
            {
                ExecutionTrace.Trace(TracingResource.PINet,
                    TracingResource.ConnectionConnectWithBlock, TracingResource.ConnectionConnectWithBlockIn);

                return Connect(true);
            }
            catch (Exception ex)
            {
                ExecutionTrace.TracePINetException(ex);
                if (_lock.IsWriteLockHeld)
                {
                    _lock.ExitWriteLock();
                    ExecutionTrace.TraceExitLock(TracingResource.PINet,
                        TracingResource.ConnectionConnectWithBlock, "_lock (Write)");
                }
                return false;
            }
            finally
            {
                ExecutionTrace.Trace(TracingResource.PINet,
                    TracingResource.ConnectionConnectWithBlock, TracingResource.ConnectionConnectWithBlockOut);
            }
        }

        public virtual void CloseWithBlock()
        {
            try
            {
                ExecutionTrace.Trace(TracingResource.PINet,
                    TracingResource.ConnectionCloseWithBlock, TracingResource.ConnectionCloseWithBlockIn);

                Close();
            }
            finally
            {
                // Returns with the write lock held by the calling thread, even when Close throws.
                _lock.EnterWriteLock();
                ExecutionTrace.TraceEnterLock(TracingResource.PINet,
                    TracingResource.ConnectionCloseWithBlock, "_lock (Write)");

                ExecutionTrace.Trace(TracingResource.PINet,
                    TracingResource.ConnectionCloseWithBlock, TracingResource.ConnectionCloseWithBlockOut);
            }
        }
        /// <summary>
        /// If the connection is not established, try to establish the connection
        /// to the given role. 
        /// </summary>
        /// <param name="role"></param>
        /// <returns>
        /// The status of the attempt to open the connection.
        /// </returns>
        private PIStatus Open(RoleEntity role, [MarshalAs(UnmanagedType.U1)]bool hasLock)
        {
            PIStatus result;
            WindowsImpersonationContext impersonationContext = null;
            SessionInfo session = null;

            if (ExitIfConnected(hasLock, TracingResource.ConnectionOpen))
                return new PIStatus();

            ExecutionTrace.Trace(TracingResource.PINet, "Connection::Open",
                string.Format("Try to open a connection to host {0}", role.Host));

            string serverName = role.GetPath();
            int serverPort = role.Host.Port;

            impersonationContext = null;

            // Impersonation covers only the TryGetSession call below and is undone in its finally
            // block.
            if (!WindowsIdentity.GetCurrent(false).User.Equals(_windowsIdentity.User))
            {
                ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionOpen,
                    string.Format(TracingResource.ConnectionImpersonationDo, _windowsIdentity.User.ToString()));
                impersonationContext = _windowsIdentity.Impersonate();
            }

            // With hasLock, the caller already holds the write lock, which Connect keeps across
            // attempts.
            if (!hasLock)
            {
                ExecutionTrace.TraceEnterLock(TracingResource.PINet, TracingResource.ConnectionOpen, "_lock (Write)");
                _lock.EnterWriteLock();
            }

            // Any new open attempt clears a previous user disconnect.
            _disconnectedByUser = false;
            result = null;

            try
            {
                var openTimeout = this.OpenTimeout;
                result = SessionManager.Instance.TryGetSession(serverName, serverPort, openTimeout, _credential, out session);
            }
            catch
            {
                // If TryGetSession throws, the write lock is released whether or not the caller
                // took it.
                _lock.ExitWriteLock();
                ExecutionTrace.TraceExitLock(TracingResource.PINet, TracingResource.ConnectionOpen, "_lock (Write)");
                throw;
            }
            finally
            {
                if (impersonationContext != null)
                {
                    ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionOpen,
                    string.Format(TracingResource.ConnectionImpersonationUndo, _windowsIdentity.User.ToString()));
                    impersonationContext.Undo();
                }
            }

            // With hasLock, a failed attempt returns still holding the lock, so Connect can try
            // the next role without losing it.
            if (result.IsError && hasLock)
                return result;

            if (!result.IsError)
            {
                try
                {
                    // Opened is raised here with the write lock held. For a retry connection,
                    // OnBindCompleted then starts the bind task from that handler.
                    _role = role;
                    _path = role.GetPath();
                    Initialize(session);
                    OnConnectionOpened();
                }
                catch
                {
                    // If setting up the session fails, the lock is released and any bind task is
                    // collected before the original exception is rethrown.
                    ExecutionTrace.TraceExitLock(TracingResource.PINet, TracingResource.ConnectionOpen, "_lock (Write)");
                    _lock.ExitWriteLock();
                    var bindCompleteError = WaitForBindComplete();
                    if (bindCompleteError != null)
                        ExecutionTrace.TraceWarning(TracingResource.PINet, string.Format("Binding error: {0}", bindCompleteError.Message));
                    throw;
                }
            }

            // This point is reached on success, or on failure without hasLock; in both cases the
            // lock is released here.
            _lock.ExitWriteLock();
            ExecutionTrace.TraceExitLock(TracingResource.PINet, TracingResource.ConnectionOpen, "_lock (Write)");

            // A bind error from the task started during OnConnectionOpened turns a successful open
            // into an exception.
            PIException ex = WaitForBindComplete();
            if (ex != null)
                throw ex;

            return result;
        }

        /// <summary>
        /// Opens connection with OSIsoft PI server
        /// </summary>
        /// <param name="role"></param>
        public PIStatus Open(RoleEntity role)
        {
            return Open(role, false);
        }

        /// <summary>
        /// Closes a connection.
        /// </summary>
        public virtual void Close()
        {
            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionClose, TracingResource.ConnectionCloseIn);

            // The connection is removed before the lock is taken, so the reconnection manager does
            // not reopen it while it is closing.
            _manager.Remove(this);

            ExecutionTrace.TraceEnterLock(TracingResource.PINet, TracingResource.ConnectionClose, "_lock (Write)");
            _lock.EnterWriteLock();

            // Captured before CloseInternal resets it to -1, so the trace shows which session was
            // closed.
            var session = _sessionID;
            try
            {
                CloseInternal();
            }
            finally
            {
                _lock.ExitWriteLock();
                ExecutionTrace.TraceExitLock(TracingResource.PINet, TracingResource.ConnectionClose, "_lock (Write)");

                ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionClose,
                    string.Format(TracingResource.ConnectionCloseNoSessionOut, session));
            }
        }

        /// <summary>
        /// Publishes the StructureChange event
        /// </summary>
        public virtual void OnStructureChange()
        {
            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionOnStructureChange,
                TracingResource.ConnectionOnStructureChangeIn);

            _structureChanged.Raise(this, EventArgs.Empty);

            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionOnStructureChange,
                TracingResource.ConnectionOnStructureChangeOut);
        }

        /// <summary>
        /// Publishes the CollectiveStatusChange event
        /// </summary>
        public virtual void OnCollectiveStatusChange()
        {
            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionOnCollectiveStatusChange,
                TracingResource.ConnectionOnCollectiveStatusChangeIn);

            _collectiveStatusChanged.Raise(this, EventArgs.Empty);

            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionOnCollectiveStatusChange,
                TracingResource.ConnectionOnCollectiveStatusChangeOut);
        }

        private void OnBindCompleted()
        {
            ExecutionTrace.Trace(TracingResource.PINet, "Connection::OnBindComplete", "Start binding configuration");
            try
            {
                // The cast needs a RetryBehavior, which holds because only CreateForRetryOnFailure
                // subscribes this path. The inner behavior is passed on, so BindComplete replaces
                // the retry wrapper with it.
                BindComplete(((RetryBehavior)_behavior).Behavior);
            }
            catch (PIException e)
            {
                // Only PIException is stored for WaitForBindComplete; other exceptions are not
                // caught here.
                _bindCompleteError = e;
            }
            ExecutionTrace.Trace(TracingResource.PINet, "Connection::OnBindComplete", "Finish binding configuration");
        }

        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void OnBindCompleted(object sender, EventArgs args)
        {
            // The handler unsubscribes itself, so a connection starts at most one bind task per
            // subscription.
            Opened -= OnBindCompleted;

            bool lockTaken = false;
            try
            {
                ExecutionTrace.TraceEnterLock(TracingResource.PINet, "Connection::OnBindComplete", "_bindCompleteLock");
                Monitor.Enter(_bindCompleteLock, ref lockTaken);

                // Checked under _bindCompleteLock, which Disconnect also holds while it sets this
                // flag.
                if(_disconnectedByUser)
                    return;

                // The task runs on the thread pool, and the two-minute limit is handed to SafeTask
                // with it.
                var timeout = TimeSpan.FromMinutes(2);
                _bindComplete = new SafeTask(Task.Factory.StartNew(new Action(OnBindCompleted)), timeout);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_bindCompleteLock);
                ExecutionTrace.TraceExitLock(TracingResource.PINet, "Connection::OnBindComplete", "_bindCompleteLock");
            }
        }

        /// <param name="sessionServiceEntity"></param>
        public ConnectionEntity GetServiceConfiguration(out PIServerServiceEntity sessionServiceEntity)
        {
            try
            {
                // A stored configuration is updated only for connections that are not in retry
                // mode; a retry connection is keyed by its path instead.
                if ((_configuration != null) && !(_behavior is RetryBehavior))
                {
                    _configuration.ServiceUid = _service.Uid;

                    // For a collective, the server path becomes the collective name instead of a
                    // member host.
                    if (_service.Type == PIServerServiceEntityType.Collective)
                        _configuration.ServerPath = _service.Name;

                    // The directory may return its own copy of the service, and that copy is
                    // adopted when it is a PIServerServiceEntity.
                    PIServerServiceEntity service = _directoryProvider.UpdateService(_configuration.Uid, _service) as PIServerServiceEntity;

                    if (service != null)
                        _service = service;

                    // The current role's host is matched with the directory's: if it is the same
                    // object, only its path is refreshed; otherwise the directory's host replaces
                    // it.
                    if (_service.Roles.TryGetValue(_role.Uid, out RoleEntity bestRole))
                    {
                        if (object.ReferenceEquals(_role.Host, bestRole.Host))
                            _role.Host.Path = _path;
                        else
                            _role.Host = bestRole.Host;
                    }
                }
                else
                {
                    // Retry connections or connections without a configuration register the
                    // service under the host path.
                    _directoryProvider.UpdateService(_path, _service);

                    _role.Host.Path = _path;
                }
            }
            catch (Exception e)
            {
                // Any failure in the directory step, of any type, is reported as a configuration
                // error that keeps the original as its inner exception.
                throw new PIConfigurationException(e.Message, e);
            }

            // The out value describes a single server made only of the current role. BindComplete
            // relies on it having exactly one role.
            sessionServiceEntity = new PIServerServiceEntity();

            sessionServiceEntity.Uid = _role.Uid;
            sessionServiceEntity.ID = _role.Uid;
            sessionServiceEntity.Name = _role.Name;
            sessionServiceEntity.CurrentRole = _role;
            sessionServiceEntity.Roles = new RoleList();
            sessionServiceEntity.Roles.Add(_role);
            sessionServiceEntity.Type = PIServerServiceEntityType.Server;
            return _configuration;
        }
        /// <param name="operation"></param>
        /// <param name="connection"></param>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool TryGetValidRoute(OperationName operation, out Connection connection)
        {
            // A new route is needed only when the behavior knows about collectives and the
            // operation must reach the principal role; otherwise the current connection is used.
            if (_behavior != null && _behavior.IsCollectiveAware && _primaryRPCs.Contains(operation))
            {
                var currentLeader = _behavior.GetPrincipalRole();
                ExecutionTrace.Trace(TracingResource.PINet, "Connection::TryGetValidRoute",
                    string.Format("create a new connection to {0}:{1}", currentLeader.GetPath(), currentLeader.Host.Port));

                var openTimeout = this.OpenTimeout;
                // Each call binds a new connection to the principal role with a plain
                // ReconnectBehavior, reusing this connection's timeouts, credential and directory
                // provider.
                var conn= BindToServer(currentLeader.GetPath(), currentLeader.Host.Port, _directoryProvider, openTimeout,
                    OperationTimeout, _credential, new ReconnectBehavior(), false);
                
                connection = (Connection)conn;
                return true;
            }
            else
            {
                ExecutionTrace.Trace(TracingResource.PINet, "Connection::TryGetValidRoute",
                    string.Format("current connection is adequate for {0}", operation));
            }

            connection = null;
            return false;
        }        

        /// <param name="hostName"></param>
        /// <param name="provider"></param>
        /// <param name="behavior"></param>
        /// <param name="session"></param>
        /// <param name="credential"></param>
        public static Connection FromNativeSession(string hostName, IDirectoryProvider provider, ConnectionBehavior behavior, SessionInfo session, Credential credential)
        {
            // Wraps a session that already exists: there is no configuration, so BindComplete
            // builds one from the session schema.
            Connection connection = new Connection(null, provider, behavior, credential);
            connection._path = hostName;
            connection.Initialize(session);
            // Binding runs synchronously and before Opened, so Opened handlers see the bound
            // configuration and behavior.
            connection.BindComplete(behavior);
            connection.OnConnectionOpened();
            return connection;
        }
        /// <param name="hostName"></param>
        /// <param name="port"></param>
        /// <param name="provider"></param>
        /// <param name="behavior"></param>
        /// <param name="binding"></param>
        /// <param name="crednetial"></param>
        public static Connection CreateForRetryOnFailure(string hostName, int port, IDirectoryProvider provider,
            ConnectionBehavior behavior, PINetBinding binding, Credential crednetial)
        {
            ConnectionEntity config = new ConnectionEntity();
            config.Name = hostName;
            config.Binding = binding;
            config.ServerPath = hostName;
            config.ServerPort = port;

            // The caller's behavior is wrapped in a RetryBehavior that points at the given host
            // and port; the first bind later unwraps it.
            RetryBehavior retryBehavior = new RetryBehavior();
            retryBehavior.SetPath(hostName, port);
            retryBehavior.Behavior = behavior;
            var connection = new Connection(config, provider, retryBehavior, crednetial);
            connection._path = hostName;
            // The first Opened event starts the background bind through this handler.
            connection.Opened += connection.OnBindCompleted;

            return connection;
        }
        #region Event Implementation

        public override event EventHandler Opened
        {
            add { _opened.AddHandler(value); }
            remove { _opened.RemoveHandler(value); }
        }

        public override event EventHandler Closed
        {
            add { _closed.AddHandler(value); }
            remove { _closed.RemoveHandler(value); }
        }

        public override event EventHandler StructureChange
        {
            add { _structureChanged.AddHandler(value); }
            remove { _structureChanged.RemoveHandler(value); }
        }

        #endregion

        public override event EventHandler CollectiveStatusChange
        {
            add { _collectiveStatusChanged.AddHandler(value); }
            remove { _collectiveStatusChanged.RemoveHandler(value); }
        }

        /// <param name="behavior"></param>
        private void BindComplete(ConnectionBehavior behavior)
        {
            ConnectionEntity newConfiguration;
            PIServerServiceEntity realService = null;

            // Refreshes the directory and builds the one-role server description first, because
            // both branches below depend on it.
            GetServiceConfiguration(out realService);

            ConnectionEntity oldConfiguration;

            // Only non-retry connections with a configuration can reuse a stored entity; when one
            // exists, the binding and behavior are left unchanged.
            if ((_configuration != null) && !(_behavior is RetryBehavior))
                oldConfiguration = _directoryProvider.GetConnection(_configuration.Uid);
            else
                oldConfiguration = null;

            newConfiguration = oldConfiguration;

            if (oldConfiguration == null)
            {
                newConfiguration = new ConnectionEntity();

                // With no behavior given, a collective gets a failover binding and behavior, and a
                // single server gets a standard binding with a reconnect behavior.
                if (behavior == null)
                {
                    if (_service.Type == PIServerServiceEntityType.Collective)
                    {
                        var collectiveBinding = new PICollectiveBinding(_service);
                        collectiveBinding.BehaviorType = PINetBindingBehaviorType.Failover;

                        newConfiguration.Binding = collectiveBinding;
                        behavior = new FailoverBehavior();
                    }
                    else
                    {
                        var netBinding  = new PINetBinding();
                        netBinding.BehaviorType = PINetBindingBehaviorType.Standard;

                        newConfiguration.Binding = netBinding;
                        behavior = new ReconnectBehavior();
                    }
                }
                else
                {
                    // With a behavior given, only the Failover type gets a collective binding, and
                    // every other type gets a standard binding.
                    if (behavior.Type == PINetBindingBehaviorType.Failover)
                    {
                        var collectiveBinding = new PICollectiveBinding(_service);
                        collectiveBinding.BehaviorType = behavior.Type;
                        newConfiguration.Binding = collectiveBinding;
                    }
                    else
                    {
                        var netBinding = new PINetBinding();
                        netBinding.BehaviorType = behavior.Type;
                        newConfiguration.Binding = netBinding;
                    }
                }

                // A collective-aware behavior binds against the full service; any other behavior
                // binds against the single-role description, taking its port from that one role.
                if (behavior.IsCollectiveAware)
                {
                    newConfiguration.ServiceUid = _service.Uid;
                    newConfiguration.Name = _service.Name;

                    behavior.Bind(CurrentRole, newConfiguration, _service);
                }
                else
                {
                    newConfiguration.ServiceUid = realService.Uid;
                    newConfiguration.Name = realService.Name;
                    newConfiguration.ServerPort = realService.Roles.Values[0].Host.Port;

                    behavior.Bind(CurrentRole, newConfiguration, realService);
                }

                // Set only when a new configuration was built; after this a retry connection no
                // longer holds a RetryBehavior.
                _behavior = behavior;
            }

            // Goes through SetConfiguration, so a non-collective binding's timeouts are copied
            // into the behavior that was just set.
            SetConfiguration(newConfiguration);
        }

        private void Initialize(SessionInfo session)
        {
            _sessionID = session.SessionID;
            _contextID = session.ContextID;
            _userToken = new ev(session.UserToken);
            _identity = session.Identities;
            _principal = session.Principal;
            _connectionMode = session.GetLoginMode(_credential);
            _disconnectedByUser = false;
            _protectionLevel = session.ProtectionLevel;

            PIServerServiceEntity oldService = _service;
            PIServerServiceEntity newService = session.Schema;

            // Host objects from the old schema are carried over to matching roles in the new
            // schema, so host paths set earlier survive a reconnect.
            if (oldService != null)
            {
                foreach (RoleEntity oldRole in oldService.Roles.Values)
                {
                    if (newService.Roles.TryGetValue(oldRole.Uid, out var newRole))
                    {
                        newRole.Host = oldRole.Host;
                    }
                }
            }

            _service = newService;
            // The role comes from the session, which overrides the role that Open or SwitchRole
            // set just before this call.
            _role = session.CurrentRole;

            ExecutionTrace.Trace(TracingResource.PINet, "Connection::Initialize",
                string.Format("Identity: {0}, Principal: {1}, ConnectionMode: {2}", _identity, _principal, _connectionMode));
        }

        private void CloseInternal()
        {
            // Closing is idempotent: a second call, or a call with no session, raises nothing.
            if (_sessionID != -1)
            {
                _userToken?.Dispose();
                _userToken = null;
                _principal = null;
                _identity = null;
                _connectionMode = default(ConnectionMode);
                _protectionLevel = ProtectionLevel.None;

                // Service, role and path are kept, so Connect and SwitchRole can still work from
                // the last known schema.
                _sessionID = -1;

                OnConnectionClosed();
            }
        }

        private void OnConnectionOpened()
        {
            // Every open, including a reconnect, registers the connection and resets the behavior
            // before any handler runs.
            _manager.Add(this);

            Behavior.Reset();

            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionOnConnectionOpened,
                TracingResource.ConnectionOnConnectionOpenedIn);

            // When called from Open or SwitchRole, handlers run while the write lock is held.
            _opened.Raise(this, EventArgs.Empty);

            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionOnConnectionOpened,
                TracingResource.ConnectionOnConnectionOpenedOut);
        }

        private void OnConnectionClosed()
        {
            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionOnConnectionClosed,
                TracingResource.ConnectionOnConnectionClosedIn);

            _closed.Raise(this, EventArgs.Empty);

            ExecutionTrace.Trace(TracingResource.PINet, TracingResource.ConnectionOnConnectionClosed,
                TracingResource.ConnectionOnConnectionClosedOut);
        }

        /// <summary>
        /// Takes the pending bind task under _bindCompleteLock, disposes it, clears it and returns
        /// any stored bind error; it returns null when no task is pending.
        /// </summary>
        private PIException WaitForBindComplete()
        {
            PIException ex;
            bool lockTaken = false;

            try
            {
                Monitor.Enter(_bindCompleteLock, ref lockTaken);

                var task = _bindComplete;

                if (task == null)
                {
                    return null;
                }

                // The task is cleared, but the stored error is kept, so a later call made before a
                // new task exists returns null and not the old error.
                task.Dispose();
                _bindComplete = null;
                ex = _bindCompleteError;
                if (ex != null)
                {
                    _bindComplete = null;
                }

                return ex;
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_bindCompleteLock);
            }
        }

        /// <summary>
        /// Check if the connection is already connected...
        /// </summary>
        /// <param name="hasLock"></param>
        /// <param name="traceMethod"></param>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool ExitIfConnected([MarshalAs(UnmanagedType.U1)]bool hasLock, string traceMethod)
        {
            if (_sessionID >= 0)
            {
                // This is where a hasLock caller's write lock is released when a session already
                // exists.
                if (hasLock)
                {
                    ExecutionTrace.TraceExitLock(TracingResource.PINet, traceMethod, "_lock (Write)");
                    _lock.ExitWriteLock();
                }
                return true;
            }

            return false;
        }

        private void DisposeManagedResources()
        {
            // Disposing disconnects first and only then disposes the lock, because Disconnect
            // still needs the lock.
            Disconnect();
            _lock?.Dispose();
        }

        private void ReleaseNativeContext()
        {
            // Skipped when the login mode is the default value, which CloseInternal restores on
            // close.
            if (_connectionMode != default(ConnectionMode))
                global::Module1.frq(global::Module1.frp(-1), _sessionID, _contextID, -1);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only the managed path disconnects; the other path makes only the native release
            // call.
            if (disposing)
                DisposeManagedResources();
            else
                ReleaseNativeContext();
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already disconnected, so finalization would have nothing left to
            // release.
            GC.SuppressFinalize(this);
        }
    }
}
