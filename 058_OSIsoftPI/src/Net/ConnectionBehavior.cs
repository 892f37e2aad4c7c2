/*
 * Abstract connection policy that holds the open and operation timeouts and the role being
 * connected to. Subclasses decide which role comes next, how many attempts are made and whether to
 * reconnect, and Bind attaches them to a connection's configuration and service.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net
{
    public abstract class ConnectionBehavior
    {
        private TimeSpan openTimeout;
        private TimeSpan operationTimeout;

        /// <summary>
        /// Timeouts start at the binding defaults of 10 and 60 seconds.
        /// </summary>
        public ConnectionBehavior()
        {
            openTimeout = ConnectionBinding.DefaultOpenTimeout;
            operationTimeout = ConnectionBinding.DefaultOperationTimeout;
        }
        public virtual TimeSpan OpenTimeout
        {
            get { return openTimeout; }
            // Values under the one-second minimum are raised to it, so setting 200 ms stores 1
            // second.
            set { openTimeout = Max(ConnectionBinding.MinOpenTimeout, value); }
        }

        public virtual TimeSpan OperationTimeout
        {
            get { return operationTimeout; }
            // The same one-second floor applies to the operation timeout.
            set { operationTimeout = Max(ConnectionBinding.MinOperationTimeout, value); }
        }

        public abstract ConnectionPreference Preference { get; }

        public virtual PINetBindingBehaviorType Type
        {
            get { return PINetBindingBehaviorType.None; }
        }

        public abstract bool IsCollectiveAware { get; }
        public abstract int MaxConnectionAttempts { get; }

        private RoleEntity _currentRole;
        public virtual RoleEntity CurrentRole
        {
            get { return _currentRole; }
            // Only code in this assembly may change the current role.
            internal set { _currentRole = value; }
        }

        public virtual bool ReconnectWhenDisconnected
        {
            get { return false; }
        }

        public virtual bool ReconnectSynchronously
        {
            get { return false; }
        }

        /// <summary>
        /// When reconnecting always reinvoke RPC.
        /// </summary>
        public virtual bool ReinvokeRPCWhenReconnected
        {
            get { return false; }
        }

        public virtual bool HasMultipleRoles
        {
            get { return false; }
        }

        internal abstract void Reset();

        public abstract RoleEntity GetNextRole();

        public abstract RoleEntity GetPrincipalRole();

        internal abstract void Bind(RoleEntity currentRole, ConnectionEntity configuration, ServiceEntity service);

        /// <summary>
        /// Returns the larger of the two spans and is used to apply the minimum timeouts.
        /// </summary>
        protected internal TimeSpan Max(TimeSpan a, TimeSpan b)
        {
            return a > b ? a : b;
        }
    }
}
