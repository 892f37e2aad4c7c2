using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// A data archive service: a single server or a collective, with the roles its members play.
    /// </summary>
    [DataContract(IsReference = true)]
    public class ServiceEntity : BaseEntity
    {
        private RoleList _roles = new RoleList();

        /// <summary>
        /// The server's or collective's identifier; the same value as <see cref="BaseEntity{T}.Uid"/>.
        /// </summary>
        public string ID
        {
            get { return Uid; }
            set { Uid = value; }
        }

        [DataMember(Order = 0)]
        public ServiceEntityType Type { get; set; }

        /// <summary>
        /// The members of the service, keyed by role.
        /// </summary>
        [DataMember(Order = 1)]
        public RoleList Roles
        {
            get { return _roles; }
            set { _roles = value; }
        }

        /// <summary>
        /// The role the current session is bound to.
        /// </summary>
        public RoleEntity CurrentRole { get; set; }

        /// <summary>
        /// When the collective's configuration last changed (UTC).
        /// </summary>
        [DataMember(Order = 2)]
        public DateTime? LastCollectiveConfigChange { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A service of the older directory schema that names a data archive server or collective.
    /// </summary>
    [DataContract(IsReference = true)]
    public class PIServerServiceEntity : ServiceEntity
    {
    }

    /// <summary>
    /// A role of the older directory schema: a member of a data archive collective.
    /// </summary>
    [DataContract(IsReference = true)]
    public class PIServerRoleEntity : RoleEntity
    {
    }

    [CollectionDataContract]
    [ExcludeFromCodeCoverage]
    public class ServiceList : BaseEntityList<ServiceEntity>
    {
        public ServiceList()
            : base(StringComparer.InvariantCultureIgnoreCase) { }
    }

    [CollectionDataContract]
    [ExcludeFromCodeCoverage]
    public class RoleList : BaseEntityList<RoleEntity>
    {
        public RoleList()
            : base(StringComparer.InvariantCultureIgnoreCase) { }
    }

    [CollectionDataContract]
    [ExcludeFromCodeCoverage]
    public class HostList : BaseEntityList<HostEntity>
    {
        public HostList()
            : base(StringComparer.InvariantCultureIgnoreCase) { }
    }
}
