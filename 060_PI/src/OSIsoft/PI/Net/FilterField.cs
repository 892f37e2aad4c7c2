using System;
using System.Runtime.CompilerServices;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines the basic PI point attributes that can be retrieved about a point.
    /// </summary>
    public enum FilterField
    {
        /// <summary>
        /// Zero is the "no field" value. The fields after Id describe identities, mappings and
        /// trusts rather than points.
        /// </summary>
        Unknown = 0,
        Name = 1,
        Description = 2,
        Flags = 3,
        Id = 4,
        InvalidFlags = 5,
        Type = 6,
        Identity = 7,
        Principal = 8,
        PrincipalName = 9,
        ApplicationName = 10,
        Domain = 11,
        NetworkHost = 12,
        IPAddress = 13,
        Netmask = 14,
        OSUser = 15,
        Access = 16,
        Group = 17,
        Owner = 18,
        Security = 19,

        /// <summary>
        /// The name the AF SDK uses for Id.
        /// </summary>
        ID = Id
    }
}
