using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents a connection behavior that prefers the primary role for connection.
    /// </summary>
    [DebuggerDisplay("Preference = PreferPrimary")]
    public class PreferPrimaryBehavior : ConnectionBehavior
    {
        private bool _overrideSettings;
        private Int32 _position;
        private PIRoleSettingsList _roleSettings;
        private List<RoleEntity> _orderedRoles;
        /// <summary>
        /// Held as a delegate so the start-position rule is chosen separately from the walk in
        /// GetNextRole.
        /// </summary>
        private Func<IList<RoleEntity>, Int32> _getStartPosition;
        /// <summary>
        /// Assigned by IsValidRole whenever it sees a role of type Primary, so it can change during
        /// any filtering pass.
        /// </summary>
        private RoleEntity PrimaryRole;

        /// <summary>
        /// Create a PreferPrimaryBehavior <see cref="ConnectionBehavior"/>
        /// </summary>
        public PreferPrimaryBehavior()
        {
            _overrideSettings = false;
            // -1 means no role has been chosen yet, so the first call to GetNextRole starts at
            // index 0.
            _position = -1;
            _getStartPosition = GetStartPosition;
        }

        /// <summary>
        /// Create a PreferPrimaryBehavior <see cref="ConnectionBehavior"/>
        /// </summary>
        public PreferPrimaryBehavior(string configName, IDirectoryProvider provider, PIRoleSettingsList roleSettings)
        {
            _getStartPosition = GetStartPosition;
            InternalConstructor(configName, provider, roleSettings);
        }

        /// <summary>
        /// Returns the preference.
        /// </summary>
        public override ConnectionPreference Preference
        {
            get { return ConnectionPreference.PreferPrimary; }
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
        /// If there was a previous connection, the algorithm proceeds to the primary role if not the previous one.
        /// If there was no previous connection, the algorithm proceeds to the primary role.
        /// </summary>
        /// <returns>The role that should be chosen for the connection.</returns>
        public override RoleEntity GetNextRole()
        {
            var role = base.CurrentRole;
            if (role != null)
            {
                // After a connected role, continue with the next role in order, wrapping to the
                // start. Clearing the base role makes CurrentRole read from _position.
                _position = _getStartPosition(_orderedRoles);
                CurrentRole = null;
            }
            else
            {
                // if connection was made, _position would be at 0
                _position++;
                // Wraps around, so after the last secondary the primary at index 0 is tried again.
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
                // count after the add.
                settings.Priority = _roleSettings.Count;
            }
            // Assigning these runs the overridden setters, which also store the values for the
            // current role.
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
                PIRoleSettings settings;
                if (!_roleSettings.TryGetValue(CurrentRole.Uid, out settings))
                {
                    settings = CreateDefaultRoleSettings(CurrentRole);
                    settings.Priority = _roleSettings.Count;
                }
                OpenTimeout = settings.OpenTimeout;
                OperationTimeout = settings.OperationTimeout;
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
                    // CurrentRole falls back to _orderedRoles[_position], so this needs either a
                    // base role or a valid position.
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
            // The primary is excluded here and added separately at index 0. Enumerating this query
            // also records PrimaryRole through IsValidRole.
            IEnumerable<RoleEntity> validRoles =
                roles.Values.Where(x => IsValidRole(x) && !IsPrimaryRole(x));

            if (_roleSettings == null)
            {
                _roleSettings = new PIRoleSettingsList();
                // ToList forces enumeration now, so PrimaryRole is set before the check below
                // reads it.
                validRoles = validRoles.Select(x => CreateRoleSettings(x)).ToList();
            }
            else
            {
                // Only non-primary roles are sorted by priority. The primary stays first whatever
                // its priority.
                validRoles = validRoles.OrderBy(x => GetPriority(x)).ToList();
            }

            _orderedRoles = new List<RoleEntity>();
            // A primary with a negative priority is left out of the order but stays as
            // PrimaryRole.
            if (PrimaryRole != null && IsValidRole(PrimaryRole))
            {
                _orderedRoles.Add(PrimaryRole);
            }
            _orderedRoles.AddRange(validRoles);

            // With two or more roles, PrimaryRole is whatever IsValidRole recorded.
            switch (_orderedRoles.Count())
            {
                case 0:
                    throw new PIConfigurationException(Localizable.NoActiveCollectiveMember);
                case 1:
                {
                    // Must have at least one primary defined
                    if ((_orderedRoles[0] as PIServerRoleEntity).Type == PIServerRoleEntityType.Primary)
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
        }

        private Int32 GetPriority(RoleEntity role)
        {
            PIRoleSettings setting;
            if (!_roleSettings.TryGetValue(role.Uid, out setting))
            {
                setting = CreateDefaultRoleSettings(role);
                // Without stored settings, the enum value of the server type is the default
                // priority. The new entry is added to the list.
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
            PIRoleSettings settings;
            if (!_roleSettings.TryGetValue(role.Uid, out settings))
            {
                CreateDefaultRoleSettings(role);
            }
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
            // increment.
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

            // The supplied settings must have the same count and keys as the stored ones. Their
            // values may differ.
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

            // Set only after validation and Initialize succeed.
            _overrideSettings = true;
            _position = -1;
        }

        private Boolean IsPrimaryRole(Object x)
        {
            var server = x as PIServerRoleEntity;

            // Assumes every role is a PIServerRoleEntity. Any other type would make server null
            // here.
            return server.Type == PIServerRoleEntityType.Primary;
        }

        internal override void Reset()
        {
            // The next GetNextRole after a connected role starts again at the primary, index 0.
            _position = -1;
        }
    }
}
