using OSIsoft.PI.Configuration.Schema;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace OSIsoft.PI.Configuration.Schema
{
    /// <summary>
    /// A simple class representation of a PIService
    /// </summary>
    internal sealed partial class PIService : IEquatable<PIService>
    {
        /// <summary>
        /// Creates a new PIService instance
        /// </summary>
        /// <param name="name"></param>
        public PIService(string name)
        {
            // A new service starts as an unconfirmed standalone with no members, port 5450 and
            // empty strings, so Equals and ToConnectionEntity never meet a null Path or
            // ConfigString.
            Servers = new List<PIServer>();
            Name = name;
            ServerID = string.Empty;
            Path = string.Empty;
            Port = 5450;
            ConfigString = string.Empty;
            IsCollective = false;
        }

        /// <summary>
        /// Creates a new <see cref="PIService"/> instance from the given <see cref="PIServer" />
        /// </summary>
        /// <param name="server"></param>
        public PIService(PIServer server)
        {
            // This mutates the caller's PIServer. Its node type, ID and priority are cleared so
            // that the lone member carries no collective role data.
            server.NodeType = PIServerNodeType.UnSpecified;
            server.ServerID = string.Empty;
            server.Priority = 0;

            // ServerID is not assigned here, so it stays null and IsConfirmed is false.
            // IsCollective also stays false.
            Name = server.Name;
            Path = server.Path;
            Port = server.Port;
            ConfigString = string.Empty;
            Servers = new List<PIServer> { server };
        }

        /// <summary>
        /// Creates a new <see cref="PIService"/> instance from the given <see cref="ServiceEntity"/>
        /// </summary>
        /// <param name="name"></param>
        /// <param name="connection"></param>
        /// <param name="service"></param>
        public PIService(string name, ConnectionEntity connection, ServiceEntity service)
        {
            // Every later branch reads at least one role: CurrentRole, the role loop, or First().
            // An empty role table is rejected before any of them runs.
            if (service.Roles.Count == 0)
            {
                throw new ConfigurationErrorsException("No roles listed in server metadata. The server configuration is corrupted.");
            }

            IsCollective = (service.Type == ServiceEntityType.Collective);
            ServerID = service.ID;
            if (IsCollective)
            {
                Name = name;
                ConfigString = service.ID;
                // The stored change time is a count of whole seconds since
                // Constants.BeginningOfPITime. A missing timestamp is kept as 0. The cast
                // truncates, so a change 90.7 seconds after that start is stored as 90.
                // ToServiceEntity reverses this with AddSeconds.
                var config_time = 0;
                if (service.LastCollectiveConfigChange.HasValue)
                {
                    config_time = (int)(service.LastCollectiveConfigChange.Value - Constants.BeginningOfPITime).TotalSeconds;
                }
                LastCollectiveConfigChange = config_time;

                // For a collective, the service-level Path and Port come from the role that is
                // current, while each member below keeps its own role path and port.
                var current_role = service.CurrentRole;
                Path = current_role.GetPath();
                Port = current_role.Host.Port;

                // populate individual
                Servers = new List<PIServer>(service.Roles.Count);
                var binding = connection.Binding;
                foreach (var role in service.Roles.Values)
                {
                    var server = new PIServer(role.Name)
                    {
                        ServerID = role.Uid,
                        NodeType = (PIServerNodeType)role.Type,
                        Path = role.GetPath(),
                        Port = role.Host.Port
                    };
                    // A collective binding holds per-role settings keyed by role Uid. A role with
                    // no entry keeps the PIServer defaults for its timeouts and priority.
                    if (binding.IsCollective)
                    {
                        RoleSettings rsModel;
                        if (binding.RoleSettings.TryGetValue(role.Uid, out rsModel))
                        {
                            server.CallTimeout = (int)rsModel.OperationTimeout.TotalSeconds;
                            server.ConnectTimeout = (int)rsModel.OpenTimeout.TotalSeconds;
                            server.Priority = rsModel.Priority;
                        }
                    }
                    else
                    {
                        // With a non-collective binding, every member gets the same binding-wide
                        // timeouts and a fixed priority of 1.
                        if (binding != null)
                        {
                            server.CallTimeout = (int)binding.OperationTimeout.TotalSeconds;
                            server.ConnectTimeout = (int)binding.OpenTimeout.TotalSeconds;
                        }
                        server.Priority = 1;
                    }

                    Servers.Add(server);
                }
            }
            else
            {
                // A standalone service takes its name, path and port from the local connection.
                // Only the ID of the first role is taken from the server table.
                Name = connection.Name;
                ConfigString = string.Empty;
                // create individual
                var role = service.Roles.Values.First();
                // A port of 0 or less in the role is treated as unset and is not reported. A real
                // mismatch is only traced, and the local port still wins.
                if (role.Host.Port > 0 && role.Host.Port != connection.ServerPort)
                {
                    System.Diagnostics.Trace.TraceError("Port number in server table ({0}) is inconsistent with local setting ({1}). Keep local setting. User should check the server configuration.", role.Host.Port, connection.ServerPort);
                }

                var server = new PIServer(connection.Name)
                {
                    ServerID = role.Uid,
                    Path = connection.ServerPath, // Use the Path property in ConnectionEntity if the service is standalone, while the Path property in role record is used in the collective list.
                    Port = connection.ServerPort,
                    NodeType = PIServerNodeType.UnSpecified
                };

                Path = server.Path;
                Port = server.Port;

                // set properties at PIServer level
                var binding = connection.Binding;
                // A collective binding on a standalone service holds no binding-wide timeouts to
                // copy, so the server keeps its defaults.
                if (!binding.IsCollective)
                {
                    server.CallTimeout = (int)binding.OperationTimeout.TotalSeconds;
                    server.ConnectTimeout = (int)binding.OpenTimeout.TotalSeconds;
                }
                Servers = new List<PIServer> { server };
            }
        }

        /// <summary>
        /// Builds the stored service record. The collective change time goes back from seconds to
        /// an absolute time, and stays null for a standalone.
        /// </summary>
        public ServiceEntity ToServiceEntity()
        {
            var s = new ServiceEntity() { Name = Name };
            s.ID = this.ServerID ?? string.Empty;
            s.Type = (this.IsCollective ? ServiceEntityType.Collective : ServiceEntityType.Independent);
            s.LastCollectiveConfigChange = (this.IsCollective ? Constants.BeginningOfPITime.AddSeconds(this.LastCollectiveConfigChange) : ((DateTime?)null));
            // Roles are written only for a collective or for a standalone whose ID is confirmed.
            // An unconfirmed standalone is stored with an empty role table.
            if (this.IsCollective || !string.IsNullOrWhiteSpace(this.ServerID))
            {
                var rList = s.Roles;
                for (int i = 0; i < this.Servers.Count; i++)
                {
                    rList.Add(this.Servers[i].ToRoleEntity());
                }
            }
            return s;
        }

        public ConnectionEntity ToConnectionEntity()
        {
            return ToConnectionEntity(null);
        }

        /// <summary>
        /// Creates a ConnectionEntity that represents the <see cref="PIService"/> instance.
        /// </summary>
        public ConnectionEntity ToConnectionEntity(List<PISecurityMode> securityModes)
        {
            var c = new ConnectionEntity()
            {
                ServerPath = this.IsCollective ? Name : Path,
                ServiceUid = this.ServerID,
                ServerPort = Port,
                Uid = this.Name,
                Name = this.Name
            };

            if (securityModes == null)
            {
                // This is a copy of the registry's list, so the binding does not share the
                // registry's collection.
                securityModes = PISDKRegistrySchema.Instance.SecurityModes.ToList();
            }
            if (IsCollective)
            {
                // The binding-wide timeouts come from the primary member, or from the first member
                // when there is no primary. An empty Servers list throws here.
                var binding = new ConnectionBinding()
                {
                    BindingBehaviorType = BindingBehaviorType.Collective,
                    OpenTimeout = TimeSpan.FromSeconds(Primary?.ConnectTimeout ?? Servers[0].ConnectTimeout),
                    OperationTimeout = TimeSpan.FromSeconds(Primary?.CallTimeout ?? Servers[0].CallTimeout),
                    SecurityModes = securityModes,
                    Uid = this.ServerID,
                    RoleSettings = new RoleSettingsList()
                };
                var settings = binding.RoleSettings;
                foreach (var server in this.Servers)
                {
                    settings.Add(server.ToRoleSettings());
                }
                c.Binding = binding;
            }
            else
            {
                var binding = new ConnectionBinding()
                {
                    BindingBehaviorType = BindingBehaviorType.Independent,
                    OpenTimeout = TimeSpan.FromSeconds(Servers[0].ConnectTimeout),
                    OperationTimeout = TimeSpan.FromSeconds(Servers[0].CallTimeout),
                    SecurityModes = securityModes,
                    Uid = this.ServerID
                };
                c.Binding = binding;
            }

            return c;
        }

        /// <summary>
        /// Gets the service name
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets or sets the service server ID
        /// </summary>
        public string ServerID { get; set; }

        /// <summary>
        /// Gets or sets the service config string
        /// </summary>
        public string ConfigString { get; set; }

        /// <summary>
        /// Gets or sets the flag that indicates if the service is a collective
        /// </summary>
        public bool IsCollective { get; set; }

        /// <summary>
        /// Gets or sets the service last change timestamp in seconds elapsed since the beginning of PI time
        /// </summary>
        public int LastCollectiveConfigChange { get; set; }

        /// <summary>
        /// Gets the value indicating if this service instance represents the service
        /// that is currently the default service as determined by registry entries.
        /// </summary>
        public bool IsDefaultServer => PISDKRegistrySchema.Instance.DefaultServer.Equals(Name, StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// Gets or sets the service location.  If the service is a collective, this is the
        /// subscribing alias.  If the service is stand-alone, this is the server's fully
        /// qualified domain name.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the service port number
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Gets or sets the current list of <see cref="PIServer"/> instances that serves
        /// the service.
        /// </summary>
        public List<PIServer> Servers { get; set; }

        /// <summary>
        /// Gets the value indicating the primary server if it exists.
        /// </summary>
        private PIServer Primary => Servers.FirstOrDefault((svc => svc.NodeType == PIServerNodeType.Primary));

        /// <summary>
        /// Gets the value indicating whether the <see cref="ServerID"/> has been validated.
        /// </summary>
        public bool IsConfirmed => !string.IsNullOrWhiteSpace(ServerID);

        #region IEquatable Members

        public override bool Equals(object obj) => Equals(obj as PIService);
        /// <summary>
        /// The hash uses only the upper-cased name, so instances that are equal also match in hash
        /// under the case-insensitive name comparison in Equals.
        /// </summary>
        public override int GetHashCode() => Name.ToUpperInvariant().GetHashCode();

        public override string ToString() => Name + ": " + ServerID + " (" + (this.IsCollective ? "Collective" : "Standalone") + ")";

        public bool Equals(PIService other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
#pragma warning disable RCS1077 // Optimize LINQ method call. Use expression to see the evaluation of each statement.
            // All short-circuits at the first false, so later comparisons and their trace lines
            // are not evaluated.
            return MemberwiseEquals(other).All(result => result);
#pragma warning restore RCS1077 // Optimize LINQ method call.
        }
        private IEnumerable<bool> MemberwiseEquals(PIService other)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("ServerID: {0}, {1}, {2}", ServerID, other.ServerID, string.Compare(ServerID, other.ServerID, StringComparison.InvariantCultureIgnoreCase) == 0));
            yield return string.Equals(ServerID, other.ServerID, StringComparison.InvariantCultureIgnoreCase);
            System.Diagnostics.Trace.WriteLine(string.Format("Name: {0}, {1}, {2}", Name, other.Name, string.Compare(Name, other.Name, StringComparison.InvariantCultureIgnoreCase) == 0));
            yield return Name.Equals(other.Name, StringComparison.InvariantCultureIgnoreCase);
            System.Diagnostics.Trace.WriteLine(string.Format("Path: {0}, {1}, {2}", Path, other.Path, string.Compare(Path, other.Path, StringComparison.InvariantCultureIgnoreCase) == 0));
            yield return Path.Equals(other.Path, StringComparison.InvariantCultureIgnoreCase);
            System.Diagnostics.Trace.WriteLine(string.Format("Port: {0}, {1}, {2}", Port, other.Port, Port == other.Port));
            yield return Port == other.Port;
            System.Diagnostics.Trace.WriteLine(string.Format("ConfigString: {0}, {1}, {2}", ConfigString, other.ConfigString, string.Compare(ConfigString, other.ConfigString, StringComparison.InvariantCultureIgnoreCase) == 0));
            yield return ConfigString.Equals(other.ConfigString, StringComparison.InvariantCultureIgnoreCase);

            System.Diagnostics.Trace.WriteLine(string.Format("IsCollective: {0}, {1}, {2}", IsCollective, other.IsCollective, IsCollective == other.IsCollective));
            yield return IsCollective == other.IsCollective;

            System.Diagnostics.Trace.WriteLine(string.Format("IsDefaultServer: {0}, {1}, {2}", IsDefaultServer, other.IsDefaultServer, IsDefaultServer == other.IsDefaultServer));
            yield return IsDefaultServer == other.IsDefaultServer;

            System.Diagnostics.Trace.WriteLine(string.Format("Servers.Count: {0}, {1}, {2}", Servers.Count, other.Servers.Count, Servers.Count == other.Servers.Count));
            yield return Servers.Count == other.Servers.Count;
            // Each member is matched to the other service's member by name, ignoring case. A
            // missing match is compared against null.
            yield return Servers.TrueForAll((server) =>
            {
                var otherSvr = other.Servers.Find((svr) => { return string.Compare(server.Name, svr.Name, StringComparison.InvariantCultureIgnoreCase) == 0; });
                System.Diagnostics.Trace.WriteLineIf(otherSvr == null, "cannot find a PIServer object matching the search");
                return server.Equals(otherSvr);
            });
        }
        #endregion
    }
}
