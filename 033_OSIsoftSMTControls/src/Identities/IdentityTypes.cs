using System;

namespace OSIsoft.SMT.Controls.Identities
{
    /// <summary>
    /// The kind of a PI identity, as the server reports it (its "Type" field).
    /// </summary>
    public enum Type
    {
        PIUser = 1,
        PIGroup = 2,
        PIPrincipal = 3
    }

    /// <summary>
    /// The flags of a PI identity, as the server keeps them (its "Flags" field). Each flag
    /// disables something, so Mapable, Trustable and AllowExplicitLogin are their inverses.
    /// </summary>
    [Flags]
    public enum IdentityFlags
    {
        None = 0,
        Disabled = 0x1,
        MappingDisabled = 0x2,
        TrustDisabled = 0x4,
        NoDelete = 0x8,
        ExplicitDisabled = 0x10
    }

    /// <summary>
    /// What the identity properties control shows: a PI user, a PI group, or an identity of any
    /// kind.
    /// </summary>
    public enum PISDKIdentityType
    {
        PISDKIdentityType_User,
        PISDKIdentityType_Group,
        PISDKIdentityType_General
    }
}
