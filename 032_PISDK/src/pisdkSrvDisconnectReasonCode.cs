/*
 * Reason codes for a server disconnect, with 0 for unplanned and 4 for user close.
 */
namespace PISDK
{
    public enum pisdkSrvDisconnectReasonCode
    {
        sdcAutoSwitchMember = 2,
        sdcManualSwitchMember = 3,
        sdcPlannedShutdown = 1,
        sdcUnplanned = 0,
        sdcUserClose = 4
    }
}
