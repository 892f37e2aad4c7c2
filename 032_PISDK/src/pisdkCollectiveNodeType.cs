/*
 * Node type codes starting at 1: primary, secondary, then desktop connection.
 */
namespace PISDK
{
    public enum pisdkCollectiveNodeType
    {
        cntPrimary = 1,
        cntSecondary = 2,
        pisdkCollectiveNodeDesktopConnection = 3
    }
}
