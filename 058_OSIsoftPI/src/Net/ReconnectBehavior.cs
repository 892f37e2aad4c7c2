/*
 * Keeps a connection on one chosen role and reconnects to that same role. The next and principal
 * role are both CurrentRole, one attempt is allowed, and reconnects are asynchronous without
 * re-running the interrupted RPC. Bind picks the role from the service's members, or builds one
 * from the stored server path when there are none. It then sets timeouts from the matching role
 * settings or from the binding.
 */
#region Using Directives

using System;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Resources;

#endregion

namespace OSIsoft.PI.Net
{
    /// <summary>
    ///     A connection behavior that supports basic reconnect scenarios.
    /// </summary>
    public class ReconnectBehavior : ConnectionBehavior
    {
        public override ConnectionPreference Preference
        {
            get { return ConnectionPreference.Reconnect; }
        }

        public override PINetBindingBehaviorType Type
        {
            get { return PINetBindingBehaviorType.Reconnect; }
        }

        public override bool IsCollectiveAware
        {
            get { return false; }
        }

        public override RoleEntity GetNextRole()
        {
            return CurrentRole;
        }

        public override RoleEntity GetPrincipalRole()
        {
            return CurrentRole;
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

        public override int MaxConnectionAttempts
        {
            get { return 1; }
        }

        internal override void Bind(RoleEntity currentRole, ConnectionEntity configuration, ServiceEntity service)
        {
            var collective = configuration.Binding as PICollectiveBinding;
            var count = service != null ? service.Roles.Count : 0;
            switch (count)
            {
                // With no members and no service Uid, a role is built from ServerPath and
                // ServerPort; with a service Uid but no members, the configuration is rejected.
                case 0:
                    // This is solely to support backwards compatibility with the servers
                    // that don't have an alias. It can be removed once we stop supporting them.
                    if (String.IsNullOrWhiteSpace(configuration.ServiceUid))
                    {
                        // Path is assigned after Name, so its setter replaces Name with the
                        // derived short name, and a null or blank ServerPath throws there.
                        var hostEntity = new HostEntity
                        {
                            Name = configuration.ServerPath,
                            Path = configuration.ServerPath,
                            Port = configuration.ServerPort
                        };
                        var roleEntity = new RoleEntity
                        {
                            Host = hostEntity
                        };
                        CurrentRole = roleEntity;
                    }
                    else
                    {
                        throw new PIConfigurationException(Localizable.NoMember);
                    }
                    break;
                case 1:
                    CurrentRole = service.Roles.Values[0];
                    break;
                default:
                    // Without a collective binding, the first Primary-type member wins.
                    if (collective == null)
                    {
                        foreach (var role in service.Roles.Values)
                        {
                            if ((role as PIServerRoleEntity).Type == PIServerRoleEntityType.Primary)
                            {
                                CurrentRole = role;
                                break;
                            }
                        }
                        if (CurrentRole == null)
                        {
                            throw new PIConfigurationException(Localizable.NoPrimaryServerConfig);
                        }
                    }
                    else
                    {
                        // Starts from the first setting, even a negative one, and moves to any
                        // later setting whose priority is non-negative and either lower than the
                        // one held or replacing a held -1. For priorities -1, 2, 1 the choice goes
                        // to the second setting at 2, then to the third at 1.
                        var setting = collective.RoleSettings.Values[0];
                        var priority = setting.Priority;
                        CurrentRole = service.Roles[setting.Uid];

                        for (var i = 1; i < collective.RoleSettings.Count; i++)
                        {
                            setting = collective.RoleSettings.Values[i];
                            if (setting.Priority >= 0 && (setting.Priority < priority || priority == -1))
                            {
                                priority = setting.Priority;
                                CurrentRole = service.Roles[setting.Uid];
                            }
                        }
                        // Still -1 here only when the first priority was -1 and no later one was
                        // non-negative.
                        if (priority == -1)
                        {
                            throw new PIConfigurationException(Localizable.NoActiveCollectiveMember);
                        }
                    }
                    break;
            }

            // Collective settings apply only when the chosen role has an entry; otherwise the
            // timeouts stay as they were. Without a collective binding, the binding's own timeouts
            // are used, and with no binding nothing changes. Each value is raised to the binding
            // minimum through Max.
            if (collective != null)
            {
                PIRoleSettings properties = null;
                if (collective.RoleSettings.TryGetValue(CurrentRole.Uid, out properties))
                {
                    OpenTimeout = Max(properties.OpenTimeout, ConnectionBinding.MinOpenTimeout);
                    OperationTimeout = Max(properties.OperationTimeout, ConnectionBinding.MinOperationTimeout);
                }
            }
            else if (configuration.Binding != null)
            {
                OpenTimeout = Max(configuration.Binding.OpenTimeout, ConnectionBinding.MinOpenTimeout);
                OperationTimeout = Max(configuration.Binding.OperationTimeout, ConnectionBinding.MinOperationTimeout);
            }
        }

        /// <summary>
        /// Does nothing; the chosen role persists.
        /// </summary>
        internal override void Reset() {}

        public override string ToString()
        {
            return String.Format("Type: {0}", Type);
        }
    }
}
