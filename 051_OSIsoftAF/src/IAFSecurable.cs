namespace OSIsoft.AF;

/// <summary>
/// Represents the methods and properties an object must expose to provide security support.
/// </summary>
public interface IAFSecurable
{
    /// <summary>
    /// Gets the security settings for an object. For most objects this is security for
    /// the object and its sub-objects. For older objets such as UOM and PIServer, this
    /// is security for the full object. Use GetSecurity(AFSecurityItem.Default) to get the security object
    /// one would expect in the context of the object.
    /// </summary>
    AFSecurity Security { get; }

    /// <summary>
    /// Gets the security settings for a security item.
    /// </summary>
    /// <param name="securityItem">Item to get security for.</param>
    /// <returns>An AFSecurity object for the item.</returns>
    AFSecurity GetSecurity(AFSecurityItem securityItem);
}
