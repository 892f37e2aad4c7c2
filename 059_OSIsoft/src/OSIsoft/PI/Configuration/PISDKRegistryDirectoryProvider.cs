using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using OSIsoft.PI.Configuration.Schema;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Configuration
{
    public sealed class PISDKRegistryDirectoryProvider : IPIDirectoryProvider, IDirectoryProvider
    {
        readonly PISDKRegistrySchema _regSchema;
        readonly object _lock = new object();

        public PISDKRegistryDirectoryProvider()
        {
            _regSchema = PISDKRegistrySchema.Instance;
        }

        /// <summary>
        /// Will add path override for a member defined for the supplied service.
        /// Can only be used to override a pathname of a member if it is a collective member.
        /// </summary>
        public void OverridePath(string serviceName, string memberUid, string path)
        {
            if (serviceName == null) { throw new ArgumentNullException("serviceName"); }
            if (memberUid == null) { throw new ArgumentNullException("memberUid"); }
            if (path == null) { throw new ArgumentNullException("path"); }
            if (string.IsNullOrWhiteSpace(serviceName)) { throw new ArgumentException(Localizable.EmptyString, "serviceName"); }
            if (string.IsNullOrWhiteSpace(memberUid)) { throw new ArgumentException(Localizable.EmptyString, "memberUid"); }
            if (string.IsNullOrWhiteSpace(path)) { throw new ArgumentException(Localizable.EmptyString, "path"); }

            var service = _regSchema.Services[serviceName];
            // Member IDs are matched case-insensitively; SingleOrDefault throws if two members
            // share an ID.
            var member = service.Servers.SingleOrDefault(server => memberUid.Equals(server.ServerID, StringComparison.OrdinalIgnoreCase));

            if (member == null) { throw new ArgumentException(Localizable.NoMember, "memberUid"); }

            // A collective keeps each member's own path and only records an override; a single
            // server has its service and member paths changed together.
            if (service.IsCollective)
            {
                member.PathOverride = path;
            }
            else
            {
                service.Path = path;
                member.Path = path;
            }
            // Writing the service back through the indexer is what stores the change.
            _regSchema.Services[serviceName] = service;
        }        

        /// <summary>
        /// Will attempt to find a matching configuration entry based on the provided service ID or service name.
        /// </summary>
        public bool TryGetConfiguration(string connectionUid, out ConnectionEntity connectionParameters, out ServiceEntity serviceConfig)
        {
            connectionParameters = null;
            serviceConfig = null;

            // A name is tried as a service first and only then as an alias, so a service with the
            // same name hides an alias.
            if (string.IsNullOrWhiteSpace(connectionUid)) { return false; }
            PIService srv;
            if (!_regSchema.Services.TryGetValue(connectionUid, out srv))
            {
                PIServerAlias alias;
                if (!_regSchema.Aliases.TryGetValue(connectionUid, out alias))
                {
                    return false;
                }
                if (!_regSchema.Services.TryGetValue(alias.ServiceName, out srv))
                {
                    return false;
                }
            }
            connectionParameters = srv.ToConnectionEntity();
            serviceConfig = srv.ToServiceEntity();
            return true;
        }

        /// <summary>
        /// A valid provider is one that can be loaded appropriately and is readable. 
        /// It has no dependency on debug configuration.
        /// </summary>
        public bool IsValid()
        {
            return _regSchema.Exists();
        }

        private PIService AddDefaultServiceToDomainTable(DomainTable table)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.AddDefaultServiceToDomainTable);
            try
            {
                PIService defaultService;

                // Add default server from PISysDir registry setting
                if (_regSchema.Services.TryGetValue(_regSchema.DefaultServer, out defaultService)
                    && !string.IsNullOrWhiteSpace(defaultService.ServerID))
                {
                    ServiceEntity defaultServiceEntry = defaultService.ToServiceEntity();
                    table.AddService(defaultServiceEntry);
                }
                // Returned even when it was not added (no ID), so the next step still skips it by
                // name instead of adding it twice.
                return defaultService;
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.AddDefaultServiceToDomainTable);
            }
        }

        private void AddServicesToDomainTable(DomainTable table, PIService defaultService)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.AddServicesToDomainTable);
            try
            {
                // Add the rest of the services. A relevant domain table must only contain the services that haven't already been added.
                foreach (PIService srv in _regSchema.Services.Values)
                {
                    // PISDKClient still supports servers with no ID. They will not be added to the domain table, of course (seems to be what PISDKClient does today).
                    if (!string.IsNullOrWhiteSpace(srv.ServerID) && 
                        (defaultService == null || !String.Equals(srv.Name, defaultService.Name, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        ServiceEntity se = srv.ToServiceEntity();
                        // The first service with a given ID wins; later ones with the same ID are
                        // silently dropped.
                        if (!table.Services.ContainsKey(srv.ServerID))
                        {
                            table.AddService(se);
                        }
                    }
                }
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.AddServicesToDomainTable);
            }
        }

        /// <summary>
        /// This does not return service entries for servers for which the IDs are null.
        /// </summary>
        public DomainTable GetDomainTable()
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.GetDomainTable);
            try
            {
                DomainTable domainTable = new DomainTable();
                PIService defaultService = AddDefaultServiceToDomainTable(domainTable);
                this.AddServicesToDomainTable(domainTable, defaultService);

                return domainTable;
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.GetDomainTable);
            }
        }

        /// <summary>
        /// Will retrieve a connection table. The data may not be verified and the service could be turned off.
        /// This functions as a GUI helper.
        /// </summary>
        public IConnectionTable GetConnectionTable()
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.GetConnectionTable);

            try
            {
                PISDKRegistryConnectionTable table = new PISDKRegistryConnectionTable();

                // Index used for verifing DCM servers. 
                Dictionary<string, string> uniquePaths = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                Dictionary<string, string> uniqueIDs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                // Index specific for aliases
                Dictionary<string, PIService> serviceIndex = _regSchema.Services.ToDictionary(srv => srv.Key, srv => srv.Value, StringComparer.InvariantCultureIgnoreCase);
                Dictionary<string, PIServerAlias> aliasIndex = _regSchema.Aliases.ToDictionary(alias => alias.Key, alias => alias.Value, StringComparer.InvariantCultureIgnoreCase);

                // Index specific for securities
                List<PISecurityMode> securityIndex = _regSchema.SecurityModes.ToList();

                // Attemt to find default entry by name
                DirectoryProviderTrace.Trace(GetType(), TracingResource.GetConnectionTable, TracingResource.LoadDefaultServiceEntry);

                PIService defaultService;
                var defaultServiceName = _regSchema.DefaultServer;

                // Add it to the table and remove associated entries in first and second pass
                table.DefaultServer = defaultServiceName;

                // The default service goes first so its path and ID are claimed in the uniqueness
                // indexes; any later service sharing them gets the duplicate error, never the
                // default. Removing it from serviceIndex keeps it out of both passes that follow.
                if (serviceIndex.TryGetValue(defaultServiceName, out defaultService))
                {
                    // Dictionary.Add throws on a null key, so a default service with a null Path
                    // or ServerID fails here rather than being skipped as in SetLoadStatus.
                    uniquePaths.Add(defaultService.Path, defaultService.Name);
                    uniqueIDs.Add(defaultService.ServerID, defaultService.Name);

                    var defaultConnection = defaultService.ToConnectionEntity(securityIndex);
                    table.Connections.Add(defaultConnection);
                    serviceIndex.Remove(defaultServiceName);
                }

                //Index whether there is any duplicate in ServerPath
                List<PIService> services = new List<PIService>();
                List<PIService> emptyIDServices = new List<PIService>();

                // Group the services to be processed by having empty IDs or not. 
                DirectoryProviderTrace.Trace(GetType(), TracingResource.GetConnectionTable, TracingResource.GroupServices);
                foreach (KeyValuePair<string, PIService> srv in serviceIndex)
                {
                    if (string.IsNullOrEmpty(srv.Value.ServerID))
                    {
                        emptyIDServices.Add(srv.Value);
                    }
                    else
                    {
                        services.Add(srv.Value);
                    }
                }

                // Verify the server entries from the legacy format
                DirectoryProviderTrace.Trace(GetType(), TracingResource.GetConnectionTable, TracingResource.LoadConfirmedServices);
                // Services with an ID are loaded before those without, so when two entries share a
                // path the one with an ID claims it and the ID-less one is flagged as the
                // duplicate.
                SetLoadStatus(services, securityIndex, ref uniquePaths, ref uniqueIDs, ref table);               


                // Load unconfirmed servers
                DirectoryProviderTrace.Trace(GetType(), TracingResource.GetConnectionTable, TracingResource.LoadUnconfirmedServices);
                SetLoadStatus(emptyIDServices, securityIndex, ref uniquePaths, ref uniqueIDs, ref table);

                // Load server aliases last to avoid the alias being overwritten by its server
                DirectoryProviderTrace.Trace(GetType(), TracingResource.GetConnectionTable, TracingResource.LoadServerAliases);
                foreach (PIServerAlias alias in aliasIndex.Values)
                {
                    // An alias named like a loaded connection is only traced and left out, so the
                    // server entry wins and the table never holds two entries with one key.
                    if (table.Connections.ContainsKey(alias.Name))
                    {
                        //Alias name can't be the same as a service name, this condition is already checked when adding/editing alias from the KST
                        DirectoryProviderTrace.TraceException("PISDKRegistryDirectoryProvider.GetConnectionTable", 
                            new Exception(string.Format(TracingResource.AliasMatchesServerEntry, alias.Name)));
                    }
                    else
                    {
                        ConnectionEntity ce = alias.ToConnectionEntity(securityIndex);

                        // An alias is marked orphaned when its target is not in the table, when
                        // the target loaded with an error, or when the target is neither a
                        // remaining service nor the default. Because matching is case-insensitive,
                        // alias "Plant" pointing at "plant" still resolves.
                        if (!table.Connections.ContainsKey(alias.ServiceName) ||
                             table.Connections[alias.ServiceName].LoadError != null ||
                             (!serviceIndex.ContainsKey(alias.ServiceName) && !string.Equals(alias.ServiceName, defaultServiceName, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            // Not yet confirmed or confirmation failed or the server name is a reserved word
                            ce.LoadError = new PIOrphanedAliasException();
                        }

                        ce.IsAlias = true;
                        table.Connections.Add(ce);
                    }
                }

                //default connection must exists with either broken status or not. Sometimes this default connection is not discovered.
                ConnectionEntity defaultEntry;

                // Throws only when the table holds at least one connection and none is keyed by
                // the default server name; an empty registry returns an empty table instead of
                // failing.
                if (table.Connections.Count > 0 && !table.Connections.TryGetValue(defaultServiceName, out defaultEntry))
                {
                    throw new PIDefaultConnectionEntityNotFoundException();
                }

                return table;
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.GetConnectionTable);
            }
        }

        /// <summary>
        /// Claims each service's path and ID in the shared indexes in list order; the first holder
        /// keeps the name and later holders get a LoadError naming it. Every service is still added
        /// to the table, even when flagged. When both path and ID are duplicates, the ID error
        /// replaces the path error.
        /// </summary>
        private void SetLoadStatus(List<PIService> services, List<PISecurityMode> securityModes, ref Dictionary<string, string> uniquePaths, ref Dictionary<string, string> uniqueIDs, ref PISDKRegistryConnectionTable table)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.SetLoadStatus);
            try
            {
                foreach (PIService service in services)
                {
                    ConnectionEntity ce = service.ToConnectionEntity(securityModes);

                    // Record the server path
                    if (uniquePaths.ContainsKey(service.Path))
                    {
                        ce.LoadError = new PIDuplicatePathException("Duplicate ServerPath detected in KST", uniquePaths[service.Path]);
                    }
                    else
                    {
                        // Cannot call IDictionary.Contains(serverPath) as servers can exist with an empty server path
                        if (!string.IsNullOrEmpty(service.Path))
                        {
                            uniquePaths.Add(service.Path, service.Name);
                        }
                    }

                    // Prevent services with same ServerID
                    if (!string.IsNullOrEmpty(service.ServerID))
                    {
                        if (uniqueIDs.ContainsKey(service.ServerID))
                        {
                            ce.LoadError = new PIDuplicateIDException("Duplicate ServerID detected in KST", uniqueIDs[service.ServerID]);
                        }
                        else
                        {
                            uniqueIDs.Add(service.ServerID, service.Name);
                        }
                    }

                    var binding = ce.Binding;
                    // A zero priority on a collective member is only traced here; UpdateConnection
                    // rejects the same case with an exception.
                    if (binding.IsCollective && binding.RoleSettings.Any(x => x.Value.Priority == 0))
                    {
                        DirectoryProviderTrace.TraceWarning(ce.GetType(),
                            "PISDKRegDirectoryProvider.GetConnectionTable", string.Format(Localizable.PISDKRegistryDirectoryProvider_UpdateConnection_Zero_priority, ce.Name));
                    }

                    table.Connections.Add(ce);
                }                
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.SetLoadStatus);
            }
        }

        public string DefaultServer
        {
            get { return _regSchema.DefaultServer; }
            set { _regSchema.DefaultServer = value; }
        }

        public TimeSpan OpenTimeout
        {
            get { return _regSchema.OpenTimeout; }
            set { _regSchema.OpenTimeout = value; }
        }

        public TimeSpan OperationTimeout
        {
            get { return _regSchema.OperationTimeout; }
            set { _regSchema.OperationTimeout = value; }
        }

        public IList<PISecurityMode> SecurityModes
        {
            get { return _regSchema.SecurityModes; }
            set { _regSchema.SecurityModes = value; }
        }

        public bool AllowLoginPrompt
        {
            get { return _regSchema.AllowLoginPrompt; }
            set {_regSchema.AllowLoginPrompt = value; }
        }

        public bool IsAlias(ConnectionEntity connection)
        {
            return connection.IsAlias;
        }

        /// <summary>
        /// Will add the supplied alias.
        /// </summary>
        /// <param name="alias">The new alias in the connection table.</param>
        public void AddAlias(ConnectionEntity alias)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.AddAlias);
            try
            {
                if (alias == null) { throw new ArgumentNullException("alias"); }

                if (string.IsNullOrWhiteSpace(alias.Name) || string.IsNullOrWhiteSpace(alias.ServerPath))
                {
                    throw new ArgumentException(Localizable.PISDKRegistryDirectoryProvider_AddAlias_Alias_name_and_server_path_cannot_be_empty, "alias");
                }

                if (string.Compare(alias.Name, alias.ServerPath, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    throw new ArgumentException(Localizable.PISDKRegistryDirectoryProvider_AddAlias_Alias_name_and_server_path_cannot_be_identical, "alias");
                }

                // An alias name may not match a service name, so lookups by name stay unambiguous.
                if (_regSchema.Services.ContainsKey(alias.Name))
                {
                    throw new ArgumentException(Localizable.PISDKRegistryDirectoryProvider_AddAlias_Alias_name_already_exists_in_service_list, "alias");
                }

                PIServerAlias newAlias = new PIServerAlias(alias.Name);
                PIService srv;

                // The alias's ServerPath must name an existing service entry, not a network path.
                if (!_regSchema.Services.TryGetValue(alias.ServerPath, out srv))
                {
                    throw new ArgumentException("Alias server path not found in service list: " + alias.ServerPath, "alias");
                }
                // All aliases should point to a server entry with an ID. If not. the ID can be overwritten now. The alias itself is the master.
                alias.ServiceUid = srv.ServerID;
                alias.ServerPort = srv.Port; // ensure alias has the same TCP port as the server it points to

                newAlias.ServiceName = srv.Name;

                _regSchema.Aliases.Add(newAlias.Name, newAlias);
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.AddAlias);
            }
        }

        /// <summary>
        /// Will remove the alias with the supplied name.
        /// </summary>
        /// <returns>
        /// Will return false if the alias is not found.
        /// </returns>
        public bool RemoveAlias(string aliasName)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.RemoveAlias);
            try
            {
                return _regSchema.Aliases.Remove(aliasName);
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.RemoveAlias);
            }
        }

        /// <summary>
        /// Will add the supplied connection.
        /// </summary>
        public void AddConnection(ConnectionEntity connection)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.AddConnection);
            try
            {
                if (connection == null) { throw new ArgumentNullException("connection"); }

                if (string.IsNullOrEmpty(connection.Name) || string.IsNullOrEmpty(connection.ServerPath))
                {
                    throw new ArgumentException(Localizable.PISDKRegistryDirectoryProvider_AddConnection_Connection_Name_and_ServerPath_cannot_be_empty_, "connection");
                }

                PIServerAlias duplicateAlias;
                // An alias with this name blocks the new connection only when the alias points to
                // an existing service; an alias whose target service is gone is deleted, and the
                // add goes ahead.
                if (_regSchema.Aliases.TryGetValue(connection.Name, out duplicateAlias))
                {
                    // The service list often contains stale aliases. Search through the alias list and make sure there is a server with a matching name before throwing an error.
                    if (_regSchema.Services.Values.FirstOrDefault(x => string.Equals(x.Name, duplicateAlias.ServiceName, StringComparison.InvariantCultureIgnoreCase)) == null)
                    {
                        _regSchema.Aliases.Remove(connection.Name);
                    } 
                    else
                    {
                        throw new ArgumentException(Localizable.PISDKRegistryDirectoryProvider_AddConnection_connection_name_already_exists_in_alias_list_, "connection");
                    }
                    
                }              
                
                // Set default port if the argument entity does not contain port number.
                if (connection.ServerPort == 0) { connection.ServerPort = 5450; }
                if (connection.ServerPort <= 0)
                {
                    throw new ArgumentOutOfRangeException("connection", Localizable.PISDKRegistryDirectoryProvider_AddConnection_Non_positive_port_number_);
                }
                
                // Both path and ID must be unique among existing services; an empty ServiceUid
                // skips the ID check, so several ID-less services can coexist.
                PIService service = _regSchema.FindServicesByServerPath(connection.ServerPath).FirstOrDefault();
                
                //If none found, no worry.
                if (service != null)
                {
                    throw new PIDuplicatePathException(Localizable.PISDKRegistryDirectoryProvider_AddConnection_Service_list_already_contains_an_entry_with_a_matching_server_path_, service.Name);
                }

                //Adding connection whose service name is an alias are OK.
                if (!string.IsNullOrWhiteSpace(connection.ServiceUid))
                {
                    //Connection datasource entry from PISDK always has a server ID. 
                    //But for connection manager, use can type in a server path and get all connection information without specifying server ID.
                    service = _regSchema.FindServicesByID(connection.ServiceUid).FirstOrDefault();
                    if (service != null)
                    {
                        throw new PIDuplicateIDException(Localizable.PISDKRegistryDirectoryProvider_AddConnection_Service_list_already_contains_an_entry_with_a_matching_server_ID_, service.Name);
                    }
                }


                // Build the PIService            
                service = new PIService(connection.Name)
                {
                    Path = connection.ServerPath,
                    Port = connection.ServerPort,
                    IsCollective = false,
                    ServerID = connection.ServiceUid,
                    Servers = new List<PIServer> 
                        {                            
                            new PIServer(connection.ServerPath) { Path = connection.ServerPath, Port = connection.ServerPort }
                        }
                };

                // Build the PIServer
                ConnectionBinding connDetails = connection.Binding;
                // Without a binding, the new member keeps PIServer's own timeout values.
                if (connDetails != null)
                {
                    // Set timeouts
                    service.Servers[0].ConnectTimeout = (int)connDetails.OpenTimeout.TotalSeconds;
                    service.Servers[0].CallTimeout = (int)connDetails.OperationTimeout.TotalSeconds;
                }

                // Add throws if a service with this name already exists; no earlier check catches
                // that case.
                _regSchema.Services.Add(service.Name, service);
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.AddConnection);
            }
        }

        /// <summary>
        /// Will remove a connection. Removing the associated aliases as well.
        /// </summary>
        /// <returns>
        /// Will return false if the connection is not found.
        /// </returns>
        public bool RemoveConnection(string connectionName)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.RemoveConnection);
            try
            {
                if (string.IsNullOrWhiteSpace(connectionName)) { return false; }

                PIService service;
                if (!_regSchema.Services.TryGetValue(connectionName, out service))
                {
                    return false;
                }

                // The last server and the default server cannot be removed, so GetConnectionTable
                // always finds at least one service and can find its default.
                if (_regSchema.Services.Count == 1)
                {
                    throw new InvalidOperationException("Cannot remove the last server");
                }

                if (service.Name.Equals(DefaultServer, StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new InvalidOperationException("Cannot remove the default server");
                }

                //remove the aliases first
                foreach (string aliasName in _regSchema.Aliases.Values.Where(alias => string.Compare(alias.ServiceName, connectionName, StringComparison.InvariantCultureIgnoreCase) == 0).Select(alias => alias.Name).ToList())
                {
                    _regSchema.Aliases.Remove(aliasName);
                }

                return _regSchema.Services.Remove(connectionName);
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.RemoveConnection);
            }
        }

        /// <summary>
        /// Will edit the defined alias.
        /// </summary>
        /// <param name="alias">The existing alias in the connection table.</param>
        public void UpdateAlias(ConnectionEntity alias)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.UpdateAlias);
            try
            {
                if (alias == null) { throw new ArgumentNullException("alias"); }

                // Names belonging to a service are rejected before the alias lookup, so a
                // connection can never be edited through this method.
                if (_regSchema.Services.ContainsKey(alias.Name))
                {
                    throw new ArgumentException(Localizable.PISDKRegistryDirectoryProvider_UpdateAlias_Not_an_alias__but_a_connection, "alias");
                }

                PIServerAlias existingAlias;
                if (!_regSchema.Aliases.TryGetValue(alias.Name, out existingAlias))
                {
                    throw new ArgumentException(Localizable.PISDKRegistryDirectoryProvider_UpdateAlias_Does_not_exist_in_alias_list, "alias");
                }

                PIService srv;
                if (!_regSchema.Services.TryGetValue(alias.ServerPath, out srv))
                {
                    throw new ArgumentException(Localizable.PISDKRegistryDirectoryProvider_UpdateAlias_Alias_does_not_point_to_a_valid_connection, "alias");
                }

                //when alias is updated, directory provider will always set the alias to reference a connection by name.
                existingAlias.ServiceName = srv.Name;

                _regSchema.Aliases[alias.Name] = existingAlias;

            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.UpdateAlias);
            }
        }

        /// <summary>
        /// Will return a tuple representing the name of the alias and the associated server's service name.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetAliases()
        {
            return _regSchema.Aliases.Values.Select(alias => new KeyValuePair<string, string>(alias.Name, alias.ServiceName));
        }

        /// <summary>
        /// Will edit the defined server entry.
        /// </summary>
        /// <param name="connection">
        /// The existing server in the connection table.
        /// </param>
        public void UpdateConnection(ConnectionEntity connection)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.UpdateConnection);
            try
            {
                if (connection == null) { throw new ArgumentNullException("connection"); }

                // A port of 0 means "use the default" and becomes 5450; negative ports then fail
                // the next check.
                if (connection.ServerPort == 0) { connection.ServerPort = 5450; }

                if (connection.ServerPort <= 0)
                {
                    throw new ArgumentOutOfRangeException("connection", Localizable.PISDKRegistryDirectoryProvider_AddConnection_Non_positive_port_number_);
                }

                // A name that exists as an alias cannot be edited as a connection.
                if (_regSchema.Aliases.ContainsKey(connection.Name))
                {
                    throw new ArgumentException(Localizable.PISDKRegistryDirectoryProvider_UpdateConnection_Not_a_connection_configuration__but_an_alias_, "connection");
                }

                //retrieve PIService by original name
                PIService service;
                if (!_regSchema.Services.TryGetValue(connection.Name, out service))
                {
                    throw new ArgumentException(Localizable.PISDKRegistryDirectoryProvider_UpdateConnection_Connection_does_not_exist_in_service_list_, "connection");
                }

                // The duplicate-path check runs only when the path actually changes, so saving an
                // entry with its own path, even in different case, is not treated as a duplicate.
                if (string.Compare(connection.ServerPath, service.Path, StringComparison.InvariantCultureIgnoreCase) != 0
                    && _regSchema.FindServicesByServerPath(connection.ServerPath).FirstOrDefault() != null)
                {
                    throw new ArgumentException(Localizable.PISDKRegistryDirectoryProvider_UpdateConnection_Unable_to_edit_server_path__Duplicate_server_path_found_in_service_list_, "connection");
                }

                //Preseve old server ID value when ID is unavailable in the connection entity (used by connection manager utility)
                if (!string.IsNullOrWhiteSpace(service.ServerID))
                {
                    connection.ServiceUid = service.ServerID;
                }

                // For a collective, only per-member timeouts and priorities change; path and port
                // stay as stored.
                if (service.IsCollective)
                {
                    ConnectionBinding binding = connection.Binding;
                    // A non-collective binding for a collective entry writes the service back
                    // unchanged and returns, so role information is not lost.
                    if (binding == null || !binding.IsCollective)
                    {
                        // We are not changing anything on a collective w/o role info. This can happen when the 
                        // caller is not RWS collective-aware and only un-associates aliases with the connection
                        // that are about to be deleted. The subsequent delete operation will fail if we change the
                        // role-enabled connection to a role-less configuration.
                        _regSchema.Services[connection.Name] = service;
                        return;
                    }

                    foreach (var member in service.Servers)
                    {
                        // Every member needs a role entry keyed by its ServerID; a missing one
                        // throws KeyNotFoundException from the indexer.
                        var roles = binding.RoleSettings[member.ServerID];
                        member.ConnectTimeout = (int)roles.OpenTimeout.TotalSeconds;
                        member.CallTimeout = (int)roles.OperationTimeout.TotalSeconds;

                        // Members updated before a zero priority keep their new timeouts in
                        // memory, but the service is not written back because the throw skips the
                        // final assignment.
                        if (roles.Priority == 0)
                        {
                            throw new ArgumentOutOfRangeException("connection", string.Format(Localizable.PISDKRegistryDirectoryProvider_UpdateConnection_Zero_priority, service.Name));
                        }

                        member.Priority = roles.Priority;
                    }
                }
                else
                {
                    service.Path = connection.ServerPath;
                    service.Port = connection.ServerPort;
                    ConnectionBinding binding = connection.Binding;

                    //To be safe - PIDs from SDKMemSrv or Data PipeServer does not write a != 0 value to "Servers" table, which is supposed to store the server timeout settings.
                    if (binding != null)
                    {
                        service.Servers[0].CallTimeout = (int)binding.OperationTimeout.TotalSeconds;
                        service.Servers[0].ConnectTimeout = (int)binding.OpenTimeout.TotalSeconds;
                    }
                }

                _regSchema.Services[connection.Name] = service;
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.UpdateConnection);
            }
        }

        /// <summary>
        /// Will modify an entry in the connection table.
        /// </summary>
        /// <param name="connection">
        /// The modified server.
        /// </param>
        /// <returns>
        /// Will return a modified service entry if the ServerPath, ServerVersion (ReplicationSequenceNumber) or IsRemote property for the respective role are not in sync.
        /// </returns>
        /// <exception cref="System.Configuration.ConfigurationErrorsException">When the service entry is corrupted.</exception>
        ServiceEntity IDirectoryProvider.UpdateService(string configName, ServiceEntity service)
        {
            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.UpdateService);
            try
            {
                // The port check runs before the lock is taken, so a corrupted collective is
                // rejected without touching the registry.
                if (service.Type == ServiceEntityType.Collective && service.Roles.Values.Any(role => role.Host.Port <= 0))
                {
                    throw new ConfigurationErrorsException("Connect to collective: " + configName + ". Non-positive port number in at least one role. PI server table may be corrupted.");
                }

                ServiceEntity updatedService;
                // Reading and rewriting the registry entry happens under one lock so concurrent
                // updates of the same service cannot interleave between the lookup and the write.
                lock (_lock)
                {
                    PIService currentService;
                    if (!_regSchema.Services.TryGetValue(configName, out currentService))
                    {
                        // When the entry is not in the registry, the caller's service is returned
                        // unchanged and nothing is written.
                        return service;
                    }

                    // The only publicly available method is to attempt a switch to a configuration in a backup domain. Therefore,
                    // there is no implementation of UpdateDomainService in PISDKRegistryDirectoryProvider.
                    var servicesWithID = _regSchema.FindServicesByID(service.ID);
                    var matchingService = servicesWithID.FirstOrDefault();
                    // An ID already owned by another entry is rejected; a match under the same
                    // name (compared case-insensitively) is the entry being updated, so it is
                    // allowed.
                    if (matchingService != null && string.Compare(matchingService.Name, configName, StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        throw new PIDuplicateIDException("Confirmed server entry with duplicate Server ID already exists: " + matchingService.Name, matchingService.Name);
                    }

                    // Builds the replacement from the stored connection for configName combined
                    // with the incoming service, then picks one of four registry updates depending
                    // on whether the old and new entries are collective.
                    PIService newService = new PIService(service.Name, ((IDirectoryProvider)this).GetConnection(configName), service);

                    //If service is not collective and newService is not collective change one and leave the other.
                    if (!currentService.IsCollective && !newService.IsCollective)
                    {
                        _regSchema.Services[configName] = newService; //(re)set other values
                    }
                    else if (currentService.IsCollective && newService.IsCollective)
                    {
                        //A collective member switch will always be handled. service.IsConnected is handled
                        _regSchema.UpdateCollective(currentService, newService);
                    }
                    else if (!currentService.IsCollective && newService.IsCollective)
                    {
                        //Connect to collective. Update registry entry by making path/port reserved for recovering.
                        //The member entry with the role in question which server entry also uses is updated with the same path/port.

                        //Need a Member server entry with the same ServerID(the current, not the "recovering", role uid).
                        RoleEntity cr = service.CurrentRole;
                        // The member whose ID matches the current role takes that role's default
                        // path before the upgrade, so the member and the service keep the same
                        // address.
                        var matchingMemberServer = newService.Servers.FirstOrDefault(x => string.Equals(x.ServerID, cr.Uid));

                        if (matchingMemberServer != null)
                            matchingMemberServer.Path = cr.DefaultPath;

                        _regSchema.UpgradeToCollective(currentService, newService);
                    }
                    else
                    {
                        //Connect to a normal PIServer. Remove the member entries under collective root
                        _regSchema.DowngradeFromCollective(currentService, newService);
                    }
                }

                // Re-reads the stored entry outside the lock, through the public GetConnection,
                // which rebuilds the whole connection table.
                updatedService = GetService(GetConnection(configName));

                //Copy version to avoid pulling this to later transaction
                foreach (RoleEntity r in updatedService.Roles.Values)
                {
                    r.Version = service.Roles[r.Uid].Version;
                }
                return updatedService;
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.UpdateService);
            }
        }

        /// <summary>
        /// Reads the registry directly and ignores load errors; an alias resolves to its target
        /// service's connection, and null is returned when neither a service nor a resolvable alias
        /// matches.
        /// </summary>
        ConnectionEntity IDirectoryProvider.GetConnection(string connectionUid)
        {
            PIService srv;
            if (_regSchema.Services.TryGetValue(connectionUid, out srv))
            {
                return srv.ToConnectionEntity();
            }

            PIServerAlias alias;
            if (_regSchema.Aliases.TryGetValue(connectionUid, out alias) && _regSchema.Services.TryGetValue(alias.ServiceName, out srv))
            {
                return srv.ToConnectionEntity();
            }
            return null;
        }

        /// <summary>
        /// Will look up the supplied name in the connection table.
        /// </summary>
        /// <returns>
        /// Will return the matching connection entry, or null if none is found.
        /// </returns>
        public ConnectionEntity GetConnection(string connectionUid)
        {
            ConnectionEntity cEntity;

            // Builds the full connection table on every call, so the lookup also returns aliases
            // and entries with a LoadError, and can throw
            // PIDefaultConnectionEntityNotFoundException.
            var table = GetConnectionTable();
            if (table.Connections.TryGetValue(connectionUid, out cEntity))
            {
                return cEntity;
            }
            return null;
        }

        /// <summary>
        /// Will attempt to find a matching entry. For faster performance, the caller can pass the name of the alias in connection.Name
        ///     and the names of aliases and servers will be looked up. If not found, the text in connection.Name
        ///     and the server path provided in connection.ServerPath will be used to find the entry.
        /// </summary>
        /// <returns>
        /// Will return a fully populated service entry if a matching entry is found.
        /// </returns>
        public ServiceEntity GetService(ConnectionEntity connection)
        {
            if (connection == null) { throw new ArgumentNullException("connection"); }
            if (string.IsNullOrWhiteSpace(connection.ServerPath) || string.IsNullOrWhiteSpace(connection.Name))
            {
                throw new ArgumentException(Localizable.PISDKRegistryDirectoryProvider_GetService_Server_s_name_and_server_path_cannot_be_empty, "connection");
            }

            DirectoryProviderTrace.TraceMethodEnter(GetType(), TracingResource.GetService);
            try
            {
                //fist extract the user purposed service name. Normally used by connection manager.
                string serviceName = _regSchema.Aliases.ContainsKey(connection.Name) ? connection.ServerPath : connection.Name;

                //if nothing found on the serverPath, do a server name lookup - this happens for aliases
                PIService srv;
                // Returns null when nothing matches, not an exception.
                if (!string.IsNullOrWhiteSpace(serviceName) && _regSchema.Services.TryGetValue(serviceName, out srv))
                {
                    return srv.ToServiceEntity();
                }
                return null;
            }
            finally
            {
                DirectoryProviderTrace.TraceMethodExit(GetType(), TracingResource.GetService);
            }
        }
    }
}
