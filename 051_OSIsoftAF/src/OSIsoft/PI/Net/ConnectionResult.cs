/*
 * Connection outcome codes: zero means Success, and NotSupported alone is negative.
 */
namespace OSIsoft.PI.Net
{
    internal enum ConnectionResult
    {
        Success = 0,
        Fail = 1,
        NotAllowed = 2,
        NotTried = 3,
        NotSupported = -10008,
    }
}
