/*
 * Binds a connection to one role of a service and keeps returning that role, so reconnects go back
 * to the same role and never move to another. Bind picks the role by how many roles the service
 * has. With none, it builds a role from the configured server path and port. With one, it takes
 * that role. With several, it takes the first role by priority for a collective binding, or else
 * the single primary. Bind then loads the open and operation timeouts, either from that role's
 * settings or from the binding. The timeout getters and setters read and write those two fields
 * whatever role they are passed.
 */
using System;
using System.Linq;
using ERRORS = OSIsoft.PI.Resources.Localizable;

namespace OSIsoft.PI.Net
{
    using Configuration;
    using Diagnostics;

    /// <summary>
    /// Represents the "Reconnect" binding behavior where connectivity is maintained with the
    /// principal role of a given <see cref="ServiceEntity"/> with no concern for promoting a secondary.
    /// This behavior will only respond to connectivity failures and will not seek to promote to the "highest
    /// priority" role.
    /// </summary>
    public class ReconnectBehavior : ConnectionBehavior
    {
        /// <summary>
        /// These defaults hold until Bind overwrites them, which happens only when the
        /// configuration has a binding, or until a Set call changes them.
        /// </summary>
        private TimeSpan _openTimeout = ConnectionBinding.DefaultOpenTimeout;
        private TimeSpan _operationTimeout = ConnectionBinding.DefaultOperationTimeout;

        /// <summary>
        /// Gets the <see cref="ConnectionPreference"/> of this behavior.
        /// </summary>
        public sealed override ConnectionPreference Preference
        {
            get
            {
                return ConnectionPreference.Reconnect;
            }
        }

        /// <summary>
        /// Gets the <see cref="BindingBehaviorType"/> of this behavior.
        /// </summary>
        public sealed override BindingBehaviorType Type
        {
            get
            {
                return BindingBehaviorType.Reconnect;
            }
        }

        internal override bool IsCollectiveAware
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the role chosen by Bind, so the next attempt targets the same role again.
        /// </summary>
        internal override RoleEntity GetNextRole()
        {
            return CurrentRole;
        }

        /// <summary>
        /// The role argument is ignored; one pair of timeouts serves every role passed in.
        /// </summary>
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

        internal override RoleEntity GetPrincipalRole()
        {
            return CurrentRole;
        }

        internal override bool ReconnectWhenDisconnected
        {
            get { return true; }
        }

        internal override bool ReconnectSynchronously
        {
            get { return false; }
        }

        internal override bool ReinvokeRPCWhenReconnected
        {
            get { return false; }
        }

        /// <summary>
        /// With a single attempt, TotalOpenTimeout below is just the one open timeout.
        /// </summary>
        internal override int MaxConnectionAttempts
        {
            get { return 1; }
        }

        internal override TimeSpan TotalOpenTimeout
        {
            get { return _openTimeout; }
        }

        internal override void Bind(Connection connection)
        {
            var config = connection.Configuration;
            // When the connection already has a role, only that role's service is examined, so the
            // switch below counts its roles rather than the whole service's.
            var service = connection.CurrentRole == null
                        ? connection.Service
                        : connection.CurrentRoleAsService;
            var binding = config.Binding;

            // A null service counts as zero roles and falls into the ad hoc host case.
            switch (service?.Roles.Count ?? 0)
            {
                case 0:
                    // No roles and no service UID means a bare path and port are targeted; a UID
                    // with no roles raises a configuration error instead.
                    if (string.IsNullOrWhiteSpace(config.ServiceUid))
                    {
                        var host = new HostEntity
                        {
                            Path = config.ServerPath,
                            Port = config.ServerPort
                        };
                        var role = new RoleEntity { Host = host };
                        CurrentRole = role;
                    }
                    else
                    {
                        throw new PIConfigurationException(ERRORS.NoMember);
                    }
                    break;
                case 1:
                    // The sole role is taken whatever its type.
                    CurrentRole = service.Roles.Values[0];
                    break;
                default:
                    // For example, a collective of three roles is ordered by the binding's role
                    // settings and the first is taken; an empty ordered list is an error.
                    if (binding.IsCollective)
                    {
                        var settings = binding.RoleSettings;
                        var roles = service.Roles.OrderByPriority(settings);

                        if (roles.Any() == false)
                        {
                            throw new PIConfigurationException(ERRORS.NoActiveCollectiveMember);
                        }

                        CurrentRole = roles[0];
                    }
                    else
                    {
                        // SingleOrDefault throws InvalidOperationException if more than one role
                        // is primary; with none it yields null, which the check below turns into a
                        // configuration error.
                        CurrentRole = service.Roles.Values.SingleOrDefault(
                            role => role.Type == RoleEntityType.Primary);

                        // if no primary is obtained from the service entity, error
                        if (CurrentRole == null)
                        {
                            throw new PIConfigurationException(ERRORS.NoPrimaryServerConfig);
                        }
                    }
                    break;
            }

            // If role settings are present, get current role-specific timeout settings.
            if (binding != null)
            {
                RoleSettings roleSettings;
                // The null check keeps a role without a UID, such as one built in the zero-role
                // case, from being looked up; such a role uses the binding-wide timeouts.
                if (binding.IsCollective && CurrentRole.Uid != null && binding.RoleSettings.TryGetValue(CurrentRole.Uid, out roleSettings))
                {
                    _openTimeout = roleSettings.OpenTimeout;
                    _operationTimeout = roleSettings.OperationTimeout;
                }
                else
                {
                    _openTimeout = config.Binding.OpenTimeout;
                    _operationTimeout = config.Binding.OperationTimeout;
                }
            }
        }

        /// <summary>
        /// Nothing is cleared; the role and timeouts stay until the next Bind or Set call replaces
        /// them.
        /// </summary>
        internal override void Reset()
        {
        }
    }
}
