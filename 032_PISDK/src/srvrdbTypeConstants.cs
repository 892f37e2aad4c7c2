/*
 * Database type codes from 0 (none) to 6, identical in names and values to
 * __MIDL__IGenericServer_0001.
 */
namespace PISDK
{
    public enum srvrdbTypeConstants
    {
        srvrdbNone = 0,
        srvrdbPIBatch = 4,
        srvrdbPICampaign = 6,
        srvrdbPIHeadingSets = 1,
        srvrdbPIModules = 2,
        srvrdbPITransferRecords = 3,
        srvrdbPIUnitBatch = 5
    }
}
