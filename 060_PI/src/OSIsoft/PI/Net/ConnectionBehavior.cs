using System;
using System.Diagnostics;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Describes the way a client will bind to a network adapter and establish a connection to a PI resource.
    /// </summary>
    public abstract class ConnectionBehavior : IDisposable
    {
        /// <summary>
        /// Gets a connection type that defines how a single connection, or a set of connections should behave.
        /// </summary>
        public virtual BindingBehaviorType Type { get { return BindingBehaviorType.NonRedundant; } }

        internal virtual RoleEntity CurrentRole { get; set; }

        internal abstract bool IsCollectiveAware { get; }

        /// <summary>
        /// These reconnect and role flags all default to false. Subclasses opt in by overriding
        /// them.
        /// </summary>
        internal virtual bool ReconnectWhenDisconnected
        {
            [DebuggerStepThrough]
            get { return false; }
        }

        internal virtual bool ReconnectSynchronously
        {
            [DebuggerStepThrough]
            get { return false; }
        }

        internal virtual bool ReinvokeRPCWhenReconnected
        {
            [DebuggerStepThrough]
            get { return false; }
        }

        internal virtual bool HasMultipleRoles
        {
            [DebuggerStepThrough]
            get { return false; }
        }

        internal abstract int MaxConnectionAttempts { get; }

        internal abstract TimeSpan TotalOpenTimeout { get; }

        private TimeSpan _openTimeout;
        private TimeSpan _operationTimeout;

        protected ConnectionBehavior()
        {
            _openTimeout = ConnectionBinding.DefaultOpenTimeout;
            _operationTimeout = ConnectionBinding.DefaultOperationTimeout;
        }

        /// <summary>
        /// Determines a method of choosing the source server from a list of known servers.
        /// </summary>
        public abstract ConnectionPreference Preference { get; }

        internal abstract RoleEntity GetNextRole();

        internal abstract TimeSpan GetOpenTimeout(RoleEntity role);

        internal abstract TimeSpan GetOperationTimeout(RoleEntity role);

        internal abstract void SetOpenTimeout(RoleEntity role, TimeSpan timeout);

        internal abstract void SetOperationTimeout(RoleEntity role, TimeSpan timeout);

        internal abstract RoleEntity GetPrincipalRole();

        internal abstract void Bind(Connection connection);

        internal abstract void Reset();

        public override string ToString()
        {
            // GetType().Name reports the concrete subclass, not ConnectionBehavior.
            return string.Format("{0}: ConnectionPreference: {1}; BindingType: {2}", GetType().Name, Preference, Type);
        }

        private static TimeSpan Max(TimeSpan a, TimeSpan b)
        {
            return a > b ? a : b;
        }

        /// <summary>
        /// Empty in the base class. Overrides should release managed resources only when disposing
        /// is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Runs only when Dispose was never called. Dispose(false) is passed, so overrides must not
        /// touch other managed objects on that path.
        /// </summary>
        ~ConnectionBehavior()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Called after Dispose(true) so the finalizer does not run a second cleanup on an
            // already disposed instance.
            GC.SuppressFinalize(this);
        }
    }
}
