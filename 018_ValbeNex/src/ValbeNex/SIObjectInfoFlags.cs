/*
 * Bit flags that are combined with bitwise OR into one uint.
 */
namespace ValbeNex
{
    public enum SIObjectInfoFlags : uint
    {
        SIAdvanced = 16U,
        SIContainer = 4U,
        /// <summary>
        /// 3 is SIEditOwner | SIEditAudits (1 | 2).
        /// </summary>
        SIEditAll = 3U,
        SIEditAudits = 2U,
        SIEditEffective = 131072U,
        SIEditOwner = 1U,
        /// <summary>
        /// Its value is zero, so a bitwise AND test against it is always false, and it can't be
        /// detected in a combined value.
        /// </summary>
        SIEditPerms = 0U,
        SIEditProperties = 128U,
        SIMayWrite = 268435456U,
        SINoAclProtect = 512U,
        SINoAdditionalPermission = 2097152U,
        SINoTreeApply = 1024U,
        SIObjectGuid = 65536U,
        SIOwnerReadonly = 64U,
        SIOwnerRecurse = 256U,
        SIPageTitle = 2048U,
        SIReadonly = 8U,
        SIReset = 32U,
        SIResetDacl = 262144U,
        SIResetDaclTree = 16384U,
        SIResetOwner = 1048576U,
        SIResetSacl = 524288U,
        SIResetSaclTree = 32768U,
        SIServerIsDc = 4096U,
    }
}
