/*
 * Looks up a delivery channel plug-in's configuration in a PI System by plug-in ID. It exposes the
 * configuration's editor factory and asks it whether the channel is configured globally. A missing
 * configuration is handled without throwing: the factory comes back null and the global check
 * returns false.
 */
using System;
using OSIsoft.AF;
using OSIsoft.PINotifications.Formatting.Compatibility;

namespace OSIsoft.PINotifications.Formatting
{
    public static class DeliveryChannelHelper
    {
        public static IEditorFactory GetDeliveryChannelEditorFactory(PISystem piSystem, Guid deliveryChannelPluginId)
        {
            var configuration = GetConfiguration(piSystem, deliveryChannelPluginId);
            return configuration?.EditorFactory;
        }

        public static bool IsGloballyConfigured(OSIsoft.AF.AFPlugIn plugin)
        {
            // Forwards the plug-in's own PI System and ID, so both overloads share one lookup
            // path.
            return IsGloballyConfigured(plugin.PISystem, plugin.ID);
        }

        public static bool IsGloballyConfigured(OSIsoft.AF.PISystem piSystem, Guid deliveryChannelPluginId)
        {
            var configuration = GetConfiguration(piSystem, deliveryChannelPluginId);
            if (configuration == null)
            {
                return false;
            }
            return configuration.IsGloballyConfigured(piSystem);
        }

        private static PlugInConfiguration GetConfiguration(PISystem piSystem, Guid deliveryChannelPluginId)
        {
            return ANDeliveryChannelConfigurationHelper.GetDeliveryChannelConfiguration(piSystem, deliveryChannelPluginId);
        }
    }
}
