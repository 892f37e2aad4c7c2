/*
 * Adapter reporting all four optional features as unsupported and turning format objects into
 * DeliveryFormat instances through a duck-typed view.
 */
using OSIsoft.PINotifications.DuckTypes;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.PINotifications.UI.Compatibility
{
    public partial class Version285Adapter : IBackwardsCompatibilityAdapter
    {
        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Shared instance that holds no state, used instead of constructing new adapters.
        /// </summary>
        public static Version285Adapter Instance { get; } = new Version285Adapter();

        public bool DynamicEndpointsSupported => false;
        public bool ElementContentFullPathSupported => false;
        public bool CheckOnlyObjectLevelPermissionSupported => false;
        public bool NotifyEndEventOnlySupported => false;

        public object GetFormatObject(object format)
        {
            // Wrapping the untyped format in an IDeliveryFormat duck type lets its members be read
            // without a compile-time type; a DeliveryFormat is then built from seven of them.
            IDeliveryFormat duck = DuckType.Create<IDeliveryFormat>(format);
            return new DeliveryFormat()
            {
                PISystem = duck.PISystem,
                DeliveryChannelPluginID = duck.DeliveryChannelPluginID,
                ID = duck.ID,
                IsReadOnly = duck.IsReadOnly,
                Name = duck.Name,
                Owner = duck.Owner,
                Properties = duck.Properties
            };
        }
    }
}
