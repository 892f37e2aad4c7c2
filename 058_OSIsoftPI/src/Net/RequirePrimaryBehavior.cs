/*
 * Connection policy that only ever targets the service's primary server and never moves to another
 * member. Bind finds the primary among the service's roles and picks its role settings: given to
 * the constructor, taken from a collective binding, or built as defaults. It rejects a negative
 * priority and, when a current role is passed, applies the settings' timeouts. The timeout setters
 * write back into those settings so the two stay in step.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net
{
    public class RequirePrimaryBehavior : ConnectionBehavior
    {
        /// <summary>
        /// These settings also receive timeout writes, so when they come from a collective binding,
        /// the binding's own object is changed.
        /// </summary>
        private PIRoleSettings _roleSettings;

        /// <summary>
        /// True when settings were passed to the constructor; Bind then keeps them instead of
        /// consulting the binding.
        /// </summary>
        private bool _overrideSettings;

        private RoleEntity PrimaryRole;


        public RequirePrimaryBehavior()
        {
            _overrideSettings = false;
        }

        /// <summary>
        /// A negative priority is rejected here, the same rule Bind enforces for settings it
        /// resolves.
        /// </summary>
        public RequirePrimaryBehavior(PIRoleSettings roleSettings)
        {
            if (roleSettings == null)
            {
                throw new ArgumentNullException(Resources.Nonlocalizable.RoleSettings);
            }

            if (roleSettings.Priority < 0)
            {
                throw new ArgumentException(Resources.Localizable.PrimaryWithNegativePriority, "roleSettings");
            }

            _roleSettings = roleSettings;
            _overrideSettings = true;
        }

        public override PINetBindingBehaviorType Type => PINetBindingBehaviorType.Failover;
        public override ConnectionPreference Preference => ConnectionPreference.RequirePrimary;

        public override RoleEntity GetPrincipalRole()
        {
            return PrimaryRole;
        }

        public override bool IsCollectiveAware
        {
            get { return false; }
        }

        /// <summary>
        /// Always the primary, so every attempt and reconnect goes to the same server.
        /// </summary>
        public override RoleEntity GetNextRole()
        {
            return PrimaryRole; 
        }

        public override bool ReconnectWhenDisconnected
        {
            get { return true; }
        }

        public override bool ReconnectSynchronously
        {
            get { return false; }
        }

        public override bool ReinvokeRPCWhenReconnected
        {
            get { return false; }
        }

        /// <summary>
        /// One attempt per connect, since GetNextRole offers no alternative role.
        /// </summary>
        public override int MaxConnectionAttempts
        {
            get { return 1; }
        }

        internal override void Bind(RoleEntity currentRole, ConnectionEntity configuration, ServiceEntity service)
        {
            // The result is null when no role has type Primary, which raises the configuration
            // error below.
            PrimaryRole = service.Roles.Values.FirstOrDefault(
                x => (x as PIServerRoleEntity).Type == PIServerRoleEntityType.Primary);
            if (PrimaryRole == null)
            {
                throw new PIConfigurationException(Resources.Localizable.NoPrimaryServerConfig);
            }
            if (!_overrideSettings)
            {
                PICollectiveBinding collective = configuration.Binding as PICollectiveBinding;
                PIRoleSettings setting;
                // TryGetValue hands back the stored object, not a copy. With no matching entry,
                // settings from an earlier Bind, if any, are kept.
                if (collective != null && collective.RoleSettings.TryGetValue<PIRoleSettings>(PrimaryRole.Uid, out setting))
                {
                    _roleSettings = setting;
                }
                if (_roleSettings == null)
                {
                    _roleSettings = CreateDefaultRoleSettings(PrimaryRole);
                }
            }
            // This check runs after the settings are resolved, so the priority checked is the one
            // that will be used.
            if (!IsValidPrimaryRole(PrimaryRole))
            {
                throw new PIConfigurationException(Resources.Localizable.PrimaryWithNegativePriority);
            }
            if (currentRole != null)
            {
                // The base setter stores this role, but the CurrentRole getter below still reports
                // the primary.
                this.CurrentRole = currentRole;
                if (_roleSettings == null)
                {
                    _roleSettings = CreateDefaultRoleSettings(this.CurrentRole);
                }
                // These setters clamp to the minimums and write the clamped values back into
                // _roleSettings.
                OpenTimeout = _roleSettings.OpenTimeout;
                OperationTimeout = _roleSettings.OperationTimeout;
            }
        }

        public override TimeSpan OpenTimeout
        {
            set
            {
                // Clamping here as well as in the base setter makes the settings receive the
                // clamped value; for example, 0 s becomes 1 s in both.
                value = Max(value, ConnectionBinding.MinOpenTimeout);
                base.OpenTimeout = value;
                if (_roleSettings != null)
                    _roleSettings.OpenTimeout = value;
            }
        }

        public override TimeSpan OperationTimeout
        {
            set
            {
                value = Max(value, ConnectionBinding.MinOperationTimeout);
                base.OperationTimeout = value;
                if (_roleSettings != null)
                    _roleSettings.OperationTimeout = value;
            }
        }

        public override RoleEntity CurrentRole
        {
            get
            {
                // Reports the primary, whatever Bind stored through the base setter.
                return PrimaryRole;
            }
        }

        public override bool HasMultipleRoles
        {
            get { return false; }
        }

        /// <summary>
        /// Creates default settings on demand when none exist, so validation never reads null
        /// settings.
        /// </summary>
        private int GetPriority(RoleEntity role)
        {
            if (_roleSettings == null)
            {
                _roleSettings = CreateDefaultRoleSettings(role);
            }
            return _roleSettings.Priority;
        }

        private bool IsValidPrimaryRole(RoleEntity role)
        {
            PIServerRoleEntity pirole = role as PIServerRoleEntity;
            return pirole.Type == PIServerRoleEntityType.Primary && GetPriority(role) >= 0;
        }

        private PIRoleSettings CreateDefaultRoleSettings(RoleEntity role)
        {
            // Default settings take the role's Uid and, as priority, the numeric value of the
            // role's server type.
            PIRoleSettings roleSettings = new PIRoleSettings()
            {
                Uid = role.Uid,
                Priority = (int)(role as PIServerRoleEntity).Type
            };
            return roleSettings;
        }

        /// <summary>
        /// Nothing is cleared: the primary role and settings persist until the next Bind.
        /// </summary>
        internal override void Reset()
        {

        }
    }
}
