/*
 * Health states of an asset; Healthy is 0, the default value.
 */
namespace OSIsoft.AF.Asset;

public enum AFHealthStatus
{
    Healthy,
    OutOfService,
    InMaintenance,
    Warning,
    Error,
}
