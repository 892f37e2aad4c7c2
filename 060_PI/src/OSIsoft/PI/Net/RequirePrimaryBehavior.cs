using System;
using System.Linq;
using ERRORS = OSIsoft.PI.Resources.Localizable;

namespace OSIsoft.PI.Net
{
    using Configuration;
    using Diagnostics;

    /// <summary>
    /// Represents the "RequirePrimary" binding behavior where connectivity is maintained with the
    /// principal or "primary" role of a given <see cref="ServiceEntity"/>.
    /// This behavior will only respond to connectivity failures and will not seek to promote to
    /// a given or "highest priority" role.
    /// </summary>
    public sealed class RequirePrimaryBehavior : ConnectionBehavior
    {
        private TimeSpan _openTimeout = ConnectionBinding.DefaultOpenTimeout;
        private TimeSpan _operationTimeout = ConnectionBinding.DefaultOperationTimeout;

        /// <summary>
        /// Gets the <see cref="BindingBehaviorType"/> of this behavior.
        /// </summary>
        public override BindingBehaviorType Type
        {
            get
            {
                return BindingBehaviorType.Reconnect;
            }
        }

        /// <summary>
        /// Gets the <see cref="ConnectionPreference"/> of this behavior.
        /// </summary>
        public override ConnectionPreference Preference
        {
            get
            {
                return ConnectionPreference.RequirePrimary;
            }
        }

        internal override RoleEntity GetPrincipalRole()
        {
            return CurrentRole;
        }

        internal override RoleEntity GetNextRole()
        {
            return CurrentRole;
        }

        internal override TimeSpan GetOpenTimeout(RoleEntity role)
        {
            return _openTimeout;
        }

        internal override TimeSpan GetOperationTimeout(RoleEntity role)
        {
            return _operationTimeout;
        }

        internal override void SetOpenTimeout(RoleEntity role, TimeSpan timeout)
        {
            _openTimeout = timeout;
        }

        internal override void SetOperationTimeout(RoleEntity role, TimeSpan timeout)
        {
            _operationTimeout = timeout;
        }

        internal override TimeSpan TotalOpenTimeout
        {
            get { return _openTimeout; }
        }

        internal override void Bind(Connection connection)
        {
            var service = connection.Service;
            var config = connection.Configuration;
            // The connection's role is read before CurrentRole is changed below, because its
            // transient type later decides whether to switch roles.
            var role = connection.CurrentRole;

            // Only assume the current role if it is non-transient.
            if (role != null && role.Type != RoleEntityType.Transient)
            {
                CurrentRole = role;
            }

            // If the role is unknown, find the service's primary role.
            if (CurrentRole == null)
            {
                // Takes the only non-transient role as the primary. No such role raises
                // NoPrimaryServerConfig, and more than one makes SingleOrDefault throw.
                CurrentRole = service.Roles.Values.SingleOrDefault(
                        x => x.Type != RoleEntityType.Transient)
                    ?? throw new PIConfigurationException(ERRORS.NoPrimaryServerConfig);
            }

            var bindingSettings = config.Binding;
            // A collective role entry with Priority -1 cannot act as the required primary, so
            // binding fails. Roles without an entry fall back to the binding-wide timeouts.
            if (bindingSettings.IsCollective && bindingSettings.RoleSettings.TryGetValue(CurrentRole.Uid, out RoleSettings roleSettings))
            {
                if (roleSettings.Priority == -1)
                {
                    throw new PIConfigurationException(ERRORS.PrimaryWithNegativePriority);
                }

                _openTimeout = roleSettings.OpenTimeout;
                _operationTimeout = roleSettings.OperationTimeout;
            }
            else
            {
                _openTimeout = bindingSettings.OpenTimeout;
                _operationTimeout = bindingSettings.OperationTimeout;
            }

            // Switch to the principal role if the connection is currently transient.
            if (role != null && role.Type == RoleEntityType.Transient)
            {
                ExecutionTrace.TraceStartChildConnection(connection.Uid, service.Name, CurrentRole);

                connection.SwitchRole(CurrentRole);

                ExecutionTrace.TraceEndChildConnections(connection.Uid, service.Name, CurrentRole);
            }
        }

        internal override bool IsCollectiveAware
        {
            get { return false; }
        }

        /// <summary>
        /// Only one attempt is made, so TotalOpenTimeout is the single open timeout.
        /// </summary>
        internal override int MaxConnectionAttempts
        {
            get { return 1; }
        }

        internal override bool ReconnectWhenDisconnected
        {
            get { return true; }
        }

        internal override void Reset()
        {
        }
    }
}
