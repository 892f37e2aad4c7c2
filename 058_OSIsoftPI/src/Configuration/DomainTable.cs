/*
 * Models a domain as three keyed lists of hosts, roles and services, serialized in the DataMember
 * order shown, and AddService spreads one service into all three. HostEntity derives its Name from
 * the Path it is given and compares by name, path and port. RoleEntity ties a role to a host and a
 * version and compares by both, using HostEntity's equality for the host part.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using OSIsoft.PI.Resources;
#endregion //Using Directives

namespace OSIsoft.PI.Configuration
{
    [DataContract]
    [ExcludeFromCodeCoverage]
    public class DomainTable : BaseTable
    {
        /// <summary>
        /// Starts with empty lists so AddService can add to them on a new instance.
        /// </summary>
        public DomainTable()
        {
            _hostTable = new HostList();
            _roleTable = new RoleList();
            _serviceTable = new ServiceList();
        }

        public override TableType Type
        {
            get { return TableType.Domain; }
        }

        [DataMember(Order = 0)]
        public HostList Hosts
        {
            get { return _hostTable; }
            set { _hostTable = value; }
        }

        [DataMember(Order = 1)]
        public RoleList Roles
        {
            get { return _roleTable; }
            set { _roleTable = value; }
        }

        [DataMember(Order = 2)]
        public ServiceList Services
        {
            get { return _serviceTable; }
            set { _serviceTable = value; }
        }

        /// <summary>
        /// Adds a service with its roles and their hosts; entries with the same Uid are replaced.
        /// </summary>
        public void AddService(ServiceEntity service)
        {
            // Every role of the service is added, but a host is added only when the role has one
            // with a non-empty Uid, so Roles can refer to hosts that Hosts lacks.
            _serviceTable.Add(service);
            foreach (var role in service.Roles.Values)
            {
                _roleTable.Add(role);
                if (role.Host != null && !string.IsNullOrEmpty(role.Host.Uid))
                {
                    _hostTable.Add(role.Host);
                }
            }
        }

        #region Attributes and Operations

        private HostList _hostTable;
        private RoleList _roleTable;
        private ServiceList _serviceTable;

        #endregion //Attributes and Operations
    }

    [ExcludeFromCodeCoverage]
    public class HostEntity : BaseEntity, IEquatable<HostEntity>
    {
        #region Properties

        public string Path
        {
            get { return _path; }
            // Rejects null with ArgumentNullException and empty or whitespace text with
            // ArgumentException, then stores the value and replaces Name, so a Name set before
            // Path is overwritten.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                if (String.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException(Localizable.EmptyString, nameof(value));
                }

                _path = value;
                // _path can either be a canonical name or a fully-qualified domain name
                System.Net.IPAddress ipAddress; // used to store out IP address
                // A parsable IP address becomes the Name whole; any other value keeps only its
                // first non-empty dot-separated segment, e.g. "alpha.beta.gamma" gives "alpha" and
                // ".alpha.beta" also gives "alpha".
                if (System.Net.IPAddress.TryParse(value, out ipAddress))
                {
                    Name = value;
                }
                else
                {
                    // A value made only of dots leaves no segments, and nameSegments[0] then
                    // throws IndexOutOfRangeException after _path has already been stored.
                    var nameSegments = value.Split(new char[] {'.'}, StringSplitOptions.RemoveEmptyEntries);
                    Name = nameSegments[0];
                }
            }
        }

        public int Port { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// An object that is not a HostEntity fails the as-cast and reaches the typed Equals as
        /// null, which returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var other = obj as HostEntity;
            return Equals(other);
        }

        public override int GetHashCode()
        {
            return Uid.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format(Localizable.HostEntityStringFormat, Name, Path, Port);
        }

        /// <summary>
        /// Compares Name and Path ordinally ignoring case, and Port exactly; Uid plays no part.
        /// </summary>
        public bool Equals(HostEntity other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Name.Equals(other.Name, StringComparison.OrdinalIgnoreCase) &&
                   Path.Equals(other.Path, StringComparison.OrdinalIgnoreCase) &&
                   Port == other.Port;
        }

        #endregion //Methods

        #region Attributes and Operations

        private string _path;

        #endregion //Attributes and Operations
    }

    [ExcludeFromCodeCoverage]
    public partial class RoleEntity : BaseEntity, IEquatable<RoleEntity>
    {
        #region Properties

        public HostEntity Host
        {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// An unset version reads as a new Version(), i.e. 0.0, never null, so two roles without
        /// versions compare equal on this part.
        /// </summary>
        public Version Version
        {
            get
            {
                if (_version == null)
                {
                    return new Version();
                }
                return _version;
            }
            set { _version = value; }
        }

        /// <summary>
        /// Yields an empty string when no host is attached.
        /// </summary>
        public string GetPath()
        {
            if (_host == null)
            {
                return String.Empty;
            }
            return _host.Path;
        }

        #endregion

        public bool Equals(RoleEntity other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // object.Equals treats two null hosts as equal and otherwise uses HostEntity's name,
            // path and port comparison; role Uids are not compared.
            return Version.Equals(other.Version) && object.Equals(_host, other._host);
        }

        #region Attributes and Operations

        private HostEntity _host;
        private Version _version;

        #endregion //Attributes and Operations
    }
}
