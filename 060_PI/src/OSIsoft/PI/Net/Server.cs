using System;
using System.Linq;
using System.Threading;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.ServiceOperations;
using Resources = OSIsoft.PI.Resources.Localizable;
using TimeZoneInfo = System.TimeZoneInfo;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Container for server-specific methods.
    /// </summary>
    ///
    /// <remarks>This class abstracts away the version detail and provides one object for the client application
    /// to interact with. The underlying structure does not send an additional round-trip to the server.</remarks>
    public class Server
    {
        /// <summary>
        /// The collective information for this instance of PI Data Archive
        /// </summary>
        private DataArchiveInfo _serverInfo;

        /// <summary>
        /// Guards _serverInfo, which the Opened handler, SetDescription and Refresh all touch from
        /// possibly different threads.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Instantiate a server container using the current <see cref="ClientChannel"/>
        /// </summary>
        /// <param name="channel">Use the channel to communicate with the Server</param>
        public Server(ClientChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            Channel = channel;
            // A reopened channel may point at a different member, so the cached info is dropped
            // and rebuilt on next access.
            channel.Opened += (sender, e) => { lock (_lock) { _serverInfo = null; } };
        }

        /// <summary>
        ///     Returns whether the server is a member of a collective.
        /// </summary>
        /// <value><c>true</c> if member of a collective; otherwise returns <c>false</c>.</value>
        public bool IsCollectiveMember
        {
            // Reading ServerInfo can trigger a full refresh; inside RefreshInternal the lock is
            // already held and is reentrant.
            get { return ServerInfo.Entity.Type != RoleEntityType.Standalone; }
        }

        /// <summary>
        /// Information about this collective member.
        /// </summary>
        public DataArchiveInfo ServerInfo
        {
            get
            {
                lock (_lock)
                {
                    if (_serverInfo == null)
                    {
                        // Runs under the lock, so concurrent first reads build the info only once.
                        RefreshInternal();
                    }

                    return _serverInfo;
                }
            }
        }

        /// <summary>
        /// Channel assigned to this object.
        /// </summary>
        public ClientChannel Channel { get; private set; }

        /// <summary>
        /// Returns the time zone information of the PI Data Archive server.
        /// </summary>
        /// 
        /// <returns>The time zone information of the PI Data Archive server.</returns>
        /// 
        /// <exception cref="PIOperationFailedException">The query failed. See inner PIException for details.</exception>
        public TimeZoneInfo GetTimeZone()
        {
            using (var handle = new OperationHandle(Channel, PIObjectType.User))
            {
                ITimeZoneInfo tzInfo;
                ServiceOperationFactory.Operations.GetTimeZone(handle, out tzInfo);
                if (handle.Error != null)
                {
                    // The server-side failure surfaces as the handle's error, not as a return
                    // value.
                    throw handle.Error;
                }

                try
                {
                    return tzInfo.ToTimeZoneInfo();
                }
                finally
                {
                    // The native time zone object is released even when the conversion throws.
                    tzInfo.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns time on the PI Data Archive server.
        /// </summary>
        /// 
        /// <returns>The time on the PI Data Archive server.</returns>
        public DateTime GetTime()
        {
            using (var handle = new OperationHandle(Channel, PIObjectType.User))
            {
                DateTime dateTime;
                ServiceOperationFactory.Operations.GetTime(handle, out dateTime);
                if (handle.Error != null)
                {
                    throw handle.Error;
                }

                return dateTime;
            }
        }

        /// <summary>
        /// Retrieve the current PI Data Archive time in UTC but with limited precision.
        /// </summary>
        /// 
        /// <returns>Gets the coarse time of the PI Data Archive.</returns>
        public DateTime GetCoarseTime()
        {
            using (var handle = new OperationHandle(Channel, PIObjectType.User))
            {
                DateTime dateTime;
                ServiceOperationFactory.Operations.GetCoarseTime(handle, out dateTime);
                if (handle.Error != null)
                {
                    throw handle.Error;
                }

                return dateTime;
            }
        }

        /// <summary>
        /// Wait for a subsystem to become available, blocking until the timeout period.
        /// </summary>
        /// <param name="subsystem">Subsystem to wait for.</param>
        /// <param name="timeout">Time period to wait before giving up.</param>
        /// <returns>True if the subsystem became available; otherwise, false on timeout.</returns>
        public bool Block(Subsystem subsystem, TimeSpan timeout)
        {
            // A zero or negative timeout would never enter the loop, so it is rejected up front.
            if (timeout <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException("timeout");
            }

            var connection = Channel.Connection;
            var now = DateTime.UtcNow;
            var endTime = now.Add(timeout);
            var found = false;
            while (!found && DateTime.UtcNow < endTime)
            {
                // Each attempt is given the full timeout, so one slow call can run past endTime;
                // the loop checks the deadline only between attempts.
                using (var handle = new OperationHandle(Channel, timeout))
                {
                    Version minimumRequiredVersion;
                    // Newer servers get a blocking subsystem-info query; older ones fall back to a
                    // plain subsystem query.
                    if (connection.ServerVersion.SupportGetSumbsystemInfo(out minimumRequiredVersion))
                    {
                        using (var blockParameter = new VariantTableTable())
                        {
                            IVariantTableTable result;
                            ServiceOperationFactory.Operations.GetSubsystemInfo(
                                handle, subsystem, SubsystemQueryOptions.Block, blockParameter, out result);

                            result.Dispose();
                        }
                    }
                    else
                    {
                        IVariantTable result;
                        ServiceOperationFactory.Operations.SubsystemQuery(handle, subsystem, out result);
                        result.Dispose();
                    }

                    // Only "not available" triggers a retry; any other status, including other
                    // errors, counts as found.
                    if (handle.Status.Type == PIStatusType.SubsystemNotAvailable)
                    {
                        // sleep for a second, then try again.
                        Thread.Sleep(TimeSpan.FromSeconds(1));
                        // Retries roughly once a second until the deadline; with a 5 s timeout
                        // that allows about five attempts.
                        continue;
                    }

                    found = true;
                }
            }

            return found;
        }

        /// <summary>
        /// Export the information about the connected PI Data Archive server to a provider.
        /// </summary>
        /// <param name="directory">
        /// Provider to export the information about the connected PI Data Archive server to.
        /// </param>
        public void Export(IPIDirectoryProvider directory)
        {
            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }

            // lookup the config information about the connected server from this host.
            ConnectionEntity configuration;
            ServiceEntity server;                
            // A lookup miss leaves configuration or server null, so it is reported before they are used.
            bool found = directory.TryGetConfiguration(Channel.Connection.Service.Name, out configuration, out server);
            if (!found)
            {
                throw new InvalidOperationException(string.Format(Resources.Localizable.ConfigurationNotFound, Channel.Connection.Service.Name));
            }
            
            // update the connection info.
            var serverInfo = ServerInfo;
            var connectionInfo = configuration.Binding;
            connectionInfo.OpenTimeout = serverInfo.OpenTimeout;
            connectionInfo.OperationTimeout = serverInfo.OperationTimeout;
            directory.UpdateConnection(configuration);

            // update the server path if different
            var localRole = server.Roles.Values.Single();
            var path = serverInfo.Path;
            // Path comparison ignores case, so a difference only in letter case writes no
            // override.
            if (!localRole.GetPath().Equals(path, StringComparison.OrdinalIgnoreCase))
            {
                directory.OverridePath(server.Name, localRole.Uid, path);
            }
        }

        /// <summary>
        /// Update the description of the server
        /// </summary>
        /// <param name="newDescription">New Server Description</param>
        /// 
        /// <exception cref="System.InvalidOperationException">If the PI Data Archive version does not support this operation.</exception>
        /// <exception cref="PIOperationFailedException">The update of the description operation failed. See inner PIException for details.</exception>
        public void SetDescription(string newDescription)
        {
            ExecutionTrace.TraceServerSetDescription();

            using (var serverInfoData = new VariantTable())
            {
                serverInfoData.Add("Name", ServerInfo.Name);
                serverInfoData.Add("Description", newDescription);

                using (var handle = new OperationHandle(Channel, PIObjectType.User))
                {
                    // ServerInfo.Name is read twice; both reads go through the lock and may
                    // refresh if the cache was cleared.
                    CommitServerConfigurationChange(
                        handle,
                        PITableAction.Edit,
                        ServerInfo.Name,
                        serverInfoData);
                }
            }

            lock (_lock)
            {
                // The cache is cleared only after the commit succeeds; a thrown error keeps the
                // old info.
                _serverInfo = null; // invalidate so it can be re-evaluated
            }
        }

        private void RefreshInternal()
        {
            if (_serverInfo == null)
            {
                // Reuses an existing instance so that callers holding the old reference see the
                // refreshed values.
                _serverInfo = new DataArchiveInfo(Channel.CurrentRole, Channel.Connection.Configuration.Binding);
            }

            Version minimumRequiredVersion;
            if (!Channel.ServerVersion.SupportHighAvailability(out minimumRequiredVersion))
            {
                // Older servers keep only the basic role and binding info; the period, certificate
                // and statistics stay unset.
                return; // not supported
            } 
                 
            // The cast result is used without a null check, so any other schema type fails on the
            // next line.
            using (VariantTableTable sessionInfo = Channel.GetSchema() as VariantTableTable) // it has to return VariantTableTable
            using (IVariantTable collectiveStatus = SessionInfo.GetCollectiveStatus(sessionInfo))
            using (IVariantTableTable members = SessionInfo.GetCollectiveMemberStatuses(collectiveStatus))
            using (IVariantTable summary = members[_serverInfo.Name])
            {
                // server
                var serverEntity = SessionInfo.GetServiceEntity(sessionInfo);
                var myEntity = serverEntity.CurrentRole;
                _serverInfo.Entity.Uid = myEntity.Uid;
                _serverInfo.Entity.Type = myEntity.Type;
                _serverInfo.Entity.Version = myEntity.Version;
                _serverInfo.Entity.EnableWriteValues = myEntity.EnableWriteValues;
                _serverInfo.Description = myEntity.Description;
                _serverInfo.LoadLevel = myEntity.LoadLevel;

                // Reads the entity type set just above, so the collective structure is read only
                // for members.
                if (IsCollectiveMember)
                {
                    // collective structure
                    using (var structure = SessionInfo.GetCollectiveStructure(sessionInfo))
                    using (var configurationTable = SessionInfo.GetCollectiveMemberConfigurations(structure))
                    using (var configuration = configurationTable[_serverInfo.Name])
                    {
                        uint value;

                        if (configuration.TryGetValue("CommPeriod", out value))
                        {
                            // The server reports these periods in whole seconds; a value of 30
                            // becomes a 30 s TimeSpan.
                            _serverInfo.CommunicationPeriod = TimeSpan.FromSeconds(value);
                        }

                        if (configuration.TryGetValue("SyncPeriod", out value))
                        {
                            _serverInfo.SynchronizationPeriod = TimeSpan.FromSeconds(value);
                        }

                        byte[] publicCert;
                        if (configuration.TryGetValue("PublicCert", out publicCert))
                        {
                            // A null array leaves the certificate null instead of failing the
                            // conversion.
                            _serverInfo.PublicCertificate = publicCert?.ToPublicCertificate();
                        }
                    }
                }

                // Stats
                _serverInfo.Statistics = new CollectiveMemberStatistics(summary);
            }
        }

        /// <summary>
        /// Refresh the server type.
        /// </summary>
        public void Refresh()
        {
            lock (_lock)
            {
                RefreshInternal();
            }
        }

        internal static void CommitServerConfigurationChange(OperationHandle handle, PITableAction action, string serverName, VariantTable changes)
        {
            Version minimumRequiredVersion;
            if (!handle.Channel.ServerVersion.SupportHighAvailability(out minimumRequiredVersion))
            {
                throw new PIVersionNotSupportedException(
                    Resources.Localizable.ServerConfigurationChangeNotSupported, minimumRequiredVersion);
            }

            using (var transaction = new VariantTableTable()) // this will contain only 1 table: <serverName> table
            {
                // This key tells the archive which kind of system element the change applies to.
                const string SYSTEM_ELEMENT_TYPE = "PISystemElementType";
                const PISystemElement SERVER = PISystemElement.PIDataArchive;

                #region required metadata

                // metadata is required
                using (var metadata = new VariantTable()) // Actually is an RPCMetadata structure,
                {                                          // the 'name' deliberately being left out to use the default.
                    metadata.Add(
                        SYSTEM_ELEMENT_TYPE,
                        (int)SERVER); // this will be played back in the archive to make the appropriate change

                    // we'll always just use RPC Metadata table. Within this table, it needs to tell us what the	
                    // 'real' table name is at 'servername, which in this case is the node name.
                    transaction.Add(
                        "RPCMetadata",
                        metadata);
                }

                #endregion

                // Insert the commit table
                transaction.Add(serverName, changes);
                
                // Perform the transaction
                IVariantTableTable result;
                ServiceOperationFactory.Operations.AccessSystemDatabase(handle, action, transaction, out result);
                // Disposed before the error check, so the native result is released on failure
                // too.
                result.Dispose();
                if (handle.Error != null)
                {
                    throw handle.Error;
                }
            }
        }
    }
}
