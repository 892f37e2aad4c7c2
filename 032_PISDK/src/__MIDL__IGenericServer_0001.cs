/*
 * Database type codes, identical in names and values to srvrdbTypeConstants.
 */
namespace PISDK
{
    public enum __MIDL__IGenericServer_0001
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
