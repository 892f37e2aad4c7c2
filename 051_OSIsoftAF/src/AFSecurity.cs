namespace OSIsoft.AF;

public sealed class AFSecurity
{
    internal AFSecurity(AFObject owner) { }
    internal AFSecurity(AFObject owner, AFSecurityItem securityItem, AFSecurityRights rights, long securityId, int securityOwnerId) { }
}
