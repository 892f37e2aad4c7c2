/*
 * Describes feature flags that depend on the server version, and two hooks that convert format and
 * format-context objects; each version adapter is a singleton returning fixed flags.
 */
namespace OSIsoft.PINotifications.UI.Compatibility
{
    public interface IBackwardsCompatibilityAdapter
    {
        bool DynamicEndpointsSupported { get; }
        bool ElementContentFullPathSupported { get; }

        bool CheckOnlyObjectLevelPermissionSupported { get; }

        bool NotifyEndEventOnlySupported { get; }
        object GetFormatObject(object format);
        object GetFormatContext(object formatContext);
    }
}
