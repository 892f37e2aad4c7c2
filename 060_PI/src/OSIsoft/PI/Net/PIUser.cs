using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Security;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines the type of an identity (PI trust).
    /// </summary>
    public enum IdentityType
    {
        /// <summary>
        /// Any (default).
        /// </summary>
        Default = -1,

        /// <summary>
        /// Unmapped Windows credentials.
        /// </summary>
        Identity = 1,

        /// <summary>
        /// PI User.
        /// </summary>
        User = 2,

        /// <summary>
        /// PI Group.
        /// </summary>
        Group = 3
    }

    /// <summary>
    /// Specifies the security attributes for an identity (PI trust).
    /// </summary>
    [Flags]
    public enum IdentitySecurityAttributes
    {
        /// <summary>
        /// Identity is enabled; setting to false indicates the identity is disabled.
        /// </summary>
        IsEnabled = 1,

        /// <summary>
        /// Allows automatic identity mapping via the PI Mapping subsystem.
        /// </summary>
        AllowMappings = 2,

        /// <summary>
        /// Identity can be used to create a PI trust on the server.
        /// </summary>
        AllowTrusts = 4,

        /// <summary>
        /// Identity can be deleted; builtin identities cannot be deleted.
        /// </summary>
        CanDelete = 8,

        /// <summary>
        /// Identity can be used with explicit login.
        /// </summary>
        AllowExplicitLogin = 16
    }

    /// <summary>
    /// Internal counterpart of IdentitySecurityAttributes. Each bit has the same value as its
    /// public flag but the opposite meaning: a set bit turns the capability off.
    /// </summary>
    [Flags]
    internal enum InternalIdentitySecurityAttributes
    {
        /// <summary>
        /// The inverse of IsEnabled, sharing bit value 1.
        /// </summary>
        IsDisabled = 1,
        /// <summary>
        /// The inverse of AllowMappings, sharing bit value 2.
        /// </summary>
        MappingDisabled = 2,
        /// <summary>
        /// The inverse of AllowTrusts, sharing bit value 4.
        /// </summary>
        TrustDisabled = 4,
        /// <summary>
        /// The inverse of CanDelete, sharing bit value 8.
        /// </summary>
        NoDelete = 8,
        /// <summary>
        /// The inverse of AllowExplicitLogin, sharing bit value 16.
        /// </summary>
        ExplicitDisabled = 16
    }
}
