using System.Linq;

using OSIsoft.PINotifications.Formatting;
using OSIsoft.AN;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Reads client-wide content settings used while formatting.
    /// </summary>
    public interface IContentConfigurationStore
    {
        /// <summary>
        /// Gets the current content configuration from the client
        /// </summary>
        /// <returns></returns>
        ContentGlobalConfiguration GetContentConfiguration();

        /// <summary>
        /// Gets the default global format settings from the client
        /// </summary>
        /// <returns></returns>
        ANFormatSettings GetGlobalFormatSettings();

        /// <summary>
        /// Gets the default coresight URL for content
        /// </summary>
        /// <returns></returns>
        string GetCoresightServerURL();
    }
}
