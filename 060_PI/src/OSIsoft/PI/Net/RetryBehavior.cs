/*
 * Holds a bare role built from a server path and port, plus timeouts, all set through
 * SetConnectionParameters. On Bind it builds a fresh connection configuration and hands the
 * connection over to another behavior. That behavior is the Behavior property if set; otherwise it
 * is a highest-priority behavior for archive-server services or a reconnect behavior for the rest.
 * Bind creates a binding of the matching type and resolves the service. It then records the
 * service's ID and name, installs the configuration and finally passes the chosen behavior to
 * ResetBehavior.
 */
using System;

namespace OSIsoft.PI.Net
{
    using Configuration;
    using Diagnostics;

    /// <summary>
    /// Represents the a internal binding behavior for non-server connectivity.
    /// </summary>
    internal class RetryBehavior : ConnectionBehavior
    {
        /// <summary>
        /// When null, Bind chooses a default behavior from the connection's service type.
        /// </summary>
        public ConnectionBehavior Behavior { get; set; }

        public override BindingBehaviorType Type
        {
            get
            {
                return BindingBehaviorType.Retry;
            }
        }

        public override ConnectionPreference Preference
        {
            get
            {
                return ConnectionPreference.Unknown;
            }
        }

        internal override int MaxConnectionAttempts
        {
            get { return 1; }
        }

        internal override bool IsCollectiveAware
        {
            get { return false; }
        }

        internal override RoleEntity GetNextRole()
        {
            return CurrentRole;
        }

        /// <summary>
        /// The role argument is ignored; the same pair of timeouts applies to every role.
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

        /// <summary>
        /// Path of the role built by SetConnectionParameters.
        /// </summary>
        public string Path
        {
            get { return CurrentRole.GetPath(); }
        }

        public void SetConnectionParameters(
            string serverPath,
            int port,
            TimeSpan openTimeout,
            TimeSpan operationTimeout)
        {
            // The role carries only a host, with no UID or type set.
            var host = new HostEntity { Path = serverPath, Port = port };
            CurrentRole = new RoleEntity { Host = host };

            _openTimeout = openTimeout;
            _operationTimeout = operationTimeout;
        }

        /// <summary>
        /// With no initializer these start at TimeSpan.Zero until SetConnectionParameters assigns
        /// them.
        /// </summary>
        private TimeSpan _openTimeout;
        private TimeSpan _operationTimeout;

        internal override TimeSpan TotalOpenTimeout
        {
            get { return _openTimeout; }
        }

        internal override void Bind(Connection connection)
        {
            // A new configuration is built on each Bind, so no binding settings from the
            // connection's earlier configuration are reused.
            var config = new ConnectionEntity();
            ConnectionBehavior behavior = Behavior;

            // Create a default behavior and binding if none exist
            if (behavior == null)
            {
                if (connection.Service.Type == ServiceEntityType.ArchiveServer)
                {
                    behavior = new HighestPriorityBehavior();

                    // Only the highest-priority case passes the service to the ConnectionBinding
                    // constructor; the other cases use the parameterless one.
                    var binding = new ConnectionBinding(connection.Service)
                    {
                        BindingBehaviorType = behavior.Type
                    };

                    config.Binding = binding;
                }
                else
                {
                    behavior = new ReconnectBehavior();

                    var binding = new ConnectionBinding
                    {
                        BindingBehaviorType = behavior.Type
                    };

                    config.Binding = binding;
                }
            }
            else
            {
                if (behavior.Type == BindingBehaviorType.HighestPriority)
                {
                    config.Binding = new ConnectionBinding(connection.Service)
                    {
                        BindingBehaviorType = behavior.Type
                    };
                }
                else
                {
                    var binding = new ConnectionBinding
                    {
                        BindingBehaviorType = behavior.Type
                    };

                    config.Binding = binding;
                }
            }

            ServiceEntity service;

            // A collective-aware behavior receives the whole service; any other behavior, such as
            // ReconnectBehavior, whose flag is false, first has the service validated and then
            // receives the current role viewed as a service.
            if (behavior.IsCollectiveAware)
            {
                service = connection.Service;
            }
            else
            {
                connection.ValidateService();

                service = connection.CurrentRoleAsService;
            }

            config.ServiceUid = service.ID;
            config.Name = service.Name;

            // The configuration is set first, then the chosen behavior is handed to ResetBehavior.
            connection.SetConfiguration(config);
            connection.ResetBehavior(behavior);
        }

        /// <summary>
        /// No state is cleared here.
        /// </summary>
        internal override void Reset()
        {
        }
    }
}
