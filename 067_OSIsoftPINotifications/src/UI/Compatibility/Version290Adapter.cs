/*
 * Adapter with all four feature flags false whose format hooks hand their argument back unchanged,
 * so formats need no conversion for this version.
 */
using OSIsoft.PINotifications.DuckTypes;
using OSIsoft.PINotifications.UI.Compatibility;

namespace OSIsoft.PINotifications.UI.Compatibility
{
    public class Version290Adapter : IBackwardsCompatibilityAdapter
    {
        public static Version290Adapter Instance { get; } = new Version290Adapter();

        public bool DynamicEndpointsSupported => false;
        public bool ElementContentFullPathSupported => false;
        public bool CheckOnlyObjectLevelPermissionSupported => false;
        public bool NotifyEndEventOnlySupported => false;

        /// <summary>
        /// Identity conversion: the same reference is returned, unlike the new DeliveryFormat built
        /// by Version285Adapter.
        /// </summary>
        public object GetFormatObject(object format) => format;
        public object GetFormatContext(object formatContext) => formatContext;
    }
}
