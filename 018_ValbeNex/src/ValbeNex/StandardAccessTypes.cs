namespace ValbeNex
{
    /// <summary>
    /// Access-mask bit values; several members share the same number, so mapping a value back to a
    /// name is ambiguous.
    /// </summary>
    public enum StandardAccessTypes : uint
    {
        AccessSystemSecurity = 16777216U,
        Delete = 65536U,
        MaximumAllowed = 33554432U,
        None = 0U,
        ReadControl = 131072U,
        SpecificRightsAll = 65535U,
        /// <summary>
        /// Delete + ReadControl + WriteSac + WriteOwner + Synchronize = 2031616.
        /// </summary>
        StandardRightsAll = 2031616U,
        /// <summary>
        /// Execute, Write and Read all equal ReadControl (131072).
        /// </summary>
        StandardRightsExecute = 131072U,
        StandardRightsWrite = 131072U,
        StandardRightsRead = 131072U,
        StandardRightsRequired = 983040U,
        Synchronize = 1048576U,
        WriteOwner = 524288U,
        WriteSac = 262144U
    }
}
