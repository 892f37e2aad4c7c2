/*
 * Captures the state of one server session and turns the server's native schema tables into a
 * ServiceEntity describing the server or collective and its member roles. The constructor picks a
 * reader from the isPre375 flag: GetPIServerPre375ServiceEntity builds a single role from a
 * flatter table fetched through Get370, while GetServiceEntity walks the collective structure and
 * status tables. Native lookups report the schema key they failed on, and that key is turned into
 * a PIConfigurationException. GetLoginMode later maps the negotiated authentication type and the
 * credential used to a ConnectionMode.
 */
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Resources;
using System;
using System.Net.Security;

namespace OSIsoft.PI.Net
{
    internal sealed class SessionInfo
    {
        public SessionInfo(
            int sessionId, int contextId,
            string path, IntPtr userToken,
            string identities, string principal,
            PIAuthenticationType authenticationType,
            VariantTableTable schema,
            bool isPre375, ProtectionLevel level)
        {
            Identities = identities;
            Principal = principal;
            ProtectionLevel = level;
            _authenticationType = authenticationType;

            SessionID = sessionId;
            ContextID = contextId;
            UserToken = userToken;

            // With isPre375 set, the passed schema only serves as the source of the Get370 table;
            // a zero pointer from it means that table is absent, and construction fails.
            if (isPre375)
            {
                IntPtr volatileInfoPointer = UnsafeNativeMethods.ServerInfo.Get370(schema.Pointer);
                if (volatileInfoPointer == IntPtr.Zero)
                {
                    throw new PIConfigurationException(
                        $"Cannot extract sever metadata: {schema}");
                }

                // The extracted table is disposed as soon as the ServiceEntity has been built from
                // it.
                using (var volatileInfo = new VariantTable(volatileInfoPointer))
                {
                    Schema = GetPIServerPre375ServiceEntity(path, volatileInfo);
                }
            }
            else
            {
                Schema = GetServiceEntity(schema);
            }
        }

        public int SessionID { get; }
        public IntPtr UserToken { get; }

        public string Identities { get; }
        public string Principal { get; }

        public int ContextID { get; }
        public ProtectionLevel ProtectionLevel { get; }

        public ServiceEntity Schema { get; }

        public RoleEntity CurrentRole => Schema.CurrentRole;

        /// <summary>
        /// Legacy authentication types map directly; any other type counts as SSPI, explicit when
        /// the caller supplied a WindowsCredential and implicit otherwise, which includes
        /// ImplicitCredential and PICredential.
        /// </summary>
        public ConnectionMode GetLoginMode(Credential credential)
        {
            switch (_authenticationType)
            {
                case PIAuthenticationType.LegacyTrust:
                    return ConnectionMode.Legacy_Trust;

                case PIAuthenticationType.LegacyExplicit:
                    return ConnectionMode.Legacy_Explicit;

                default:
                    return credential is WindowsCredential
                         ? ConnectionMode.SSPI_Explicit
                         : ConnectionMode.SSPI_Implicit;
            }
        }

        /// <summary>
        /// Builds the error message from the native key string naming the schema entry that could
        /// not be read.
        /// </summary>
        private static unsafe PIConfigurationException CreatePIConfigurationException(SByte* key)
        {
            return new PIConfigurationException("Cannot find " + PIString.FromSBytePointer(key) + " in server schema");
        }

        /// <summary>
        /// Shared lookup: the retriever fills the entry pointer and, on failure, the key, so a
        /// missing entry surfaces as a PIConfigurationException rather than a zero pointer.
        /// </summary>
        private static unsafe IntPtr GetServerSchemaEntry(IntPtr schema, ServerSchemaEntryRetriever entryRetriever)
        {
            if (!entryRetriever(schema, out var entry, out SByte* key))
            {
                throw CreatePIConfigurationException(key);
            }

            return entry;
        }

        public static unsafe ServiceEntity GetServiceEntity(IVariantTableTable schema)
        {
            var pschema = schema.Pointer;
            ServiceEntity schemaSnapshotServiceEntity;

            // Server information, collective structure and collective status are all required; any
            // missing one throws before an entity is built.
            var pserverInfo = GetServerSchemaEntry(pschema, UnsafeNativeMethods.ServerInfo.GetServerInfoPointer);
            if (!UnsafeNativeMethods.ServerInfo.GetServerInfo(
                pserverInfo,
                out SByte* pserverInstallationID,
                out bool isCollective,
                out SByte* pinstallationPath,
                out bool enableWriteValues,
                out SByte* key))
            {
                throw CreatePIConfigurationException(key);
            }

            var serverInstallationId = PIString.FromSBytePointer(pserverInstallationID);
            var pcollectiveStructure = GetServerSchemaEntry(pschema, UnsafeNativeMethods.ServerInfo.GetCollectiveStructure);
            var pcollectiveStatus = GetServerSchemaEntry(pschema, UnsafeNativeMethods.ServerInfo.GetCollectiveStatus);
            // The four tables are disposed in reverse order when the block ends, so all roles are
            // built inside it while the member tables are still readable.
            using (var sserverCollectiveStructure = new VariantTable(pcollectiveStructure))
            using (var sserverCollectiveStatus = new VariantTable(pcollectiveStatus))
            using (var sserverCollectiveMemberConfigurationsReadOnly = GetCollectiveMemberConfigurations(sserverCollectiveStructure))
            using (var sserverCollectiveMemberStatusesReadOnly = GetCollectiveMemberStatuses(sserverCollectiveStatus))
            {
                var installationPath = PIString.FromSBytePointer(pinstallationPath);
                string currentRole;

                // A collective takes its ID, name and current role from the collective
                // configuration, while a standalone server uses its installation ID and derives
                // its name from the member table.
                if (isCollective)
                {
                    GetCollectiveConfiguration(sserverCollectiveStructure, out string collectiveID, out string collectiveName, out currentRole);

                    long lastConfigChangeTime = UnsafeNativeMethods.ServerInfo.GetLastConfigChangeTime(pserverInfo, out key);
                    // A value of -1 signals failure; any other value is used as UTC ticks for the
                    // last collective configuration change.
                    if (lastConfigChangeTime == -1)
                    {
                        throw CreatePIConfigurationException(key);
                    }

                    schemaSnapshotServiceEntity = new ServiceEntity
                    {
                        ID = collectiveID,
                        Name = collectiveName,
                        Type = ServiceEntityType.Collective,
                        LastCollectiveConfigChange = new DateTime(lastConfigChangeTime, DateTimeKind.Utc),
                    };
                }
                else
                {
                    schemaSnapshotServiceEntity = new ServiceEntity
                    {
                        ID = serverInstallationId,
                        Type = ServiceEntityType.Standalone
                    };

                    // Example: a standalone schema whose member table has one entry keyed srv1
                    // gets Name srv1 and current role srv1; an empty table gives
                    // Nonlocalizable.Unknown, and two or more entries are rejected.
                    switch (sserverCollectiveMemberConfigurationsReadOnly.Count)
                    {
                        case 0:
                            schemaSnapshotServiceEntity.Name = Nonlocalizable.Unknown;
                            break;

                        case 1:
                            schemaSnapshotServiceEntity.Name = sserverCollectiveMemberConfigurationsReadOnly.GetKeyByIndex(0);
                            break;

                        default:
                            throw new PIConfigurationException("More than one members in a standalone server schema");
                    }

                    currentRole = schemaSnapshotServiceEntity.Name;
                }

                // Member configurations and statuses are paired by the same index, so both tables
                // must list members in the same order.
                for (int index = 0; index < sserverCollectiveMemberConfigurationsReadOnly.Count; index++)
                {
                    IVariantTable roleConfiguration = sserverCollectiveMemberConfigurationsReadOnly[index];
                    IVariantTable roleStatus = sserverCollectiveMemberStatusesReadOnly[index];
                    string role = sserverCollectiveMemberConfigurationsReadOnly.GetKeyByIndex(index);

                    if (!UnsafeNativeMethods.ServerInfo.GetCollectiveMemberConfiguration(
                        roleConfiguration.Pointer,
                        out pserverInstallationID,
                        out SByte* phostname,
                        out int port,
                        out int roleType,
                        out SByte* pdescription,
                        out key))
                    {
                        throw CreatePIConfigurationException(key);
                    }

                    var pph = PIString.FromSBytePointer(phostname);
                    // A blank host name falls back to the role name, so the host and the role's
                    // default path are never left blank.
                    if (string.IsNullOrWhiteSpace(pph))
                    {
                        pph = role;
                    }

                    var host = new HostEntity { Path = pph, Port = port, Name = role };
                    var description = PIString.FromSBytePointer(pdescription);
                    var cmr = new RoleEntity
                    {
                        Uid = PIString.FromSBytePointer(pserverInstallationID),
                        Name = role,
                        Type = (RoleEntityType)roleType,
                        Description = description,
                        DefaultPath = pph,
                        Host = host
                    };

                    // Version and load level are optional: if the native read or the version parse
                    // fails, those properties are left unset.
                    if (UnsafeNativeMethods.ServerInfo.GetVersion(roleStatus.Pointer, out SByte* version))
                    {
                        if (Version.TryParse(PIString.FromSBytePointer(version), out Version v))
                        {
                            cmr.Version = v;
                        }
                    }

                    if (UnsafeNativeMethods.ServerInfo.GetLoadLevel(roleStatus.Pointer, out int loadLevel))
                    {
                        cmr.LoadLevel = loadLevel;
                    }

                    schemaSnapshotServiceEntity.Roles.Add(cmr);

                    // Only the member whose name matches the current role, ignoring case, receives
                    // the server-wide write flag and installation path and becomes CurrentRole; if
                    // none matches, CurrentRole is left unassigned, as it also is for a standalone
                    // schema with no members.
                    if (role.Equals(currentRole, StringComparison.InvariantCultureIgnoreCase))
                    {
                        cmr.EnableWriteValues = enableWriteValues;
                        cmr.InstallationPath = installationPath;
                        schemaSnapshotServiceEntity.CurrentRole = cmr;
                    }
                }
            }
            return schemaSnapshotServiceEntity;
        }

        /// <summary>
        /// Builds a one-role standalone entity from the flatter table: the role takes the given
        /// path as its name and host path with port 5450, has writes enabled, and stores the value
        /// read as current role in its installation path.
        /// </summary>
        public static unsafe ServiceEntity GetPIServerPre375ServiceEntity(string path, VariantTable schema)
        {
            var pschema = schema.Pointer;

            if (!UnsafeNativeMethods.ServerInfo.GetServerInfoPre375(
                pschema,
                out SByte* pcollectiveID,
                out SByte* pCurrentRole,
                out SByte* key))
            {
                throw CreatePIConfigurationException(key);
            }

            var collectiveID = PIString.FromSBytePointer(pcollectiveID);
            var currentRole = PIString.FromSBytePointer(pCurrentRole);

            var cmr = new RoleEntity
            {
                Uid = collectiveID,
                Name = path,
                Type = RoleEntityType.Normal,
                Host = new HostEntity { Path = path, Port = 5450 },
                EnableWriteValues = true,
                InstallationPath = currentRole
            };

            // Every occurrence of Nonlocalizable.PI is removed from the version string before
            // parsing, and a string that still does not parse leaves Version unset.
            UnsafeNativeMethods.ServerInfo.GetVersion(pschema, out SByte* pil);
            var version = PIString.FromSBytePointer(pil).Replace(Nonlocalizable.PI, string.Empty);

            if (Version.TryParse(version, out Version v))
            {
                cmr.Version = v;
            }

            var tt = new ServiceEntity
            {
                ID = collectiveID,
                Type = ServiceEntityType.Standalone,
                Name = path
            };

            tt.Roles.Add(cmr);
            tt.CurrentRole = cmr;
            return tt;
        }

        /// <summary>
        /// Wraps the collective structure entry in a VariantTable; a missing entry throws
        /// PIConfigurationException.
        /// </summary>
        public static unsafe IVariantTable GetCollectiveStructure(IVariantTableTable schema)
        {
            var entry = GetServerSchemaEntry(schema.Pointer, UnsafeNativeMethods.ServerInfo.GetCollectiveStructure);
            return new VariantTable(entry);
        }

        /// <summary>
        /// Reads ID, name and current role in one native call; on failure the reported key names
        /// the missing field.
        /// </summary>
        public static unsafe void GetCollectiveConfiguration(
            IVariantTable collectiveStructure,
            out string collectiveID,
            out string collectiveName,
            out string currentRole)
        {
            if (!UnsafeNativeMethods.ServerInfo.GetCollectiveConfiguration(
                collectiveStructure.Pointer,
                out SByte* pCollectiveID,
                out SByte* pCollectiveName,
                out SByte* pCurrentRole,
                out SByte* key))
            {
                throw CreatePIConfigurationException(key);
            }

            collectiveID = PIString.FromSBytePointer(pCollectiveID);
            collectiveName = PIString.FromSBytePointer(pCollectiveName);
            currentRole = PIString.FromSBytePointer(pCurrentRole);
        }

        /// <summary>
        /// Returns the per-member table, whose keys GetServiceEntity reads as role names through
        /// GetKeyByIndex.
        /// </summary>
        public static unsafe IVariantTableTable GetCollectiveMemberConfigurations(IVariantTable collectiveStructure)
        {
            var entry = GetServerSchemaEntry(collectiveStructure.Pointer, UnsafeNativeMethods.ServerInfo.GetCollectiveMemberConfigurations);
            return new VariantTableTable(entry, false);
        }

        /// <summary>
        /// Wraps the collective status entry in a VariantTable; a missing entry throws
        /// PIConfigurationException.
        /// </summary>
        public static unsafe IVariantTable GetCollectiveStatus(IVariantTableTable schema)
        {
            var entry = GetServerSchemaEntry(schema.Pointer, UnsafeNativeMethods.ServerInfo.GetCollectiveStatus);
            return new VariantTable(entry);
        }

        /// <summary>
        /// Returns the per-member status table, read by GetServiceEntity at the same index as the
        /// matching member configuration.
        /// </summary>
        public static unsafe IVariantTableTable GetCollectiveMemberStatuses(IVariantTable collectiveStatus)
        {
            var entry = GetServerSchemaEntry(collectiveStatus.Pointer, UnsafeNativeMethods.ServerInfo.GetCollectiveMemberStatuses);
            return new VariantTableTable(entry, false);
        }

        private readonly PIAuthenticationType _authenticationType;

        /// <summary>
        /// Signature shared by native schema readers: returns false on failure and sets key to the
        /// name of the entry that was looked for.
        /// </summary>
        private unsafe delegate bool ServerSchemaEntryRetriever(IntPtr schema, out IntPtr entry, out SByte* key);
    }
}
