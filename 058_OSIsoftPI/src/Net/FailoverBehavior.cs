/*
 * Cycles a connection through the members of a collective service in priority order. Bind, or the
 * constructor taking a directory provider, supplies per-role settings. Initialize then drops roles
 * with negative priority, orders the rest and records the primary. GetNextRole walks _orderedRoles
 * through _position, wrapping at the end, or after a failure restarts just past the failed role,
 * and applies that role's timeouts, which the overridden setters write back into the same settings
 * entries.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Resources;

#endregion

namespace OSIsoft.PI.Net
{
    public class FailoverBehavior : ConnectionBehavior
    {
        /// <summary>
        /// True only after the configuring constructor has stored caller-supplied settings; Bind
        /// then keeps them instead of taking the binding's.
        /// </summary>
        private bool _overrideSettings;
        /// <summary>
        /// Index into _orderedRoles; -1 until GetNextRole first advances, and the CurrentRole
        /// getter falls back to this index when the base holds no role.
        /// </summary>
        private int _position;
        private PIRoleSettingsList _roleSettings;
        private List<RoleEntity> _orderedRoles;
        private Func<IList<RoleEntity>, int> _getStartPosition;
        /// <summary>
        /// Set as a side effect of IsValidRole for each Primary-type role it sees, then checked and
        /// possibly cleared by Initialize.
        /// </summary>
        private RoleEntity PrimaryRole;

        /// <summary>
        ///     A connection behavior to support PI Data Archive collective connections.  The connection is tied to a failover
        ///     binding that is loaded from the directory.
        /// </summary>
        public FailoverBehavior()
        {
            // Leaves _orderedRoles null, so Bind must run before GetNextRole, CurrentRole or
            // MaxConnectionAttempts are used.
            _overrideSettings = false;
            _position = -1;
            _getStartPosition = GetStartPosition;
        }

        public FailoverBehavior(string configName, IDirectoryProvider provider, PIRoleSettingsList roleSettings)
        {
            _getStartPosition = GetStartPosition;
            InternalConstructor(configName, provider, roleSettings);
        }

        [Obsolete("Consider using one of the other connection behaviors.")]
        private FailoverBehavior(Func<IList<RoleEntity>, int> getStartPosition)
        {
            _overrideSettings = false;
            _position = -1;
            _getStartPosition = getStartPosition;
        }

        [Obsolete("Consider using one of the other connection behaviors.")]
        private FailoverBehavior(string configName, IDirectoryProvider provider, PIRoleSettingsList roleSettings,
            Func<IList<RoleEntity>, int> getStartPosition)
        {
            _getStartPosition = getStartPosition;
            InternalConstructor(configName, provider, roleSettings);
        }

        public override ConnectionPreference Preference
        {
            get { return ConnectionPreference.NextPriority; }
        }

        public override PINetBindingBehaviorType Type
        {
            get { return PINetBindingBehaviorType.Failover; }
        }

        public override RoleEntity GetPrincipalRole()
        {
            return PrimaryRole;
        }

        /// <summary>
        ///     Gets whether this connection behavior is aware of a PI Data Archive collective configuration.
        /// </summary>
        public override bool IsCollectiveAware
        {
            get { return true; }
        }

        /// <summary>
        /// A base CurrentRole set by Bind means the next index comes from _getStartPosition, and
        /// the role is then cleared so later calls take the increment path. From -1 the first
        /// increment yields 0; with three roles, index 2 wraps to 0.
        /// </summary>
        public override RoleEntity GetNextRole()
        {
            //Detects if we are here at the behest of the ServerFailover event
            var temp = base.CurrentRole;
            if (temp != null)
            {
                //ServeFail event so reset the list of roles based on the failed members position in the role list
                _position = _getStartPosition(_orderedRoles);
                CurrentRole = null;
            }
            else
            {
                //Auto generated failover
                _position++;
                if (_position == _orderedRoles.Count)
                    _position = 0;
            }

            temp = _orderedRoles[_position];

            PIRoleSettings roleSettings;
            // A role without an entry gets one added, with a priority equal to the list count
            // after the add, e.g. 3 when two entries existed.
            if (!_roleSettings.TryGetValue(temp.Uid, out roleSettings))
            {
                roleSettings = CreateDefaultRoleSettings(temp);
                roleSettings.Priority = _roleSettings.Count;
            }
            // These go through the overridden setters; base CurrentRole is null here and _position
            // is non-negative, so the values are also written to this role's entry.
            OpenTimeout = roleSettings.OpenTimeout;
            OperationTimeout = roleSettings.OperationTimeout;

            return temp;
        }

        public override bool ReconnectWhenDisconnected
        {
            get { return true; }
        }

        public override bool ReconnectSynchronously
        {
            get { return true; }
        }

        public override bool ReinvokeRPCWhenReconnected
        {
            get { return true; }
        }

        public override int MaxConnectionAttempts
        {
            get { return _orderedRoles.Count; }
        }

        /// <summary>
        /// Takes RoleSettings from a PICollectiveBinding unless caller settings override them; a
        /// null list makes Initialize create defaults. A given currentRole becomes the base
        /// CurrentRole, so the next GetNextRole starts just after it, and its timeouts apply at
        /// once.
        /// </summary>
        internal override void Bind(RoleEntity currentRole, ConnectionEntity configuration, ServiceEntity service)
        {
            if (!_overrideSettings)
            {
                var collective = configuration.Binding as PICollectiveBinding;
                if (collective != null)
                    _roleSettings = collective.RoleSettings;
            }
            Initialize(service.Roles);

            if (currentRole != null)
            {
                CurrentRole = currentRole;

                PIRoleSettings roleSettings;
                if (!_roleSettings.TryGetValue(CurrentRole.Uid, out roleSettings))
                {
                    roleSettings = CreateDefaultRoleSettings(CurrentRole);
                    roleSettings.Priority = _roleSettings.Count;
                }

                OpenTimeout = roleSettings.OpenTimeout;
                OperationTimeout = roleSettings.OperationTimeout;
            }
        }

        public override TimeSpan OpenTimeout
        {
            set
            {
                base.OpenTimeout = value;
                // Before any settings or member exist only the base value is stored; after that the
                // value is also written to the current member's entry, raised to the binding minimum.
                if (_roleSettings != null && (base.CurrentRole != null || _position >= 0))
                {
                    PIRoleSettings roleSettings;
                    if (!_roleSettings.TryGetValue(CurrentRole.Uid, out roleSettings))
                    {
                        roleSettings = CreateDefaultRoleSettings(CurrentRole);
                        roleSettings.Priority = _roleSettings.Count;
                    }
                    // The base keeps the raw value and only the stored per-role entry is raised; a
                    // missing entry is first created with a priority equal to the new list count.
                    roleSettings.OpenTimeout = Max(value, ConnectionBinding.MinOpenTimeout);
                }
            }
        }

        public override TimeSpan OperationTimeout
        {
            set
            {
                base.OperationTimeout = value;
                if (_roleSettings != null && (base.CurrentRole != null || _position >= 0))
                {
                    PIRoleSettings roleSettings;
                    if (!_roleSettings.TryGetValue(CurrentRole.Uid, out roleSettings))
                    {
                        roleSettings = CreateDefaultRoleSettings(CurrentRole);
                        roleSettings.Priority = _roleSettings.Count;
                    }
                    roleSettings.OperationTimeout = Max(value, ConnectionBinding.MinOperationTimeout);
                }
            }
        }

        /// <summary>
        /// Falls back to the role at _position; while _position is still -1 and no base role is
        /// set, the list indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public override RoleEntity CurrentRole
        {
            get
            {
                var current = base.CurrentRole;
                return current ?? _orderedRoles[_position];
            }
        }

        public override bool HasMultipleRoles
        {
            get { return _orderedRoles.Count > 1; }
        }

        /// <summary>
        /// Without stored settings, a new empty list makes every role valid, and each role gets a
        /// default entry in the order Values returns them. With stored settings, roles are sorted
        /// by GetPriority, which keeps input order for equal priorities, and roles with negative
        /// priority are dropped.
        /// </summary>
        private void Initialize(RoleList roles)
        {
            var ordered = roles.Values.Where(x => IsValidRole(x));
            if (_roleSettings == null)
            {
                _roleSettings = new PIRoleSettingsList();
                ordered = ordered.ToList().Select(x => CreateRoleSettings(x));
            }
            else
            {
                ordered = ordered.OrderBy(x => GetPriority(x));
            }
            // Building the list runs the deferred query, so settings creation, and with stored
            // settings the filter as well, happen here.
            _orderedRoles = new List<RoleEntity>(ordered);

            switch (_orderedRoles.Count)
            {
                case 0:
                    throw new PIConfigurationException(Localizable.NoActiveCollectiveMember);
                // A single remaining role is taken as primary unless it is a Secondary-type
                // member; with several, only the primary recorded by IsValidRole counts.
                case 1:
                    if ((_orderedRoles[0] as PIServerRoleEntity).Type != PIServerRoleEntityType.Secondary)
                        PrimaryRole = _orderedRoles[0];
                    break;
                default:
                    //Do nothing.
                    break;
            }
            // Throws only when no Primary-type role was seen and no single non-Secondary role was
            // taken.
            if (PrimaryRole == null)
            {
                throw new PIConfigurationException(Localizable.NoPrimaryServerConfig);
            }
            // IsValidRole saw every role, including ones the filter then dropped, so a primary
            // with negative priority is cleared here instead of raising the error above.
            if (!IsValidRole(PrimaryRole))
            {
                PrimaryRole = null;
            }
        }

        /// <summary>
        /// A role without an entry gets one whose priority is the numeric value of its
        /// PIServerRoleEntityType, and that entry stays in the list.
        /// </summary>
        private int GetPriority(RoleEntity role)
        {
            PIRoleSettings roleSettings;
            if (!_roleSettings.TryGetValue(role.Uid, out roleSettings))
            {
                roleSettings = CreateDefaultRoleSettings(role);
                roleSettings.Priority = (int) (role as PIServerRoleEntity).Type;
            }
            return roleSettings.Priority;
        }

        /// <summary>
        /// Valid while the settings list is empty or the role's priority is at least 0; a negative
        /// priority takes the member out of rotation.
        /// </summary>
        private bool IsValidRole(RoleEntity role)
        {
            var temp = role as PIServerRoleEntity;
            if (temp.Type == PIServerRoleEntityType.Primary)
            {
                PrimaryRole = temp;
            }
            return _roleSettings.Count == 0 || GetPriority(role) >= 0;
        }

        private RoleEntity CreateRoleSettings(RoleEntity role)
        {
            CreateDefaultRoleSettings(role);
            return role;
        }

        private PIRoleSettings CreateDefaultRoleSettings(RoleEntity role)
        {
            var roleSettings = new PIRoleSettings
            {
                Uid = role.Uid
            };
            _roleSettings.Add(roleSettings);
            return roleSettings;
        }

        private bool IsCurrentRole(RoleEntity role)
        {
            return String.Compare(CurrentRole.Uid, role.Uid, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Returns the index after the current role, wrapping: with three roles and the current one
        /// at index 2, FindIndex gives 2, plus 1 is 3, which wraps to 0. A current role missing
        /// from the list gives -1 plus 1, i.e. 0.
        /// </summary>
        private int GetStartPosition(IList<RoleEntity> roles)
        {
            var list = roles as List<RoleEntity>;
            var position = list.FindIndex(x => IsCurrentRole(x)) + 1;
            if (position == list.Count)
                position = 0;
            return position;
        }

        /// <summary>
        /// A null or whitespace name throws ArgumentNullException. The supplied settings are
        /// accepted only when they have as many entries as the binding's and contain every binding
        /// key; they are then used as given and initialized at once.
        /// </summary>
        private void InternalConstructor(string configName, IDirectoryProvider provider                           , PIRoleSettingsList roleSettings)
        {            
            if ((configName) == null || (string.IsNullOrWhiteSpace(configName)) )
            {
                throw new ArgumentNullException(Nonlocalizable.ConfigName);
            }

            if (provider == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Provider);
            }

            if ((roleSettings) == null )
            {
                throw new ArgumentNullException(Nonlocalizable.RoleSettings);
            }

            ConnectionEntity connection = provider.GetConnection(configName);
            if (connection == null)
            {
                throw new ArgumentException(String.Format(Localizable.ConfigurationNotFound, configName),                                         Nonlocalizable.ConfigName);
            }

            var binding = connection.Binding as PICollectiveBinding;
            if (binding == null)
            {
                throw new ArgumentException(Localizable.InvalidBindingConfiguration, Nonlocalizable.ConfigName);
            }

            if (binding.RoleSettings.Count == roleSettings.Count &&
                binding.RoleSettings.Keys.All(roleSettings.ContainsKey))
            {
                _roleSettings = roleSettings;
                Initialize(provider.GetService(connection).Roles);
            }
            else
            {
                throw new ArgumentException(Localizable.InvalidRoleSettings, Nonlocalizable.RoleSettings);
            }

            // Set after Initialize so that later Bind calls keep these settings, and _position is
            // reset so the first GetNextRole yields index 0.
            _overrideSettings = true;
            _position = -1;
        }

        internal override void Reset() {}
    }
}
