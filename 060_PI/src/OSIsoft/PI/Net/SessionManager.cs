/*
 * Wraps a native session-manager handle kept in one lazily created shared instance, and through it
 * opens and closes sessions and contexts, runs RPCs, validates sessions and reads statistics,
 * health and version data. Application IDs added before that instance exists wait in a static
 * list, and the constructor hands them to the native side; IDs added later go straight to the
 * native handle. The constructor also registers three native callbacks (shutdown, collective
 * availability, collective structure). Each delegate is held by a GCHandle, and each callback
 * passes its event to the thread pool. Dispose or the finalizer releases the native reference and
 * those registrations, then frees the handles.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;
using ExecutionTrace = OSIsoft.PI.Diagnostics.ExecutionTrace;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Holds one native reference in _pointer, and nearly every member passes it to the native
    /// layer together with the calling thread's managed ID.
    /// </summary>
    internal sealed class SessionManager: IDisposable
    {
        #region Private Data Members

        /// <summary>
        /// Not readonly, because Instance replaces it with a fresh Lazy when construction throws,
        /// so the next access tries to construct again.
        /// </summary>
        private static Lazy<SessionManager> _manager= new Lazy<SessionManager>();
        /// <summary>
        /// Application IDs waiting for the native manager to exist; only the constructor reads
        /// them, and it clears the list once all of them are registered.
        /// </summary>
        private static readonly List<string> _appIDs = new List<string>();

        #endregion

        #region Public Constructor

        public string ApplicationName { get; set; } = AppDomain.CurrentDomain.FriendlyName;

        /// <summary>
        /// Builds the native manager, registers every queued application ID, then wires up the
        /// three callbacks; each registration returns a handle that ReleaseUnmanagedResources later
        /// passes back.
        /// </summary>
        public SessionManager()
        {
            ExecutionTrace.TraceCreateSessionManagerRequest();

            // Must add the first app ID prior to creating the session manager
            var applicationID = _appIDs.Count > 0
                ? _appIDs[0].ToByteArray()
                : new byte[] { };
            // The first queued ID goes in with the reference request; with nothing queued an empty
            // array of length 0 is passed.
            _pointer = UnsafeNativeMethods.SessionManager.GetReference(Thread.CurrentThread.ManagedThreadId,
                applicationID, applicationID.Length);
            ExecutionTrace.TraceCreateSessionManagerResponse();

            // Starts at index 1 because index 0 went with GetReference; with three queued IDs, 1
            // and 2 are added here.
            for (int i = 1; i < _appIDs.Count; i++)
            {
                var appID = _appIDs[i].ToByteArray();
                int status = UnsafeNativeMethods.SessionManager.AddApplicationUid(_pointer, appID, appID.Length);
                // A bad status here leaves the constructor before the Clear below, so the queue is
                // kept and a later Instance access sends the same IDs again.
                PIStatus.ThrowIfBad(status);
            }
            _appIDs.Clear();

            // Shutdown callback

            _shutdownDelegate = ShutdownCallback;

            // Native code holds only the raw function pointer, so the GCHandle keeps the delegate
            // reachable until ReleaseUnmanagedResources frees it.
            _shutdownGCHandle = GCHandle.Alloc(_shutdownDelegate);
            int managedThreadId = Thread.CurrentThread.ManagedThreadId;
            var functionPointer =
                Marshal.GetFunctionPointerForDelegate(_shutdownDelegate);
            // The returned handle identifies this registration when the reference is released.
            _shutdownHandle = UnsafeNativeMethods.SessionManager.AddShutdownCallback(_pointer,
                functionPointer, managedThreadId);

            // Collective availability callback

            _collectiveAvailabilityChangeDelegate = CollectiveAvailabilityChangeCallback;

            _collectiveAvailabilityChangeGCHandle = GCHandle.Alloc(_collectiveAvailabilityChangeDelegate);
            var availabilityFunctionPointer =
                Marshal.GetFunctionPointerForDelegate(_collectiveAvailabilityChangeDelegate);
            _collectiveAvailabilityChangeHandle = UnsafeNativeMethods.SessionManager.
                AddCollectiveAvailabilityChangeCallback(_pointer, availabilityFunctionPointer, managedThreadId);

            // Collective structure callback

            _collectiveStructureChangeDelegate = CollectiveStructureChangeCallback;

            _collectiveStructureChangeGCHandle = GCHandle.Alloc(_collectiveStructureChangeDelegate);
            var structureFunctionPointer =
                Marshal.GetFunctionPointerForDelegate(_collectiveStructureChangeDelegate);
            _collectiveStructureChangeHandle = UnsafeNativeMethods.SessionManager.
                AddCollectiveStructureChangeCallback(_pointer, structureFunctionPointer, managedThreadId);

            ExecutionTrace.TraceCreateSessionManager();
        }

        #endregion

        #region Events

        public event EventHandler<ShutdownEventArgs> SessionShutdown;
        public event EventHandler<int> CollectiveStructureChange;
        public event EventHandler<int> CollectiveAvailabilityChange;

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the shared manager and creates it on first access; if the constructor throws, a
        /// new Lazy replaces the old one before the exception is rethrown.
        /// </summary>
        public static SessionManager Instance
        {
            get
            {
                try
                {
                    return _manager.Value;
                }
                catch
                {
                    _manager = new Lazy<SessionManager>();
                    throw;
                }
            }
        }

        #endregion

        #region Public Methods and Operators

#pragma warning disable 672
        /// <summary>
        /// Rejects Guid.Empty, then either sends the ID to the existing native manager or queues it
        /// for the constructor; IsValueCreated decides which, so the queue is used only before
        /// first construction.
        /// </summary>
        public static void AddApplicationID(Guid applicationID)
        {
            if (applicationID == Guid.Empty)
            {
                throw new ArgumentException(string.Format("Invalid application Guid: {0}", applicationID), nameof(applicationID));
            }

            string appID = applicationID.ToString();
            ExecutionTrace.TraceAddApplicationID(appID);
            int status = 0;
            // Using Instance here is safe from recursion because the value already exists, so no
            // constructor runs.
            if (_manager.IsValueCreated)
            {
                var id = appID.ToByteArray();
                status = UnsafeNativeMethods.SessionManager.AddApplicationUid(Instance._pointer, id, id.Length);
            }
            else
            {
                _appIDs.Add(appID);
            }
            // On the queued path, status still holds its initial value 0.
            PIStatus.ThrowIfBad((int) status);
        }
#pragma warning restore 672

        /// <summary>
        /// Asks the native manager for a session and builds a SessionInfo from its outputs only on
        /// a good status; session stays null otherwise. The status and protocol results come back
        /// as a PIConnectionStatus either way.
        /// </summary>
        public PIStatus TryGetSession(string serverName, int port, Guid connectionUid,
            ConnectionBehavior behavior, TimeSpan timeout, Credential credential,
            out SessionInfo session)
        {
            ExecutionTrace.TraceConnectionRequest(serverName, port, connectionUid, credential.ToString(), behavior.Preference.ToString());
            byte[] serverBytes = serverName.ToByteArray();
            // The credential spec is disposed when the using block ends, after the native call and
            // the tracing are done.
            using (var credentialSpec = new CredentialSpec(credential, serverName))
            {
                // The timeout is sent in whole seconds; (int)TotalSeconds truncates, so 2.9
                // seconds becomes 2 and anything under one second becomes 0.
                int status = UnsafeNativeMethods.SessionManager.CreateSession(_pointer,
                    serverBytes, serverBytes.Length, port, credentialSpec.Pointer,
                    Thread.CurrentThread.ManagedThreadId, (int)timeout.TotalSeconds,
                    out IntPtr protocolResults, out int sessionID, out int protocolVersion,
                    out bool secureConnectionAvailable, out IntPtr serverVersion,
                    out IntPtr principal, out IntPtr userDomain, out int authenticationType,
                    out IntPtr capabilityTable, out bool isSystemServicePrincipal);
                if (PIStatus.IsGood(status))
                {
                    // A secure connection maps to EncryptAndSign, and its absence to None; no
                    // other protection level is produced.
                    ProtectionLevel protectionLevel =
                        secureConnectionAvailable ? ProtectionLevel.EncryptAndSign :
                        ProtectionLevel.None;
                    // The principal and domain wrappers are disposed right after their text is
                    // copied into SessionInfo. The capability table wrapper is disposed as well
                    // once SessionInfo has been built.
                    using (var pString = new PIString(principal))
                    using (var udString = new PIString(userDomain))
                    using (var capabilities = new VariantTableTable(capabilityTable, true))
                    {
                        session = new SessionInfo(sessionID, protocolVersion, serverName,
                            serverVersion, pString.ToString(), udString.ToString(),
                            (PIAuthenticationType)(ushort)authenticationType,
                            capabilities, isSystemServicePrincipal,
                            protectionLevel);
                    }
                }
                else
                {
                    session = null;
                }
                // The status object must be built from protocolResults before Destruct runs on
                // that pointer below.
                var connectionStatus = new PIConnectionStatus(status, protocolResults);
                UnsafeNativeMethods.ProtocolResults.Destruct(protocolResults);
                ExecutionTrace.TraceConnectionResponse(serverName, port, connectionUid, credential.ToString(), (session != null? session.Principal : string.Empty), connectionStatus);
                return connectionStatus;

            }
        }

        /// <summary>
        /// Throws on a bad status, whereas CloseContext returns its status and lets the caller
        /// decide.
        /// </summary>
        public void CloseSession(int sessionID)
        {
            ExecutionTrace.TraceCloseSessionRequest(sessionID);
            var status = UnsafeNativeMethods.SessionManager.CloseSession(_pointer, sessionID, Thread.CurrentThread.ManagedThreadId);
            ExecutionTrace.TraceCloseSessionResponse(sessionID ,status);
            PIStatus.ThrowIfBad(status);
        }
        
        public PIStatus CloseContext(int sessionID, int contextID)
        {
            ExecutionTrace.TraceCloseContextRequest(sessionID, contextID);
            int status = UnsafeNativeMethods.SessionManager.CloseContext(_pointer, sessionID, contextID, Thread.CurrentThread.ManagedThreadId);
            ExecutionTrace.TraceCloseContextResponse(sessionID, contextID, status);
            return new PIStatus(status);
        }

        #endregion

        #region Internal Methods and Operators

        /// <summary>
        /// Raw native handle for other interop callers; it reads IntPtr.Zero once the resources
        /// have been released.
        /// </summary>
        internal IntPtr Manager
        {
            get { return _pointer; }
        }

        #endregion

        #region Private Callbacks

        /// <summary>
        /// Called by native code through the registered function pointer. It returns at once while
        /// the finalizer runs, and with no subscribers it queues nothing; otherwise the arguments
        /// are captured now and the event is raised on a pool thread.
        /// </summary>
        private void ShutdownCallback(int sessionID, int producerID)
        {
            if (_finalizing)
            {
                return;
            }
            if (SessionShutdown != null)
            {
                // UnsafeQueueUserWorkItem does not carry the caller's execution context onto the
                // pool thread, so handlers run without it.
                ThreadPool.UnsafeQueueUserWorkItem(state =>
                {
                    var args = (ShutdownEventArgs) state;
                    ExecutionTrace.TraceEnterSessionManagerShutdownCallback(sessionID, producerID);
                    // This ensures that weak references are cleared so that the managed objects
                    // corresponding to native objects are disposed by the time this event is published
                    GC.WaitForPendingFinalizers();
                    // The handler list is read again here; if every handler was removed before
                    // this work item runs, nothing is raised.
                    SessionShutdown?.Invoke(this, args);
                    ExecutionTrace.TraceExitSessionManagerShutdownCallback(sessionID, producerID);
                }, new ShutdownEventArgs(sessionID, producerID));
            }
        }

        /// <summary>
        /// Cdecl matches the calling convention under which the native side invokes the function
        /// pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void ShutdownDelegate(int sessionID, int producerID);

        /// <summary>
        /// Follows the same pattern as ShutdownCallback, but with only a session ID and no argument
        /// object; the event is raised on a pool thread.
        /// </summary>
        private void CollectiveAvailabilityChangeCallback(int sessionID)
        {
            if (_finalizing)
            {
                return;
            }

            if (CollectiveAvailabilityChange != null)
            {
                ThreadPool.UnsafeQueueUserWorkItem(state =>
                {
                    ExecutionTrace.TraceCollectiveAvailabilityBroadcastStartEventHandler(sessionID,
                        AppDomain.CurrentDomain.FriendlyName);
                    CollectiveAvailabilityChange?.Invoke(this, sessionID);
                    ExecutionTrace.TraceCollectiveAvailabilityBroadcastFinishEventHandler(sessionID,
                        AppDomain.CurrentDomain.FriendlyName);
                }, null);
            }
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void CollectiveChangeDelegate(int sessionID);


        /// <summary>
        /// Same flow as the availability callback, raising CollectiveStructureChange instead.
        /// </summary>
        private void CollectiveStructureChangeCallback(int sessionID)
        {
            if (_finalizing)
            {
                return;
            }

            if (CollectiveStructureChange != null)
            {
				 ThreadPool.UnsafeQueueUserWorkItem(state =>
                {
                    ExecutionTrace.TraceCollectiveAvailabilityBroadcastStartEventHandler(sessionID,
                        AppDomain.CurrentDomain.FriendlyName);
                    CollectiveStructureChange?.Invoke(this, sessionID);
                    ExecutionTrace.TraceCollectiveAvailabilityBroadcastFinishEventHandler(sessionID,
                        AppDomain.CurrentDomain.FriendlyName);
                }, null);
            }
        }

        #endregion

        #region Private Data Members

        /// <summary>
        /// The GCHandles keep the callback delegates alive, and the int handles are the native
        /// registration IDs given back on release; all of them are set once in the constructor.
        /// </summary>
        private GCHandle _collectiveAvailabilityChangeGCHandle;
        private GCHandle _collectiveStructureChangeGCHandle;
        private readonly CollectiveChangeDelegate _collectiveAvailabilityChangeDelegate;
        private readonly CollectiveChangeDelegate _collectiveStructureChangeDelegate;
        private readonly int _collectiveAvailabilityChangeHandle;
        private readonly int _collectiveStructureChangeHandle;
        private GCHandle _shutdownGCHandle;
        private readonly ShutdownDelegate _shutdownDelegate;
        private readonly int _shutdownHandle;

        #endregion

        #region Private Methods

        /// <summary>
        /// Does nothing once _pointer is IntPtr.Zero, so a second call has no effect. The native
        /// release, which receives the three registration handles, comes before the GCHandles are
        /// freed, because the delegates must stay alive while the native side can still call them.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            if (_pointer != IntPtr.Zero)
            {
                UnsafeNativeMethods.SessionManager.ReleaseReference(_pointer,
                    Thread.CurrentThread.ManagedThreadId, _shutdownHandle,
                    _collectiveAvailabilityChangeHandle, _collectiveStructureChangeHandle);
                // IsAllocated guards each Free so an unallocated handle is never freed.
                if (_shutdownGCHandle.IsAllocated) _shutdownGCHandle.Free();
				if (_collectiveAvailabilityChangeGCHandle.IsAllocated) _collectiveAvailabilityChangeGCHandle.Free();
				if (_collectiveStructureChangeGCHandle.IsAllocated) _collectiveStructureChangeGCHandle.Free();
                _pointer = IntPtr.Zero;
                ExecutionTrace.TraceFinalizeSessionManager();            
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the native reference now and suppresses the finalizer, since nothing remains
        /// for it to release.
        /// </summary>
        public void Dispose()
        {
            ReleaseUnmanagedResources();
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Set only by the finalizer; the three callbacks check it and return without queueing
        /// work.
        /// </summary>
        private bool _finalizing;

        /// <summary>
        /// The flag is set before release so that callbacks arriving while the native reference is
        /// torn down raise no events.
        /// </summary>
        ~SessionManager()
        {
            _finalizing = true;
            ReleaseUnmanagedResources();
        }

        /// <summary>
        /// Native session-manager reference, set by the constructor and reset to IntPtr.Zero when
        /// it is released.
        /// </summary>
        private IntPtr _pointer;

        /// <summary>
        /// Passes the package and buffers to native code and returns the raw status without tracing
        /// or throwing, so the caller must check it.
        /// </summary>
        public int RPCSetupAndExecute(int sessionID, OperationPackage package, IntPtr iob, IntPtr userToken)
        {
            int status = UnsafeNativeMethods.SessionManager.RPCSetupAndExecute(this._pointer,
                                                                               sessionID,
                                                                               package.Package,
                                                                               iob,
                                                                               userToken);
            return status;
        }

        /// <summary>
        /// The local variant takes both the package and the IOB from the handle and sends no
        /// session ID.
        /// </summary>
        public int LocalRPCSetupAndExecute(OperationHandle handle)
        {
            int status = UnsafeNativeMethods.SessionManager.LocalRPCSetupAndExecute(this._pointer,
                                                                                    handle.Package.Package,
                                                                                    handle.GetIOB());
            return status;

        }

        /// <summary>
        /// Builds a Version from the four native parts, and only after the status check passes; a
        /// bad status never yields a version.
        /// </summary>
        public Version GetLocalPIMsgSSVersion()
        {
            ExecutionTrace.TraceLocalBuiltInRPCRequest("PIsession::GetPIMsgSSVersion");

            int major, minor, patch, point;
            int status = UnsafeNativeMethods.SessionManager.GetLocalPIMsgSSVersion(this._pointer, out major, out minor,
                                                                                   out patch, out point);
            ExecutionTrace.TraceLocalBuiltInRPCResponse("PIsession::GetPIMsgSSVersion", new PIStatus(status));
            PIStatus.ThrowIfBad(status);
            return new Version(major, minor, patch, point);
        }

        /// <summary>
        /// The table-of-tables overload of the statistics request. The statistics wrapper is
        /// created whatever the status is, and the status is returned rather than thrown.
        /// </summary>
        public int GetNetworkManagerStatistics(ClientChannel connection, out IVariantTableTable statistics)
        {
            int sessionID = connection.Connection.SessionID;
            ExecutionTrace.TraceBuiltInRPCRequest("PIsession::requestpnstats(PIvarianttabletable)",
                connection.Address.Host, connection.Principal);
            int status = UnsafeNativeMethods.SessionManager.RequestPNStats2(this._pointer, sessionID, out var table);
            statistics = new VariantTableTable(table, true);
            ExecutionTrace.TraceBuiltInRPCResponse("PIsession::requestpnstats(PIvarianttabletable)",
                connection.Address.Host, connection.Principal, new PIStatus(status));
            return status;
        }

        /// <summary>
        /// Same as the overload above, but it uses the single-table native call and wraps the
        /// result in a VariantTable.
        /// </summary>
        public int GetNetworkManagerStatistics(ClientChannel connection, out IVariantTable statistics)
        {
            int sessionID = connection.Connection.SessionID;
            ExecutionTrace.TraceBuiltInRPCRequest("PIsession::requestpnstats(PIvarianttable)",
                connection.Address.Host, connection.Principal);
            int status = UnsafeNativeMethods.SessionManager.RequestPNStats(this._pointer, sessionID, out var table);
            statistics = new VariantTable(table, true);
            ExecutionTrace.TraceBuiltInRPCResponse("PIsession::requestpnstats(PIvarianttable)",
                connection.Address.Host, connection.Principal, new PIStatus(status));
            return status;
        }


        /// <summary>
        /// Local form of the statistics request: it needs no connection and passes the thread ID
        /// instead of a session ID.
        /// </summary>
        public int GetLocalNetworkManagerStatistics(out IVariantTableTable statistics)
        {
            ExecutionTrace.TraceLocalBuiltInRPCRequest("PIsession::requestpnstats(PIvarianttabletable)");
            int status = UnsafeNativeMethods.SessionManager.RequestLocalPNStats2(this._pointer,
                Thread.CurrentThread.ManagedThreadId, out var table);
            statistics = new VariantTableTable(table, true);
            ExecutionTrace.TraceLocalBuiltInRPCResponse("PIsession::requestpnstats(PIvarianttabletable)", new PIStatus(status));
            return status;

        }

        public int GetLocalNetworkManagerStatistics(out IVariantTable statistics)
        {
            ExecutionTrace.TraceLocalBuiltInRPCRequest("PIsession::requestpnstats(PIvarianttable)");
            int status = UnsafeNativeMethods.SessionManager.RequestLocalPNStats(this._pointer,
                Thread.CurrentThread.ManagedThreadId, out var table);
            statistics = new VariantTable(table, true);
            ExecutionTrace.TraceLocalBuiltInRPCResponse("PIsession::requestpnstats(PIvarianttable)", new PIStatus(status));
            return status;

        }

        /// <summary>
        /// Reports only whether the status is good, so the cause of a failure is lost; the timeout
        /// is truncated to whole seconds, as in TryGetSession.
        /// </summary>
        public bool ValidateSession(Connection connection, TimeSpan timeout)
        {
            ExecutionTrace.TraceBuiltInRPCRequest("PIsession::RequestPINetMgrBuild", connection.Address.Host, connection.Principal);
            int status = UnsafeNativeMethods.SessionManager.ValidateSession(this._pointer, connection.SessionID,
                (int)timeout.TotalSeconds, Thread.CurrentThread.ManagedThreadId);
            ExecutionTrace.TraceBuiltInRPCResponse("PIsession::RequestPINetMgrBuild", connection.Address.Host,            
                connection.Principal, new PIStatus(status));
            return PIStatus.IsGood(status);
        }

        /// <summary>
        /// Returns the native health status unchanged after tracing the request and the response.
        /// </summary>
        public int CheckHealth()
        {
            ExecutionTrace.TraceLocalBuiltInRPCRequest("PIsessionmgr::CheckHealth");
            int status = UnsafeNativeMethods.SessionManager.CheckHealth(this._pointer);
            ExecutionTrace.TraceLocalBuiltInRPCResponse("PIsessionmgr::CheckHealth", new PIStatus(status));
            return status;
        }

        /// <summary>
        /// Passes the status to PIStatus.ThrowIfBad before returning the native user pointer, so
        /// the pointer is returned only on a good status.
        /// </summary>
        public IntPtr GetPIMessageUser(int sessionID)
        {
            int status =
                UnsafeNativeMethods.Message.ConstructMessageUser(_pointer, sessionID, out var user);
            PIStatus.ThrowIfBad(status);
            return user;
        }
    }
}
