using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Principal;

using OSIsoft.AF;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;
using OSIsoft.AF.UI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Analysis;
using OSIsoft.PI.Configuration;
using OSIsoft.AF.Notification;

using afs = OSIsoft.AF.Support;
using System.Runtime.Serialization;

namespace OSIsoft.AF.PI
{
    #region PIServer
    /// <summary>
    /// Represents a PI Server.
    /// </summary>
    [Serializable]
    public sealed partial class PIServer : AFObject, IAFNamedObject, IAFTimeSource, IAFChangedEvent, ISerializable, IPIPersist, IComparable<PIServer>, IEquatable<PIServer>, OSIsoft.AF.Data.IBulkAnnotationSource
    #endregion
    {
        #region Fields

        private const int FailedPIServerTimeout = 60;
        internal const int DefaultConnectionPort = 5450;

        private PIServerError _serverError;
        private PIServerError _primaryError;
        private ClientChannel _channel;
        private OSIsoft.PI.Net.Server _server;
        private PIBuffer _piBuffer;
        private PIConnectionInfo _connectionInfo;
        private string _uniqueID;
        private string _host;
        private TimeSpan _connectionTimeout;
        private TimeSpan _operationTimeout;
        private string _serverVersion;
        private AFTimeZone _serverTimeZone;
        private Dictionary<string, StreamAttributeIdentifier> _pointAttributes;
        private Dictionary<string, string> _pointAttrNamesToDescriptions;
        private List<string> _pointAttributeNames;
        private Dictionary<string, string> _identityPropNamesToDescriptions;
        private Dictionary<string, string> _identityMappingPropNamesToDescriptions;
        private PointCache _pointCache;
        private bool _isPointCacheInitializing;
        private Dictionary<Unsubscriber, System.WeakReference<IObserver<ServerPointChanges>>> _pointChangesObservers;
        private bool _isPointChangesInProgress;
        private PIPointClasses _piPointClasses;
        private PIStateSets _piStateSets;
        private bool? _supportsBulkRPC;
        private bool? _supportsBulkRPCSummaries;
        private bool? _supportsParallelRPC;
        private bool? _supportsFuture;
        private bool[] _serverFeatures;
        private readonly EventFactoryWithoutPostProcessing _eventFactoryWithoutPostProcessing;

        internal object SyncObject = new object();
        private int _port = DefaultConnectionPort;
        private TimeSpan _serverTimeBias = TimeSpan.Zero;
        private AFTime _serverTimeExpiration = AFTime.MinValue;
        private AFTime _serverTimeNextUpdate = AFTime.MinValue;
        private AFTime _serverTimeZoneNextUpdate = AFTime.MinValue;

        #endregion

        #region Construction

        internal PIServer(IPIServerProvider serverProvider, System.Guid id, string uniqueID, string name, ConnectionEntity connectionEntity, RoleEntity roleEntity = null) : base(id)
        {
            ServerProvider = serverProvider;
            this.StorageForName = AFName.CreateWithValidation<PIServer>(this, name);
            _connectionInfo = new PIConnectionInfo(this);
            this.EventQueue = new AFEventQueue();
            this.AliasNameList = new AFAliasList(this);
            _eventFactoryWithoutPostProcessing = new EventFactoryWithoutPostProcessing(this);

            this.ParentPIServersCollection = serverProvider as PIServersGlobal;

            Update(uniqueID, null, connectionEntity, roleEntity);

            _taskFactoryForPIDataAccess = CreateTaskFactoryForPIDataAccess(out _scheduler);
        }

        internal void Update(string uniqueID, string name, ConnectionEntity connectionEntity, RoleEntity roleEntity, bool inLoad = false)
        {
            _uniqueID = uniqueID;
            if (!String.IsNullOrEmpty(name) && this.MyName != name)
            {
                // Only a case-insensitive name difference counts as a clash. Another server
                // already loaded under the target name is unloaded first so the collection does
                // not hold two servers with the same name.
                if (ParentPIServersCollection != null && !String.Equals(this.MyName, name, StringComparison.OrdinalIgnoreCase)) // e.g. colliding load of same server under different name
                {
                    PIServer clashingServer = ParentPIServersCollection[name];
                    if (clashingServer != null)
                    {
                        ParentPIServersCollection.RemoveItem(clashingServer, raiseEvents: true);
                    }
                }
                SetMyName(name, true, false, true);

                AddChangedEvent(AFChangeAction.Change);
            }
            ConnectionKey = connectionEntity.Name;
            _host = connectionEntity.ServerPath;
            _port = connectionEntity.ServerPort;

            if (connectionEntity.Binding != null)
            {
                _connectionTimeout = connectionEntity.Binding.OpenTimeout;
                _operationTimeout = connectionEntity.Binding.OperationTimeout;
            }
            // Role data goes to the collective when one exists. A standalone server takes it
            // directly.
            if (Collective == null)
            {
                UpdateRole(roleEntity);
            }
            else
            {
                Collective.Update(connectionEntity, inLoad);
            }
        }

        /// <summary>
        /// Update from the server's role contained in the role entity.
        /// </summary>
        private void UpdateRole(RoleEntity roleEntity)
        {
            if (roleEntity != null)
            {
                // The role's host and port only fill in when the connection entity gave no server
                // path, so an explicit path wins.
                if (string.IsNullOrEmpty(_host))
                {
                    _host = roleEntity.Host.Path;
                    _port = roleEntity.Host.Port;
                }

                // A version of "0.0" is ignored, so an earlier real version is not overwritten.
                if (roleEntity.Version != null && !String.Equals(roleEntity.Version.ToString(), "0.0", StringComparison.OrdinalIgnoreCase))
                {
                    _serverVersion = roleEntity.Version.ToString();
                }
            }
        }

        /// <summary>
        /// Update from the server's role contained in the client channel.
        /// </summary>
        internal void UpdateRoleConnected(ClientChannel channel)
        {
            RoleEntity serverRole = channel.CurrentRole;
            if (serverRole != null)
            {
                UpdateRole(serverRole);
                if (Collective != null)
                {
                    Collective.UpdateRoleConnected(channel);
                }
            }
        }

        public static bool TryConvertToServerID(string key, out Guid serverId)
        {
            // A key is accepted as a GUID, or as a 64-bit integer mapped to a GUID. If neither
            // parses, the method returns false and serverId holds a new random GUID rather than
            // Guid.Empty.
            if (Guid.TryParse(key, out serverId))
                return true;

            long serverIdLong;
            if (AFObject.TryConvertToInt64(key, out serverIdLong))
            {
                serverId = dcServerCommon.Long2Guid(Guid.Empty, serverIdLong);
                return true;
            }

            serverId = Guid.NewGuid();
            return false;
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Finds a PIServer whose name or alias match the specified name.
        /// </summary>
        public static PIServer FindPIServer(string name)
        {
            return FindPIServer((PISystem)null, name);
        }

        /// <summary>
        /// Finds a PIServer in the supplied PISystem whose name or alias match the specified name.
        /// </summary>
        public static PIServer FindPIServer(PISystem system, string name)
        {
            // A null system falls back to the default provider. The provider's indexer decides
            // what happens for a name that is not found.
            return (system?.SystemProvider ?? PISystemProvider.Default).PIServerProvider[name];
        }

        /// <summary>
        /// Finds a PIServer whose ID matches the specified id.
        /// </summary>
        public static PIServer FindPIServer(Guid id)
        {
            return FindPIServer((PISystem)null, id);
        }

        /// <summary>
        /// Finds a PIServer in the supplied PISystem whose ID matches the specified id.
        /// </summary>
        public static PIServer FindPIServer(PISystem system, Guid id)
        {
            return (system?.SystemProvider ?? PISystemProvider.Default).PIServerProvider[id];
        }

        #endregion

        #region Object Identity

        /// <summary>Gets the unique identifier which represents the specific instance of the object.</summary>
        public override string UniqueID
        {
            get
            {
                return _uniqueID;
            }
        }

        #endregion

        #region Properties

        #region IAFNamedObject Members

        /// <summary>Gets or sets the name of the object.</summary>
        /// <exception cref="System.ArgumentNullException">Attempt to set Name to null reference.</exception>
        /// <exception cref="OSIsoft.AF.AFValidationException">Name property value failed validation.</exception>
        public String Name
        {
            [DebuggerStepThrough]
            get { return this.MyName; }
            [DebuggerStepThrough]
            set { this.MyName = value; }
        }

        /// <summary>Gets or sets the name of the object.
        /// If name contains leading or trailing spaces, they are trimmed automatically.</summary>
        /// <exception cref="AFValidationException">value is not valid for Name property.</exception>
        internal override string MyName
        {
            get
            {
                return base.MyName;
            }
            set
            {
                value = AFSupport.TrimString(value);
                if (this.MyName != value)
                {
                    bool oldEventItems = false;
                    try
                    {
                        lock (SyncObject)
                        {
                            oldEventItems = InitEventItems();

                            String host = null;
                            // A local-host address given as the name is replaced by the machine
                            // name, and the original address is kept as an alias, added at the end
                            // of this block.
                            if (AFSupport.IsLocalHostAddress(value))
                            {
                                host = value;
                                value = System.Environment.MachineName;
                            }

                            ConnectionEntity connectionEntity = PIServersGlobal.GetConnection(ConnectionKey);
                            IList<String> aliasNames = null;
                            if (connectionEntity != null)
                            {
                                String tempConnectionKey = null;

                                try
                                {
                                    // If server is default and is renamed, a new default must be found
                                    bool defaultRenamed = ParentPIServersCollection != null && (Equals(ParentPIServersCollection.DefaultPIServer) || ParentPIServersCollection.Count == 1);
                                    if (defaultRenamed)
                                    {
                                        // The directory's default must point at some other
                                        // connection while this server's entry is removed and
                                        // added again under the new name.
                                        PIServer newDefault = ParentPIServersCollection.FindNewDefaultPIServer(this);
                                        if (newDefault != null && !Equals(newDefault))
                                        {
                                            PIServersGlobal.PIDirectoryProvider.DefaultServer = newDefault.Name;
                                        }
                                        else
                                        {
                                            // When no other server can serve as default, a
                                            // temporary connection holds the default role. The
                                            // finally block removes it whether or not the rename
                                            // succeeds.
                                            tempConnectionKey = System.Guid.NewGuid().ToString();
                                            ConnectionEntity newCE = new ConnectionEntity();
                                            newCE.Name = tempConnectionKey;
                                            newCE.ServerPath = tempConnectionKey;

                                            PIServersGlobal.PIDirectoryProvider.AddConnection(newCE);
                                            PIServersGlobal.PIDirectoryProvider.DefaultServer = tempConnectionKey;
                                        }
                                    }

                                    aliasNames = this.AliasNames;
                                    // The connection entry is keyed by name, so it is removed
                                    // under the old name and added again under the new one.
                                    PIServersGlobal.PIDirectoryProvider.RemoveConnection(connectionEntity.Name);
                                    connectionEntity.Name = value;
                                    // The host path follows the name only when no separate host is
                                    // stored. Otherwise the entry keeps pointing at the real host.
                                    if (String.IsNullOrEmpty(_host))
                                    {
                                        connectionEntity.ServerPath = value;
                                    }
                                    PIServersGlobal.PIDirectoryProvider.AddConnection(connectionEntity);

                                    if (defaultRenamed)
                                    {
                                        PIServersGlobal.PIDirectoryProvider.DefaultServer = value;
                                    }
                                }
                                finally
                                {
                                    if (!String.IsNullOrEmpty(tempConnectionKey))
                                    {
                                        PIServersGlobal.PIDirectoryProvider.RemoveConnection(tempConnectionKey);
                                    }
                                }
                            }

                            // Each alias is written again against the new name as its server path.
                            // This reuses the connection entity object, so its Name ends as the
                            // last alias.
                            if (aliasNames != null && aliasNames.Count > 0)
                            {
                                foreach (String aliasName in aliasNames)
                                {
                                    connectionEntity.Name = aliasName;
                                    connectionEntity.ServerPath = value;

                                    PIServersGlobal.PIDirectoryProvider.AddAlias(connectionEntity);
                                }
                            }

                            this.ConnectionKey = value;

                            base.MyName = value;

                            // Name is already trimmed of whitespace
                            if (!String.IsNullOrEmpty(host))
                            {
                                this.AliasNameList.Add(host);
                            }
                        }

                        AddChangedEvent(AFChangeAction.Change);
                    }
                    catch (Exception ex)
                    {
                        // ConvertAndThrowException is expected to throw. The throw after it makes
                        // the compiler treat this path as one that does not return normally.
                        PIException.ConvertAndThrowException(this, ex, null); throw;
                    }
                    finally
                    {
                        // Queued change events are raised after the lock is released, including
                        // when the rename fails.
                        RaiseEventItems(oldEventItems);
                    }
                }
            }
        }

        #endregion

        /// <summary>Gets or sets the server description.</summary>
        /// <exception cref="System.ArgumentNullException">Attempt to set Description to null reference.</exception>
        /// <exception cref="OSIsoft.AF.AFValidationException">Description property value failed validation.</exception>
        public String Description
        {
            [DebuggerStepThrough]
            get
            {
                if (!IsConnectedToServer) { return Properties.Resources.MSG_NOT_CONNECTED; }

                if (Collective != null)
                {
                    return NonNullString(Collective.Description);
                }
                else
                {
                    return NonNullString(Server.ServerInfo.Description);
                }
            }
            set
            {
                // The getter returns a resource message when not connected, so comparing against
                // it may reach the setter with a stale value, and the setter then talks to the
                // server.
                if (this.Description != value)
                {
                    try
                    {
                        if (Collective != null)
                        {
                            Collective.Description = value;
                        }
                        else
                        {
                            // Validation applies only to a standalone server. A collective handles
                            // its own description.
                            ValidateDescription(value);
                            Server.SetDescription(value);
                        }

                        AddChangedEvent(AFChangeAction.Change);
                    }
                    catch (Exception ex)
                    {
                        PIException.ConvertAndThrowException(this, ex, null);
                    }
                }
            }
        }

        /// <summary>Gets the PI Server version.</summary>
        public string ServerVersion
        {
            get
            {
                if (Collective != null && Collective.CurrentMember != null)
                {
                    return Collective.CurrentMember.ServerVersion;
                }
                return NonNullString(_serverVersion);
            }
        }

        /// <summary>Gets the PI user name that was used when the connection was made.</summary>
        /// <example>COMPUTER_NAME\username</example>
        public string CurrentUserName
        {
            get
            {
                lock (SyncObject)
                {
                    if (!IsConnectedToServer)
                        return Properties.Resources.MSG_NOT_CONNECTED;

                    return NonNullString(_channel.Principal);
                }
            }
        }

        /// <summary>Gets a text string identifying that the current PI user's authentication information.</summary>
        public string CurrentUserIdentityString
        {
            get
            {
                lock (SyncObject)
                {
                    if (!IsConnectedToServer) { return Properties.Resources.MSG_NOT_CONNECTED; }

                    if (!string.IsNullOrEmpty(_channel.Principal))
                        return AFSupport.FormatString(Properties.Resources.FMT_PICurrentUserName, _channel.Principal, _channel.Identity);

                    return NonNullString(_channel.Identity);
                }
            }
        }

        /// <summary>
        /// Gets the mapping result (identities) that the current PI user identifies for AF.
        /// </summary>
        /// <exception cref="OSIsoft.AF.PI.PIException">There was an error retrieving the user information.</exception>
        public IList<PIIdentity> CurrentUserIdentities
        {
            get
            {
                // Returns null when not connected, but an empty list when connected with no
                // identity.
                if (!IsConnectedToServer)
                    return null;

                List<PIIdentity> identities = new List<PIIdentity>();

                if (!String.IsNullOrEmpty(_channel.Identity))
                {
                    // Identity holds names separated by '|'. Names with no matching PIIdentity on
                    // this server are skipped silently.
                    string[] idents = _channel.Identity.Split(new char[] { '|' });
                    foreach (string identName in idents)
                    {
                        PIIdentity id = this.Identities[identName];
                        if (id != null)
                            identities.Add(id);
                    }
                }
                return identities;
            }
        }

        /// <summary>Gets information about how and when this PIServer connected.</summary>
        public PIConnectionInfo ConnectionInfo
        {
            [DebuggerStepThrough]
            get { return _connectionInfo; }
        }

        public PICollective Collective { get; internal set; }

        #region IAFTimeSource Members

        /// <summary>
        /// Gets the current time at the PI Server.
        /// </summary>
        public AFTime ServerTime
        {
            get
            {
                if (!IsConnectedToServer)
                    return AFTime.MinValue;

                AFTime time = AFTime.Now;
                // Past the expiration (10 minutes after the last query), the stored bias is
                // discarded and the remote time is returned as is, with a fresh bias taken from
                // it.
                if (time > _serverTimeExpiration)
                {
                    // The old estimate is stale. Calculate a new estimate and base offset to UTC.
                    AFTime serverTime = this.RemoteGetTime();
                    // The bias is the server's UTC time minus this machine's UTC time. Later reads
                    // add it to the local clock instead of querying the server.
                    _serverTimeBias = serverTime.UtcTime - DateTime.UtcNow;
                    _serverTimeExpiration = (AFTime)time.UtcTime.AddMinutes(10);
                    // The next refresh is due after 2 minutes and the estimate goes stale after
                    // 10. A read between those points refines the bias without discarding it.
                    _serverTimeNextUpdate = (AFTime)time.UtcTime.AddMinutes(2);
                    return serverTime;
                }
                if (time > _serverTimeNextUpdate)
                {
                    // Make a new UTC estimate and average this estimate with the previous one.
                    AFTime serverTime = this.RemoteGetTime();
                    TimeSpan delta = serverTime.UtcTime - DateTime.UtcNow;
                    // A fresh sample more than FailedPIServerTimeout (60) seconds away from the
                    // running bias replaces it outright, so a clock jump on either side is not
                    // smoothed over many refreshes.
                    if (Math.Abs(delta.TotalSeconds - _serverTimeBias.TotalSeconds) > PIServer.FailedPIServerTimeout)
                    {
                        _serverTimeBias = delta;
                    }
                    else
                    {
                        // weight the previous estimate by four
                        _serverTimeBias = new TimeSpan((delta.Ticks + 4 * _serverTimeBias.Ticks) / 5);
                    }
                    _serverTimeExpiration = (AFTime)time.UtcTime.AddMinutes(10);
                    _serverTimeNextUpdate = (AFTime)time.UtcTime.AddMinutes(2);
                    // The returned value comes from the local clock plus the blended bias, not
                    // from the raw server sample, so successive reads stay smooth.
                    return new AFTime(time.UtcTime.Add(_serverTimeBias));
                }

                // Estimate the server time to be local time on this machine + bias from the last query to the real time server.
                return (_serverTimeBias == TimeSpan.Zero) ? time : new AFTime(time.UtcTime.Add(_serverTimeBias));
            }
        }

        /// <summary>Gets the AFTimeZone for the Server Time.</summary>
        ///	<returns>The AFTimeZone for the Server Time.</returns>
        public AFTimeZone ServerTimeZone
        {
            get
            {
                if (!IsConnectedToServer)
                    return AFTimeZone.UtcTimeZone;

                AFTime time = AFTime.Now;
                // The time zone is cached for 10 minutes. DisconnectInternal clears the
                // next-update time so the first read after reconnecting queries again.
                if (time > _serverTimeZoneNextUpdate)
                {
                    // The old estimate is stale. Calculate a new estimate and base offset to UTC.
                    _serverTimeZone = this.RemoteGetTimeZone();
                    _serverTimeZoneNextUpdate = (AFTime)time.UtcTime.AddMinutes(10);
                }
                return _serverTimeZone;
            }
        }
        #endregion

        /// <summary>Gets the list of alias names of this PIServer.</summary>
        public IList<string> AliasNames
        {
            [DebuggerStepThrough]
            get { return this.AliasNameList; }
        }

        /// <summary>Gets the collection of PI point classes defined in the PI SDK</summary>
        public PIPointClasses PointClasses
        {
            get
            {
                // Double-checked creation: a spare instance may be built by a racing thread, but
                // only the first one stored is ever returned.
                if (_piPointClasses == null)
                {
                    PIPointClasses pointClasses = new PIPointClasses(this);
                    lock (SyncObject)
                    {
                        if (_piPointClasses == null)
                            _piPointClasses = pointClasses;
                    }
                }
                return _piPointClasses;
            }
        }

        /// <summary>Gets the collection of StateSets defined in the PI SDK</summary>
        public PIStateSets StateSets
        {
            get
            {
                if (_piStateSets == null)
                {
                    PIStateSets stateSets = new PIStateSets(this);
                    lock (SyncObject)
                    {
                        if (_piStateSets == null)
                            _piStateSets = stateSets;
                    }
                }
                return _piStateSets;
            }
        }

        /// <summary>Gets the collection of PI identities defined on this server.</summary>
        public PIIdentities Identities
        {
            get
            {
                // These collections are held through weak references, so they can be collected
                // when unused and are rebuilt on the next access. The check is repeated under the
                // lock.
                PIIdentities identities = AFWeakReference<PIIdentities>.GetTarget(_piIdentities, true);
                if (identities == null)
                {
                    PIIdentities newIdentities = new PIIdentities(this);
                    lock (SyncObject)
                    {
                        identities = AFWeakReference<PIIdentities>.GetTarget(_piIdentities);
                        if (identities == null)
                        {
                            identities = newIdentities;
                            _piIdentities = new AFWeakReference<PIIdentities>(identities, true);
                        }
                    }
                }
                return identities;
            }
        }

        internal bool AreIdentitiesLoaded
        {
            get
            {
                // Reports false when the collection was never created or has already been
                // collected, without forcing it to load.
                return AFWeakReference<PIIdentities>.GetTarget(_piIdentities)?.IsLoaded ?? false;
            }
        }

        /// <summary>Gets the collection of PI identity mappings defined on this server.</summary>
        public PIIdentityMappings IdentityMappings
        {
            get
            {
                PIIdentityMappings identityMappings = AFWeakReference<PIIdentityMappings>.GetTarget(_piIdentityMappings, true);
                if (identityMappings == null)
                {
                    PIIdentityMappings newIdentityMappings = new PIIdentityMappings(this);
                    lock (SyncObject)
                    {
                        identityMappings = AFWeakReference<PIIdentityMappings>.GetTarget(_piIdentityMappings);
                        if (identityMappings == null)
                        {
                            identityMappings = newIdentityMappings;
                            _piIdentityMappings = new AFWeakReference<PIIdentityMappings>(identityMappings, true);
                        }
                    }
                }
                return identityMappings;
            }
        }

        internal bool AreIdentityMappingsLoaded
        {
            get
            {
                return AFWeakReference<PIIdentityMappings>.GetTarget(_piIdentityMappings)?.IsLoaded ?? false;
            }
        }

        /// <summary>Gets the collection of PI database securities defined on this server.</summary>
        public PIDatabaseSecurities DatabaseSecurities
        {
            get
            {
                PIDatabaseSecurities databaseSecurities = AFWeakReference<PIDatabaseSecurities>.GetTarget(_piDatabaseSecurities, true);
                if (databaseSecurities == null)
                {
                    PIDatabaseSecurities newDatabaseSecurities = new PIDatabaseSecurities(this);
                    lock (SyncObject)
                    {
                        databaseSecurities = AFWeakReference<PIDatabaseSecurities>.GetTarget(_piDatabaseSecurities);
                        if (databaseSecurities == null)
                        {
                            databaseSecurities = newDatabaseSecurities;
                            _piDatabaseSecurities = new AFWeakReference<PIDatabaseSecurities>(databaseSecurities, true);
                        }
                    }
                }
                return databaseSecurities;
            }
        }

        /// <summary>Gets the collection of PI PointSources defined in the PI SDK</summary>
        public PIPointSources PointSources
        {
            get
            {
                PIPointSources pointSources = AFWeakReference<PIPointSources>.GetTarget(_piPointSources, true);
                if (pointSources == null)
                {
                    PIPointSources temp = new PIPointSources(this);
                    lock (SyncObject)
                    {
                        pointSources = AFWeakReference<PIPointSources>.GetTarget(_piPointSources);
                        if (pointSources == null)
                        {
                            pointSources = temp;
                            _piPointSources = new AFWeakReference<PIPointSources>(pointSources, true);
                        }
                    }
                }
                return pointSources;
            }
        }

        #endregion

        #region Public

        #region Methods

        #region Features

        // min version by feature:
        private readonly Version MIN_PARALLEL_RPC = new Version(3, 4, 380, 0);
        private readonly Version MIN_BULK_RPC_VERSION = new Version(3, 4, 390, 16);
        private readonly Version MIN_BULK_RPC_VERSION_SUMMARIES = new Version(3, 4, 390, 19);
        private readonly Version MIN_FUTURE_VERSION = new Version(3, 4, 395, 0);

        /// <summary>Determines whether this server supports the specified PIServerFeature.</summary>
        /// <returns>true if supports; otherwise, false.</returns>
        public bool Supports(PIServerFeature feature)
        {
            // Feature values of zero or below are rejected before any server call is made.
            if (feature <= 0)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_PIServerFeature_Unspecified));
            }

            if (_serverFeatures == null)
            {
                // The feature table is fetched outside the lock and published only if no other
                // thread stored one first, so the remote call never runs while SyncObject is held.
                var serverFeatures = RemoteSupports();

                lock (SyncObject)
                {
                    if (_serverFeatures == null)
                        _serverFeatures = serverFeatures;
                }
            }
            // Features newer than the server's table throw instead of reporting false.
            if ((int)feature >= _serverFeatures.Length)
            {
                throw new NotSupportedException("feature");
            }

            return _serverFeatures[(int)feature];
        }

        #endregion

        #region Connect

        /// <summary>Connect to the PI server.</summary>
        public void Connect(bool force = false)
        {
            AutoConnect(true, force);
        }

        /// <summary>Connect to the PI server.</summary>
        /// <param name="autoPrompt">if set to <c>true</c> [auto prompt].</param>
        /// <param name="owner">The owner.</param>
        /// <exception cref="PIException">Error connecting to the PI server</exception>
        public void Connect(bool autoPrompt, IWin32Window owner)
        {
            this.Connect(autoPrompt, owner, this.ConnectionInfo.Preference);
        }

        /// <summary>
        /// Connect to the PI server.
        /// </summary>
        /// <param name="autoPrompt">if set to <c>true</c> [auto prompt].</param>
        /// <param name="owner">The owner.</param>
        /// <param name="preference">The connection preference.</param>
        /// <exception cref="PIException">Error connecting to the PI server.</exception>
        public void Connect(bool autoPrompt, IWin32Window owner, AFConnectionPreference preference)
        {
            bool wasCanceled;
            this.Connect(autoPrompt, owner, preference, out wasCanceled);
        }

        /// <summary>
        /// Connect to the PI server.
        /// </summary>
        /// <param name="autoPrompt">if set to <c>true</c> [auto prompt].</param>
        /// <param name="owner">The owner.</param>
        /// <param name="preference">The connection preference.</param>
        /// <param name="wasCanceled">if set to <c>true</c> was canceled.</param>
        /// <exception cref="PIException">Error connecting to the PI server.</exception>
        public void Connect(bool autoPrompt, IWin32Window owner, AFConnectionPreference preference, out bool wasCanceled)
        {
            wasCanceled = false;
            try
            {
                bool oldEventItems = EventQueue.InitEventItems();
                try
                {
                    lock (SyncObject)
                    {
                        wasCanceled = InternalConnect(autoPrompt, owner, preference, true);
                    }
                }
                finally
                {
                    EventQueue.RaiseEventItems(oldEventItems);
                }
            }
            catch
            {
                if (!IsConnectedToServer)
                    throw;
            }
        }

        /// <summary>Connect to the PI server with the following credential.</summary>
        public void Connect(System.Net.NetworkCredential credential)
        {
            this.Connect(credential, this.ConnectionInfo.Preference);
        }

        /// <summary>Connect to the PI server with the following credential and authentication mode.</summary>
        public void Connect(System.Net.NetworkCredential credential, PIAuthenticationMode authenticationMode)
        {
            this.Connect(credential, this.ConnectionInfo.Preference, authenticationMode);
        }

        /// <summary>Connect to the PI server with the following credential.</summary>
        public void Connect(System.Net.NetworkCredential credential, AFConnectionPreference preference)
        {
            this.Connect(credential, preference, PIAuthenticationMode.PIUserAuthentication);
        }

        /// <summary>Connect to the PI server with the following credential and authentication mode.</summary>
        public void Connect(System.Net.NetworkCredential credential, AFConnectionPreference preference, PIAuthenticationMode authenticationMode)
        {
            bool oldEventItems = EventQueue.InitEventItems();
            try
            {
                lock (SyncObject)
                {
                    // Mode 0 means no prompt. ConnectWithPrompt passes 2 after it has shown its
                    // own dialog.
                    InternalConnect(0, null, preference, credential, authenticationMode, true);
                }
            }
            finally
            {
                EventQueue.RaiseEventItems(oldEventItems);
            }
        }

        /// <summary>Connect to the PI server with a connection prompt.</summary>
        public void ConnectWithPrompt(IWin32Window owner)
        {
            bool oldEventItems = EventQueue.InitEventItems();
            try
            {
                lock (SyncObject)
                {
                    PIAuthenticationMode authenticationMode = PIAuthenticationMode.WindowsAuthentication;

                    NetworkCredential showCredential = AFPromptForCredential.ShowDialog(owner, this, ref authenticationMode, true, true, false);

                    // Cancelling the dialog returns null and leaves the current connection as it
                    // is. Otherwise the server is disconnected before reconnecting with the new
                    // credential.
                    if (showCredential != null)
                    {
                        this.Disconnect();
                        this.InternalConnect(2, owner, this.ConnectionInfo.Preference, showCredential, authenticationMode, true);
                    }
                }
            }
            finally
            {
                EventQueue.RaiseEventItems(oldEventItems);
            }
        }

        /// <summary>Close the connection to the PI server.</summary>
        ///	<seealso cref="Connect(bool, IWin32Window, AFConnectionPreference)"/>
        public void Disconnect()
        {
            DisconnectInternal();
        }

        internal void DisconnectInternal()
        {
            bool oldEventItems = EventQueue.InitEventItems();
            try
            {
                // The provider is notified before the lock is taken.
                ServerProvider?.OnDisconnect(this);

                PointCache pointCache;

                lock (SyncObject)
                {
                    // A connection-changed event is queued only when a connection was actually
                    // closed.
                    if (RemoteDisconnect())
                        AddConnectChanged();

                    _server = null;

                    if (Collective != null)
                    {
                        Collective.Disconnect();
                    }

                    // Clearing the time estimates keeps the old bias from being applied to a
                    // server reached on a later connection.
                    _serverTimeBias = TimeSpan.Zero;
                    _serverTimeExpiration = AFTime.MinValue;
                    _serverTimeNextUpdate = AFTime.MinValue;
                    _serverTimeZoneNextUpdate = AFTime.MinValue;

                    // The point cache is detached inside the lock but disposed after it is
                    // released, so disposal never runs while SyncObject is held.
                    pointCache = _pointCache;
                    _pointCache = null;

                    // Point classes are not cleared here, so they survive a reconnect. The other
                    // cached collections are rebuilt on their next access.
                    _piStateSets = null;
                    _piIdentities = null;
                    _piIdentityMappings = null;
                    _piDatabaseSecurities = null;
                    _piPointSources = null;
                }

                if (pointCache != null)
                {
                    pointCache.Dispose();
                }
            }
            finally
            {
                EventQueue.RaiseEventItems(oldEventItems);
            }
        }

        /// <summary>Refresh the cached PIServer Information.</summary>
        public void Refresh()
        {
            // Forcing the expiration into the past makes the next ServerTime read query the server
            // and rebuild the bias from scratch.
            _serverTimeExpiration = (AFTime)DateTime.MinValue;
            if (_piStateSets != null)
                _piStateSets.Refresh();
            PIIdentities identities = AFWeakReference<PIIdentities>.GetTarget(_piIdentities, true);
            if (identities != null)
                identities.Refresh();
            PIIdentityMappings identityMappings = AFWeakReference<PIIdentityMappings>.GetTarget(_piIdentityMappings, true);
            if (identityMappings != null)
                identityMappings.Refresh();
            PIDatabaseSecurities securities = AFWeakReference<PIDatabaseSecurities>.GetTarget(_piDatabaseSecurities, true);
            if (securities != null)
                securities.Refresh();
            PIPointSources sources = AFWeakReference<PIPointSources>.GetTarget(_piPointSources, true);
            if (sources != null)
                sources.Refresh();
            if (_server != null)
            {
                _server.Refresh();
            }
            if (Collective != null)
            {
                Collective.Refresh();
            }
        }

        #endregion

        #region Tags

        /// <summary>Creates a PIPoint on the PIServer.</summary>
        /// <remarks>The created PIPoint is NOT checked in and the new PIPoint will NOT be committed to the server. Invoking the PIPoint.CheckIn method will commit the PIPoint to the PI System.</remarks>
        /// <exception cref="PIException">	
        /// <para>Possible return codes:</para>
        /// <para>Error Code	Meaning</para>
        /// <para>PI_MDA_STREAMEXISTS	PI point already exists</para>
        /// <para>PI_MDA_INVALIDVERSION	Invalid PI version</para>
        /// <para>PI_MDA_FILEWRITEERROR	Could not write to DB</para>
        /// <para>PI_MDA_INVALIDSTREAM	Invalid PI point</para>
        /// <para>PI_MDA_MAXSTREAMS	Max number of PI points</para>
        /// </exception>
        public PIPoint CreatePIPoint(string pointName, IDictionary<string, object> attributeValues = null)
        {
            VerifyNotInReadOnlyMode(nameof(CreatePIPoint));
            AutoConnect(true, false);
            PIPoint pt = null;

            try
            {
                Stream s;
                if (attributeValues == null)
                {
                    s = PIMDAHelper.StreamCreateStream(Channel, pointName);
                    pt = new PIPoint(this, s);
                }
                else
                {
                    AFErrors<string> ae;
                    IDictionary<StreamAttributeIdentifier, object> attributes = PICommonPointAttributes.ConvertToStreamAttributes(this, attributeValues, out ae);
                    // Any attribute conversion error stops the whole create before the server is
                    // contacted. All conversion errors are reported together.
                    if ((ae != null) && (ae.HasErrors))
                    {
                        List<Exception> list = new List<Exception>();
                        foreach (Exception ex in ae.Errors.Values)
                        {
                            list.Add(ex);
                        }
                        if (list.Count > 0)
                            throw new AggregateException(list);
                    }

                    s = PIMDAHelper.StreamCreateStream(Channel, pointName, attributes);
                    pt = new PIPoint(this, s, attributes);
                }
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(this, ex); throw;
            }

            // The new point is reported only after the create call succeeds. A failure throws
            // before this line.
            ReportNewPoint(pt);
            return pt;
        }

        /// <summary>Creates a set of PIPoints with attributes specified by the attributeValues Dictionary. Attributes are only applied to the points that have no errors. Use CreatePIPoints to create points in bulk.</summary>
        /// <param name="pointNames">The full set of names of the points to create.</param>
        /// <param name="attributeValues">A single attributeValue whose valus would apply to all the points; these attributes does not include any custom attributes associated with the PI Point.</param>
        /// <returns>Returns an AFListResults, a successfully created point is added into the results, while unsuccessfully created points have a coresponding error in the errors.</returns>
        /// <remarks>If no validation prevents it, the PIPoints are created and the attributes are applied to the full set of points.</remarks>
        /// <exception cref="PIException">	
        /// <para>Possible return codes:</para>
        /// <para>Error Code	Meaning</para>
        /// <para>PI_MDA_STREAMEXISTS	PI point already exists</para>
        /// <para>PI_MDA_INVALIDVERSION	Invalid PI version</para> 
        /// <para>PI_MDA_FILEWRITEERROR	Could not write to DB</para>
        /// <para>PI_MDA_INVALIDSTREAM	Invalid PI point</para> 
        /// <para>PI_MDA_MAXSTREAMS	Max number of PI points</para></exception>
        public AFListResults<string, PIPoint> CreatePIPoints(IEnumerable<string> pointNames, IDictionary<string, object> attributeValues = null)
        {
            VerifyNotInReadOnlyMode(nameof(CreatePIPoints));
            AutoConnect(true, false);

            AFListResults<string, PIPoint> pts = new AFListResults<string, PIPoint>();

            try
            {
                StreamOperationStatus sos;
                if (attributeValues == null)
                {
                    using (StreamList sl = PIMDAHelper.CreateStreams(Channel, pointNames, out sos))
                    {
                        // Points that fail to create are recorded as errors in the results while
                        // the rest are still returned. The stream list is disposed after the
                        // PIPoints are built from it.
                        AFErrors<string>.AddStreamOperationStatusErrors(this, pts, sos);
                        foreach (Stream s in sl.Values)
                        {
                            pts.AddResult(new PIPoint(this, s));
                        }
                    }
                }
                else
                {
                    AFErrors<string> ae;
                    IDictionary<StreamAttributeIdentifier, object> attributes = PICommonPointAttributes.ConvertToStreamAttributes(this, attributeValues, out ae);
                    if ((ae != null) && (ae.HasErrors))
                    {
                        List<Exception> list = new List<Exception>();
                        foreach (Exception ex in ae.Errors.Values)
                        {
                            list.Add(ex);
                        }
                        if (list.Count > 0)
                            throw new AggregateException(list);
                    }

                    StreamOperationStatus sos2;
                    using (StreamList sl2 = PIMDAHelper.CreateStreams(Channel, pointNames, attributes, out sos2))
                    {
                        AFErrors<string>.AddStreamOperationStatusErrors(this, pts, sos2);
                        foreach (Stream s in sl2.Values)
                        {
                            pts.AddResult(new PIPoint(this, s, attributes));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(this, ex); throw;
            }

            // Only points that were created successfully are in the results passed on here.
            ReportNewPoints(pts);
            return pts;
        }

        /// <summary>Creates a set of PIPoints with attributes specified by the attributeValues Dictionary. Attributes are only applied to the points that have no errors. Use CreatePIPoints to create points in bulk.</summary>
        /// <param name="definitions">A Dictionary containing point names as the keys; a dictionary of attributes related to the point is the value of the Dictionary.</param>
        /// <returns>Returns an AFListResults; a successfully created point is added into the results, while unsuccessfully created points have a coresponding error in the errors.</returns>
        /// <remarks>If no validation prevents it, the PIPoints are created and the attributes are applied to the full set of points.</remarks>
        /// <exception cref="PIException">	
        /// <para>Possible return codes:</para>
        /// <para>Error Code	Meaning</para>
        /// <para>PI_MDA_STREAMEXISTS PI point already exists</para>
        /// <para>PI_MDA_INVALIDVERSION Invalid PI version</para>
        /// <para>PI_MDA_FILEWRITEERROR Could not write to DB</para>
        /// <para>PI_MDA_INVALIDSTREAM Invalid PI point</para>
        /// <para>PI_MDA_MAXSTREAMS Max number of PI points</para>
        /// </exception>
        public AFListResults<string, PIPoint> CreatePIPoints(IDictionary<string, IDictionary<string, object>> definitions)
        {
            // Create and update share one path and differ only in the stream call passed in.
            return CreateOrUpdatePIPoints(definitions, (ClientChannel chan, IDictionary<string, IDictionary<StreamAttributeIdentifier, object>> defs, out StreamOperationStatus stats) =>
            {
                StreamList strmList = PIMDAHelper.CreateStreams(chan, defs, out stats);
                return strmList;
            }, true);
        }

        internal AFListResults<string, PIPoint> UpdatePIPoints(IDictionary<string, IDictionary<string, object>> definitions)
        {
            return CreateOrUpdatePIPoints(definitions, (ClientChannel chan, IDictionary<string, IDictionary<StreamAttributeIdentifier, object>> defs, out StreamOperationStatus stats) =>
            {
                StreamList strmList = PIMDAHelper.EditStreams(chan, defs, out stats);
                return strmList;
            }, true);
        }

        #endregion
        #endregion

        #endregion

        /// <summary>Gets a Boolean value indicating whether this PIServer is read only.</summary>
        internal bool IsReadOnly
        {
            get
            {
                return ServerProvider.IsReadOnly;
            }
        }

        #region Internal

        #region Properties

        // New objects
#pragma warning disable 420
        private AFWeakReference<PIIdentities> _piIdentities;
        private AFWeakReference<PIIdentityMappings> _piIdentityMappings;
        private AFWeakReference<PIDatabaseSecurities> _piDatabaseSecurities;
        private AFWeakReference<PIPointSources> _piPointSources;
#pragma warning restore 420

        internal AFAliasList AliasNameList { get; private set; }

        /// <summary>Gets the base "raw" UDT that represents the PIServer derived metatype</summary>
        internal override AFIdentity StorageForIdentity { get { return AFIdentity.PIServer; } }

        /// <summary>Gets the cached object name. If null, the object will have refreshed itself before returning so the value will not be null on return.</summary>
        internal sealed override AFName StorageForName { get; set; }

        /// <summary>Gets a Boolean value indicating whether this object is deleted.</summary>
        internal override bool StorageForIsDeleted { get; set; }

        /// <summary>Gets the cached basic security rights.</summary>
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #endregion

        #region Events

        #region IPIPoint Changed

        private readonly object _pointChangesObserverLock = new object();

        #endregion

        #endregion

        #region Task related

        internal System.Threading.Tasks.TaskFactory TaskFactoryForPIDataAccess
        {
            get
            {
                return _taskFactoryForPIDataAccess;
            }
        }

        #endregion

        #region Batch / Bulk

        private const int numBulkPoints = 20;

        #endregion

        #region Event related constants

        private const string ksTime1 = "Time1";
        private const string ksTime2 = "Time2";
        private const string ksStartTime = "Start";
        private const string ksEndTime = "End";
        private const string ksPercentGood = "PercentGood";
        private const string ksResult = "Result";

        #endregion

        #region Private

        #region Properties

        /// <summary>Gets the provider that owns this PIServer.</summary>
        internal IPIServerProvider ServerProvider
        {
            get;
        }

        #region ParentTest

        /// <summary>Gets the parent collection.</summary>
        internal PIServersGlobal ParentPIServersCollection { get; private set; }

        #endregion
        #endregion

        private LimitedConcurrencyLevelTaskScheduler _scheduler;
        private TaskFactory _taskFactoryForPIDataAccess;
        private const int MAX_CONCURRENT_TASKS = 4;
        #endregion

        #endregion
    }
}
