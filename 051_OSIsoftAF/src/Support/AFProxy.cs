/*
 * Keeps one client connection to an AF server over a WCF communication object that derived classes
 * create and query. Callers reach the channel through GetServerCommunicationProxy, Connect,
 * AutoConnect or Reconnect. The private Reconnect overloads ask GetConnectionInfo for candidate
 * endpoints and open each in turn until one succeeds. The candidates are a chosen collective
 * member, the collective's members one after another, or the system's own connection info. One
 * lock guards the channel field, the call count and the pending-disconnect flag, so Disconnect can
 * defer closing while IncrementCallCount and DecrementCallCount bracket calls in flight.
 * CheckGetSystemVersions traces the version data a server returns and throws when the server or
 * its database is below the supported level.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Windows.Forms;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Derived classes supply the channel factory, the streamed flag and the version query;
    /// everything else about connecting, retrying and closing lives here.
    /// </summary>
    abstract internal class AFProxy
    {
        /// <summary>The client version that every call to the server sends.</summary>
        internal const int ProxyCompatibilityLevel = 210000090;

        /// <summary>
        /// Monitor lock shared by every method that reads or replaces the channel, the call count
        /// or the pending-disconnect state; it is re-entrant, so Abort and IsConnected can be
        /// called while it is held.
        /// </summary>
        readonly private object _lock = new object();

        /// <summary>
        /// Set by Disconnect when calls are still running; DecrementCallCount closes the channel
        /// once the count reaches zero, and Abort and DisconnectInternal clear it.
        /// </summary>
        private bool _disconnectPending;
        private TimeSpan _disconnectTimeout;

        /// <summary>
        /// The live channel, or null when not connected; readers take a local copy first because
        /// other threads may replace or clear it.
        /// </summary>
        private ICommunicationObject _serverCommunicationObject;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first idle check in Connect sees an arbitrarily old
        /// last call.
        /// </summary>
        private DateTime _timeOfLastCall = DateTime.MinValue;
        /// <summary>
        /// When true, Reconnect opens the channel on the member's streamed port instead of its
        /// regular port.
        /// </summary>
        public abstract bool IsStreamed { get; }

        /// <summary>
        /// Builds an unopened channel for one endpoint; Reconnect passes int.MaxValue as the size
        /// limit and the manager's current credential.
        /// </summary>
        protected abstract ICommunicationObject CreateServerProxy(AFConnectionProtocol protocol, string host, int port, string accountName, TimeSpan timeout, int maxSize, NetworkCredential credential);

        /// <summary>
        /// Returns true when it produced version arrays, which are then handed to the proxy manager
        /// after the channel opens.
        /// </summary>
        protected abstract bool GetSystemVersions(out int[] compatibilityNumbers, out string[] versionStrings);

        /// <summary>
        /// The session ID is captured once from the manager at construction and never changes
        /// afterwards.
        /// </summary>
        public AFProxy(AFProxyManager proxyManager)
        {
            ProxyManager = proxyManager;
            SessionID = proxyManager.CurrentSessionID;
            TimeOfLastCall = DateTime.MinValue;
        }

        public AFProxyManager ProxyManager { get; private set; }

        public Int32 SessionID { get; private set; }

        public Int32 CurrentCallCount { get; private set; }

        public DateTime TimeOfLastCall
        {
            get
            {
                return _timeOfLastCall;
            }
            // Every update is mirrored into PISystem.TimeOfLastRpc, so the system sees the same
            // last-call time as this proxy.
            private set
            {
                _timeOfLastCall = value;
                PISystem.TimeOfLastRpc = value;
            }
        }

        public PISystem PISystem
        {
            [DebuggerStepThrough]
            get { return ProxyManager.PISystem; }
        }

        /// <summary>
        /// A channel in any state other than Opened counts as dead, and it is aborted so the next
        /// connect starts fresh.
        /// </summary>
        public bool IsConnected(bool checkStateOnly = false)
        {
            ICommunicationObject proxy = _serverCommunicationObject;
            if (proxy == null) // no server proxy, so we are not connected
                return false;

            // check state as a quick check
            if (proxy.State == CommunicationState.Opened)
                return true;

            // state was not opened, so abort connection if still there
            lock (_lock)
            {
                // Only abort if no other thread has already replaced the channel since the
                // unlocked read; otherwise a new, good channel would be torn down.
                if (proxy == _serverCommunicationObject)
                    Abort();
                return false;
            }
        }

        /// <summary>
        /// Double-checked creation: a cheap unlocked read, then a second check under the lock so
        /// two threads cannot both call Connect.
        /// </summary>
        public ICommunicationObject GetServerCommunicationProxy()
        {
            // if proxy is connected, just return it
            ICommunicationObject proxy = _serverCommunicationObject;
            if (proxy != null)
                return proxy;

            // if not connected, then get lock so we can check again inside the lock
            lock (_lock)
            {
                if (_serverCommunicationObject != null)
                    return _serverCommunicationObject;

                // still not connected, so connect and return the proxy
                Connect();
                return _serverCommunicationObject;
            }
        }

        /// <summary>
        /// Used where a dropped connection should be silently rebuilt: communication failures fall
        /// through to Reconnect, and SQL communication failures are rethrown as communication
        /// exceptions.
        /// </summary>
        public void AutoConnect()
        {
            try
            {
                Connect();
            }
            catch (CommunicationException ex)
            {
                // If connection was lost, the CommunicationException may have been caused by an AFServiceException
                if (AFETWTrace.IsErrorEnabled)
                    AFETWTrace.WriteError(ex);
                // Reconnect returns at once if Connect already left an opened channel; otherwise
                // it tries all endpoints again.
                Reconnect();
            }
            catch (AFSqlCommunicationException ex)
            {
                throw ex.ConvertToCommunicationException();
            }
        }

        public void Connect()
        {
            Connect(null, false, false, -1, null, PISystem.ConnectionInfo.Preference);
        }

        /// <summary>
        /// Returns true only when the user cancels the credential dialog. numRetries controls
        /// prompting: with -1, as Connect() passes, no dialog is shown and a security failure is
        /// thrown on the first attempt because retries (1) exceeds -1.
        /// </summary>
        internal bool Connect(AFCollectiveMember member, bool userSpecified, bool updatePreference, int numRetries, IWin32Window owner, AFConnectionPreference preference)
        {
            // Events queued during connecting are held and raised in the finally block, after the
            // lock is released.
            bool eventsRaised = PISystem.EventQueue.InitEventItems();
            try
            {
                lock (_lock)
                {
                    if (AFGlobalSettings.CheckConnectAsDifferentUser)
                        PISystem.ValidateCaller();

                    // Switching the collective preference forces a clean reconnect: the current
                    // channel is closed and the current member is forgotten, so GetConnectionInfo
                    // selects anew.
                    if (preference != PISystem.ConnectionInfo.Preference && PISystem.Collective != null)
                    {
                        DisconnectInternal(AFGlobalSettings.PISystemProxyDisconnectTimeout);
                        PISystem.Collective.CurrentMember = null;
                    }

                    // An open channel is reused unless it has been idle too long; a zero
                    // ConnectionIdleTimeout disables the idle check.
                    if (IsConnected(false))
                    {
                        // quickly return if connection is currently good
                        if (PISystem.ConnectionIdleTimeout == TimeSpan.Zero ||
                            (DateTime.UtcNow - TimeOfLastCall) <= PISystem.ConnectionIdleTimeout)
                        {
                            TimeOfLastCall = DateTime.UtcNow;
                            return false;
                        }

                        // Example: with a 10-minute idle timeout and a last call 12 minutes ago,
                        // the old channel is closed with a 5-second timeout and a new one is
                        // opened.
                        DisconnectInternal(TimeSpan.FromSeconds(5));
                    }

                    // Counts attempts for the credential-retry limit; with numRetries 2, attempts
                    // 1 and 2 may prompt after a security failure, and a failure on attempt 3 is
                    // thrown.
                    int retries = 0;
                    while (true)
                    {
                        retries++;
                        try
                        {
                            if (PISystem.Collective != null)
                                PISystem.Collective.ResetAttemptedConnections();
                            // Prompting inside the endpoint loop is enabled only when retries are
                            // allowed, so security failures surface here instead of moving on to
                            // the next member.
                            Reconnect(member, numRetries > 0, preference);
                            if (userSpecified)
                                PISystem.Databases.IsLoaded = false;
                            if (updatePreference && preference != PISystem.ConnectionInfo.Preference && PISystem.Collective != null)
                                PISystem.ConnectionInfo.Preference = preference;
                            break;  // success
                        }
                        catch (Exception ex)
                        {
                            if (IsSecurityException(ex))
                            {
                                // The next attempt uses the credential the user enters, because
                                // Reconnect passes ProxyManager.Credential to CreateServerProxy.
                                if (retries > numRetries)
                                    throw;
                                NetworkCredential credential = AFPromptForCredential.ShowDialog(owner, PISystem, true);
                                if (credential == null)
                                    return true;    // user canceled in dialog
                                ProxyManager.Credential = credential;
                            }
                            else
                            {
                                // catch any weird state that shouldn't exist and forces it back to non-connected
                                if (numRetries >= 0 && !IsConnected(false))
                                    ProxyManager.Credential = null;
                                // Non-security failures are never retried here; when retries were
                                // requested and no channel is open, the stored credential is
                                // dropped before rethrowing.
                                throw;
                            }
                        }
                    }
                }
                // Runs only after a real reconnect, since the early returns above skip it.
                AfterReconnect();   // Invoked outside the lock
                return false;
            }
            finally
            {
                PISystem.EventQueue.RaiseEventItems(eventsRaised);
            }
        }

        /// <summary>
        /// Does nothing when a channel is already open; on any failure the manager is marked
        /// disconnected before the exception propagates.
        /// </summary>
        public void Reconnect()
        {
            bool eventsRaised = PISystem.EventQueue.InitEventItems();
            try
            {
                lock (_lock)
                {
                    // Checked under the lock, so two threads racing to reconnect open only one
                    // channel.
                    if (IsConnected(false))
                        return;
                    if (PISystem.Collective != null)
                        PISystem.Collective.ResetAttemptedConnections();
                    Reconnect(null, false, PISystem.ConnectionInfo.Preference);
                }
                AfterReconnect();   // Invoked outside the lock

            }
            catch
            {
                ProxyManager.SetIsConnected(false);
                throw;
            }
            finally
            {
                PISystem.EventQueue.RaiseEventItems(eventsRaised);
            }
        }

        /// <summary>
        /// The timeout is passed to the channel's Close; it is used immediately or stored for the
        /// deferred close.
        /// </summary>
        public void Disconnect(TimeSpan disconnectTimeout)
        {
            lock (_lock)
            {
                // if this proxy is not being used by a thread and will not be used, then disconnect immediately
                // checked inside the lock so we don't get threads that increment the call count after testing it
                if (CurrentCallCount == 0)
                {
                    // No call is in flight, and none can start while the lock is held, so closing
                    // now cannot cut off a running call.
                    DisconnectInternal(disconnectTimeout);
                    return;
                }

                // there may be a thread trying to call this service asynchronously, so set a flag
                // the flag will be checked each time DecrementCallCount() is called
                if (_serverCommunicationObject != null)
                {
                    // With no channel there is nothing to close, so no deferral is recorded.
                    _disconnectPending = true;
                    _disconnectTimeout = disconnectTimeout;
                }
            }
        }

        /// <summary>
        /// Credential or negotiation rejections; these drive prompting and are not treated as plain
        /// connection failures.
        /// </summary>
        static private bool IsSecurityException(Exception ex)
        {
            return ex is SecurityException || ex is SecurityNegotiationException;
        }

        // to be called on beginning of each call
        internal void IncrementCallCount()
        {
            lock (_lock)
            {
                // Calls must pair this with DecrementCallCount, or a deferred disconnect never
                // fires.
                CurrentCallCount++;
            }
        }

        // to be called on every return from the service
        internal void DecrementCallCount()
        {
            lock (_lock)
            {
                // The last call returning performs any disconnect that Disconnect deferred.
                CurrentCallCount--;
                if (_disconnectPending && CurrentCallCount == 0)
                {
                    DisconnectInternal(_disconnectTimeout);
                }
            }
        }

        /// <summary>
        /// Hook for derived classes; invoked after a successful reconnect, outside the lock.
        /// </summary>
        virtual protected void AfterReconnect()
        {}

        /// <summary>
        /// Tries endpoints until one opens, marking each failed collective member unavailable;
        /// throws the last failure, or a cannot-connect error when there was no endpoint to try.
        /// </summary>
        void Reconnect(AFCollectiveMember member, bool autoPrompt, AFConnectionPreference preference)
        {
            // Drops any existing channel first, so the loop's IsConnected check starts false.
            Abort();
            TimeOfLastCall = DateTime.UtcNow;
            AFCollectiveMember selectedMember = null;
            AFConnectionProtocol protocol;
            string host, accountName;
            int port, streamedPort;
            TimeSpan timeout;
            Exception lastException = null;

            bool firstAttempt = true;
            // GetConnectionInfo ends the loop by returning false: after one try for a given member
            // or a non-collective system, or when the collective has no member left to select.
            while (!IsConnected(false) && GetConnectionInfo(firstAttempt, member, preference, out selectedMember, out protocol, out host, out port, out streamedPort, out accountName, out timeout))
            {
                firstAttempt = false;
                // selectedMember will be non-null if collective connection
                if (IsStreamed)
                    port = streamedPort;
                try
                {
                    lastException = null;
                    Reconnect(autoPrompt, protocol, host, port, accountName, timeout);
                }
                catch (Exception ex)
                {
                    // only rethrow authentication exceptions when prompting ... let the rest drive the collective behavior
                    if (autoPrompt && IsSecurityException(ex))
                        throw;
                    // Only the most recent failure is kept; it is cleared before each try so a
                    // later success is not followed by a stale throw.
                    lastException = ex;
                    if (selectedMember != null)
                    {
                        // Reports the switch to another member and marks this one unavailable
                        // before the next selection.
                        selectedMember.GenerateSwitchMemberMessage(ex);
                        selectedMember.IsAvailable = false;
                    }
                }
            }

            // A successful collective connection records the chosen member on the system and marks
            // the current member available again.
            if (IsConnected(false)) // we actually connected
            {
                // selectedMember will be null if not a collective connection
                if (selectedMember != null && PISystem.Collective != null)
                    PISystem.CollectiveMember = selectedMember;
                if (PISystem.CollectiveMember != null)
                    PISystem.CollectiveMember.IsAvailable = true;
            }
            else
            {
                // Example: if two members both fail with timeouts, the second timeout is thrown;
                // if no endpoint was ever returned, the generic cannot-connect message is used.
                if (lastException != null)
                    throw lastException;
                throw new InvalidOperationException(GetCannotConnectMessage(PISystem));
            }
        }

        /// <summary>
        /// Opens one endpoint. A missing host is a configuration error and is reported without any
        /// connection attempt.
        /// </summary>
        void Reconnect(bool autoPrompt, AFConnectionProtocol protocol, string host, int port, string accountName, TimeSpan timeout)
        {
            if (string.IsNullOrEmpty(host))
                throw new InvalidOperationException(Resources.ERR_CONNECTINFO_NOT_CONFIGURED);

            // The channel field is set before Open, so a failed Open must clear it again in the
            // catch block.
            _serverCommunicationObject = CreateServerProxy(protocol, host, port, accountName, timeout, int.MaxValue, ProxyManager.Credential);

            try
            {
                _serverCommunicationObject.Open();

                int[] compatibilityNumbers;
                string[] versionStrings;
                // The version data is passed to the manager only when the derived class reports it
                // obtained some.
                if (GetSystemVersions(out compatibilityNumbers, out versionStrings))
                    ProxyManager.UpdateConnectionStatus(compatibilityNumbers, versionStrings);
            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled)
                    AFETWTrace.WriteError(ex, false, Resources.ERR_CANNOT_CONNECT_RETRY, host);

                // Leaves the proxy disconnected so IsConnected is false and the caller's loop can
                // try the next endpoint.
                _serverCommunicationObject = null;

                // WCF connection issue after a security rejection
                if (ex is CommunicationException &&
                    ex.InnerException is SocketException &&
                    ((SocketException)ex.InnerException).SocketErrorCode == SocketError.ConnectionReset &&
                    ex.StackTrace.Contains("System.Net.Security.NegotiateStream.AuthenticateAsClient"))
                {
                    // A socket reset raised inside the client's negotiate authentication is
                    // treated as a rejected credential, so a prompting caller gets a security
                    // exception and can ask for new credentials.
                    Exception securityException = new SecurityNegotiationException(Resources.ERR_REJECTED_CREDENTIALS_WITH_SOCKET_ERROR, ex);
                    if (autoPrompt)
                        throw securityException;
                    ex = securityException;
                }

                // With prompting enabled, or for security failures, the caught exception is
                // rethrown unchanged; other failures are wrapped with the cannot-connect message.
                if (autoPrompt || IsSecurityException(ex))
                    throw;

                throw new CommunicationException(GetCannotConnectMessage(PISystem), ex);
            }

            // If the channel field was cleared during Open or the version query, the connection is
            // treated as failed.
            if (_serverCommunicationObject == null)
                throw new InvalidOperationException(GetCannotConnectMessage(PISystem));
        }

        /// <summary>
        /// Picks the message from the current Windows token's impersonation level and the system
        /// host, then formats it with the system name.
        /// </summary>
        internal static string GetCannotConnectMessage(PISystem system)
        {
            string msg;
            TokenImpersonationLevel impersonationLevel;
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                impersonationLevel = identity.ImpersonationLevel;
            }
            // Anonymous, Identification and Impersonation tokens against a remote host get the
            // impersonation-specific message; Delegation, None and local hosts get the plain one.
            switch (impersonationLevel)
            {
                case TokenImpersonationLevel.Anonymous:
                case TokenImpersonationLevel.Identification:
                case TokenImpersonationLevel.Impersonation:
                    // If the implicit windows logon failed with one of these impersonation levels, 
                    // then the correct explanation is missing impersonation level.  
                    // (If the host is not localhost, then assume impersonation level is the cause.)
                    msg = AFSupport.IsLocalHostAddress(system.Host) ?
                              Resources.ERR_CANNOT_CONNECT : Resources.ERR_CANNOT_CONNECT_IMPERSONATED;
                    break;
                default:
                    // Else impersonation is not the issue -- return the default error message.
                    msg = Resources.ERR_CANNOT_CONNECT;
                    break;
            }
            return AFSupport.FormatString(msg, system.Name);
        }

        // If we want to reconnect to a collective member, then return it.
        // Otherwise, 1st connection attempt favors the current member in the list.
        // Otherwise, return the connection information for the next member from the list.
        private bool GetConnectionInfo(bool firstAttempt, AFCollectiveMember member, AFConnectionPreference preference,
            out AFCollectiveMember selectedMember, out AFConnectionProtocol protocol, out string host, out int port,
            out int streamedPort, out string accountName, out TimeSpan timeout)
        {
            // Every out value is assigned on each branch, and the trace below logs whatever was
            // chosen, including the default placeholders.
            selectedMember = null;
            bool rt;

            // On later attempts a specified member or a non-collective system yields placeholder
            // values and false, which limits them to a single try.
            if (!firstAttempt && (member != null || PISystem.Collective == null))
            {
                // a specified member or a non-collective system is only tried once
                protocol = AFConnectionProtocol.Tcp;
                host = string.Empty;
                port = 5457;
                streamedPort = 5459;
                accountName = string.Empty;
                timeout = PISystem.DefaultConnectionTimeout;
                rt = false;
            }
            else if (member != null) // user must have specified connection in the AFCollective properties window
            {
                selectedMember = member;
                protocol = member.Protocol;
                host = member.Host;
                port = member.Port;
                streamedPort = member.StreamedPort;
                accountName = member.AccountName;
                timeout = member.TimeOut;
                rt = true;
            }
            else if (PISystem.Collective != null)
            {
                // The first attempt prefers the collective's current member, unless it is marked
                // unavailable or the preference requires a primary and it is not one.
                if (firstAttempt && PISystem.Collective.CurrentMember != null)
                {
                    selectedMember = PISystem.Collective.CurrentMember;
                    if (!selectedMember.IsAvailable || (preference == AFConnectionPreference.RequirePrimary && selectedMember.ServerRole != AFServerRole.Primary))
                    {
                        selectedMember = null;
                    }
                }
                if (selectedMember == null)
                {
                    // Otherwise the collective chooses a member for the preference; a null result
                    // means no candidate is left, and false is returned.
                    selectedMember = PISystem.Collective.SelectMemberToConnect(preference, false, false);
                }

                if (selectedMember != null)
                {
                    protocol = selectedMember.Protocol;
                    host = selectedMember.Host;
                    port = selectedMember.Port;
                    streamedPort = selectedMember.StreamedPort;
                    accountName = selectedMember.AccountName;
                    timeout = selectedMember.TimeOut;
                    rt = true;
                }
                else
                {
                    // reinitialize connection info proactively
                    protocol = AFConnectionProtocol.Tcp;
                    host = string.Empty;
                    port = 5457;
                    streamedPort = 5459;
                    accountName = string.Empty;
                    timeout = PISystem.DefaultConnectionTimeout;
                    rt = false;
                }
            }
            else
            {
                protocol = PISystem.ConnectionInfo.Protocol;
                host = PISystem.ConnectionInfo.Host;
                port = PISystem.ConnectionInfo.Port;
                streamedPort = PISystem.ConnectionInfo.StreamedPort;
                accountName = PISystem.ConnectionInfo.AccountName;
                timeout = PISystem.ConnectionInfo.TimeOut;
                rt = true;
            }

            // Logs the inputs and the chosen endpoint of each attempt when connection tracing is
            // on.
            if (AFETWTrace.IsConnectionEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_CONNECTION_ATTEMPT, firstAttempt,
                    member == null ? "<null>" : member.Name,
                    preference,
                    rt,
                    selectedMember == null ? "<null>" : selectedMember.Name,
                    protocol,
                    host,
                    port,
                    streamedPort,
                    accountName,
                    timeout);
            }
            return rt;
        }

        /// <summary>
        /// Forcefully drops the channel. The unlocked snapshot lets a caller that read an older
        /// channel skip aborting one that another thread has since created.
        /// </summary>
        protected void Abort()
        {
            ICommunicationObject proxy = _serverCommunicationObject;
            lock (_lock)
            {
                // Another thread already replaced or cleared the channel, so this abort is stale
                // and is skipped.
                if (proxy != _serverCommunicationObject)
                    return;

                if (_serverCommunicationObject != null)
                {
                    try
                    {
                        _serverCommunicationObject.Abort();
                    }
                    catch
                    {
                        // ignore
                    }
                }
                // Aborting also cancels any deferred disconnect, since there is no channel left to
                // close.
                _disconnectPending = false;
                _serverCommunicationObject = null;
            }
        }

        /// <summary>
        /// Graceful close with a timeout; if Close throws, the channel is aborted instead, so the
        /// field ends up null either way.
        /// </summary>
        private void DisconnectInternal(TimeSpan disconnectTimeout)
        {
            try
            {
                // Closing an already closed channel is skipped, but the field is still cleared.
                if (_serverCommunicationObject != null && _serverCommunicationObject.State != CommunicationState.Closed)
                    _serverCommunicationObject.Close(disconnectTimeout);
                _disconnectPending = false;
                _serverCommunicationObject = null;
            }
            catch
            {
                Abort();
            }
        }

        /// <summary>
        /// Asks the manager for the compatibility number it holds for this proxy.
        /// </summary>
        internal int ServerCompatibilityNumber
        {
            get { return ProxyManager.GetServerCompatibilityNumber(this); }
        }

        /// <summary>
        /// Traces the version data, lets the system reject the error number, and then throws when
        /// the server version or its database is unsupported.
        /// </summary>
        internal void CheckGetSystemVersions(bool isSQLDatabaseCompatible, int errNumber, int[] compatibilityNumbers, string[] versionStrings)
        {
            // Builds a nested trace: the header, then the compatibility numbers indented, then the
            // version strings indented, each with its index.
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTraceBuffer buffer = new AFETWTraceBuffer();
                buffer.AppendLine(NonTranslatable.ETW_GETSYSTEMVERSIONS_RETURNED, isSQLDatabaseCompatible, errNumber);
                if (compatibilityNumbers != null)
                {
                    buffer.Indent();
                    buffer.AppendLine(NonTranslatable.ETW_GETSYSTEMVERSIONS_COMPATNUMBERS, compatibilityNumbers.Length);
                    buffer.Indent();
                    for (int i = 0; i < compatibilityNumbers.Length; ++i)
                    {
                        // Positions 2, 3 and 4 are printed as their feature or signature enum
                        // values so the trace shows names; the rest are printed as raw numbers.
                        switch (i)
                        {
                            case (int)AFCompatibilityVersion.ServerFeatureS:    // 2
                                buffer.AppendLine(NonTranslatable.ETW_GETSYSTEMVERSIONS_COMPATNUMBER, i, (dcServerFeatures)compatibilityNumbers[i]);
                                break;
                            case (int)AFCompatibilityVersion.ServerSignatureS:  // 3
                                buffer.AppendLine(NonTranslatable.ETW_GETSYSTEMVERSIONS_COMPATNUMBER, i, (AFVerifySignatureLevel)compatibilityNumbers[i]);
                                break;
                            case (int)AFCompatibilityVersion.ServerFeature2S:   // 4
                                buffer.AppendLine(NonTranslatable.ETW_GETSYSTEMVERSIONS_COMPATNUMBER, i, (dcServerFeatures2)compatibilityNumbers[i]);
                                break;
                            default:
                                buffer.AppendLine(NonTranslatable.ETW_GETSYSTEMVERSIONS_COMPATNUMBER, i, compatibilityNumbers[i]);
                                break;
                        }
                    }
                    buffer.Unindent();
                    buffer.Unindent();
                }
                if (versionStrings != null)
                {
                    buffer.Indent();
                    buffer.AppendLine(NonTranslatable.ETW_GETSYSTEMVERSIONS_VERSIONSTRINGS, versionStrings.Length);
                    buffer.Indent();
                    for (int i = 0; i < versionStrings.Length; ++i)
                    {
                        buffer.AppendLine(NonTranslatable.ETW_GETSYSTEMVERSIONS_VERSIONSTRING, i, versionStrings[i]);
                    }
                    buffer.Unindent();
                    buffer.Unindent();
                }
                buffer.Flush();
            }

            // Check for unconditional disconnect error number
            PISystem.CheckServerConnectError(PISystem, errNumber);

            // Check for negative server compatibility number to support pre-4 clients
            if (compatibilityNumbers != null &&
                compatibilityNumbers.Length > 0 &&
                compatibilityNumbers[(int)AFCompatibilityVersion.Version] < 2400000)
            {
                // Error: Server is unsupported
                string system = PISystem == null ? Resources.MSG_UNKNOWN : PISystem.Name;
                // The build shown to the user is the server's version string when one exists,
                // otherwise the raw compatibility number.
                string buildNumberString;
                if (versionStrings != null && versionStrings.Length > 0)
                    buildNumberString = versionStrings[(int)AFCompatibilityVersion.Version];
                else
                    buildNumberString = compatibilityNumbers[(int)AFCompatibilityVersion.Version].ToString(CultureInfo.CurrentCulture);
                // Both the server's number and the minimum accepted number are turned into product
                // version text for the error message.
                string ver1 = dcServerCommon.GetProductVersionString(compatibilityNumbers[(int)AFCompatibilityVersion.Version]);
                string ver2 = dcServerCommon.GetProductVersionString(2400000);
                throw CreateServerVersionException(
                    AFSupport.FormatString(Resources.ERR_SERVER_INCOMPATIBLE, system, buildNumberString, ver1, ver2),
                    compatibilityNumbers);
            }

            // Check for incompatible SQL database from CLI to pre-AF 1.0 servers
            if (!isSQLDatabaseCompatible)
            {
                // Error: Server database is unsupported
                string system = PISystem == null ? Resources.MSG_UNKNOWN : PISystem.Name;
                // A database reported as incompatible is rejected even when the server version
                // passed the check above.
                throw CreateServerVersionException(
                    AFSupport.FormatString(Resources.DCERR_DATABASE_INCOMPATIBLE, system),
                    compatibilityNumbers);
            }
        }

        /// <summary>
        /// The server and database schema versions are attached to Data only when at least two
        /// numbers exist, because index 1 is read directly.
        /// </summary>
        static private Exception CreateServerVersionException(string message, int[] compatibilityNumbers)
        {
            InvalidOperationException exception = new InvalidOperationException(message);
            // Example: with the array [2300000] only the message is set; with [2300000, 5] both
            // Data entries are added.
            if (compatibilityNumbers != null && compatibilityNumbers.Length > 1)
            {
                exception.Data["ServerVersion"] = compatibilityNumbers[(int)AFCompatibilityVersion.Version];
                exception.Data["DatabaseSchemaVersion"] = compatibilityNumbers[1];
            }
            return exception;
        }
    }

    /// <summary>The positions in the compatibility numbers that GetSystemVersions returns.</summary>
    internal enum AFCompatibilityVersion
    {
        /// <summary>
        /// Position 1 is not named here; CreateServerVersionException reads it directly as the
        /// database schema version.
        /// </summary>
        Version = 0,
        ServerFeatureS = 2,
        ServerSignatureS = 3,
        ServerFeature2S = 4,
    }
}
