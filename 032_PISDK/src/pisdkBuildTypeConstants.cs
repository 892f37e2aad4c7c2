/*
 * Build type codes: release 0, prerelease 1, debug 2.
 */
namespace PISDK
{
    public enum pisdkBuildTypeConstants
    {
        pisdkDebugBuild = 2,
        pisdkPrereleaseBuild = 1,
        pisdkReleaseBuild = 0
    }
}
