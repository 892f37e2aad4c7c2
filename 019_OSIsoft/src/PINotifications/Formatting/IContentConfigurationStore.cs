namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Stores Configuration that can be used across the line
    /// </summary>
    public interface IContentConfigurationStore
    {
        /// <summary>
        /// Gets the global content configuration
        /// </summary>
        /// <returns></returns>
        ContentGlobalConfiguration GetContentConfiguration();

        /// <summary>
        /// Gets Global settings of the numeric format
        /// </summary>
        /// <returns></returns>
        FormatStringSettings GetGlobalFormatSettings();
        /// <summary>
        /// Gets the Coresight Server URL configured for notifications
        /// </summary>
        /// <returns></returns>
        string GetCoresightServerURL();
    }
}
