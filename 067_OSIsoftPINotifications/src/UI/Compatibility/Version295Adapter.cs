/*
 * Adapter enabling dynamic endpoints, element content full path and object-level permission
 * checks, while notifying on end events only stays unsupported; format hooks return their input.
 */
using OSIsoft.PINotifications.DuckTypes;
using OSIsoft.PINotifications.UI.Compatibility;

namespace OSIsoft.PINotifications.UI.Compatibility
{
    public class Version295Adapter : IBackwardsCompatibilityAdapter
    {
        public static Version295Adapter Instance { get; } = new Version295Adapter();

        public bool DynamicEndpointsSupported => true;
        public bool ElementContentFullPathSupported => true;
        public bool CheckOnlyObjectLevelPermissionSupported => true;
        /// <summary>
        /// The only one of the four flags that is false here.
        /// </summary>
        public bool NotifyEndEventOnlySupported => false;

        public object GetFormatObject(object format) => format;
        public object GetFormatContext(object formatContext) => formatContext;
    }
}
