using System;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net
{
    /// <summary>
    ///     A connection behavior that wraps a ConnectionBehavior intended to be used to ensure that a connection succeeds.
    ///     This connection behavior is used internally only.
    /// </summary>
    internal class RetryBehavior : ConnectionBehavior
    {
        public ConnectionBehavior Behavior;

        public override PINetBindingBehaviorType Type
        {
            get { return PINetBindingBehaviorType.Custom; }
        }

        public override ConnectionPreference Preference
        {
            get { return ConnectionPreference.Unknown; }
        }

        public override RoleEntity GetNextRole()
        {
            return CurrentRole;
        }

        public override RoleEntity GetPrincipalRole()
        {
            return CurrentRole;
        }

        /// <summary>
        ///     This sets the server path only based upon initial network connection workflow.
        /// </summary>
        public void SetPath(string serverPath, int port)
        {
            // Builds a member-less role whose host Name is taken from the first label of the path.
            var host = new HostEntity
            {
                Name = serverPath,
                Path = serverPath,
                Port = port
            };
            var role = new RoleEntity
            {
                Host = host
            };
            CurrentRole = role;
        }

        public override int MaxConnectionAttempts
        {
            get { return 1; }
        }

        public override bool IsCollectiveAware
        {
            get { return false; }
        }

        internal override void Bind(RoleEntity currentRole, ConnectionEntity configuration, ServiceEntity service) {}

        internal override void Reset() {}
    }
}
