/*
 * Maps an alias name to a service name and builds the ConnectionEntity for that alias.
 * ToConnectionEntity looks the service up in the shared registry schema's Services. A found
 * collective service gets a binding with one RoleSettings per server. Any other found service gets
 * a basic binding that carries the first server's timeouts and the service port. Equality compares
 * name and service name ignoring case, while hashing uses the name alone.
 */
namespace OSIsoft.PI.Configuration.Schema
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal sealed class PIServerAlias : IEquatable<PIServerAlias>
    {
        public string Name { get; }

        public string ServiceName { get; set; }

        public PIServerAlias(string name)
        {
            Name = name;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            return Equals(obj as PIServerAlias);
        }

        public bool Equals(PIServerAlias other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // ServiceName is not set by the constructor; a null ServiceName equals only
            // another null ServiceName.
            return Name.Equals(other.Name, StringComparison.InvariantCultureIgnoreCase) &&
                   string.Equals(ServiceName, other.ServiceName, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Only the upper-cased name is hashed, so aliases differing only in ServiceName collide
        /// and Equals separates them.
        /// </summary>
        public override int GetHashCode() => Name.ToUpperInvariant().GetHashCode();

        public override string ToString() => $"{Name} ==> {ServiceName}";

        /// <summary>
        /// Passing null makes the overload below use the schema's current security modes.
        /// </summary>
        public ConnectionEntity ToConnectionEntity() => this.ToConnectionEntity(null);

        /// <summary>
        /// Returns an entity even for an unknown service; it then has only ServerPath, Uid and Name
        /// set, with Uid and Name both the alias name, and no binding.
        /// </summary>
        public ConnectionEntity ToConnectionEntity(List<PISecurityMode> securityModes)
        {
            var connectionEntity = new ConnectionEntity
            {
                ServerPath = ServiceName,
                Uid = Name,
                Name = Name
            };

            var schema = PISDKRegistrySchema.Instance;
            PIService srv;
            if (!schema.Services.TryGetValue(ServiceName, out srv))
                return connectionEntity;
            
            // A blank service ServerID is stored as an empty string rather than passed through.
            connectionEntity.ServiceUid = string.IsNullOrWhiteSpace(srv.ServerID) ? string.Empty : srv.ServerID;

            // Each binding below receives its own copy of this list, so later changes to the
            // caller's or the schema's list do not reach the entity.
            if (securityModes == null)
                securityModes = schema.SecurityModes.ToList();

            // A collective service describes each member server as role settings; the binding
            // itself gets no port or timeouts.
            if (srv.IsCollective)
            {
                var collectiveBinding = new ConnectionBinding
                {
                    Uid = srv.ServerID,
                    SecurityModes = new List<PISecurityMode>(securityModes),
                    BindingBehaviorType = BindingBehaviorType.Collective,
                    RoleSettings = new RoleSettingsList()
                };

                // Servers are added in the order the service lists them.
                foreach (var piServer in srv.Servers)
                {
                    collectiveBinding.RoleSettings.Add(piServer.ToRoleSettings());
                }

                connectionEntity.Binding = collectiveBinding;
            }
            else
            {
                // For a basic binding the service's first server supplies both timeouts, converted
                // from whole seconds, so the service needs at least one server.
                var binding = new ConnectionBinding
                {
                    Uid = srv.ServerID,
                    SecurityModes = new List<PISecurityMode>(securityModes),
                    BindingBehaviorType = BindingBehaviorType.Basic,
                    OperationTimeout = TimeSpan.FromSeconds(srv.Servers[0].CallTimeout),
                    OpenTimeout = TimeSpan.FromSeconds(srv.Servers[0].ConnectTimeout)
                };

                connectionEntity.Binding = binding;
                // Only the basic case sets the port on the entity, taken from the service.
                connectionEntity.ServerPort = srv.Port;
            }

            return connectionEntity;
        }
    }
}
