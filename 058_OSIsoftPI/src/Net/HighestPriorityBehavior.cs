using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents a connection behavior that prefers the highest priority role for connection.
    /// </summary>
    [DebuggerDisplay("Preference = HighestPriority")]
    public class HighestPriorityBehavior : ConnectionBehavior
    {
        private bool _overrideSettings;
        private Int32 _position;
        private PIRoleSettingsList _roleSettings;
        /// <summary>
        /// Roles in connection order. GetNextRole walks this list by index and
        /// MaxConnectionAttempts equals its count.
        /// </summary>
        private List<RoleEntity> _orderedRoles;
        /// <summary>
        /// Held as a delegate so the start-position rule is chosen separately from the walk in
        /// GetNextRole.
        /// </summary>
        private Func<IList<RoleEntity>, Int32> _getStartPosition;
        /// <summary>
        /// Set as a side effect of IsValidRole whenever a role of type Primary is examined, not
        /// only by Initialize.
        /// </summary>
        private RoleEntity PrimaryRole;

        /// <summary>
        /// Create a HighestPriorityBehavior <see cref="ConnectionBehavior"/>
        /// </summary>
        public HighestPriorityBehavior()
        {
            _overrideSettings = false;
            // -1 means no role has been chosen yet, so the first call to GetNextRole starts at
            // index 0.
            _position = -1;
            _getStartPosition = GetStartPosition;
        }

        /// <summary>
        /// Create a HighestPriorityBehavior <see cref="ConnectionBehavior"/>
        /// </summary>
        public HighestPriorityBehavior(string configName, IDirectoryProvider provider, PIRoleSettingsList roleSettings)
        {
            _getStartPosition = GetStartPosition;
            InternalConstructor(configName, provider, roleSettings);
        }

        /// <summary>
        /// Returns the preference.
        /// </summary>
        public override ConnectionPreference Preference
        {
            get { return ConnectionPreference.HighestPriority; }
        }

        /// <summary>
        /// Retrieves the relevant configuration type.
        /// </summary>
        public override PINetBindingBehaviorType Type
        {
            get { return PINetBindingBehaviorType.Failover; }
        }

        /// <summary>
        /// Retrieves the principal role for the collective. Does not take priority ordering into account.
        /// </summary>
        /// <returns>The principal role in this configured collective.</returns>
        public override RoleEntity GetPrincipalRole()
        {
            return PrimaryRole;
        }

        /// <summary>
        /// Returns true to indicate that this configuration is collective-aware.
        /// </summary>
        public override bool IsCollectiveAware
        {
            get { return true; }
        }

        /// <summary>
        /// Retrieves the next role for connection.
        /// If there was a previous connection, the algorithm proceeds to the highest priority
        /// for connection that is not the previous connected role.
        /// If there was no previous connection, the algorithm proceeds to the highest priority
        /// for connection that is not the highest role.
        /// </summary>
        /// <returns>The role that should be chosen for the connection.</returns>
        public override RoleEntity GetNextRole()
        {
            var role = base.CurrentRole;
            if (role != null)
            {
                // After a connected role, restart from the role that follows it in priority order,
                // wrapping to the start. Clearing the base role makes CurrentRole read from
                // _position from here on.
                _position = _getStartPosition(_orderedRoles);
                CurrentRole = null;
            }
            else
            {
                // if connection was made, _position would be at 0
                _position++;
                // Wraps around, so repeated failures cycle through every ordered role.
                if (_position == _orderedRoles.Count)
                {
                    _position = 0;
                }
            }

            role = _orderedRoles[_position];
            PIRoleSettings settings;
            if (!_roleSettings.TryGetValue(role.Uid, out settings))
            {
                settings = CreateDefaultRoleSettings(role);
                // A role missing from the settings is added with a priority equal to the list
                // count after the add, which places it after the roles already present.
                settings.Priority = _roleSettings.Count;
            }
            // Assigning these runs the overridden setters, which also write the values back into
            // the settings stored for the current role.
            OpenTimeout = settings.OpenTimeout;
            OperationTimeout = settings.OperationTimeout;
            return role;
        }

        /// <summary>
        /// Returns true to indicate that a disconnection should result in a reconnection attempt.
        /// </summary>
        public override bool ReconnectWhenDisconnected
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true to indicate that reconnections should be performed synchronously.
        /// </summary>
        public override bool ReconnectSynchronously
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true to indicate that a RPC should be reinvoked after a reconnection.
        /// </summary>
        public override bool ReinvokeRPCWhenReconnected
        {
            get { return true; }
        }

        /// <summary>
        /// Retrieves the maximum connection attempts for the configuration.
        /// </summary>
        /// <returns>The maximum connection attempts for this connection configuration.</returns>
        public override Int32 MaxConnectionAttempts
        {
            get { return _orderedRoles.Count; }
        }

        internal override void Bind(RoleEntity currentRole, ConnectionEntity configuration, ServiceEntity service)
        {
            // Settings passed to the constructor take precedence over the ones stored in the
            // binding.
            if (!_overrideSettings)
            {
                var binding = configuration.Binding as PICollectiveBinding;
                if (binding != null)
                {
                    _roleSettings = binding.RoleSettings;
                }
            }
            Initialize(service.Roles);
            if (currentRole != null)
            {
                CurrentRole = currentRole;
                PIRoleSettings setting;
                if (!_roleSettings.TryGetValue(CurrentRole.Uid, out setting))
                {
                    setting = CreateDefaultRoleSettings(CurrentRole);
                    setting.Priority = _roleSettings.Count;
                }
                OpenTimeout = setting.OpenTimeout;
                OperationTimeout = setting.OperationTimeout;
            }
        }

        /// <summary>
        /// Gets and sets the OpenTimeout value.
        /// </summary>
        public override TimeSpan OpenTimeout
        {
            set
            {
                base.OpenTimeout = value;
                if (_roleSettings != null && (base.CurrentRole != null || _position >= 0))
                {
                    PIRoleSettings settings;
                    // CurrentRole falls back to _orderedRoles[_position], so this setter needs
                    // either a base role or a valid position.
                    if (!_roleSettings.TryGetValue(CurrentRole.Uid, out settings))
                    {
                        settings = CreateDefaultRoleSettings(CurrentRole);
                        settings.Priority = _roleSettings.Count;
                    }
                    // The stored value is never below the binding minimum, even though the base
                    // property receives the value unchanged.
                    settings.OpenTimeout = Max(value, ConnectionBinding.MinOpenTimeout);
                }
            }
        }

        /// <summary>
        /// Gets and sets the OperationTimeout value.
        /// </summary>
        public override TimeSpan OperationTimeout
        {
            set
            {
                base.OperationTimeout = value;
                if (_roleSettings != null && (base.CurrentRole != null || _position >= 0))
                {
                    PIRoleSettings settings;
                    if (!_roleSettings.TryGetValue(CurrentRole.Uid, out settings))
                    {
                        settings = CreateDefaultRoleSettings(CurrentRole);
                        settings.Priority = _roleSettings.Count;
                    }
                    settings.OperationTimeout = Max(value, ConnectionBinding.MinOperationTimeout);
                }
            }
        }

        /// <summary>
        /// Gets the chosen current role.
        /// </summary>
        public override RoleEntity CurrentRole
        {
            // While no role is connected, the current role is the one at the walk position. With
            // _position at -1 this index is out of range.
            get { return base.CurrentRole ?? _orderedRoles[_position]; }
        }

        /// <summary>
        /// Returns true if we have a collective to connect to.
        /// </summary>
        public override bool HasMultipleRoles
        {
            get { return _orderedRoles.Count > 1; }
        }

        private void Initialize(RoleList roles)
        {
            // Lazy query: IsValidRole, and its side effect on PrimaryRole, runs only when the query
            // is enumerated.
            IEnumerable<RoleEntity> validRoles = roles.Values.Where(x => IsValidRole(x));

            if (_roleSettings == null)
            {
                _roleSettings = new PIRoleSettingsList();
                // With no settings, every role receives default settings and roles are ordered by
                // server type only.
                validRoles =
                    validRoles.ToList().Select(x => CreateRoleSettings(x))
                        .OrderBy(x => (x as PIServerRoleEntity).Type);
            }
            else
            {
                // Configured priority goes first, and server type breaks ties.
                validRoles = validRoles.OrderBy(x => GetPriority(x)).ThenBy(x => (x as PIServerRoleEntity).Type);
            }

            _orderedRoles = new List<RoleEntity>(validRoles);
            // With two or more roles, PrimaryRole keeps whatever IsValidRole recorded during
            // enumeration.
            switch (_orderedRoles.Count)
            {
                case 0:
                    // Every role was filtered out by a negative priority, or no roles exist.
                    throw new PIConfigurationException(Localizable.NoActiveCollectiveMember);
                case 1:
                {
                    // Must have at least one primary defined
                    if ((_orderedRoles[0] as PIServerRoleEntity).Type != PIServerRoleEntityType.Secondary)
                    {
                        PrimaryRole = _orderedRoles[0];
                    }
                }
                    break;
            }

            if (PrimaryRole == null)
            {
                throw new PIConfigurationException(Localizable.NoPrimaryServerConfig);
            }

            // A primary recorded but given a negative priority is not kept as the principal role.
            if (!IsValidRole(PrimaryRole))
            {
                PrimaryRole = null;
            }
        }

        private Int32 GetPriority(RoleEntity role)
        {
            PIRoleSettings setting;
            if (!_roleSettings.TryGetValue(role.Uid, out setting))
            {
                setting = CreateDefaultRoleSettings(role);
                // Without stored settings, the enum value of the server type is the default
                // priority. The new entry is added to the list as it is read.
                setting.Priority = (Int32)(role as PIServerRoleEntity).Type;
            }

            return setting.Priority;
        }

        private Boolean IsValidRole(RoleEntity role)
        {
            var server = role as PIServerRoleEntity;

            if (server.Type == PIServerRoleEntityType.Primary)
            {
                PrimaryRole = server;
            }

            // A negative priority excludes a role. An empty settings list accepts every role.
            return _roleSettings.Count == 0 || GetPriority(role) >= 0;
        }

        private RoleEntity CreateRoleSettings(RoleEntity role)
        {
            CreateDefaultRoleSettings(role);
            return role;
        }

        private PIRoleSettings CreateDefaultRoleSettings(RoleEntity role)
        {
            var settings = new PIRoleSettings { Uid = role.Uid };
            _roleSettings.Add(settings);
            return settings;
        }

        /// <summary>
        /// Gets a boolean that indicates whether the specified role is the currentRole.
        /// </summary>
        private bool IsCurrentRole(RoleEntity role)
        {
            // Role identifiers are compared without regard to case.
            return String.Compare(CurrentRole.Uid, role.Uid, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        private Int32 GetStartPosition(IList<RoleEntity> roles)
        {
            var list = roles as List<RoleEntity>;
            if (_position == -1)
            {
                return 0;
            }

            // When the current role is not found, FindIndex gives -1, which becomes 0 after the
            // increment below.
            var index = list.FindIndex(x => IsCurrentRole(x));

            index++;
            if (index == list.Count)
            {
                index = 0;
            }
            return index;
        }

        private void InternalConstructor(String configName, IDirectoryProvider provider,
                                         PIRoleSettingsList roleSettings)
        {
            if (String.IsNullOrWhiteSpace(configName))
            {
                throw new ArgumentNullException(Nonlocalizable.ConfigName);
            }
            if (provider == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Provider);
            }
            if (roleSettings == null)
            {
                throw new ArgumentNullException(Nonlocalizable.RoleSettings);
            }

            var config = provider.GetConnection(configName);
            if (config == null)
            {
                throw new ArgumentException(String.Format(Localizable.ConfigurationNotFound, configName),
                                            Nonlocalizable.ConfigName);
            }
            var binding = config.Binding as PICollectiveBinding;
            if (binding == null)
            {
                throw new ArgumentException(Localizable.InvalidBindingConfiguration, Nonlocalizable.ConfigName);
            }

            // The supplied settings must cover exactly the stored roles: the counts are equal and
            // every stored key is present. Values such as priority and timeouts may differ.
            if (binding.RoleSettings.Count == roleSettings.Count &&
                binding.RoleSettings.Keys.All(roleSettings.ContainsKey))
            {
                _roleSettings = roleSettings;
                Initialize(provider.GetService(config).Roles);
            }
            else
            {
                throw new ArgumentException(Localizable.InvalidRoleSettings, Nonlocalizable.RoleSettings);
            }

            // Set only after Initialize succeeds, so a failed validation leaves nothing marked as
            // overridden.
            _overrideSettings = true;
            _position = -1;
        }

        internal override void Reset()
        {
            // The next GetNextRole after a connected role starts again from the first ordered
            // role.
            _position = -1;
        }
    }
}
