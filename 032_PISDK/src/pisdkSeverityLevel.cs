/*
 * Severity codes where 0 means none and 1 through 5 run from critical to debug.
 */
namespace PISDK
{
    public enum pisdkSeverityLevel
    {
        slCritical = 1,
        slDebug = 5,
        slError = 2,
        slInformation = 4,
        slNoSeverity = 0,
        slWarning = 3
    }
}
