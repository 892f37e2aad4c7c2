/*
 * Two codes telling whether a connection targets the collective or one member.
 */
namespace PISDK
{
    public enum pisdkCollectiveConnectionType
    {
        cctCollective = 0,
        cctMember = 1
    }
}
