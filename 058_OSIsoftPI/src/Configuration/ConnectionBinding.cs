using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace OSIsoft.PI.Configuration
{
    [DataContract]
    [KnownType(typeof(PINetBinding))]
    [KnownType(typeof(PICollectiveBinding))]
    public class ConnectionBinding : BaseEntity, IEquatable<ConnectionBinding>
    {
        /// <summary>
        /// Defaults are 10 s to open and 60 s per operation; both minimums are 1 s.
        /// </summary>
        public static readonly TimeSpan DefaultOpenTimeout = TimeSpan.FromSeconds(10.0);

        public static readonly TimeSpan MinOpenTimeout = TimeSpan.FromSeconds(1.0);

        public static readonly TimeSpan DefaultOperationTimeout = TimeSpan.FromSeconds(60.0);

        public static readonly TimeSpan MinOperationTimeout = TimeSpan.FromSeconds(1.0);

        private TimeSpan _openTimeout = DefaultOpenTimeout;

        private TimeSpan _operationTimeout = DefaultOperationTimeout;

        private List<PISecurityMode> _securityModes = new List<PISecurityMode>();

        private RoleSettingsList _roleSettings;


        /// <summary>
        /// Gives the binding an empty Uid rather than null, because the Uid setter lowercases its
        /// value.
        /// </summary>
        public ConnectionBinding()
        {
            Uid = string.Empty;
        }

        /// <summary>
        /// A binding for the members of a service: one role setting per role.
        /// </summary>
        public ConnectionBinding(ServiceEntity service)
            : this()
        {
            _roleSettings = new RoleSettingsList();
            foreach (var role in service.Roles.Values)
            {
                _roleSettings.Add(new RoleSettings { Uid = role.Uid });
            }
        }

        /// <summary>
        /// The security modes tried, in order, when the connection opens.
        /// </summary>
        [DataMember(Order = 2)]
        public List<PISecurityMode> SecurityModes
        {
            get { return _securityModes; }
            set { _securityModes = value; }
        }

        /// <summary>
        /// How the connection behaves when its server is lost.
        /// </summary>
        [DataMember(Order = 3)]
        public BindingBehaviorType BindingBehaviorType { get; set; }

        /// <summary>
        /// The settings of each member of a collective, keyed by the member's role; null when none
        /// were given (a single server).
        /// </summary>
        [DataMember(Order = 4)]
        public RoleSettingsList RoleSettings
        {
            get { return _roleSettings; }
            set { _roleSettings = value; }
        }

        /// <summary>
        /// True when the binding holds settings for the members of a collective.
        /// </summary>
        public bool IsCollective
        {
            get { return _roleSettings != null && _roleSettings.Count > 0; }
        }

        /// <summary>
        /// A copy of this binding for the members of a service, with the given behavior.
        /// </summary>
        public ConnectionBinding Promote(ServiceEntity service, BindingBehaviorType behaviorType)
        {
            var promoted = new ConnectionBinding(service)
            {
                Uid = Uid,
                Name = Name,
                BindingBehaviorType = behaviorType,
                SecurityModes = _securityModes == null ? null : new List<PISecurityMode>(_securityModes)
            };
            CopyTo(promoted);
            return promoted;
        }

        [DataMember(Order = 0)]
        public TimeSpan OpenTimeout
        {
            get { return _openTimeout; }
            // Values below the minimum throw here, whereas ConnectionBehavior raises them to the
            // minimum instead.
            set { if (value < MinOpenTimeout) throw new ArgumentOutOfRangeException(Resources.Nonlocalizable.Value, string.Format(Resources.Localizable.InvalidTimeout, MinOpenTimeout)); else _openTimeout = value;}
        }

        [DataMember(Order = 1)]
        public TimeSpan OperationTimeout
        {
            get { return _operationTimeout; }
            set
            {
                if (value < MinOperationTimeout) throw new ArgumentOutOfRangeException(Resources.Nonlocalizable.Value, string.Format(Resources.Localizable.InvalidTimeout, MinOperationTimeout));
                else _operationTimeout = value;
            }
        }

        /// <summary>
        /// Copies only the timeouts; Uid and Name are left unchanged.
        /// </summary>
        public void CopyTo(ConnectionBinding other)
        {
            other._openTimeout = _openTimeout;
            other._operationTimeout = _operationTimeout;
        }

        /// <summary>
        /// Equality covers only the two timeouts, not the Uid or Name.
        /// </summary>
        public bool Equals(ConnectionBinding other)
        {
            if (other == null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            return ((_openTimeout == other._openTimeout)
                && (_operationTimeout == other._operationTimeout));
        }
    }
}
