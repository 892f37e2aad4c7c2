using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The members of <see cref="Buffer"/> that work through the native buffer manager and the local
    /// buffer subsystem: registration of the buffer, sending events, and the queries and requests
    /// of the static methods. Those run on a handle without a channel, that is on this machine.
    /// </summary>
    public partial class Buffer
    {
        /// <summary>
        /// Registers the buffer for the channel's current server with the native buffer manager.
        /// </summary>
        private void Initialize(ClientChannel connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            _connection = connection;
            var role = connection.Connection.CurrentRole;
            byte[] serverUid = (role.Uid ?? string.Empty).ToByteArray();
            byte[] serverPath = (role.Host?.Path ?? string.Empty).ToByteArray();
            byte[] version = connection.ServerVersion.ToString().ToByteArray();
            byte[] principal = (connection.Connection.Principal ?? string.Empty).ToByteArray();
            byte[] identity = (connection.Connection.Identity ?? string.Empty).ToByteArray();
            byte[] appId = (_applicationID ?? string.Empty).ToByteArray();
            int threadId = Thread.CurrentThread.ManagedThreadId;
            IntPtr manager = UnsafeNativeMethods.BufferManager.GetOrCreateInstance(threadId);
            try
            {
                int status = UnsafeNativeMethods.BufferManager.RegisterBuffer(manager,
                    serverUid, serverUid.Length, serverPath, serverPath.Length, version, version.Length,
                    principal, principal.Length, identity, identity.Length, appId, appId.Length,
                    (int)_type, (int)_mode, threadId, false,
                    out IntPtr bufferKey, out IntPtr errorString, out int exceptionType);
                if (!PIStatus.IsGood(status))
                {
                    throw new PIBufferException(errorString.AsString() ?? new PIStatus(status, PIObjectType.Unknown).ToString()) { StatusCode = status };
                }
                _bufferID = bufferKey;
            }
            finally
            {
                UnsafeNativeMethods.BufferManager.Release(manager, AppDomain.CurrentDomain.Id, threadId);
            }
        }

        /// <summary>
        /// Ends the native buffer and frees its key.
        /// </summary>
        private void gii()
        {
            IntPtr bufferID = _bufferID;
            _bufferID = IntPtr.Zero;
            if (bufferID != IntPtr.Zero)
            {
                UnsafeNativeMethods.BufferManager.FinalizeBuffer(bufferID, Thread.CurrentThread.ManagedThreadId);
                UnsafeNativeMethods.PIstring.Delete(bufferID);
            }
        }

        /// <summary>
        /// Hands the events to the buffer subsystem, which sends them to the buffer's server.
        /// </summary>
        internal void Write(Events events, BufferDataCallType callType)
        {
            if (_bufferID == IntPtr.Zero)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            using (var parameters = new BufferDataParameters(_bufferID, callType))
            using (var supportParameters = new VariantTable())
            using (var handle = new OperationHandle(null, _operationTimeout, _errorHandler.Value))
            {
                ServiceOperationFactory.Operations.BufferData(handle, events, parameters, supportParameters);
                if (handle.Error != null)
                {
                    throw handle.Error;
                }
            }
        }

        /// <summary>
        /// Retrieves the buffer health of the local buffer subsystem, of one of its logical servers
        /// or of one physical server of it, with texts in the given language.
        /// </summary>
        public static BufferHealth.BufferHealth GetHealth(string logicalServerName = null, string physicalServerName = null, int? lcid = null)
        {
            using (var query = VariantTableQueryFactory.CreateBufferHealthQuery(logicalServerName, physicalServerName, lcid))
            {
                PIStatus.ThrowIfBad(UnsafeNativeMethods.BufferHealth.GetHealth(query.Pointer, out IntPtr healthTable));
                using (new VariantTable(healthTable, true))
                {
                    UnsafeNativeMethods.BufferHealth.Get(healthTable, out IntPtr globalCounters, out IntPtr bufferedServers,
                        out IntPtr issues, out IntPtr failedServers);
                    using (var global = new VariantTable(globalCounters))
                    using (var servers = new VariantTable(bufferedServers))
                    using (var issueTable = new VariantTable(issues))
                    using (var failed = new VariantTable(failedServers))
                    {
                        return new BufferHealth.BufferHealth(global, servers, issueTable, failed);
                    }
                }
            }
        }

        public static BufferHealth.BufferHealth GetHealth(int lcid)
        {
            return GetHealth(null, null, lcid);
        }

        /// <summary>
        /// The servers the local buffer subsystem buffers for: its server list, the servers that
        /// failed to initialize, the default settings and the logical servers with their members.
        /// </summary>
        public static BufferConfiguration.BufferedServerInformation GetBufferedServers(bool includeAllValues = false, int? lcid = null)
        {
            using (var query = VariantTableQueryFactory.CreateBufferedServerQuery(null, null, includeAllValues, lcid))
            {
                PIStatus.ThrowIfBad(UnsafeNativeMethods.BufferedServerInfo.GetServers(query.Pointer, out IntPtr servers));
                using (var serverTable = new VariantTable(servers, true))
                {
                    return new BufferConfiguration.BufferedServerInformation(serverTable);
                }
            }
        }

        public static BufferConfiguration.BufferedServerInformation GetBufferedServers(int lcid)
        {
            return GetBufferedServers(false, lcid);
        }

        /// <summary>
        /// The buffer sessions of the local buffer subsystem, by logical server name.
        /// </summary>
        public static Dictionary<string, BufferSession.LogicalServerSession> GetSession(int? lcid = null)
        {
            using (var query = VariantTableQueryFactory.CreateGetBufferSessionQuery(lcid))
            {
                PIStatus.ThrowIfBad(UnsafeNativeMethods.BufferSession.Get(query.Pointer, out IntPtr sessions));
                using (var sessionTable = new VariantTable(sessions, true))
                {
                    var result = new Dictionary<string, BufferSession.LogicalServerSession>(StringComparer.InvariantCultureIgnoreCase);
                    foreach (var logicalServer in sessionTable)
                    {
                        result.Add(logicalServer.Key, new BufferSession.LogicalServerSession(logicalServer.Key, (VariantTable)logicalServer.Value));
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// The points whose buffered events the servers refused, by logical server name.
        /// </summary>
        public static IReadOnlyDictionary<string, BufferPointError.LogicalServerPointError> GetPointErrors(int? lcid = null)
        {
            using (var query = VariantTableQueryFactory.CreatePointErrorQuery(lcid))
            {
                UnsafeNativeMethods.BufferPointError.GetErrors(query.Pointer, out IntPtr errors);
                using (var errorTable = new VariantTable(errors, true))
                {
                    var result = new Dictionary<string, BufferPointError.LogicalServerPointError>(StringComparer.InvariantCultureIgnoreCase);
                    foreach (var logicalServer in errorTable)
                    {
                        result.Add(logicalServer.Key, new BufferPointError.LogicalServerPointError(logicalServer.Key, (VariantTable)logicalServer.Value));
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// The subsystem information of the local buffer subsystem; it throws while the subsystem
        /// does not answer.
        /// </summary>
        public static PISubsystemInformation GetSubsystemInformation()
        {
            using (var handle = new OperationHandle(PIObjectType.Unknown))
            {
                ServiceOperationFactory.Operations.SubsystemQuery(handle, Subsystem.Buffer, out IVariantTable result);
                try
                {
                    if (handle.Error != null)
                    {
                        throw handle.Error;
                    }
                    return new PISubsystemInformation(Subsystem.Buffer, result);
                }
                finally
                {
                    result?.Dispose();
                }
            }
        }

        /// <summary>
        /// Starts, stops or dismounts the buffering of one physical server of a logical server of
        /// the local buffer subsystem; the request waits at most the given time.
        /// </summary>
        public static void SetControlState(BufferControlCommand command, string logicalServerName, string physicalServerName, TimeSpan timeout)
        {
            using (var request = VariantTableQueryFactory.CreateBufferSetControlStateRequest(logicalServerName, physicalServerName, (int)command))
            using (var handle = new OperationHandle((OperationStatistics)null, timeout, OperationHandle.GetException))
            {
                ServiceOperationFactory.Operations.BufssConfig(handle, UnsafeNativeMethods.Buffer.GetBufferConfigSetMode(), request, out IVariantTable result);
                result?.Dispose();
                if (handle.Error != null)
                {
                    throw handle.Error;
                }
            }
        }

        /// <summary>
        /// Asks the native buffer manager whether a buffer can be created for each member of the
        /// service with the default settings. The status and message are those of the first member
        /// that cannot be buffered, else of the last one asked.
        /// </summary>
        public static bool CanCreateBuffer(ServiceEntity service, out PIStatus status, out string errorMessage)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }
            if (service.Roles == null)
            {
                throw new ArgumentException(Resources.Localizable.Buffer_CanCreateBuffer_Null_role_list, nameof(service));
            }
            if (service.Roles.Count == 0)
            {
                throw new ArgumentException(Resources.Localizable.Buffer_CanCreateBuffer_Empty_role_list, nameof(service));
            }
            if (service.Roles.Values.Any(role => !Guid.TryParse(role.Uid, out Guid _)))
            {
                throw new ArgumentException(Resources.Localizable.Buffer_CanCreateBuffer_Invalid_Server_Id, nameof(service));
            }
            status = null;
            errorMessage = null;
            int threadId = Thread.CurrentThread.ManagedThreadId;
            IntPtr manager = UnsafeNativeMethods.BufferManager.GetOrCreateInstance(threadId);
            try
            {
                foreach (RoleEntity role in service.Roles.Values)
                {
                    byte[] serverUid = role.Uid.ToByteArray();
                    byte[] serverPath = role.GetPath().ToByteArray();
                    byte[] version = role.Version.ToString().ToByteArray();
                    int canCreate = UnsafeNativeMethods.BufferManager.CanCreateBuffer(manager, serverUid, serverUid.Length,
                        serverPath, serverPath.Length, version, version.Length, threadId, out int statusCode, out IntPtr errorString);
                    status = new PIStatus(statusCode, PIObjectType.Unknown);
                    errorMessage = errorString.AsString();
                    if (canCreate == 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                UnsafeNativeMethods.BufferManager.Release(manager, AppDomain.CurrentDomain.Id, threadId);
            }
        }

        /// <summary>
        /// The version of the local buffer subsystem.
        /// </summary>
        public static Version GetVersion()
        {
            using (var query = VariantTableQueryFactory.CreateBufferConfigurationDetailsQuery())
            using (var result = RunConfiguration(UnsafeNativeMethods.Buffer.GetBufferConfigQueryMode(), query))
            {
                PIStatus.ThrowIfBad(UnsafeNativeMethods.Buffer.GetVersion(result.Pointer, out int major, out int minor, out int build, out int revision));
                return new Version(major, minor, build, revision);
            }
        }

        /// <summary>
        /// The version of the local buffer subsystem; null while it reports none (as right after
        /// it starts).
        /// </summary>
        public static Version Version
        {
            get
            {
                Version version = GetVersion();
                return version == new Version(0, 0, 0, 0) ? null : version;
            }
        }

        /// <summary>
        /// Makes the local buffer subsystem read its configuration again.
        /// </summary>
        public static void ReloadConfiguration()
        {
            using (var request = VariantTableQueryFactory.CreateBufferConfigurationReloadRequest())
            using (RunConfiguration(UnsafeNativeMethods.Buffer.GetBufferConfigSetMode(), request))
            {
            }
        }

        /// <summary>
        /// The time the local buffer subsystem last loaded its configuration, in UTC.
        /// </summary>
        public static DateTime GetLastConfigurationLoadTime()
        {
            using (var query = VariantTableQueryFactory.CreateBufferConfigurationLoadTimeQuery())
            using (var result = RunConfiguration(UnsafeNativeMethods.Buffer.GetBufferConfigQueryMode(), query))
            {
                PIStatus.ThrowIfBad(UnsafeNativeMethods.Buffer.GetLastLoadTime(result.Pointer, out long ticks));
                return new DateTime(ticks, DateTimeKind.Utc);
            }
        }

        private static BufferConfiguration.BufferConfiguration GetConfigurationInternal(string logicalServerName, string physicalServerName, bool includeAllValues)
        {
            using (var query = VariantTableQueryFactory.CreateBufferConfigurationQuery(logicalServerName, physicalServerName, includeAllValues))
            using (var result = RunConfiguration(UnsafeNativeMethods.Buffer.GetBufferConfigQueryMode(), query))
            {
                return new BufferConfiguration.BufferConfiguration(result);
            }
        }

        private static void SilenceHealthIssuesInternal(IEnumerable<BufferHealthIssueID> ids, string logicalServerName, string physicalServerName)
        {
            using (var request = VariantTableQueryFactory.CreateBufferSilenceHealthIssuesQuery(ids.Select(id => (int)id).ToArray(), logicalServerName, physicalServerName))
            using (RunConfiguration(UnsafeNativeMethods.Buffer.GetBufferConfigSetMode(), request))
            {
            }
        }

        /// <summary>
        /// No point IDs clear the errors of all points.
        /// </summary>
        private static void ClearPointErrorsInternal(IEnumerable<long> pointIds, string logicalServerName, string physicalServerName, int? localeId)
        {
            uint[] ids = pointIds == null ? new uint[0] : pointIds.Select(id => checked((uint)id)).ToArray();
            using (var request = VariantTableQueryFactory.CreateClearPointErrorsRequest(ids, logicalServerName, physicalServerName, localeId))
            using (RunConfiguration(UnsafeNativeMethods.Buffer.GetBufferConfigSetMode(), request))
            {
            }
        }

        private static bool Is43Plus()
        {
            return GetVersion() >= Minimum43Version;
        }

        /// <summary>
        /// Sends a configuration query or request to the local buffer subsystem; a failure throws.
        /// </summary>
        private static IVariantTable RunConfiguration(int mode, VariantTable request)
        {
            using (var handle = new OperationHandle(PIObjectType.Unknown))
            {
                ServiceOperationFactory.Operations.BufssConfig(handle, mode, request, out IVariantTable result);
                if (handle.Error != null)
                {
                    result?.Dispose();
                    throw handle.Error;
                }
                return result;
            }
        }
    }
}
