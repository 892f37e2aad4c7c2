/*
 * Chooses the configuration provider for a formatting context: a context with a PISystem gets a
 * new PISystemConfigurationProvider bound to it on every call, while anything else gets the shared
 * NullConfigurationProvider, which stores and returns nothing.
 */
using System.Windows;
using OSIsoft.PINotifications.Formatting.UI;

namespace OSIsoft.PINotifications.Formatting
{
    internal static class ConfigurationProviderHelper
    {
        public static IConfigurationProvider GetConfigurationProvider(this DependencyObject dependencyObject)
        {
            // Looks up the format context attached to the WPF object; if that context is null, the
            // overload below falls back to the null provider.
            return GetConfigurationProvider(FormatContextManager.GetFormatContext(dependencyObject));
        }

        public static IConfigurationProvider GetConfigurationProvider(this IMessageFormatContext contextManager)
        {
            IConfigurationProvider configurationProvider;

            if (contextManager?.PISystem != null)
            {
                configurationProvider = new PISystemConfigurationProvider(contextManager.PISystem);
            }
            else
            {
                configurationProvider = NullConfigurationProvider.Instance;
            }

            return configurationProvider;
        }
    }
}
