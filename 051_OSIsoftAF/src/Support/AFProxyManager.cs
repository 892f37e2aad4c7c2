/*
 * Manages one PISystem's connections to its server. It hands out serial and streamed proxies,
 * either from two pools or, on servers whose compatibility number is at least 2900050, from a
 * single shared proxy of each kind. It connects on demand, tracks the connected flag and a session
 * counter, and keeps the version numbers and feature bits that UpdateConnectionStatus stores,
 * which Supports and IsFeatureSupported read. Callers take a proxy with GetSerialProxy or
 * GetStreamedProxy and give it back with ReturnProxy; a caller that finds no free proxy waits on
 * this object's monitor until ReturnProxy or Disconnect pulses it. All shared state is guarded by
 * lock(this), and that same monitor is the one used for waiting.
 */
namespace OSIsoft.AF.Support
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Threading;
    using System.Windows.Forms;
    using OSIsoft.AF.Collective;
    using OSIsoft.AF.Properties;
    using OSIsoft.AF.Service;
    using OSIsoft.PI.Net;

    [DebuggerDisplay("AFProxyManager Count={_serialPool?.Count ?? 0}")]
    internal sealed class AFProxyManager : IDisposable
    {
        #region Constructors

        /// <summary>
        /// Both pools are built here, but the SerialPool and StreamedPool getters build them again
        /// if Dispose has set them to null.
        /// </summary>
        public AFProxyManager(PISystem system)
        {
            PISystem = system;
            _serialPool = new AFProxyPool<AFSerialProxy>(this);
            _streamedPool = new AFProxyPool<AFStreamedProxy>(this);
            CurrentSessionID = 1; // Initial session mismatch
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Set by CleanUp and set back to false when a pool getter rebuilds a pool, so using the
        /// manager after Dispose revives it.
        /// </summary>
        internal bool IsDisposed { get; private set; }

        /// <summary>
        /// The finalizer only marks the object disposed and leaves the pools alone, because they
        /// are managed objects that may already be finalized.
        /// </summary>
        ~AFProxyManager()
        {
            CleanUp(false);
        }

        void IDisposable.Dispose()
        {
            CleanUp(true);
            GC.SuppressFinalize(this);
        }

        // Common cleanup method, different cleanup operations pending on T/F value
        void CleanUp(bool disposing)
        {
            // Takes the same monitor as proxy handout, so cleanup cannot run while another thread
            // holds the lock in a get, return or connect.
            lock (this)
            {
                // Repeated calls are no-ops once the flag is set, so Dispose after finalization,
                // or a second Dispose, does nothing.
                if (!IsDisposed)
                {
                    IsDisposed = true;

                    if (disposing)
                    {
                        if (_serialPool != null)
                        {
                            // After this the field is null; the next access through SerialPool or
                            // StreamedPool creates a fresh, empty pool.
                            _serialPool.Clear();
                            _serialPool = null;
                        }
                        if (_streamedPool != null)
                        {
                            _streamedPool.Clear();
                            _streamedPool = null;
                        }
                    }
                }
            }
        }
        #endregion

        #region Properties

        public PISystem PISystem { get; private set; }

        public int CurrentSessionID { get; private set; }

        public string ServerVersion { get; private set; }

        public string DatabaseVersion { get; private set; }

        public AFVerifySignatureLevel PlugInVerifyLevel { get; set; }

        public NetworkCredential Credential { get; set; }

        /// <summary>
        /// Zero means the number is not yet known, so a read connects first through the private
        /// Connect. Only UpdateConnectionStatus sets it in this code, and if the value is still
        /// zero afterwards, every later read connects again.
        /// </summary>
        public int ServerCompatibilityNumber
        {
            get
            {
                if (_serverCompatibilityNumber == 0)
                {
                    Connect();
                }
                return _serverCompatibilityNumber;
            }

            private set
            {
                _serverCompatibilityNumber = value;
            }
        }

        public int DatabaseCompatibilityNumber
        {
            get
            {
                if (_databaseCompatibilityNumber == 0)
                {
                    Connect();
                }
                return _databaseCompatibilityNumber;
            }

            private set
            {
                _databaseCompatibilityNumber = value;
            }
        }
        #endregion

        #region Feature Support

        /// <summary>
        /// Short-circuits: returns true when the feature is supported, and otherwise either throws
        /// NotSupportedException or returns false, as throwOnError decides.
        /// </summary>
        public bool CheckFeatureSupported(PISystemFeatures feature, bool throwOnError = true)
        {
            return Supports(feature) || ReturnFeatureNotSupported(feature, throwOnError);
        }

        /// <summary>
        /// A value of None in _serverFeatures means the feature bits have not been loaded yet. In
        /// that case a serial proxy is borrowed, which connects if needed, and the proxy overload
        /// checks the feature; the using block disposes the proxy after the check.
        /// </summary>
        public bool Supports(PISystemFeatures feature)
        {
            if (_serverFeatures == dcServerFeatures.None)
            {
                using (AFSerialProxy proxy = GetSerialProxy())
                {
                    return Supports(proxy, feature);
                }
            }
            return IsFeatureSupported(feature);
        }

        /// <summary>
        /// Does nothing while the feature bits are still None, so features cannot be enabled before
        /// a connection has loaded them. Members not listed in the switch, such as
        /// UserRequestedAnnotations, leave both bit sets unchanged.
        /// </summary>
        public void EnableFeature(PISystemFeatures feature)
        {
            if (_serverFeatures != dcServerFeatures.None)
            {
                switch (feature)
                {
                    // None and AdminFunctionality are never changed here, even though
                    // IsFeatureSupported can report AdminFunctionality from _serverFeatures2.
                    case PISystemFeatures.None:
                    case PISystemFeatures.AdminFunctionality:
                        break;

                    case PISystemFeatures.Analysis:
                    case PISystemFeatures.Notification:
                    case PISystemFeatures.NotificationTemplate:
                    case PISystemFeatures.EventFrame:
                    case PISystemFeatures.HighAvailability:
                    case PISystemFeatures.FindElementsByAttribute:
                    case PISystemFeatures.ExternallyLinkedTable:
                    case PISystemFeatures.ExternallyLinkedTableWithSecurity:
                    case PISystemFeatures.ExternallyLinkedTableWithNonImpersonatedUser:
                    case PISystemFeatures.CollectiveMembersUseCertificates:
                    case PISystemFeatures.EndTimeSearch:
                    case PISystemFeatures.TableTimeColumn:
                    case PISystemFeatures.NoSandbox:
                    case PISystemFeatures.EnablePropagationOfTargetDeletion:
                    case PISystemFeatures.TableConnection:
                    case PISystemFeatures.TableParameters:
                    case PISystemFeatures.InProgressSearch:
                    case PISystemFeatures.EFAttributeValueCapture:
                    case PISystemFeatures.SecurityIdentity:
                    case PISystemFeatures.HiddenAndExcludedAttributes:
                    case PISystemFeatures.Transfer:
                    case PISystemFeatures.Model:
                    case PISystemFeatures.ModelAnalysis:
                    case PISystemFeatures.Versioning:
                    case PISystemFeatures.UomCaseSensitive:
                    case PISystemFeatures.QuerySearch:
                    case PISystemFeatures.EventFrameAcknowledgement:
                    case PISystemFeatures.NotificationRule:
                    case PISystemFeatures.AttributeTrait:
                    case PISystemFeatures.QuerySearchAnalysis:
                        // The cast keeps the numeric value, so each member in this group must have
                        // the same value as its dcServerFeatures flag for the right bit to be set.
                        _serverFeatures |= (dcServerFeatures)feature;
                        break;

                    // The members below have no matching dcServerFeatures bit, so each one is
                    // mapped by name to its flag in the second feature set.
                    case PISystemFeatures.ModifyAttributeDescription:
                        _serverFeatures2 |= dcServerFeatures2.ModifyAttributeDescription;
                        break;

                    case PISystemFeatures.UomGroup:
                        _serverFeatures2 |= dcServerFeatures2.UOMGroup;
                        break;

                    case PISystemFeatures.QuerySearchAttribute:
                        _serverFeatures2 |= dcServerFeatures2.QuerySearchAttribute;
                        break;

                    case PISystemFeatures.QuerySearchValueByPath:
                        _serverFeatures2 |= dcServerFeatures2.QuerySearchValueByPath;
                        break;

                    case PISystemFeatures.BaseTemplateOnly:
                        _serverFeatures2 |= dcServerFeatures2.BaseTemplateOnly;
                        break;

                    case PISystemFeatures.OwnerSecurity:
                        _serverFeatures2 |= dcServerFeatures2.OwnerSecurity;
                        break;
                }
            }
        }

        /// <summary>
        /// Unlike EnableFeature there is no guard for None, but clearing a bit in an empty set
        /// leaves it empty, so the result is the same.
        /// </summary>
        public void DisableFeature(PISystemFeatures feature)
        {
            switch (feature)
            {
                case PISystemFeatures.None:
                case PISystemFeatures.AdminFunctionality:
                    break;

                case PISystemFeatures.Analysis:
                case PISystemFeatures.Notification:
                case PISystemFeatures.NotificationTemplate:
                case PISystemFeatures.EventFrame:
                case PISystemFeatures.HighAvailability:
                case PISystemFeatures.FindElementsByAttribute:
                case PISystemFeatures.ExternallyLinkedTable:
                case PISystemFeatures.ExternallyLinkedTableWithSecurity:
                case PISystemFeatures.ExternallyLinkedTableWithNonImpersonatedUser:
                case PISystemFeatures.CollectiveMembersUseCertificates:
                case PISystemFeatures.EndTimeSearch:
                case PISystemFeatures.TableTimeColumn:
                case PISystemFeatures.NoSandbox:
                case PISystemFeatures.EnablePropagationOfTargetDeletion:
                case PISystemFeatures.TableConnection:
                case PISystemFeatures.TableParameters:
                case PISystemFeatures.InProgressSearch:
                case PISystemFeatures.EFAttributeValueCapture:
                case PISystemFeatures.SecurityIdentity:
                case PISystemFeatures.HiddenAndExcludedAttributes:
                case PISystemFeatures.Transfer:
                case PISystemFeatures.Model:
                case PISystemFeatures.ModelAnalysis:
                case PISystemFeatures.Versioning:
                case PISystemFeatures.UomCaseSensitive:
                case PISystemFeatures.QuerySearch:
                case PISystemFeatures.EventFrameAcknowledgement:
                case PISystemFeatures.NotificationRule:
                case PISystemFeatures.AttributeTrait:
                case PISystemFeatures.QuerySearchAnalysis:
                    // Clears only the bit whose value equals the feature member, with the same
                    // value-match rule as EnableFeature; the other bits are kept.
                    _serverFeatures &= ~(dcServerFeatures)feature;
                    break;

                case PISystemFeatures.ModifyAttributeDescription:
                    _serverFeatures2 &= ~dcServerFeatures2.ModifyAttributeDescription;
                    break;

                case PISystemFeatures.UomGroup:
                    _serverFeatures2 &= ~dcServerFeatures2.UOMGroup;
                    break;

                case PISystemFeatures.QuerySearchAttribute:
                    _serverFeatures2 &= ~dcServerFeatures2.QuerySearchAttribute;
                    break;

                case PISystemFeatures.QuerySearchValueByPath:
                    _serverFeatures2 &= ~dcServerFeatures2.QuerySearchValueByPath;
                    break;

                case PISystemFeatures.BaseTemplateOnly:
                    _serverFeatures2 &= ~dcServerFeatures2.BaseTemplateOnly;
                    break;

                case PISystemFeatures.OwnerSecurity:
                    _serverFeatures2 &= ~dcServerFeatures2.OwnerSecurity;
                    break;
            }
        }
        #endregion

        #region Connection Status

        public bool IsConnected
        {
            [DebuggerStepThrough]
            get
            {
                // Waits at most 100 ms for the lock and reports false instead of blocking when
                // another thread holds it longer, for example during a connect. Because Monitor is
                // reentrant, a thread that already holds the lock gets the real value at once,
                // which the public Connect relies on.
                if (Monitor.TryEnter(this, 100))
                {
                    try
                    {
                        return _isConnected;
                    }
                    finally
                    {
                        Monitor.Exit(this);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Keeps membership in the PISystems cache in step with the connection: the system is added
        /// on the first true and removed on the first false. Duplicate calls with the same value
        /// change neither the cache nor the event.
        /// </summary>
        public void SetIsConnected(bool newValue)
        {
            lock (this)
            {
                if (newValue && !_isInCache)
                {
                    PISystems.Manager.AddToCache(PISystem);
                    _isInCache = true;
                }
                else if (!newValue && _isInCache)
                {
                    PISystems.Manager.RemoveFromCache(PISystem);
                    _isInCache = false;
                }

                // The connect-changed notice is added only when the value actually changes, so
                // repeated true or false calls raise nothing.
                if (newValue != _isConnected)
                {
                    PISystem.AddConnectChanged();
                }

                _isConnected = newValue;
            }
        }
        #endregion

        #region Connect/Disconnect

        /// <summary>
        /// Used by the compatibility-number getters. It holds the lock while it waits for a serial
        /// proxy and auto-connects it, and disposes the proxy when done.
        /// </summary>
        void Connect()
        {
            lock (this)
            {
                using (AFSerialProxy proxy = GetSerialProxyInternal())
                {
                    ConnectInternal(proxy);
                }
            }
        }

        /// <summary>
        /// Returns at once when already connected, so the credential is not replaced on a live
        /// connection. Otherwise it stores the credential, then connects with userSpecified set to
        /// true, and ignores the retry result.
        /// </summary>
        public void Connect(AFCollectiveMember member, bool updatePreference, int numRetries, IWin32Window owner, NetworkCredential credential, AFConnectionPreference preference)
        {
            lock (this)
            {
                if (IsConnected)
                {
                    return;
                }

                Credential = credential;
                using (AFSerialProxy proxy = GetSerialProxyInternal())
                {
                    // We should complete the entire process regardless if it succeeded or not as updating the preference can auto-prompt now as part of initial connect.
                    // This allows the user to enter any required authentication information before we disconnect and prevents repeat connect behavior.
                    ConnectInternal(proxy, member, true, updatePreference, numRetries, owner, preference);
                }
            }
        }

        /// <summary>
        /// autoPrompt turns into three retries, and otherwise zero. The result is passed straight
        /// through from the proxy's Connect, where true asks the caller to try again.
        /// </summary>
        public bool Connect(AFCollectiveMember member, bool userSpecified, bool updatePreference, bool autoPrompt, IWin32Window owner, AFConnectionPreference preference)
        {
            lock (this)
            {
                int count = autoPrompt ? 3 : 0;
                using (AFSerialProxy proxy = GetSerialProxyInternal())
                {
                    return ConnectInternal(proxy, member, userSpecified, updatePreference, count, owner, preference);
                }
            }
        }
        #endregion

        #region Proxy Request/Release

        public AFSerialProxy GetSerialProxy()
        {
            lock (this)
            {
                AFSerialProxy proxy;
                // A thread that is inside UpdateCollectiveInformation's PISystem.Load has its
                // proxy registered here. It gets that same proxy back, with its call count raised,
                // instead of waiting on the pool or the shared proxy.
                if (_cachedSerialProxyList?.Count > 0)
                {
                    int NetThreadID = Thread.CurrentThread.ManagedThreadId;

                    if (_cachedSerialProxyList.TryGetValue(NetThreadID, out proxy))
                    {
                        proxy.IncrementCallCount();
                        return proxy;
                    }
                }

                proxy = GetSerialProxyInternal();
                bool connected = false;
                try
                {
                    if (!_isConnected)
                    {
                        // make sure we only increment the session id once for each disconnect/reconnect
                        ConnectInternal(proxy);
                    }

                    // With shared mode on, the first proxy handed out after connecting becomes the
                    // shared serial proxy; from then on TryGetProxyInternal gives that one proxy
                    // to every caller until it is too busy.
                    if (_isUsingSharedProxies && (_sharedSerialProxy == null))
                    {
                        _sharedSerialProxy = proxy;
                    }

                    connected = true;
                    return proxy;
                }
                finally
                {
                    // If connecting threw, the proxy is disposed so it is not lost, and the
                    // exception still propagates to the caller.
                    if (!connected)
                    {
                        ((IDisposable)proxy)?.Dispose();
                    }
                }
            }
        }

        public void ReturnProxy(AFSerialProxy proxy)
        {
            // The call count is lowered before the lock is taken, so a thread waiting on a busy
            // shared proxy can see the lower count once it is pulsed.
            proxy.DecrementCallCount();
            lock (this)
            {
                // When the calling thread has a cached proxy registered, the returned proxy is not
                // put into the pool or disconnected; waiters are only woken.
                if (_cachedSerialProxyList?.Count > 0)
                {
                    int NetThreadID = Thread.CurrentThread.ManagedThreadId;

                    if (_cachedSerialProxyList.ContainsKey(NetThreadID))
                    {
                        Monitor.PulseAll(this);
                        return;
                    }
                }

                // A shared proxy counts as returned without touching the pool. Otherwise the pool
                // either accepts the proxy or refuses it, and a refused proxy falls through to be
                // disconnected.
                if (TryReturnProxyInternal(SerialPool, _sharedSerialProxy, proxy))
                {
                    Monitor.PulseAll(this);
                    return;
                }
            }

            // We failed to come up with anyplace for the proxy to go. Time to disconnect it.
            proxy.Disconnect(AFGlobalSettings.PISystemProxyDisconnectTimeout);
        }

        /// <summary>
        /// Works like GetSerialProxy but without the per-thread cache: it takes a proxy from the
        /// streamed pool or the shared one, connects if needed, and may make the proxy the shared
        /// streamed proxy.
        /// </summary>
        public AFStreamedProxy GetStreamedProxy()
        {
            lock (this)
            {
                AFStreamedProxy proxy = GetStreamedProxyInternal();
                bool connected = false;
                try
                {
                    if (!_isConnected)
                    {
                        // make sure we only increment the session id once for each disconnect/reconnect
                        ConnectInternal(proxy);
                    }

                    if (_isUsingSharedProxies && (_sharedStreamedProxy == null))
                    {
                        _sharedStreamedProxy = proxy;
                    }

                    connected = true;
                    return proxy;
                }
                finally
                {
                    if (!connected)
                    {
                        ((IDisposable)proxy)?.Dispose();
                    }
                }
            }
        }

        public void ReturnProxy(AFStreamedProxy proxy)
        {            
            // As with serial proxies, the count is lowered first and the disconnect of a refused
            // proxy happens outside the lock, so a slow disconnect does not block other callers.
            proxy.DecrementCallCount();
            lock (this)
            {
                if (TryReturnProxyInternal(StreamedPool, _sharedStreamedProxy, proxy))
                {
                    Monitor.PulseAll(this);
                    return;
                }
            }

            // We failed to come up with anyplace for the proxy to go. Time to disconnect it.
            proxy.Disconnect(AFGlobalSettings.PISystemProxyDisconnectTimeout);
        }
        #endregion

        #region Utility Functions

        /// <summary>
        /// Never blocks: Monitor.TryEnter with no timeout returns at once. It returns false when
        /// another thread holds the lock, and unlike Disconnect it does not pulse waiters.
        /// </summary>
        public bool TryDisconnect(bool clearCredentials = false, bool cacheIsBeingCleared = false)
        {
            bool lockTaken = false;
            try
            {
                lockTaken = Monitor.TryEnter(this);
                if (lockTaken)
                {
                    UnprotectedDisconnect(clearCredentials, cacheIsBeingCleared);
                    return true;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(this);
                }
            }
            return false;
        }

        /// <summary>
        /// Blocks until the lock is free, then pulses so that threads waiting for a proxy wake and
        /// retry against the cleared pools.
        /// </summary>
        public void Disconnect(bool clearCredentials = false, bool cacheIsBeingCleared = false)
        {
            lock (this)
            {
                UnprotectedDisconnect(clearCredentials, cacheIsBeingCleared);
                Monitor.PulseAll(this);
            }
        }

        /// <summary>
        /// The caller must hold the lock. The shared proxies go back to their pools first, and only
        /// then are the pools cleared, so the shared proxies are cleared along with the rest.
        /// </summary>
        private void UnprotectedDisconnect(bool clearCredentials, bool cacheIsBeingCleared)
        {
            if (_isConnected)
            {
                if (_sharedSerialProxy != null)
                {
                    SerialPool.ReturnProxy(_sharedSerialProxy);
                    _sharedSerialProxy = null;
                }
                if (_sharedStreamedProxy != null)
                {
                    StreamedPool.ReturnProxy(_sharedStreamedProxy);
                    _sharedStreamedProxy = null;
                }

                // Raised only when a connected manager disconnects, so it changes once per
                // disconnect and reconnect cycle; for example, it starts at 1 and becomes 2 after
                // the first disconnect.
                ++CurrentSessionID;
                SerialPool.Clear();
                StreamedPool.Clear();
            }

            if (clearCredentials)
            {
                Credential = null;
            }

            // When the cache itself is being cleared, only the in-cache flag is reset.
            // SetIsConnected, with its RemoveFromCache call and connect-changed notice, is not
            // run, and _isConnected keeps its value.
            if (cacheIsBeingCleared)
            {
                _isInCache = false;
            }
            else
            {
                SetIsConnected(false);
            }
        }

        /// <summary>
        /// The credential is kept while connected. Note that IsConnected also reports false when
        /// its lock wait times out.
        /// </summary>
        public void ClearCredential()
        {
            if (!IsConnected)
            {
                Credential = null;
            }
        }

        /// <summary>
        /// Expects at least two entries in each array: index 0 is the server and index 1 the
        /// database. Optional entries are compatibilityNumbers[2] for feature bits, which default
        /// to Default; [3] for the plug-in verify level, needed once the server number is at least
        /// 2500000; [4] for the second feature set, which defaults to None; and versionStrings[3]
        /// for the current user name. This method does not take the lock.
        /// </summary>
        public void UpdateConnectionStatus(int[] compatibilityNumbers, string[] versionStrings)
        {
            ServerVersion = versionStrings[0];
            ServerCompatibilityNumber = compatibilityNumbers[0];

            DatabaseVersion = versionStrings[1];
            DatabaseCompatibilityNumber = compatibilityNumbers[1];

            if (versionStrings.Length >= 4)
            {
                PISystem.CurrentUserName = versionStrings[3];
            }

            dcServerFeatures serverFeatures;

            if (compatibilityNumbers.Length >= 3)
            {
                serverFeatures = (dcServerFeatures)compatibilityNumbers[2]; // DANGER: Casting (int) to (enum)
            }
            else
            {
                serverFeatures = dcServerFeatures.Default;
            }

            dcServerFeatures2 serverFeatures2;

            if (compatibilityNumbers.Length >= 5)
            {
                serverFeatures2 = (dcServerFeatures2)compatibilityNumbers[4];  // DANGER: Casting (int) to (enum)
            }
            else
            {
                serverFeatures2 = dcServerFeatures2.None;
            }

            // Below 2500000, no level is read from the array and unsigned plug-ins are allowed.
            if (ServerCompatibilityNumber >= 2500000)
            {
                PlugInVerifyLevel = (AFVerifySignatureLevel)compatibilityNumbers[3]; // DANGER: Casting (int) to (enum)
            }
            else
            {
                PlugInVerifyLevel = AFVerifySignatureLevel.AllowUnsigned;
            }

            // Enable features if server is less than 4.0.0.50 because it wasn't returned in features:
            if (ServerCompatibilityNumber < 2700050)
            {
                serverFeatures |= dcServerFeatures.Transfer | dcServerFeatures.Model | dcServerFeatures.ModelAnalysis | dcServerFeatures.Versioning;
            }

            // Enable features if server is less than 4.1.0.50
            if ((ServerCompatibilityNumber >= 2900000 && ServerCompatibilityNumber < 2900050))
            {
                serverFeatures2 |= dcServerFeatures2.OwnerSecurity;
            }

            if (ServerCompatibilityNumber < 2700050)
            {
                // Disable UOM Case Sensitivity
                serverFeatures &= ~dcServerFeatures.UomCaseSensitive;
            }

            // The fields are assigned only after all adjustments. Once _serverFeatures is not
            // None, Supports stops connecting just to learn the features.
            _serverFeatures = serverFeatures;
            _serverFeatures2 = serverFeatures2;
        }
     
        /// <summary>
        /// Asks the server for its collective status. It creates PISystem.Collective when there is
        /// none locally, updates it when both exist, and removes it when the server reports none.
        /// The lock is held for the whole method, including PISystem.Load.
        /// </summary>
        public void UpdateCollectiveInformation(AFSerialProxy proxy)
        {
            lock (this)
            {
                dcCollective serverCollective = proxy.ReportServerStatus(false, false);
                if (serverCollective != null)
                {
                    if (PISystem.Collective == null)
                    {
                        AFCollective newCollectiveItem = new AFCollective(PISystem, serverCollective);
                        PISystem.UpdateCollective(newCollectiveItem);
                    }
                    else
                    {
                        PISystem.Collective.UpdateData(serverCollective, serverCollective.Header, true, false);
                    }
                }
                else if (PISystem.Collective != null)
                {
                    // The old ID is captured before the collective is cleared, because the removal
                    // notice below needs it after PISystem.Collective is null.
                    Guid oldCollectiveID = PISystem.Collective.ID;
                    PISystem.Collective = null;
                    AFConfigSettings.Save(PISystem, AFChangeInfoAction.Updated, false, true, null);

                    // Make sure connected objects know that we are no longer part of the collective
                    PISystem.AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, AFIdentity.Collective, oldCollectiveID, Guid.Empty, false);
                }

                // Registers the proxy for this thread during PISystem.Load, so GetSerialProxy
                // calls made by Load on this thread reuse it instead of waiting for another proxy.
                // The finally block removes it even if Load throws.
                AddCachedProxy(proxy);
                try
                {
                    PISystem.Load();
                }
                finally
                {
                    RemoveCachedProxy();
                }
            }
        }

        /// <summary>
        /// Creates the pool again when it is null after Dispose, and clears IsDisposed along with
        /// it.
        /// </summary>
        AFProxyPool<AFSerialProxy> SerialPool
        {
            get
            {
                if (_serialPool == null)
                {
                    IsDisposed = false;
                    _serialPool = new AFProxyPool<AFSerialProxy>(this);
                }
                return _serialPool;
            }
        }

        AFProxyPool<AFStreamedProxy> StreamedPool
        {
            get
            {
                if (_streamedPool == null)
                {
                    IsDisposed = false;
                    _streamedPool = new AFProxyPool<AFStreamedProxy>(this);
                }
                return _streamedPool;
            }
        }

        /// <summary>
        /// Connects through the proxy the caller already holds, rather than the property's Connect,
        /// which would take another serial proxy from the manager.
        /// </summary>
        internal int GetServerCompatibilityNumber(AFProxy proxy)
        {
            if (_serverCompatibilityNumber == 0)
            {
                proxy.AutoConnect();
            }
            return _serverCompatibilityNumber;
        }

        internal int GetDatabaseCompatibilityNumber(AFProxy proxy)
        {
            if (_databaseCompatibilityNumber == 0)
            {
                proxy.AutoConnect();
            }
            return _databaseCompatibilityNumber;
        }

        /// <summary>
        /// When throwOnError is true this always throws. The message is more specific when asking
        /// for legacy Notification on a server that has NotificationRule, or the other way round.
        /// Those checks call Supports, which may connect if the feature bits are still None.
        /// </summary>
        bool ReturnFeatureNotSupported(PISystemFeatures feature, bool throwOnError)
        {
            if (throwOnError)
            {
                string resource = Resources.ERR_FEATURE_NOT_SUPPORTED;

                // Add to this if we think we need more information in the error message as to why this feature is not supported.
                if (feature == PISystemFeatures.Notification && Supports(PISystemFeatures.NotificationRule))
                {
                    resource = Resources.ERR_LEGACY_NOTIFICATION_FEATURE_NOT_SUPPORTED;
                }
                else if (feature == PISystemFeatures.NotificationRule && Supports(PISystemFeatures.Notification))
                {
                    resource = Resources.ERR_NOTIFICATIONRULE_FEATURE_NOT_SUPPORTED;
                }

                throw new NotSupportedException(AFSupport.FormatString(resource, PISystem.ServerVersion, PISystem.Name, feature));
            }
            return false;
        }

        internal bool CheckFeatureSupported(AFProxy proxy, PISystemFeatures feature, bool throwOnError = true)
        {
            return Supports(proxy, feature) || ReturnFeatureNotSupported(feature, throwOnError);
        }

        /// <summary>
        /// Same rule as Supports(feature), but it auto-connects the caller's proxy. If the bits are
        /// still None after that, every flag-based feature reads as unsupported.
        /// </summary>
        internal bool Supports(AFProxy proxy, PISystemFeatures feature)
        {
            if (_serverFeatures == dcServerFeatures.None)
            {
                proxy.AutoConnect();
            }
            return IsFeatureSupported(feature);
        }

        /// <summary>
        /// Keyed by managed thread ID, and a second call on the same thread overwrites the entry.
        /// The dictionary is created once and never set back to null; the caller holds the lock.
        /// </summary>
        void AddCachedProxy(AFSerialProxy proxy)
        {
            if (_cachedSerialProxyList == null)
            {
                _cachedSerialProxyList = new Dictionary<int, AFSerialProxy>();
            }

            int NetThreadID = Thread.CurrentThread.ManagedThreadId;
            _cachedSerialProxyList[NetThreadID] = proxy;
        }

        void RemoveCachedProxy()
        {
            if (_cachedSerialProxyList != null)
            {
                int NetThreadID = Thread.CurrentThread.ManagedThreadId;
                _cachedSerialProxyList.Remove(NetThreadID);
            }
        }

        /// <summary>
        /// Opens the event queue before auto-connecting and raises the queued events afterwards in
        /// the finally block, so events gathered during the connect are raised even if it throws.
        /// </summary>
        void ConnectInternal(AFProxy proxy)
        {
            bool routeEvents = PISystem.EventQueue.InitEventItems();
            try
            {
                // AFProxy.Connect() will raise AFSDK exceptions and will raise notifications before it returns.
                proxy.AutoConnect();
                if (!_isConnected)
                {
                    // ensure that AFSerialProxy has connected, which has the same behavior as the Connect that prompts the user
                    SetIsConnected(true);
                    // Reads the field rather than the property, because a zero value through the
                    // property would call Connect again. For example, 2900049 keeps pooled proxies
                    // and 2900050 turns shared mode on.
                    _isUsingSharedProxies = (_serverCompatibilityNumber >= 2900050);
                }
            }
            finally
            {
                PISystem.EventQueue.RaiseEventItems(routeEvents);
            }
        }

        /// <summary>
        /// Returns true, without marking the manager connected, when the proxy's Connect reports
        /// that another attempt is needed; otherwise it marks the manager connected as in the
        /// simpler overload and returns false.
        /// </summary>
        bool ConnectInternal(AFProxy proxy, AFCollectiveMember member, bool userSpecified, bool updatePreference, int numRetries, IWin32Window owner, AFConnectionPreference preference)
        {
            bool routeEvents = PISystem.EventQueue.InitEventItems();
            try
            {
                // AFProxy.Connect() will raise AFSDK exceptions and will raise notifications before it returns.
                if (proxy.Connect(member, userSpecified, updatePreference, numRetries, owner, preference))
                {
                    return true;    // try again
                }

                if (!_isConnected)
                {
                    // ensure that AFSerialProxy has connected, which has the same behavior as the Connect that prompts the user
                    SetIsConnected(true);
                    _isUsingSharedProxies = (_serverCompatibilityNumber >= 2900050);
                }
                return false;
            }
            finally
            {
                PISystem.EventQueue.RaiseEventItems(routeEvents);
            }
        }

        // - DOI code should manually Dispose the proxy after use (in a using or similar)
        // - Only one thread at any given time can execute in the critical section (lock (this) {}). 
        //   - This includes Waiting, so a waiting thread should be able to wake up with the ability the acquire the proxy it was waiting for.
        AFSerialProxy GetSerialProxyInternal()
        {
            lock (this)
            {
                AFSerialProxy proxy = null;
                while (!TryGetProxyInternal(SerialPool, _sharedSerialProxy, out proxy))
                {
                    Monitor.Wait(this);
                }

                // The call count is raised before the proxy leaves the lock. This is what
                // TryGetProxyInternal compares against the parallel-call limit for a shared proxy.
                proxy.IncrementCallCount();
                return proxy;
            }
        }

        // - DOI code should manually Dispose the proxy after use (in a using or similar)
        // - Only one thread at any given time can execute in the critical section (lock (this) {}). 
        //   - This includes Waiting, so a waiting thread should be able to wake up with the ability the acquire the proxy it was waiting for.
        AFStreamedProxy GetStreamedProxyInternal()
        {
            lock (this)
            {
                AFStreamedProxy proxy = null;
                while (!TryGetProxyInternal(StreamedPool, _sharedStreamedProxy, out proxy))
                {
                    Monitor.Wait(this);
                }

                proxy.IncrementCallCount();
                return proxy;
            }
        }

        /// <summary>
        /// A shared proxy, when set, is the only source and the pool is not used. With a limit of
        /// 4, a proxy at count 4 is still handed out (4 &gt; 4 is false) but at count 5 the caller
        /// waits.
        /// </summary>
        static bool TryGetProxyInternal<T>(AFProxyPool<T> pool, T sharedProxy, out T proxy) where T : AFProxy
        {
            if (sharedProxy != null)
            {
                if (sharedProxy.CurrentCallCount > AFGlobalSettings.PISystemProxyMaxParallelCalls)
                {
                    proxy = null;
                    return false;
                }

                proxy = sharedProxy;
                return true;
            }

            return pool.TryGetProxy(out proxy);
        }

        /// <summary>
        /// The shared proxy is never put into the pool here; only UnprotectedDisconnect returns it
        /// to its pool.
        /// </summary>
        static bool TryReturnProxyInternal<T>(AFProxyPool<T> pool, T sharedProxy, T proxy) where T : AFProxy
        {
            return (proxy == sharedProxy || pool.ReturnProxy(proxy));
        }

        /// <summary>
        /// Flag-based members test bits in one of the two feature sets. AdminFunctionality can be
        /// read here but is never set by Enable or Disable. UserRequestedAnnotations comes from the
        /// compatibility number through the property, which may connect while it is zero. None and
        /// members not listed return false.
        /// </summary>
        bool IsFeatureSupported(PISystemFeatures feature)
        {
            switch (feature)
            {
                case PISystemFeatures.None:
                    break;

                case PISystemFeatures.Analysis:
                case PISystemFeatures.Notification:
                case PISystemFeatures.NotificationTemplate:
                case PISystemFeatures.EventFrame:
                case PISystemFeatures.HighAvailability:
                case PISystemFeatures.FindElementsByAttribute:
                case PISystemFeatures.ExternallyLinkedTable:
                case PISystemFeatures.ExternallyLinkedTableWithSecurity:
                case PISystemFeatures.ExternallyLinkedTableWithNonImpersonatedUser:
                case PISystemFeatures.CollectiveMembersUseCertificates:
                case PISystemFeatures.EndTimeSearch:
                case PISystemFeatures.TableTimeColumn:
                case PISystemFeatures.NoSandbox:
                case PISystemFeatures.EnablePropagationOfTargetDeletion:
                case PISystemFeatures.TableConnection:
                case PISystemFeatures.TableParameters:
                case PISystemFeatures.InProgressSearch:
                case PISystemFeatures.EFAttributeValueCapture:
                case PISystemFeatures.SecurityIdentity:
                case PISystemFeatures.HiddenAndExcludedAttributes:
                case PISystemFeatures.Transfer:
                case PISystemFeatures.Model:
                case PISystemFeatures.ModelAnalysis:
                case PISystemFeatures.Versioning:
                case PISystemFeatures.UomCaseSensitive:
                case PISystemFeatures.QuerySearch:
                case PISystemFeatures.EventFrameAcknowledgement:
                case PISystemFeatures.NotificationRule:
                case PISystemFeatures.AttributeTrait:
                case PISystemFeatures.QuerySearchAnalysis:
                    return (_serverFeatures & (dcServerFeatures)feature) != 0; // DANGER: Casting (enum) to (int)

                case PISystemFeatures.ModifyAttributeDescription:
                    return (_serverFeatures2 & dcServerFeatures2.ModifyAttributeDescription) != 0;

                case PISystemFeatures.UomGroup:
                    return (_serverFeatures2 & dcServerFeatures2.UOMGroup) != 0;

                case PISystemFeatures.QuerySearchAttribute:
                    return (_serverFeatures2 & dcServerFeatures2.QuerySearchAttribute) != 0;

                case PISystemFeatures.QuerySearchValueByPath:
                    return (_serverFeatures2 & dcServerFeatures2.QuerySearchValueByPath) != 0;

                case PISystemFeatures.BaseTemplateOnly:
                    return (_serverFeatures2 & dcServerFeatures2.BaseTemplateOnly) != 0;

                case PISystemFeatures.OwnerSecurity:
                    return ((_serverFeatures2 & dcServerFeatures2.OwnerSecurity) != 0);

                case PISystemFeatures.AdminFunctionality:
                    return ((_serverFeatures2 & dcServerFeatures2.AdminFunctionality) != 0);

                case PISystemFeatures.UserRequestedAnnotations:
                    // The level from which AFBaseElement.GetAnnotations asks the server.
                    return ServerCompatibilityNumber >= 2800000;
            }

            return false;
        }
        #endregion

        #region Members

        public const int DefaultNumRetries = 2;

        // General connection fields
        int _serverCompatibilityNumber;
        /// <summary>
        /// Zero means not yet known for both compatibility numbers. This is what makes the property
        /// getters connect, and what makes the Get...CompatibilityNumber methods auto-connect the
        /// proxy they are given.
        /// </summary>
        int _databaseCompatibilityNumber;

        /// <summary>
        /// None means the feature bits have not been loaded, which makes both Supports overloads
        /// connect first and makes EnableFeature ignore its calls.
        /// </summary>
        dcServerFeatures _serverFeatures;
        dcServerFeatures2 _serverFeatures2;
        /// <summary>
        /// Read and written under the lock, except that IsConnected gives up after its 100 ms wait.
        /// </summary>
        bool _isConnected;
        /// <summary>
        /// Tracks whether this system has been added to the PISystems cache, so adding and removing
        /// happen once per change.
        /// </summary>
        bool _isInCache;
        /// <summary>
        /// Decided on each transition to connected from the server compatibility number; it makes
        /// the next proxy handed out become the shared one.
        /// </summary>
        bool _isUsingSharedProxies;

        /// <summary>
        /// Non-null only in shared mode after a proxy has been handed out; UnprotectedDisconnect
        /// sets both back to null.
        /// </summary>
        AFSerialProxy _sharedSerialProxy;
        AFStreamedProxy _sharedStreamedProxy;

        /// <summary>
        /// Null after Dispose; reach them through SerialPool and StreamedPool, which rebuild them.
        /// </summary>
        AFProxyPool<AFSerialProxy> _serialPool;
        AFProxyPool<AFStreamedProxy> _streamedPool;

        // used to control CheckInfo and Load behavior
        Dictionary<int, AFSerialProxy> _cachedSerialProxyList;
        #endregion
    }
}
