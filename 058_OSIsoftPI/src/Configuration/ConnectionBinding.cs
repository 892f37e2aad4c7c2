using System;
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


        /// <summary>
        /// Gives the binding an empty Uid rather than null, because the Uid setter lowercases its
        /// value.
        /// </summary>
        public ConnectionBinding()
        {
            Uid = string.Empty;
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
