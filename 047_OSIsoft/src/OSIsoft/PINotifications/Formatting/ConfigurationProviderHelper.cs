/*
 * Picks a configuration provider for a formatting context: one backed by the context's PI system
 * when it has one, otherwise the shared null provider.
 */
using System.Windows;

using OSIsoft.PINotifications.Formatting.UI;

namespace OSIsoft.PINotifications.Formatting {

    internal static class ConfigurationProviderHelper {
        /// <summary>
        /// Looks up the format context attached to the dependency object, then hands it to the
        /// overload below.
        /// </summary>
        public static IConfigurationProvider GetConfigurationProvider(this DependencyObject dependencyObject) {
            return FormatContextManager.GetFormatContext(dependencyObject).GetConfigurationProvider();
        }

        public static IConfigurationProvider GetConfigurationProvider(this IMessageFormatContext contextManager) {
            // The ?. makes a null context behave like one without a PI system.
            return contextManager?.PISystem != null
                ? new PISystemConfigurationProvider(contextManager.PISystem)
                : NullConfigurationProvider.Instance;
        }
    }
}
